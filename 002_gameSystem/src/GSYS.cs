/*
 * Runs the per-frame game loop of a Unity Photon.MonoBehaviour and the static helpers it relies
 * on. Update checks, in a fixed order, pending focus loss, pause and resume, sound restart and
 * map-image reload; while any of these is pending it only issues clear passes and returns.
 * Otherwise it runs collection and unload requests and photon_ctrl, then one or more passes of
 * system_exec, which advance Renvitor.Wk.GameMode. The Unity pause and focus callbacks only set
 * counters and flags that later Update calls consume. The helpers share prefab, instance and
 * texture tables indexed by slot, plus a 20-slot download queue that gsys_download_http completes.
 */
using System;
using System.Threading;
using UnityEngine;
using System.Collections;


public partial class GSYS : Photon.MonoBehaviour {

	/// <summary>
	/// Each early return below sets CZL2DCamera.DrawPause back to true and skips se_ctrl, so the
	/// camera draws only after the full loop has run.
	/// </summary>
	private void Update() {
		CZL2DCamera.DrawPause = false;
		set_fps(Renvitor.Def.FPS);

		one_anime_draw		= 0;
		draw_girl_cnt_flg	= 0;

		// OnApplicationPause leaves map_img_set_flg at -1 while suspending; turning it into -2
		// sends this frame through the clear-only branch below.
		if (Renvitor.Wk.game_system != null) {
			if (Renvitor.Wk.game_system.map_img_set_flg == -1) {
				Renvitor.Wk.game_system.map_img_set_flg = -2;
			}
		}

		// A pause_render_flg from 1 to 4 is left unchanged, so this branch repeats every frame
		// until something else clears it; values above 4 are reset. map_img_set_flg ends at 0, so
		// a negative value costs only one frame.
		if (Renvitor.Wk.game_system.map_img_set_flg < 0 || pause_render_flg != 0 || render_wait_exec_flg != 0) {
			if (pause_render_flg > 4) {
				pause_render_flg = 0;
			}
			render_wait_flg = 0;
			render_wait_flg_pre = 0;
			render_wait_exec_flg = 0;
			if (Renvitor.Wk.game_system != null) {
				// Clear pass: free slots flagged for deletion, open a request, fill a 1136x640
				// rectangle at the origin, flush and close. The same pass is issued twice.
				deleteGameObject(0, -1);
				Renvitor.Wk.game_system.req_init();
				Renvitor.Wk.game_system.g2d_req_init(Renvitor.Wk.game_system.layer_zoom[Renvitor.Wk.game_system.cam_layer]);
				Renvitor.Wk.game_system.fillRectRGB(0, 0, 1136, 640, int.MinValue, 0, 1);
				Renvitor.Wk.game_system.req_flush(1);
				Renvitor.Wk.game_system.req_end();
				deleteGameObject(0, -1);
				Renvitor.Wk.game_system.req_init();
				Renvitor.Wk.game_system.g2d_req_init(Renvitor.Wk.game_system.layer_zoom[Renvitor.Wk.game_system.cam_layer]);
				Renvitor.Wk.game_system.fillRectRGB(0, 0, 1136, 640, int.MinValue, 0, 1);
				Renvitor.Wk.game_system.req_flush(1);
				Renvitor.Wk.game_system.req_end();
			}
			Renvitor.Wk.game_system.map_img_set_flg = 0;
			CZL2DCamera.DrawPause = true;
			return;
		}

		// focus_pause_snd_req is 1 while a sound restart waits for focus. Any nonzero focus_pause
		// also keeps the game on clear passes only.
		if (focus_pause_snd_req == 1 || focus_pause != 0 || (focus_pause_snd_req == 1 && Renvitor.Wk.mv_req_flg != 0)) {
			if (Renvitor.Wk.game_system != null) {
				deleteGameObject(0, -1);
				Renvitor.Wk.game_system.req_init();
				Renvitor.Wk.game_system.g2d_req_init(Renvitor.Wk.game_system.layer_zoom[Renvitor.Wk.game_system.cam_layer]);
				Renvitor.Wk.game_system.fillRectRGB(0, 0, 1136, 640, int.MinValue, 0, 1);
				Renvitor.Wk.game_system.req_flush(1);
				Renvitor.Wk.game_system.req_end();
				deleteGameObject(0, -1);
				Renvitor.Wk.game_system.req_init();
				Renvitor.Wk.game_system.g2d_req_init(Renvitor.Wk.game_system.layer_zoom[Renvitor.Wk.game_system.cam_layer]);
				Renvitor.Wk.game_system.fillRectRGB(0, 0, 1136, 640, int.MinValue, 0, 1);
				Renvitor.Wk.game_system.req_flush(1);
				Renvitor.Wk.game_system.req_end();
			}
			CZL2DCamera.DrawPause = true;
			return;
		} else if (Renvitor.Wk.game_system != null && focus_pause_snd_req == 2 && focus_pause == 0) {
			if (focus_pause_bgm_wait > 0) {
				focus_pause_bgm_wait--;
			} else {
				focus_pause_snd_req = 0;
				if (Velroren.SndDrv.init_flg != 0) {
					focus_pause_snd_req = -1;
					Velroren.SndDrv.snd_table_trans ();
					Velroren.SndDrv.snd_drv_pause (0);
					System.Threading.Thread.Sleep (100);
					// These two flags are consumed on a later frame: the BGM resume below and the
					// font re-init after it.
					next_bgm_fukki = 1;
					gsys_first_font_init_flg = 1;
					Renvitor.Wk.mv_req_flg = 0;
					focus_pause_snd_req = 0;
				}
				CZL2DCamera.DrawPause = true;
				return;

			}
		}

		// OnApplicationPause leaves pause_draw_cnt at 3, so each pause or resume is followed by
		// three clear-only frames.
		if (pause_draw_cnt > 0) {
			pause_draw_fill_cnt++;
			pause_draw_cnt--;
			if (Renvitor.Wk.game_system != null) {
				deleteGameObject(0, -1);
				Renvitor.Wk.game_system.req_init();
				Renvitor.Wk.game_system.g2d_req_init(Renvitor.Wk.game_system.layer_zoom[Renvitor.Wk.game_system.cam_layer]);
				Renvitor.Wk.game_system.fillRectRGB(0, 0, 1136, 640, int.MinValue, 0, 1);
				Renvitor.Wk.game_system.req_flush(1);
				Renvitor.Wk.game_system.req_end();
				deleteGameObject(0, -1);
				Renvitor.Wk.game_system.req_init();
				Renvitor.Wk.game_system.g2d_req_init(Renvitor.Wk.game_system.layer_zoom[Renvitor.Wk.game_system.cam_layer]);
				Renvitor.Wk.game_system.fillRectRGB(0, 0, 1136, 640, int.MinValue, 0, 1);
				Renvitor.Wk.game_system.req_flush(1);
				Renvitor.Wk.game_system.req_end();
			}
			CZL2DCamera.DrawPause = true;
			return;
		}

		// Runs on the first full frame after a sound restart. A back_bgm of -1 means there is no
		// track to resume.
		if (next_bgm_fukki != 0) {
			photon_suspend();

			next_bgm_fukki = 0;
			if (back_bgm != -1) {
				Velroren.SndDrv.snd_resume(back_bgm, 5);
			}
		}

		// A positive value is set on resume by OnApplicationPause, since negatives were handled
		// above. The frame is spent on forced collection and clear passes. The extra rounds run
		// only once per battle value, because map_img_set_cnt moves past IMG_MAP_SET_BTL.
		if (Renvitor.Wk.game_system.map_img_set_flg != 0) {
			Renvitor.Wk.game_system.map_img_set_flg = 0;
			if (Renvitor.Wk.game_system.map_img_set_cnt == Renvitor.Def.IMG_MAP_SET_BTL) {
				GC.Collect();
				GC.WaitForPendingFinalizers();
				GC.Collect();
				GC.Collect();
				GC.WaitForPendingFinalizers();
				GC.Collect();
				Renvitor.Wk.game_system.map_img_set_cnt++;
			}

			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();

			deleteGameObject(0, -1);
			Renvitor.Wk.game_system.req_init();
			Renvitor.Wk.game_system.g2d_req_init(Renvitor.Wk.game_system.layer_zoom[Renvitor.Wk.game_system.cam_layer]);
			Renvitor.Wk.game_system.fillRectRGB(0, 0, 1136, 640, int.MinValue, 0, 1);
			Renvitor.Wk.game_system.req_flush(1);
			Renvitor.Wk.game_system.req_end();
			deleteGameObject(0, -1);
			Renvitor.Wk.game_system.req_init();
			Renvitor.Wk.game_system.g2d_req_init(Renvitor.Wk.game_system.layer_zoom[Renvitor.Wk.game_system.cam_layer]);
			Renvitor.Wk.game_system.fillRectRGB(0, 0, 1136, 640, int.MinValue, 0, 1);
			Renvitor.Wk.game_system.req_flush(1);
			Renvitor.Wk.game_system.req_end();
			CZL2DCamera.DrawPause = true;
			return;
		}
		if (draw_pause > 0) {
			draw_pause--;
		}

		if (gsys_first_font_init_flg != 0) {
			gsys_first_font_init_flg = 0;
			if (Renvitor.Wk.game_system != null) {
				Renvitor.Wk.game_system.tex_font_init();
			}
		}


		// A value of 99 forces the unload now; any other nonzero request waits until
		// res_unload_dis_cnt reaches 0. unresource_cnt cycles from 0 to 12. In each 13-request
		// cycle, collection runs on requests 1 and 12, and asset unloading is requested on
		// requests 1 and 11.
		if (res_unload_req_flg == 99 || (res_unload_req_flg != 0 && res_unload_dis_cnt == 0)) {
			res_unload_req_flg = 0;
			if (unresource_cnt % 11 == 0) {
				GC.Collect();
			}
			if (unresource_cnt % 10 == 0) {
				req_unload_flg = 1;
			}
			unresource_cnt++;
			if (unresource_cnt > 12)
				unresource_cnt = 0;
		}
		if (res_unload_dis_cnt > 0) {
			res_unload_dis_cnt--;
		}

		not_render_cnt = 0;

		if (photon_ctrl() != 0) {
		}

		// A value of 2 asks for full collection plus asset unloading; any other nonzero value asks
		// for a single collection.
		if (next_gc_flg != 0) {
			if (next_gc_flg == 2) {
				GC.Collect();
				GC.WaitForPendingFinalizers();
				GC.Collect();

				Resources.UnloadUnusedAssets();

			} else {
				GC.Collect();
			}
			next_gc_flg = 0;
		}

		//************************
		do {
			// The loop body runs at least once. It repeats only while not_render_flg stays set, up
			// to five passes per frame, with not_render_cnt counting the passes.
			game_cnter++;

			// The flag is set and tested at once, so flagged slots are freed at the start of each
			// pass.
			next_deleteGameObject_flg = 1;
			if (next_deleteGameObject_flg != 0) {
				next_deleteGameObject_flg = 0;
				deleteGameObject(0, -1);
			}



			Renvitor.Wk.game_system.req_init();
			Renvitor.Wk.game_system.g2d_req_init(Renvitor.Wk.game_system.layer_zoom[Renvitor.Wk.game_system.cam_layer]);

			// Starts at most one queued download per pass; see gsys_download_ctrl.
			gsys_download_ctrl();

			// The mode value is passed in and stored back, so system_exec can switch state from
			// one pass to the next.
			Renvitor.Wk.GameMode = system_exec(Renvitor.Wk.GameMode);

			Renvitor.Wk.game_system.not_flip_cnt_ctrl();
			Renvitor.Wk.game_system.req_flush(1);
			Renvitor.Wk.game_system.req_end();

			not_render_cnt++;

			// The unload requested above waits for a pass where not_render_flg is set. Fonts are
			// rebuilt straight after it.
			if (req_unload_flg != 0) {
				if (Renvitor.Wk.game_system.not_render_flg != 0) {
					Resources.UnloadUnusedAssets();

					req_unload_flg = 0;
					if (Renvitor.Wk.game_system != null)
						Renvitor.Wk.game_system.StringFontInit(0);
				}
			}

		} while (not_render_cnt < 5 && Renvitor.Wk.game_system.not_render_flg != 0);

		// Marks a fully processed frame. OnApplicationPause and the clear branch above reset both
		// flags to 0.
		render_wait_flg = 1;
		render_wait_flg_pre = 1;

		// The request flag is consumed once; coroutine_make runs before the flag is cleared.
		if (Renvitor.Wk.game_system.coroutine_make_flg != 0) {
			coroutine_make();
			Renvitor.Wk.game_system.coroutine_make_flg = 0;
		}

		Velroren.SndDrv.se_ctrl();
	}

	/// <summary>
	/// Update calls this every frame with Renvitor.Def.FPS, so any other targetFrameRate setting
	/// lasts at most one frame.
	/// </summary>
	public static void set_fps(int wfps) {
		Application.targetFrameRate = wfps;
		return;
	}

	/// <summary>
	/// The index comes from the value before the update. For example, rnd_num 10 and num 4 give
	/// 10/3 = 3, then 3 % 4 = 3, and rnd_num becomes ((10+9)&gt;&gt;1)+(10+5) = 9+15 = 24. num must
	/// be nonzero, or the modulo throws.
	/// </summary>
	private int NextRandomIndex(int num) {
		int	i = Renvitor.Wk.rnd_num / 3;
		Renvitor.Wk.rnd_num = ((Renvitor.Wk.rnd_num + 9) >> 1) + (Renvitor.Wk.rnd_num + 5);
		i %= num;
		return i;
	}


	/// <summary>
	/// Mode 0 starts drawing and returns 2. Mode 2 runs one game step and then resets touch input.
	/// Any other mode is returned unchanged and nothing runs.
	/// </summary>
	private int system_exec(int mode) {
		int ret_mode = mode;
		switch (mode) {
			case 0:
				game_init_wait = 0;
				ret_mode = 2;
				Renvitor.Wk.game_system.init_start_draw();
				break;
			case 2:
				Renvitor.Wk.game_system.game_exec();
				Renvitor.Wk.game_system.touch_posi_key_req_init();
				break;
		}
		return ret_mode;
	}


	//--------- PAUSE ---------

	// application がフォーカスを失ったとき?

	private void OnApplicationFocus(bool focusStatus) {
		// Gaining focus does nothing here. On loss, Photon is paused and ended only when
		// game_system exists.
		if (focusStatus) {
		} else {	// フォーカスを失ったとき?
			if (Renvitor.Wk.game_system != null) {
				photon_pause();
				photon_end(0);
			}
		}
	}


	/// <summary>
	/// Unity calls this with true on suspend and false on resume. Both paths end with forced
	/// collection and asset unloading, pause_draw_cnt at 3 and sys_pause_cnt at 1000, and they
	/// leave flags that Update acts on later.
	/// </summary>
	private void OnApplicationPause(bool pause) {
		pause_draw_fill_cnt = 0;
		next_pause_on = 0;
		if (pause) {
			//終了
			photon_pause();
			photon_end(0);

			// プッシュ通知
			if (Renvitor.Wk.game_system != null) {
				GameObject obj = GameObject.Find("Notification");
				if (obj != null) {
					// Any exception from sending the notification is swallowed, so suspending
					// carries on.
					try {
						obj.GetComponent<CZLocalNotification>().SendMessage();
					}
					catch (Exception) {
					}
				}
				// -1 marks the suspend in progress. After the 100 ms sleep it becomes -2, unless
				// something changed it in the meantime.
				Renvitor.Wk.game_system.map_img_set_flg = -1;
				drender_wait();
				drender_wait();
				drender_wait();
			}
			Thread.Sleep(100);
			if (Renvitor.Wk.game_system != null) {
				if (Renvitor.Wk.game_system.map_img_set_flg == -1) {
					Renvitor.Wk.game_system.map_img_set_flg = -2;
				}
			}
		} else {
			// プッシュ通知
			GameObject obj = GameObject.Find("Notification");
			if (obj != null) {
				obj.GetComponent<CZLocalNotification>().StopMessage();
			}

			// The remaining-time check is skipped on the title, on Photon screens where going back
			// is disabled, and in battle or while leaving battle.
			if ((Renvitor.Wk.game_system != null) && (!Renvitor.Wk.game_system.mdIsTitle()) && !photon_back_disable() && !Renvitor.Wk.game_system.mdIsBattle(true) && !Renvitor.Wk.game_system.mdIsBattleExit()) {
				Renvitor.Wk.game_system.CheckRemainTime();
			}
		}
		// This value is overwritten with 3 below before the method returns.
		pause_draw_cnt = 10;
		render_wait_flg = 0;
		render_wait_flg_pre = 0;
		if (pause) {
			if (Renvitor.Wk.game_system != null) {
				// サスペンド時間を記録

				if (Renvitor.Wk.game_system.gameLibWork.suspendTime == 0) {
					// Only the first suspend is recorded while suspendTime is nonzero. On resume
					// it is cleared only when startGameTime is 0.
					Renvitor.Wk.game_system.gameLibWork.suspendTime = Renvitor.Wk.game_system.currentTimeMillis();
				}

			}
		} else {
			if (Renvitor.Wk.game_system != null) {
				// Turns the -2 left by suspend into 1, so the next Update spends a frame on
				// collection and clear passes.
				if (Renvitor.Wk.game_system.map_img_set_flg < 0) {
					Renvitor.Wk.game_system.map_img_set_flg = 1;		//書きかけ設定
					Renvitor.Wk.game_system.map_img_set_cnt = 0;
				}
				if (Renvitor.Wk.game_system.gameLibWork.startGameTime == 0) {
					Renvitor.Wk.game_system.gameLibWork.suspendTime = 0;
				}
			}
		}

		Thread.Sleep(1);

		GC.Collect();
		GC.WaitForPendingFinalizers();
		GC.Collect();
		Resources.UnloadUnusedAssets();

		Thread.Sleep(2);

		pause_draw_cnt = 3;

		if (pause) {
			sys_pause_flg = 1;
		} else {
			pause_render_flg = 0;
			sys_pause_flg = 0;
		}
		sys_pause_cnt = 1000;
	}

	public static void makeGameObject(int no, string name) {
		try {
			// Mode 0 drops the old prefab and its recorded name. An instance in cobj_data_obj[no]
			// is not destroyed here.
			deleteGameObject(no, 0);	//前のを削除してから
			// If the asset is missing or not a GameObject, the slot stays null. Any exception is
			// swallowed.
			gobj3d_tbl[no] = Resources.Load(name, typeof(GameObject)) as GameObject;
		} catch (Exception) {

		}
	}

	public static void makeGameObject_bundle(string bundle_name, int no, string name) {
		try {
			deleteGameObject(no, 0);	//前のを削除してから
			// Unload(false) keeps the loaded prefab usable while the bundle's file data is
			// released.
			AssetBundle bundle = AssetBundle.CreateFromFile(bundle_name);
			gobj3d_tbl[no] = bundle.Load(name) as GameObject;

			bundle.Unload(false);
		} catch (Exception) {
		}
	}

	/// <summary>
	/// Mode 0 clears prefab slot no, and mode 1 clears texture slot no. Mode -1 sweeps slots 0 to
	/// 157, dropping the prefab and destroying the instance of each slot flagged for deletion.
	/// Other modes do nothing. Each clear raises res_unload_req_flg, which Update turns into
	/// collection or asset unloading.
	/// </summary>
	public static void deleteGameObject(int no, int mode) {
		if (mode != -1) {
			if ((gobj3d_tbl[no] != null) && (mode == 0)) {
				gobj3d_tbl[no] = null;
				res_unload_req_flg = 1;

				Renvitor.Wk.game_system.cobj_data_del_flg[no] = false;
				// "\0" marks the slot as holding no name, so fbx_read_chk will not match it to a
				// real file name.
				keep_read_fbx_name[no] = "\0";
				cobj_ply_motion_name[no] = string.Empty;
			} else if ((Renvitor.Wk.game_system.tex_tbl[no] != null) && (mode == 1)) {
				Renvitor.Wk.game_system.tex_tbl[no] = null;
				res_unload_req_flg = 1;
				Renvitor.Wk.game_system.cobj_tex_del_flg[no] = false;
			}

		} else {
			int i;
			int del_flg = 0;
			for (i = 0; i < 158; i++) {
				if (Renvitor.Wk.game_system.cobj_data_del_flg[i]) {
					if (gobj3d_tbl[i] != null) {
						gobj3d_tbl[i] = null;
						del_flg = 1;
					}
					if (cobj_data_obj[i] != null) {
						DestroyImmediate(cobj_data_obj[i], true);
						cobj_data_obj[i] = null;
						del_flg = 1;
					}
					Renvitor.Wk.game_system.cobj_data_del_flg[i] = false;
					keep_read_fbx_name[i] = "\0";
					cobj_ply_motion_name[i] = string.Empty;
				}
			}
			if (del_flg != 0) {
				res_unload_req_flg = 1;
				emy_tex_png_flg = false;
			}
		}
	}

	/// <summary>
	/// Linear search over slots 0 to 208. It returns the first slot whose recorded name compares
	/// equal to fname, or -1 if none does.
	/// </summary>
	public static int fbx_read_chk(string fname) {
		int i;
		int ret = -1;
		for (i = 0; i < 209; i++) {
			if (String.Compare(keep_read_fbx_name[i], fname) == 0) {
				ret = i;
				break;
			}
		}
		return ret;
	}

	public static void fbx_data_read_bundle(string bundle_name, int obj_idx, string fname) {
		// A prefab already loaded under any slot is reused. For example, if "a" sits in slot 5, a
		// later request for slot 7 instantiates from slot 5 without loading again.
		int keep_idx = fbx_read_chk(fname);
		if (keep_idx == -1) {
			makeGameObject_bundle(bundle_name, obj_idx, fname);
			keep_idx = obj_idx;
			// The name is recorded only on a successful load, so a failed load is retried the next
			// time.
			if (gobj3d_tbl[keep_idx] != null) {
				keep_read_fbx_name[keep_idx] = fname;
			}
		}
		if (gobj3d_tbl[keep_idx] != null) {
			cobj_data_obj[obj_idx] = Instantiate(gobj3d_tbl[keep_idx]) as GameObject;
		}
		// The new instance is unflagged so the per-pass sweep keeps it, and its animation state
		// starts from zero.
		Renvitor.Wk.game_system.cobj_data_del_flg[obj_idx] = false;
		Renvitor.Wk.game_system.cobj_ani_tim[obj_idx] = 0;
		Renvitor.Wk.game_system.cobj_ani_st[obj_idx] = 0;
		Renvitor.Wk.game_system.cobj_ani_stop[obj_idx] = 0;
		Renvitor.Wk.game_system.cobj_ani_loop_flg[obj_idx] = false;
	}

	public static void fbx_data_read(int obj_idx, string fname) {
		int keep_idx = fbx_read_chk(fname);
		if (keep_idx == -1) {
			makeGameObject(obj_idx, fname);
			keep_idx = obj_idx;
			if (gobj3d_tbl[keep_idx] != null) {
				keep_read_fbx_name[keep_idx] = fname;
			}
		}
		if (gobj3d_tbl[keep_idx] != null) {
			cobj_data_obj[obj_idx] = Instantiate(gobj3d_tbl[keep_idx]) as GameObject;
			// For this one asset, three named child layers under "base" are hidden right after
			// instantiation.
			if (fname == "event/s00_k08") {
				(cobj_data_obj[obj_idx].transform.FindChild("base").FindChild("s00_k08:Layer1")).gameObject.SetActive(false);
				(cobj_data_obj[obj_idx].transform.FindChild("base").FindChild("s00_k08:Layer6")).gameObject.SetActive(false);
				(cobj_data_obj[obj_idx].transform.FindChild("base").FindChild("s00_k08:Layer7")).gameObject.SetActive(false);
			}
		}
		Renvitor.Wk.game_system.cobj_data_del_flg[obj_idx] = false;
		Renvitor.Wk.game_system.cobj_ani_tim[obj_idx] = 0;
		Renvitor.Wk.game_system.cobj_ani_st[obj_idx] = 0;
		Renvitor.Wk.game_system.cobj_ani_stop[obj_idx] = 0;
		Renvitor.Wk.game_system.cobj_ani_loop_flg[obj_idx] = false;
	}

	public static void obj_parent_set(int chr_obj_idx, int wep_obj_idx, string pname) {
		if (cobj_data_obj[chr_obj_idx] != null) {
			// GetComponentsInChildren includes the root itself, and only the first transform whose
			// name equals pname is used. The weapon instance must already exist.
			Transform[] chg_transform = cobj_data_obj[chr_obj_idx].GetComponentsInChildren<Transform>();
			int parts_cnt;
			int loop;
			parts_cnt = chg_transform.Length;
			for (loop = 0; loop < parts_cnt; loop++) {
				if (String.Compare(chg_transform[loop].gameObject.name, pname) == 0) {
					cobj_data_obj[wep_obj_idx].transform.parent = chg_transform[loop];
					cobj_data_obj[wep_obj_idx].transform.rotation = new Quaternion(0f, 0f, 0f, 0f);
					cobj_data_obj[wep_obj_idx].transform.localPosition = new Vector3(0f, 0f, 0f);
					cobj_data_obj[wep_obj_idx].transform.localScale = new Vector3(1f, 1f, 1f);
					break;
				}
			}
		}
	}

	public static void obj_parent_set2(int chr_obj_idx, GameObject gobj, string pname, Vector3 pos) {
		if (cobj_data_obj[chr_obj_idx] != null) {
			Transform[] chg_transform = cobj_data_obj[chr_obj_idx].GetComponentsInChildren<Transform>();
			int parts_cnt;
			int loop;
			Quaternion rot;
			Vector3 scl;
			parts_cnt = chg_transform.Length;
			for (loop = 0; loop < parts_cnt; loop++) {
				if (String.Compare(chg_transform[loop].gameObject.name, pname) == 0) {
					// Setting the parent alters localScale to keep the world scale. Capturing the
					// scale first and reassigning it afterwards keeps the object's own local scale
					// values, while its world rotation is restored and its position is set
					// relative to the bone.
					rot = gobj.transform.rotation;
					scl = gobj.transform.localScale;
					gobj.transform.parent = chg_transform[loop];
					gobj.transform.rotation = rot;
					gobj.transform.localPosition = pos;
					gobj.transform.localScale = scl;
					break;
				}
			}
		}
	}

	public static int tex_name_to_no(string name) {
		string[] tek_tex_tbl = new string[]{"boss00_0",	"boss00_1",		"boss00_0_g",	"boss00_1_g"
											,"cha00",	"cha01",	"cha02",	"cha03",	"cha04",	"cha05",	"cha06"
											,"w00_0",	"w01_0",	"w02_0",	"w03_0",	"w04_0",	"w05_0",	"w06_0"
											,"boss08",	"boss09"	,"boss10",	"w07" };
		int[] tek_no_tbl = new int[]{ 140, 141, 140, 141
									,120, 121, 122, 123
									,124, 125, 123
									,146, 147, 148, 149
									,150, 151, 149
									,125, 141, 124
									,207};
		int i, slash_top, max;
		// The name is cut at its first space, so a Unity material name such as "CHA02 (Instance)"
		// becomes "CHA02". A case-insensitive match finds index 6 and returns 122.
		slash_top = name.IndexOf(" ");
		if (slash_top >= 0) {
			name = name.Substring(0, slash_top);
		}
		max = tek_tex_tbl.Length;
		for (i = 0; i < max; i++) {
			if (name.Equals(tek_tex_tbl[i], StringComparison.OrdinalIgnoreCase)) {		//大文字小文字同一視
				return (tek_no_tbl[i]);
			}
		}
		// Unknown names return -1, which set_material treats as no texture.
		return (-1);
	}

	/// <summary>
	/// A nonzero erase destroys each main texture on every child renderer. Otherwise tex_num at 0
	/// or above picks that texture slot, falling back to a name lookup when the slot is empty, and
	/// -2 always looks up the name. Any other negative leaves tex_no as it was, which is 0 for the
	/// first material.
	/// </summary>
	public static void set_material(int cobj_num, int tex_num, int dblend, int flg, int reset_mode, string mat_name, int erase = 0) {
		int ccnt, loop_cnt;
		Renderer[] chg_render;

		int tex_no = 0;

		if (cobj_data_obj[cobj_num] != null) {
			chg_render = cobj_data_obj[cobj_num].GetComponentsInChildren<Renderer>();
			//テクスチャの取り換え
			for (ccnt = 0; ccnt < chg_render.Length; ccnt++) {
				if (erase != 0) {
					int loop;
					for (loop = 0; loop < chg_render[ccnt].materials.Length; loop++) {
						if (chg_render[ccnt].materials[loop].mainTexture != null) {
							Destroy(chg_render[ccnt].materials[loop].mainTexture);
							chg_render[ccnt].materials[loop].mainTexture = null;
						}
					}
				} else {
					Material[] materials = new Material[chg_render[ccnt].materials.Length];
					materials = chg_render[ccnt].materials;

					for (loop_cnt = 0; loop_cnt < chg_render[ccnt].materials.Length; loop_cnt++) {
						if (tex_num != -1) {
							if (tex_num >= 0) {
								tex_no = tex_num;
								if (Renvitor.Wk.game_system.tex_tbl[tex_no] == null) {
									//念のため名前から復帰
									tex_no = tex_name_to_no(chg_render[ccnt].materials[loop_cnt].name);
								}
							} else if (tex_num == -2) {
								tex_no = tex_name_to_no(chg_render[ccnt].materials[loop_cnt].name);
							}
						}
						if (tex_no >= 0) {
							// An empty mat_name applies the texture to every material; otherwise
							// only exact name matches change. Each change gets its own Instantiate
							// copy of the texture.
							if (mat_name.Equals(string.Empty) || mat_name.Equals(chg_render[ccnt].materials[loop_cnt].name)) {
								materials[loop_cnt].mainTexture = null;
								materials[loop_cnt].mainTexture = Instantiate(Renvitor.Wk.game_system.tex_tbl[tex_no]) as Texture2D;
							}
						}
					}
					// Renderer.materials returns a copy of the array, so assigning it back is what
					// applies the changes.
					chg_render[ccnt].materials = materials;
				}
			}
		}
	}

	private void coroutine_make() {
	}

	/// <summary>
	/// Sum of bytes from successful downloads since the last gsys_download_ctrl_init.
	/// </summary>
	public static long gsys_download_bytes_get() {
		return gsys_total_download;
	}

	/// <summary>
	/// Returns 1 while any queued slot is running (state 1).
	/// </summary>
	public static int gsys_now_download_chk() {
		int i;
		for (i = 0; i < 20; i++) {
			if (gsys_download_exec_url[i] != null) {
				if (gsys_download_exec_flg[i] == 1) {
					return (1);
				}
			}
		}
		return (0);
	}

	public static void gsys_download_ctrl_init() {
		int i;
		gsys_total_download = 0;
		gsys_download_bytes = null;
		gsys_now_download_flg = 0;
		for (i = 0; i < 20; i++) {
			gsys_download_exec_flg[i] = 0;
			gsys_download_exec_url[i] = null;
			gsys_download_exec_save[i] = null;
			gsys_download_exec_mode[i] = 0;
			gsys_download_exec_cnt[i] = 0;
		}
	}

	//ダウンロード解除
	public static void gsys_download_clear() {
		int i;
		for (i = 0; i < 20; i++) {
			if (gsys_download_exec_url[i] != null) {
				if (gsys_download_exec_flg[i] == -2) {
					gsys_download_exec_flg[i] = 0;
					gsys_download_exec_url[i] = null;
					gsys_download_exec_save[i] = null;
					gsys_download_exec_mode[i] = 0;
					gsys_download_exec_cnt[i] = 0;
				}
			}
		}
	}
	//ダウンロード確認
	public static int gsys_download_exec_chk(string url) {
		int i;
		for (i = 0; i < 20; i++) {
			if (gsys_download_exec_url[i] != null) {
				if (gsys_download_exec_url[i] == url) {
					if (gsys_download_exec_flg[i] == -1) {
						return (1);
					} else {
						return (gsys_download_exec_flg[i]);
					}
				}
			}
		}
		return (0);
	}

	//ダウンロードリクエスト
	public static int gsys_download_ctrl_req(string url, string save_file, int mode) {
		int i;
		for (i = 0; i < 20; i++) {
			if (gsys_download_exec_url[i] == null) {
				gsys_download_exec_url[i] = url;
				gsys_download_exec_save[i] = save_file;
				gsys_download_exec_mode[i] = mode;
				gsys_download_exec_cnt[i] = 0;
				gsys_download_exec_flg[i] = -1;
				return (1);
			}
		}
		return (0);
	}

	//ダウンロード命令から実行までの捕捉処理
	//ダウンロード側のHTTPは一つしかリクエストできないので注意
	public void gsys_download_ctrl() {
		int i;
		for (i = 0; i < 20; i++) {
			if (gsys_download_exec_url[i] != null) {
				if (gsys_download_exec_flg[i] == -1) {
					if (gsys_now_download_flg == 0) {
						if (photon_err_msg_wait(2) != 2) {
							gsys_download_req(i);
						}
					}
				}
			}
		}
	}
	//ダウンロード実行
	public int gsys_download_req(int idx) {
		// Only a queued slot starts. It is marked running before the coroutine begins.
		if (gsys_download_exec_flg[idx] == -1) {
			gsys_download_exec_flg[idx] = 1;
			gsys_now_download_flg = 1;
			StartCoroutine(gsys_download_http(gsys_download_exec_url[idx], idx));
			return (1);
		} else {
			return (0);
		}
	}

	private IEnumerator gsys_download_http(string url, int idx) {
		WWW www;
		// A reachability of 0 means not reachable, which skips to the retry branch at the end.
		if (Application.internetReachability != 0) {
			int err_flg = 0;
			int brk_flg = 0;
			long old_bytes_len = -1;
			long same_bytes_len_cnt = 0;
			yield return new WaitForSeconds (0.1f);
			www = new WWW(url);
			if (www != null) {
				if (!www.isDone) {
					yield return new WaitForSeconds (0.9f);
				}
			}

			brk_flg = 0;
			// Polls once per frame until the download finishes, fails, the network drops, or 1000
			// frames in a row bring no new bytes.
			while ((brk_flg == 0) && (Application.internetReachability != 0)) {
				if (old_bytes_len != www.bytesDownloaded) {
					old_bytes_len = www.bytesDownloaded;
					same_bytes_len_cnt = 0;
				} else {
					same_bytes_len_cnt++;
				}
				if ((same_bytes_len_cnt >= 1000) || (www.error != null) || (www.isDone)) {
					brk_flg = 1;
				}
				if (brk_flg == 0) {
					yield return null;
				}
			}
			if (www.isDone) {
				gsys_download_bytes = null;
				if (www != null && www.isDone && www.error == null) {
					gsys_total_download += www.bytesDownloaded;
					// The URL extension test comes before the mode test, so a ".DAT" URL is
					// written as a plain file even with mode 2.
					if (url.IndexOf(".DAT") >= 0 || url.IndexOf(".dat") >= 0 || url.IndexOf(".mp4") >= 0 || url.IndexOf(".MP4") >= 0) {
						if (Renvitor.Wk.game_system.fwrite_nonstatic(gsys_download_exec_save[idx], www.bytes, www.bytes.Length) <= 0) {
							photon_err_msg(Msg.MSG.free_area_notenough, 2, 1, 32, 24, 18);
							// Write failures requeue the slot without counting against its retry
							// limit.
							gsys_download_exec_flg[idx] = -1;
						} else {
							gsys_download_exec_flg[idx] = 0;
							gsys_download_exec_url[idx] = null;
						}
					} else if (gsys_download_exec_mode[idx] == 1 || (gsys_download_exec_save[idx].IndexOf(".bytes") >= 0 && gsys_download_exec_save[idx].IndexOf("unity3d.bytes") < 0)) {
						if (Renvitor.Wk.game_system.fwrite_nonstatic_CryptAES(gsys_download_exec_save[idx], www.bytes, www.bytes.Length) <= 0) {
							photon_err_msg(Msg.MSG.free_area_notenough, 2, 1, 32, 24, 18);
							gsys_download_exec_flg[idx] = -1;
						} else {
							gsys_download_exec_flg[idx] = 0;
							gsys_download_exec_url[idx] = null;
						}
					} else if (gsys_download_exec_mode[idx] == 2) {
						if (Renvitor.Wk.game_system.file_unpack_nonstatic(www.bytes, www.bytes.Length, gsys_download_exec_save[idx]) <= 0) {
							photon_err_msg(Msg.MSG.free_area_notenough, 2, 1, 32, 24, 18);
							gsys_download_exec_flg[idx] = -1;
						} else {
							gsys_download_exec_flg[idx] = 0;
							gsys_download_exec_url[idx] = null;
						}
					} else {
						// In the in-memory case the URL stays set with state 0. The slot therefore
						// stays occupied, and gsys_download_exec_chk reports it as finished.
						gsys_download_bytes = new byte[www.bytes.Length];
						if (gsys_download_bytes != null) {
							//コピー実行
							System.Buffer.BlockCopy(www.bytes, 0, gsys_download_bytes, 0, www.bytes.Length);
							gsys_download_exec_flg[idx] = 0;
						} else {
							gsys_download_exec_flg[idx] = -2;
						}
					}

				} else {
					err_flg = 1;
				}
			} else {
				err_flg = 1;
			}

			//エラー表示は※ここ※
			if (err_flg != 0) {
				if (Application.internetReachability == 0) {     //　ネットワークオフ状態
					photon_err_msg(Msg.MSG.download_err, 2, 0, 24, 24, 24);
				} else {
					if (url.IndexOf("unity3d") >= 0 || url.IndexOf(".mp4") >= 0) {
						int ano = gameSystem.get_num_from_fname(url);
						// For example, if get_num_from_fname returns 12, the message ends with
						// "DL-0012".
						string sano = String.Format("DL-{0:0000}", ano);
						photon_err_msg(Msg.MSG.download_err + "\n" + sano, 2, 0, 32, 24, 24);
					} else {
						photon_err_msg(Msg.MSG.download_err, 2, 0, 32, 24, 24);
					}
				}
				// gsys_download_exec_cnt starts at 0, so 30 failures requeue the slot and the 31st
				// gives up with -2.
				if (gsys_download_exec_cnt[idx] < 30) {
					gsys_download_exec_cnt[idx]++;
					gsys_download_exec_flg[idx] = -1;
				} else {
					gsys_download_exec_flg[idx] = -2;
				}
			}
			if (www != null) {
				www.Dispose();
			}
			www = null;
		} else {
			//ネットワーク復帰待ち
			www = null;
			gsys_now_download_flg = 0;
			photon_err_msg(Msg.MSG.download_err, 2, 0, 24, 24, 24);
			// Offline, this runs without yielding and the slot is restarted on the next pass. It
			// gives up after 999 retries.
			if (gsys_download_exec_cnt[idx] < 999) {
				gsys_download_exec_cnt[idx]++;
				gsys_download_exec_flg[idx] = -1;
			} else {
				gsys_download_exec_flg[idx] = -2;
			}
		}
		// Cleared on every path, so the next queued slot can start.
		gsys_now_download_flg = 0;
	}

	/// <summary>
	/// Plain data holder. The constructor sets its strings to empty and its numbers to 0.
	/// </summary>
	public class KAKIN_ITEM {
		public string item_id;
		public string setumei;
		public int price;
		public int nonfree_maseki;
		public int free_maseki;
		public int mode;

		public KAKIN_ITEM() {
			item_id = string.Empty;
			setumei = string.Empty;
			price = 0;
			nonfree_maseki = 0;
			free_maseki = 0;
			mode = 0;
		}
	}
}
