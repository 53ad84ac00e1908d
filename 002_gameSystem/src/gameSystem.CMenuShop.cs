public partial class gameSystem
{
	//	ショップ：魔法石を買う、魔法石でスタミナ回復・ボックス拡張
	partial class CMenuShop : CMenuBase
	{
		private const int DZ_STONE_COST = 1;		// 一回に使う魔法石
		private const int DZ_BOX_ADD = 5;			// 一回で増えるボックス
		private int m_iBuyKind;					// 11:スタミナ 12:魔法少女ボックス 13:魔法ボックス
		private MdTapTbl[] _shopTop_tap = new MdTapTbl[] {
			new MdTapTbl(EZ_MENU_TYPE.MAIN, 544, 230, 22, 10, 873),	// 魔法石を買う
			new MdTapTbl(EZ_MENU_TYPE.MAIN, 736, 230, 23, 11, 874),	// スタミナ回復
			new MdTapTbl(EZ_MENU_TYPE.MAIN, 544, 390, 24, 12, 875),	// 魔法少女ボックス拡張
			new MdTapTbl(EZ_MENU_TYPE.MAIN, 736, 390, 25, 13, 876),	// 魔法ボックス拡張
		};
		private MdTapTbl[] _yesno_tap = new MdTapTbl[] {
			new MdTapTbl(CLayoutSetting.DialogNoX, CLayoutSetting.DialogBtnY, 26, 14, ETapNew.Square, ETapNewState.Negative, Msg.MSG.dialog_cancel, null, 22, 0, -1),
			new MdTapTbl(CLayoutSetting.DialogYesX, CLayoutSetting.DialogBtnY, 27, 15, ETapNew.Square, ETapNewState.Positive, Msg.MSG.dialog_ok, null, 22, 0, -1),
		};
		private MdTapTbl[] _back_tap = new MdTapTbl[] {
			new MdTapTbl(CLayoutSetting.BtnBackX, CLayoutSetting.BtnBackY, 31, 19, string.Empty, 759, 32, -1),
		};

		public override void Init()
		{
			base.Init();
			_scrollList = new CScrollList();
			InitTopTap(_shopTop_tap, 2);
			m_iNoticeId = 0;
			Phase = 1;
		}

		public override void Exit()
		{
			_scrollList.Exit();
			_scrollList = null;
			g.mdHideBtmText(true);
		}

		public override void ShortCut(int aPhase, int aRefCon)
		{
			if (aPhase == PhaseMagicGirlBoxExpand) _buyBegin(12);
			else if (aPhase == PhaseMagicBoxExpand) _buyBegin(13);
		}

		//	魔法石を使う確認を出す（足りない・上限なら知らせる）
		private void _buyBegin(int aKind)
		{
			m_iBuyKind = aKind;
			m_iWinCount = 0;
			if (g._workUser.magicStone < DZ_STONE_COST) { m_iNoticeId = 2; Phase = 20; }
			else if (aKind == 11 && g._workUser.stamina >= CGameSetting.StaminaMax) { m_iNoticeId = 4; Phase = 20; }
			else Phase = 3;
		}

		public override void Run()
		{
			bool bBtmBtnTrg = g.mdWidgetListRun();
			switch (Phase)
			{
			case 1:
				g.mdShowBtmText(Msg.MSG.BTM_SHOP_TOP);
				Result = g.mdTapCtrl(ref _shopTop_tap);
				switch (Result)
				{
				case 10:
					CServerBridge.UserDetailStart();		// 課金アイテム一覧（kakin_item）を取る
					Phase = 17;
					break;
				case 11:
				case 12:
				case 13:
					_buyBegin(Result);
					break;
				default:
					Result = g._getMenuBottomBtnResult();
					if (0 <= Result && Result != g._MW.type) Phase = 14;
					break;
				}
				break;
			case 17:	// 課金アイテム一覧を待って、課金の準備をして魔法石の一覧へ
				if (CServerBridge.UserDetailWait())
				{
					g.kakin_req_tbl_get();
					Binding.kakin_list_set(g.kakin_req_tbl, string.Empty);
					Binding.kakin_init();
					_scrollList.Init(192, 128, 752, 392, 752, 112, m_ShopStoneList.GetList().Count, KEY_DIR_10, _drawStoneList);
					_scrollList.AddButton(new SButton(560, KEY_DIR_20, 134, 70, 751, "購入", KEY_DIR_8, 100, 100, -13172736));
					Phase = 2;
				}
				break;
			case 2:		// 魔法石の一覧：押したら課金（課金の結果を待つ）
				if (g.kakin_req_flg != 0) break;
				if (_scrollList.Run())
				{
					int idx = _scrollList.Result;
					if (0 <= idx && idx < m_ShopStoneList.GetList().Count && g.kakin_req_tbl != null)
					{
						int mode = System.Array.IndexOf(g.kakin_req_tbl, m_ShopStoneList.GetList()[idx].productId);
						if (mode >= 0)
						{
							g.kakin_stone_req(mode + 1, m_ShopStoneList.GetList()[idx].price, m_ShopStoneList.GetList()[idx].amount);
							Phase = 16;
						}
					}
				}
				else if (g.mdTapCtrl(ref _back_tap) == KEY_DIR_7)
				{
					Phase = 1;
				}
				break;
			case 16:	// 課金が終わるのを待つ
				if (g.kakin_req_flg == 0)
				{
					m_iWinCount = 0;
					Phase = (g.kakin_ans_flg != 0 && g.kakin_cancel_flg == 0) ? 5 : 2;
				}
				break;
			case 3:		// 魔法石を使う確認
				switch (g.mdTapCtrl(ref _yesno_tap))
				{
				case 14: Phase = 1; break;
				case 15:
					if (m_iBuyKind == 11) GSYS.recover_power(DZ_STONE_COST);
					else GSYS.maseki_use(DZ_STONE_COST);
					Phase = 4;
					break;
				}
				break;
			case 4:
				if (CServerBridge.ShopUseStoneWait())
				{
					m_iWinCount = 0;
					if (CServerBridge.s_iServRet > 0)
					{
						if (m_iBuyKind == 11) g._workUser.stamina = CGameSetting.StaminaMax;
						else if (m_iBuyKind == 12) g._workUser.magicGirlBox += DZ_BOX_ADD;
						else g._workUser.magicBox += DZ_BOX_ADD;
						CServerBridge.Save(false);
					}
					Phase = (m_iBuyKind == 11) ? 6 : (m_iBuyKind == 12) ? 7 : 8;
				}
				break;
			case 5: case 6: case 7: case 8: case 9: case 10:
			case 20:
				if (g.mdTapCtrl(ref _shopCheckAfter_tap) > 0)
				{
					m_iNoticeId = 0;
					Phase = 1;
				}
				break;
			case 14: Phase = 15; break;
			case 15:
				if (bBtmBtnTrg) g._mdMenuTypeReq(Result, 1, false);
				break;
			}
			base.Run();
		}

		public override void Draw()
		{
			g._backGround.Draw(DrawCnt, true);
			g.mdWidgetListDraw(true);
			g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, "ショップ");
			switch (Phase)
			{
			case 1: g.mdTapDraw(ref _shopTop_tap, true); break;
			case 2:
			case 16:
				_scrollList.Draw();
				g.mdTapDraw(ref _back_tap, Phase == 2);
				break;
			case 3:
				g.mdFadeDraw(127);
				DialogDraw(ref _yesno_tap, true, ref m_iWinCount);
				g.mdStringSize(KEY_DIR_8);
				g.mdStringColor(-13172736);
				g.mdStringDraw(string.Format("魔法石を{0}個使います。よろしいですか？", DZ_STONE_COST), 568, 240, 1);
				break;
			case 5: case 6: case 7: case 8: case 9: case 10:
				g.mdFadeDraw(127);
				_drawCheckAfterWindow(Phase);
				break;
			case 20:
				g.mdFadeDraw(127);
				_drawErrorWindow();
				break;
			}
			g.mFadeCtrl.Draw(false);
			base.Draw();
		}
	}
}
