/*
 * Entry point of the magic girl menu, driven by Phase. Init opens the top screen (phase 1). There
 * Run turns a top button into a Begin call for a sub-menu, and each later frame runs that sub-menu
 * until its Run returns true, then calls its End. A bottom menu button sets phase 8, which becomes
 * 9 on the next frame, and the change is requested when the widget list reports a trigger. Draw
 * shows or hides widgets by _drawMode, draws the current sub-menu, then draws the girl detail, the
 * top buttons, the menu effect, and the fade on top.
 */
using UnityEngine;

public partial class gameSystem
{
	//	魔法少女メニューの入口（一覧・覚醒・成長盤・装備・固有魔法強化・パーティ編成を選ぶ）
	partial class CMenuMagicGirl : CMenuBase
	{
		/// <summary>
		/// Results 10 to 15 are matched in Run.
		/// </summary>
		private MdTapTbl[] _top_tap = new MdTapTbl[] {
			new MdTapTbl(EZ_MENU_TYPE.MAIN, 544, 230, 22, 10, 863),	// 一覧
			new MdTapTbl(EZ_MENU_TYPE.MAIN, 736, 230, 23, 11, 864),	// 覚醒
			new MdTapTbl(EZ_MENU_TYPE.MAIN, 544, 390, 24, 12, 865),	// 成長盤
			new MdTapTbl(EZ_MENU_TYPE.MAIN, 736, 390, 25, 13, 866),	// 装備
			new MdTapTbl(EZ_MENU_TYPE.MAIN, 928, 230, 26, 14, 869),	// 固有魔法強化
			new MdTapTbl(EZ_MENU_TYPE.MAIN, 928, 390, 27, 15, 870),	// パーティ編成
		};

		public override void Init()
		{
			base.Init();
			_drawMode = 0;
			_step = 0;
			m_eForceTuto = 0;
			InitTopTap(_top_tap, 2);
			Phase = 1;
		}

		public override void Exit()
		{
			// Releases everything the sub-menus may have left open.
			if (m_SphereBoard != null) SphereEnd();
			if (_girlDetail != null)
			{
				_girlDetail.Release();
				_girlDetail = null;
			}
			_magicGirlList.Release();
			_itemList.Release();
			_compMagicGirlList.Exit();
		}

		public override void Run()
		{
			// Read first each frame; phase 9 uses its trigger.
			bool bBtmBtnTrg = g.mdWidgetListRun();
			switch (Phase)
			{
			case 1:
				g.mdHideBtmText(true);
				_drawMode = 0;
				Result = g.mdTapCtrl(ref _top_tap);
				switch (Result)
				{
				case 10: SetListTuto(); ListBegin(); break;
				case 11: AwakeBegin(); break;
				case 12: SphereBegin(); break;
				case 13: EquipBegin(); break;
				case 14:
					// When the compose tutorial starts, the girl sort is reset as well.
					if (CMenuTutorial.Init(GameClearFlg.TUTO_MENU_GIRL_COMPOSE))
					{
						CMenuTutorial.Start(0, true);
						CSortCtrl.ResetGirlSort();
					}
					ComposeBegin();
					break;
				case 15: PartyBegin(); break;
				default:
					//	下のメニューボタンで別のメニューへ（次のフレームに切り替え）
					Result = g._getMenuBottomBtnResult();
					// Result keeps the target menu for phase 9. The target equal to this menu is
					// ignored.
					if (0 <= Result && Result != g._MW.type) Phase = 8;
					break;
				}
				break;
			case 2: if (ComposeRun()) ComposeEnd(); break;
			case 3: if (PartyRun()) PartyEnd(); break;
			case 4: if (ListRun()) ListEnd(); break;
			case 5: if (AwakeRun()) AwakeEnd(); break;
			case 6: if (SphereRun()) SphereEnd(); break;
			case 7: if (EquipRun()) EquipEnd(); break;
			case 8: Phase = 9; break;
			case 9:
				// Waits in phase 9 until the widget list triggers, then requests the saved menu
				// type.
				if (bBtmBtnTrg) g._mdMenuTypeReq(Result, 1, false);
				break;
			}
			base.Run();
		}

		public override void Draw()
		{
			g._backGround.Draw(DrawCnt, true);
			if (_drawMode == 0)
			{
				g.mdWidgetListGet(0).Show();
				g.mdWidgetListGet(1).Show();
				g.mdWidgetListGet(2).Show();
			}
			else
			{
				// Widget 1 is left as it is; only 0 and 2 are hidden.
				g.mdWidgetListGet(0).Hide();
				g.mdWidgetListGet(2).Hide();
			}
			g.mdWidgetListDraw(true);
			switch (Phase)
			{
			case 2: ComposeDraw(); break;
			case 3: PartyDraw(); break;
			case 4: ListDraw(); break;
			case 5: AwakeDraw(); break;
			case 6: SphereDraw(); break;
			case 7: EquipDraw(); break;
			}
			MagicGirlDetailDraw(0, 0);
			// Top buttons appear only in draw mode 0 and respond only in phase 1.
			if (_drawMode == 0) g.mdTapDraw(ref _top_tap, Phase == 1, -1, -1, 100, 100);
			// Drawn after the menu so a running effect covers it.
			CMenuDirect.Draw();
			g.mFadeCtrl.Draw(false);
			base.Draw();
		}

		public override void ShortCut(int aPhase, int aRefCon)
		{
			switch (aPhase)
			{
			// Jumps straight into a sub-menu, with the same Begin calls the top buttons use.
			case 4: SetListTuto(); ListBegin(); break;
			case 5: AwakeBegin(); break;
			case 6: SphereBegin(); break;
			case 7: EquipBegin(); break;
			}
		}
	}
}
