/*
 * Declares the state the input layer shares between its steps: the touch buffers and flags of each
 * frame, queued press, move and release events, registered key areas with their key bits,
 * controller and tilt data, and per-drag-area tables for drags, dragged button lists and drum
 * rolls. The static buffers have no initialiser here and stay null until allocated, while the
 * per-finger and per-drag arrays are instance fields with fixed sizes. Finger tables use -1 for no
 * touch, and key_buf_clear and double_touch_init put many of them back to -1 or 0.
 */
using System;
using UnityEngine;
using EasyJSONU;

// The work of the input layer: the touch buffers that onTouchEvent fills from the engine's
// touches, the key areas that sys_key_req registers, the key bits that key_ctrl turns into
// app.joy / joyTrg, and the drag and flick state of drag_ctrl.
public partial class gameSystem
{
	/// <summary>
	/// Sizes every drag_, drag_btn_ and dram_roll_ array, so a drag id runs from 0 to 2.
	/// </summary>
	public const int DRAG_MAX = 3;

	// touches of this frame (onTouchEvent_wait)
	public static int		SYS_TOUCH_MAX;
	public static Touch[]	touch_buff;
	public static int[]		touch_buff_tx;
	public static int[]		touch_buff_ty;
	public static int[]		touch_buff_x;
	public static int[]		touch_buff_y;
	public static bool[]	touch_on1;
	public static bool[]	touch_on2;
	public static bool[]	touch_off1;
	public static bool[]	touch_off2;
	public static bool[]	touch_hold1;
	public static bool[]	touch_hold2;
	public static int		tuch_buff_idx;
	public static int		tuch_buff_idx_old;
	public static int		tuch_buff_stack_cnt;
	public static int		tuch_buff_idx_st;
	public static int[]		touch_buff_cnt;
	public static int[]		touch_buff_idx_buff;
	public static int[]		key_newx;
	public static int[]		key_newy;
	public static int[]		key_newx_old;
	public static int[]		key_newy_old;
	public static int[]		key_newidx;
	public static int[]		key_flgp;
	public static long		sys_key_old_cnt;
	public static long		sys_key_old_cnt_w;
	public static bool		sys_key_tap_efe_flg;
	public static DateTime	LastTouchDate;
	public int				key_new_cnt;
	/// <summary>
	/// key_buf_clear sets all four tables back to -1 for each of the three fingers.
	/// </summary>
	public int[]			old_mv_x = { -1, -1, -1 };
	public int[]			old_mv_y = { -1, -1, -1 };
	public int[]			old_mv_x2 = { -1, -1, -1 };
	public int[]			old_mv_y2 = { -1, -1, -1 };
	public int				last_mv_x = -1;
	public int				last_mv_y = -1;
	public int				last_mv_timer;
	/// <summary>
	/// Index 0 to 2 is a finger; -1 means that finger is not down, which is what double_touch_ctrl
	/// tests each frame.
	/// </summary>
	public int[]			touch_pos_x = { -1, -1, -1 };
	public int[]			touch_pos_y = { -1, -1, -1 };
	public int[]			last_touch_pos_x = { -1, -1, -1 };
	public int[]			last_touch_pos_y = { -1, -1, -1 };
	/// <summary>
	/// When not -1, double_touch_ctrl takes this as the flick start instead of the current
	/// position.
	/// </summary>
	public int[]			first_touch_pos_x = { -1, -1, -1 };
	public int[]			first_touch_pos_y = { -1, -1, -1 };
	public int				touch_time;
	public float			pinch_dist;
	public float			pinch_old_dist = 9999;
	public int				pinch_flg;
	/// <summary>
	/// Four entries, although double_touch_ctrl uses only the first three; double_touch_init sets
	/// all four starts to -1 and times to 0, and flick_time counts frames held against
	/// DZ_FLICK_TIME (15).
	/// </summary>
	public int[]			flick_start_x = new int[4];
	public int[]			flick_start_y = new int[4];
	public int[]			flick_time = new int[4];
	/// <summary>
	/// Set to 1 by double_touch_ctrl and cleared only by double_touch_init(true).
	/// </summary>
	public int				flick_end_flg;

	// the canvas the touches are measured on (the whole 1136x640 game screen here)
	public int				canvas_rotate;
	public float			canvas_scale = 1f;
	public float			touch_offwidth;
	public float			touch_offheight;
	/// <summary>
	/// The touch canvas covers the same 1136x640 screen as GameLib width and height.
	/// </summary>
	public float			touch_screen_width = 1136;
	public float			touch_screen_height = 640;
	public int				sys_width = 1136;
	public int				sys_height = 640;
	public int				calac_key_x = -9999;
	public int				calac_key_y = -9999;
	public int				SysScreenSizeX;
	public int				SysScreenSizeY;

	// touch events queued for sys_touch_ctrl: [swap, n, (0 press 1 move 2 release, x, y)]
	public static int[,,]	sys_touch_on_buff;
	public static int[,,]	sys_touch_off_buff;
	/// <summary>
	/// Number of queued events per swap side; key_buf_clear zeroes both.
	/// </summary>
	public static int[]		sys_touch_on_cnt;
	public static int[]		sys_touch_off_cnt;
	public static int[]		key_reset_buff;
	public int				key_reset_buff_idx;
	public int				sys_touch_now_idx;
	public int				sys_touch_swap;
	public static long		old_ev_time;
	public static int		key_up_down_flg;
	public int				key_ctrl_move_flg;
	public static int		TOUCH_CTRL_MAX;
	public static long[,]	touch_posi_work;

	// key areas: sys_button_key[key, 0..3] x, y, w, h (-1: none), [4..7] as asked, [8..9] cut off
	public static long[,]	sys_button_key;
	public static long[]	sys_req_release_req;
	public static int[,]	sys_key_ana;
	/// <summary>
	/// -1 means no finger holds the key; key_buf_clear sets every entry back to -1, and
	/// ply_next_pos_init does the same for KEY_DIR_MOVE.
	/// </summary>
	public static int[]		sys_button_set_idx;
	/// <summary>
	/// Indexed [key, finger 0 to 2, 2 values]; ply_next_pos_init sets both values to -1 for each
	/// finger on KEY_DIR_MOVE.
	/// </summary>
	public static int[,,]	sys_button_set_move;
	public static int[,]	sys_buton_old_posi;
	/// <summary>
	/// Per-key procedure numbers; key_pos_chg passes the move pad's pair back into sys_key_req
	/// unchanged.
	/// </summary>
	public static int[]		sys_key_proc;
	public static int[]		sys_key_draw_proc;
	public int				sys_key_spd_x;
	public int				sys_key_spd_y;

	// key bits
	public static long[]	key_idx_flg_tbl;
	public static long[]	sc_key_tbl;
	/// <summary>
	/// Two entries each; key_buf_clear sets the on, up and last buffers to 0 but the off buffer to
	/// -1.
	/// </summary>
	public static long[]	sys_on_key_buff;
	public static long[]	sys_off_key_buff;
	public static long[]	up_sys_key_buff;
	public static long[]	last_sys_key_buff;
	public static long		sys_key_buff_idx;
	public static long		end_off_key;
	public static long		in_key_work;
	public long				out_key_work;
	/// <summary>
	/// ply_next_pos_init sets this to 0 so no direction carries over after the pad changes.
	/// </summary>
	public static long		old_key;
	public static long		l2r2_flg;
	public static int		sys_key_clr_time;
	public static GameWork	gameWork;
	public long				backKeyTrg;
	public long				backKeyChk;
	public byte				backKeyOnFlg;
	public byte				backKeyPadFlg;
	public long				menuKeyTrg;

	// pads and buttons of a game controller
	public static string[]	ama_key;
	public static string[]	nor_ama_key;
	public static int[]		iphone_key_tbl;
	public static int		first_ms_chk;
	public string			ama_key_str;
	public string			ama_key_str_back;

	// analog pad and tilt
	public static int		J_DIR_4DIR;
	public static int		J_DIR_8DIR;
	public static int		E_DIR_4DIR;
	public static int		E_DIR_8DIR;
	public static KATAMUKI	_sys_katamuki;
	public static KATAMUKI	_sys_now_katamuki;
	public static KATAMUKI_KEY	_katamuki_key_work;
	public int				sensor_data_in;

	// drag areas of drag_ctrl [drag_id]
	public int[]			drag_set_flg = new int[DRAG_MAX];
	public int[]			drag_reset_flg = new int[DRAG_MAX];
	public int[]			drag_start_x = new int[DRAG_MAX];
	public int[]			drag_start_y = new int[DRAG_MAX];
	public int[]			drag_end_x = new int[DRAG_MAX];
	public int[]			drag_end_y = new int[DRAG_MAX];
	public int[]			drag_idx = new int[DRAG_MAX];
	public int[]			drag_mode = new int[DRAG_MAX];
	public int[]			drag_time = new int[DRAG_MAX];
	public int[]			drag_wait = new int[DRAG_MAX];
	public int[]			drag_sub_dist_x = new int[DRAG_MAX];
	public int[]			drag_sub_dist_y = new int[DRAG_MAX];
	public int[]			drag_area_x = new int[DRAG_MAX];
	public int[]			drag_area_y = new int[DRAG_MAX];
	public int[]			drag_area_wh = new int[DRAG_MAX];
	public int[]			drag_area_ht = new int[DRAG_MAX];
	public int[]			drag_area_x2 = new int[DRAG_MAX];
	public int[]			drag_area_y2 = new int[DRAG_MAX];
	public int[]			drag_area_wh2 = new int[DRAG_MAX];
	public int[]			drag_area_ht2 = new int[DRAG_MAX];
	public int[]			drag_key_area_max = new int[DRAG_MAX];
	public int[]			drag_key_area_xlen = new int[DRAG_MAX];
	public int[]			drag_key_area_addx = new int[DRAG_MAX];
	public int[]			drag_key_area_addy = new int[DRAG_MAX];
	public int[]			drag_key_area_width = new int[DRAG_MAX];
	public int[]			drag_key_area_height = new int[DRAG_MAX];
	public int[]			drag_key_area_ofx = new int[DRAG_MAX];
	public int[]			drag_key_area_ofy = new int[DRAG_MAX];
	public int				drag_move_x;
	public int				drag_move_y;

	// button lists and drum rolls moved by drag (drag_button_ctrl, dram_roll_init)
	public int[]			drag_btn_mode = new int[DRAG_MAX];
	public int[]			drag_btn_width = new int[DRAG_MAX];
	public int[]			drag_btn_height = new int[DRAG_MAX];
	public int[]			drag_btn_list_all_num = new int[DRAG_MAX];
	public int[]			drag_btn_retu = new int[DRAG_MAX];
	public int[]			drag_btn_gyo = new int[DRAG_MAX];
	public int[]			drag_btn_stat = new int[DRAG_MAX];
	public int[]			drag_btn_idx = new int[DRAG_MAX];
	public int[]			drag_btn_add_idx = new int[DRAG_MAX];
	public int[]			drag_btn_spdx = new int[DRAG_MAX];
	public int[]			drag_btn_spdy = new int[DRAG_MAX];
	public int[]			drag_btn_addx = new int[DRAG_MAX];
	public int[]			drag_btn_addy = new int[DRAG_MAX];
	public int[]			drag_btn_hoseix = new int[DRAG_MAX];
	public int[]			drag_btn_hoseiy = new int[DRAG_MAX];
	public int[]			drag_btn_hosei_addx = new int[DRAG_MAX];
	public int[]			drag_btn_hosei_addy = new int[DRAG_MAX];
	public int[]			drag_btn_add_posx = new int[DRAG_MAX];
	public int[]			drag_btn_add_posy = new int[DRAG_MAX];
	public int[]			drag_btn_select_idx = new int[DRAG_MAX];
	public int[]			drag_btn_select_roll_cnt = new int[DRAG_MAX];
	/// <summary>
	/// The outer arrays have DRAG_MAX entries, but each inner list is null until a drum roll is set
	/// up.
	/// </summary>
	public short[][]		dram_roll_list = new short[DRAG_MAX][];
	public string[][]		dram_roll_str_list = new string[DRAG_MAX][];
	public short[][]		dram_roll_icon_list = new short[DRAG_MAX][];
	public int[]			dram_roll_width = new int[DRAG_MAX];
	public int[]			dram_roll_height = new int[DRAG_MAX];
	public int[]			dram_roll_move_flg = new int[DRAG_MAX];

	// the tap effect
	public bool				touch_particle_draw_flg;
	/// <summary>
	/// -1 on both axes means no tap effect position is set.
	/// </summary>
	public int				touch_particle_pos_x = -1;
	public int				touch_particle_pos_y = -1;
	public int				touch_particle_layer;
}
