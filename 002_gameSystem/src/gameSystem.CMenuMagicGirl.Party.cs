public partial class gameSystem
{
	//	パーティ編成：5 つのパーティを出撃と同じ窓でスライドし、メンバーの枠を押して少女一覧から選ぶ
	//	（パーティのほかの 2 人とその同じ少女は選べない）。リーダーのいないパーティは未編成のまま
	partial class CMenuMagicGirl : CMenuBase
	{
		/// <summary>
		/// One slide item per party, CGameSetting.PartyMax in all, each drawn by _drawParty.
		/// </summary>
		private CSlideList _partyList = new CSlideList();
		private int _partyNo;
		private int _partyPlace;				// 少女を選んでいる枠
		private MdTapTbl[] _party_tap = {
			new MdTapTbl(433, 527, 30, 18, ETapNew.SquareL, ETapNewState.Negative, "リセット", null, 25),
			new MdTapTbl(CLayoutSetting.BtnBackX, CLayoutSetting.BtnBackY, 31, 19, string.Empty, 759, 32, -1),
		};

		private void PartyBegin()
		{
			_partyList.Init(CLayoutSetting.Party.WinX, CLayoutSetting.Party.WinY, CLayoutSetting.Party.WinW, CLayoutSetting.Party.WinH, 160, CGameSetting.PartyMax, KEY_DIR_10, _drawParty);
			_partyList.SetClipArea(USER_KEY_BUTTON_MAX, KEY_DIR_0);
			_partyList.SetArrow(USER_KEY_BUTTON_MAX);
			for (int i = 0; i < 3; i++) _partyList.AddButton(new SButton(16 + i * 96, 60, 86, 86));	// メンバーの枠
			// Starts on the player's current party.
			_partyNo = g._workUser.curParty;
			_partyList.SetItem(_partyNo);
			_step = 0;
			_drawMode = 3;
			Phase = 3;
			// On going home, closes any open detail and leaves party editing.
			g.GoHomeSub = delegate
				{
					if (_girlDetail != null) _girlDetail.Close();
					PartyEnd();
				};
			g._backGround.ChangeNormal(CBackGround.BG_GIRL);
		}

		private void PartyEnd()
		{
			if (_girlDetail != null) MagicGirlEnd(false);
			_partyList.Exit();
			Phase = 1;
			g.GoHomeSub = null;
			g._backGround.ChangeNormal(CBackGround.BG_DEFAULT);
		}

		private bool PartyRun()
		{
			// member is the party's own array, so the writes in steps 1 and 2 change the party
			// directly.
			int[] member = g._workUser.partyArray[_partyNo].member;
			switch (_step)
			{
			case 0:		// 2・3 番目の枠はリーダーがいてから
				g.mdShowBtmText(Msg.MSG.BTM_GIRL_PARTY_TOP);
				_partyList.Run();
				_partyNo = _partyList.ItemNo;
				_partyPlace = _partyList.ButtonResult;
				// Re-read because the slide may have moved to another party this frame.
				member = g._workUser.partyArray[_partyNo].member;
				// The leader place opens the picker at any time. Places 1 and 2 open it only when
				// IsPartyActive is true.
				if (_partyPlace == 0 || 0 < _partyPlace && g._workUser.IsPartyActive(_partyNo))
				{
					MagicGirlBegin(96, 128, 1);
					// The other two places are (place + 1) % 3 and (place + 2) % 3; for place 1,
					// that is places 2 and 0. Stored numbers are index + 1, so an empty place
					// passes -1.
					MagicGirlDisablePartySelect(member[(_partyPlace + 1) % 3] - 1, member[(_partyPlace + 2) % 3] - 1);
					_step = 1;
					break;
				}
				switch (g.mdTapCtrl(ref _party_tap))
				{
				case 18:
					// Restarts the reset dialog's opening animation.
					m_iWinCount = 0;
					_step = 2;
					break;
				case 19:
					g.gameLibWork.not_flip_cnt = 1;
					return true;
				}
				break;
			case 1:		// 枠に入る少女を選ぶ
				if (MagicGirlRun(3))
				{
					Result = MagicGirlResult();
					if (0 <= Result)
					{
						// Saved as index + 1; 0 marks an empty place.
						member[_partyPlace] = Result + 1;
						CServerBridge.Save(false);
						MagicGirlEnd(false);
						_step = 0;
					}
				}
				else if (g.mdTapCtrl(ref _back_tap) == KEY_DIR_7)
				{
					MagicGirlEnd(false);
					_step = 0;
				}
				break;
			case 2:		// リーダー以外のメンバーを外す
				g.mdHideBtmText(false);
				switch (g.mdTapCtrl(ref _ok_ng_tap))
				{
				case 10: _step = 0; break;
				case 11:
					// Keeps the leader in member[0] and empties the other two places.
					member[1] = member[2] = 0;
					CServerBridge.Save(false);
					_step = 0;
					break;
				}
				break;
			}
			return false;
		}

		private void PartyDraw()
		{
			g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_ORGANIZE_PARTY);
			// The girl picker covers the whole screen while a place is being filled.
			if (_step == 1)
			{
				MagicGirlDraw(0, 0);
				g.mdTapDraw(ref _back_tap);
				return;
			}
			g.mdDrawPartyHeader(CLayoutSetting.Party.WinX, CLayoutSetting.Party.WinY, _partyNo);
			_partyList.Draw();
			// Party buttons are active only on the top step.
			g.mdTapDraw(ref _party_tap, _step == 0);
			if (_step == 2)
			{
				g.mdFadeDraw(0x7F);
				DialogDraw(ref _ok_ng_tap, true, ref m_iWinCount);
				g.mdStringSize(KEY_DIR_12);
				g.mdStringColor(-13172736);
				g.mdStringDraw(Msg.MSG.GIRL_PARTY_RESET_LAST_CHECK, CLayoutSetting.DialogX + 300, CLayoutSetting.DialogY + 96, 1);
			}
		}

		//	出撃と同じパーティの窓（サポートは空き）。少女を選べる空いた枠には空の絵
		private void _drawParty(int aIdx, int aX, int aY)
		{
			// Sized MemberMax but filled for 3 places; the rest stay 0.
			int[] girls = new int[CGameSetting.MemberMax];
			int[] levels = new int[CGameSetting.MemberMax];
			for (int i = 0; i < 3; i++)
			{
				girls[i] = g._workUser.PartyMemberMagicGirlId(aIdx, i);
				levels[i] = g._workUser.PartyMemberMagicGirlLevel(aIdx, i);
				// An empty place that can be filled gets a placeholder icon: the leader place
				// always, the others only when the party is active.
				if (girls[i] == 0 && (i == 0 || g._workUser.IsPartyActive(aIdx))) g.mdIconFullDrawDummy(SIconCtrl.EType.Chr, aX + 16 + i * 96, aY + 60, 86);
			}
			g.mdDrawPartyWindow(aX, aY, aIdx, girls, levels, -1, false, false);
		}
	}
}
