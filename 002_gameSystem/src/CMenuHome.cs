/*
 * Runs the home screen as a per-frame state machine that moves through `Phase` values. On entry it
 * waits for the home fetch. It then shows the notice web view, the login bonus, the battle resume
 * check, the friend list fetch, the memory-record fetch and the tutorial jump before settling in
 * the idle phase 7. From phase 7, taps open the memory record, present box, notice or box-over
 * dialog, or hand off to another menu. The sub-screens come back through phase 14, which
 * re-fetches home data before returning to 7. `m_iFriendWaitStep` and `m_iWorldWaitStep` serve as
 * sub-step counters and are reset to 0 before each jump into a phase that uses them. `Draw` reads
 * the same `Phase` and `_drawMode` to pick what to show.
 */
using UnityEngine;
using System;

using Renvitor;

public partial class gameSystem
{
	// ==================以下、ホーム画面=========================
	
	private partial class CMenuHome : CMenuBase
	{
		public override void Run()
		{
			// The widget list runs every frame before anything else, and its return value is the
			// only gate for phases 0 and 16.
			bool	isTouchTriger	= g.mdWidgetListRun();

			// While the switcher is active, the phase logic and `base.Run` are both skipped for
			// the frame; `Draw` still runs.
			CZL2DSwitcher.Instance.Exec();
			if (CZL2DSwitcher.Instance.IsActive()) {
				return;
			}

			switch (Phase) {
			case 0:
				{
					// The volume is reapplied every frame in phase 0, with the first channel
					// scaled by `DZ_BGM_FIX`.
					Velroren.SndDrv.vol_set(g._workUser.volume[0] * CMenuOther.DZ_BGM_FIX, g._workUser.volume[1], g._workUser.volume[2]);

					GSYS.photon_wait_init();
					if (isTouchTriger) {
						g._staminaMode	= EStaminaMode.Normal;
						// On a server error `_presentCnt` keeps its previous value, but the phase
						// still advances.
						if (CServerBridge.HomeWait ()) {
							if (!CServerBridge.IsError) {
								_presentCnt	= CServerBridge.HomePresentCnt ();
							}
							// The first pass after boot goes to the phase 1 delay; later returns
							// to phase 0 skip it and go straight to the login bonus check or the
							// friend fetch.
							if (!g._MW.isBootDone) {
								g._MW.isBootDone	= true;
								_waitCnt	= 0;
								Phase	= 1;
							}
							else if (CMenuTutorial.IsFinishTutorial () && IsDaySpend ()) {
								// The bonus is fetched only once the tutorial is finished and the
								// day of the month differs from `ms_LastLogInDate.Day`.
								LoginBonusBegin ();
								// This callback picks the next phase: an error display, phase 13
								// when a bonus exists (which ends in phase 6), or phase 6
								// directly.
								Action action = () => {
									if (CServerBridge.IsError) {
										ErrorDisp (Msg.MSG.ERROR_WORLD_LOGINBONUS_FAILURE, null, 3000.0f);
									}
									else if (LoginBonusIsExist ()) {
										m_iWinCount		= 0;
										ms_LastLogInDate = DateTime.Now;
										Phase	= 13;
									}
									else {
										m_iFriendWaitStep		= 0;
										Phase	= 6;
									}
								};
								WaitDisp (EWaitType.Loading, "ログインボーナス情報取得中", LoginBonusWait, action, 1000.0f, false);
							}
							else {
								m_iFriendWaitStep		= 0;
								Phase	= 6;
							}
						}
					}
				}
				break;

			case 1:
				// This is 300 ms converted to frames. For example, if `Def.FPS` were 30, a frame
				// is 33.3 ms and the loop waits 9 frames.
				if (_waitCnt < (int)(300.0f / (1000.0f / Def.FPS))) {
					//	待ち
					_waitCnt++;
				}
				else if (!CMenuTutorial.IsFinishTutorial ()) {
					// An unfinished tutorial skips the notice and the home fetch and goes directly
					// to the resume check.
					BattleResumeBegin ();
					Phase	= 4;
				}
				else if (GSYS.www_cgi_ctrl () == 0 && g.file_update_wait (0) == 0) {
					NoticeBegin ();
					Phase			= 2;
					m_iFriendWaitStep	= 0;
				}
				break;
			
			case 2:
				// Sub-steps: close the notice and start the home fetch, wait for the fetch, then
				// start the login bonus and resume checks.
				switch (m_iFriendWaitStep) {
				case 0:
					//	通知終了待ち
					if (NoticeRun()) {
						NoticeEnd();

						//	ホーム用情報取得
						CServerBridge.HomeStart();
						m_iFriendWaitStep++;
					}
					break;
				case 1:
					//	ホーム情報終了待ち
					if (CServerBridge.HomeWait ()) {
						if (!CServerBridge.IsError) {
							_presentCnt	= CServerBridge.HomePresentCnt ();
						}
						m_iFriendWaitStep++;
					}
					break;
				case 2:
					//  チュートリアル中スキップ
					if (!CMenuTutorial.IsFinishTutorial ()) {
						BattleResumeBegin ();
						m_iFriendWaitStep		= 0;
						Phase	= 4;
						break;
					}

				// ログインボーナスチェック
				LoginBonusBegin();
					
				// 未確認の挑戦データレジュームチェック
				BattleResumeBegin();
					
				// Every outcome resets `m_iFriendWaitStep`. A bonus goes to phase 3, which ends in
				// phase 4 (unlike phase 13); otherwise the flow goes straight to phase 4.
				Action action = () => {
					if (CServerBridge.IsError) {
						ErrorDisp(Msg.MSG.ERROR_WORLD_LOGINBONUS_FAILURE, null, 3000.0f);
					}
					else if (LoginBonusIsExist()) {
						m_iWinCount		= 0;
						ms_LastLogInDate = DateTime.Now;
						Phase	= 3;
					}
					else {
						Phase	= 4;
					}
						
					m_iFriendWaitStep	= 0;
				};
					
				WaitDisp(EWaitType.Loading, "ログインボーナス情報取得中",
					LoginBonusWait, action, 1000.0f, true);
					break;
				}
				break;
			
			case 3:
				//  ログインボーナス終了待ち
				if (LoginBonusRun()) {
					LoginBonusEnd();
					Phase			= 4;
				}
				break;
			
			case 4:
				// 未確認の挑戦データレジュームチェック
				Renvitor.Wk.game_system.SilentGirl = true;
				switch (BattleResumeRun()) {
				case 1:	//  再挑戦
					BattleResumeEnd();
					Renvitor.Wk.game_system.SilentGirl = false;
					m_iFriendWaitStep		= 0;
					Phase	= 6;
					break;
				case 2:	//  失敗
					BattleResumeEnd();
					Renvitor.Wk.game_system.SilentGirl = false;
					// `Result` 7 carries through phases 15 and 16, where it requests menu 7 with 0
					// as the second argument.
					Result	= 7;
					Phase	= 15;
					break;
				default:
					break;
				}
				break;
			
			case 5:
				// 最後のバージョンを聞くので時間待ち
				if (g.IsTimerReady()) {
					m_iFriendWaitStep		= 0;
					Phase	= 6;
				}
				break;
			
			case 13:
				//  ログインボーナス終了待ち
				if (LoginBonusRun()) {
					LoginBonusEnd();
					m_iFriendWaitStep		= 0;
					Phase	= 6;
				}
				break;
			
			case 6:
				{
					bool		bNext		= false;
					bool		bContinue	= false;

					// Steps 0–3 fetch the friend count and the memory-record data. Step 4 sets up
					// the banners and decides between a tutorial (phase 8) and the idle phase 7.
					switch (m_iFriendWaitStep) {
					case 0:
						_drawMode	= 0;
						GSYS.friend_list_get (0);
						m_iFriendWaitStep++;
						break;
					case 1:
						if (CServerBridge.FriendWait ()) {
							FriendApproval		= GSYS.cgi_friend_cnt;
							m_iFriendWaitStep++;
						}
						break;
					case 2:
						// 思い出記録処理
						MemorysRecordBegin ();
						m_iFriendWaitStep++;
						break;
					case 3:
						// 思い出記録処理
						if (MemorysRecordWait ()) {
							MemorysRecordDispGet ();
							m_iFriendWaitStep++;
						}
						break;
					case 4:
						{
							int		i;

							//  バナー初期化
							m_BannerCtrl.Initialize();

							m_BannerCtrl.Start(1);
							m_BannerCtrl.EventBannerReset();

							//	ワールドトップへ
							m_iWorldWaitStep			= 0;
							Phase			= 7;

							if (!CMenuTutorial.IsFinishTutorial ()) {
								// The first entry of `DZ_TUTORIAL_ORDER` whose `Init` returns true
								// is chosen. The error window is created here if missing, because
								// phase 8 calls `IsActive` on it without a null check.
								for (i = 0; i < CMenuTutorial.DZ_TUTORIAL_ORDER.Length; i++) {
									if (CMenuTutorial.Init (CMenuTutorial.DZ_TUTORIAL_ORDER[i])) {
										m_CurTutorial	= CMenuTutorial.DZ_TUTORIAL_ORDER[i];
										Phase			= 8;
										if (GSYS.error_window == null) {
											GSYS.error_window = new CErrorWindow();
										}
										bNext			= true;
										break;
									}
								}
							}
							else {
								// The camera auto motion takes the present count and the friend
								// approval count fetched in the earlier steps.
								g.L2DCam.SetAutoMotion (_presentCnt, FriendApproval);
							}
							bContinue	= true;
						}
						break;
					}

					// `goto case` enters the target phase in this same frame. When a tutorial is
					// found, both flags are true and `bNext` wins, so the flow goes to phase 8.
					if (bNext) {
						m_iFriendWaitStep				= 0;
						goto case 8;
					}
					else if (bContinue) {
						m_iFriendWaitStep				= 0;
						m_iWorldWaitStep				= 0;
						goto case 7;
					}
					break;
				}

			case 8:
				{
					// The tutorial starts only after any error window has closed; the flow then
					// settles in the idle phase.
					if (!GSYS.error_window.IsActive()) {
						CMenuTutorial.JumpStart (m_CurTutorial);
						m_iWorldWaitStep			= 0;
						Phase			= 7;
					}
					break;
				}

			case 7:
				switch (m_iWorldWaitStep) {
				case 0:
					{
						//	ホームから戻る可能性がある場合
						g.GoHomeSub	= null;

						m_BannerCtrl.Exec();
						g.mdHideBtmText(true);
						
						// Taps are handled only while the banner controller is not busy.
						if (m_BannerCtrl != null && !m_BannerCtrl.IsBusy()) {
							switch (g.mdTapCtrl (ref _home_tap)) {
							case 10:	// 思い出記録へ
								g.GoHomeSub = BackFromMemory;
								Velroren.SndDrv.se_req_num(301);
								// If the list cannot be built, an error is shown and the phase
								// stays at 7.
								if (MemorysRecordListMake()) {
									if (CMenuTutorial.Init (GameClearFlg.TUTO_MENU_MEMORYS_RECORD)) {
										CMenuTutorial.Start (0, true);
									}
									
									//	背景切り替え
									g._backGround.ChangeNormal(CBackGround.BG_LIBRARY);
									
									InitTopTap(_home_tap, 3);
									Phase	= 11;
								}
								else {
									//	思い出記録エラー
									ErrorDisp(Msg.MSG.ERROR_WORLD_MEMORYSRECORD_FAILURE, null, 3000);
								}
								break;
								
							case 11:	// プレゼントボックスへ
								Velroren.SndDrv.se_req_num(301);
								PresentBoxBegin();
								Phase			= 10;
								g.GoHomeSub		= BackFromPresent;
								break;
								
							case 12:	// 通知
								Velroren.SndDrv.se_req_num(301);
								NoticeBegin();
								Phase			= 12;
								break;
							
							case 17:	//  魔法少女おあずかりチェック
								// Taps 17 and 18 both open the box-over dialog first when the
								// storage is full.
								if (CMenuWorld.IsBoxOver()) {
									m_iWinCount		= 0;
									Phase			= 9;
								}
								else {
									// The time request is asynchronous; sub-step 1 polls it and
									// writes the result into `CMenuWorld.CurDate`.
									CServerBridge.TimeGet();
									m_iWorldWaitStep++;
								}
								break;

							case 18:	// 1人プレイへ
								if (CMenuWorld.IsBoxOver()) {
									m_iWinCount		= 0;
									Phase			= 9;
								}
								else {
									g._mdMenuTypeReq (1, 1, false);
									g._mdMenuShortCutSet (CMenuWorld.PhaseWorldMulti, 0);
								}
								break;

							default:	// その他のボタンが押されていたら切り替える
								Result	= g._getMenuBottomBtnResult();
								// A negative result, or a button for the menu already showing,
								// does nothing. Otherwise the switch happens through phases 15 and
								// 16.
								if ((0 <= Result) && (Result != g._MW.type)) {
									Phase = 15;
								}
								break;
							}
						}
					}
					break;
				case 1:
					if (CServerBridge.TimeGetWait(out CMenuWorld.CurDate)) {
						if (!CServerBridge.IsError) {
							// 1人プレイへ
							g._mdMenuTypeReq (1, 0, false);
							g._mdMenuShortCutSet (CMenuWorld.PhaseWorldSolo, 1);	//1人たたかう
						}
						else {
							//	エラーウインドウへ
							m_iWorldWaitStep	= 10;
						}
					}
					break;
				case 10:
					// Sub-step 10 waits until the error window is missing or inactive, then
					// returns to normal tap handling.
					if ((GSYS.error_window == null) || !GSYS.error_window.IsActive()) {
						m_iWorldWaitStep	= 0;
					}
					break;
				}
				break;
			
			case 9:
				m_BannerCtrl.Exec();
				g.mdHideBtmText(true);
				
				// `BoxOverRun` keeps the dialog open, with banners hidden, while either box is
				// over. Once neither is, the banners come back and the idle phase resumes.
				if (!m_BannerCtrl.IsBusy()) {
					if (BoxOverRun()) {
						m_BannerCtrl.SetBannerActive(false);
						return;
					}
					else {
						m_BannerCtrl.SetBannerActive(true);
						m_iWorldWaitStep		= 0;
						Phase			= 7;
					}
				}
				break;
			
			case 10:
				//	プレゼントボックス
				if (PresentBoxRun ()) {
					g.mdHideBtmText(true);
					PresentBoxEnd ();
					//	ホーム用情報取得
					CServerBridge.HomeStart();
					Phase			= 14;
				}
				break;

			case 11:
				// 思い出記録処理
				if (MemorysRecordRun()) {
					g.mdHideBtmText(true);
					MemorysRecordEnd();
					//	ホーム用情報取得
					CServerBridge.HomeStart();
					Phase			= 14;
				}
				break;

			case 12:
				//  通知終了待ち
				if (NoticeRun()) {
					g.mdHideBtmText(true);
					NoticeEnd();
					//	ホーム用情報取得
					CServerBridge.HomeStart();
					Phase			= 14;
				}
				break;
			
			//	ホーム用情報取得待ち
			case 14:
				// The event banners are reset after each home re-fetch, whether or not the fetch
				// succeeded.
				if (CServerBridge.HomeWait()) {
					if (!CServerBridge.IsError) {
						_presentCnt	= CServerBridge.HomePresentCnt();
					}
					m_BannerCtrl.EventBannerReset();
					m_iWorldWaitStep		= 0;
					Phase					= 7;
				}
				break;
			
			case 15:
				// Phase 15 lasts one frame. Phase 16 then waits for the touch trigger before
				// requesting the menu stored in `Result`.
				Phase	= 16;
				break;
			
			case 16:
				if (isTouchTriger) {
					int		h	= (Result == 7) ? 0 : 1;
					g._mdMenuTypeReq(Result, h, false);
				}
				break;
			}

			base.Run();
		}
		
		/// <summary>
		/// Does the same work as the end of phase 10, then clears its own `GoHomeSub` hook so it
		/// runs only once.
		/// </summary>
		private void BackFromPresent()
		{
			g.mdHideBtmText(true);
			PresentBoxEnd();
			//	ホーム用情報取得
			CServerBridge.HomeStart();
			Phase			= 14;
			g.GoHomeSub		= null;
		}
		
		private void BackFromMemory()
		{
			g.mdHideBtmText(true);
			MemorysRecordEnd();
			//	ホーム用情報取得
			CServerBridge.HomeStart();
			Phase			= 14;
			g.GoHomeSub		= null;
		}
		
		/// <summary>
		/// Returns true while the magic girl box or the magic box is over, checking the girl box
		/// first, even on frames with no tap. Tap 10 opens the matching list screen and tap 11
		/// opens the matching shop expansion.
		/// </summary>
		private bool BoxOverRun()
		{
			if (g._workUser.IsMagicGirlOver) {
				switch (g.mdTapCtrl (ref _box_over_tap)) {
				case 10:
					g._mdMenuTypeReq (2, 0, false);
					g._mdMenuShortCutSet (CMenuMagicGirl.PhaseMagicGirlList, 0);
					break;
				case 11:
					g._mdMenuTypeReq (5, 0, false);
					g._mdMenuShortCutSet (CMenuShop.PhaseMagicGirlBoxExpand, 0);
					break;
				}
				return true;
			}
			else if (g._workUser.IsMagicOver) {
				switch (g.mdTapCtrl (ref _box_over_tap)) {
				case 10:
					g._mdMenuTypeReq (3, 0, false);
					g._mdMenuShortCutSet (CMenuMagic.PhaseMagicList, 0);
					break;
				case 11:
					g._mdMenuTypeReq (5, 0, false);
					g._mdMenuShortCutSet (CMenuShop.PhaseMagicBoxExpand, 0);
					break;
				}
				return true;
			}
			return false;
		}

		public override void	Draw()
		{
			g._backGround.Draw (DrawCnt, true);

			// Mode 0 shows all three widget lists, mode 1 shows only list 1, and mode 2 shows
			// lists 1 and 2. The login bonus start sets mode 2; its end and friend sub-step 0 set
			// mode 0.
			switch (_drawMode) {
			case 0:
				g.mdWidgetListGet (0).Show ();
				g.mdWidgetListGet (1).Show ();
				g.mdWidgetListGet (2).Show ();
				break;
			case 1:
				g.mdWidgetListGet (0).Hide ();
				g.mdWidgetListGet (1).Show ();
				g.mdWidgetListGet (2).Hide ();
				break;
			case 2:
				g.mdWidgetListGet (0).Hide ();
				g.mdWidgetListGet (1).Show ();
				g.mdWidgetListGet (2).Show ();
				break;
			}
			g.mdWidgetListDraw (true);

			//	最後のフェーズ
			if (menu_old_pha != Phase) {
				// `Save(false)` runs only when `Phase` first differs from a stored value of -1;
				// after that, `menu_old_pha` just follows `Phase`.
				if (menu_old_pha == -1) {
					CServerBridge.Save(false);
				}
				menu_old_pha	= Phase;
			}

			// Phases 0, 1, 5, 8, 15 and 16 draw no overlay here; the background, widgets and fade
			// are still drawn.
			switch (Phase) {
			case 1:
				break;
			
			case 2:			// 通知
			case 12:
				NoticeDraw();
				break;

			case 3:			// ログインボーナス
			case 13:
				BaseDraw();
				LoginBonusDraw();
				break;
			
			case 4:			// 未確認の挑戦データレジュームチェック
				BaseDraw();
				BattleResumeDraw();
				break;
			
			case 5:
				break;

			case 6:
			case 7:
				BaseDraw();
				break;

			case 9:			// おあずかり
				BaseDraw();
				BoxOverDraw();
				break;
			
			case 10:		// プレゼントボックス
				PresentBoxDraw();
				break;

			case 11:		// 思い出記録
				MemorysRecordDraw();
				break;

			case 14:
				BaseDraw();
				break;

			}

			//	画面遷移後の残留スタンプ消しここから
			g.mFadeCtrl.Draw(false);
			//	ここまで

			base.Draw();
		}
		
		public override void ShortCut(int aPhase, int aRefCon)
		{
			// Only phase 9 is accepted, which opens the box-over dialog with its window counter
			// reset; other phases are ignored.
			switch (aPhase) {
			case 9:
				m_iWinCount		= 0;
				Phase			= 9;
				break;

			default:
				break;
			}
		}
	
		private void BaseDraw()
		{
			//	　タップ描画
			g.mdTapDraw (ref _home_tap, Phase == 7);

			//  ランプ表示
			if (rewardDisp != null) {
				int		iReward;
				iReward	= 0;
				
				int		iMemory	= g._workUser.MemoryBookTotal();
				
				// Counts rewards not yet acquired whose point threshold the memory total has
				// reached. For example, with a total of 120 and unacquired rewards at 100 and 150,
				// the badge shows 1.
				foreach (var iter in rewardDisp)	{
					if ((!iter.isAcquired) && (iMemory >= iter.point)) {
						iReward++;
					}
				}
				if (0 < iReward) {
					// The badge follows the tap's animated x position until its move ends, then
					// sits at the fixed x of 999.
					int		x		= Mathf.RoundToInt(_home_tap[0].vTmpPos.x);
					int		y		= 216;
					if (_home_tap[0].isMoveEnd) {
						x			= 999;
					}
					g.mdShowBadge (x, y, iReward);
				}
			}
			//	プレゼントボックス
			if (0 < _presentCnt) {
				int		x		= Mathf.RoundToInt(_home_tap[1].vTmpPos.x);
				int		y		= 274;
				if (_home_tap[1].isMoveEnd) {
					x			= 864;
				}
				g.mdShowBadge (x, y, _presentCnt);
			}
			
			m_BannerCtrl.Draw();
			CZL2DSwitcher.Instance.Draw();
		}

		private void BoxOverDraw()
		{
			string	title	= null;
			string	count	= null;
			int		getCnt	= 0;
			int		curCnt	= 0;
			// The texts and counts are chosen with the same priority as `BoxOverRun`, so the
			// dialog always matches the tap handling.
			if (g._workUser.IsMagicGirlOver) {
				title								= Msg.MSG.BOX_OVER_MAGIC_GIRL;
				count								= Msg.MSG.BOX_OVER_MAGIC_GIRL_COUNT;
				_box_over_tap[0].name[0]			= Msg.MSG.BOX_OVER_BTN_MAGIC_GIRL_00;
				_box_over_tap[1].name[0]			= Msg.MSG.BOX_OVER_BTN_MAGIC_GIRL_01;
				getCnt								= g._workUser.MagicGirlCnt;
				curCnt								= g._workUser.magicGirlBox;
			}
			else if (g._workUser.IsMagicOver) {
				title								= Msg.MSG.BOX_OVER_MAGIC;
				count								= Msg.MSG.BOX_OVER_MAGIC_COUNT;
				_box_over_tap[0].name[0]			= Msg.MSG.BOX_OVER_BTN_MAGIC_00;
				_box_over_tap[1].name[0]			= Msg.MSG.BOX_OVER_BTN_MAGIC_01;
				getCnt								= g._workUser.MagicCnt;
				curCnt								= g._workUser.magicBox;
			}
			if (title != null) {
				const int	x	= 272;
				const int	y	= 144;

				g.mdFadeDraw(127);
				DialogDraw(ref _box_over_tap, true, ref m_iWinCount);
				_box_over_tap[0].SetPtnNo(ETapNew.Square, ETapNewState.Positive);
				_box_over_tap[1].SetPtnNo(ETapNew.Square, ETapNewState.Positive);
				
				g.mdStringSize(32);
				g.mdStringColor(CLayoutSetting.ColBrown);
				g.mdStringDraw(title, x + 296, y + 80, 1);
				g.mdStringSize(24);
				g.mdStringDraw(count, x + 296, y + 150, 1);
				g.mdStringSize(24);
				
				//	現在数と最大数を描画
				g.mdStringColor(CLayoutSetting.ColBrown);
				// Both counts are clamped to 9999. The current count is drawn to the right of the
				// slash, and the extractable count is drawn in red to its left.
				if (9999 < getCnt)	getCnt	= 9999;
				if (9999 < curCnt)	curCnt	= 9999;
				g.mdStringDraw("/", x + 296, y + 186, 1);
				
				g.mdStringDraw("" + curCnt, x + 296 + 20, y + 186, 1);

				//  抽出可能数
				g.mdStringColor(CLayoutSetting.ColRed);
				g.mdStringDraw("" + getCnt, x + 296 - 20, y + 186, 1);
			}
		}

		private void NoticeBegin()
		{
			// The web view opens here and stays open until `NoticeEnd`, which the callers run once
			// `NoticeRun` reports any notice tap with an index of 0 or more.
			CWebView.Open(Msg.MSG.BOOT_NOTICE_URL, 0, 71, 0, 0, CWebView.EZ_WEB_INIT.MODE_NORMAL);
		}

		private void NoticeEnd()
		{
			CWebView.Close();
		}

		private bool NoticeRun()
		{
			if (0 <= g.mdTapCtrl(ref _notice_tap)) {
				return true;
			}
			return false;
		}

		private void NoticeDraw()
		{
			g.mdFadeDraw(127);
			CWebView.Draw();
			g.webViewBarDraw();
			g.mdTapDraw(ref _notice_tap, true);
		}
		
		public int LoginMonthlyCnt
		{
			// Returns 0 when the array is null, so the counts are safe to read before any fetch or
			// after `LoginBonusEnd`.
			get { return null != _loginMonthlyDisp ? _loginMonthlyDisp.Length : 0; }
		}
		public int LoginSpecialCnt
		{
			get { return null != _loginSpecialDisp ? _loginSpecialDisp.Length : 0; }
		}

		private bool IsDaySpend()
		{
			// Only the day of the month is compared. For example, day 5 against day 6 counts as a
			// new day, while day 5 of two different months does not.
			int LastDay = ms_LastLogInDate.Day;
			int Now = DateTime.Now.Day;
			return (Now != LastDay);
		}
		
		private void LoginBonusBegin()
		{
			//  特別な魔法少女を作る
			if (null != m_LoginHermes) {
				//  ヘルメスだそうな
				m_LoginHermes.MakeHermes(MasterDataDefineLabel.UNIT_RARITY_ALL3, 1218);
				
				//  描画カウンタも進める
				m_iHermesCount = 0;
				
			}
			
			CServerBridge.LoginBonusStart();
			
			_drawMode = 2;
		}
		
		private bool LoginBonusWait()
		{
			// Returns true once the server wait completes. At that point it copies the monthly and
			// special bonus records into display arrays, setting each to null when its count is 0.
			if (CServerBridge.LoginBonusWait()) {
				
				//	ボーナスチェック
				if (0 < GSYS.cgi_day_bonus_cnt) {
					_loginMonthlyDisp	= new LoginBonusDisp[GSYS.cgi_day_bonus_cnt];
					for (int i = 0; i < GSYS.cgi_day_bonus_cnt; i++) {
						_loginMonthlyDisp[i]	= new LoginBonusDisp(	GSYS.cgi_day_bonus[i].type,
																		GSYS.cgi_day_bonus[i].unit_id,
																		GSYS.cgi_day_bonus[i].num,
																		GSYS.cgi_day_bonus[i].is_receive,
																		GSYS.cgi_day_bonus[i].days,
																		800.0f
																	);
					}
				}
				else {
					_loginMonthlyDisp	= null;
				}
				
				
				//	ボーナスチェック
				if (0 < GSYS.spc_cgi_day_bonus_cnt) {
					_loginSpecialDisp	= new LoginBonusDisp[GSYS.spc_cgi_day_bonus_cnt];
					for (int i = 0; i < GSYS.spc_cgi_day_bonus_cnt; i++) {
						_loginSpecialDisp[i]	= new LoginBonusDisp(	GSYS.spc_cgi_day_bonus[i].type,
																		GSYS.spc_cgi_day_bonus[i].unit_id,
																		GSYS.spc_cgi_day_bonus[i].num,
																		GSYS.spc_cgi_day_bonus[i].is_receive,
																		GSYS.spc_cgi_day_bonus[i].days,
																		800.0f
																	);
					}
				}
				else {
					_loginSpecialDisp	= null;
				}
				
				// The monthly bonus comes first, starting at step 0; the special bonus alone
				// starts at step 4. Both slide in from x = -640. With neither, the type and step
				// are left unchanged.
				if (LoginMonthlyCnt > 0) {
					//  月替わり
					_loginBonusType		= ELoginBonus.Monthly;
					_loginBonusStep		= 0;
					_loginBonusMove		= new SMoveCtrl(-640);
					
				}
				else if (LoginSpecialCnt > 0) {
					//  特別ログインボーナスチェック
					_loginBonusType		= ELoginBonus.Special;
					_loginBonusStep		= 4;
					_loginBonusMove		= new SMoveCtrl(-640);
				}
				
				return true;
			}
			return false;
		}

		private bool LoginBonusIsExist()
		{
			return (0 < LoginMonthlyCnt || 0 < LoginSpecialCnt);
		}
		
		private void LoginBonusEnd()
		{
			// Restores widget mode 0, drops both display arrays (so both counts read 0), and
			// releases the special unit if there is one.
			_drawMode		= 0;
			
			if (null != _loginSpecialDisp) {
				_loginSpecialDisp = null;
			}
			
			if (null != _loginMonthlyDisp) {
				_loginMonthlyDisp = null;
			}
			
			if (null != m_LoginHermes) {
				m_LoginHermes.Release();
			}
		}
		
		private bool LoginBonusRun()
		{

			// Steps 0–3 show the monthly bonus and steps 4–7 repeat the same pattern for the
			// special one. Each slides in to 0, waits 2000 ms in frames (60 frames if `Def.FPS`
			// were 30), waits for a tap that adds one to `_presentCnt`, then slides out to -640.
			switch (_loginBonusStep) {
			case 0:
				if (_loginBonusMove.Move(0, 800.0f, 2) == 0) {
					_loginBonusGetWait	= (int)(2000.0f / (1000.0f / Def.FPS));
					_loginBonusStep		= 1;
				}
				break;
			
			case 1:
				if( --_loginBonusGetWait <= 0 )
				{
					_loginBonusStep		= 2;
				}
				break;
			
			case 2:
				if (0 <= g.mdTapCtrl(ref _login_bonus_tap)) {
					_loginBonusStep		= 3;
					m_iWinCount		= 0;

					_presentCnt++;
				}
				break;
			
			case 3:
				if (_loginBonusMove.Move(-640, 800.0f, 2) == -640)
				{
					// After the monthly bonus slides out, the special bonus follows if one exists;
					// otherwise the run reports completion.
					if( LoginSpecialCnt > 0 )
					{
						_loginBonusType		= ELoginBonus.Special;
						_loginBonusStep		= 4;
					}
					else
					{
						//	おしまい！
						return true;
					}
				}
				break;
			
			case 4:
				if (_loginBonusMove.Move(0, 800.0f, 2) == 0) {
					_loginBonusGetWait = (int)(2000.0f / (1000.0f / Def.FPS));
					_loginBonusStep		= 5;
				}
				break;

			case 5:
				if (--_loginBonusGetWait <= 0) {
					_loginBonusStep		= 6;
				}
				break;
			
			case 6:
				if (0 <= g.mdTapCtrl(ref _login_bonus_tap)) {
					_loginBonusStep		= 7;

					_presentCnt++;
				}
				break;
			
			case 7:
				if (_loginBonusMove.Move(-640, 800.0f, 2) == -640) {
					//	おしまい！
					return true;
				}
				break;
			}

			return false;
		}
	}	//	-----------------------------	CMenuHome
}	//	-----------------------------	gameSystem
