public partial class gameSystem
{
	/// <summary>
	/// Made once with the game system; the draw, sound and input code of a frame all reach this one
	/// instance as shared_data.
	/// </summary>
	public SharedData shared_data = new SharedData();

	// State shared by the draw, sound and input code of one frame.
	public class SharedData
	{
		/// <summary>
		/// Nonzero marks an error: _initRecordStore sets 1 when the save folder cannot be made and
		/// 2 when fewer than 409600 bytes are free, and _paint_err then shows the storage message
		/// for 2 or less, else the number.
		/// </summary>
		public int		err_code;
		public int		crack_flg;
		public int		bgm_no = -1;

		// drawing
		public int[]	all_img = new int[512];			// texture of each image slot, -1: none
		public int[]	sys_tex_font = new int[10];
		public short[]	efe_tex_center = new short[2048];
		public short	cut_cen_idx;
		public int		alpha_mode;
		public int		now_col;
		public int		offwidth;
		public int		offheight;
		public int		sys_2d_ofs_x;
		public int		sys_2d_ofs_y;

		// input
		public long		analog_key_dir_flg;
		public long		analog_key_dir_flg_old;
		public int		analog_key_dir_idx_old;
		public int		analog_gage_y;
		public int[]	analog_gage_x_w = new int[4];
		public int[]	analog_gage_y_w = new int[4];
		public int		key_deg = -1;
		public int		key_off_stop_cnt;
		public int		key_spr_not_draw;
		public long		menuKeyChk;
		public int		not_sel_cnt;
		public int		sys_key_req_wait;
		public int		sys_window_flg;
		public int		syswindow_key_on_wait;
		public int		touch_sensor_flg;
	}
}
