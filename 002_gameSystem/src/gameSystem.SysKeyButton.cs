/*
 * Turns touch-panel and tilt-sensor input into key bit flags for the game. sys_touch_ctrl swaps a
 * two-sided event buffer and replays each queued touch as a press, move or release through
 * sys_key_button_on, sys_key_button_move and sys_key_button_off. Those handlers hit-test the point
 * against the button rectangles in sys_button_key and OR key flags into the on, off and up
 * buffers. Each press, move or release also goes to a per-key handler chosen by sys_key_proc,
 * where key_on_proc_ana turns a pad touch into direction bits 0, 3, 6 and 7;
 * sys_katamui_sensor_ctrl builds the same bits from tilt offsets against a baseline angle. Both
 * touch handlers drop events while shared_data.sys_key_req_wait is nonzero, and the tilt path
 * needs sys_katamuki_init or sys_katamuki_deg_init first to reset the marker and wait count that
 * turn the first readings into the baseline.
 */
using UnityEngine;

public partial class gameSystem{

//
//	タッチパネルの４点同時で、 key_data を作る
//
public void sys_key_button_move(int	x,int	y,int	mode)
{
	// Handles a moving finger. It finds the first used button whose rectangle holds the point
	// (columns 0-3 as x, y, width and height, edges inclusive). It releases the key this touch
	// slot held before if that key changed, then continues or starts the hold on the new key. With
	// mode 0 it only ORs the hit key's flag into in_key_work.
	int	i,x_wk,y_wk;
	int	idx;
	int	sw_move;
	int	 new_cnt;
	int	new_key;
	int	wk;

	// A result of -1 means no touch slot matches, so nothing is changed.
	idx = touch_posi_idx_chk(x,y,mode);
	if(idx == -1){
		return;
	}
	
	// While shared_data.sys_key_req_wait is nonzero the event is dropped and every buffer stays as
	// it is.
	if(shared_data.sys_key_req_wait != 0){
		return;
	}
	
	x_wk = x;
	y_wk = y;
	i=0;
	new_cnt = 0;
	new_key = -1;
	// The loop stops at the first hit, so with overlapping rectangles the lowest index wins; -1 in
	// column 0 marks an unused entry.
	for(;((i<KEY_ALL_WORK_IDX) && (new_key == -1));i++){
		if(sys_button_key[i,0] != -1){
			if( (sys_button_key[i,0] <= x_wk) && (x_wk <= (sys_button_key[i,0] + sys_button_key[ i,2 ])) &&
				(sys_button_key[i,1] <= y_wk) && (y_wk <= (sys_button_key[i,1] + sys_button_key[ i,3 ])) )
			  {
				new_key = i;
			}//if
		}//if
	}
	// sw_move names a key to release: the slot's previous key from touch_posi_work[idx,4] when it
	// differs from the new hit, or whenever nothing was hit.
	sw_move = -1;
	if(new_key != -1){
		if(touch_posi_work[idx,4] == new_key){
		}else{
			sw_move = (int)touch_posi_work[idx,4];
		}
	}else{
		sw_move = (int)touch_posi_work[idx,4];
		if(touch_posi_work[idx,4] != KEY_DIR_MOVE){
			// 何もない場所だと present key は離れたことにする
			if(touch_posi_work[idx,4] == -1){

				// mode = 1 the area of touch is judged
				for(i=0;i<KEY_ALL_WORK_IDX;i++){
					if(sys_button_key[i,0] != -1){
						int	a,b;
						
						// When the slot held no key (-1), every button within 320 of the point on
						// both axes is released; a coordinate inside the button's span counts as
						// distance 0. Example: a button at x 100 with width 50 and a touch at x
						// 300 give a = 300 - 150 = 150, which is under 320.
						a = 0;
						b = 0;	
						if(x_wk < (sys_button_key[i,0])){
							a = (int)(sys_button_key[i,0] - x_wk);
						}else	if(x_wk > (sys_button_key[i,0] + sys_button_key[i,2])){
							a = (int)( x_wk - (sys_button_key[i,0] + sys_button_key[i,2]));
						}
						
						if(y_wk < (sys_button_key[i,1])){
							b = (int)(sys_button_key[i,1] - y_wk);
						}else	if(y_wk > (sys_button_key[i,1] + sys_button_key[i,3])){
							b = (int)( y_wk - (sys_button_key[i,1] + sys_button_key[i,3]));
						}
						
						
						if(( a<320 ) && (b < 320) ){
							sys_button_set_move[i,1,0] = x;
							sys_button_set_move[i,1,1] = y;
							sys_button_set_move[i,2,0] = x;
							sys_button_set_move[i,2,1] = y;
							
							// sys_key_proc selects the handler: 0 none, 1 key_on_proc_menu, 2
							// key_on_proc, 3 key_on_proc_ana. Each handler gets the OFF mode after
							// the start and current points (entries 1 and 2) are set to the touch
							// point.
							switch(sys_key_proc[i]){
							case	0:break;
							case	1:key_on_proc_menu(i,SYS_KEY_BUTTON_OFF);break;
							case	2:key_on_proc(i,SYS_KEY_BUTTON_OFF);break;
							case	3:key_on_proc_ana(i,SYS_KEY_BUTTON_OFF);break;
							}
							// Release step, repeated in each release path: the key's own flag and
							// whatever this slot last held are ORed into the off buffer. Then the
							// slot's held flag, the key's state and the slot's drag key are
							// cleared. Because the buffer is ORed, several releases in one pass
							// accumulate.
							sys_off_key_buff[(int)sys_key_buff_idx] |= (key_idx_flg_tbl[i] | last_sys_key_buff[idx]);
							last_sys_key_buff[idx] = 0;
							sys_button_set_idx[i] = -1;
							sys_buton_old_posi[idx,2] = -1;
						}//if
					}
				}
			}
		}
	}//else
	// A finger leaving the direction pad is not released here. The pad key becomes new_key
	// instead, and below it keeps the hold only if the point is still inside the pad's rectangle.
	if(sw_move == KEY_DIR_MOVE){
		sw_move = -1;
		new_key = KEY_DIR_MOVE;
	}
	// The slot's last position is stored and its drag key reset before any release or hold; a
	// continued hold sets index 2 again below.
	sys_buton_old_posi[idx,0] = x_wk;
	sys_buton_old_posi[idx,1] = y_wk;
	sys_buton_old_posi[idx,2] = -1;
	
	// Mode 0 never releases; it only reports hits through in_key_work.
	if((sw_move != -1) && (mode != 0)){
		i = sw_move;

		sys_button_set_move[i,1,0] = x;
		sys_button_set_move[i,1,1] = y;
		sys_button_set_move[i,2,0] = x;
		sys_button_set_move[i,2,1] = y;
		switch(sys_key_proc[i]){
		case	0:break;
		case	1:key_on_proc_menu(i,SYS_KEY_BUTTON_OFF);break;
		case	2:key_on_proc(i,SYS_KEY_BUTTON_OFF);break;
		case	3:key_on_proc_ana(i,SYS_KEY_BUTTON_OFF);break;
		}

		sys_off_key_buff[(int)sys_key_buff_idx] |= (key_idx_flg_tbl[i] | last_sys_key_buff[idx]);
		last_sys_key_buff[idx] = 0;
		sys_button_set_idx[i] = -1;
		sys_buton_old_posi[idx,2] = -1;
	}
	
	if(new_key != -1){
		i = new_key;

		// The hit is tested again because new_key may be KEY_DIR_MOVE carried over from the slot
		// while the point lies outside the pad.
		if( (sys_button_key[i,0] <= x_wk) && (x_wk <= (sys_button_key[i,0] + sys_button_key[i,2])) &&
			(sys_button_key[i,1] <= y_wk) && (y_wk <= (sys_button_key[i,1] + sys_button_key[i,3]))){
			if(mode != 0){
				// A key with the _KEY_DIR_MOVE flag that is not yet in MOVE state goes to
				// sys_key_button_on as a fresh press. A key already in MOVE state keeps being
				// held: its on bit is set, the current point (entry 2) follows the finger, and the
				// handler gets MOVE. An unflagged key that is not yet moving gets nothing.
				if(((key_idx_flg_tbl[i] & _KEY_DIR_MOVE) != 0 ) && ((sys_button_set_idx[i] == -1) || ((sys_button_set_idx[i] & SYS_KEY_BUTTON_MOVE) == 0 ))){
					sys_key_button_on(x_wk,y_wk,mode);	// new on
				}else	if(((key_idx_flg_tbl[i] & _KEY_DIR_MOVE) != 0 ) || ((sys_button_set_idx[i] != -1) && ((sys_button_set_idx[i] & SYS_KEY_BUTTON_MOVE) != 0))){
					// move on
					sys_on_key_buff[(int)sys_key_buff_idx] |= key_idx_flg_tbl[i];
					last_sys_key_buff[idx] = key_idx_flg_tbl[i];
					sys_button_set_idx[i] = SYS_KEY_BUTTON_MOVE;
					sys_button_set_move[i,2,0] = x;
					sys_button_set_move[i,2,1] = y;

					switch(sys_key_proc[i]){
					case	0:break;
					case	1:key_on_proc_menu(i,SYS_KEY_BUTTON_MOVE);break;
					case	2:key_on_proc(i,SYS_KEY_BUTTON_MOVE);break;
					case	3:key_on_proc_ana(i,SYS_KEY_BUTTON_MOVE);break;
					}
					// Records which key this slot is dragging, so sys_key_button_off can release
					// it even if the finger lifts outside it.
					sys_buton_old_posi[idx,2] = i;
				}
			}else{
				in_key_work |= key_idx_flg_tbl[i];
			}//if
		}
	}else{//if
		if(mode != 0){
			sys_buton_old_posi[idx,0] = x_wk;
			sys_buton_old_posi[idx,1] = y_wk;
			sys_buton_old_posi[idx,2] = -1;
		}
	}
}
//
//	key_data を書き換える
//
public void sys_key_button_off(int	x,int	y,int	mode)
{
	// Handles a lifting finger by releasing the key under the point, or else the key the slot was
	// dragging (sys_buton_old_posi[idx,2]). With mode 0 the key's flag only goes into
	// out_key_work. A lift inside the key's own rectangle also sets that key's bit in
	// up_sys_key_buff[idx].
	int	i,x_wk,y_wk;
	int	idx;
	int	off_key;
	int	off_key2;
	int	wk;

	idx = touch_posi_idx_chk(x,y,mode);
	
	if(idx == -1){
		return;
	}

	// マルチスレッド対策
	if(shared_data.sys_key_req_wait != 0){
		return;
	}
	
	x_wk = x;
	y_wk = y;
	if(mode != 0){
		sys_buton_old_posi[idx,0] = x_wk;
		sys_buton_old_posi[idx,1] = y_wk;
	}

	i=0;
	off_key = -1;
	// off_key2 stays -1 unless the lift point is inside a key; it is not replaced by the dragged
	// key.
	off_key2 = -1;
	for(;((i<KEY_ALL_WORK_IDX) && (off_key == -1));i++){
		if(sys_button_key[i,0] != -1){
			if( (sys_button_key[i,0] <= x_wk) && (x_wk <= (sys_button_key[i,0] + sys_button_key[ i,2 ])) &&
				(sys_button_key[i,1] <= y_wk) && (y_wk <= (sys_button_key[i,1] + sys_button_key[ i,3 ])) )
			  {
				off_key = i;
				off_key2 = i;
			}//if
		}//if
	}

	if(off_key == -1){
			off_key = sys_buton_old_posi[idx,2];
	}
	// When no key is found at all, nearby buttons are released and the function returns without
	// calling touch_posi_idx_free.
	if(off_key == -1){
			// mode = 1 the area of touch is judged
		for(i=0;i<KEY_ALL_WORK_IDX;i++){
			if(sys_button_key[i,0] != -1){
				int	a,b;
						
				// a and b start at 9999 and keep that value when the point lies within the
				// button's span on that axis. So only buttons the point misses on both axes, by
				// less than 160 each, are released here. Example: a button spanning x 100-150 and
				// y 100-150 with a lift at (200, 220) gives a = 50 and b = 70, both under 160.
				a = 9999;
				b = 9999;	
						
				if(x_wk < (sys_button_key[i,0])){
					a = (int)(sys_button_key[i,0] - x_wk);
				}else	if(x_wk > (sys_button_key[i,0] + sys_button_key[i,2])){
					a = (int)( x_wk - (sys_button_key[i,0] + sys_button_key[i,2]));
				}
				
				if(y_wk < (sys_button_key[i,1])){
					b = (int)(sys_button_key[i,1] - y_wk);
				}else	if(y_wk > (sys_button_key[i,1] + sys_button_key[i,3])){
					b = (int)( y_wk - (sys_button_key[i,1] + sys_button_key[i,3]));
				}
				
				
				if(( a<160 ) && (b < 160) ){
					sys_button_set_move[i,1,0] = x;
					sys_button_set_move[i,1,1] = y;
					sys_button_set_move[i,2,0] = x;
					sys_button_set_move[i,2,1] = y;
					
					switch(sys_key_proc[i]){
					case	0:break;
					case	1:key_on_proc_menu(i,SYS_KEY_BUTTON_OFF);break;
					case	2:key_on_proc(i,SYS_KEY_BUTTON_OFF);break;
					case	3:key_on_proc_ana(i,SYS_KEY_BUTTON_OFF);break;
					}
					
					sys_off_key_buff[(int)sys_key_buff_idx] |= (key_idx_flg_tbl[i] | last_sys_key_buff[idx]);
					last_sys_key_buff[idx] = 0;
					sys_button_set_idx[i] = -1;
					sys_buton_old_posi[idx,2] = -1;
				}//if
			}
		}
		return;
	}
	
	if(off_key != -1){
		i= off_key;
		if(idx != -1){
			// The touch slot is freed here on both the mode 0 and mode 1 paths.
			touch_posi_idx_free(idx);
		}
		if(mode != 0){
			sys_button_set_move[i,1,0] = x;
			sys_button_set_move[i,1,1] = y;
			sys_button_set_move[i,2,0] = x;
			sys_button_set_move[i,2,1] = y;
			
			switch(sys_key_proc[i]){
			case	0:break;
			case	1:key_on_proc_menu(i,SYS_KEY_BUTTON_OFF);break;
			case	2:key_on_proc(i,SYS_KEY_BUTTON_OFF);break;
			case	3:key_on_proc_ana(i,SYS_KEY_BUTTON_OFF);break;
			}

			sys_off_key_buff[(int)sys_key_buff_idx] |= (key_idx_flg_tbl[i] | last_sys_key_buff[idx]);
			last_sys_key_buff[idx] = 0;
			sys_button_set_idx[i] = -1;
			sys_buton_old_posi[idx,2] = -1;
			
			// 決定入力の開始位置と一致しているか？
			if(off_key2 >= 0){
				up_sys_key_buff[idx] |= key_idx_flg_tbl[i];
			}

		}else{
			out_key_work |= key_idx_flg_tbl[off_key];
		}//if
	}
}

//
//	初期化（ゲーム開始直後に呼び出しします）
//
public void	sys_katamuki_init(int asobix,int asobiy)
{
	// Resets the tilt state and stores the dead zones asobix and asobiy, in degrees, which
	// sys_katamui_sensor_ctrl compares with its offsets. x = 9999 marks that no reading has
	// arrived yet. init_wait = 10 makes the next ten control calls that have data recapture the
	// baseline.
	int	i;
	
	// 傾きセンサーが更新されるのを待つ
	i = 0;
	_sys_katamuki.x = 9999;
	_sys_katamuki.init_wait = 10;
	// Spins at most 5000 times while x still holds the 9999 marker; the loop body is empty.
	for(;(_sys_katamuki.x == 9999) && (i < 5000);i++){
	}
	_katamuki_key_work.now_degx  = _katamuki_key_work.now_degy  = _katamuki_key_work.now_degz  = 0;
	_katamuki_key_work.base_degx = _katamuki_key_work.base_degy = _katamuki_key_work.base_degz = 0;
	_katamuki_key_work.mv_degx   = _katamuki_key_work.mv_degy   = _katamuki_key_work.mv_degz   = 0;
	_katamuki_key_work._katamuki_key = 0;
	_katamuki_key_work._key_asobix = asobix;
	_katamuki_key_work._key_asobiy = asobiy;
	// Key positions start at the same 9999 marker.
	_katamuki_key_work._katamuki_key_pos.x = _katamuki_key_work._katamuki_key_pos.y = _katamuki_key_work._katamuki_key_pos.z = 9999;
	_katamuki_key_work._katamuki_key_pos_old.x = _katamuki_key_work._katamuki_key_pos_old.y = _katamuki_key_work._katamuki_key_pos_old.z = 9999;
	_katamuki_key_work._katamuki_key_move_spd.x = _katamuki_key_work._katamuki_key_move_spd.y = _katamuki_key_work._katamuki_key_move_spd.z =0;
	_katamuki_key_work._katamuki_power_right_left = 0;
	_katamuki_key_work._katamuki_power_up_down = 0;
	// Runs one control pass at once; if sensor_data_in is 0 that pass only clears the key bits.
	sys_katamui_sensor_ctrl();
}
//
//	始点位置から終点位置を示す角度（ラジアン）を求める
//
public float	line_rad_get(int sx,int sy,int ex,int ey)
{
	// Returns Mathf.Atan2(ex - sx, ey) in radians, from -PI to PI, with the x difference as the
	// first argument. Every caller here passes a start of (0,0), so ey is also the y difference.
	// Example: (0,0) to (500,500) gives PI/4.
	float	fx,fy;

	fx = ex - sx;
	fy = ey - sy;
	return(Mathf.Atan2(fx,ey));
}
//
//	始点位置からの移動した変化を検知して 360度で返す XYZ
//
public void	sys_katamuki_deg_calc(KATAMUKI katamuki,short[] degxyz)
{
	// Converts a tilt vector into three whole-degree angles from 0 to 359. The components are
	// scaled by 1000 and truncated to int, and each angle comes from line_rad_get and is shifted
	// by 180. Angle 0 pairs x with the x-z length signed by y, angle 1 pairs x with z, and angle 2
	// pairs z with y.
	int sign;
	float	fx,fy;
	int		x,y,z,sgx,sgz;

	x = (int)(katamuki.x * 1000.0f);
	y = (int)(katamuki.y * 1000.0f);
	z = (int)(katamuki.z * 1000.0f);
	
	if(x < 0){
		sgx = -1;
	}else{
		sgx = 1;
	}
	if(y < 0){
		sign = -1;
	}else{
		sign = 1;
	}
	if(z < 0){
		sgz = -1;
	}else{
		sgz = 1;
	}

	// Example: x 0.5, y 0, z 0 gives x = 500 and a positive length of 500. atan2(500, 500) is
	// PI/4, about 45 degrees, so the stored angle is about 225.
	degxyz[0] = (short)(line_rad_get(0,0,((int)(x)) , (int)(sign * (int)Mathf.Sqrt((float)((x*x) + (z*z)))) ) * 180 / PI);
	degxyz[0] += 180;
	while(degxyz[0] < 0){
		degxyz[0] += 360;
	}
	// After +180 the value lies in 0..360, so %= 360 only folds 360 into 0.
	degxyz[0] %= 360;

	degxyz[1] = (short)(line_rad_get(0,0, ((int)(x)) ,((int)( z ))) * 180.0f / PI );
	degxyz[1] += 180;
	while(degxyz[1] < 0){
		degxyz[1] += 360;
	}
	degxyz[1] %= 360;

	degxyz[2] = (short)(line_rad_get(0,0, ((int)(z)) ,((int)( y ))) * 180.0f / PI );
	degxyz[2] += 180;
	while(degxyz[2] < 0){
		degxyz[2] += 360;
	}
	degxyz[2] %= 360;
}

//
//	始点位置からの移動した変化を検知して 360度で返す XYZ
//
public void	sys_katamuki_deg_calc2(KATAMUKI katamuki,short[] degxyz)
{
	// Uses the same scaling and wrapping as sys_katamuki_deg_calc, but angle 0 pairs x directly
	// with y. sys_katamui_sensor_ctrl uses it only for the nor_deg values.
	int sign;
	float	fx,fy;
	int		x,y,z,sgx,sgz;

	x = (int)(katamuki.x * 1000.0f);
	y = (int)(katamuki.y * 1000.0f);
	z = (int)(katamuki.z * 1000.0f);
	if(x < 0){
		sgx = -1;
	}else{
		sgx = 1;
	}

	if(y < 0){
		sign = -1;
	}else{
		sign = 1;
	}
	if(z < 0){
		sgz = -1;
	}else{
		sgz = 1;
	}

	degxyz[0] = (short)(line_rad_get(0,0,((int)(x)) , ((int)(y))) * 180.0f / PI);
	degxyz[0] += 180;
	while(degxyz[0] < 0){
		degxyz[0] += 360;
	}
	degxyz[0] %= 360;

	degxyz[1] = (short)(line_rad_get(0,0, ((int)(x)) ,((int)( z ))) * 180.0f / PI );
	degxyz[1] += 180;
	while(degxyz[1] < 0){
		degxyz[1] = 360;
	}
	degxyz[1] %= 360;

	degxyz[2] = (short)(line_rad_get(0,0, ((int)(z)) ,((int)( y ))) * 180.0f / PI );
	degxyz[2] += 180;
	while(degxyz[2] < 0){
		degxyz[2] += 360;
	}
	degxyz[2] %= 360;
}
//
//	始点位置からの移動した変化を検知して 360度で返す XYZ（正規化）
//
public void	sys_katamuki_nor_deg_calc(KATAMUKI katamuki,short[] degxyz)
{
	// Computes the pairs x with y, x with z and z with y, each shifted by 180 and wrapped into
	// 0..359 after scaling the components by 1000.
	int sign;
	float	fx,fy;
	int		x,y,z,sgx,sgz;

	x = (int)(katamuki.x * 1000.0f);
	y = (int)(katamuki.y * 1000.0f);
	z = (int)(katamuki.z * 1000.0f);
	if(x < 0){
		sgx = -1;
	}else{
		sgx = 1;
	}
	if(y < 0){
		sign = -1;
	}else{
		sign = 1;
	}
	if(z < 0){
		sgz = -1;
	}else{
		sgz = 1;
	}
	
	degxyz[0] = (short)(line_rad_get(0,0,((int)(x)) , ((int)(y))) * 180.0f / PI);
	degxyz[0] += 180;
	while(degxyz[0] < 0){
		degxyz[0] += 360;
	}
	degxyz[0] %= 360;

	degxyz[1] = (short)(line_rad_get(0,0, ((int)(x)) ,((int)( z ))) * 180.0f / PI );
	degxyz[1] += 180;
	while(degxyz[1] < 0){
		degxyz[1] += 360;
	}
	degxyz[1] %= 360;

	degxyz[2] = (short)(line_rad_get(0,0, ((int)(z)) ,((int)( y ))) * 180.0f / PI );
	degxyz[2] += 180;
	while(degxyz[2] < 0){
		degxyz[2] += 360;
	}
	degxyz[2] %= 360;
}
//
//	sdeg からの ddeg への角度を演算する
//
public int	deg_ofs_calc(int sdeg,int ddeg)
{
	// Returns the signed shortest turn from sdeg to ddeg, both 0-359. p is the way round through
	// decreasing angles and m through increasing ones; the smaller wins, and p is returned
	// negative. Example: 350 to 10 gives p 340 and m 20, result 20, while 10 to 350 gives result
	// -20. A tie such as 0 to 180 returns +180.
	int	m;
	int sw;
	int	p;

	if(sdeg > ddeg){
		p = sdeg - ddeg;
		m = 360 - sdeg + ddeg;
		if(p < m){
			return(-p);
		}else{
				return(m);
		}
	}else{
		p = sdeg + (360 - ddeg);
		m = ddeg - sdeg;
		if(p < m){
			return(-p);
		}else{
			return(m);
		}
	}
}

//
//	sdeg からの ddeg への角度を演算する（+のみ）
//
public int	abs_deg_ofs_calc(int sdeg,int ddeg)
{
	// Makes the same choice as deg_ofs_calc but returns the size of the turn, never negative; 10
	// to 350 gives 20.
	int	m;
	int sw;
	int	p;

	if(sdeg > ddeg){
		p = sdeg - ddeg;
		m = 360 - sdeg + ddeg;
		if(p < m){
			if(p<0) return(-p);
			return(p);
		}else{
			if(m<0) return(-m);
			return(m);
		}
	}else{
		p = sdeg + (360 - ddeg);
		m = ddeg - sdeg;
		if(p < m){
			if(p<0) return(-p);
			return(p);
		}else{
			if(m<0) return(-m);
			return(m);
		}
	}
}
public	void	sys_katamuki_deg_init()
{
	// Clears sensor_data_in and sets the no-reading marker and a ten-call wait.
	// sys_katamui_sensor_ctrl then returns early until sensor_data_in becomes nonzero, and
	// afterwards rebuilds its baseline.
	int i = 0;
	sensor_data_in = 0;
	_sys_katamuki.x = 9999;
	_sys_katamuki.init_wait = 10;
}

public int	sys_katamui_sensor_init_chk()
{
	// Returns 1 while the baseline wait is still counting down, and 0 once tilt keys can be
	// produced.
	return(_sys_katamuki.init_wait > 0 ? 1:0);
}
public int chk_sensor_deg(int degx,int degy,int degz)
{

	// Returns 1 only when degx is at most 90 or at least 270, degy is at most 45 or at least 295,
	// and degz is between 30 and 70 inclusive. For example (0, 300, 50) gives 1 and (0, 300, 80)
	// gives 0.
	if((degx <= 90) || (degx >= 270) ){
		if((degy <= 45)||(degy >= 295)){
			if((degz >= 30) && (degz <= 70 )){
				return(1);
			}
		}
	}
	return(0);
}
//
//	全体制御
//	傾きから、方向ボタン８方向と同じ仕組みになるようにフラグを生成する
//
public void	sys_katamui_sensor_ctrl()
{
	// Produces direction bits from tilt: bit 0 or 3 from the z offset and bit 7 or 6 from the x
	// offset against the baseline angles. These are the bits key_on_proc_ana sets for the pad. The
	// bits are cleared at the start of every call, so none stay set when no data has arrived.
	int		i,j,uk;
	int		asobix;
	short	up,uk2,us,yuk;
	short[]	i16_pos = new short[3];
	int		degofs_x,degofs_y,degofs_z;
	int		abs_degofs_x,abs_degofs_y,abs_degofs_z;
	int		rad_flg;
	int		rad3_flg;
	int		along_l_flg;
	int		before_asobix;
	
	_katamuki_key_work._katamuki_key = 0;

	if(sensor_data_in == 0)return;
	// While the marker is set or the wait is running, the current reading becomes the baseline.
	// now, mv and base then hold the same angles, so these calls produce no key.
	if((_sys_katamuki.x == 9999)||(_sys_katamuki.init_wait > 0)){
		_sys_katamuki = _sys_now_katamuki;
		sys_katamuki_deg_calc(_sys_katamuki, i16_pos );
		_katamuki_key_work.base_degx = i16_pos[0];
		_katamuki_key_work.base_degy = i16_pos[1];
		_katamuki_key_work.base_degz = i16_pos[2];
		sys_katamuki_deg_calc(_sys_now_katamuki, i16_pos );
		_katamuki_key_work.now_degx = i16_pos[0];
		_katamuki_key_work.now_degy = i16_pos[1];
		_katamuki_key_work.now_degz = i16_pos[2];
		_katamuki_key_work.mv_degx  = _katamuki_key_work.now_degx;
		_katamuki_key_work.mv_degy  = _katamuki_key_work.now_degy;
		_katamuki_key_work.mv_degz  = _katamuki_key_work.now_degz;

		sys_katamuki_deg_calc2(_sys_now_katamuki, i16_pos );
			_katamuki_key_work.nor_degx = i16_pos[0];
			_katamuki_key_work.nor_degy = i16_pos[1];
			_katamuki_key_work.nor_degz = i16_pos[2];

			rad_flg = chk_sensor_deg(_katamuki_key_work.nor_degx,
				_katamuki_key_work.nor_degy,_katamuki_key_work.nor_degz);
	}
	// The wait is decremented in the same call that captured the baseline. Offsets are first
	// computed on the call after it reaches 0, against the baseline from the last waiting call.
	if(_sys_katamuki.init_wait > 0){
			_sys_katamuki.init_wait --;
		}else if(_sys_katamuki.x != 9999){
		sys_katamuki_deg_calc(_sys_now_katamuki, i16_pos );
		_katamuki_key_work.now_degx = i16_pos[0];
		_katamuki_key_work.now_degy = i16_pos[1];
		_katamuki_key_work.now_degz = i16_pos[2];
			degofs_x = degofs_y = degofs_z = 0;
			// Offsets run from the current angle to the baseline, within -180..180, and their
			// sizes are compared with the dead zones. Example: base 10 and now 350 give +20.
			abs_degofs_x = degofs_x = deg_ofs_calc(_katamuki_key_work.now_degx,_katamuki_key_work.base_degx);
			abs_degofs_y = degofs_y = deg_ofs_calc(_katamuki_key_work.now_degy,_katamuki_key_work.base_degy);
			abs_degofs_z = degofs_z = deg_ofs_calc(_katamuki_key_work.now_degz,_katamuki_key_work.base_degz);

			if(abs_degofs_x < 0)abs_degofs_x *= -1;
			if(abs_degofs_y < 0)abs_degofs_y *= -1;
			if(abs_degofs_z < 0)abs_degofs_z *= -1;
		
			_katamuki_key_work._katamuki_key = 0;
			// A z offset at or above asobiy sets bit 0 when negative and bit 3 otherwise, and
			// stores its size in _katamuki_power_up_down. Below the threshold the power keeps its
			// earlier value.
			if(abs_degofs_z >= _katamuki_key_work._key_asobiy){
				if(degofs_z < 0){
					_katamuki_key_work._katamuki_key |= (1 << 0);	// 方向キーやアナログのフラグ配置に合わせる
				}else{
					_katamuki_key_work._katamuki_key |= (1 << 3);	// 方向キーやアナログのフラグ配置に合わせる
				}
				
				if(degofs_z < 0){
					_katamuki_key_work._katamuki_key |= (1 << 0);	// 方向キーやアナログのフラグ配置に合わせる
				}else{
					_katamuki_key_work._katamuki_key |= (1 << 3);	// 方向キーやアナログのフラグ配置に合わせる
				}
				_katamuki_key_work._katamuki_power_up_down = (short)abs_degofs_z;
			}
			
			// When an up/down bit is set, the x threshold becomes asobix * KEY_ALL_WORK_IDX / 100
			// in integer arithmetic, multiplied before dividing.
			asobix = _katamuki_key_work._key_asobix;
			if ((_katamuki_key_work._katamuki_key&((1 << 0)|(1 << 3))) != 0)
			{asobix = (_katamuki_key_work._key_asobix * KEY_ALL_WORK_IDX/100);}
			
			// An x offset at or above the threshold sets bit 7 when negative and bit 6 otherwise,
			// so a diagonal tilt can set one bit from each pair.
			if(abs_degofs_x >= asobix){
				if(degofs_x < 0){
					_katamuki_key_work._katamuki_key |= (1 << 7);	// 方向キーやアナログのフラグ配置に合わせる
				}else{
					_katamuki_key_work._katamuki_key |= (1 << 6);	// 方向キーやアナログのフラグ配置に合わせる
				}
				_katamuki_key_work._katamuki_power_right_left = (short)abs_degofs_x;
			}
		}else{
			_katamuki_key_work._katamuki_key = 0;
		}
}

//
//	キーコードにしたがって何かをする処理
//
public void key_on_proc(int key_idx,int key_mode)
{
	// For a press (_KEY_DIR_SOFT1) or drag (MOVE) on keys KEY_DIR_ANA_ALL to KEY_DIR_ANA_ALL4,
	// copies the key's current point (entry 2 of sys_button_set_move) into the analog gauge slot
	// numbered from KEY_DIR_ANA_ALL. For example, KEY_DIR_ANA_ALL + 2 writes slot 2. Other keys
	// and modes only clear gameWork.msg.
	int		j,adx_x,adx_y,ix,iy,sx,sy,di,ido,wk ;
	int		bf_x,bf_y,mode,ofs_x,ofs_y,deg,ykeyx,ykeyy;
	int		anax,anay,f_x,f_y;
	int		k;
	float	drad,r;
	byte	c;
	int		adx;

	adx_x = adx_y = 0;
	gameWork.msg = string.Empty;
	adx = 0;

	switch(key_mode){
	case	(int)_KEY_DIR_SOFT1:
		if((key_idx >= KEY_DIR_ANA_ALL) &&(key_idx <= KEY_DIR_ANA_ALL4 )){
			adx = 1;
			adx_x = key_idx - KEY_DIR_ANA_ALL;
		}
		break;
	case	SYS_KEY_BUTTON_OFF:break;
	case	(int)_KEY_DIR_SELECT:break;
	case	SYS_KEY_BUTTON_MOVE:
		if((key_idx >= KEY_DIR_ANA_ALL) &&(key_idx <= KEY_DIR_ANA_ALL4 )){
			adx = 1;
			adx_x = key_idx - KEY_DIR_ANA_ALL;
		}
		break;
	}

	if(adx != 0){
		shared_data.analog_gage_x_w[adx_x] = sys_button_set_move[key_idx,2,0];
		shared_data.analog_gage_y_w[adx_x] = sys_button_set_move[key_idx,2,1];
	}
}

/// <summary>
/// Handler for sys_key_proc value 1; its body is empty, so those keys get no per-key action here.
/// </summary>
public void key_on_proc_menu(int key_idx,int key_mode)
{
}

/// <summary>
/// Turns a touch on an analog pad key into direction bits in shared_data. OFF and SELECT clear the
/// direction state, a press reads the start point (entry 0 of sys_button_set_move), and a drag
/// reads the current point (entry 2).
/// </summary>
public void	key_on_proc_ana(int key_idx,int key_mode)
{
	int		j;
	int		cx,cy,sx,sx_a,sy,sy_a,sh_x,sh_y;
	
	int		adx_x,adx;
	int		kcode;
	
	int		i;
	int		vx,vy;
	int		ix,iy,bf_x,di;
	
	
	int		deg;
	int		mv_code;
	long	now_analog_key_dir;

	long	new_key;
	int		new_idx;
	int	curr_idx;

	int		key_4dir_mode;
	
	long	vkey;
	long	kdeg;
	
	int		aa,deg_m;
	int		top_sft;
	
	long	ana_flg;
	int		ana_sy,ana_sy_a;
	int		ana_lv;

	int		ana_x_ofs;
	int		k,c;

	int		cir_idx;
	int		div_mode,key_code;

	adx = 0;
	adx_x = 0;

	switch(key_mode){
	case	SYS_KEY_BUTTON_OFF:
	case	(int)_KEY_DIR_SELECT:
	{
		adx = 0;
		shared_data.analog_key_dir_flg = 0;
		shared_data.analog_key_dir_flg_old = 0;
		shared_data.analog_key_dir_idx_old = 0;
		break;
		}
	case	(int)_KEY_DIR_SOFT1:
		adx = 1;
		adx_x = 0;
		break;
	case	SYS_KEY_BUTTON_MOVE:
		adx = 2;
		adx_x = 2;
		break;
		
	}
	if(adx != 0){
		// The pad centre comes from columns 4-9: x = col4 - col8 + (col6 + col8) / 2, and y
		// likewise from columns 5, 9 and 7. Example: col4 200, col6 100 and col8 20 give 200 - 20
		// + 60 = 240.
		i = (int)(sys_button_key[key_idx,4] - sys_button_key[key_idx,8] + (sys_button_key[key_idx,6] + sys_button_key[key_idx,8])/2);
		j = (int)(sys_button_key[key_idx,5] - sys_button_key[key_idx,9] + (sys_button_key[key_idx,7] + sys_button_key[key_idx,9])/2);

		ix = sys_button_set_move[key_idx,adx_x,0] - i;
		if(ix<0)ix *= -1;	// 絶対値
		iy = sys_button_set_move[key_idx,adx_x,1] - j;
		if(iy<0)iy *= -1;	// 絶対値

		// Straight-line distance from the centre. Only points within column 6 of it produce a
		// direction; the rest clear the state below.
		bf_x = (int)Mathf.Sqrt((float)((ix * ix)+(iy * iy)));
		if((bf_x >=0) && (bf_x <= sys_button_key[key_idx,6])){

			deg=0;
			now_analog_key_dir = 0;
			di = 8;
			cir_idx = 0;
				// 方向わかるかな
			k = get_distance(i,j,sys_button_set_move[key_idx,adx_x,0],sys_button_set_move[key_idx,adx_x,1]);
			if(japan){
				if(k < KEY_DIR_8){
					shared_data.analog_key_dir_flg = old_key;
					shared_data.analog_key_dir_flg_old = old_key;
					old_key = 0;
					return;
				}
			}else	if(k < KEY_DIR_10){
					shared_data.analog_key_dir_flg = old_key;
					shared_data.analog_key_dir_flg_old = old_key;
					old_key = 0;
					return;
			}
			// search_deg4096 gives the direction as an angle; it is stored raw in
			// shared_data.key_deg and then wrapped into 0..4095 below.
			adx_x = search_deg4096(i,j,sys_button_set_move[key_idx,adx_x,0],sys_button_set_move[key_idx,adx_x,1]);
			shared_data.key_deg = adx_x;

			gameWork.key_dis = 1000;
		
			// 4方向動作するとき
			if(di == 4){
				adx_x += 4096/di / 2;
				for(;adx_x < 0;adx_x += 4096){
				}
				for(;adx_x >= 4096;adx_x -= 4096){
				}
				cir_idx = adx_x % (4096/di);			// 下位値
				adx_x /= (4096/di);
				if(di == 4)	adx_x *= 2;	// 奇数
				switch(adx_x){
				case  0:now_analog_key_dir |= (1 << 6) ;break;
				case  1:now_analog_key_dir |= ((1 << 6) | 8) ;break;
				case  2:now_analog_key_dir |= 8 ;break;
				case  3:now_analog_key_dir |= (8 | (1 << 7)) ;break;
				case  4:now_analog_key_dir |=  (1 << 7); break;
				case  5:now_analog_key_dir |= ((1 << 7) | 1) ;break;
				case  6:now_analog_key_dir |= 1 ;break;
				case  7:now_analog_key_dir |= ((1 << 6) | 1);break;
				}
			}else{
				// Eight-way split: the angle is shifted by half of E_DIR_4DIR, wrapped to 0..4095,
				// and walked through alternating sectors. Single-bit sectors are E_DIR_4DIR wide
				// and two-bit diagonal sectors are E_DIR_8DIR wide, in the order 6, 6+3, 3, 3+7,
				// 7, 7+0, 0, with the final else giving 6+0. Bit 3 is the value 8 and bit 0 the
				// value 1.
				key_code = E_DIR_8DIR;
				key_4dir_mode = E_DIR_4DIR;
				adx_x += key_4dir_mode/2;
				
				for(;adx_x < 0;adx_x += 4096){
				}
				for(;adx_x >= 4096;adx_x -= 4096){
				}
				if(adx_x < key_4dir_mode)		   now_analog_key_dir |= ((1 << 6));
				else if(adx_x < (key_4dir_mode+key_code))	 now_analog_key_dir |= ((1 << 6)|8);
				else if(adx_x < (key_4dir_mode+key_code+key_4dir_mode)) now_analog_key_dir |= (8 );
				else if(adx_x < (key_4dir_mode+key_code+key_4dir_mode+key_code)) now_analog_key_dir |= (8 | (1 << 7));
				else if(adx_x < (key_4dir_mode+key_code+key_4dir_mode+key_code+key_4dir_mode)) now_analog_key_dir |= ((1 << 7));
				else if(adx_x < (key_4dir_mode+key_code+key_4dir_mode+key_code+key_4dir_mode+key_code)) now_analog_key_dir |= ((1 << 7)|1);
				else if(adx_x < (key_4dir_mode+key_code+key_4dir_mode+key_code+key_4dir_mode+key_code+key_4dir_mode)) now_analog_key_dir |= (1);
				else now_analog_key_dir |= ((1 << 6)|1);
			}
			
			old_key = now_analog_key_dir;
			shared_data.analog_key_dir_flg = now_analog_key_dir;
			shared_data.analog_key_dir_flg_old = now_analog_key_dir;
			// idx_old keeps the wrapped angle, not the sector index.
			shared_data.analog_key_dir_idx_old = adx_x;
		}else{
			// Outside the pad radius the direction state is cleared: old_key and both flags go to
			// 0 and idx_old to -1.
			if(shared_data.analog_key_dir_idx_old != -1)shared_data.analog_key_dir_flg = shared_data.analog_key_dir_flg_old; 
			old_key = 0;
			shared_data.analog_key_dir_idx_old = -1;
			shared_data.analog_key_dir_flg = 0;
			shared_data.analog_key_dir_flg_old = 0;
		}
	}
}
//
//	直近の同一タッチ位置
//
private int last_move_chk(int sx,int sy,int ex,int ey)
{
	// Returns 1 when any of the three tracked touches (old_mv_x not -1) has its
	// old_mv_x2/old_mv_y2 point inside the rectangle, with the left and top edges included and the
	// right and bottom excluded; otherwise returns 0.
	int i;
	
	for(i=0;i<3;i++){
		if((old_mv_x[i] != -1) && ((sx<= old_mv_x2[i]) && (ex > old_mv_x2[i])) && ((sy<= old_mv_y2[i]) && (ey>old_mv_y2[i]))){
				return(1);
		}
	}
	return(0);

}
//
//	最初の４点同時押しを調べる
//
private int getPointerId(int x,int y,int ofs,int ofs_add)
{
	// Matches a point to one of three tracked touch slots. (0,0) gives -1, and a used slot within
	// ofs + ofs_add on both axes is returned at once. Otherwise: with ofs 0, the nearest used slot
	// by x plus y distance; else the first free slot, or the nearest used one when none is free;
	// -1 when neither exists. Example: slot 0 at (100,100), point (105,98), ofs 4, ofs_add 2:
	// limit 6, distances 5 and 2, so 0.
	int i;
	int min_i;
	int st_i;
	int min_value;
	int m,n,c,l;
	bool find;

	if(x == 0 && y== 0){
		return -1;
	}

	st_i = -1;
	min_value = 9999;
	min_i = -1;
	c  = ofs+ofs_add;
	for (i=0; i<3; ++i){
		if(old_mv_x[i] == -1){
			if(st_i == -1){
				st_i = i;
			}
		}else{
			m = old_mv_x[i] - x;
			if(m < 0){
				m *= -1;
			}
			n = old_mv_y[i] - y;
			if(n < 0){
				n *= -1;
			}
			if(m <= c && n <= c){
				return(i);
			}
			l = m+n;
						if (min_value > l)
			{
				min_i = i;
				min_value = m + n;
			}
		}
	}
	if(ofs == 0){
		return min_i;
	}
	if(st_i == -1){
		return min_i;
	}
	return st_i;
}
//
//	タッチパネルのデータを key_data への変換処理
//	アナログパッドは逆変換している
//
	
	private void	sys_touch_ctrl()
	{
		
		// Runs once per pass. It flips the two-sided event buffer, replays each queued event in
		// arrival order through the on, move or off handler with mode 1, and then drops the pad
		// direction when no tracked touch lies on the pad.
		int		i,j;
		int		sys_key_d = 0;
		int		kcode;
		int		x0,x1,x2,x3;
		int		y0,y1,y2,y3;
		int		h,ch_vw_x,ch_vw_y,wk;
		int		sft_cnt;
		
		int		adx;
		int		swap;
		long	old_ev_time_wk;
		
		// 経過時間を取得
		old_ev_time ++;
		// 前回の結果を消す
		key_up_down_flg = 0;
		key_ctrl_move_flg = 1;
		sys_touch_now_idx = sys_touch_swap;
		// sys_touch_now_idx takes the side filled since the last pass, and the other side gets its
		// on and off counts reset to 0.
		sys_touch_swap = (sys_touch_swap+1)&1;
		sys_touch_on_cnt[sys_touch_swap] = 0;
		sys_touch_off_cnt[sys_touch_swap] = 0;
		
		// In this file in_key_work and out_key_work are set only on mode 0 paths, and they are
		// cleared at the start of each pass.
		in_key_work = out_key_work = 0;
		key_reset_buff_idx = 0;
		// 登録された順番に処理する
		for(i=0;i<sys_touch_on_cnt[sys_touch_now_idx];i++){
			// Column 0 holds the event type (0 press, 1 move, 2 release), and columns 1 and 2 hold
			// x and y.
			if(sys_touch_on_buff[sys_touch_now_idx,i,0] == 0){
					sys_key_button_on(sys_touch_on_buff[sys_touch_now_idx,i,1],sys_touch_on_buff[sys_touch_now_idx,i,2],1);
			}else if(sys_touch_on_buff[sys_touch_now_idx,i,0] == 1){
					sys_key_button_move(sys_touch_on_buff[sys_touch_now_idx,i,1],sys_touch_on_buff[sys_touch_now_idx,i,2],1);
			}else if(sys_touch_on_buff[sys_touch_now_idx,i,0] == 2){
					sys_key_button_off(sys_touch_on_buff[sys_touch_now_idx,i,1],sys_touch_on_buff[sys_touch_now_idx,i,2],1);
			}
		}

		// 配列チェック
		if(sys_button_key[KEY_DIR_MOVE,4] != -1){
				int x,y,xw,yw;
				x = (int)(sys_button_key[KEY_DIR_MOVE,4]);
				y = (int)(sys_button_key[KEY_DIR_MOVE,5]);
				xw = x + (int)(sys_button_key[KEY_DIR_MOVE,6]);
				yw = y + (int)(sys_button_key[KEY_DIR_MOVE,7]);
				if(last_move_chk(x,y,xw,yw) == -1){
					// 位置が違う
					shared_data.analog_key_dir_flg = 0;
					shared_data.analog_key_dir_flg_old = 0;
					shared_data.analog_key_dir_idx_old = 0;
					for(i=0;i<2;i++){
						sys_on_key_buff[i] = 0;
					}
				}else if((last_move_chk(x,y,xw,yw) == 0)&&(shared_data.analog_key_dir_flg != 0)){
					shared_data.analog_key_dir_flg = 0;
					shared_data.analog_key_dir_flg_old = 0;
					shared_data.analog_key_dir_idx_old = 0;
					for(i=0;i<2;i++){
						sys_on_key_buff[i] = 0;
					}
				}
		}//if
		// key_ctrl_move_flg is 1 only while the events above are replayed.
		key_ctrl_move_flg = 0;
	}
}
