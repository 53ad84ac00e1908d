/*
 * Turns raw touch input into up to three pointer slots per frame, and drives the per-frame game
 * loop. onTouchEvent_wait reads live touches or entries from a 200-entry touch ring, flips and
 * scales each to logical coordinates and assigns it a slot. It reports presses, moves and releases
 * through onTouchEventSub, which writes them into sys_touch_on_buff and keeps old_mv_x/old_mv_y as
 * each slot's held point (-1 when up). It also tracks clamped first, current and last positions
 * and detects two-finger pinches. game_exec calls purchase, touch, key, paint and mode handling in
 * a fixed order, while not_flip_cnt_ctrl can suppress touch handling for some frames.
 */
using UnityEngine;

public partial class gameSystem {
	public void onTouchEvent() {
		onTouchEvent_wait(-1,-1,-1);
	}
    public void onTouchEvent_wait(int buff_idx,int buff_cnt,int mouse_idx) {
	int      j,k;

		// switch
		int offline_sw = 0;	// offline_dbgreqflg

		touch_pos_clr();
		flick_end_flg = 0;

	if (UnityEngine.Input.GetKeyDown ((KeyCode)KEY_DIR_15)) {		//back key
		onKeyEventBack(0);
	}else if (UnityEngine.Input.GetKeyDown (KeyCode.Menu)) {		//menu key
		onKeyEventMenu();
	}

	int		ev;
	int		x,y;

	x = y = 0;
	if (offline_sw == 0) {

		// The count comes from the caller when replaying buffered touches, or else from Unity;
		// touches beyond three are ignored.
		if(buff_cnt != -1 ){
			j = buff_cnt;
		}else{
			j = Input.touchCount;
		}
		if(j > 3){
			j = 3;
		}
		key_new_cnt = j;

		for (int i=0;i<j;i++) {
		int next_idx;

			// Buffered touches sit in a 200-entry ring: buff_idx 199 with i = 1 wraps to 0.
			next_idx = buff_idx + i;
			if(next_idx  >= 200){
				next_idx  -= 200;
			}

			if(i >= 3) break;//over touch

			Touch  TouchBuff;
			if(buff_idx != -1 ){
				TouchBuff = touch_buff[next_idx];
				x = touch_buff_tx[next_idx];
				y = touch_buff_ty[next_idx];
			}else{
				TouchBuff  = Input.GetTouch(i);
				x = (int)TouchBuff.position.x;
				y = (int)TouchBuff.position.y;
			}

			ev = i;
			// Unity's y grows upward, so it is flipped to a top origin; when rotated, x is
			// mirrored and the second flip restores y. With a 640-pixel camera, y 100 becomes 540,
			// or stays 100 when rotated.
			y = (int)((int)camera.pixelHeight - y);
			if ( screen_rotate != 0 ) {		// 逆
				x = (int)((int)camera.pixelWidth - x);
				y = (int)((int)camera.pixelHeight - y);
			}

			key_newx_old[i] = key_newx[i];
			key_newy_old[i] = key_newy[i];
			// The point is then converted to logical space: with view_x 0 and view_scale 2, x 400
			// becomes 200.
			key_newx[i] = (int)((float)((float)x - view_x) / view_scale);
			key_newy[i] = (int)((float)((float)y - view_y) / view_scale);

			int		max_x;
			int		max_y;
			max_x = 0;
			// Search window for getPointerId: a moving touch uses 0 by 80 around the point, and
			// other phases use KEY_DIR_14 on both axes.
			max_y = 80;
			if(TouchBuff.phase != TouchPhase.Moved){
				max_x = KEY_DIR_14;
				max_y = KEY_DIR_14;
			}

			// With this save setting off, the finger id is the slot. Ids of 3 or more are matched
			// by position, with the window at one and then two times its size, and an unmatched
			// touch takes slot 2. With the setting on, the slot always comes from position.
			if (gameLibWork.sys_save[KEY_DIR_6] == 0) {
				key_newidx[i] = TouchBuff.fingerId;
				if (key_newidx[i] >= 3) {
				int l;
					l = 1;
					key_newidx[i] = -1;
					while(key_newidx[i]==-1 && l < 3){
						key_newidx[i]  = getPointerId(key_newx[i], key_newy[i],max_x*l,max_y*l);
						l++;
					}
				}
				if (key_newidx[i] == -1) {
					key_newidx[i] = 2;
				}
			} else {
				key_newidx[i] = getPointerId(key_newx[i], key_newy[i],max_x,max_y);
			}
		} //for

		for (int i=0;i<j;i++) {
		int next_idx;

			next_idx = buff_idx + i;
			if(next_idx  >= 200){
				next_idx  -= 200;
			}

			ev = i;
			Touch  TouchBuff;
			if(buff_idx != -1 ){
				TouchBuff = touch_buff[next_idx];
			}else{
				TouchBuff  = Input.GetTouch(i);
			}

			switch (TouchBuff.phase) {
				case TouchPhase.Began:
				case TouchPhase.Stationary:	// 静止
					// Marks every slot that has an id and sends a press for each whose held point
					// is -1, so a finger already down is not pressed again; sys_key_old_cnt counts
					// these presses.
					for(k=0; k<3; k++){
						key_flgp[k] = 0;
					}
					for (k=0;k<j;k++) {
						x = key_newx[k];
						y = key_newy[k];
						int key_id = key_newidx[k];
						if (key_id != -1) {
							key_flgp[k] = 1;
						}
					}

					if(sys_key_old_cnt < 0){
						sys_key_old_cnt = 0;
					}
					for(k=0; k<3; k++){		// j
						if (key_flgp[k] != 0 && old_mv_x[key_newidx[k]] == -1) {
							onTouchEventSub(key_newidx[k],key_newx[k],key_newy[k],0);
							sys_key_old_cnt++;
						}
					}

					// Only the first two touches update the shown positions. A Began touch also
					// records the first position and, with the KEY_DIR_MENU save flag set, the tap
					// effect point.
					if ( i < 2 ) {		// for FREE_FLOW //
						if (gameLibWork.sys_save[KEY_DIR_MENU] != 0 && TouchBuff.phase == TouchPhase.Began) {
							touch_particle_pos_memo(key_newx[i],key_newy[i]);
						}
						set_touch_pos(key_newidx[i],key_newx[i],key_newy[i]);
						if (TouchBuff.phase == TouchPhase.Began) {
							set_first_touch_pos(key_newidx[i],key_newx[i],key_newy[i]);
						}
					}
					break;

				case TouchPhase.Ended:			// 離指
				case TouchPhase.Canceled:
				{
				int key_num;

					key_num = j;
					// When at least as many presses are held as there are touches this frame, the
					// flags are inverted. The ending touch and any entry past j still holding a
					// point then get a release at their held point, each lowering j. Otherwise
					// only the ending touch's slot is released. j is then saved as the held count
					// and restored for the rest of the loop.
					if(sys_key_old_cnt >= j){
						for(k=0; k<3; k++){
							key_flgp[k] = 1;
						}
						for (k=0;k<j;k++) {
							x = key_newx[k];
							y = key_newy[k];
							int key_id = key_newidx[k];
							if (key_id != -1) {
								key_flgp[k] = 0;
							}
						}
						if (key_newidx[ev] != -1) {
							key_flgp[ev] = 1;
						}

						for(k=0; k<3; k++){		// j
							if (key_flgp[k] != 0 && key_newidx[k] != -1 && old_mv_x[key_newidx[k]] != -1) {
								onTouchEventSub(key_newidx[k],old_mv_x[key_newidx[k]],old_mv_y[key_newidx[k]],1);
								j--;
							}
						}
					}else{
						int key_id = key_newidx[ev];
						if (key_id != -1 && old_mv_x[key_id] != -1) {
							onTouchEventSub(key_id,old_mv_x[key_id],old_mv_y[key_id],1);
						}
					}
					set_last_touch_pos(key_newidx[i],key_newx[i],key_newy[i]);
					sys_key_old_cnt = j;
					j = key_num;
					break;
				}		
			}

			//移動時の設定
			if (TouchBuff.phase == TouchPhase.Moved) {
				// A moving touch clears ev so no slot is skipped; otherwise the slot just pressed
				// or released is left out. A move is sent when the position changed or the phase
				// is Moved.
				ev = -1;			//移動無し
			}
			for (k=0;k<j;k++) {
				if (key_newidx[k] != -1) {
					x = key_newx[k];
					y = key_newy[k];
					int key_id = key_newidx[k];
					if (k != ev && old_mv_x[key_id] != -1) {
					
						if (old_mv_x[key_id] != x || old_mv_y[key_id] != y || TouchBuff.phase == TouchPhase.Moved) {
							onTouchEventSub(key_id,x,y,2);
							if (k<2) {			// for FREE_FLOW //
								set_touch_pos(key_newidx[k],key_newx[k],key_newy[k]);
							}
						}
					}
				}
			}

		} //for

		// Pinch uses the first two touches, and 9999 marks no baseline. Until a pinch starts, the
		// baseline stays at the first two-finger distance; a change above 50 pixels either way
		// starts it and clears touch positions (baseline 200, now 260, gives 60). Afterwards the
		// baseline follows every frame, and the flag is 3 for growth above 3, 2 for shrinking
		// below -3, and otherwise 1.
		if(j >= 2){
		Touch  TouchBuff1;
		Touch  TouchBuff2;
		float		dist;
			if(buff_idx != -1 ){
				int w_idx = buff_idx;
				if(w_idx >= 200){
					w_idx -= 200;
				}
				TouchBuff1 = touch_buff[w_idx];
				w_idx = buff_idx+1;
				if(w_idx >= 200){
					w_idx -= 200;
				}
				TouchBuff2 = touch_buff[w_idx];
			}else{
				TouchBuff1 = Input.GetTouch(0);
				TouchBuff2 = Input.GetTouch(1);
			}
			dist = Vector2.Distance(TouchBuff1.position, TouchBuff2.position);
			pinch_dist = dist;
			if (pinch_old_dist != 9999) {
				dist = pinch_dist - pinch_old_dist;
				if (pinch_flg == 0) {
					if (dist < 0) dist *= -1;

					if (dist > 50) {
						pinch_flg = 1;
						touch_pos_clr();
					}
				} else {
					if (dist > 3) {
						pinch_flg = 3;
					} else if (dist < -3) {
						pinch_flg = 2;
					} else {
						pinch_flg = 1;
					}
				}
			}

			if (pinch_flg != 0 || pinch_old_dist == 9999) {
				pinch_old_dist = pinch_dist;
			}
		} else {
			// With fewer than two touches the pinch ends; positions are cleared only if a pinch
			// was active.
			if (pinch_flg != 0) {
				touch_pos_clr();
			}
			pinch_flg = 0;
			pinch_old_dist = 9999;
		}
	} else {//offline
		buff_idx = mouse_idx;
		if( (buff_idx != -1 && (touch_on1[buff_idx] || touch_off1[buff_idx] || touch_hold1[buff_idx] ) ) ||
			(buff_idx == -1 && ( Input.GetMouseButtonDown(0) ||Input.GetMouseButtonUp(0)|| Input.GetMouseButton(0)))){
			ev = 0;
			j = 1;

			int		max_x;
			int		max_y;
			max_x = 0;
			max_y = 80;
			if( (buff_idx != -1 && !touch_hold1[buff_idx]) ||(buff_idx == -1 && !Input.GetMouseButton(0)) ){
				max_x = KEY_DIR_14;
				max_y = KEY_DIR_14;
			}

			if(buff_idx != -1 ){
				x = touch_buff_x[buff_idx];
				y = touch_buff_y[buff_idx];
			}else{
				x = (int)Input.mousePosition.x;
				y = (int)Input.mousePosition.y;
			}
			y = (int)((int)camera.pixelHeight - y);
			if ( screen_rotate != 0 ) {		// 逆
				x = (int)((int)camera.pixelWidth - x);
				y = (int)((int)camera.pixelHeight - y);
			}

			key_newx_old[0] = key_newx[0];
			key_newy_old[0] = key_newy[0];
			key_newx[0] = (int)((float)((float)x - view_x) / view_scale);
			key_newy[0] = (int)((float)((float)y - view_y) / view_scale);

			if (gameLibWork.sys_save[KEY_DIR_6] == 0) {
				key_newidx[0] = 0;
				if (key_newidx[0] >= 3) {
					key_newidx[0] = getPointerId(key_newx[0], key_newy[0],max_x,max_y);
				}
			} else {
				key_newidx[0] = getPointerId(key_newx[0], key_newy[0],max_x,max_y);
			}
		//*** セット情報 ***//
		if((buff_idx != -1 && (touch_on1[buff_idx] ||touch_hold1[buff_idx])) ||
			(buff_idx == -1 && ( Input.GetMouseButtonDown(0)||Input.GetMouseButton(0)))){
			for(k=0;k<3;k++){
				key_flgp[k] = 0;
			}
			for (k=0;k<j;k++) {
				x = key_newx[k];
				y = key_newy[k];
				int key_id = key_newidx[k];
				if (key_id != -1) {
					key_flgp[key_id] = 1;
				}
			}
			if(sys_key_old_cnt < 0){
				sys_key_old_cnt = 0;
			}
			for(k=0;k<3;k++){						// j
				if (key_flgp[k] != 0 && old_mv_x[k] == -1) {
					onTouchEventSub(k,key_newx[k],key_newy[k],0);
					sys_key_old_cnt++;
				}
			}
			if (gameLibWork.sys_save[KEY_DIR_MENU] != 0  && sys_key_tap_efe_flg  == false) {
				touch_particle_pos_memo(key_newx[0],key_newy[0]);
				sys_key_tap_efe_flg = true;
			}
			set_touch_pos(key_newidx[0],key_newx[0],key_newy[0]);
			if( (buff_idx != -1 && (touch_on1[buff_idx]) ) ||(buff_idx == -1 && ( Input.GetMouseButtonDown(0))) ){
				set_first_touch_pos(key_newidx[0],key_newx[0],key_newy[0]);
			}
		}else if((buff_idx != -1 && (touch_off1[buff_idx])) ||(buff_idx == -1 && ( Input.GetMouseButtonUp(0)))){
		int		key_id;
		int		key_num;

			key_num = j;
			if(sys_key_old_cnt >= j){
				for(k=0;k<3;k++){					// j
					key_flgp[k] = 1;
				}
				for (k=0;k<j;k++) {
					x = key_newx[k];
					y = key_newy[k];
					key_id = key_newidx[k];
					if (key_id != -1) {
						key_flgp[key_id] = 0;
					}
				}
				if (key_newidx[ev] != -1) {
					key_flgp[key_newidx[ev]] = 1;
				}
				for(k=0;k<3;k++){							// j
					if (key_flgp[k] != 0 && old_mv_x[k] != -1) {
						onTouchEventSub(k,old_mv_x[k],old_mv_y[k],1);
					j--;
					}
				}
			}else{
				key_id = key_newidx[ev];
				if (key_id != -1 && old_mv_x[key_id] != -1) {
					onTouchEventSub(key_id,old_mv_x[key_id],old_mv_y[key_id],1);
				}
			}
			set_last_touch_pos(key_newidx[0],key_newx[0],key_newy[0]);
			sys_key_old_cnt = j;
			j = key_num;
			sys_key_tap_efe_flg = false;
		}

		//移動時の設定
		if(buff_idx != -1 ){
			if(touch_hold1[buff_idx]){
				ev = -1;//移動無し
			}
		}else{
			if(Input.GetMouseButton(0)){
				ev = -1;//移動無し
			}
		}

		for (k=0;k<j;k++) {
			if (key_newidx[k] != -1) {
				x = key_newx[k];
				y = key_newy[k];
				int key_id = key_newidx[k];
				if (k != ev && old_mv_x[key_id] != -1) {
					if (old_mv_x[key_id] != x || old_mv_y[key_id] != y) {
						onTouchEventSub(key_id,x,y,2);
					}
				}
				if (k == 0) {			// for FREE_FLOW //
					set_touch_pos(key_newidx[k],key_newx[k],key_newy[k]);
				}
			}
		}
		} //key_on
	} //offline
}


public void	onTouchEventSub(int idx, int x,int y, int ev) {
int	deg_num;

	// Moves of under 3 pixels on both axes are dropped without updating the held point, so slow
	// drift is reported once it totals 3: held 100,100 and new 102,101 returns early.
	if (ev == 2) {// 移動に限り以下処理を行う
		int		margin;
		margin = old_mv_x[idx] - x;
		if (margin < 0) margin *= -1;
		if (margin < 3) {
			margin = old_mv_y[idx] - y;
			if (margin < 0) margin *= -1;
			if (margin < 3) {
				return;
			}
		}
	}

	// The held point stays in logical space; the copy in old_mv_x2/old_mv_y2 is in canvas space.
	old_mv_x[idx] = x;		// しゃーないな
	old_mv_y[idx] = y;
	// For a 180-degree canvas the offset is computed once (-9999 marks it unset) and the point is
	// mirrored inside the touch screen; otherwise the touch offsets are subtracted. Both paths
	// then divide by canvas_scale.
	if ( canvas_rotate == 180 ) {		// 43.a
		if ( calac_key_x == -9999 ) {
			calac_key_x = sys_width - (int)(touch_offwidth + touch_screen_width);
			calac_key_y = sys_height - (int)(touch_offheight + touch_screen_height);
		}
		x -= calac_key_x;
		y -= calac_key_y;
		x = (int)touch_screen_width - x;
		y = (int)touch_screen_height - y;
	} else {
		x -= (int)touch_offwidth;
		y -= (int)touch_offheight;
	}
	x = (int)(x / canvas_scale);
	y = (int)(y / canvas_scale);
	old_mv_x2[idx] = x;		// 端末解像度換算
	old_mv_y2[idx] = y;

	// Each event takes the next entry of the current ring half, wrapping at SYS_TOUCH_MAX, and
	// stores its type, x and y; the type is 0 for press, 2 for release and 1 for move.
	deg_num = sys_touch_on_cnt[sys_touch_swap];
	sys_touch_on_cnt[sys_touch_swap] = (sys_touch_on_cnt[sys_touch_swap]+1) % SYS_TOUCH_MAX;

	switch (ev) {
		case 0:		// 押した
			shared_data.touch_sensor_flg = 1;
			sys_touch_on_buff[sys_touch_swap,deg_num,0] = 0;
			sys_touch_on_buff[sys_touch_swap,deg_num,1] = x;
			sys_touch_on_buff[sys_touch_swap,deg_num,2] = y;
			break;

		case 1:		// 離した
				sys_touch_on_buff[sys_touch_swap,deg_num,0] = 2;
				sys_touch_on_buff[sys_touch_swap,deg_num,1] = x;
				sys_touch_on_buff[sys_touch_swap,deg_num,2] = y;
				// Resetting the held point to -1 marks the slot up, which the next press check
				// requires.
				old_mv_x[idx] = -1;
				old_mv_y[idx] = -1;
				old_mv_x2[idx] = -1;
				old_mv_y2[idx] = -1;
			break;

		case 2:		// 動かした
			sys_touch_on_buff[sys_touch_swap,deg_num,0] = 1;
			sys_touch_on_buff[sys_touch_swap,deg_num,1] = x;
			sys_touch_on_buff[sys_touch_swap,deg_num,2] = y;
			break;
			
		default:
			break;
	}
}

	public void set_touch_pos(int idx,int x,int y) {
		// Stores the current position for a slot, clamped to 0..disp_width and 0..disp_height; the
		// last and first variants below do the same.
		touch_pos_x[idx] = x;
		touch_pos_y[idx] = y;

		if (touch_pos_x[idx] < 0) {
			touch_pos_x[idx] = 0;
		} else if (touch_pos_x[idx] > disp_width) {
			touch_pos_x[idx] = disp_width;
		}

		if (touch_pos_y[idx] < 0) {
			touch_pos_y[idx] = 0;
		} else if (touch_pos_y[idx] > disp_height) {
			touch_pos_y[idx] = disp_height;
		}
	}

	public void set_last_touch_pos(int idx,int x,int y) {
		last_touch_pos_x[idx] = x;
		last_touch_pos_y[idx] = y;

		if (last_touch_pos_x[idx] < 0) {
			last_touch_pos_x[idx] = 0;
		} else if (last_touch_pos_x[idx] > disp_width) {
			last_touch_pos_x[idx] = disp_width;
		}

		if (last_touch_pos_y[idx] < 0) {
			last_touch_pos_y[idx] = 0;
		} else if (last_touch_pos_y[idx] > disp_height) {
			last_touch_pos_y[idx] = disp_height;
		}
	}
	public void set_first_touch_pos(int idx,int x,int y) {
		first_touch_pos_x[idx] = x;
		first_touch_pos_y[idx] = y;

		if (first_touch_pos_x[idx] < 0) {
			first_touch_pos_x[idx] = 0;
		} else if (first_touch_pos_x[idx] > disp_width) {
			first_touch_pos_x[idx] = disp_width;
		}

		if (first_touch_pos_y[idx] < 0) {
			first_touch_pos_y[idx] = 0;
		} else if (first_touch_pos_y[idx] > disp_height) {
			first_touch_pos_y[idx] = disp_height;
		}
	}
	// タッチクリア
	public void touch_pos_clr() {
	int		i;
		// Sets all three slots to -1; since stored positions are clamped to 0 or more, -1 means no
		// touch.
		for(i=0;i<3;i++){
			touch_pos_x[i] = -1;
			touch_pos_y[i] = -1;
			last_touch_pos_x[i] = -1;
			last_touch_pos_y[i] = -1;
			first_touch_pos_x[i] = -1;
			first_touch_pos_y[i] = -1;
		}
		return;
	}
	public void game_exec () {
		// Runs one frame in a fixed order: downloads and purchase polling come first. Touch
		// handling follows, skipped on frames that not_flip_cnt_ctrl suppressed, then keys. Next
		// comes either the purchase dialogs while a purchase is active or the normal paint,
		// followed by sound, mode handling and end-of-frame key cleanup.
		int     def_flg0 = 0;

		now_downloading = 0;
		Velroren.SndDrv.bgm_req_ctrl();
		bundle_req_trans_ctrl();
		if (download_ctrl() != 0) now_downloading = 1;

		//google_Kakin
		google_kakin_wait_ctrl();

		if (not_render_flg == 0) {
			onTouchEvent();
			double_touch_ctrl();
		}
		Velroren.SndDrv.snd_drv_ctrl();

		sys_touch_ctrl();
		key_ctrl();

		// キー押されてない模様
		sys_key_req(-2,-1,-1,-1,-1,0,0);
		drag_area_reset();

		//google_Kakin_4.8
		if(kakin_req_flg != 0){
			google_kakin_req_ctrl();
		}else if(kakin_req_flg == 0 || kakin_ans_flg != 0 || kakin_cancel_flg != 0){
			file_update_wait_ctrl();
			paint(gameLibWork);
		}

		vib_ctrl();
		voice_play_chk();
		jingle_play_chk();

		// Start-up runs through modes 0, 1, 3 and 4. Mode 0 initialises once, mode 3 sets
		// not_flip_cnt so touch is skipped for three frames, and modes 4 and above do per-frame
		// system-window handling.
		switch (gameWork.gameMode) {		// ゲームイニシャライズ
		case 0:
			shared_data.sys_window_flg = KEY_DIR_20;
			shared_data.syswindow_key_on_wait = 0;
			shared_data.crack_flg = crack_chk();
			model_name = Binding.model_name_get();
			// notify_init
			notify_ctrl_init();

			gameWork.gameMode = 1;
			break;
		case 1:
		case 2:
			gameWork.gameMode = 3;
			break;
		case 3:
			gameLibWork.not_flip_cnt = 2;
			gameWork.gameMode = 4;
			break;
		default:			// システム処理
			def_flg0 = 0;
			if(shared_data.key_spr_not_draw == 0){
				if((shared_data.sys_window_flg & 545) != 0){
					shared_data.syswindow_key_on_wait = 0;
				}
				if((shared_data.sys_window_flg & 1) != 0){
					sys_key_req(10,-screen_ofx,-screen_ofy,screen_width,screen_height,2,2);
				}
				if(gameLibWork.menu_return[0] == 1){
					shared_data.menuKeyChk = _KEY_DIR_SOFT1;
				}
			}else{
				shared_data.menuKeyChk = _KEY_DIR_SOFT1;
			}

			shared_data.sys_window_flg =
				(shared_data.sys_window_flg & -914);
			if(shared_data.syswindow_key_on_wait > 0){
				shared_data.syswindow_key_on_wait--;
			}
			break;
		}
		touch_particle_draw();
		notify_ctrl();

		if(def_flg0 == 0){
			shared_data.key_deg = -1;
		}

		// While key_off_stop_cnt counts down, the -3 key request is held back; it is issued every
		// frame once the count reaches 0.
		if(shared_data.key_off_stop_cnt > 0){
			shared_data.key_off_stop_cnt--;
		}else{
			sys_key_req(-3,-1,-1,-1,-1,0,0);
		}
		sys_key_ctrl_end();

		drag_area_clr();
	return;
	}


	// 必要なら次フレームのゲームを１回休む
	public void not_flip_cnt_ctrl()
	{
		// A pending not_flip_cnt of 2 becomes a counter of 3, so this and the next two calls set
		// not_render_flg, and game_exec skips touch handling on those frames.
		not_render_flg = 0;

		if (gameLibWork.not_flip_cnt > 0) {
			gameLibWork.not_flip_cnt_w = (short)(gameLibWork.not_flip_cnt + 1);
			gameLibWork.not_flip_cnt = 0;
		}
		if (gameLibWork.not_flip_cnt_w > 0) {
			gameLibWork.not_flip_cnt_w--;
			not_render_flg = 1;	// ゲームのレンダーを１回休む
		}

		return;
	}

	private void key_old_posi_work_init() {
		int	i;
		// -1 marks every slot up, and a sys_key_old_cnt of -1 is raised to 0 at the next press.
		for (i=0;i<3;i++) {
			old_mv_x[i] = old_mv_y[i] = -1;
		}

		old_ev_time = 0;
		sys_key_old_cnt = -1;
		last_mv_x = last_mv_y = -1;
		last_mv_timer = 0;
	}

	//*******************************************************************************
	//	キャラ読み込みフラグたて

	private void	obj_del_flg_ini() {
		for(int i=0; i<KEY_DIR_23;i++) {
			cobj_data_del_flg[i] = false;
		}
		// 600 matches the number of texture slots searched when materials reuse textures.
		for(int i=0; i<600;i++) {
			cobj_tex_del_flg[i] = false;
		}

		GSYS.btl_release_tex_flg	= false;
		GSYS.btl_release_tex_flg2	= false;

		GSYS.game_btl_flg = false;
	}

	//***********************************//
	// ゲーム起動 //
	//**********************************//
	public void	game_sys_init() {
	int target_version;
	
		//check version
		string version;
		// Derives the asset folder from the bundle version: 1.2.3 becomes 123, then 12, giving
		// "_1.2/"; a version that does not parse yields "_0.0/".
		version = CurrentBundleVersion.version;
		version = version.Replace(".","");
		try{
			target_version = int.Parse(version);
		}catch (System.Exception) {
			target_version = 0;
		}
		target_version /= 10;

		GSYS.base_assets = "_" + (target_version / 10) + "." + (target_version % 10) + "/";
		GSYS.base_download_url = GSYS.base_download_urlw + "_" + (target_version / 10) + "." + (target_version % 10) + "/";
		GSYS.base_download_csv_url = GSYS.base_download_csv_urlw + "_" + (target_version / 10) + "." + (target_version % 10) + "/";

		backKeyTrg	= 0;
		backKeyChk	= 0;
		backKeyPadFlg = 0;
		backKeyOnFlg = 0;
		touch_time = 0;
		req_efe_idx = 0;
		cam_shake_time	= 0;
		cam_shake_set_id = -1;
		cam_shake_flg = false;
		cam_flush_flg[0] = false;
		cam_flush_flg[1] = false;
		cam_flush_flg[2] = false;
		menuKeyTrg	= 0;
		shared_data.menuKeyChk = 0;

		key_old_posi_work_init();

		sys_key_init(640,1136);
		sys_key_req_init();

		obj_del_flg_ini();
		gameLibWork.vib_cnt = 0;

		sjis_tbl_set();

		appCanvas(gameLibWork);


		pinch_flg = 0;

		download_init();
		bundle_req_trans_ctrl_init();

		keep_read_tex_name_reset();
		return;
	}
/*--------------------------------------------------
	vibration
---------------------------------------------------*/
	public void vib_ctrl() {
		// Vibrates once per frame while the counter lasts, so a count of 3 gives three pulses on
		// successive frames.
		if (gameLibWork.vib_cnt > 0) {
			Handheld.Vibrate();
			gameLibWork.vib_cnt--;
		}
	}

	//ディスプレイ対応
	private void set_screen_size() {
		// Fits the 1136 by 640 layout to the camera while keeping its aspect. A 4:3 camera gives
		// resX 853, so the height grows to 852 with 106 pixels of top offset. A 2:1 camera gives a
		// width of 1280 with 72 pixels of left offset, also stored in disp_size_ofs.
		screen_width = 1136;		// 画面横ピクセル
		screen_height = 640;		// 画面縦ピクセル
		screen_ofx = 0;							// 横ずれ(-)
		screen_ofy = 0;							// 縦ずれ(-)
		screen_rotate = 0;						// 画面回転
		disp_size_ofs = 0;

		set_draw_ofs(0,0);

		float		aspect_ratio;
		aspect_ratio = (float)((float)Renvitor.Wk.main_camear.pixelWidth / (float)Renvitor.Wk.main_camear.pixelHeight);
		var	resX = 640f * aspect_ratio;
		if ( resX < 1136f ) {
			// 画面比が原型比より、原型より横長なら
			// アスペクト比維持、拡大最小で全体を表示
			var	resY = 1136f / aspect_ratio;
			screen_width = 1136;
			screen_height = (int)resY;
			screen_ofx = 0;
			screen_ofy = (screen_height - 640)/2;
			set_draw_ofs(0,screen_ofy);
		} else {
			// アスペクト比維持、拡大最大で下を描画、上を0クリア
			screen_width = (int)resX;
			screen_height = 640;
			screen_ofx = (screen_width - 1136)/2;
			disp_size_ofs = screen_ofx;
			set_draw_ofs(screen_ofx,0);
		}
	}

	// 1.auto_sign-in
	public int auto_sign_in_chk() {
		// Reads entry 66 of the loaded save data; if loading returns 0 or less, the state is 0.
		int auto_state = 0;		// default
		if (data_idx_load(gameLibWork, gameLibWork.any_buff, 0, SYS_KEY_BUTTON_ON) > 0) {
			auto_state = gameLibWork.any_buff[66];
		}

		return auto_state;
	}

	private void touch_particle_pos_memo(int x,int y) {
		touch_particle_pos_x = x;
		touch_particle_pos_y = y;
		touch_particle_draw_flg = true;
	}
	private void touch_particle_draw_req() {
		// Re-enables the tap effect only if a point has been stored.
		if (touch_particle_pos_x != -1) {
			touch_particle_draw_flg = true;
		}
	}
}
