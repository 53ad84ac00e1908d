using System;
using UnityEngine;
using EasyJSONU;

// State of the system frame (GSYS.Update > system_exec > game_exec > paint) that is not the
// input layer's or GameLib's.
public partial class gameSystem
{
	public const bool		TRUE = true;
	public const bool		FALSE = false;

	public GSYS				gsysWork { get { return GetComponent<GSYS>(); } }
	private MdBootWork		_BW;
	private MdMenuWork		_MW;

	// frame
	public int				game_timer;
	public int				not_render_flg;
	public int				coroutine_make_flg;
	public int				map_img_set_flg;
	public int				map_img_set_cnt;
	public int				back_draw_cnt;
	public int				zoom_normal_flg;
	public float			movie_loop_cnt;
	public int				menu_stat_img_set_flg;
	public int				menu_ret_cancel_flg;
	public int				back_enable_flg;
	public int				ios_flg;
	public bool				network_act;
	public string			model_name;
	public static int		never_sleep_flg;
	public static int		never_sleep_flg_old;
	public static int		never_sleep_flg_alway;
	public static int		never_sleep_cnt;
	public static int		debug_frame;
	public static float		debug_old_time;
	public static int		debug_rate;
	public static int		deb_old_type;
	public static int		s_iReqForceL2D;
	public static int		max_chr_set_cnt;
	public static bool		ms_bFirstIn;
	public static int		ms_iCircleCount;
	public static DateTime	ms_LastLogInDate;
	public static int		NoticeBegin_flg;
	public static int		call_event_no;
	public static int		logo_put_cnt;
	public static DateTime	logo_timer;
	public static int		tittle_on;

	// resource loading steps of app.get_res_mode (1 sound, 2 and 3 data, 7 and 9 gauge, 4 end)
	public int[][]			get_res_mode_tbl = { new int[] { 1, 2, 3, 7, 9, 4 } };

	// 3D objects (GSYS.cobj_data_obj) and their animation frames
	public bool[]			cobj_data_del_flg = new bool[209];
	public bool[]			cobj_tex_del_flg = new bool[600];
	public int[]			cobj_ani_tim = new int[209];
	public int[]			cobj_ani_st = new int[209];
	public int[]			cobj_ani_ed = new int[209];
	public int[]			cobj_ani_stop = new int[209];
	public bool[]			cobj_ani_loop_flg = new bool[209];
	public GameObject		now_act_ply_obj;

	// cameras
	public Vector3			def_cam_pos;
	public Quaternion		def_cam_rot;
	public GameObject		camera_move;
	public GameObject		camera_view;

	// text drawn in colour (col_drawString_sub)
	public int				cdraw_x;
	public bool				cdraw_cen_flg;

	// fades, taps and buttons
	public float			time_dest_spd;
	public float			time_dest_dst;
	public static int		DZ_TO9_OFS;			// how far right a button starts when it slides in
	public static int		tap_cancel_timer;
	public static int		tap_fade;
	public static int		tap_fade_num;
	public static int		global_tap_anime_non;	// frames the tap animation stays off
	public static int[]		button_fade_tbl;
	public static int		button_fade_idx;
	public static int		DZ_MIRROR_W;
	public static int		DZ_MIRROR_H;
	public static int		MIRROR_NUM_MAX;
	public static int[]		DZ_BGM_VOLUME;		// volume of each BGM in percent

	// gacha scene
	public static int		gacha_camera_init;
	public static int		gs_iPublishNo;
	public static int		EventGacyaListMax;
	public static int		col_gacya_list;
	public static ANIM_TBL[]	chr_renkin_anim_tbl;
	public static float		EventChrRotAddY;

	// pages moved by flicking (line_flick_ctrl); null while no page list is shown
	public LineFlick		line_flick;
	public bool[]			line_flick_page_act = new bool[32];
	public short[][][]		line_image_ptn_tbl = new short[KEY_DIR_20][][];

	public class LineFlick
	{
		public Point	pos;			// position of the page now
		public Point	bas;			// its resting position
		public Point	nxt;			// position of the next page
		public int		des;			// where the page slides to
		public int		dis;			// page distance
		public int		spd;			// slide speed, 0: still
		public int		addx;
		public int		addy;
		public int		idx;			// page shown
		public int		nxt_idx;
		public int		btn_idx;		// page asked for by a button, -1: none
		public int		max;			// number of pages
		public int		typ;			// 0: sideways, 1: up and down
		public int		stat;
		public int		fx;				// the flick area
		public int		fy;
		public int		fw;
		public int		fh;

		public struct Point { public int x; public int y; }
	}
}

public partial class gameSystem
{
	/// <summary>The screen while shared_data.err_code is set: black with the error.</summary>
	private void _paint_err(GameLib app)
	{
		__setColor(app, 0);
		_fillRect(0, 0, 1136, 640);
		__setColor(app, 0xffffff);
		setFont(0, 24);
		drawStringCenter(shared_data.err_code <= 2 ? "保存領域の空き容量が不足しています" : "エラーが発生しました (" + shared_data.err_code + ")", 568, 308);
	}

	/// <summary>Resets the page flicking and the image tables of the script scenes.</summary>
	private void line_game_init()
	{
		line_flick = null;
		for (int i = 0; i < line_flick_page_act.Length; i++) line_flick_page_act[i] = true;
		for (int i = 0; i < line_image_ptn_tbl.Length; i++) line_image_ptn_tbl[i] = null;
		line_next_icon_init();
	}
}
