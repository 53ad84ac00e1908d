public partial class gameSystem
{
	partial class CMenuOther : CMenuBase
	{
		//	その他メニューの表示（Run の画面ごと）
		public override void Draw()
		{
			if (CAdvPlay.IsDraw) return;	// シナリオ再生中はスクリプト画面だけ
			g._backGround.Draw(DrawCnt, true);
			// Draw mode 0 shows widgets 0 to 2. Any other mode hides 0 and 2 and leaves 1 alone.
			if (_drawMode == 0)
			{
				g.mdWidgetListGet(0).Show();
				g.mdWidgetListGet(1).Show();
				g.mdWidgetListGet(2).Show();
			}
			else
			{
				g.mdWidgetListGet(0).Hide();
				g.mdWidgetListGet(2).Hide();
			}
			g.mdWidgetListDraw(true);
			// The header appears only when a title is set.
			if (!string.IsNullOrEmpty(m_strHeaderTitle)) g._mdMenuHeaderDraw(CLayoutSetting.HeaderY_sub, m_strHeaderTitle);

			switch (Phase)
			{
			case 1: g.mdTapDraw(ref _otherTop_tap, true); break;
			case 2: g.mdTapDraw(ref _friendTop_tap, true); g.mdTapDraw(ref _otherBtnBack_tap, true); break;
			case 3:
			case 4:
				g.mdWindowDraw(CLayoutSetting.FriendListFrmX, CLayoutSetting.FriendListFrmY, CLayoutSetting.FriendListFrmW, CLayoutSetting.FriendListFrmH, ref friendFrameParts);
				_scrollList.Draw();
				// Shown when the friend list is empty, with a different message for phase 3 and
				// phase 4.
				if (m_bNoData)
				{
					g.mdStringSize(KEY_DIR_12);
					g.mdStringColor(-1);
					g.mdStringDraw(Phase == 3 ? Msg.MSG.BTM_OTHER_FRIEND_LIST : Msg.MSG.BTM_OTHER_FRIEND_YET, 568, 320, 1);
				}
				g.mdTapDraw(ref _otherBtnBack_tap, true);
				break;
			case 11: g.mdTapDraw(ref _friendInvite_tap, true); g.mdTapDraw(ref _otherBtnBack_tap, true); break;
			case 12: g.mdTapDraw(ref _catalogueTop_tap, true); g.mdTapDraw(ref _otherBtnBack_tap, true); break;
			case 14: _advTypeList.Draw(0, 0); g.mdTapDraw(ref _otherBtnBack_tap, true); break;
			case 15: _advList.Draw(0, 0); g.mdTapDraw(ref _otherBtnBack_tap, true); break;
			case 17:
				_magicGirlList.Draw(0, 0);
				// The girl detail overlays the list while it is running.
				if (_girlDetail != null && _girlDetail.IsRun) _girlDetail.Draw(0, 0);
				g.mdTapDraw(ref _otherBtnBack_tap, true);
				break;
			case 19:
				_magicList.Draw(0, 0);
				if (_magicDetail != null) _magicDetail.Draw(248, USER_KEY_BUTTON_MAX);
				g.mdTapDraw(ref _otherBtnBack_tap, true);
				break;
			case 21:
				_enemyList.Draw();
				// The back button is hidden while the enemy detail is open.
				if (_enemyDetail != null && _enemyDetail.IsRun) _enemyDetail.Draw(0, 0);
				else g.mdTapDraw(ref _otherBtnBack_tap, true);
				break;
			case 25:
				g.mdStringSize(KEY_DIR_14);
				g.mdStringColor(-1);
				g.mdStringDraw(m_strCode ?? string.Empty, 568, 320, 1);
				g.mdTapDraw(ref _otherBtnBack_tap, true);
				break;
			case 27: g.mdTapDraw(ref _agreementTop_tap, true); g.mdTapDraw(ref _otherBtnBack_tap, true); break;
			case 28: g.mdTapDraw(ref _profileTop_tap, true); g.mdTapDraw(ref _otherBtnBack_tap, true); break;
			case 37:
				g.webViewBarDraw();
				g.mdStringSize(KEY_DIR_10);
				g.mdStringColor(-1);
				g.mdStringDraw(m_strWebViewTitle ?? string.Empty, 568, KEY_DIR_20, 1);
				g.mdTapDraw(ref _webClose_tap, true);
				break;
			case 43:
				g.mdFadeDraw(127);
				DialogDraw(ref _otherOK_tap, true, ref m_iWinCount);
				// Text waits until the dialog's opening animation count reaches DZ_WIN_ANIM_TIME.
				// For back phase KEY_DIR_22 with volume buttons present, the volume controls are
				// drawn instead.
				if (m_iBackPhase == KEY_DIR_22 && _volume_tap != null && m_iWinCount == DZ_WIN_ANIM_TIME) _drawVolume();
				else if (m_iWinCount == DZ_WIN_ANIM_TIME) _drawDialogText(_okText());
				break;
			case 45:
				g.mdFadeDraw(127);
				DialogDraw(ref _otherYesNo_tap, true, ref m_iWinCount);
				// Text appears only once the opening animation has finished.
				if (m_iWinCount == DZ_WIN_ANIM_TIME) _drawDialogText(_yesNoText());
				break;
			}
			g.mFadeCtrl.Draw(false);
			base.Draw();
		}

		//	確認（OK）ダイアログの文：フレンドの解消・承認・拒否の結果、検索の失敗、申請の完了、改名・セリフの入力なし
		private string[] _okText()
		{
			// An empty name is used when no friend is selected.
			string name = (m_SelectedFriend != null) ? m_SelectedFriend.name : string.Empty;
			switch (m_iBackPhase)
			{
			case 3: return new[] { name + Msg.MSG.msg_ask_remove_friend3_1, Msg.MSG.msg_ask_remove_friend3_2 };
			case 5: return new[] { name + Msg.MSG.msg_ask_agree_friend3_1, Msg.MSG.msg_ask_agree_friend3_2 };
			case 6: return new[] { name + Msg.MSG.msg_ask_reject_friend3_1, Msg.MSG.msg_ask_reject_friend3_2 };
			case 8:		// 検索：入力なし、または見つからない
				// An empty search input gets the no-input message instead of a search result.
				if (string.IsNullOrEmpty(m_strInput)) return new[] { Msg.MSG.msg_error_no_input };
				return new[] { Msg.MSG.msg_friend_search_result_1 + m_strInput + Msg.MSG.msg_friend_search_result_2 + Msg.MSG.msg_friend_search_not_found };
			case 10: return new[] { Msg.MSG.msg_friend_request_result };
			case 30: case 33: return new[] { Msg.MSG.msg_error_no_input };
			}
			// Any other back phase gives no lines, so the dialog shows no text.
			return new string[0];
		}

		//	はい／いいえダイアログの文：フレンド検索の入力、解消・承認・拒否、見つかった相手への申請、改名、セリフ、引き継ぎ（確認とコード）、X案内
		private string[] _yesNoText()
		{
			string name = (m_SelectedFriend != null) ? m_SelectedFriend.name : string.Empty;
			switch (m_iBackPhase)
			{
			// The second line ends with the player's own display id.
			case 2: return new[] { Msg.MSG.msg_ask_search1, Msg.MSG.msg_ask_search2 + GSYS.get_disp_id() };
			case 3: return new[] { name + Msg.MSG.msg_ask_remove_friend1_1, Msg.MSG.msg_ask_remove_friend1_2, Msg.MSG.msg_ask_remove_friend2 };
			case 5: return new[] { name + Msg.MSG.msg_ask_agree_friend1_1, Msg.MSG.msg_ask_agree_friend1_2, Msg.MSG.msg_ask_agree_friend2 };
			case 6: return new[] { name + Msg.MSG.msg_ask_reject_friend1_1, Msg.MSG.msg_ask_reject_friend1_2, Msg.MSG.msg_ask_reject_friend2 };
			// Uses m_strInput and m_strCode from the search; a null code prints as empty.
			case 7: return new[] { Msg.MSG.msg_friend_search_result_1 + m_strInput + Msg.MSG.msg_friend_search_result_2 + Msg.MSG.msg_friend_search_found, m_strCode ?? string.Empty, Msg.MSG.msg_friend_request_ask };
			case 22: return new[] { Msg.MSG.msg_ask_hikitugi1, Msg.MSG.msg_ask_hikitugi2 };
			case 25: return new[] { Msg.MSG.msg_succession_code_1, m_strCode ?? string.Empty, Msg.MSG.msg_succession_code_2 };
			case 26: return new[] { Msg.MSG.msg_ask_twitter1, Msg.MSG.msg_ask_twitter2, Msg.MSG.msg_ask_twitter3 };
			case 29: return new[] { Msg.MSG.msg_ask_new_name1 };
			case 31: return new[] { g._workUser.name + Msg.MSG.msg_ask_get_serifu1 };
			}
			// Any other back phase gives no lines.
			return new string[0];
		}

		private void _drawDialogText(string[] aLines)
		{
			g.mdStringSize(KEY_DIR_8);
			g.mdStringColor(-13172736);
			// One line every 40 px from y 224, at x 568 with alignment 1.
			for (int i = 0; i < aLines.Length; i++) g.mdStringDraw(aLines[i], 568, 224 + i * 40, 1);
		}

		//	表示設定：BGM・SE・VOICE の段階ボタン（選んでいる段階は赤）
		private void _drawVolume()
		{
			string[] label = { Msg.MSG.msg_bgm, Msg.MSG.msg_se, Msg.MSG.msg_voice };
			// Six buttons per channel: i / 6 picks the channel in m_aiSelectedVol and i % 6 the
			// step. For example, i = 8 is channel 1 (SE), step 2, drawn red when selected.
			for (int i = 0; i < _volume_tap.Length; i++) _volume_tap[i].color = (m_aiSelectedVol[i / 6] == i % 6) ? unchecked((int)0xffe00000) : unchecked((int)0xff404040);
			g.mdTapDraw(ref _volume_tap, true);
			g.mdStringSize(KEY_DIR_10);
			g.mdStringColor(-13172736);
			// One label per channel, 64 px apart.
			for (int i = 0; i < label.Length; i++) g.mdStringDraw(label[i], 340, 204 + i * 64, 1);
		}
	}
}
