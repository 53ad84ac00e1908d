/*
 * Runs the gacha selection menu as a per-frame phase machine: Run advances Phase and Draw renders
 * whatever that phase shows. Browsing happens in phase 2. A long tap or the detail button opens
 * the gacha's web page (phases 4 and 5), and the three pull buttons lead to a confirm dialog (6)
 * or a shortfall dialog (7). Confirming plays the CMenuDirect sequence (8), then re-fetches the
 * gacha list (1) and the user's stone counts (9) before returning to phase 0. _getGachaBtnKind
 * fills the shared m_Btn slots for the selected gacha. Run, Draw and the item drawer all read
 * those slots together with _slideListSelNo and _slideListButtonResult.
 */
using System;

public partial class gameSystem
{
	// ----- ガチャメニュー -----
	private partial class CMenuGacya : CMenuBase
	{
		public override void Run()
		{
			// The widget list runs every frame in every phase; only phases 0 and 11 use its
			// result, treating true as the signal to move on.
			bool	f = g.mdWidgetListRun();

			// _slideList is only guaranteed usable after ListBegin, so the per-frame web image
			// handling for the current item is guarded.
			if (_slideList != null) {
				_loadUnloadWebImg(_slideList.ItemNo);
			}
		
			switch (Phase) {
			// Phase 1 polls the list request made by gacha_list_get in phase 8, and a nonzero
			// check result means it finished. Setting m_BtnItemNo to -1 forces phase 2 to rebuild
			// the buttons on its first frame, after phase 9 has refreshed the stone balances they
			// depend on. An empty list leaves the menu with Result 0.
			case 1:
				if (GSYS.gacha_get_chk() != 0) {
					if (GSYS.cgi_gacha_list.Count > 0) {
						ListBegin();
						_getGachaBtnKind(_slideList.ItemNo, m_Btn);
						m_BtnItemNo = -1;

                        m_iStoneDetailStep = 0; // 所持魔法石　最新取得
						Phase = 9;
					}
					else {
						Result = 0;
						Phase  = 10;
					}
				}
				break;
			// Phase 0 keeps the effect going while waiting for the widget list to report true
			// before browsing starts.
			case 0:
				_makeEfe();
			
				if (f) {
					Phase = 2;
				}
				break;
			case 2: {
					// The first-gacha tutorial starts only while that flag is uncleared and its
					// Init succeeds.
					if(!CMenuTutorial.IsClear(GameClearFlg.TUTO_MENU_1ST_GACYA) && CMenuTutorial.Init(GameClearFlg.TUTO_MENU_1ST_GACYA))
					{
						CMenuTutorial.Start(0, true);
					}

					g.mdShowBtmText(Msg.MSG.BTM_GACHA_TOP);
				
					bool slideT = false;
					slideT = _slideList.Run();

					// m_Btn is rebuilt only when the centred item changes, because Draw and phases
					// 6 and 7 read it every frame.
					if(m_BtnItemNo != _slideList.ItemNo)	{
						_getGachaBtnKind(_slideList.ItemNo, m_Btn);
						m_BtnItemNo = _slideList.ItemNo;
					}
				
					if (slideT) {
						// A long tap on a valid item goes straight to the web view in phase 5,
						// skipping phase 4's wait for the button animation.
						if (_slideList.IsLongTap) {
							// 説明ページ
							if (0 <= _slideList.ItemNo && _slideList.ItemNo < _indexList.Count) {
								Velroren.SndDrv.se_req_num(301);
								_slideListSelNo = _slideList.ItemNo;

								GSYS.GACHA gacha = null;

								gacha = GSYS.cgi_gacha_list[_slideListSelNo];
						
								CWebView.Open(gacha.setumei_url);
								Phase = 5;
							}
						}
						else if (_slideList.IsTrg) {
							if (0 <= _slideList.ItemNo && _slideList.ItemNo < _indexList.Count) {
                            // ButtonResult 0 to 2 match the three pull slots of m_Btn, and 3 is
                            // the detail button added last in ListBegin. m_iWinCount is reset so
                            // the dialog's open animation restarts, because Draw writes the dialog
                            // text only once it reaches DZ_WIN_ANIM_TIME.
                            switch (_slideList.ButtonResult) {
                            case 3:
								Velroren.SndDrv.se_req_num(301);
                                // 説明ページ
                                _slideListSelNo = _slideList.ItemNo;
                                Phase = 4;
                                break;
                            case 0:
                            case 1:
                            case 2:
								Velroren.SndDrv.se_req_num(301);
                                // ガチャを引く
                                _slideListSelNo = _slideList.ItemNo;
                                _slideListButtonResult = _slideList.ButtonResult;
                                
								GachaBtn gb = m_Btn[_slideListButtonResult];

                                if (gb.enough)
                                {
                                    m_iWinCount = 0;
                                    Phase = 6;
                                }
                                else
                                {
                                    m_iWinCount = 0;
                                    Phase = 7;
                                }
                                break;
							}
							}
						}
						else {
							if (_slideList.IsTrgArrowLeft || _slideList.IsTrgArrowRight) {
								Velroren.SndDrv.se_req_num(301);
							}
						}
					}
					else {
						// Outside list input, only the back button is checked; KEY_DIR_7 tears the
						// list down and exits through phase 10.
						int tapR = g.mdTapCtrl(ref _back_tap);
						if (tapR == KEY_DIR_7) {
							// 戻る
							g.gameLibWork.not_flip_cnt = 1;
						
							ListEnd();
					
							Result = 0;
							Phase  = 10;
						}
					}
					break;
				}
			// The shop is opened from phase 7 and runs until it returns false. Stone counts are
			// then re-fetched through phase 9 so the buttons reflect any purchase.
			case 3: {
					g.mdHideBtmText(false);
				
					if (!m_Shop.Run()) {
						m_iStoneDetailStep = 0; // 所持魔法石　最新取得
						Phase = 9;
					}
					break;
				}
			// Phase 4 waits until every button animation has finished before opening the selected
			// gacha's explanation page.
			case 4: {
					if (!_slideList.IsButtonAnimeAll()) {
						GSYS.GACHA gacha = null;

						gacha = GSYS.cgi_gacha_list[_slideListSelNo];
						CWebView.Open(gacha.setumei_url);

						Phase = 5;
					}
					break;
				}
			case 5:
				g.mdHideBtmText(true);

				// Any non-negative result from the web back tap closes the view and returns to
				// browsing.
				if (g.mdTapCtrl(ref m_aWebBackTap) >= 0) {
					CWebView.Close();
					Phase = 2;
				}
				break;
			// Step 0 starts the user detail request and step 1 waits for it. On success
			// (s_iServRet > 0), or once no error window is active, the step resets and browsing
			// resumes at phase 0. Step 2 only waits out the error window.
			case 9:
                switch (m_iStoneDetailStep) {
                case 0:
                    // USER_DETAIL
                    CServerBridge.UserDetailStart();
                    m_iStoneDetailStep++;
                    break;
                case 1:
                    if (CServerBridge.UserDetailWait()) {
                        if (CServerBridge.s_iServRet > 0) {
                            m_iStoneDetailStep = 0;
                            Phase              = 0;
                        }
                        else {
                            if (GSYS.error_window == null || !GSYS.error_window.IsActive()) {
                                m_iStoneDetailStep = 0;
                                Phase              = 0;
                            }
                        }
                    }
                    break;
                case 2:
                    if (GSYS.error_window == null || !GSYS.error_window.IsActive()) {
                        m_iStoneDetailStep = 0;
                        Phase              = 0;
                    }
                    break;
                }
				break;
			case 6: {
					g.mdHideBtmText(false);
                    int rR1 = g.mdTapCtrl(ref _ng_1cnt_tap);
                    // Result 10 cancels back to the list, while 11 and 12 both start the pull with
                    // the slot chosen in phase 2.
                    switch (rR1) {
                    case 10:
                        Phase = 2;
                        break;
                    case 11:
                    case 12:
                        // ガチャ演出へ
                        GachaBtn gb        = m_Btn[_slideListButtonResult];
                        // The chosen button is handed to g.m_GacyaPay before the sequence starts.
                        g.m_GacyaPay       = gb;
                        _killEfe();
                        
                        CMenuDirect.Init("GACYA");
                        CMenuTutorial.FirstClear(GameClearFlg.TUTO_MENU_1ST_GACYA);

						int idx = _indexList[_slideListSelNo];

						g.mdHideBtmText(true);
						
						// A single pull (num 1) gives just the list index, and a multi pull adds
						// SYS_KEY_BUTTON_ON. For example, a multi slot on item 3 gives
						// SYS_KEY_BUTTON_ON + 3. Only the low 8 bits of the index are carried.
						int direct_p = ((gb.num == 1) ? 0 : 1) * SYS_KEY_BUTTON_ON + (_slideListSelNo & 0xff);
						CMenuDirect.Start(direct_p, true);

						// While this flag is set, base.Run is skipped at the end of Run.
						m_bGacyaActive = true;

						Phase = 8;
						break;
                    }
					break;
				}
			case 7: {
					// 引けない
					g.mdHideBtmText(false);

                    int rR1;
					// Stone kinds use a different dialog than the other kinds. Draw makes the same
					// choice, so the dialog tapped here is the one on screen.
					GachaBtn gf = m_Btn[_slideListButtonResult];
					if(gf.kind == GachaBtn.Kind.MgcStone || gf.kind == GachaBtn.Kind.ChargeStone)
					{
						rR1 = g.mdTapCtrl(ref _notEnoughStone_tap);
					}
					else
					{
						rR1 = g.mdTapCtrl(ref _notEnough_tap);
					}
					switch (rR1) {
					case 10:
						Phase = 2;
						break;
					case 11:
						// Result 11 sends the player to the shop in phase 3.
						m_Shop.Open();
						
						Phase = 3;
						break;
					}
					break;
				}
			// Once CMenuDirect.Run returns false, the effect and base processing are restored and
			// the tutorial flag is saved if still uncleared. The list is then requested again for
			// phase 1 to poll, passing true while the tutorial is uncleared.
			case 8:
				if (!CMenuDirect.Run()) {
					_makeEfe();

					m_bGacyaActive = false;

					if (!CMenuTutorial.IsClear (GameClearFlg.TUTO_MENU_1ST_GACYA))
					{
						CMenuTutorial.FirstClear(GameClearFlg.TUTO_MENU_1ST_GACYA);
						CServerBridge.Save(false);
					}

					g.mdSoundBgmReq(1);

					Phase = 1;
					GSYS.gacha_list_get(!CMenuTutorial.IsClear(GameClearFlg.TUTO_MENU_1ST_GACYA));
				}
				break;
			// Exit path: the effect is removed, then phase 11 waits for the widget list to report
			// true before requesting the menu chosen by Result.
			case 10:
				_killEfe();

				Phase = 11;
				break;
			case 11:
				if (f) {
					g._mdMenuTypeReq(Result, 0, false);
				}
				break;
			}
		
			if (!m_bGacyaActive) {
				base.Run();
			}
		}

		public override void Draw()
		{
			// In phase 8 the sequence draws alone while CMenuDirect.Draw returns true. Otherwise
			// the background and the phase's own UI are drawn. The fade and base drawing run in
			// every case.
			if (Phase == 8 && CMenuDirect.Draw()) {
			}
			else {
				g._backGround.Draw(DrawCnt, false);
			

				switch (Phase) {
				// Only the plain browsing phases draw the back button as active; in the other
				// phases a dialog, shop or web view sits on top.
				case 2: case 4:
					{
						ListDraw();
					
						_drawWidget(true);
					
						break;
					}
				case 3:
					ListDraw();

					_drawWidget(false);

					// The camera flag is turned off before the shop draws, since _drawGacyaList
					// turns it on while drawing the centred item.
					g.mdCameraChange(false);

					m_Shop.Draw();
				
					break;
				case 5:
					g.mdFadeDraw(127);
					CWebView.Draw();
					g.webViewBarDraw();
					g.mdTapDraw(ref m_aWebBackTap, true, -1, -1, 100, 100);
				
					break;
				
				case 6:
					ListDraw();

					{
						_drawWidget(false);
						g.mdFadeDraw(127);

						GachaBtn gb = m_Btn[_slideListButtonResult];

						// The dialog is drawn 24 pixels higher and 48 pixels taller than the
						// standard layout, growing it evenly above and below. Its contents appear
						// only once the open animation count reaches DZ_WIN_ANIM_TIME.
						DialogDraw(CLayoutSetting.DialogX, CLayoutSetting.DialogY - 24, CLayoutSetting.DialogW, CLayoutSetting.DialogH + 48, ref _ng_1cnt_tap, true, ref m_iWinCount);
						if(m_iWinCount == DZ_WIN_ANIM_TIME)
						{
							int img = -1;
							string cost = string.Empty;
							// The three stone kinds share one sprite. Kinds without a case here,
							// such as EventPoint, fall back to the selected gacha's web icon if
							// one exists.
							switch(gb.kind)
							{
							case GachaBtn.Kind.MgcStone:
							case GachaBtn.Kind.ChargeStone:
							case GachaBtn.Kind.FreeStone:
								img = 346;
								break;
							case GachaBtn.Kind.FreePoint:
								img = 347;
								break;
							case GachaBtn.Kind.GirlTicket:
								img = 348;
								break;
							case GachaBtn.Kind.MgcTicket:
								img = 349;
								break;
							default:
								break;
							}

							int icn_x = 568 - 48;
							int icn_y = 56 + 88;

							if(img != -1)
							{
								g.mdSpriteDraw(img, icn_x, icn_y, 100, 100);
							}
							else if (m_aWebIcn != null && m_aWebIcn[_slideListSelNo] != null)
							{
								m_aWebIcn[_slideListSelNo].DrawWebImage(icn_x, icn_y, 96, 96);
							}

							g.mdStringSize(20);
							g.mdStringColor(-13172736);
							g.mdStringDraw(string.Format(Msg.MSG.GACYA_CHECK_SETUMEI1,gb.name), 568, 264, 1);

							// Non-MgcStone kinds show the held amount and a cost in that item's
							// name. MgcStone shows both balances and spends free stones first:
							// with wallet_free 30 and cost 50, freeC is 30 and chargeC is 20.
							// Without user detail the cost line stays empty.
							if(gb.kind != GachaBtn.Kind.MgcStone)
							{
								g.mdStringDrawColor(string.Format(Msg.MSG.GACYA_CHECK_SETUMEI2,gb.have), 568, 296, 1, -1373387);
								cost = "（消費 " + gb.name + "：" + gb.cost + "）";
							}
							else if(GSYS.cgi_user_detal != null)
							{
								g.mdStringColor(-1373387);
								g.mdStringDraw(Msg.MSG.NAME_STONE_CHARGE, 304, 284, 0);
								g.mdRightNumDraw(GSYS.cgi_user_detal.wallet_charge, 528, 284, 20);

								g.mdStringDraw(Msg.MSG.NAME_STONE_FREE, 584, 284, 0);
								g.mdRightNumDraw(GSYS.cgi_user_detal.wallet_free, 808, 284, 20);

								g.mdStringDraw(Msg.MSG.COMMON_STONE_NOTICE, 568, 392, 1);

								if(GSYS.cgi_user_detal.wallet_free >= gb.cost)
								{
									cost = "（消費 " + Msg.MSG.NAME_STONE_FREE + "：" + gb.cost + "）";
								}
								else
								{
									int freeC = Math.Min(GSYS.cgi_user_detal.wallet_free, gb.cost);
									int chargeC = gb.cost - freeC;
									cost = "（消費 " + Msg.MSG.NAME_STONE_FREE + "：" + freeC + ", " + Msg.MSG.NAME_STONE_CHARGE + "：" + chargeC + "）";
								}
							}

							g.mdStringColor(-13172736);
							g.mdStringDraw(Msg.MSG.GACYA_CHECK_SETUMEI3, 568, 328, 1);
							g.mdStringDraw(cost, 568, 360, 1);
						}
					}
					break;
				case 7: {
					ListDraw();
				
					_drawWidget(false);
					g.mdFadeDraw(127);

					GachaBtn gb = m_Btn[_slideListButtonResult];

					// The same stone-versus-other choice as phase 7 in Run picks which tap set the
					// dialog draws.
					if(gb.kind == GachaBtn.Kind.MgcStone || gb.kind == GachaBtn.Kind.ChargeStone)
					{
						DialogDraw(CLayoutSetting.DialogX, CLayoutSetting.DialogY - 24, CLayoutSetting.DialogW, CLayoutSetting.DialogH + 48, ref _notEnoughStone_tap, true, ref m_iWinCount);
					}
					else
					{
						DialogDraw(CLayoutSetting.DialogX, CLayoutSetting.DialogY - 24, CLayoutSetting.DialogW, CLayoutSetting.DialogH + 48, ref _notEnough_tap, true, ref m_iWinCount);
					}
					if(m_iWinCount == DZ_WIN_ANIM_TIME)
					{
						g.mdStringSize(20);
						g.mdStringColor(-13172736);
						g.mdStringDraw(string.Format(Msg.MSG.GACYA_NOT_ENOUGH_1,gb.name), 568, 224, 1);
						
						// The extra line is drawn only for the two stone kinds.
						if(gb.kind == GachaBtn.Kind.MgcStone || gb.kind == GachaBtn.Kind.ChargeStone)
						{
							g.mdStringDraw(Msg.MSG.GACYA_NOT_ENOUGH_2, 568, 296, 1);
						}

						string own = gb.name + "：" + gb.have;

						g.mdStringDraw(own, 568, 360, 1);
					}
					break;
				}
				}
			}
			
			g.mFadeCtrl.Draw(false);
			
			base.Draw();
		}

		private void _drawWidget(bool aIsBackBtnActive)
		{
			// The header and back button are drawn, followed by four counter windows laid out left
			// to right.
			g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_SELECT_GACYA);

			g.mdTapDraw(ref _back_tap,aIsBackBtnActive,-1,-1,100,100);

			MdWinDrawParts stHW = new MdWinDrawParts(EWinType.WinZ2,EWinWall.Light);	// 背景

			int wx = 0x380;
			// The window row sits lower when _drawMode is 1.
			int wy; if(_drawMode == 1) wy = 0x50; else wy=0x3C;
			int wh = 72+16;

			g.mdStringSize(20);
			g.mdStringColor(-13172736);
			
			// 魔法石
			{
				int ww1 = 190;
				int ww2 = 210;
				int gap = 10;

				// The starting x of 0x380 is replaced here. Each window advances by width plus a
				// 10 pixel gap, so the windows start at 300, 500, 700 and 900, and the last is 210
				// wide. Counts are right-aligned 4 pixels inside each right edge.
				wx = 300;

				g.mdWindowDraw(wx, wy, ww1, wh, ref stHW);
				g.mdRightNumDraw(g._workUser.magicStone, wx + ww1 - 4, wy + 6, 20);
				g.mdSpriteDraw(253, wx + 0, wy + 4 + 8, 100, 100);
				
				wx = wx + gap + ww1;
				
				// 女神ガチャチケット枚数
				g.mdWindowDraw(wx, wy, ww1, wh, ref stHW);
				g.mdRightNumDraw(g._workUser.girlGacyaTicket, wx + ww1 - 4, wy + 6, 20);
				g.mdSpriteDraw(265, wx + 0, wy + 4 + 8, 100, 100);

				wx = wx + gap + ww1;
				
				// 魔法使いガチャチケット枚数
				g.mdWindowDraw(wx, wy, ww1, wh, ref stHW);
				g.mdRightNumDraw(g._workUser.magicGacyaTicket, wx + ww1 - 4, wy + 6, 20);
				g.mdSpriteDraw(266, wx + 0, wy + 4 + 8, 100, 100);
				
				wx = wx + gap + ww1;
				
				// ガチャコインの数
				g.mdWindowDraw(wx, wy, ww2, wh, ref stHW);
				g.mdRightNumDraw(g._workUser.gacyaPoint, wx + ww2 - 4, wy + 6, 20);
				g.mdSpriteDraw(255, wx + 0, wy + 4 + 8, 100, 100);
			}

			// Mode 1 shows only widget 1 and mode 2 hides all three; other modes leave their
			// visibility as it was.
			switch (_drawMode) {
			case 1:
				g.mdWidgetListGet(0).Hide();
				g.mdWidgetListGet(1).Show();
				g.mdWidgetListGet(2).Hide();
				break;
			case 2:
				g.mdWidgetListGet(0).Hide();
				g.mdWidgetListGet(1).Hide();
				g.mdWidgetListGet(2).Hide();
				break;
			}

			g.mdWidgetListDraw(true);
		}

		/// <summary>
		/// The list is built first because the slide list is sized from _indexList.Count.
		/// </summary>
		private void ListBegin()
		{
			_makeGacyaList();

			_slideList.Init(CLayoutSetting.Gacya.ListBaseX, CLayoutSetting.Gacya.ListBaseY, CLayoutSetting.Gacya.ListBaseW, CLayoutSetting.Gacya.ListBaseH, 
				CLayoutSetting.Gacya.ListGap, _indexList.Count, 13, _drawGacyaList);
			_slideList.SetClipArea(192, 0);
			_slideList.SetArrow(8);
            // The order of these buttons matters. The first three are the pull slots matching
            // m_Btn indices and ButtonResult 0 to 2. The detail button is fourth, which makes it
            // ButtonResult 3 and ButtonCount - 1.
            _slideList.AddButton(new SButton(DZ_BTN_L, DZ_BTN_Y, DZ_BTN_W, DZ_BTN_H, 747, string.Empty, 20, 100, 100, -13172736));
            _slideList.AddButton(new SButton(DZ_BTN_C, DZ_BTN_Y, DZ_BTN_W, DZ_BTN_H, 747, string.Empty, 20, 100, 100, -13172736));
            _slideList.AddButton(new SButton(DZ_BTN_R, DZ_BTN_Y, DZ_BTN_W, DZ_BTN_H, 747, string.Empty, 20, 100, 100, -13172736));
            _slideList.AddButton(new SButton(DZ_BTN_DET_X,DZ_BTN_DET_Y,DZ_BTN_DET_W,DZ_BTN_DET_H,754,"ガチャ詳細",18,100,100,-13172736));

			g.gameLibWork.not_flip_cnt = 2;
		}

		/// <summary>
		/// The index, URL and icon lists are emptied and the slide list is shut down, so ListBegin
		/// must run again before browsing.
		/// </summary>
		private void ListEnd()
		{
			_indexList.Clear();
			_urlList.Clear();
			_iconList.Clear();

			_slideList.Exit();

			g.gameLibWork.not_flip_cnt = 2;
		}

		private void ListDraw()
		{
			_slideList.Draw();
			
			// With no entries, a full-width band with a message is drawn over the empty list.
			if(_indexList.Count == 0)
			{
				g.fillRectRGB(0, 280, 1136, 80
					, -8454144, 0, 1);
				
				g.mdStringSize(40);
				g.mdStringColor(-1);
				g.mdStringDraw(Msg.MSG.GACYA_LIST_NULL, 568, 320, 1);
			}
		}

		/// <summary>
		/// Per-item drawing callback for the slide list. It draws the item at cell position (aX,
		/// aY) and, only for the centred item, its remaining time and buttons.
		/// </summary>
		private void _drawGacyaList(int aIdx, int aX, int aY)
		{
			// A ratio of 100 leaves the sizes unchanged, and the banner is centred in the cell:
			// margin = (ListBaseW - imgW) / 2.
			const int BNR_ADJUST_RATIO = 100;
			int offsetX = 0;
			int offsetY = 0;
			bool isBnrEmpty = true;

			// ---- バナー画像 ----
			if (m_aWebImg != null && m_aWebImg[aIdx] != null) {
				// isBnrEmpty is read before the texture is assigned. It stays true if there is no
				// image object at all. Time and buttons are skipped for an item until its banner
				// texture exists.
				isBnrEmpty = m_aWebImg[aIdx].IsTexEmpty();
				if (m_aWebImg[aIdx].IsReady() && isBnrEmpty) {
					// Once a download is ready but has no texture, banner textures go to slot 182
					// + aIdx and icon textures to slot 212 + aIdx.
					m_aWebImg[aIdx].SetWebImage(182+aIdx, false);
				}

				int imgW = CLayoutSetting.Gacya.ListImgW * BNR_ADJUST_RATIO / 100;
				int imgH = CLayoutSetting.Gacya.ListImgH * BNR_ADJUST_RATIO / 100;

				int imgMarginW = (CLayoutSetting.Gacya.ListBaseW - imgW) / 2;
				int imgMarginH = (CLayoutSetting.Gacya.ListBaseH - imgH) / 2;
				m_aWebImg[aIdx].DrawWebImage(aX + imgMarginW, aY + imgMarginH, imgW, imgH);
			}
			// ---- アイコン画像 ----
			if (m_aWebIcn != null && m_aWebIcn[aIdx] != null && m_aWebIcn[aIdx].IsReady() && m_aWebIcn[aIdx].IsTexEmpty())
			{
				m_aWebIcn[aIdx].SetWebImage(212+aIdx, false);
			}
			if (_slideList.ItemNo == aIdx) {
				g.mdCameraChange(true);
			}

			// ---- 残り時間 ----
			if (!isBnrEmpty) {
				GSYS.GACHA gacha = GSYS.cgi_gacha_list[aIdx];
				if (gacha.GetRemainTime() != string.Empty) {
					if (_slideList.ItemNo == aIdx) {
		                MdWinDrawParts stHW2 = new MdWinDrawParts(EWinType.WinJ,int.MinValue);

						int tmW = 832 *BNR_ADJUST_RATIO / 100;
						int tmH = 96 *BNR_ADJUST_RATIO / 100;
						int tmX = 184 *BNR_ADJUST_RATIO / 100;
						int tmY = 28 *BNR_ADJUST_RATIO / 100;

	                    tmW += offsetX; tmH += offsetY;
	                    
	                    // tmW and tmH serve as the x and y offsets, and tmX and tmY as the width
	                    // and height, of the time window; the text is centred in it.
	                    g.mdWindowDraw(aX +tmW, aY +tmH,tmX,tmY, ref stHW2, -16777216, 100);
						g.mdStringSize(24);
						g.mdStringColor(-1);

						g.mdStringDraw(gacha.GetRemainTime(), aX + tmW + tmX / 2, aY + tmH + tmY / 2,1);
					}
				}
			
				if (_slideList.ItemNo == aIdx)
				{
					for(int i = 0;i < m_Btn.GetCount();++i)
					{
						// Slots whose kind is Nil are hidden, and the others take the button image
						// from the kind's BtnPtn entry. The detail button, the last one, is always
						// shown for the centred item.
						_slideList.HideButton(i, m_Btn[i].kind == GachaBtn.Kind.Nil, aIdx);
						if(m_Btn[i].kind != GachaBtn.Kind.Nil)
						{
							int[] ptn = CLayoutSetting.Gacya.BtnPtn[(int)m_Btn[i].kind];
							_slideList.EnableButton(i, true, ptn[0], ptn[0], aIdx);
						}
					}
					
					_slideList.HideButton(_slideList.ButtonCount - 1, false, aIdx);
					_slideList.DrawButton(aX, aY);
					
					for(int i3 = 0;i3 < m_Btn.GetCount();++i3)
					{
						if(m_Btn[i3].kind != GachaBtn.Kind.Nil)
						{
							int[] ptn = CLayoutSetting.Gacya.BtnPtn[(int)m_Btn[i3].kind];
							int sx = aX+DZ_BTN_X[i3];
							int sy = aY+DZ_BTN_Y;

							// BtnPtn supplies the count offset in entries 2 and 3 and the cost
							// sprite in entry 1. The cost sits right-aligned 150 pixels past the
							// sprite, offset from the slot by KEY_DIR_24.
							g.mdNumDrawPtn((int)m_Btn[i3].num, sx + ptn[2], sy + ptn[3], 2, 1111, 1f, 0.5f);
							
							int ix = sx + KEY_DIR_24;
							int iy = sy + 85;
							
							g.mdSpriteDraw(ptn[1], ix, iy, 100, 100);
							
							g.mdStringColor(-1);
							g.mdRightNumDraw(m_Btn[i3].cost, ix + 150, iy + 4, 16);
						}
					}
				}
				else
				{
					// Items that are not centred hide every button so only the selected banner is
					// interactive.
					for(int i = 0;i < _slideList.ButtonCount;++i)
					{
						_slideList.HideButton(i, true, aIdx);
					}
				}
			}
		}

		/// <summary>
		/// Fills the three slots for gacha aItemNo. It leaves aBtn untouched when there are fewer
		/// than three slots or the index is out of range. All slots are first reset to Nil with the
		/// gacha's event_id, so Nil slots are hidden when drawn.
		/// </summary>
		private void _getGachaBtnKind(int aItemNo, GachaBtn[] aBtn)
		{
			if (aBtn.GetCount() < 3)	{ return; }
			if (!(0 <= aItemNo && aItemNo < GSYS.cgi_gacha_list.Count))	{ return; }
			
			GSYS.GACHA gacha = GSYS.cgi_gacha_list[aItemNo];

			// クリア
			aBtn[0].kind = aBtn[1].kind = aBtn[2].kind = GachaBtn.Kind.Nil;
			aBtn[0].num = aBtn[1].num = aBtn[2].num = 0;
			aBtn[0].cost = aBtn[1].cost = aBtn[2].cost = 0;
			aBtn[0].have = aBtn[1].have = aBtn[2].have = 0;
			aBtn[0].enough = aBtn[1].enough = aBtn[2].enough = false;
			aBtn[0].name = aBtn[1].name = aBtn[2].name = string.Empty;
			aBtn[0].event_id = aBtn[1].event_id = aBtn[2].event_id = gacha.event_id;

			GachaBtn.Kind singleKind = GachaBtn.Kind.Nil;			// 単発ボタンの種類
			GachaBtn.Kind multiKind = GachaBtn.Kind.Nil;			// 連発ボタンの種類
			int singleNum = 1;										// 単発は常に 1
			int multiNum = gacha.set_num;							// 連発回数
			int singleCost = gacha.pay_wallet;						// 単発費用数
			int multiCost = gacha.set_pay_wallet;					// 連発費用数
			int singleHave = 0;
			int multiHave = 0;
			bool singleEnough = false;
			bool multiEnough = false;
			string singleName = string.Empty;
			string multiName = string.Empty;
			
			// 単発で使用する「財布」を初期化(チケットで置き換わることがあるため)
			switch (gacha.wallet_type)
			{
            case 0:
				multiKind = singleKind = GachaBtn.Kind.MgcStone;
                break;
            case 1:
				multiKind = singleKind = GachaBtn.Kind.FreePoint;
                break;
            case 2:
				multiKind = singleKind = GachaBtn.Kind.ChargeStone;
                break;
            case 3:
				multiKind = singleKind = GachaBtn.Kind.FreeStone;
                break;
            case 4:
				multiKind = singleKind = GachaBtn.Kind.EventPoint;
                break;
            default:
                break;
			}

			// チケット置き換えの場合
			if (gacha.is_ticket == 1)
			{
				if (g._workUser.girlGacyaTicket > 0)
				{
					singleKind = GachaBtn.Kind.GirlTicket;
					singleCost = 1;
				}
			}
			else if (gacha.is_ticket == 2)
			{
				if (g._workUser.magicGacyaTicket > 0)
				{
					singleKind = GachaBtn.Kind.MgcTicket;
					singleCost = 1;
				}
			}
			
			// ガチャ引けるかどうか、をセット
			singleHave = _haveItemNum(aItemNo, singleKind);
			multiHave = _haveItemNum(aItemNo, multiKind);
			singleEnough = singleHave >= singleCost;
			multiEnough = multiHave >= multiCost;
			
			// 表示名をセット
			singleName = _getWalletName(aItemNo, singleKind);
			multiName = _getWalletName(aItemNo, multiKind);

			// is_set 0 puts a single pull in the centre slot, 1 puts single on the left (0) and
			// multi on the right (2), and 2 puts multi in the centre. For example, wallet_type 0,
			// is_ticket 1 with two tickets, and is_set 1 gives slot 0 GirlTicket costing 1, which
			// is enough, and slot 2 MgcStone costing set_pay_wallet. Any other is_set leaves every
			// slot Nil.
			switch (gacha.is_set)
			{
			case 0:	// 単発のみ
				aBtn[1].kind = singleKind;
				aBtn[1].num = singleNum;
				aBtn[1].cost = singleCost;
				aBtn[1].have = singleHave;
				aBtn[1].enough = singleEnough;
				aBtn[1].name = singleName;
				break;
			case 1:	// 単発・連発
				aBtn[0].kind = singleKind;
				aBtn[2].kind = multiKind;
				aBtn[0].num = singleNum;
				aBtn[2].num = multiNum;
				aBtn[0].cost = singleCost;
				aBtn[2].cost = multiCost;
				aBtn[0].have = singleHave;
				aBtn[2].have = multiHave;
				aBtn[0].enough = singleEnough;
				aBtn[2].enough = multiEnough;
				aBtn[0].name = singleName;
				aBtn[2].name = multiName;
				break;
			case 2:	// 連発のみ
				aBtn[1].kind = multiKind;
				aBtn[1].num = multiNum;
				aBtn[1].cost = multiCost;
				aBtn[1].have = multiHave;
				aBtn[1].enough = multiEnough;
				aBtn[1].name = multiName;
				break;
			}
		}

		/// <summary>
		/// 指定したアイテムの持ち数を取得する
		/// </summary>
		private int _haveItemNum(int aItemNo, GachaBtn.Kind aKind)
		{
			int num = 0;
			// The gacha is read before the kind is checked, so aItemNo must be a valid list index
			// for every kind.
			GSYS.GACHA gacha = GSYS.cgi_gacha_list[aItemNo];
			
			switch (aKind)
			{
			case GachaBtn.Kind.MgcStone:
				num = g._workUser.magicStone;
				break;
			case GachaBtn.Kind.ChargeStone:
				// Charged and free stone counts come from the user detail and read as 0 until it
				// is loaded.
				if (GSYS.cgi_user_detal != null) {
					num = GSYS.cgi_user_detal.wallet_charge;
				}
				break;
			case GachaBtn.Kind.FreeStone:
				if (GSYS.cgi_user_detal != null) {
					num = GSYS.cgi_user_detal.wallet_free;
				}
				break;
			case GachaBtn.Kind.FreePoint:
				num = g._workUser.gacyaPoint;
				break;
			case GachaBtn.Kind.GirlTicket:
				num = g._workUser.girlGacyaTicket;
				break;
			case GachaBtn.Kind.MgcTicket:
				num = g._workUser.magicGacyaTicket;
				break;
			case GachaBtn.Kind.EventPoint:
				// The event_id is 1-based: event_id 1 reads entry 0, and 0 or anything past
				// EvGacyaPointMax yields 0.
				int idx = gacha.event_id - 1;
				if(0 <= idx && idx < CGameSetting.EvGacyaPointMax)
				{
					num = g._workUser.evGacyaPtArray.SafeGet(idx);
				}
				break;
			}

			return num;
		}

		/// <summary>
		/// 指定したアイテムの持ち数が指定値以上かどうか
		/// </summary>
		private bool _isCostEnough(int aItemNo, GachaBtn.Kind aKind, int aCost)
		{
			return _haveItemNum(aItemNo, aKind) >= aCost;
		}
	}
}
