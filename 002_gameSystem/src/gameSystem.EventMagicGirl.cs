/*
 * Draws the rows of the gacha result scroll list and the gacha bonus dialog, and runs the
 * per-frame state machines for the synthesis result, awakening and tutorial events, plus the
 * tutorial wait checks and an 8-bit gauge lock mask. Each event family follows the same cycle:
 * init sets event_type and phase 0, start loads a script and sets phase 1, ctrl advances the
 * shared eve_pha every frame and returns false once it is back at 0, and paint draws only while
 * line_event_now() is true. A result's mode number picks the icon source: 1 is a character, 2 and
 * 3 are magic, 48 is an item, 18 to 47 are web images, and other modes go through GetRewardInt.
 */
using UnityEngine;
using System;

public partial class gameSystem {
	// ガチャ結果一覧
	void ShowGacyaResultList() {
		m_GacyaResultList.Start();
		int padx;
		RectInt rect   = new RectInt(0, 0, 0, 0);
		RectInt rect_l = new RectInt(0, 0, 0, 0);
		Pos2Int pos_l  = new Pos2Int(0, 0);
		pos_l.x = rect_gacya_list.width  + pos_gacya_list_ofs.x;
		pos_l.y = rect_gacya_list.height + pos_gacya_list_ofs.y;
	
		rect_l.x = rect_gacya_win_base.x + rect_gacya_win_scroll_ofs.x;
		rect_l.y = rect_gacya_win_base.y + rect_gacya_win_scroll_ofs.y;
		rect_l.width  = rect_gacya_win_base.width  + rect_gacya_win_scroll_ofs.width;
		rect_l.height = pos_l.y * 4;
	
		padx = pos_gacya_win_scroll_bar_gap.x;
	
		rect.x      = rect_gacya_list_btn_lock.x + rect_gacya_win_scroll_ofs.x;
		rect.y      = rect_gacya_list_btn_lock.y + rect_gacya_win_scroll_ofs.y;
		rect.width  = rect_gacya_list_btn_lock.width;
		rect.height = rect_gacya_list_btn_lock.height;
	
		// The list is sized by event_gacya_cnt entries and draws each visible row by calling
		// _drawGacyaResultList back with the row index and position.
		_gacyaResultScrollList.Init(
			CLayoutSetting.FriendListX, CLayoutSetting.FriendListY,
			CLayoutSetting.FriendListW, CLayoutSetting.FriendListH,
			CLayoutSetting.FriendListClipX, CLayoutSetting.FriendListClipY,
			event_gacya_cnt, KEY_DIR_10, _drawGacyaResultList, false);

		// The button takes its size from sprite 0x318 and sits at 624, KEY_DIR_20, the same offset
		// where the row drawer puts the lock icon, so a tap on a row's lock icon lands on this
		// button.
		int sel_w = mdGetSpriteW(0x318);
		int sel_h = mdGetSpriteH(0x318);
		_gacyaResultScrollList.AddButton(new SButton(624, KEY_DIR_20, sel_w, sel_h, -1, null, KEY_DIR_20, 0x64,0x64, unchecked((int)0xff370000)));

		_gacyaResultScrollList.SetScrollBar(true, CLayoutSetting.FriendListScrX, CLayoutSetting.FriendListScrY, false);
		_gacyaResultScrollList.SetInputArea(CLayoutSetting.FriendListItemX, CLayoutSetting.FriendListItemY);
	}
	void _drawGacyaResultList(int aIdx, int aX, int aY, bool aIsSelect) {
		GameLib gl = gameLibWork;
		int alpha, col, ds, fs, icn_ptn, size, id, icn_x, icn_y;
		string sz;
		Pos2Int pos = new Pos2Int(0, 0);

		// aIdx indexes the result list directly, so the list must hold at least event_gacya_cnt
		// entries.
		ParamGacyaResult paramGacyaResult = m_GacyaResultList.GetList()[aIdx];

		// event_alpha is a fraction turned into a percent: at 1.0, alpha is 100 and alf equals
		// SYS_KEY_BUTTON_ON. alf is capped at 255 because it becomes the top byte of the text
		// colour.
		alpha = (int)(event_alpha * 100.0f);
		int alf = (alpha * SYS_KEY_BUTTON_ON) / 100;
		if (alf > 255) { alf = 255; }

		// pos is the row origin in list-layout space and only anchors the "new" badge; the icons
		// and text below are placed straight from aX and aY.
		pos.x = aX + (rect_gacya_list.x - rect_gacya_win_scroll_ofs.x);
		pos.y = aY + (rect_gacya_list.y - rect_gacya_win_scroll_ofs.y);

		mdSpriteDraw(0x320, aX, aY, 100, 100, 0);

		id    = paramGacyaResult.id;
		icn_x = pos.x + pos_gacya_list_icon.x;
		icn_y = pos.y + pos_gacya_list_icon.y;

		switch (paramGacyaResult.mode) {
		case 1:
			mdIconFullDraw(SIconCtrl.EType.Chr, id, aX + KEY_DIR_SHARP, aY + KEY_DIR_4, PARAM_MAGICGIRL[id].rare, PARAM_MAGICGIRL[id].attr, 72, -1, alpha);

			// Character rows get a second sprite at aX + 168, the x where the name text column
			// starts.
			icn_ptn = 0xdd;
			icn_x = pos.x + pos_gacya_list_icon_mag.x;
			icn_y = pos.y + pos_gacya_list_icon_mag.y;
			mdSpriteDrawColor(icn_ptn, aX + 168, aY + KEY_DIR_SHARP, -1, alpha, 100, 100);
			break;
		case 2:
		case 3:
			mdIconFullDraw(SIconCtrl.EType.Magic, id, aX + KEY_DIR_SHARP, aY + KEY_DIR_4, PARAM_ACTION[id].rare, PARAM_ACTION[id].attr, 72, -1, alpha);
			break;
		case 48:
			mdIconFullDraw(SIconCtrl.EType.Item, id, aX + KEY_DIR_SHARP, aY + KEY_DIR_4, PARAM_ITEM[id].rare, PARAM_ITEM[id].attr, 72, -1, alpha);
			break;
		default:
			// Modes 18 to 47 map to m_aEvGPt indices 0 to 29 and web image slots 212 to 241. For
			// example, mode 20 gives index 2 and slot 214. Nothing is drawn if the index is
			// outside the array or SetWebImage returns false.
			if (paramGacyaResult.mode >= 18 && paramGacyaResult.mode <= 47) {
				int iConv = paramGacyaResult.mode - 18;
				if (ArrayExtension.IsAccess(m_aEvGPt, iConv) == true){
					if (m_aEvGPt[iConv].SetWebImage(212 + iConv, false) == true){
						m_aEvGPt[iConv].DrawWebImage(aX + KEY_DIR_SHARP, aY + KEY_DIR_4, 72, 72);
					}
				}
			} else {
				// GetRewardInt returns 0 for modes it does not list, and those rows get no icon.
				int iIconId = GetRewardInt(paramGacyaResult.mode);
				if (0 < iIconId) {
					mdIconFullDraw(SIconCtrl.EType.Item, iIconId, aX + KEY_DIR_SHARP, aY + KEY_DIR_4, RareType.N, MagickAttr.Nothing, 72, -1, alpha);
				}
			}
			break;
		}
		// Lock icons are drawn only outside the present mode and only for characters and magic.
		// Sprite 0x318 is used when gacya_item_lock_chk is true, otherwise 0x319.
		if (!gacya_is_present()) {
			if ((paramGacyaResult.mode == 1) || (paramGacyaResult.mode == 2)) {
				icn_ptn = ((gacya_item_lock_chk(paramGacyaResult.mode, paramGacyaResult.idx))? 0x318: 0x319);
				icn_x = pos.x + rect_gacya_list_btn_lock.x;
				icn_y = pos.y + rect_gacya_list_btn_lock.y;
				mdSpriteDrawColor(icn_ptn, aX + 624, aY + KEY_DIR_20, -1, alpha, 100, 100);
			}
		}
		if (paramGacyaResult.new_flg) {
			size = 100;
			icn_ptn = 0x92;
			icn_x   = ptn_getWidth(icn_ptn);
			icn_y   = ptn_getHeight(icn_ptn);
			// The badge scale comes from amplitude_size_get as a percent. The scaled size is
			// halved to centre the badge on pos_gacya_list_icon_new. For example, an 80-pixel-wide
			// badge at size 110 becomes 88 wide and is shifted left by 44.
			size = (int)amplitude_size_get(100.0f, 4.0f, 60.0f);
			icn_x = (icn_x * size) / 100;
			icn_y = (icn_y * size) / 100;
			icn_x = pos.x + pos_gacya_list_icon_new.x - (icn_x / 2);
			icn_y = pos.y + pos_gacya_list_icon_new.y - (icn_y / 2);
			mdSpriteDrawColor(icn_ptn, icn_x, icn_y, -1, alpha, size, size);
		}

		mdStringSize(font_size_gacya_list);

		// The list text colour carries alf in its top byte.
		__setColor(gl, font_col_gacya_list | (((alf) & 0xff) << 24));
		ds  = ds_type_gacya_list;
		icn_x = aX + 168;
		icn_y = aY + KEY_DIR_4;

		sz = paramGacyaResult.name;
		mdStringSize(KEY_DIR_8);
		mdStringColor(-1);
		mdStringDraw(paramGacyaResult.name, icn_x, icn_y, ds);

		// Modes 1 to 3 also show the attribute text 240 pixels to the right of the name.
		if ((paramGacyaResult.mode == 1) || (paramGacyaResult.mode == 2) || (paramGacyaResult.mode == 3)) {
			sz = paramGacyaResult.zoku;
			mdStringSize(KEY_DIR_6);
			mdStringDraw(sz, icn_x + 240, icn_y, ds);
		}

		// The second text line depends on mode. Mode 1 shows the magic name, mode 2 shows the
		// description plus an MP cost line, and every other mode shows the description.
		if (paramGacyaResult.mode == 1) {
			sz = paramGacyaResult.mag_name;
			mdStringColor(unchecked((int)0xff370000));
			mdStringSize(KEY_DIR_8);
			mdStringDraw(sz, icn_x + KEY_DIR_28, icn_y + KEY_DIR_28, ds);
		}
		else if (paramGacyaResult.mode == 2) {
			icn_x = aX + 168;
			icn_y = aY + KEY_DIR_4 + KEY_DIR_20;
			sz = paramGacyaResult.setumei;
			mdStringColor(unchecked((int)0xff370000));
			mdStringSize(KEY_DIR_6);
			mdStringDraw(sz, icn_x, icn_y, ds);
			
			// The MP value is right-aligned in six characters after the cost label.
			sz = string.Format("{0}　{1,6}", Msg.MSG.MAGIC_DETAIL_MP_COST, paramGacyaResult.mp);
			mdStringDraw(sz, aX + 168, icn_y + KEY_DIR_16, ds);
		}
		else {
			sz = paramGacyaResult.setumei;
			mdStringColor(unchecked((int)0xff370000));
			mdStringSize(KEY_DIR_8);
			mdStringDraw(sz, icn_x, icn_y + KEY_DIR_28, ds);
		}
	}


	void DrawBonusDialog(int iIdx)
	{
		// DialogDraw advances m_iBonusWinCount. The bonus content is drawn only on frames where
		// the counter equals DZ_WIN_ANIM_TIME, so nothing appears while the window is still
		// animating.
		CMenuBase.DialogDraw(ref bonus_ok_tap, true, ref m_iBonusWinCount);
		if (m_iBonusWinCount != CMenuBase.DZ_WIN_ANIM_TIME)
		{
			return;
		}
		// iIdx indexes the bonus list, not the main result list.
		ParamGacyaResult paramGacyaResult = m_GacyaResultList.GetBonus()[iIdx];

		int id = paramGacyaResult.id;
		int X = SYS_KEY_BUTTON_OFF;
		int Y = KEY_DIR_4 + 152;

		// This uses the same mode-to-icon mapping as the list rows (0x30 is 48, the item case),
		// but at full size 100 and opacity 100, anchored at X, Y.
		switch(paramGacyaResult.mode)
		{
			case 1:
				mdIconFullDraw(SIconCtrl.EType.Chr, id, X, Y, PARAM_MAGICGIRL[id].rare, PARAM_MAGICGIRL[id].attr, 100, -1, 100);
				break;
			case 2:
			case 3:
				mdIconFullDraw(SIconCtrl.EType.Magic, id, X, Y, PARAM_ACTION[id].rare, PARAM_ACTION[id].attr, 100, -1, 100);
				break;
			case 0x30:
				mdIconFullDraw(SIconCtrl.EType.Item, id, X, Y, PARAM_ITEM[id].rare, PARAM_ITEM[id].attr, 100, -1, 100);
				break;
			default:
				if (paramGacyaResult.mode >= 18 && paramGacyaResult.mode <= 47)
				{
					int iConv = paramGacyaResult.mode - 18;
					if (ArrayExtension.IsAccess(m_aEvGPt, iConv) == true)
					{
						if (m_aEvGPt[iConv].SetWebImage(212 + iConv, false) == true)
						{
							m_aEvGPt[iConv].DrawWebImage(X, Y, 72, 72);
						}
					}
                }
				else
				{
					int iIconId = GetRewardInt(paramGacyaResult.mode);
					if (0 < iIconId)
					{
						mdIconFullDraw(SIconCtrl.EType.Item, iIconId, X, Y, RareType.N, MagickAttr.Nothing, 100, -1, 100);
					}
				}
				break;
		}
		mdStringSize(KEY_DIR_8);
		mdStringColor(unchecked((int)0xff370000));
		mdStringDraw("ガチャ特典として", 568, 320, 1);
		mdStringDraw(paramGacyaResult.name + " を手に入れました！", 568, 352, 1);
	}


	public int GetRewardInt(int iMode)
	{
		int iConv = 0;
		// Maps a reward mode to an item icon id. Modes 11 to 15 all share icon 3, and any mode not
		// listed leaves iConv at 0, which callers treat as no icon.
		switch(iMode)
		{
			case 4:
				iConv = 1;
				break;
			case 5:
				iConv = 2;
				break;
			case 6:
				iConv = 4;
				break;
			case 7:
				iConv = 5;
				break;
			case 8:
				iConv = 8;
				break;
			case 9:
				iConv = 6;
				break;
			case 10:
				iConv = 7;
				break;
			case 11:
			case 12:
			case 13:
			case 14:
			case 15:
				iConv = 3;
				break;
			case 16:
				iConv = 9;
				break;
			case 0x31:
				iConv = 11;
				break;

		}
		return iConv;
	}
    /***************************************************************************
     * eve_mg_gousei_*                                                         *
     ***************************************************************************/
    void event_mg_gousei_start(int idx) {
        // event_type must already be set by event_mg_gousei_init. It picks the "g-N" script and
        // decides whether idx is read as a magic girl or a magic. Only the default branch builds
        // the bust-up image. Setting eve_pha to 1 makes the next ctrl call enter the result phase.
        if (eve_tuto_chk()) { return; }
        event_sel_idx = idx;

        line_event_init(0, false);

        int script_head;
        if (event_type.Equals("MG_KAKUSEI_RESULT")) {
            script_head  = 5;
            event_sel_id = _workUser.MagicGirlId(idx);
        } else if (event_type.Equals("M_GOUSEI")) {
            script_head  = 6;
            event_sel_id = _workUser.MagicId(idx);
        } else if (event_type.Equals("M_SINKA")) {
            script_head  = 7;
            event_sel_id = _workUser.MagicId(idx);
        } else if (event_type.Equals("MG_GOUSEI_NG")) {
            script_head  = 3;
            event_sel_id = _workUser.MagicGirlId(idx);
        } else {
            script_head  = 2;
            event_sel_id = _workUser.MagicGirlId(idx);
            GirlBustUp = new CMagicGirlImage();
            GirlBustUp.MakeBtl(event_sel_id, _workUser.IsMagicGirlImageTrans(idx), KEY_DIR_26, 1218, 252, 164);
        }

        md_script_fileSet("g-" + script_head);
        eve_img_num_set(event_sel_id);
        event_3d_init();
        eve_pha = 1;
    }


    void event_mg_gousei_end() {
        // The event's script, image table and 3D resources are released here.
        line_event_adv_clr();
        line_image_tbl_clr();
        event_3d_free();

        // GirlBustUp is created only in start's default branch, so it can be null.
        if (GirlBustUp != null) {
            GirlBustUp.Release();
            GirlBustUp = null;
        }
    }

    bool event_mg_gousei_result() {
        // Phase 0 is promoted to 1 unless a tutorial is running. The method reports true until the
        // tap handler has moved the event to phase 3.
        if (!eve_tuto_chk()) {
            if (eve_pha == 0) {
                eve_pha = 1;
            }
        }
        bool ret = (eve_pha != 3);
        return ret;
    }

    void event_mg_gousei_init(string type) {
        // Resets the fade alpha to 0 and parks the event at phase 0 until start runs.
        if (eve_tuto_chk()) { return; }
        event_type = type;
        event_alpha = 0.0f;
        time_dest_req(ref event_alpha, 0.0f, 0.0f);

        line_event_init(0, false);
        line_event_adv_clr();
        eve_pha = 0;
    }


    void event_mg_gousei_exit() {
        if (!eve_tuto_chk()) {
            eve_pha = 0;
            event_mg_gousei_end();
        }
        // The parameter windows are destroyed even when a tutorial skipped the rest of the exit.
        event_mg_gousei_result_exit();
    }

    bool event_mg_gousei_ctrl(string type) {
        bool ret = true;
        // While a tutorial runs, the event reports itself active but its phase does not move.
        if (eve_tuto_chk()) { return( ret ); }

        // Phase 1 sets up the result and falls into phase 2 in the same frame. Phase 2 waits for
        // the confirm tap, which moves it to 3. Phase 3 waits for the script to finish, then goes
        // to 4. Phase 4 frees resources and returns to 0. Any other phase returns false.
        switch (eve_pha) {
        case 1:
            event_mg_gousei_result_init();
            eve_pha = 2;
            goto case 2;

        case 2:
            event_mg_gousei_result_ctrl();
            break;

        case 3:
            if (!line_event_now()) {
                eve_pha = 4;
            }
            break;

        case 4:
            event_mg_gousei_end();
            eve_pha = 0;
            break;
        default:
            ret = false;
            break;
        }

        // The alpha fade advances every frame regardless of phase.
        time_dest_calc(ref event_alpha);
        return ret;
    }

    bool event_mg_gousei_paint(string type) {
        if (eve_tuto_chk()) {
            return true;
        }

        bool ret = line_event_now();
        if (ret) {
            line_event_code();

            // The whole 1136x640 screen is cleared before layers are drawn. Then the paint and 3D
            // layers are drawn in a fixed back-to-front order, with a flush before the top layer.
            fillRectRGB(0, 0, 1136, 640, int.MinValue, 0, 1);
            req_flush(2);
            g2d_req_init(1.0f);
            set_draw_ofs(screen_ofx, screen_ofy);

            event_paint_ctrl(0);
            event_3d_ctrl(0);
            event_3d_ctrl(1);
            event_paint_ctrl(1);
            line_event_paint_img();

            req_flush(2);
            g2d_req_init(1.0f);
            set_draw_ofs(screen_ofx, screen_ofy);
            event_paint_ctrl(2);

            switch (eve_pha) {
            case 2:
                mdStringSize(KEY_DIR_12);
                if (eve_view2d_draw_chk(0)) {
                    if (event_type.Equals("MG_KAKUSEI_RESULT")) {
                        mdTapDraw(ref event_kakusei_tap, true, -1, -1, 100, 100);
                    } else {
                        // The confirm button moves for the failure result type. Awakening results
                        // use a separate tap set.
                        if (event_type.Equals("MG_GOUSEI_NG")) {
                            event_kakunin_tap[0].x = 772;
                            event_kakunin_tap[0].y = 240;
                        } else {
                            event_kakunin_tap[0].x = 924;
                            event_kakunin_tap[0].y = KEY_DIR_MAX;
                        }
                        mdTapDraw(ref event_kakunin_tap, true, -1, -1, 100, 100);
                    }
                }
                break;
            }

            // The script's message window always goes in the bottom 180-pixel band.
            line_event_paint(0, 460, 1136, 180);
        }
        return ret;
    }

    void event_mg_gousei_result_init() {
    }

    void event_mg_gousei_result_exit() {
        // Slots are set to null after Destroy, so a later call skips them.
        for (int i=0; i<eve_para_win_gobj.Length; i++) {
            if (eve_para_win_gobj[i] != null) {
                UnityEngine.Object.Destroy(eve_para_win_gobj[i]);
                eve_para_win_gobj[i] = null;
            }
        }
    }


    void event_mg_gousei_result_ctrl() {
        bool err = false;

        if (event_type.Equals("MG_KAKUSEI_RESULT")) {
            // err becomes true when mdTapCtrl reports the first button of the tap set. That moves
            // the event to phase 3, where ctrl waits for the script to finish.
            err = mdTapCtrl(ref event_kakusei_tap) == event_kakusei_tap[0].result;
        } else {
            err = mdTapCtrl(ref event_kakunin_tap) == event_kakunin_tap[0].result;
        }

        if (err) {
            touch_particle_draw_req();
            eve_pha = 3;
            event_result_end();
        }
    }

    /***************************************************************************
     * eve_mg_kakusei_*                                                        *
     ***************************************************************************/
    void event_mg_kakusei_start(int idx) {
        // event_sel_id is not assigned here; it keeps the value set earlier, for example by
        // event_mg_gousei_start.
        event_kakusei_sel_idx = idx;
        event_kakusei_sel_pos = new Pos2Int(0, 0);

        line_event_init(0, true);
        md_script_fileSet("g-4");
        eve_img_num_set(event_sel_id);
        event_3d_init();
        eve_pha = 1;
    }

    void event_mg_kakusei_end() {
        event_kakusei_sel_idx = -1;
        line_event_adv_clr();
        line_image_tbl_clr();
        event_3d_free();
    }

    bool event_mg_kakusei_result() {
        // Jumps straight to phase 3, so the next ctrl call opens the result view.
        eve_pha = 3;
        return true;
    }


    void event_mg_kakusei_init() {
        // An index of -1 marks that no awakening target is selected.
        event_kakusei_sel_idx = -1;
        event_alpha = 0.0f;
        time_dest_req(ref event_alpha, 0.0f, 0.0f);

        line_event_init(0, true);
        line_event_adv_clr();
        eve_pha = 0;
    }


    void event_mg_kakusei_exit() {
        eve_pha = 0;
        event_mg_kakusei_end();
        event_mg_kakusei_result_exit();
    }

    bool event_mg_kakusei_ctrl() {
        bool ret = true;
        // In phase 1, a skip tap jumps the script to the "EVE_SKIP" label and parks the event in
        // phase 2. Phase 2 only moves on when event_mg_kakusei_result sets phase 3. Phase 3 falls
        // into 4. Phase 4 waits for the tap that sets 5. Phase 5 waits until event_alpha reaches
        // exactly 0, then calls event_result_end. Phase 6 cleans up and returns to 0.
        switch (eve_pha) {
        case 1:
            if (mdTapCtrl(ref event_all_skip_tap) == event_all_skip_tap[0].result) {
                touch_particle_draw_req();
                line_event_wait_clr();
                line_eve_label_go("EVE_SKIP");
                eve_pha = 2;
            }
            break;
        case 2:
            break;

        case 3:
            event_mg_kakusei_result_init();
            eve_pha = 4;
            goto case 4;

        case 4:
            event_mg_kakusei_result_ctrl();
            break;

        case 5:
            if (event_alpha == 0.0f) {
                event_result_end();
                eve_pha = 6;
            }
            break;

        case 6:
            event_mg_kakusei_end();
            eve_pha = 0;
            break;
        default:
            ret = false;
            break;
        }

        time_dest_calc(ref event_alpha);
        return ret;
    }

    bool event_mg_kakusei_paint() {
        int ptn, x, y, sx, sy, sa, sz, pw;

        bool ret = line_event_now();
        if (ret) {
            line_event_code();

            event_paint_ctrl(0);
            event_3d_ctrl(0);
            line_event_paint_img();
            event_paint_ctrl(1);
            event_3d_ctrl(1);

            // The skip button shows only during script playback (phase 1). The back button shows
            // during the result phases 4 and 5.
            switch (eve_pha) {
            case 1:
                mdStringSize(KEY_DIR_12);
                mdTapDraw(ref event_all_skip_tap, true, -1, -1, 100, 100);
                break;
            case 4:
            case 5:
                mdStringSize(KEY_DIR_12);
                mdTapDraw(ref event_back_tap, true, -1, -1, 100, 100);
                break;
            }

            line_event_paint(0, 460, 1136, 180);
        }
        return ret;
    }

    void event_mg_kakusei_result_init() {
    }


    void event_mg_kakusei_result_exit() {
        for (int i=0; i<eve_para_win_gobj.Length; i++) {
            if (eve_para_win_gobj[i] != null) {
                UnityEngine.Object.Destroy(eve_para_win_gobj[i]);
                eve_para_win_gobj[i] = null;
            }
        }
    }

    void event_mg_kakusei_result_ctrl() {
        // A tap on the first button moves the event to phase 5, where ctrl waits for the fade-out.
        if (mdTapCtrl(ref event_kakusei_tap) == event_kakusei_tap[0].result) {
            touch_particle_draw_req();
            eve_pha = 5;
        }
    }

    /***************************************************************************
     * eve_tutorial_*                                                          *
     ***************************************************************************/
    void event_tutorial_start(string type, int idx) {
        event_type      = type;
        // eve_tuto_menu stays -1 for battle tutorials and holds the menu number for menu
        // tutorials.
        eve_tuto_menu   = -1;
        next_init_tap_cancel  = 1;

        string head;
        if (type.IndexOf("TUTO_MENU_") >= 0) {
            head = "TUTO_MENU_";
            // The number after the prefix is parsed. Menu tutorials add 100, so "TUTO_MENU_3"
            // loads script "t-103", while "TUTO_5" loads "t-5".
            eve_tuto_num  = int_Parse(type.Substring(head.Length, type.Length - head.Length));
            eve_tuto_menu = eve_tuto_num;
            eve_tuto_num += 100;
            if (type.Equals("TUTO_MENU_3")) {
                CZTaskSphereBoard.SetTutorial(true);
            }
        } else {
            head = "TUTO_";
            eve_tuto_num = int_Parse(type.Substring(head.Length, type.Length - head.Length));
        }
        event_gacya_sel_idx   = idx;

        line_event_init(0, false);
        // The default background music settings are reset only for non-menu tutorials.
        if (type.IndexOf("TUTO_MENU_") < 0) {
            adv_def_bgm_wait = 0;
            adv_def_bgm   = (-1);
        }
        md_script_fileSet("t-" + eve_tuto_num.ToString());
        eve_pha = 1;
        // Every tutorial starts with no gauges recorded in the lock mask.
        eve_gauge_lock_bit_init();
        // idx is handed to the script as a variable under the literal key shown.
        eve_hensu_set("モード", idx);
    }

    void event_tutorial_end() {
        line_event_adv_clr();
        line_image_tbl_clr();
    }


    void event_tutorial_init(string type) {
        event_type    = type;
        eve_tuto_menu = -1;
        event_alpha   = 0.0f;
        time_dest_req(ref event_alpha, 0.0f, 0.0f);

        line_event_init(0, false);
        line_event_adv_clr();
        eve_pha = 0;
    }


    void event_tutorial_exit() {
        // This undoes the SetTutorial(true) that start applies for "TUTO_MENU_3".
        if (event_type.Equals("TUTO_MENU_3")) {
            CZTaskSphereBoard.SetTutorial(false);
        }
        // A pending clear flag is merged into the user's flags, except for "TUTO_MENU_9". A save
        // is requested, except for "TUTO_MENU_9" and "TUTO_MENU_19". The flag is then reset to Nil
        // so a second exit does not apply it again.
        if (tutorialClearFlg != GameClearFlg.Nil) {
            if (!event_type.Equals("TUTO_MENU_9")) {
                _workUser.clearFlg |= tutorialClearFlg;
            }
            if (!event_type.Equals("TUTO_MENU_9") && !event_type.Equals("TUTO_MENU_19")) {
                GSYS.www_save_req();
            }
            tutorialClearFlg = GameClearFlg.Nil;
        }
        eve_pha = 0;
        event_tutorial_end();
    }


    bool event_tutorial_ctrl() {
        bool ret = true;

        // Phase 1 holds while the script runs. Phase 2 tears down and returns to 0. Anything else
        // reports the tutorial inactive.
        switch (eve_pha) {
        case 1:
            break;
        case 2:
            event_tutorial_end();
            eve_pha = 0;
            break;
        default:
            ret = false;
            break;
        }
        time_dest_calc(ref event_alpha);
        return ret;
    }


    bool event_tutorial_paint() {
        bool ret = line_event_now();
        if (ret) {
            line_event_code();

            req_flush(2);
            g2d_req_init(1.0f);
            set_draw_ofs(screen_ofx, screen_ofy);
            event_paint_ctrl(0);
            line_event_paint_img();
            event_paint_ctrl(1);

            switch (eve_pha) {
            case 1:
                break;
            }

            line_event_paint(0, 460, 1136, 180);
        }
        return ret;
    }

    bool event_tutorial_act_chk() {
        // Returns true while the tutorial must keep waiting. Each recognised wait string has its
        // own completion test. On completion the string is cleared (and for most kinds the
        // parameters and tap wait too), so later calls fall through to the command-done check at
        // the end.
        bool ret;
        if (eve_tuto_act_wait_str.Equals("ボタン待ち")) {
            tuto_tap_wait_ctrl();
            ret = tuto_tap_wait;
            if (ret == false) {
                eve_tuto_act_wait_str = "";
            }
        } else if (eve_tuto_act_wait_str.Equals("ターン待ち")) {
            ret = true;
            // The turn wait reads a gauge serial from parameter 0 and a turn number from parameter
            // 1. It also needs eve_tuto_act_wait_timer to have run out before finishing, and then
            // it unlocks the gauges.
            int iSerialNo = int_Parse(eve_tuto_act_wait_para[0]);
            int iTurnNo = int_Parse(eve_tuto_act_wait_para[1]);
            if (IsTurnWaitDone(iSerialNo, iTurnNo) == true && !timer_chk(ref eve_tuto_act_wait_timer)) {
                ret = false;
                eve_tuto_act_wait_str = "";
                eve_gauge_unlock_all();
            }
        } else if (eve_tuto_act_wait_str.Equals("超変身待ち")) {
            ret = true;
            if (CBtlTutorial.WaitTrans(0)) {
                ret = false;
                eve_tuto_act_wait_str = "";
                eve_tuto_act_wait_para = null;
                tuto_tap_wait = false;
                tuto_tap_wait_timer = 0;
            }
        } else if (eve_tuto_act_wait_str.Equals("通信待ち")) {
            ret = true;
            if (GSYS.cgi_get_flg > 0) {
                ret = false;
                eve_tuto_act_wait_str = "";
                eve_tuto_act_wait_para = null;
                tuto_tap_wait = false;
                tuto_tap_wait_timer = 0;
            }
        } else if (eve_tuto_act_wait_str.Equals("成長盤移動待ち")) {
            ret = true;
            GameObject gobj = GameObject.Find("BackGround");
            if (gobj != null) {
                CZTaskSphereBoard obj = gobj.GetComponent<CZTaskSphereBoard>();
                if (obj != null && obj.IsMoveEnd == true) {
                    ret = false;
                    eve_tuto_act_wait_str = "";
                    eve_tuto_act_wait_para = null;
                    tuto_tap_wait = false;
                    tuto_tap_wait_timer = 0;
                }
            }
        } else if (eve_tuto_act_wait_str.Equals("モーション待ち")) {
            ret = true;
            if (L2DCam.IsMotionEnd() == true) {
                ret = false;
                eve_tuto_act_wait_str = "";
                eve_tuto_act_wait_para = null;
                tuto_tap_wait = false;
                tuto_tap_wait_timer = 0;
            }
        } else if (eve_tuto_act_wait_str.Equals("フェード待ち")) {
            ret = true;
            if (L2DCam.IsFadeEnd() == true) {
                ret = false;
                eve_tuto_act_wait_str = "";
                eve_tuto_act_wait_para = null;
                tuto_tap_wait = false;
                tuto_tap_wait_timer = 0;
            }
        } else {
            // With no named wait, the tutorial waits until the menu or battle tutorial reports its
            // current command done.
            if (event_type.IndexOf("TUTO_MENU_") >= 0) {
                ret = !CMenuTutorial.IsCmdDone();
            } else {
                ret = !CBtlTutorial.IsCmdDone();
            }
        }
        return ret;
    }

    void eve_gauge_lock_bit_init() {
        eve_gauge_lock_bit = 0;
        eve_gauge_lock_flg = false;
    }

    int eve_gauge_lock_bit_make(int aSerialNo) {
        int ret = 0x00000000;
        // -1 selects all 8 gauges (0xFF), -2 selects gauges 0 to 3 (0x0F), and any other value
        // selects the single gauge 1 << aSerialNo. For example, serial 3 gives 0x08.
        if (aSerialNo == -1) {
            ret = 0x000000FF;
        }
        else if (aSerialNo == -2) {
            ret = 0x0000000F;
        }
        else if (aSerialNo == -2) {
            ret = 0x000000F0;
        }
        else {
            ret = 1 << aSerialNo;
        }
        return ret;
    }

    void eve_gauge_lock_bit_lock(int aSerialNo) {
        int bit = eve_gauge_lock_bit_make(aSerialNo);
        eve_gauge_lock_bit |= bit;
    }

    void eve_gauge_lock_bit_unlock(int aSerialNo) {
        int bit = eve_gauge_lock_bit_make(aSerialNo);
        eve_gauge_lock_bit &= ~bit;
    }

    void eve_gauge_lock_all() {
        // Only gauges whose bit is clear in eve_gauge_lock_bit are passed to GaugeLock; gauges
        // with a set bit are skipped.
        for (int i=0; i < 8; ++i) {
            int bit = 1 << i;
            if ((eve_gauge_lock_bit & bit) == 0) {
                CBtlTutorial.GaugeLock(i);
            }
        }
    }

    void eve_gauge_unlock_all() {
        // Uses the same selection as eve_gauge_lock_all: gauges with a set bit are left untouched.
        for (int i=0; i < 8; ++i) {
            int bit = 1 << i;
            if ((eve_gauge_lock_bit & bit) == 0) {
                CBtlTutorial.GaugeUnlock(i);
            }
        }
    }
    bool IsTurnWaitDone(int aSerialNo, int aTurnNo) {
        int i;
        bool ret = false;
        int bitCheck = 0;
        // A gauge counts as done if it is outside the requested mask or already set in
        // eve_gauge_lock_bit. Otherwise it counts as done once CBtlTutorial reports its turn wait
        // finished, and it is locked at that moment.
        int bitWork = eve_gauge_lock_bit_make(aSerialNo);
        for (i = 0; i < 8; ++i) {
            if ((bitWork & (1 << i)) != 0 && (eve_gauge_lock_bit & 1 << i) == 0) {
                if (CBtlTutorial.IsTurnWaitDone(i, aTurnNo)) {
                    CBtlTutorial.GaugeLock(i);
                    bitCheck |= 1 << i % 32;
                }
            } else {
                bitCheck |= 1 << i % 32;
            }
        }
        // The result is true only when all 8 bits are marked. For serial 2, gauges other than 2
        // are marked at once, so the result turns true when gauge 2's turn wait completes.
        if (bitCheck == 0xFF) {
            ret = true;
        }
        return ret;
    }
}
