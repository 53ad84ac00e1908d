/*
 * Defines GameLib, the block of working state the game code passes around as app, with one shared
 * instance in gameLibWork, and BtlObjAniReq, one queued battle object animation. app_mem_init
 * zeroes the script, pattern and buffer arrays and puts the battle tables into their idle values:
 * enemy slots and scale requests to -1, character scales to 1, and every animation slot to a free
 * entry. bdat_set packs an int into a signed byte buffer low byte first, and get_ply_ptn turns a
 * character number into a pattern number.
 */
using UnityEngine;

public partial class gameSystem
{
	public GameLib gameLibWork = new GameLib();

	/// <summary>Clears app's working memory: script variables, patterns and the battle requests.</summary>
	private void app_mem_init(GameLib app)
	{
		// Array.Clear zeroes each whole array, whose length is fixed by GameLib's initialisers
		// (scr_flg 1151 entries, scr_hensu 1441).
		System.Array.Clear(app.scr_flg, 0, app.scr_flg.Length);
		System.Array.Clear(app.scr_hensu, 0, app.scr_hensu.Length);
		System.Array.Clear(app.mem_flg, 0, app.mem_flg.Length);
		System.Array.Clear(app.mem_hensu, 0, app.mem_hensu.Length);
		System.Array.Clear(app.tmp_hensu, 0, app.tmp_hensu.Length);
		System.Array.Clear(app.kakin_hensu, 0, app.kakin_hensu.Length);
		System.Array.Clear(app.any_buff, 0, app.any_buff.Length);
		System.Array.Clear(app.all_idx, 0, app.all_idx.Length);
		System.Array.Clear(app.all_ptn, 0, app.all_ptn.Length);
		System.Array.Clear(app.image_ptn, 0, app.image_ptn.Length);
		// Each of the three 256-byte temp buffers is zeroed; sys_save is not among the cleared
		// arrays, so the saved settings outlive this reset.
		foreach (sbyte[] d in app.sav_tmp_dat) System.Array.Clear(d, 0, d.Length);
		app.soft_label[0] = app.soft_label[1] = null;
		// Every slot of the six-entry table is set to -1 rather than 0.
		for (int i = 0; i < app.area_emy_idx_tbl.Length; i++) app.area_emy_idx_tbl[i] = -1;
		// Positions go to 0 but scales to 1 on all three components, the identity scale, for each
		// of the 16 characters.
		for (int i = 0; i < GameLib.BTL_CHR_MAX; i++) {
			app.btl_chr_hp[i] = 0;
			app.btl_chr_flg2[i] = 0;
			app.btl_act_que_tbl[i] = 0;
			for (int j = 0; j < 3; j++) {
				app.btl_chr_pos_dat[i, j] = 0;
				app.btl_chr_scale[i, j] = 1f;
			}
		}
		// Only the scale requests are reset here; the translate and rotate request tables keep
		// their contents.
		for (int i = 0; i < KEY_DIR_18; i++) {
			for (int j = 0; j < 6; j++) app.btl_chr_scale_req[i, j] = -1;
		}
		for (int i = 0; i < app.btl_obj_ani_req.Length; i++) {
			// Each slot is replaced by a new struct whose obj_idx is -1 (free) and whose other
			// fields take their defaults.
			app.btl_obj_ani_req[i] = new BtlObjAniReq { obj_idx = -1 };
		}
		mov_rol_req_reset(app);
	}

	/// <summary>Writes val into buf[idx..idx+len-1], low byte first (as key_pos_chg reads it).</summary>
	private void bdat_set(GameLib app, sbyte[] buf, int idx, int val, int len)
	{
		// For val 0x1234 and len 2, buf[idx] gets 0x34 and buf[idx+1] 0x12; the sbyte cast keeps
		// the low 8 bits, so a byte of 0xC8 is stored as -56.
		for (int i = 0; i < len; i++) {
			buf[idx + i] = (sbyte)(val >> (8 * i));
		}
	}

	/// <summary>The picture pattern of the player for the character number chr_no (one per character).</summary>
	private int get_ply_ptn(GameLib app, int chr_no)
	{
		// -1 gives pattern 0, 5 gives pattern 5.
		return chr_no < 0 ? 0 : chr_no;
	}

	// The game's working state (the `app` of paint and the menus): keys, phases, save settings,
	// script variables and the battle camera requests. appCanvas / app_mem_init set it up.
	public class GameLib
	{
		// keys (bits of _KEY_DIR_*), made each frame by key_ctrl / _key_make
		public long		joy;
		public long		joyTrg;
		public long		joyNowTrg;
		public long		joyOffTrg;
		public long		joyOld;
		public long		joyKeyOld;
		public long		joyAdd;
		public long		joyAddTrg;
		public long		joyAddOld;
		/// <summary>
		/// touch_wait mode 0 raises this to the larger of its value and the asked wait, never
		/// lowering it.
		/// </summary>
		public long		joy_wait;
		/// <summary>
		/// key_proc adds one each frame the same nonzero keys are held as in joyKeyOld, and sets it
		/// to 0 when they change or are released.
		/// </summary>
		public long		joyCnt;
		/// <summary>
		/// key_proc copies joy here only when it is nonzero, so this keeps the last keys pressed
		/// after release.
		/// </summary>
		public long		joy_mem;
		public long		next_key_trg;
		public int		key_stat;
		public int		not_flip_cnt;			// frames the input stays masked
		public short	not_flip_cnt_w;
		public int		sys_key_req_hosei_flg;
		/// <summary>
		/// vib_time_set writes the frame count here; a time of 99 writes 0.
		/// </summary>
		public int		vib_cnt;

		// soft keys
		public string[]	soft_label = new string[2];
		public sbyte[]	menu_return = new sbyte[2];
		public sbyte[]	menu_end = new sbyte[2];
		public sbyte[]	c_menu_return = new sbyte[2];
		public int		sftKeyChg;
		public int		sftKeyNum;
		public int		sftKeyChg2;
		public int		sftKeyNum2;
		public int		bk_sftKeyChg;
		public int		bk_sftKeyChg2;
		public int		soft_key_ret_hide;

		// settings saved by data_idx_save (sys_save[2] sound volume, [26][27] volumes, [54] sensor ...)
		public sbyte[]	sys_save = new sbyte[256];
		public sbyte[]	any_buff = new sbyte[256];
		/// <summary>
		/// Three 256-byte buffers, zeroed by app_mem_init.
		/// </summary>
		public sbyte[][]	sav_tmp_dat = { new sbyte[256], new sbyte[256], new sbyte[256] };

		// script flags and variables of the story
		public int[]	scr_flg = new int[1151];
		public int[]	scr_hensu = new int[1441];
		/// <summary>
		/// mem_flg and mem_hensu have the same sizes as scr_flg and scr_hensu; tmp_hensu holds 4 *
		/// 105 = 420 values.
		/// </summary>
		public int[]	mem_flg = new int[1151];
		public int[]	mem_hensu = new int[1441];
		public int[]	tmp_hensu = new int[4 * 105];
		public short[]	kakin_hensu = new short[10];

		// random numbers (xorshift)
		public int		srnd_num;
		public long		srnd_x;
		public long		srnd_y;
		public long		srnd_z;
		public long		srnd_w;

		// phases and time
		public int		init_flg;
		public int		_init_flg;
		public bool		intFlg;
		public bool		_intEve;
		public int		gamPha;
		public int		gamPhaMem;
		public int		bk_gamPha;
		public int		gamMod;
		public bool		gamIniFlg;
		public bool		gamIniFlg2;
		public int		errNum;
		public int		datIni;
		public int		sysTim;
		public int		curTim;
		public int		curTim2;
		public float	time_f;
		public long		startGameTime;
		public long		suspendTime;
		public int		Pause_flg;
		public int		pause_bgm_flg;
		public int		game_end_flg;
		public int		ret_title;
		public int		paint_sub_flg;
		public int		get_res_mode;
		public int		get_res_mode_idx;
		public int		sync_time;
		public int		pad_chg_wait;
		public int		key_pad_chg_draw;

		// dialog and gauge
		public int		dialogFlg;
		public int		ret_sel_flg;
		public int		dialog_disp_flg;
		public string	diaSubStr;
		public string[]	dia_sub_str = new string[2];
		public int		dia_sub_str_col_num;
		public int		draw_gage_flg;
		public int		draw_gage_len;
		public int		gage_disp_flg;

		// screen and drawing
		public int		width = 1136;
		public int		height = 640;
		public int		scrn_width;
		public int		scrn_height;
		public int		offWidth;
		public int		offHeight;
		public int		_offwidth;
		public int		_offheight;
		public int		fonty;
		public int		fontHeight;
		public int		trans_mode;
		public int		nearest_mode;
		public int		color_kye_mode;
		public int		cut_cancel_flg;
		public bool		cut_cen_data_flg;
		public int		draw_tex_scale;
		public int		draw_req_alpha;
		public int		fade_cnt;
		public int		cur_col;
		public int[]	img_type_tbl = new int[512];
		public short[]	all_idx = new short[ALL_PTN_MAX];			// texture of each pattern
		/// <summary>
		/// Pattern n uses all_ptn[n * 4] to all_ptn[n * 4 + 3], so 4096 patterns need 16384 shorts.
		/// </summary>
		public short[]	all_ptn = new short[ALL_PTN_MAX * 4];		// x, y, w, h of each pattern
		public int[]	image_ptn = new int[2];
		public bool		shadow_use_flg;
		public GameObject	light_obj;
		public Light	d_light;

		// title, menus, map
		public int		logo_idx;
		public int		logo_cnt;
		public int		title_bg_cnt;
		public int		title_bg_cnt2;
		public int		title_bg_add;
		public int		title_bg_add_hugo;
		public float	bk_layer_zoom;
		public int		ttlDsp;
		public int		selOpt;
		public int		selOptSta;
		public int		menu_sel;
		public int		mnuFlg;
		public int		menu_act_time;
		public int		menu_pos_add_x;
		public int		menu_pos_spd_x;
		public int		itemIdx;
		public int		itemIdxSta;
		public int		item_chk_cnt;
		public int		fldNum;
		public int		plaNum;
		public int		worpWalk;
		public int		mini_map_pos;
		public int		mini_map_wait;
		public int		map_name_idx;
		public int		map_name_cancel;
		public int		map_reload_flg;
		public int		map_rewrite_flg;
		public bool		map_op_del_flg;
		public int		efe_end_next_pha;
		public int		efe_wait_pha;
		public int		efe_wait_worp_x;
		public int		keep_data_chk_start;
		public int		continue_flg;
		public int		clr_save_flg;
		public int		game_load_flg;
		public int		genCnt;
		public int		genFlg;
		public int		endFlg;
		public int		taiken_save_flg;
		public int		title_jump;
		public int		btl_jump;
		public int		debComIdx;
		public int		bk_bgm;
		public int		review_flg;
		public int		kakin_shop_flg;
		public int		kakin_jump_flg;
		public int		now_loading_type;
		public int		enco_chk_flg;
		public int		niku_reset_cancel_flg;
		public int		sub_cock_draw_cancel_flg;
		public int		btl_voi_road_idx;

		// battle characters and camera requests (gameSystem.BtlChrReq.cs)
		public bool		battle_flg;
		public int		btl_tut_flg;
		public int		btl_ply_max;
		public int[]	btl_chr_hp = new int[BTL_CHR_MAX];
		public int[]	btl_chr_flg2 = new int[BTL_CHR_MAX];
		public float[,]	btl_chr_pos_dat = new float[BTL_CHR_MAX, 3];
		public float[,]	btl_chr_scale = new float[BTL_CHR_MAX, 3];
		public int[]	btl_act_que_tbl = new int[BTL_CHR_MAX];
		public int[]	area_emy_idx_tbl = new int[6];
		/// <summary>
		/// Each request table has KEY_DIR_18 rows; the short tables hold the requested values and
		/// the reqf tables hold Vector3 or Quaternion values.
		/// </summary>
		public short[,]	btl_chr_trans_req = new short[KEY_DIR_18, 6];
		public Vector3[,]	btl_chr_trans_reqf = new Vector3[KEY_DIR_18, 2];
		public short[,]	btl_chr_rotate_req = new short[KEY_DIR_18, 4];
		public Quaternion[,]	btl_chr_rotate_reqf = new Quaternion[KEY_DIR_18, 2];
		public short[,]	btl_chr_scale_req = new short[KEY_DIR_18, 6];
		/// <summary>
		/// Until app_mem_init runs, each slot is a default struct with obj_idx 0, not the free
		/// marker -1.
		/// </summary>
		public BtlObjAniReq[]	btl_obj_ani_req = new BtlObjAniReq[KEY_DIR_27];
		public bool		chr_move_flg;
		public bool		boss_cam_flg;
		public bool		big_emy_flg;
		public bool		cam_fuyuu_flg;
		public int		now_def_cam_type;
		public int		btl_gcam_type;
		public int		forward_cnt;
		public int		back_cnt;
		public Vector3	kp_cam;
		public Quaternion	kp_qua;
		public Vector3	_up;

		/// <summary>
		/// ALL_PTN_MAX sizes all_idx and all_ptn; BTL_CHR_MAX sizes the per-character battle arrays
		/// and the loop in app_mem_init.
		/// </summary>
		public const int ALL_PTN_MAX = 4096;
		public const int BTL_CHR_MAX = 16;
	}

	// A queued object animation of the battle (btl_obj_animation_req2); obj_idx -1 is a free slot.
	public struct BtlObjAniReq
	{
		public int		obj_idx;
		public int		mode;
		public int		wait;
		public float	fade_time;
		public string	ani_name;
	}
}
