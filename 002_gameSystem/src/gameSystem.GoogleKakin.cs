/*
 * Runs an in-app purchase as a frame-polled state machine held in kakin_req_flg, plus a helper
 * that reuses cached textures for materials. kakin_stone_req or kakin_mode_req arms state 1 with
 * an item name from kakin_req_tbl. google_kakin_req_ctrl then fetches the item list through
 * Binding (state 2) and issues the purchase (state 4). google_kakin_wait_ctrl, called every frame,
 * polls the purchase, sends the receipt through GSYS and moves to 5 on success or 6 on error.
 * States 5 and 6 show a dialog until the select key ends the flow, and kakin_game_chk completes
 * the item and adds its price to the user's paying totals.
 */
using UnityEngine;

public partial class gameSystem {
	/// <summary>
	/// Reuses a texture already loaded under the same name in any of the 600 cached slots; only
	/// when none matches is the texture loaded into tex_idx and that slot recorded. For example, if
	/// tex_name sits in slot 12, the material is built on slot 12 whatever tex_idx is.
	/// </summary>
	private void set_material_sub(int obj_idx,int tex_idx,string tex_name,int dblend,int flg,int reset_mode,string mat_name) {
		int i;
		int same_flg = -1;
		for (i=0;i<600;i++) {
			if (string.Compare(keep_read_tex_name[i],tex_name) == 0) {
				same_flg = i;
				break;
			}
		}
		if (same_flg == -1){
			makeTexture(tex_idx,tex_name,1);
			keep_read_tex_name[tex_idx] = tex_name;
			same_flg = tex_idx;
		}

		GSYS.set_material(obj_idx,same_flg,dblend,flg,reset_mode,mat_name,0);
	}
	private int hard_shadow_chk(int mode) {
		string osname;
		int	non_shadow_flg = 0;	// shadow_flg

		if (mode == 0) {
			osname = SystemInfo.operatingSystem;
			if (osname.Contains("OS 2")) {
				// OS2は重いという噂
				non_shadow_flg = 0;
			}
			osname = SystemInfo.graphicsDeviceName;
			if (osname.Contains("Tegra")) {
				// Nvidia Tegra：基本的に多くのEngineで、影を付けると極端に性能が落ちます
				non_shadow_flg = 0;
			}
			if (osname.Contains("Adreno (TM) 205") || osname.Contains("Adreno (TM) 220")) {
				non_shadow_flg = 0;
			}
			if (osname.Contains("PowerVR")) {	//see SONYMOBILE Xperia J(ST26i),NEC(LT24i)
				non_shadow_flg = 0;
			}
		}else{
		}

		return non_shadow_flg;
	}


	private void google_kakin_ctrl_init() {
		receipt_req_flg   = false;

		return;
	}

	/// <summary>
	/// Returns to idle and sets not_flip_cnt to 2, which not_flip_cnt_ctrl turns into three frames
	/// in which game_exec skips touch handling.
	/// </summary>
	private void google_kakin_ctrl_end () {
		GameLib		gWork = gameLibWork;
		kakin_req_flg = 0;
		Binding.kakin_stat_set(0);
		gWork.not_flip_cnt = 2;

		return;
	}

	/// <summary>
	/// Draws the menu, then the wait dialog (flags 1, 2) or the error dialog (5, 6), with
	/// draw_pos_bai_flg forced to 0 and restored afterwards; the 2D offsets are left at 0.
	/// </summary>
	private void google_kakin_ctrl_disp(int flg) {
		GameLib		gWork = gameLibWork;
		int keep_draw_flg;

		//////////////////////////////////////////
		//*** 通信待ちダイアログ表示処理 ***//
		keep_draw_flg = draw_pos_bai_flg;
		draw_pos_bai_flg	= 0;
		shared_data.sys_2d_ofs_x=0;
		shared_data.sys_2d_ofs_y=0;

		md_menu_paint(gWork);

		/*通信待ち画面*/
		switch (flg) {
			case 1:
			case 2:
				// ロード中ダイアログ描画(ダイアログ経由)
				gameSystem.CMenuBase.DialogDraw(ref m_iWinCnt);

				kakin_wait_disp(gWork, 0);
				break;

			case 5:
			case 6:
				gameSystem.CMenuBase.DialogDraw(ref m_iWinCnt);

				//通信エラー画面
				kakin_err_disp(gWork, -1);
				break;

			default:
				break;
		}
		draw_pos_bai_flg = keep_draw_flg;

		return;
	}

	private void google_kakin_req_ctrl() {
		int ans;

		GameLib		gWork = gameLibWork;

		if (kakin_req_flg == 1) {// データ受信
			google_kakin_ctrl_init();

			m_iWinCnt = 0;

			// If purchasing is unavailable, the flow goes straight to the error state 6.
			if (Binding.kakin_use_chk()) {
				Binding.kakin_list_get();
				kakin_req_wait = 0;
				kakin_req_flg  = 2;
			}else{
				kakin_req_flg  = 6;
			}
			// 通信待ち画面描画
			google_kakin_ctrl_disp(1);
		}else if (kakin_req_flg == 2) {		// データ取得完了
			ans = Binding.kakin_stat_get();
			// 11 means the list is still loading; after more than 10000 polled frames the flow
			// gives up and moves to the error state.
			if (ans == 11) {
				kakin_req_wait++;
				if (kakin_req_wait > 10000) {
					m_iWinCnt = 0;
					kakin_req_flg  = 6;
				}
			}else if (ans == KEY_DIR_0) {
				kakin_req_wait = 0;

				Binding.kakin_module_req(kakin_req_name, kakin_rest_flg);
				kakin_req_flg = 4;
			}else if (ans == KEY_DIR_1) {// 通信失敗
				m_iWinCnt = 0;
				kakin_req_flg  = 6;
			}
			// 通信待ち画面描画
			google_kakin_ctrl_disp(2);
		}else if (kakin_req_flg == 5 || kakin_req_flg == 6) {	// 通信終了
			// 通信中画面描画
			google_kakin_ctrl_disp(kakin_req_flg);

			// タッチ解除待ち
			sys_key_req(10,0,0,1136,640,1,2);

			if ((gWork.joyTrg & _KEY_DIR_SELECT) != 0) {
				google_kakin_ctrl_end();
			}
		}
	}

	private void google_kakin_wait_ctrl() {
		int ans = 0;
		int module_flg = 0;

		if (kakin_req_flg == 4) {						// wait
			ans = Binding.kakin_module_req_wait(kakin_rest_flg);
			if (ans == 8) {	// modul complete
				// Once the module finishes, the first frame sends the receipt with the price for a
				// server check and later frames poll the server. Success becomes 6 and failure 9,
				// while a result of 0 leaves ans at 8, which the switch ignores, so polling
				// continues.
				if (!receipt_req_flg) {
					string receipt_buf = Binding.kakin_receipt_get();				// checking receipt
					GSYS.chk_kakin_ok_string(receipt_buf, kakin_add_price);	// レシート送信要求
					receipt_req_flg = true;
				}else{
					int cgi_end_flg = GSYS.cgi_end_chk();					// pay ok?
					if (cgi_end_flg > 0) {
						ans = 6;
					}else if (cgi_end_flg < 0) {
						ans = 9;
					}

					Binding.kakin_req_flg	= ans;
				}
			}
			module_flg = 1;

		}else if (kakin_req_flg == 0) {
			// When idle, statuses 2, 6 and 7 are ignored below because they need module_flg; 5
			// ends the flow as a cancel, and 9 or 16 still move to the error state.
			ans = Binding.kakin_stat_get();		//check item buying
		}

		if (ans != 0) {
			switch (ans) {
				case 2:			// kakin_req_flg wait
					if (module_flg != 0) {
						kakin_req_wait++;
						if (kakin_req_wait > 10000) {
							m_iWinCnt = 0;
							kakin_req_flg  = 6;
						}
					}
					break;
				
				case 6:
				case 7:
					if (module_flg != 0) {
						kakin_ans_flg = 1;										//  Req done OK
						kakin_req_flg = 5;								// Req done
					}
					break;

				case 5:
					kakin_cancel_flg = 1;
					if(module_flg != 0){
						kakin_req_flg = 5;
					}else{
						google_kakin_ctrl_end();
					}
					break;

				case 9:		// error cgi
				case 16:			// error module
					m_iWinCnt = 0;
					kakin_req_flg  = 6;
					break;
				default:
					break;
			}
		}

		return;
	}

	public void kakin_game_chk() {
		int		i,target_flg;
		GameLib		gWork = gameLibWork;

	do{
		// return to application
		target_flg = 0;

		// restore
		int paychk_sel = -1;
		// Each pass takes the last restored SKU, finds its index in g_skus and, if found, pops it;
		// the loop repeats while a restored item was present.
		if (GoogleIABEventListener.restore_item_cnt > 0) {
			target_flg = 1;
			paychk_sel = -1;
			for (i=0;i<Binding.g_skus.Length && paychk_sel == -1;i++) {
				if (Binding.g_skus[i] == GoogleIABEventListener.restore_item[(GoogleIABEventListener.restore_item_cnt-1)]) {
					//resort to mode!!!
					paychk_sel = i;
				}
			}
			if (paychk_sel != -1) {
				GoogleIABEventListener.restore_item_cnt--;
			}
			target_flg = 1;
		}

		// A cancel takes precedence: the state is cleared without completing an item.
		if(kakin_cancel_flg != 0){
			// kakin_req_flg
			kakin_req_flg = 0;
			kakin_cancel_flg = 0;
			kakin_ans_flg = 0;
		}else if (target_flg != 0 || kakin_ans_flg != 0) {
			if (target_flg != 0 || kakin_ans_flg == 1) {
				int	mode;

				if (paychk_sel != -1) {
					mode = paychk_sel;
				} else {
					mode = kakin_req_mode;
				}

				// Completes the restored SKU's index or, for a normal purchase, the requested
				// mode, then adds kakin_add_price.
				Binding.kakin_item_complete(Binding.g_skus[mode]);
				kakin_stone_add();
			}

			if (target_flg == 0) {
				kakin_req_flg = 0;
				kakin_ans_flg = 0;
			}
		}
	} while(target_flg != 0);

	return;
}


	public void kakin_stone_req(int id,int price,int amount) {
		// id is 1-based: id 3 requests table entry 2.
		kakin_mode_req(id - 1);

		kakin_add_price = price;
		kakin_add_amount = amount;

		return;
	}

	private void kakin_stone_add() {
		Renvitor.Wk.game_system._workUser.payingTotal	+= kakin_add_price;
		Renvitor.Wk.game_system._workUser.payingMonthly	+= kakin_add_price;
	}

	public void kakin_mode_req(int mode) {
		kakin_ans_flg 	= 0;
		kakin_cancel_flg 	= 0;
		kakin_req_flg 	= 1;
		kakin_req_mode 	= mode;
		kakin_req_name	= kakin_req_tbl[mode];
		m_iWinCnt = 0;
	}

	public void kakin_req_tbl_get() {
		int num = GSYS.cgi_kakin_item_cnt;
		if (num > 0) {
			kakin_req_tbl = new string[num];

			for (int i=0; i<num; i++) {
				kakin_req_tbl[i] = GSYS.cgi_kakin_item[i].item_id;
			}
		} else {
			// With no server items, a one-entry empty table keeps index 0 valid.
			kakin_req_tbl = new string[1];
			kakin_req_tbl[0] = string.Empty;
		}
	}

	public bool kakin_ans_chk() {
		bool	ans_flg = false;
		if (kakin_ans_flg == 1) ans_flg = true;

		return ans_flg;
	}
}
