/*
 * Handles the input side of gameSystem: it reads keyboard and joystick buttons, keeps a table of
 * on-screen touch buttons, and turns touches into key bitmasks. It also spawns the touch particle
 * and loads battle character models with their materials. Buttons are registered through
 * sys_key_req, sys_key_reqS, sys_key_req_ana or sys_key_req_sub as rectangles in sys_button_key.
 * sys_key_button_on hit-tests a touch against those rectangles, runs the button's proc handler and
 * sets its bit in the double-buffered sys_on_key_buff. sys_key_ctrl then merges both buffer halves
 * into the held and released masks and clears what it consumed, and sys_key_ctrl_end finally
 * removes bits that were pressed and released in the same window.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem
{
    /// <summary>
    ///  ｲﾍﾞﾝﾄ
    /// </summary>
	private void touch_particle_draw()
	{
		float sx = (float)disp_width;
		float sy = (float)disp_height;
		
		float ofx;
		float ofy;

		ofx = 0;
		ofy = 0;

		// Layer 1 is set up at full display size with its centre at half the size plus the zero
		// offsets, so a 1280x720 display gets a centre of (640,360).
		req_flush(1);
			g2d_req_init(1.0f, 0.0f, 0.0f, sx, sy, (ofx) + (sx / 2), (ofy) + (sy / 2), 1);
			touch_particle_layer = ( int ) ( cam_layer ) ;
			// The particle is made only once per request: the flag is cleared and the position is
			// set back to -1, so a new touch has to set both again.
			if(touch_particle_draw_flg)
			{
				Renvitor.Wk.touch_particle.make_particle((touch_particle_pos_x) + ofx, (touch_particle_pos_y) + ofy, touch_particle_layer);
				touch_particle_draw_flg = false ;
				touch_particle_pos_x = touch_particle_pos_y = -1 ;
                LastTouchDate = System.DateTime.Now;
            }

			// Layer 2 is set up after the particle, and the draw offset is put back to the screen
			// offset for the drawing that follows.
			req_flush(2);
			g2d_req_init(1.0f);
				set_draw_ofs((int)screen_ofx, (int)screen_ofy);
	}

    /// <summary>
    /// Swaps every material on every child renderer of object slot obj_idx for one taken from
    /// btcha_mtl_tbl. set_idx counts across all renderers, not per renderer, so the first material
    /// overall uses btl_chr_mat_idx[obj_idx*3], the second uses [obj_idx*3+1], and every later one
    /// uses [obj_idx*3+2].
    /// </summary>
    void btl_chr_material_set(int obj_idx)
    {
    	int i, j;
    	int set_idx;
    
    	set_idx = 0;
		if (GSYS.cobj_data_obj[obj_idx] != null )
		{	
			Renderer[] renderers = GSYS.cobj_data_obj[obj_idx].GetComponentsInChildren<Renderer>() ;
			for (i = 0 ; i < renderers.Length ; i++)
			{
				Material[] tmat = new Material[renderers[i].materials.Length] ;
				tmat = renderers[i].materials;
				for (j = 0 ; j < renderers[i].materials.Length ; j++)
				{				
					// With obj_idx 2, the material indices are read from btl_chr_mat_idx[6], [7]
					// and [8].
					if (set_idx == 0) {
						tmat[j] = btcha_mtl_tbl[btl_chr_mat_idx[obj_idx*3]];
					}
					else if (set_idx == 1) {
						tmat[j] = btcha_mtl_tbl[btl_chr_mat_idx[obj_idx*3+1]];
					}
					else {
						tmat[j] = btcha_mtl_tbl[btl_chr_mat_idx[obj_idx*3+2]];
					}
					set_idx++;
				}
				// The materials array has to be assigned back to the renderer before the replaced
				// entries take effect.
				renderers[i].materials = tmat;
			}
		}
    }
    
    
	/// <summary>
	/// Loads character cha into object slot cha and then applies its battle materials. With cha 2
	/// the model comes from "cha/cha02". Character 3 uses the "cha/k_cha0" path only when
	/// shadow_use_flg is off.
	/// </summary>
	void obj3d_data_load ( int cha )
	{
		GameLib gameLib = gameLibWork;

		if(cha == 3 && !gameLib.shadow_use_flg )
		{
			GSYS.fbx_data_read ( 0 + cha, "cha/k_cha0" + cha ) ;
		}
		else
		{
			GSYS.fbx_data_read ( 0 + cha, "cha/cha0" + cha);
		}

        btl_chr_material_set(0 + cha);

		cha_btl_trans_obj_set(cha, 0);

		// When shadow_use_flg is off, a separate shadow model is loaded into slot 130+cha (132 for
		// cha 2) and attached under "shadow" on the character object.
		if(!gameLib.shadow_use_flg )
		{
			GSYS.fbx_data_read ( 130 + cha, "cha/S") ;
			GSYS.obj_parent_set ( 0 + cha, 130 + cha, "shadow");
		}
	}

	void cha_btl_trans_obj_set ( int cha, int mode )
	{
		return;
	}

	/// <summary>
	/// Returns "Android" on Android and null on every other platform; the input methods below read
	/// null as "use the keyboard". On the default branch the platform name is stored in
	/// ama_key_str_back the first time only.
	/// </summary>
	string GetPlatformPrefix()
	{
		switch (Application.platform)
		{
		case RuntimePlatform.OSXEditor:
		case RuntimePlatform.WindowsEditor:
		case RuntimePlatform.WindowsPlayer:
		case RuntimePlatform.WindowsWebPlayer:
			return null;
		case RuntimePlatform.Android:
			return "Android";
		case RuntimePlatform.IPhonePlayer:
		default:
			if (ama_key_str_back == null)
			{
				ama_key_str_back = string.Empty + Application.platform;
			}
			return null;
		}
	}

	/// <summary>
	/// Button numbers are 0-3 for up, down, right and left, and 4-12 for the letter keys; any other
	/// number returns false.
	/// </summary>
	bool Input_GetButton(int no)
	{
		// A null result is never cached, so on keyboard platforms GetPlatformPrefix runs again on
		// every call.
		if (ama_key_str == null)
		{
			ama_key_str = GetPlatformPrefix();
		}
		if (ama_key_str == null)
		{
			switch(no)
			{
			case 0:if (Input.GetKey(KeyCode.UpArrow)) { return true; } return false;
			case 1:if (Input.GetKey(KeyCode.DownArrow)) { return true; } return false;
			case 2:if (Input.GetKey(KeyCode.RightArrow)) { return true; } return false;
			case 3:if (Input.GetKey(KeyCode.LeftArrow)) { return true; } return false;
			case 4:if (Input.GetKey(KeyCode.A)) { return true; } return false;
			case 5:if (Input.GetKey(KeyCode.B)) { return true; } return false;
			case 6:if (Input.GetKey(KeyCode.X)) { return true; } return false;
			case 7:if (Input.GetKey(KeyCode.Y)) { return true; } return false;
			case 8:if (Input.GetKey(KeyCode.R)) { return true; } return false;
			case 9:if (Input.GetKey(KeyCode.L)) { return true; } return false;
			case 10:if (Input.GetKey(KeyCode.P)) { return true; } return false;
			case 11:if (Input.GetKey(KeyCode.M)) { return true; } return false;
			case 12:if (Input.GetKey(KeyCode.H)) { return true; } return false;
			}
			return false;
		}

		// With a prefix set, a positive sys_key_clr_time blocks every button.
		if (sys_key_clr_time > 0) { return false; }

		// With a prefix, only buttons 4-7 map to joystick buttons 0-3; directions 0-3 and numbers
		// 8 and above return false here.
		if (no >= 4)
		{
			switch (no)
			{
			case 4: if (Input.GetKey(KeyCode.JoystickButton0)) { return true; } return false;
			case 5: if (Input.GetKey(KeyCode.JoystickButton1)) { return true; } return false;
			case 6: if (Input.GetKey(KeyCode.JoystickButton2)) { return true; } return false;
			case 7: if (Input.GetKey(KeyCode.JoystickButton3)) { return true; } return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Uses the same numbering as Input_GetButton, but is true only on the frame a key goes down.
	/// </summary>
	bool Input_GetButtonDown(int no)
	{
		if (ama_key_str == null)
		{
			ama_key_str = GetPlatformPrefix();
		}
		if (ama_key_str == null)
		{
			switch (no)
			{
			case 0: if (Input.GetKeyDown(KeyCode.UpArrow)) { return true; } return false;
			case 1: if (Input.GetKeyDown(KeyCode.DownArrow)) { return true; } return false;
			case 2: if (Input.GetKeyDown(KeyCode.RightArrow)) { return true; } return false;
			case 3: if (Input.GetKeyDown(KeyCode.LeftArrow)) { return true; } return false;
			case 4: if (Input.GetKeyDown(KeyCode.A)) { return true; } return false;
			case 5: if (Input.GetKeyDown(KeyCode.B)) { return true; } return false;
			case 6: if (Input.GetKeyDown(KeyCode.X)) { return true; } return false;
			case 7: if (Input.GetKeyDown(KeyCode.Y)) { return true; } return false;
			case 8: if (Input.GetKeyDown(KeyCode.R)) { return true; } return false;
			case 9: if (Input.GetKeyDown(KeyCode.L)) { return true; } return false;
			case 10: if (Input.GetKeyDown(KeyCode.P)) { return true; } return false;
			case 11: if (Input.GetKeyDown(KeyCode.M)) { return true; } return false;
			case 12: if (Input.GetKeyDown(KeyCode.H)) { return true; } return false;
			}
			return false;
		}

		if (sys_key_clr_time > 0) { return false; }

		if (no >= 4)
		{
			switch (no)
			{
			case 4: if (Input.GetKeyDown(KeyCode.JoystickButton0)) { return true; } return false;
			case 5: if (Input.GetKeyDown(KeyCode.JoystickButton1)) { return true; } return false;
			case 6: if (Input.GetKeyDown(KeyCode.JoystickButton2)) { return true; } return false;
			case 7: if (Input.GetKeyDown(KeyCode.JoystickButton3)) { return true; } return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Uses the same numbering, but is true on key release; on prefixed platforms directions 0-3
	/// come from the D-pad axes.
	/// </summary>
	bool Input_GetButtonUp(int no)
	{
		if (ama_key_str == null)
		{
			ama_key_str = GetPlatformPrefix();
		}
		if (ama_key_str == null)
		{
			switch (no)
			{
			case 0: if (Input.GetKeyUp(KeyCode.UpArrow)) { return true; } return false;
			case 1: if (Input.GetKeyUp(KeyCode.DownArrow)) { return true; } return false;
			case 2: if (Input.GetKeyUp(KeyCode.RightArrow)) { return true; } return false;
			case 3: if (Input.GetKeyUp(KeyCode.LeftArrow)) { return true; } return false;
			case 4: if (Input.GetKeyUp(KeyCode.A)) { return true; } return false;
			case 5: if (Input.GetKeyUp(KeyCode.B)) { return true; } return false;
			case 6: if (Input.GetKeyUp(KeyCode.X)) { return true; } return false;
			case 7: if (Input.GetKeyUp(KeyCode.Y)) { return true; } return false;
			case 8: if (Input.GetKeyUp(KeyCode.R)) { return true; } return false;
			case 9: if (Input.GetKeyUp(KeyCode.L)) { return true; } return false;
			case 10: if (Input.GetKeyUp(KeyCode.P)) { return true; } return false;
			case 11: if (Input.GetKeyUp(KeyCode.M)) { return true; } return false;
			case 12: if (Input.GetKeyUp(KeyCode.H)) { return true; } return false;
			}
			return false;
		}
		if (sys_key_clr_time > 0) { return true; }

		if (no >= 4)
		{
			switch (no)
			{
			case 4: if (Input.GetKeyUp(KeyCode.JoystickButton0)) { return true; } return false;
			case 5: if (Input.GetKeyUp(KeyCode.JoystickButton1)) { return true; } return false;
			case 6: if (Input.GetKeyUp(KeyCode.JoystickButton2)) { return true; } return false;
			case 7: if (Input.GetKeyUp(KeyCode.JoystickButton3)) { return true; } return false;
			}
		}
		// The axis names are built from the prefix, for example "AndroidDpadX". Positive Y gives
		// button 0, negative Y button 1, positive X button 2 and negative X button 3.
		float axisX = Input.GetAxisRaw(ama_key_str + "DpadX");
		float axisY = Input.GetAxisRaw(ama_key_str + "DpadY");
		switch (no)
		{
		case 0: if (axisY > 0) { return true; } return false;
		case 1: if (axisY < 0) { return true; } return false;
		case 2: if (axisX > 0) { return true; } return false;
		case 3: if (axisX < 0) { return true; } return false;
		}
		return false;
	}

	float get_ana_key_x()
	{
		if (ama_key_str == null)
		{
			ama_key_str = GetPlatformPrefix();
		}
		if (ama_key_str == null)
		{
			return 0;
		}
		return 0;
	}

	float get_ana_key_y()
	{
		if (ama_key_str == null)
		{
			ama_key_str = GetPlatformPrefix();
		}
		if (ama_key_str == null)
		{
			return 0;
		}
		return 0;
	}

	/// <summary>
	/// /////////////////ﾀｯﾁﾌﾟﾛｸﾞﾗﾑ/////////////////
	/// </summary>
	public void touch_ctrl_init()
	{
		// Ticks the tutorial key-area timer once, then resets the touch slots, the hold timer and
		// the flick state.
		touch_posi_key_req_init();

		// A -1 in column 0 marks a touch slot as free.
		for (int i = 0; i < TOUCH_CTRL_MAX ; i++) {
			touch_posi_work[i, 0] = -1;
		}
		touch_time = 0;				// 押していく時間の計測

		end_off_key = 0 ;
		gameLibWork.next_key_trg = 0;		// 動き判定用ワーク

		// Flick tracking has four entries, each reset to position -1 and time 0.
		for (int i = 0; i < 4 ; i++)
		{
			flick_start_x[i] = flick_start_y[i] = -1 ;
			flick_time[i] = 0 ;
		}

		double_touch_init(false) ;

	}

	/// <summary>
	/// ﾀｯﾁ情報取得ﾌﾟﾛｸﾞﾗﾑ
	/// </summary>
	static public int touch_posi_key_req_chk ( )
	{
		// Returns 1 while a tutorial key area is recorded, which means touch_posi_key_chk accepted
		// a tap within the last few timer ticks.
		if(tuto_key_area_x != -1 )
		{
		  return 1 ;
		}

		return 0 ;
	}

	public void touch_posi_key_req_init()
	{
		// touch_posi_key_chk sets the timer to 5, so the recorded area survives five calls and is
		// then cleared. Once the timer reaches 0, every further call clears it again.
		if(tuto_key_area_time > 0 )
		{
			tuto_key_area_time-- ;
		}

		if(tuto_key_area_time == 0 )
		{
			tuto_key_area_x = tuto_key_area_y = -1 ;
		}
	}
	
	/// <summary>
	/// Returns the first registered button whose rectangle holds the point; lower slots win where
	/// buttons overlap. Returns -2 if the tutorial check rejects that first hit, without looking at
	/// later slots, and -1 if nothing is hit.
	/// </summary>
	public int touch_posi_key_chk(int xw, int yw)
	{
		int i;
		for (i = 0; i < KEY_ALL_WORK_IDX; (i)++)
		{
			if (sys_button_key[i, 0] != -1)
			{
				// Columns 0-3 hold x, y, width and height, and both edges count as inside: x 100
				// with width 50 accepts 100 through 150.
				if ( ( sys_button_key[i,0] <= xw && xw <= ( sys_button_key[i,0] + sys_button_key[i,2] ) ) 
					&& ( sys_button_key[i,1] <= yw && yw <= ( sys_button_key[i,1] + sys_button_key[i,3] ) ) ) 
				{
					// An accepted hit stores the tap relative to the screen offset and starts the
					// five-tick timer read by touch_posi_key_req_chk.
					if(tuto_tap_area_chk(i , xw , yw) == true )
					{
						tuto_key_area_time = 5 ;
						tuto_key_area_x = xw - screen_ofx ;
						tuto_key_area_y = yw - screen_ofy ;
						return i;
					}
					else
					{
						return -2 ;
					}
				}
			}
		}
		return	-1;
	}

	/// <summary>
	/// Reduces the hit test to an index for sys_key_button_on: -1 for a tutorial rejection, 0 for
	/// the KEY_DIR_MOVE button, and 1 for any other button or for no hit at all.
	/// </summary>
	public int touch_posi_idx_chk(int x, int y, int mode)
	{
		int idx;
		long id;
		int c;
		long i;
		int old_idx;
		long old_id;
		int c2;
	
		idx = touch_posi_key_chk(x, y) ;
		if(idx == -2 )
		{
			return -1 ;
		}

		if(idx == gameSystem.KEY_DIR_MOVE )
		{
			return 0 ;
		}

		return 1 ;
	}

	/// <summary>
	/// Marks touch slot idx free by setting all five columns to -1.
	/// </summary>
	public void touch_posi_idx_free(int idx)
	{
		touch_posi_work[idx, 0] = -1;
		touch_posi_work[idx, 1] = -1;
		touch_posi_work[idx, 2] = -1;
		touch_posi_work[idx, 3] = -1;
		touch_posi_work[idx, 4] = -1;
	}

	/// <summary>
	/// Returns 0 only when sys_key_old_cnt was 0 on this call and on the previous one, and 1
	/// otherwise. It also saves the current count for the next call and advances touch_time.
	/// </summary>
	public int touch_posi_ctrl()
	{
		int		st = 1 ;

		if(sys_key_old_cnt_w == 0 && sys_key_old_cnt == 0 )
		{
			st = 0 ;
		}
		sys_key_old_cnt_w = sys_key_old_cnt ;

		touch_time++;
		return st;
	}

	/// <summary>
	/// Returns the active buffer half and flips sys_key_buff_idx between 0 and 1 (0 to 1, 1 to 0).
	/// </summary>
	public	int sys_key_buff_idx_chg()
	{
		int ret_val = (int)sys_key_buff_idx;
		sys_key_buff_idx = (sys_key_buff_idx + 1) & 1L;
		return ret_val;
   	}

	/// <summary>
	/// Returns 1 when the KEY_DIR_MOVE button is registered.
	/// </summary>
	public  int chk_key_req_ana()
	{
		if(sys_button_key[gameSystem.KEY_DIR_MOVE , 0] != -1 )
		{
			return 1;
		}
		return 0 ;
	}

	public long sys_key_ctrl(int idx, out long up_key)
	{
		int i;
		long result, result_w, result_on, result_off, result_wk;
		// Two calls in a row with no count clear the analog direction state and both on-buffer
		// halves, so no key stays held.
		if(touch_posi_ctrl() == 0 )	//何も押してない
		{
			shared_data.analog_key_dir_flg = 0 ;
			shared_data.analog_key_dir_flg_old = 0 ;
			shared_data.analog_key_dir_idx_old = 0 ;

			for(i = 0 ; i < 2 ; i++) {
				gameSystem.sys_on_key_buff[i] = 0 ;
  			}
		}

		result = 0;
		result_off = 0;
		result_wk = 0;
		// Both buffer halves are merged, so a press or release written into either half since the
		// last call is seen here.
		for(i = 0 ; i < 2 ; i++) {
			result |= gameSystem.sys_on_key_buff[i] ;
			result_off |= gameSystem.sys_off_key_buff[i] ;
			result_wk |= gameSystem.up_sys_key_buff[i] ;
		}

		// Bits that are both on and off were pressed and released inside one window; they stay in
		// result for this call and are kept in end_off_key for sys_key_ctrl_end. With on 0b011 and
		// off 0b010, end_off_key is 0b010 and result stays 0b011.
		gameSystem.end_off_key = result & result_off ;

		result_off &= ~( gameSystem.end_off_key ) ;
		result &= ~( result_off ) ;

		// up_key is the held keys that also have a bit set in up_sys_key_buff; it is assigned
		// before the wait check, so it is set even when -1 is returned.
		up_key = result & result_wk ;

		// The off and up buffers are used up here, and keys released on their own are dropped from
		// the on buffers.
		for(i = 0 ; i < 2 ; i++)
		{
			gameSystem.sys_on_key_buff[i] &= ~( result_off ) ;
			gameSystem.sys_off_key_buff[i] = 0 ;
			gameSystem.up_sys_key_buff[i] = 0 ;
		}

		//ポーズなどで押してるのを離されたときなどにディレイ
		if(shared_data.sys_key_req_wait > 0)
		{
			// While the wait counter runs, each call returns -1 and counts down once, even though
			// the buffers were already consumed above.
			shared_data.sys_key_req_wait-- ;
			return -1 ;
		}

		else
		{
			return result ;
		}

	}

	/// <summary>
	/// Removes the press-and-release bits that sys_key_ctrl reported once, so they do not stay held
	/// on the next call.
	/// </summary>
	public void sys_key_ctrl_end ( )
	{
		for(int i = 0 ; i < 2 ; i++) {
			gameSystem.sys_on_key_buff[i] &= ~( gameSystem.end_off_key ) ;
		}
	}


	/// <summary>
	///  キー制御ﾌﾟﾛｸﾞﾗﾑ	共通部
	/// </summary>
	public void sys_key_work_init()
	{
		int i;
		int j;
		// Clears the touch state, then sets both on halves to 0 and both off halves to -1, which
		// sets all bits and counts every key as released.
		touch_ctrl_init();
		sys_on_key_buff[0] = 0;
		sys_off_key_buff[0] = -1;
		sys_on_key_buff[1] = 0;
		sys_off_key_buff[1] = -1;
		last_sys_key_buff[0] = 0;
		last_sys_key_buff[1] = 0;
		up_sys_key_buff[0] = 0;
		up_sys_key_buff[1] = 0;
		sys_key_buff_idx = 0;
		// Every button slot is emptied: rectangle columns 0-7 are set to -1, and the drag points,
		// handlers and set index are reset.
		for (i = 0; i < KEY_ALL_WORK_IDX; ++(i))
		{
			for (j = 0; j < 8; (j)++)
			{
				sys_button_key[i, j] = -1;
			}
			sys_key_ana[i, 0] = 0;
			sys_key_ana[i, 1] = 0;
			for (j = 0; j < 3; (j)++)
			{
				int k;
				for (k = 0; k < 2; (k)++)
				{
					sys_button_set_move[i, j, k] = -1;
				}
			}
			sys_key_proc[i] = 0;
			sys_key_draw_proc[i] = 0;
			sys_button_set_idx[i] = -1;
		}
	}

	public void sys_key_init(int sx, int sy)
	{

		// Stores the screen size, then resets the key tables, the drag area and the key speed
		// before the tilt setup.
		touch_ctrl_init();
		SysScreenSizeX = sx;
		SysScreenSizeY = sy;
		sys_key_work_init();
		drag_area_init ( ) ;
		sys_key_spd_x = sys_key_spd_y = 0 ;

		sys_katamuki_init ( 11 , 9 ) ;
		
	}

	public	void	sys_key_all_draw_proc( ) 
	{

		for(int i = 0 ; i < gameSystem.KEY_ALL_WORK_IDX ; i++ ) {

			switch(sys_key_draw_proc[i])
			{
			case 	0:
				break ;
			case 	1:
				break ;
			case 	2:
				break ;
			}
		}
	}

	public void sys_key_req(int key_dir, int x, int y, int szx, int szy, int draw_prog, int proc_prog)
	{

		// PS3などのUI登録を制作者の章で定義した座標のままを使う
		if(gameLibWork.sys_key_req_hosei_flg != 0 )
		{
			// When the correction flag is set, a positive size smaller than USER_KEY_BUTTON_MAX is
			// grown to that size and the button moves by half the difference to keep its centre.
			// For example, width 40 at x 100 with a model size of 80 becomes width 80 at x 80.
			// Sizes of 0 or -1 are left unchanged, so release requests pass through.
			int model_size = USER_KEY_BUTTON_MAX;

			if(szx > 0 && szx < model_size )
			{
				x -= ( int )( model_size - szx )/2 ;
				szx = model_size ;
			}

			if(szy > 0 && szy < model_size )
			{
				y -= ( int )( model_size - szy )/2 ;
				szy = model_size ;
			}

		}

		sys_key_req_sub(key_dir, x, y, szx, szy, 0, 0, draw_prog, proc_prog) ;

	}
	
	public    void    sys_key_reqS(int key_dir, int x, int y, int szx, int szy, int draw_prog, int proc_prog)
	{
		// Doubles every coordinate and size, so (10,20,30,40) is registered as (20,40,60,80).
		sys_key_req(key_dir, x*2, y*2, szx*2, szy*2, draw_prog, proc_prog);
	}

	public    void    sys_key_req_ana(int key_dir, int x, int y, int szx, int szy, int ana_x, int ana_y, int draw_prog, int proc_prog)
	{
		// The same as sys_key_req, but it keeps the analog values ana_x and ana_y and skips the
		// size correction.
		sys_key_req_sub(key_dir, x, y, szx, szy, ana_x, ana_y, draw_prog, proc_prog);
	}

	/// <summary>
	/// Registers or releases button slots. Passing -1 for all of x, y, szx and szy means release.
	/// </summary>
	public	void	sys_key_req_sub ( int key_dir , int x , int y , int szx , int szy , int ana_x , int ana_y , int draw_prog , int proc_prog ) {

		int x2,y2;
		int szx2,szy2;
		int ana_x2,ana_y2;
		int i,j;
		int min,max;
		
		// A button starting left of 0 is trimmed to start at 0: x -10 with width 50 becomes x 0
		// with width 40. A button lying fully left is dropped.
		if (x < 0 && szx > 0)
		{
			szx = szx + ( x ) ;
			x = 0 ;
			if(szx <= 0 )
			{
				return;
			}
		}

		if ( ( y ) < 0 && szy > 0 )
		{
			szy = szy + ( y ) ;
			y = 0 ;
			if(szy <= 0 )
			{
				return;
			}
		}

		x2 = x;
		y2 = y;
		szx2 = szx;
		szy2 = szy;
		ana_x2 = ana_x;
		ana_y2 = ana_y;

		// A negative key_dir works on all slots from 0 up to KEY_DIR_MAX. -1 and -5 go to the
		// loop, -2 only marks every slot for release, and -3 releases each marked slot through
		// sys_key_req and then clears its mark.
		if (key_dir < 0)
		{
			min = 0 ;
			max = KEY_DIR_MAX ;
			switch( key_dir )
			{
			case -(1) ://全情報のﾘﾘｰｽ=＞ｹﾞｰﾑ終了時
			case -(5) ://画面ﾜｰｸｸﾘｱﾌﾗｸﾞ=0だけ
				break;

			case -(2) ://全ﾎﾞﾀﾝの解除ﾘｸｴｽﾄ
				for(i = 0 ; i < gameSystem.KEY_DIR_MAX ; i++ )
				{
					gameSystem.sys_req_release_req[i] = 1 ;
				}
				return ;

			case -(3) ://解除ﾘｸｴｽﾄ
				for(i = 0 ; i < gameSystem.KEY_DIR_MAX ; i++ )
				{
					if(gameSystem.sys_req_release_req[i] != 0 )
					{
						sys_key_req(i , -1 , -1 , -1 , -1 , 0 , 0 ) ;
						gameSystem.sys_req_release_req[i] = 0 ;
					}
				}
				return ;
			}
		}
		else
		{
			// A single slot is shifted by the current draw offset before it is stored.
			x = x + ( int )draw_ofx ;
			y = y + ( int )draw_ofy ;
			x2 = x ;
			y2 = y ;
			min = key_dir ;
			max = ( key_dir + 1 ) ;
		}

		for(i = min ; i < max ; i++ )
		{
			int new_flag = 0 ,clr_l = 0 ,clr_t = 0 ;
			
			// The loop can change these values, so each slot starts again from the saved request.
			x = x2 ;
			y = y2 ;
			szx = szx2 ;
			szy = szy2 ;
			ana_x = ana_x2 ;
			ana_y = ana_y2 ;
			sys_req_release_req[i] = 0 ;

			// A slot whose column 0 is -1 was free before this request, so its set index is reset
			// below.
			if(sys_button_key[i , 0] == -1)
			{
				new_flag = 1 ;
			}

			// A button reaching left of or above the screen offset is trimmed to it. With
			// screen_ofx 16, x -20 and width 50, the width becomes 46, x becomes -16, and 4 is
			// saved as the left trim.
			if((x != -1) || (y != -1) || (szx != -1) || (szy != -1) )
			{//ﾀｯﾁ位置がｽｸﾘｰﾝ外調整
				if(x < -screen_ofx )
				{
				 	szx = szx + ( x - -screen_ofx ) ;
					clr_l = x - -screen_ofx ;
					x = -screen_ofx ;
				}

				if(y < -screen_ofy )
				{
					szy = szy + ( y - -screen_ofy ) ;
					clr_t = y - -screen_ofy ;
					y = -screen_ofy ;
				}
			}
			else
			{
				// Releasing an analog slot zeroes its gauge, using j as the slot's offset from
				// KEY_DIR_ANA_ALL, and clears its drag origin. Releasing KEY_DIR_MOVE clears the
				// direction flags instead.
				if (gameSystem.KEY_DIR_ANA_ALL <= i && i <= gameSystem.KEY_DIR_ANA_ALL4 )
				{
					j = i - gameSystem.KEY_DIR_ANA_ALL ;

							gameWork.analog_gage_x = 0 ;
							shared_data.analog_gage_y = 0 ;

						shared_data.analog_gage_x_w[j] = 0 ;
						shared_data.analog_gage_y_w[j] = 0 ;
						sys_button_set_move[i , 2 , 0] = -1 ;
						sys_button_set_move[i , 2 , 1] = -1 ;
				}
				else if (i == KEY_DIR_MOVE)
				{
					shared_data.analog_key_dir_flg = 0 ;
					shared_data.analog_key_dir_flg_old = 0 ;
					shared_data.analog_key_dir_idx_old = 0 ;
				}

				// Except with -5, the key's bit is set in both off halves and removed from both on
				// halves, so the next sys_key_ctrl reports the key as released.
				if(key_dir != -(5) )
				{
					sys_off_key_buff[0] |= key_idx_flg_tbl[i] ;
					sys_off_key_buff[1] |= key_idx_flg_tbl[i] ;
					sys_on_key_buff[0] &= ~(key_idx_flg_tbl[i]) ;
					sys_on_key_buff[1] &= ~(key_idx_flg_tbl[i]) ;
				}
			}

			// Columns 4-7 keep the rectangle as requested, columns 8-9 the trimmed amounts, and
			// columns 0-3 the active hit rectangle; a release leaves -1 in column 0, so hit tests
			// skip the slot.
			sys_button_key[i , 4] = x ;
			sys_button_key[i , 5] = y ;
			sys_button_key[i , 6] = szx ;
			sys_button_key[i , 7] = szy ;

			sys_button_key[i , 8] = -clr_l ;
			sys_button_key[i , 9] = -clr_t ;

			sys_button_key[i , 0] = x ;
			sys_button_key[i , 1] = y ;
			sys_key_ana[i , 0] = ana_x ;
			sys_key_ana[i , 1] = ana_y ;

			sys_button_key[i , 2] = szx ;
			sys_button_key[i , 3] = szy ;

			if(new_flag != 0 )
			{
				sys_button_set_idx[i] = -1 ;
			}

			sys_key_proc[i] = proc_prog ;//登録応答
			sys_key_draw_proc[i] = draw_prog ;//描画応答設定

		}//of i
	}

	public	void	sys_key_req_init( ) 
	{


		touch_ctrl_init();

		// Every registered button gets its handler called with SYS_KEY_BUTTON_OFF before the key
		// buffers are reset below.
		for(int i = 0 ; i < KEY_ALL_WORK_IDX ; i++ ) {

			if(sys_button_key[i , 0] != -1 ) {

				switch(sys_key_proc[i]) {

				case 	0:
					break ;
				case 	1:
					key_on_proc_menu(i, SYS_KEY_BUTTON_OFF) ;
					break;
				case 	2:
					key_on_proc(i, SYS_KEY_BUTTON_OFF) ;
					break ;
				case 	3:
					key_on_proc_ana(i, SYS_KEY_BUTTON_OFF);
					break;
				}
			}
		}

		// The buffers go back to their starting state, with every key released, and the input wait
		// is cancelled.
		sys_on_key_buff[0] = 0;
		sys_off_key_buff[0] = -1;
		sys_on_key_buff[1] = 0;
		sys_off_key_buff[1] = -1;
		last_sys_key_buff[0] = 0;
		last_sys_key_buff[1] = 0;
		up_sys_key_buff[0] = 0;
		up_sys_key_buff[1] = 0;

		shared_data.sys_key_req_wait = 0;

	}

	public	void	sys_key_release( int key_dir ) {

		int	i ;
		int j;

		i = key_dir ;
		// Indices outside 0 to KEY_ALL_WORK_IDX-1 are ignored. Only the rectangle, drag points and
		// handler are cleared; the key bits and set index stay as they are.
		if(i >= 0 && i < gameSystem.KEY_ALL_WORK_IDX) {

			for(j = 0 ; j < 8 ; j++) {
				sys_button_key[i , j] = -1 ;
			}

			for(j = 0 ; j < 3 ; j++) {

				for(int k = 0 ; k < 2 ; k++) {
					sys_button_set_move[i , j , k] = -1 ;
				}
			}

			sys_key_proc[i] =0 ;
		}

	}

	public void sys_key_button_on(int x, int y, int mode)
	{
		int i, j, k;
		// idx is 0 for the move button and 1 for any other, and picks the row in
		// sys_buton_old_posi and last_sys_key_buff.
		int idx = touch_posi_idx_chk(x, y, mode);
		if (idx == -1)
		{
			return;
		}

		// While sys_key_req_wait is running, touches are ignored.
		if (shared_data.sys_key_req_wait != 0)
		{
			return;
		}

		j = x;
		k = y;
		if (idx != -1)
		{
			// With mode non-zero, the touch is saved and its button is set to -1 until a hit is
			// found.
			if (mode != 0)
			{
				sys_buton_old_posi[idx, 0] = j;
				sys_buton_old_posi[idx, 1] = k;
				sys_buton_old_posi[idx, 2] = -1;
			}


			// Slots are scanned in index order; with mode non-zero, the first hit wins and the
			// method returns.
			for (i = 0; i < KEY_ALL_WORK_IDX; (i)++)
			{
				if (sys_button_key[i, 0] != -1)
				{
					if ((sys_button_key[i, 0] <= j && j <= (sys_button_key[i, 0] + sys_button_key[i, 2]))
						&& (sys_button_key[i, 1] <= k && k <= (sys_button_key[i, 1] + sys_button_key[i, 3])))
						{
						if (mode != 0)
						{
							sys_buton_old_posi[idx, 2] = i;
							sys_button_set_move[i, 0, 0] = x;
							sys_button_set_move[i, 0, 1] = y;
							sys_button_set_move[i, 1, 0] = -1;
							sys_button_set_move[i, 1, 1] = -1;
							// The drag origin in row 2 is set only when the button was not already
							// marked pressed, so a held button keeps its first touch point.
							if (sys_button_set_idx[i] == -1)
							{
								sys_button_set_move[i, 2, 0] = x;
								sys_button_set_move[i, 2, 1] = y;
							}

							// Handler codes 1-3 choose the menu, normal or analog handler; 0 has
							// no handler.
							switch (sys_key_proc[i])
							{
							case 0:
								break;
							case 1:
								key_on_proc_menu(i, (gameSystem.SYS_KEY_BUTTON_ON));
								break;
							case 2:
								key_on_proc(i, (gameSystem.SYS_KEY_BUTTON_ON));
								break;
							case 3:
								key_on_proc_ana(i, gameSystem.SYS_KEY_BUTTON_ON);
								break;
							}

							//重要 (*)
							gameSystem.sys_off_key_buff[(int)gameSystem.sys_key_buff_idx] &= ~(gameSystem.key_idx_flg_tbl[i]);
							// Clearing the bit in both off halves keeps sys_key_ctrl from treating
							// an older release as ending this new press, while the on bit goes
							// only into the active half.
							gameSystem.sys_off_key_buff[(int)((gameSystem.sys_key_buff_idx + 1) & 1)] &= ~(gameSystem.key_idx_flg_tbl[i]);
							gameSystem.sys_on_key_buff[(int)gameSystem.sys_key_buff_idx] |= gameSystem.key_idx_flg_tbl[i];

							last_sys_key_buff[idx] = key_idx_flg_tbl[i];
							sys_button_set_idx[i] = SYS_KEY_BUTTON_ON;
							return;
						}
						else
						{
							// With mode 0, nothing is dispatched: each hit button, including
							// overlapping ones, only ORs its bit into in_key_work.
							gameSystem.in_key_work |= gameSystem.key_idx_flg_tbl[i];
						}
					}
				}

			}
		}
	}


}
