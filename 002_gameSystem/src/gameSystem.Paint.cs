/*
 * Drives the per-frame game flow on top of shared GameLib state. appCanvas puts that state into
 * its start-up values, and paint is then called each frame. paint handles pause and resume, stops
 * early while the game is ending or not yet set up, and otherwise hands control to paint_sub, or
 * to the error painter when shared_data.err_code is set. paint_sub advances a phase machine held
 * in app.gamPha, using app.gamMod as a sub-step during boot, or runs a stepwise resource-load
 * table while get_res_mode is nonzero. It then updates the network loading indicator and applies
 * queued soft-key label changes. load_set and clear_save_make copy story flags and variables
 * between the live arrays and the mem_ snapshot arrays.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized; //OrderedDictionary

using UnityEngine;

public partial class gameSystem{
    /// <summary>
    /// app_mem_init is called before any field is written, and _init_flg is raised only near the
    /// end, so paint keeps returning early at its re-initialisation check until this method has got
    /// that far.
    /// </summary>
    public void appCanvas(GameLib app)
	{
        // With init_flg at 0, the first paint_sub call only draws the start-up screen and returns
        // before any game logic runs.
        app.init_flg = 0;		// 初期化フラグ OFF
		// メモリ初期化
		app_mem_init(app);
		app.offWidth = app._offwidth;
		app.offHeight = app._offheight;

        // A change index of -1 means no soft-key label change is pending; paint_sub applies any
        // other value to the label once and then sets it back to -1.
        app.sftKeyChg = -1;
        app.sftKeyNum = 0;
        _setSoftLabel(app, 0, string.Empty);
        app.sftKeyChg2 = -1;
        app.sftKeyNum2 = 0;
        _setSoftLabel(app, 1, string.Empty);
		app.joy = app.joyTrg = app.joyOld = app.joyCnt = app.joy_wait = app.joy_mem = 0;
		app.key_stat = 0;
		//乱数初期化 初期値兼用
		app.srnd_num = 13;
		app.srnd_x = 123456789;
		app.srnd_y = 362436069;
		app.srnd_z = 521288629;
		app.srnd_w = 88675123;


		//ゲーム時間初期化
		game_timer = 0;
		app.sysTim = 0;

		app.gamPha	= 0;
		app.gamMod	= 0;
		app.errNum	= 0;
		app.datIni	= 0;
		//
		//	メッセージ初期化
		//
		app.fonty	= 0;
		app.fontHeight	= 15;
		app.get_res_mode = 0;
		app.get_res_mode_idx = 0;

		setHutiColor(app, 0);
		setFont(0, 24);
		// サイズ設定
		app.scrn_width = app.width;
		app.scrn_height = app.height;
		
        app.trans_mode = 0;
        app.nearest_mode = 0;
		app.color_kye_mode = 1;
        app.sync_time = 90;
        app.cut_cancel_flg = 0;

		for( int i=0; i < 512; i++ )
		{
			app.img_type_tbl[i] = 0;
		}
		app.intFlg = false;
		app._intEve = false;
		// All 256 sys_save entries are zeroed first and only the non-zero defaults are then
		// written, so any index not listed here starts at 0.
		for( int i=0; i < 256; i++ )
		{
			app.sys_save[i]= 0;
		}
		app.sys_save[2] = 50;	// sound volume
		app.sys_save[26] = 50;
		app.sys_save[27] = 75;
		app.sys_save[4] = 0;
		app.sys_save[3]= 1;
		
		app.sys_save[6]= 1;
		app.sys_save[19]= 0;
		app.sys_save[20]= 0;
		app.sys_save[21]= 1;
		app.sys_save[22]= 1;
		app.sys_save[23]= 0;
		app.sys_save[24]= 0;
		app.sys_save[25]= 1;
		app.sys_save[29]= 1;
		
		app.sys_save[44] = 100;
		app.sys_save[46] = 1;
		app.sys_save[53] = 0;
		app.sys_save[54] = 2;	// センサー感度
		app.sys_save[55] = 1;	// パッド透明度
		app.sys_save[56] = 1;	// 会話履歴スキップ
		app.sys_save[61] = 1;	// 10連ガシャ演出OFF

        app.sys_save[65] = 2;   // feed_revivalフラグ
        

		// Two further defaults, 418 and 200, go through bdat_set at offsets 57 and 59 instead of a
		// single-entry write.
		bdat_set(app, app.sys_save, 57, 418, 2);
		bdat_set(app, app.sys_save, 59, 200, 2);

		// Once this is 1, paint no longer returns early at its re-initialisation check.
		app._init_flg = 1;		// 初期化完了

		app.item_chk_cnt = 1;
		app.map_reload_flg = 0;
		app.draw_tex_scale = 100;
		app.enco_chk_flg = 0;
		app.keep_data_chk_start = 0;

		app.gage_disp_flg = 0;
        app.map_op_del_flg = false;

		app.gamPhaMem = 0;
		app.btl_voi_road_idx = 0;
        app.draw_req_alpha = 100;

		// Every image slot is marked empty with -1 and its load type is cleared.
		for( int i=0; i < 512; i++ )
		{
			shared_data.all_img[i] = -1;
			img_load_type[i] = 0;
		}

		font_init();
		app.shadow_use_flg = true;
		// The light is looked up by scene object name; when hard_shadow_chk(0) returns 0 its
		// shadows are turned off, its intensity is set to 0 and shadow_use_flg records that.
		app.light_obj = GameObject.Find("Directional light");
		app.d_light = app.light_obj.GetComponent<Light>();
		if ( hard_shadow_chk(0) == 0 )
		{
			app.d_light.shadows = LightShadows.None;
			app.d_light.intensity = 0.0f;	// 影の濃さ
			app.shadow_use_flg = false;
		}
		app.efe_end_next_pha = 0;
		movie_loop_cnt = 0.0f;
		back_draw_cnt = 0;
		menu_stat_img_set_flg = 0;

        // The three path and package queries are bracketed by the plugin init and end calls, so
        // the values are read once here and kept in fields.
        Binding.exe_plugin_init();
        sdcard_path = Binding.get_sdcard_path();
        mem_path = Binding.get_mem_path();
        pack_name = Binding.get_package_name();
        Binding.exe_plugin_end();

		g2d_init( screen_width, screen_height );

        ios_flg = 0;
        line_game_init();

        CBtlEffect.CreateCamera();
    }

	/// <summary>
	/// Called once per frame. Stale input is dropped first, then a pending resume is applied, then
	/// pause, end and error states are handled, and only then does the normal frame run. The border
	/// bars are drawn last so they cover anything drawn outside the 1136x640 game area.
	/// </summary>
	public void paint( GameLib app )
	{
		// While not_render_cnt is nonzero, buffered keys and all joy state are wiped every frame,
		// so input from frames that were not rendered never reaches the game logic.
		if( GSYS.not_render_cnt != 0 )
		{
			key_buf_clear();
			app.joy = app.joyTrg = app.joyOld = app.joyCnt = app.joy_wait = app.joy_mem =0;
		}

        // ポーズが解除されたのでゲーム開始日時を調整
        if (app.startGameTime != 0 && app.suspendTime != 0)
        {
            // The start time is moved forward by the length of the pause, so play time measured
            // from it leaves the pause out. Example: start 1000, suspended at 5000 and resumed at
            // 8000 gives a pause of 3000 and a new start of 4000. A negative pause counts as 0,
            // and if the sum goes negative the old start time is kept, or the current time if that
            // is negative too.
            long now = currentTimeMillis();
            now -= app.suspendTime;  // 再開日時 - 中断日時

            if (now < 0)
            {
                // オーバーフロー対策
                now = 0;
            }

            now += app.startGameTime;  // 調整後のゲーム開始日時

            if (now < 0)
            {
                // オーバーフロー対策
                now = app.startGameTime;
                if (now < 0)
                {
                    now = currentTimeMillis();
                }
            }
            app.startGameTime = now;
            app.suspendTime = 0;

            // ポーズ中のキー入力は破棄
            key_buf_clear();
            app.joy =app.joyTrg = app.joyOld = app.joyCnt = app.joy_wait = app.joy_mem =0;
        }

        // game_end_flg reaches 2 after the final black frame drawn below, and from then on paint
        // does nothing.
        if (app.game_end_flg > 1)
            return;
	    
		// A pause request is consumed in one frame: it schedules a map redraw, sets joy_wait to 5,
		// stops vibration and, in phase 10, asks for the BGM to stop. Title return, gauge display
		// or an open dialog leave the screen untouched, with ret_title moved to 2; otherwise the
		// whole 1136x640 area is filled with colour 0.
		if( shared_data.err_code == 0 && app.Pause_flg != 0)
		{
			// ポーズ中
            app.map_rewrite_flg = 1;
            app.joy_wait = 5;
            app.Pause_flg = 0;
            if (app.gamPha == 10)
                app.pause_bgm_flg =1;     // ポーズ時にBGMを止める       

            vib_time_set(app, 99);  // ポーズ時にバイブも止める

			if( app.ret_title != 0 || app.draw_gage_flg != 0 || app.dialogFlg != 0)
            {
                if (app.ret_title != 0)
                    app.ret_title = 2;
				return;
            }
			__setColor( app, 0 );

			_fillRect( 0, 0, 1136, 640 );
			return;
		}
		else
		if( shared_data.err_code == 0 && app._init_flg == 0 )
		{
			// 再初期化中
			return;
		}

		if( shared_data.err_code == 0 )
		{
			int dlg_sta = app.dialogFlg;
			// ダイアログ出して無くてゲージ消えてたら時は何を描かずに終了
			if( app.dialogFlg != 0 || app.draw_gage_flg == 0 )
			{
				// paint_sub_flg is 1 only while a paint_sub call is in progress, so a nested paint
				// call skips paint_sub instead of running the phase logic twice.
				if( app.paint_sub_flg == 0 )
				{
					app.paint_sub_flg = 1;
					paint_sub( app );
					app.paint_sub_flg = 0;
				}
			}

		}else
		{
			// flip()が必要だがゲームロジックの更新はしない
			app.not_flip_cnt = 0;

			// With an error code set, no phase logic runs this frame and _paint_err draws the
			// error screen instead.
			_paint_err(app);
		}

		// The end sequence spans two frames: this frame draws black and sets the flag to 2, and
		// the early return above stops every later frame.
		if( app.game_end_flg == 1)
		{

			// ゲーム終了直前
			fillRectRGB( 0, 0, 1136, 640, int.MinValue, 0, 1 );	// ブレンドモード1でブレンドなしで真っ黒画面を1フレーム描画
			app.game_end_flg = 2;
        }

        // Clipping is off only while the border bars are drawn, so they can reach past the game
        // area, and it is turned back on before returning.
        clip_enable_flg = false;

		if (CMenuMagicGirl.IsSphereBoardAlive())
		{
            // req_flush はゲーム画面の前に呼び出さないと、ゲーム画面より後に描画されてしまう
            req_flush(1);
            g2d_req_init(1.0f, 0.0f, 0.0f, (float)1136, (float)640, 0.1f, 1000f, 0);

            draw3d_end();
        }

		// The four bars run along the top, bottom, left and right edges around the 1136x640 game
		// area. They are placed with screen_ofx and screen_ofy and widened by a 10-unit margin.
		__setColor( app, 0 );
        _fillRect( -screen_ofx - 10, 0- screen_ofy - 10, screen_width + 20, screen_ofy + 10);
        _fillRect( -screen_ofx - 10, 640, screen_width + 20, screen_ofy + 10);
		// 左右
        _fillRect( -screen_ofx  - 10, -screen_ofy, 11, screen_height);
        _fillRect( 1136 + screen_ofx, -screen_ofy, 10, screen_height);

        clip_enable_flg = true;

    }

    /// <summary>
    /// Runs one game frame: sleep-timeout handling, the start-up and blank-frame shortcuts, input,
    /// then one of dialog handling, a resource-load step or the phase machine, followed by the
    /// network indicator and the soft-key labels. The dialog and resource-load branches always
    /// return early, so they skip the indicator and label updates.
    /// </summary>
    private void paint_sub(GameLib app)
    {
        // スリープタイム切り替え
        if (never_sleep_flg != never_sleep_flg_old || never_sleep_flg_alway != 0)
        {
            if ((never_sleep_flg_alway == 1 && never_sleep_flg_alway != never_sleep_flg_old) ||
                 never_sleep_flg != never_sleep_flg_old)
            {
                if (never_sleep_cnt == 0)
                {
                    never_sleep_cnt = 3;    // 3フレーム連続で\要求された場合にフラグを立てる
                                            // 毎フレーム立てると負荷が高い
                }
                if (never_sleep_cnt > 0)
                    never_sleep_cnt--;

                if (never_sleep_cnt == 0)
                {
                    never_sleep_flg_old = never_sleep_flg;
                    if (never_sleep_flg_alway != 0) never_sleep_flg_old = 1;
                    if (never_sleep_flg_old != 0) Screen.sleepTimeout = SleepTimeout.NeverSleep;
                    else Screen.sleepTimeout = SleepTimeout.SystemSetting;
                }
            }
        }
        // The request is cleared every frame; the download indicator code near the end of this
        // method sets it again while network or loading work is showing, so it lasts only as long
        // as that work.
        never_sleep_flg = 0;

		if( app.init_flg == 0 )
		{
			app.init_flg = 1;
			// 起動画面
			init_start_draw();
			return;
		}

        // For each count of back_draw_cnt, one frame shows only a plain colour-0 screen, with no
        // input or game logic.
        if (back_draw_cnt > 0)
        {
            __setColor(app, 0);
            _fillRect(0,0, 1136, 640);
            back_draw_cnt--;
            return;
        }

		setFont( 0,24 );

		key_proc( app );

		zoom_normal_flg = 0;

		// While a dialog is open, only the dialog is handled. A press matching the 9216 bit mask
		// on joyTrg closes it, clears the dialog text, requests a map redraw and sets joy_wait to
		// 5.
		if( app.dialogFlg != 0 )
		{
			dialog( app, "rewrite" );
		
			if( (app.joyTrg & 9216L) != 0 )
			{
				if( app.gamPha == 13 || app.gamPha == 10 )
				{
					// グロー用フレームは動画要求直後だが静止画を返すので1フレームスキップ（停止）
					app.not_flip_cnt = 2;
				}

				app.diaSubStr = "";
				for( int i=0; i < 2; i++ )
				{
	                app.dia_sub_str[i] = "";
	            }
	            app.dia_sub_str_col_num = 0;

	            app.map_rewrite_flg	= 1;
				app.dialogFlg		= 0;
                app.dialog_disp_flg = 0;
				app.joy_wait		= 5;
			}
			return;
		}else
		if( app.get_res_mode != 0 )
		{
			//
			//	リソースのロード中
			//
			shared_data.sys_window_flg		= 0x20;
			// Each frame runs one step of table row get_res_mode-1, chosen by get_res_mode_idx.
			// Steps 1, 2, 3, 7 and 9 set the progress gauge to 0, 90, 180, 270 and 360. Step 3
			// also runs a free-space check, setting err_code 2 and stopping on failure, and sets
			// datIni when it passes.
			switch( get_res_mode_tbl[app.get_res_mode-1][app.get_res_mode_idx] )
			{
			case 5:
				break;
			case 6:
				break;
			case 1:
				// 起動時 サウンドリソースロード
				app.curTim	= app.sysTim;
				app.draw_gage_len = 0;
				break;
			case 2:
				app.draw_gage_len = 90;
				break;
			case 3:
				if( check_free_size( app, 409600 ) == 0 )
				{
					shared_data.err_code = 2;
					return;
				}
				app.datIni		= 1;
				app.draw_gage_len = 180;
				break;
			case 7:
				app.draw_gage_len = 270;
				break;
			case 9:
				app.draw_gage_len = 360;
				break;
			case 8:
				break;
			case 10:
				break;
			}
			// Step 4 ends the row: the index stays on it, and each later frame comes back here
			// until the exit test below passes.
			if( get_res_mode_tbl[app.get_res_mode-1][app.get_res_mode_idx] != 4 )
			{
				app.get_res_mode_idx++;
			}
		    if (app.get_res_mode == 1)
            {
                init_start_draw();
            }
            else
            {
                if (app.scr_flg[101] == 2) {
                    __setColor( app, 16777215 );
                } else {
                    __setColor(app, 0);
                }
				_fillRect( 0, 0, 1136, 640 );
            }

			// Loading finishes on the first step-4 frame where curTim and sysTim agree modulo 8.
			// sysTim does not advance while loading, but curTim counts every frame, and step 1
			// sets it to sysTim. With sysTim at 100 the load ends when curTim is 108, 116 and so
			// on, and sysTim then takes that value, keeping the same value modulo 8.
			if( get_res_mode_tbl[app.get_res_mode-1][app.get_res_mode_idx] == 4 && app.sysTim%8 == app.curTim%8 )
			{
				app.get_res_mode		= 0;
				app.get_res_mode_idx	= 0;
				shared_data.sys_window_flg &= ~0x20;
				app.sysTim	= app.curTim;
			}
			app.curTim++;
			return;
		}else
		{
			// Normal frames advance both timers. curTim cycles through 0, 1, 2, changing every 2
			// frames, and curTim2 does the same every 4 frames: sysTim 10 gives curTim 10/2%3=2
			// and curTim2 10/4%3=2.
			game_timer++;
			app.sysTim++;
			app.curTim	= app.sysTim/2%3;
			app.curTim2	= app.sysTim/4%3;

			app.key_pad_chg_draw = 0;
			if( app.pad_chg_wait != 0 )
			{
				touch_pos_clr();
				ply_next_pos_init( app );
				app.pad_chg_wait--;
			}


			if( app.gamPha != 0 )	kakin_game_chk();

            global_tap_anime_non_ctrl();

            CServerBridge.DrawLoadingInit();

			// gamPha selects the screen. A case that changes gamPha and then jumps with goto runs
			// the new phase's setup and first frame in this same call; a case that only assigns
			// gamPha waits for the next frame. Phases with an empty case, and any unlisted value,
			// do nothing here.
			switch( app.gamPha )
			{
			case 0:
				_setSoftLabel(app, 0, string.Empty);
	            app.sftKeyChg = -1;
	            app.sftKeyNum = 0;
				_setSoftLabel(app, 1, string.Empty);
	            app.sftKeyChg2 = -1;
	            app.sftKeyNum2 = 0;

				__setColor(app, 0);
				_fillRect(0,0, 1136, 640);
				init_start_draw();
				__setColor(app, 16777215);
				// Boot sub-steps run one per frame: 0 checks free file space, 20 opens the record
				// store, 3 reads the save header, 1 marks and writes the saved state, and 2 starts
				// the boot resource load and moves to phase 2.
				switch( app.gamMod )
				{
				case 0:
					shared_data.sys_window_flg =  2;
					if( shared_data.err_code == 0 && file_free_size(app) == 0 )
					{
						shared_data.err_code = 1;
						return;
					}
					app.gamMod	= 20;
					break;
				case 20:
					_initRecordStore( app );	// 空き容量チェックもしてますのでご注意を…
                    if (shared_data.err_code != 0)
                        return;

					app.gamMod = 3;
					break;
				case 3:
					data_idx_load( app, app.any_buff, 0, app.sys_save.Length );
					// New data is assumed when gamIniFlg is set or the first loaded byte is 0. All
					// story flags, variables, the 4 blocks of 105 tmp_hensu entries and
					// kakin_hensu are then cleared.
					if( app.gamIniFlg || app.any_buff[0] == 0 )
					{
						//新規
						app.gamIniFlg = false;	
						for( int i = 0; i < 1151; i++ )
						{
							app.scr_flg[i] = 0;
						}
						for( int i=0;i < 1441;i++)
						{
							app.scr_hensu[i] = 0;
						}
                        for( int i = 0; i < 4; i++)
						{
							for( int j = 0; j < 105; j++ )
							{
								app.tmp_hensu[i*105+j] = 0;
							}
						}
						for( int i=0;i < app.kakin_hensu.Length;i++)
						{
							app.kakin_hensu[i] = 0;
						}
						
						app.gamMod		= 1;
						snd_vol_chg( app );
					}else
					{
						data_idx_load( app, app.sys_save, 0, app.sys_save.Length );

						snd_vol_chg(app);
						// Each key position is rebuilt as a 16-bit value from two bytes, low byte
						// first: sys_save[200]=0x34 and sys_save[201]=0x12 give 0x1234. Bytes 202
						// and 203 form the second value the same way.
						key_pos_chg( (app.sys_save[201]&0xFF)<<8 | (app.sys_save[200]&0xFF),  (app.sys_save[203]&0xFF)<<8 | (app.sys_save[202]&0xFF));
						// sys_save[0] decides whether sub-step 1 runs; step 1 sets it to 1 and
						// saves the first 256 entries, so a later boot that loads that save goes
						// straight to step 2.
						if( app.sys_save[0] == 0 )
						{
							app.gamMod	= 1;
						}else
						{
							app.gamMod	= 2;
						}
					}
					app.gage_disp_flg = 1;

					break;
				case 1:
					if( app.sys_save[0] != 1 )
					{
						app.sys_save[0] = 1;
						data_idx_save(app, app.sys_save, 0, 0, 256 );
					}
					app.gamMod	= 2;
					break;
				case 2:
					app.get_res_mode		= 1;
					app.get_res_mode_idx	= 0;
					app.draw_gage_len = 0;
					app.gamPha = 2;

					md_boot_init( app );

					app.gage_disp_flg = 0;
					app.fade_cnt = -1;

					shared_data.key_spr_not_draw = 1;	// 初期ロードではキー拡張のサブパッド画像を描かない
					break;
				}
				break;
            // Case 78 clears soft key 0, records Time.time and parks in phase 79, which does
            // nothing here.
            case 78:
                //ボーナス貰えますログイン
				_setSoftLabel(app, 0, string.Empty);
				app.sftKeyChg = -1;
				app.sftKeyNum = 0;

                app.time_f = Time.time;
                app.gamPha = 79;
                app.genCnt = 0;
                app.gamIniFlg2 = false;
                break;
			case 79:
                break;
			// md_boot_ctrl returning true ends the boot load, and md_boot_paint still draws this
			// frame.
			case 2:
				if( md_boot_ctrl( app ) )
				{
					app.gamPha = 3;
				}
				md_boot_paint( app );
				break;
			// Phase 3 resets soft key 0 and the logo state and goes straight into 4, which sets up
			// the logo; phase 5 then shows it until md_logo_ctrl returns true.
			case 3:
	            game_q_save_data    = -1;
				_setSoftLabel( app, 0, "" );
	            app.sftKeyChg = -1;
	            app.sftKeyNum = 0;

				app.logo_idx = 0;
				app.fade_cnt = 0;
                ver_str = "Ver:" + Binding.ver_str_get();
				init_start_end();
				goto case 4;
			case 4:
				md_logo_init( app );
				app.gamPha = 5;
				break;
			case 5:
				// ロゴ表示
				if( md_logo_ctrl( app ) )
				{
					app.gamPha = 6;
				}
				md_logo_paint( app );
				break;
			case 6:
				// タイトル表示
	            game_q_save_data = -1;
				data_idx_load_short( app, app.kakin_hensu, 6, app.kakin_hensu.Length*2 );
				shared_data.sys_window_flg	= 4;
				app.joy_wait			= 6;
				app.joyTrg			= 0;
				app.selOpt				= 0;
				app.selOptSta			= 0;
				snd_stop( app, 0 );
				snd_stop( app, 1 );
				voi_stop( app );
                btl_voi_all_release();
                GSYS.game_btl_flg = false;
				app.fldNum		= -1;
				app.plaNum		= -1;
				app.startGameTime = app.suspendTime = 0;
				app.cur_col = 0;
				app.clr_save_flg = 0;
				// The title is not entered when the free-space check fails; err_code 2 sends later
				// frames to the error screen.
				if( check_free_size( app, 307200 ) == 0 )
				{
					shared_data.err_code = 2;
					return;
				}
				app.keep_data_chk_start = 0;
				app.title_bg_cnt	= 0;
				app.title_bg_cnt2	= 0;
				app.title_bg_add	= 0x7fff;
				app.title_bg_add_hugo	= 1;
				app.logo_cnt	= 0;
				app.fade_cnt	= 5;

				// Zoom is reset for layers 1 up to KEY_DIR_0-1, and layer 0 keeps its value.
				for( int i=1; i < KEY_DIR_0; i++ )
				{
					layer_zoom[i]	= 1.0f;
				}
				app.bk_layer_zoom = 0f;
				app.game_load_flg = 0;
				app.kakin_shop_flg = 0;
				app.review_flg = 0;
				app.kakin_jump_flg = 0;
				menu_ret_cancel_flg = 0;
				chr_draw_scale_half_flg = 0;
				back_enable_flg = 1;

				// メモリ回収
				System.GC.Collect();
				System.GC.WaitForPendingFinalizers();

				app.now_loading_type = 0;
				app.menu_pos_add_x = 0;
				app.menu_pos_spd_x = 0;
                app.soft_key_ret_hide = 0;
				goto case 7;
			case 7:
				game_q_save_flg = 1;
				game_q_save_data = -1;

                app.ttlDsp = 0;
				app.worpWalk = 0;
				app.mini_map_wait = 0;
				app.mini_map_pos = 255;

                int data_sta=0;
                save_item_make(app);
                // ttlDsp becomes 1 when any of the first three save slots has a nonzero first
                // entry, checked after save_item_make has run.
                for( int i=0; i < 3; i++ )
                {
                    if( app.sav_tmp_dat[i][0] != 0 )
                    {
                        data_sta = 1;
                        break;
                    }
                }
                if( data_sta != 0 )
                {
                    app.ttlDsp = 1;
                }
				app.endFlg = 0;
                app.genFlg = 0;
                app.genCnt = 0;
                app.sftKeyChg = 0;
                app.sftKeyChg2 = 0;
                app.taiken_save_flg = 0;
                app.efe_wait_pha = 0;
                app.efe_wait_worp_x = -1;
                app.debComIdx = 0;
                app.bk_bgm= 8;
                app.bk_gamPha = 7;
                app.gamPha = 9;
                app.keep_data_chk_start = 0;
                shared_data.sys_window_flg = 0x10;
                shared_data.key_spr_not_draw = 1;
                app.menu_act_time = 0;
                app.review_flg = 0;

				movie_loop_cnt = Time.realtimeSinceStartup;

				app.mnuFlg = 0;
				app.itemIdxSta = 0;
				app.itemIdx = 0;
			    // Phase 400 sets up the title and goes straight into 401, so the title is drawn in
			    // the same frame.
			    goto case 400;
            case 400:
				// 0x190
				GSYS.set_phase_mode(1, 0);
				md_title_init( app );
				CMenuTutorial.Exit( );         // ゲーム終了時に、チュートリアルのデータをクリアします。
				CBtlTutorial.Exit( );
				app.gamPha = 401;
				goto case 401;
			case 401:
				// 0x191
				GSYS.set_phase_mode(1, 0);
				// When md_title_ctrl returns true, portrait loading for _workUser.curL2D starts if
				// L2DCam exists, and control goes straight into phase 415 in the same call.
				if(md_title_ctrl( app ) )
                {
					if( L2DCam != null ) L2DCam.StartLoad(_workUser.curL2D);	// 全員分の立ち絵をロードする
                    app.gamPha = 415;
					goto case 415;
                }
				md_title_paint( app );
			    break;
			case 402:
				// 0x192
                GSYS.photon_wait_init();
				GSYS.set_phase_mode(2, 0);
				md_menu_init( app );	// ホーム画面
				app.gamPha = 403;
				goto case 403;
			case 403:
				// 0x193
				GSYS.set_phase_mode(2, 0);
				md_menu_draw_download = 0;
				if(md_menu_ctrl( app ) )
				{
					md_menu_exit( app );
					break;
				}
				md_menu_paint( app );
				if( md_menu_draw_download != 0 )
				{
					draw_download(2, false, false);
				}
			    break;
			case 404:
				// 0x194
				GSYS.set_phase_mode(3, 0);
				// Phases 404 and 406 start the battle download with false and true. The following
				// phase waits on IsBattleDownloading and draws progress with BattleDraw meanwhile.
				// When md_battle_init returns true there is no battle and control jumps back to
				// the home menu; otherwise it jumps into 408 in the same call.
				CServerBridge.BattleStart(false);
				app.gamPha = 405;
        	    break;
			case 405:
				// 0x195
				GSYS.set_phase_mode(3, 0);
				if (!CServerBridge.IsBattleDownloading)
				{
					if (md_battle_init(app, false))
					{
						app.gamPha = 402;
						MdDebug.Log("通常バトル無しクエスト");
						goto case 402;
					}
					else
						app.gamPha = 408;
						goto case 408;
				}
				else
				{
					CServerBridge.BattleDraw();
				}
				break;
			case 406:
				// 0x196
				GSYS.set_phase_mode(3, 0);
				CServerBridge.BattleStart(true);
				app.gamPha = 407;
				break;
			case 407:
				// 0x197
				GSYS.set_phase_mode(3, 0);
				if (!CServerBridge.IsBattleDownloading)
				{
					if (md_battle_init(app, true))
					{
						app.gamPha = 402;
						goto case 402;
					}
					else
						app.gamPha = 408;
						goto case 408;
				}
				else
				{
					CServerBridge.BattleDraw();
				}
				break;
			case 408:
				// 0x198
				GSYS.set_phase_mode(3, 0);
			    if( md_battle_ctrl( app ) )
			    {
					app.gamPha = 409;
			    }
			    break;
			case 409:
				// 0x199
				GSYS.set_phase_mode(3, 0);
				GSYS.photon_wait_init();
				FixLastDate();	// Photonが繋がらないとき対策として、バトルが終わったら取っておく
				// The exit result picks the next phase: 0 reloads portraits and returns to the
				// menu, 1 goes to the result screen in 410, 2 goes to the title and 3 goes to
				// phase 417. Any other value leaves gamPha at 409, so the exit runs again next
				// frame.
				switch( md_battle_exit( app ) )
				{
				case 0:
					// 再戦あり
					if( L2DCam != null ) L2DCam.StartLoad(_workUser.curL2D);	// 全員分の立ち絵をロードする
					app.gamPha = 402;
					break;
				case 1:
                    app.gamPha = 410;
					break;
				case 2:
					app.gamPha = 400;
					break;
				case 3:
					//  マルチ用結果画面
					app.gamPha = 417;
					break;
				}
			    break;
			case 410:
				// 0x19a
				GSYS.set_phase_mode(4, 0);
				// A result of 1 reloads portraits and returns to the menu, and 2 goes to the
				// title; other values stay in 410 for another frame.
				switch( md_battle_result( app ) )
				{
				case 1:
					// 再戦あり
					if( L2DCam != null ) L2DCam.StartLoad(_workUser.curL2D);	// 全員分の立ち絵をロードする
					app.gamPha = 402;
					break;
				case 2:
					app.gamPha = 400;
					break;
				}
				break;
			case 411:
				// 0x19b
				GSYS.set_phase_mode(5, 0);
				if (md_adv_quest_ctrl())
				{
					app.gamPha = 402;
				}
				break;
			case 412:
				// 0x19c
				GSYS.set_phase_mode(6, 0);
				// Scripts run in three phases, init in 412, per-frame control in 413 and exit in
				// 414, and the value returned by md_script_exit becomes the next phase.
				md_script_init( app, call_event_id, null, 0 );
				app.gamPha = 413;
				goto case 413;
			case 413:
				// 0x19d
				GSYS.set_phase_mode(6, 0);
			    if( md_script_ctrl(app) )
			    {
					app.gamPha = 414;
					goto case 414;
			    }
			    break;
			case 414:
				// 0x19e
				GSYS.set_phase_mode(6, 0);
				app.gamPha = md_script_exit( app );
				break;
			case 415:
				// 0x19f
				GSYS.set_phase_mode(7, 0);
				// Phases 415 to 417 each return to the title when GSYS.goHome_flg is nonzero;
				// otherwise their tutorial handler runs.
				if( GSYS.goHome_flg != 0 )
				{
					app.gamPha = 400;
				}else
				{
					TutorialPhaseChangeCheck( );
				}
				break;
			case 416:
				// 0x1a0
				GSYS.set_phase_mode(7, 0);
				if( GSYS.goHome_flg != 0 )
				{
					app.gamPha = 400;
				}else
				{
					TutorialPhaseChangeCtrl( );
				}
				break;
			case 417:
				// 0x1a1
				GSYS.set_phase_mode(7, 0);
				if( GSYS.goHome_flg != 0 )
				{
					app.gamPha = 400;
				}else
				{
					TutorialPhaseChangeReturn( );
				}
				break;
			case 42:
				// 0x2a
				break;
			case 43:
				// 0x2b
				break;
			case 44:
				// 0x2c
				break;
			case 20:
				// 0x14
				break;
			case 21:
				// 0x15
				break;
			case 24:
				// 0x18
				break;
			case 25:
				// 0x19
				break;
			case 11:
				// 0xb
				// ロードしバトル前へ
			    //メモリ回収
                btl_voi_all_release();


				if( app.continue_flg != 0 )
				{
					if( app.scr_flg[60] == 0 )
					{
						//ダイアログ表示スキップ
						app.worpWalk	= 0;
						app.efe_wait_pha	= 2;
					}
				}

				// Phase 11 starts resource table row 2 and moves to phase 12, which does nothing
				// here. It also requests a resource unload and runs collection twice with
				// finalizers in between, so objects released by those finalizers are collected as
				// well.
				app.get_res_mode		= 2;
				app.get_res_mode_idx	= 0;
				app.draw_gage_len = 0;
			    app.gamPha		= 12;

				app.sftKeyChg	= 0;
				app.bk_sftKeyChg = app.bk_sftKeyChg2 = -1;
				app.niku_reset_cancel_flg = 0;
				shared_data.key_spr_not_draw = 0;
				app.sub_cock_draw_cancel_flg = 0;
				app.game_load_flg = 0;
				layer_zoom[1]	= 1.0f;
				GSYS.res_unload_req_flg = 1;

                System.GC.Collect();
				System.GC.WaitForPendingFinalizers();
                System.GC.Collect();

                key_buf_clear();

                // ローディング画面を描画
                if (app.scr_flg[101] == 2)
                {
                    __setColor(app, 16777215  );
                }
                else
                {
                    __setColor(app, 0);
                }

				// The fill colour chosen above is white (16777215) when scr_flg[101] is 2 and
				// colour 0 otherwise, the same choice as in the resource-load branch.
				_fillRect( 0, 0, 1136, 640);
                coroutine_make_flg = 1;
			    break;
			case 12:
				// 0xc
				break;
			case 13:
				// 0xd
				break;
			case 47:
				// 0x2f
				break;
			case 37:
				// 0x25
				break;

			case 71:
				// 0x47
				break;

			case 38:
				// 0x26
				break;
			case 39:
				// 0x27
				break;
			case 40:
				// 0x28
				break;
			case 41:
				// 0x29
				break;
			case 14:
				break;
			case 18:
				// 0x12
				break;

			case 80:

				break;
			case 81:
            	break;

			case 50:
				break;


			default:
			    break;
			}
        }
        // Reached only by phase-machine frames that did not return early.
        gameSystem.CBtlEffect.Disp();
        mdTimeUpdate();

        // draw_download_flg is cleared at the end of every frame, so a nonzero value here means
        // code earlier in this frame already flagged a download, and only touch_wait(4,1) is
        // called. Otherwise the indicator shows while www_cgi_ctrl or file_update_wait(0) report
        // work, with angle -1 for the gauge style and -2 for the box. The flag also stays set
        // while DrawLoading_fade still reports a fade after the work stops.
        if (gameSystem.draw_download_flg == 0)
        {
			if( GSYS.www_cgi_ctrl() != 0
					||  file_update_wait(0)!=0 )
			{
                gameSystem.draw_download_flg = 1;
                // web_view_active counts down by one per frame, and touch_wait(4,1) is called only
                // once it reaches 0.
                if (CWebView.web_view_active == 0) {
                    touch_wait(4,1);
                }
                if (CWebView.web_view_active > 0) {
                    CWebView.web_view_active--;
                }

                // ネットワーク処理中
				float angle;
				if( GSYS.www_cgi_ctrl() != 0 )
                {
					// ゲージだけ出るやつ
                    angle = -1.0f;
                }else
                {
					// ゲージ引かない（ボックス）だけ出るやつ
					angle = -2.0f;
                }

                CServerBridge.DrawLoadingOn();

				if( file_update_wait(0) != 0 )
				{
					CServerBridge.DrawLoading_fade(angle,false, 1, -1, -1, 0);
				}else
				{
					CServerBridge.DrawLoading_fade(angle,false, 0, -1, -1, 0);
				}
				gameSystem.draw_download_flg = 1;
            }else
            {
				float angle =  -1.0f;
                CServerBridge.DrawLoadingOff();
                if (CServerBridge.DrawLoading_fade(angle,  false,0,-1,-1,0) != 0)
			    {
				    // ローディング中
                    gameSystem.draw_download_flg = 1;

                    if (CWebView.web_view_active == 0)
                    {
                        touch_wait(4, 1);
                    }
                    if (CWebView.web_view_active > 0)
                    {
                        CWebView.web_view_active--;
                    }
			    }
            }

        }else
        {
            gameSystem.draw_download_flg = 1;

            touch_wait(4,1);
        }

        if (gameSystem.draw_download_flg != 0)
        {
            never_sleep_flg = 1;
        }

        // last_draw_download_flg is held at 10 while loading shows and then counts down, calling
        // touch_wait(2,1) on each of the 10 frames after loading ends.
        if (gameSystem.draw_download_flg != 0)
        {
            last_draw_download_flg = 10;
        }
        else
        {
            if (last_draw_download_flg > 0)
            {
                touch_wait(2,1);
                last_draw_download_flg--;
            }
        }
        gameSystem.draw_download_flg = 0;  //今ダウンロード中か判定するフラグ
        // back_draw_cnt is decremented only at the start of paint_sub, so a count set during this
        // frame also blanks the end of this frame.
        if (back_draw_cnt > 0)
        {
            __setColor(app, 0);
            _fillRect(0,0, 1136,640);
        }

        if (app.efe_end_next_pha == -1) app.efe_end_next_pha = 0;

        // When both labels change in the same frame, both are first set to sftKeyTbl[0] and then
        // to their new entries below.
        if( soft_all_chg_chk(app) != 0 )
        {
            _setSoftLabel( app, 1, sftKeyTbl[0] );
            _setSoftLabel( app, 0, sftKeyTbl[0] );
        }

        if (app.sftKeyChg != -1)
        {
            if(app.sftKeyNum != app.sftKeyChg)
            {
                _setSoftLabel(app, 0, sftKeyTbl[app.sftKeyChg]);
                app.sftKeyNum = app.sftKeyChg;
            }
            app.sftKeyChg = -1;
        }

        if (app.sftKeyChg2 != -1)
        {
			// During a battle tutorial, label 6 for the second soft key is replaced by label 0.
			if(app.btl_tut_flg != 0 && app.sftKeyChg2 == 6)
				app.sftKeyChg2 = 0;
			if (app.sftKeyNum2 != app.sftKeyChg2)
            {
				_setSoftLabel(app, 1, sftKeyTbl[app.sftKeyChg2]);
                app.sftKeyNum2 = app.sftKeyChg2;
            }
            app.sftKeyChg2 = -1;
        }
	}

    /// <summary>
    /// Returns 1 only when both soft keys have a pending change to a different label, for example
    /// sftKeyChg 3 over sftKeyNum 1 and sftKeyChg2 5 over sftKeyNum2 0. A single pending change, or
    /// a change to the label already shown, gives 0.
    /// </summary>
    private int soft_all_chg_chk(GameLib app)
    {
        int res = 0;
        if (app.sftKeyChg != -1 && app.sftKeyNum != app.sftKeyChg)
        {
            res++;
        }
        if (app.sftKeyChg2 != -1 && app.sftKeyNum2 != app.sftKeyChg2)
        {
            res++;
        }
        if (res >= 2)
        {
            return 1;
        }
        return 0;
    }

	private void dialog( GameLib app, string bstr )
	{
	}

	/// <summary>
	/// Prepares a continue: clears the field and player numbers, and copies the live story flags
	/// (1151) and variables (1441) into mem_flg and mem_hensu for clear_save_make. It then restarts
	/// the play clock and sets phase 11, so the next frame starts the pre-battle load.
	/// </summary>
	private void load_set( GameLib app, bool qflg )
	{
	
		
		app.fldNum		= -1;
		app.plaNum		= -1;
		app.continue_flg = 1;
	    app.gamPha	    = 11;
		app.mini_map_pos = 255;
		app.mini_map_wait = 0;
		for(short i=0; i<1151; i++){
			app.mem_flg[i] = app.scr_flg[i];
		}
		for(int i=0; i<1441; i++){
			app.mem_hensu[i] = app.scr_hensu[i];
		}
		app.sftKeyChg	= 0;
        app.title_jump = app.btl_jump = 0;
        // image_ptn[1] is derived from scr_hensu[269] through get_ply_ptn.
        app.image_ptn[1] = get_ply_ptn(app, app.scr_hensu[269]);
        app.startGameTime = currentTimeMillis();
        app.suspendTime = 0;

        app.map_name_idx = -1;
        app.map_name_cancel = 0;

        app.battle_flg = false;

		// 始めから セーブしないで始める場合	＝ !qflg
		// ロードして続き	==> qflg
		if( !qflg )
		{
			// When starting without a load, a menu_sel below 3 is stored in sys_save[4] and the
			// first 0x100 entries are saved, and a backup phase of 0x22 is replaced with 21.
			if( app.menu_sel < 3)
			{
				app.sys_save[4] = (sbyte)app.menu_sel;
				data_idx_save( app, app.sys_save, 0, 0, 0x100);
			}
			
			if (app.bk_gamPha == 0x22)
			{
				app.bk_gamPha = 21;
			}
		}
		app.keep_data_chk_start = 1;
		app.debComIdx = 0;
	}

	private void save_item_make( GameLib app )
	{
	}
	
	private void save_item_draw( GameLib app, int idx, int x, int y, int sel )
	{
	}
	
    /// <summary>
    /// Restores the live flags and variables from the mem_ snapshot taken by load_set, then
    /// overwrites a fixed set of entries. The result depends on load_set having run first.
    /// </summary>
    private void clear_save_make( GameLib app )
    {
		for( int i=0; i < 1151; i++ )
		{
			app.scr_flg[i] = app.mem_flg[i];
		}
		for( int i=0; i < 1441; i++ )
		{
			app.scr_hensu[i] = app.mem_hensu[i];
		}
		
		app.scr_flg[60] = 1;
		app.scr_hensu[88] = 99;
		app.scr_hensu[294] = 3020;
		app.scr_hensu[295] = 2420;
		app.scr_hensu[1110] = 1;
		app.scr_hensu[300] = 0;
		app.scr_hensu[90] = 1;
		app.scr_hensu[50] = 1;
		
	  }

	
	
}
