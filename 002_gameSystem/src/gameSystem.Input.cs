using UnityEngine;

// The parts of the input layer that paint and game_exec call around key_ctrl.
public partial class gameSystem
{
	/// <summary>
	/// Holds input back for `wait` frames. Mode 0 masks app.joy (a button that was just used);
	/// mode 1 drops every key of those frames (loading), so a tap during it is not replayed.
	/// </summary>
	public void touch_wait(int wait, int mode)
	{
		if (mode != 0) {
			if (shared_data.sys_key_req_wait < wait) shared_data.sys_key_req_wait = wait;
		} else if (gameLibWork.joy_wait < wait) {
			gameLibWork.joy_wait = wait;
		}
	}

	/// <summary>Forgets the touches and keys held so far (pause, render off).</summary>
	public void key_buf_clear()
	{
		for (int i = 0; i < 2; i++) {
			sys_on_key_buff[i] = 0;
			sys_off_key_buff[i] = -1;
			up_sys_key_buff[i] = 0;
			last_sys_key_buff[i] = 0;
			sys_touch_on_cnt[i] = 0;
			sys_touch_off_cnt[i] = 0;
		}
		for (int i = 0; i < 3; i++) {
			old_mv_x[i] = old_mv_y[i] = old_mv_x2[i] = old_mv_y2[i] = -1;
		}
		for (int i = 0; i < TOUCH_CTRL_MAX; i++) {
			touch_posi_idx_free(i);
		}
		for (int i = 0; i < KEY_ALL_WORK_IDX; i++) {
			sys_button_set_idx[i] = -1;
		}
		sys_key_old_cnt = sys_key_old_cnt_w = 0;
		end_off_key = 0;
		shared_data.analog_key_dir_flg = 0;
		touch_pos_clr();
		double_touch_init(true);
	}

	/// <summary>Counts the frames the same keys are held (joyCnt) and keeps the last keys (joy_mem).</summary>
	private void key_proc(GameLib app)
	{
		if (app.joy != 0 && app.joy == app.joyKeyOld) {
			app.joyCnt++;
		} else {
			app.joyCnt = 0;
		}
		if (app.joy != 0) app.joy_mem = app.joy;
	}

	/// <summary>Resets the flick tracking of each finger; with aAll also the flick seen this frame.</summary>
	public void double_touch_init(bool aAll)
	{
		for (int i = 0; i < flick_start_x.Length; i++) {
			flick_start_x[i] = flick_start_y[i] = -1;
			flick_time[i] = 0;
		}
		if (aAll) flick_end_flg = 0;
	}

	/// <summary>
	/// Follows each finger from press to release: a finger that moved at least DZ_FLICK_DIST in
	/// less than DZ_FLICK_TIME frames sets flick_end_flg for this frame.
	/// </summary>
	public void double_touch_ctrl()
	{
		for (int i = 0; i < 3; i++) {
			if (touch_pos_x[i] != -1) {
				if (flick_start_x[i] == -1) {
					flick_start_x[i] = first_touch_pos_x[i] != -1 ? first_touch_pos_x[i] : touch_pos_x[i];
					flick_start_y[i] = first_touch_pos_y[i] != -1 ? first_touch_pos_y[i] : touch_pos_y[i];
					flick_time[i] = 0;
				} else {
					flick_time[i]++;
				}
			} else if (flick_start_x[i] != -1) {
				if (last_touch_pos_x[i] != -1 && flick_time[i] < DZ_FLICK_TIME) {
					int dx = last_touch_pos_x[i] - flick_start_x[i];
					int dy = last_touch_pos_y[i] - flick_start_y[i];
					if (dx * dx + dy * dy >= DZ_FLICK_DIST * DZ_FLICK_DIST) flick_end_flg = 1;
				}
				flick_start_x[i] = flick_start_y[i] = -1;
				flick_time[i] = 0;
			}
		}
	}
	private const int DZ_FLICK_TIME = 15;
	private const int DZ_FLICK_DIST = 48;

	/// <summary>Moves the move pad (KEY_DIR_MOVE) to the position kept in the settings.</summary>
	public void key_pos_chg(int x, int y)
	{
		if (sys_button_key[KEY_DIR_MOVE, 0] == -1 || (x == 0 && y == 0)) return;
		sys_key_req(KEY_DIR_MOVE, x, y, (int)sys_button_key[KEY_DIR_MOVE, 6], (int)sys_button_key[KEY_DIR_MOVE, 7],
			sys_key_draw_proc[KEY_DIR_MOVE], sys_key_proc[KEY_DIR_MOVE]);
	}

	/// <summary>After the pad changed: the player stops, no direction stays held.</summary>
	private void ply_next_pos_init(GameLib app)
	{
		for (int j = 0; j < 3; j++) {
			sys_button_set_move[KEY_DIR_MOVE, j, 0] = sys_button_set_move[KEY_DIR_MOVE, j, 1] = -1;
		}
		sys_button_set_idx[KEY_DIR_MOVE] = -1;
		shared_data.analog_key_dir_flg = shared_data.analog_key_dir_flg_old = 0;
		shared_data.analog_key_dir_idx_old = 0;
		old_key = 0;
		app.joy &= ~DEF_KEY_MOVE;
	}

	private void global_tap_anime_non_ctrl()
	{
		if (global_tap_anime_non > 0) global_tap_anime_non--;
	}

	/// <summary>Vibrates for `time` frames (vib_ctrl); 99 stops it.</summary>
	private void vib_time_set(GameLib app, int time)
	{
		app.vib_cnt = (time == 99) ? 0 : time;
	}
}
