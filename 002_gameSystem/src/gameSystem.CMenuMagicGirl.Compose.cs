/*
 * Runs native magic compose as a step machine on _step: 2 picks the base girl, 0 builds the
 * material list, 1 selects materials, 3 confirms, 4 and 5 pay coins through the server, 6 applies
 * the level-up and removes the materials, and 7 plays the effect before returning to 0. ComposeRun
 * returns true to leave, and the caller then calls ComposeEnd. ComposeDraw mirrors the same steps.
 * Girl numbers are stored as index + 1 in _composeGirl and _composeMaterial, so 0 means empty.
 * Step 6 must fix the base number after removals shift the list.
 */
using System;

public partial class gameSystem
{
	//	固有魔法強化：強化元の少女を選び、素材の少女を選んで、金貨を払って固有魔法のレベルを上げる
	//	（素材 1 人につき 1 レベル、固有魔法の最大レベルまで。素材は一覧から消える）
	partial class CMenuMagicGirl : CMenuBase
	{
		private int _composeGirl;				// 強化元の少女番号 + 1。0 は未選択
		/// <summary>
		/// Cost captured when the confirm dialog opens; the dialog text and the payment both use
		/// this value.
		/// </summary>
		private int _composeUseMedal;
		/// <summary>
		/// Result 10 is compose and 19 is back. _drawCompose resets the compose button's pattern
		/// every frame.
		/// </summary>
		private MdTapTbl[] _compose_tap = {
			new MdTapTbl(CLayoutSetting.DialogBtnX, CLayoutSetting.MagicCompose.BtnComposeY, 22, 10, ETapNew.Square, ETapNewState.Positive, "強化", null, 22, 0, -1),
			new MdTapTbl(CLayoutSetting.BtnBackX, CLayoutSetting.BtnBackY, 31, 19, string.Empty, 759, 32, -1),
		};

		private void ComposeEnd()
		{
			// Releases the girl list if one is open, drops the materials, and returns to the top
			// phase with the default background.
			if (_girlDetail != null) MagicGirlEnd(true);
			_composeMaterial = null;
			Phase = 1;
			g.GoHomeSub = null;
			g._backGround.ChangeNormal(CBackGround.BG_DEFAULT);
		}

		//	強化元を選ぶ一覧（固有魔法が最大レベルの少女は選べない）
		private void ComposeBaseList()
		{
			// Single selection; girls whose native magic is already at max level are disabled.
			MagicGirlBegin(96, 128, 1, DetailMode.LontTap, true, CMagicGirlList.EZ_LIST_MODE.Compose);
			MagicGirlDisableMaxLv();
			_step = 2;
		}

		private bool ComposeRun()
		{
			switch (_step)
			{
			case 0:		// 素材を選ぶ一覧（強化元・リーダー・ロック中の少女は選べない）
				// Multi-select up to MagicGirlSelectMax, placed inside the material window drawn
				// by _drawCompose.
				MagicGirlBegin(96, 128, CGameSetting.MagicGirlSelectMax, DetailMode.LontTap, false, CMagicGirlList.EZ_LIST_MODE.Compose, true, KEY_DIR_21,
					CLayoutSetting.MagicList.ComposeAddX, CLayoutSetting.MagicList.ComposeAddY, CLayoutSetting.MagicList.ComposeAddW, CLayoutSetting.MagicList.ComposeAddH,
					CLayoutSetting.MagicList.ComposeAddItemW, CLayoutSetting.MagicList.ComposeAddItemH, CLayoutSetting.MagicList.ComposeIconScale, -13172736, 10);
				_magicGirlList.SetSelectMarkType(CMagicGirlList.SELECT_MARK_TYPE.Number | CMagicGirlList.SELECT_MARK_TYPE.CheckMark);
				MagicGirlDisableLock(true);
				MagicGirlDisableReader();
				// The base girl (_composeGirl - 1) cannot be its own material.
				_magicGirlList.SetDisable(_composeGirl - 1, true, false);
				_step = 1;
				// Falls through so selection starts on the same frame.
				goto case 1;
			case 1:
				g.mdShowBtmText(Msg.MSG.BTM_GIRL_COMPOSE);
				bool isList = MagicGirlRun(3);
				_composeSelectMaterial(_composeMaterial);
				// While the list takes input, the buttons below are not checked.
				if (isList) break;
				// KEY_DIR_20 is the base icon area registered by _drawCompose with mdInputAreaReq.
				if (g.mdInputAreaIsTrg(KEY_DIR_20))		// 強化元を選びなおす
				{
					MagicGirlEnd(false);
					ComposeBaseList();
					break;
				}
				switch (g.mdTapCtrl(ref _compose_tap))
				{
				case 10:
					// Rechecked here because a tap may arrive on a disabled button.
					if (_isCanCompose())
					{
						// Restarts the dialog's opening animation.
						m_iWinCount = 0;
						_composeUseMedal = _composeMedal();
						_step = 3;
					}
					break;
				case 19:
					g.gameLibWork.not_flip_cnt = 1;
					return true;
				}
				break;
			case 2:		// 強化元を選ぶ
				g.mdShowBtmText(Msg.MSG.BTM_GIRL_COMPOSE);
				if (MagicGirlRun(3))
				{
					Result = MagicGirlResult();
					if (0 <= Result)
					{
						// Stored + 1 so 0 keeps meaning unselected.
						_composeGirl = Result + 1;
						MagicGirlEnd(false);
						_step = 0;
					}
				}
				else if (g.mdTapCtrl(ref _back_tap) == KEY_DIR_7)
				{
					g.gameLibWork.not_flip_cnt = 1;
					// Back with no base chosen leaves the menu. With a base already chosen, it
					// returns to material selection.
					if (_composeGirl == 0) return true;
					MagicGirlEnd(false);
					_step = 0;
				}
				break;
			case 3:
				g.mdHideBtmText(false);
				switch (g.mdTapCtrl(ref _ok_ng_tap))
				{
				// 10 goes back to selection and 11 goes on to payment.
				case 10: _step = 1; break;
				case 11: _step = 4; break;
				}
				break;
			case 4:		// 金貨はサーバーが払いを認めてから
				// A zero cost skips the server round trip.
				if (0 < _composeUseMedal)
				{
					CServerBridge.CoinUse(_composeUseMedal);
					_step = 5;
				}
				else
				{
					_step = 6;
				}
				break;
			case 5:
				// Polled each frame until the server replies. On error, nothing has changed and
				// the player is back at selection.
				if (CServerBridge.CoinUseWait())
				{
					if (CServerBridge.IsError)
					{
						ErrorDisp(Msg.MSG.ERROR_SERVER_TRANS, null, 3000f);
						_step = 1;
					}
					else
					{
						_step = 6;
					}
				}
				break;
			case 6:
				{
					// The level rises by one per selected material.
					g._workUser.NativeMagicLevelUp(_composeGirl - 1, _composeMaterialNum());
					// Sorting ascending and removing from the highest index keeps lower indices
					// valid; zero entries sort to the front and are skipped. For example, base 4
					// (index 3) with materials {5,2} removes index 4, then index 1, and the base
					// becomes 3 (index 2).
					Array.Sort(_composeMaterial);
					for (int j = _composeMaterial.Length - 1; 0 <= j; j--)
					{
						if (0 < _composeMaterial[j])
						{
							g._workUser.MagicGirlRemoveAt(_composeMaterial[j] - 1);
							// Removing a girl before the base shifts the base down by one.
							if (_composeMaterial[j] < _composeGirl) _composeGirl--;
							_composeMaterial[j] = 0;
						}
					}
					CServerBridge.Save(false);
					CMenuDirect.Init("MG_GOUSEI");
					// Forced start, so a leftover running state cannot block the effect.
					CMenuDirect.Start(_composeGirl - 1, true);
					_step = 7;
				}
				break;
			case 7:
				// When the effect ends, step 0 rebuilds the material list, since the girls have
				// changed.
				if (!CMenuDirect.Run())
				{
					CMenuDirect.Exit();
					MagicGirlEnd(false);
					_step = 0;
				}
				break;
			}
			return false;
		}

		private void ComposeDraw()
		{
			switch (_step)
			{
			case 1:
				g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_SELECT_MATERIAL);
				_drawCompose(true);
				MagicGirlDraw(CLayoutSetting.MagicList.ComposeAddX, CLayoutSetting.MagicList.ComposeAddY, 0, 0, false);
				break;
			case 2:
				g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_COMPOSE_GIRL);
				MagicGirlDraw(0, 0);
				g.mdTapDraw(ref _back_tap);
				break;
			case 3:
				g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_SELECT_MATERIAL);
				_drawCompose(false);
				MagicGirlDraw(CLayoutSetting.MagicList.ComposeAddX, CLayoutSetting.MagicList.ComposeAddY, 0, 0, false);
				// Dims the compose screen behind the confirm dialog.
				g.mdFadeDraw(0x7F);
				{
					int lx = CLayoutSetting.DialogX;
					int ly = CLayoutSetting.DialogY;
					DialogDraw(ref _ok_ng_tap, true, ref m_iWinCount);
					bool bRare = false;
					bool bGrow = false;
					// Warnings appear if any material is rare or has been leveled to 2 or higher.
					foreach (int i in _composeMaterial)
					{
						if (0 < i)
						{
							int id = g._workUser.MagicGirlId(i - 1);
							if (PARAM_MAGICGIRL.IsAccess(id) && PARAM_MAGICGIRL[id].IsRare()) bRare = true;
							if (2 <= g._workUser.MagicGirlLevel(i - 1)) bGrow = true;
						}
					}
					g.mdStringSize(KEY_DIR_12);
					g.mdStringColor(-13172736);
					g.mdStringDraw(string.Format(Msg.MSG.COMPOSE_NEED_SPEC, _composeUseMedal), lx + 300, ly + 96, 1);
					g.mdStringDraw(Msg.MSG.COMPOSE_GIRL_LAST_CHECK, lx + 300, ly + 96 + KEY_DIR_20, 1);
					// Warning lines start below the two cost lines, and a second warning moves
					// down by KEY_DIR_16.
					ly += 96 + USER_KEY_BUTTON_MAX + KEY_DIR_4;
					g.mdStringColor(-1373387);
					if (bRare)
					{
						g.mdStringDraw(Msg.MSG.COMPOSE_ALERT_GIRL_RARE, lx + 300, ly, 1);
						ly += KEY_DIR_16;
					}
					if (bGrow)
					{
						g.mdStringDraw(Msg.MSG.COMPOSE_ALERT_GIRL_GROW, lx + 300, ly, 1);
					}
				}
				break;
			case 4:
			case 5:
			case 6:
			case 7:
				g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_COMPOSE_GIRL);
				_drawCompose(false);
				break;
			}
		}

		//	強化元の窓（固有魔法の今と強化後のレベル、金貨）と素材の窓、強化ボタン
		private void _drawCompose(bool aIsTap)
		{
			int winX = CLayoutSetting.MagicCompose.WinBaseX;
			int winY = CLayoutSetting.MagicCompose.WinBaseY;
			MdWinDrawParts aParts = new MdWinDrawParts(EWinType.WinZ1, EWinWall.Dark);
			g.mdWindowDraw(winX, winY, CLayoutSetting.MagicCompose.WinBaseW, CLayoutSetting.MagicCompose.WinBaseH, ref aParts, -1, 0x64);
			int aX = winX + CLayoutSetting.MagicCompose.HeadBaseX;
			int aY = winY + CLayoutSetting.MagicCompose.HeadBaseY;
			g.mdSpriteDraw(938, aX, aY, 100, 100, 0);
			g.mdStringSize(KEY_DIR_8);
			g.mdStringColor(-13172736);
			g.mdStringDraw(Msg.MSG.COMPOSE_GIRL_BASE_HEAD, aX + CLayoutSetting.MagicCompose.HeadBaseW / 2, aY + CLayoutSetting.MagicCompose.HeadBaseH / 2, 1);
			int iconX = winX + CLayoutSetting.MagicCompose.IconBaseX;
			int iconY = winY + CLayoutSetting.MagicCompose.IconBaseY;
			// Recomputed every frame from the current selection.
			int medal = _composeMedal();
			if (0 < _composeGirl)
			{
				int idx = _composeGirl - 1;
				int id = g._workUser.MagicGirlId(idx);
				g.mdIconMagicGirl(iconX, iconY, idx, id, true, 89, -1);
				g.mdStringSize(KEY_DIR_8);
				g.mdStringDraw(g._workUser.MagicGirlName(idx), winX + CLayoutSetting.MagicCompose.MagicNameX, winY + CLayoutSetting.MagicCompose.MagicNameY, 0);
				int lv = g._workUser.NativeMagicLevel(idx);
				int magic = PARAM_MAGICGIRL.IsAccess(id) ? PARAM_MAGICGIRL[id].magic : 0;
				// For an unknown magic, the max falls back to the current level.
				int lvMax = PARAM_ACTION.IsAccess(magic) ? PARAM_ACTION[magic].lvMax : lv;
				string name = PARAM_ACTION.IsAccess(magic) ? PARAM_ACTION[magic].name : string.Empty;
				g.mdStringSize(KEY_DIR_6);
				g.mdStringDraw(Msg.MSG.GIRL_DETAIL_HEAD_MAGIC + "  " + name + "  " + Msg.MSG.SYMBOL_LEVEL_DOT + lv + "/" + lvMax, winX + CLayoutSetting.MagicCompose.LevelX, winY + CLayoutSetting.MagicCompose.LevelY, 0);
				// The before/after preview appears only when the level can still rise and the
				// coins suffice.
				if (g._workUser.IsNativeMagicLevelUp(idx) && medal <= g._workUser.Medal)
				{
					int levelUpX = winX + CLayoutSetting.MagicCompose.LevelUpX;
					int levelUpY = winY + CLayoutSetting.MagicCompose.LevelUpY;
					g.mdStringColor(-15314294);
					g.mdStringDraw(Msg.MSG.COMPOSE_GIRL_NOW_LEVEL, levelUpX, levelUpY, 0);
					g.mdStringDraw(Msg.MSG.COMPOSE_GIRL_COMPOSE_LEVEL, levelUpX + CLayoutSetting.MagicCompose.LevelUpW, levelUpY, 0);
					levelUpY += CLayoutSetting.MagicCompose.LevelUpH;
					g.mdStringColor(-13172736);
					g.mdStringDraw(Msg.MSG.SYMBOL_LEVEL + lv + "       ⇒", levelUpX, levelUpY, 0);
					// The preview is capped at lvMax. For example, lv 3 with 4 materials and max 5
					// shows 5.
					g.mdStringDraw(Msg.MSG.SYMBOL_LEVEL + Math.Min(lv + _composeMaterialNum(), lvMax), levelUpX + CLayoutSetting.MagicCompose.LevelUpW, levelUpY, 0);
				}
			}
			else
			{
				g.mdIconFullDrawDummy(SIconCtrl.EType.Chr, iconX, iconY, 89, -1, 100);
				g.mdStringSize(KEY_DIR_4);
				g.mdStringColor(-1);
				g.mdStringDraw(Msg.MSG.COMPOSE_GIRL_TAP_MSG_0, iconX + KEY_DIR_MAX, iconY + KEY_DIR_MAX - 14, 9);
				g.mdStringDraw(Msg.MSG.COMPOSE_GIRL_TAP_MSG_1, iconX + KEY_DIR_MAX, iconY + KEY_DIR_MAX + 14, 9);
			}
			//	必要な金貨
			g.mdSpriteDraw(943, winX + CLayoutSetting.MagicCompose.CostBaseX, winY + CLayoutSetting.MagicCompose.CostBaseY, 100, 100, 0);
			g.mdStringSize(KEY_DIR_6);
			g.mdStringColor(-13172736);
			g.mdStringDraw(Msg.MSG.COMPOSE_ITEM_NEED_MEDAL, winX + CLayoutSetting.MagicCompose.CostX, winY + CLayoutSetting.MagicCompose.CostY, 0);
			g.mdDrawNeedMedal(winX + CLayoutSetting.MagicCompose.CostX, winY + CLayoutSetting.MagicCompose.CostY, medal, DrawCnt, KEY_DIR_6, -13172736, KEY_DIR_30, -7, CLayoutSetting.MagicCompose.CostW);
			//	素材の窓（一覧はこの中）
			int matX = CLayoutSetting.MagicCompose.WinMatX;
			int matY = CLayoutSetting.MagicCompose.WinMatY;
			MdWinDrawParts matParts = new MdWinDrawParts(EWinType.WinZ1, EWinWall.Dark);
			g.mdWindowDraw(matX, matY, CLayoutSetting.MagicCompose.WinMatW, CLayoutSetting.MagicCompose.WinMatH, ref matParts, -1, 0x64);
			int matHeadX = matX + CLayoutSetting.MagicCompose.HeadMatX;
			int matHeadY = matY + CLayoutSetting.MagicCompose.HeadMatY;
			g.mdSpriteDraw(940, matHeadX, matHeadY, 100, 100, 0);
			g.mdStringSize(KEY_DIR_8);
			g.mdStringColor(-13172736);
			g.mdStringDraw(Msg.MSG.COMPOSE_GIRL_MAT_HEAD, matHeadX + CLayoutSetting.MagicCompose.HeadMatW / 2, matHeadY + CLayoutSetting.MagicCompose.HeadMatH / 2, 1);
			g.mdDrawUserMedal(CLayoutSetting.MagicCompose.WinCoinX, CLayoutSetting.MagicCompose.WinCoinY);
			if (0 < _composeGirl)
			{
				int errorX = CLayoutSetting.MagicCompose.ErrorX;
				int errorY = CLayoutSetting.MagicCompose.ErrorY;
				// The max-level message takes precedence over the not-enough-coins message.
				if (!g._workUser.IsNativeMagicLevelUp(_composeGirl - 1))
				{
					g.mdStringSize(KEY_DIR_12);
					g.mdStringColor(-1373387);
					g.mdStringDraw(Msg.MSG.COMPOSE_NATIVE_MAGIC_LEVEL_MAX, errorX, errorY, 0);
				}
				else if (g._workUser.Medal < medal)
				{
					g.mdDrawNotEnoughMedal(errorX, errorY, KEY_DIR_12, -1373387);
				}
			}
			// The button is active only on the tappable draw and when every compose condition
			// holds.
			_compose_tap[0].SetPtnNo(ETapNew.Square, aIsTap && _isCanCompose() ? ETapNewState.Positive : ETapNewState.Disable);
			g.mdTapDraw(ref _compose_tap, aIsTap, -1, -1, 100, 100);
			if (aIsTap)
			{
				// Only the step-1 draw registers the base icon as KEY_DIR_20, which step 1 reads
				// to reselect the base.
				g.mdInputAreaReq(KEY_DIR_20, iconX, iconY, 0x70, 0x70);
			}
		}

		//	強化元が上げられて、素材がいて、金貨が足りる
		private bool _isCanCompose()
		{
			// Requires a base, room for the base's level to rise, at least one material, and
			// enough coins.
			return 0 < _composeGirl && g._workUser.IsNativeMagicLevelUp(_composeGirl - 1) && 0 < _composeMaterialNum() && _composeMedal() <= g._workUser.Medal;
		}

		//	選んだ素材の数（強化で上がるレベル）
		private int _composeMaterialNum()
		{
			int iNum = 0;
			// Counts the non-zero entries; zeros are empty places.
			foreach (int i in _composeMaterial) if (0 < i) iNum++;
			return iNum;
		}
	}
}
