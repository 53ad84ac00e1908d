/*
 * Runs the world menu's screens between choosing a stage and starting play: a scrolling list of
 * helper candidates built from server data, a sliding party list, the multiplayer
 * recruit-condition and password dialogs, and the waiting room that polls the players who have
 * joined. Each screen follows a Begin, Run, Draw, End cycle. Begin sets up the list or text input,
 * Run reads taps each frame, Draw renders, and End releases what Begin created. Shared fields
 * carry choices from one screen to the next: _helperList feeds the scroll list, and _passWord,
 * _isPassWord, _wantMember and _limitRank, set in the dialogs, are read by WaitBegin when it opens
 * a room. The tap positions and patterns that the Run methods test are assigned inside the
 * matching Draw methods.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Renvitor;
using Msg;
using UnityEngine;

public partial class gameSystem
{
	private partial class CMenuWorld : CMenuBase
	{
		#region (ヘルパー選択/スクロールリスト)

		/// <summary>
		/// Draws the list decorations. Sprite 911 swings left and back once per DZ_DECO_CYCLE
		/// frames, and sprite 912 is drawn last with the extra 7100 argument.
		/// </summary>
		void DrawListDeco()
		{
		    int cDecoW = g.mdGetSpriteW(910);
            // The x position is derived from the sprite's own width, so the sprite keeps its
            // right-side position if its width changes.
            g.mdSpriteDraw(910, 1136 - cDecoW + 2, 0);
            // The float cast avoids integer division. fVal runs from 0 to 1 over the cycle, and
            // sin(fVal·π)·16 rises from 0 to 16 and falls back. At half a cycle fVal is 0.5, the
            // offset is 16 and the sprite is drawn at x 1056.
            float fVal = (float)m_iDecoCount / DZ_DECO_CYCLE;
            float fVal_sin = Mathf.Sin(fVal * Mathf.PI) * 16;
            int iVal_sin = Mathf.RoundToInt(fVal_sin);

		    g.mdSpriteDraw(911, 1072 - iVal_sin, 113 + 172);
            ++m_iDecoCount;
            // The counter takes every value from 0 to DZ_DECO_CYCLE inclusive, then wraps to 0, so
            // the swing repeats without a jump.
            if (m_iDecoCount > DZ_DECO_CYCLE)
            {
                m_iDecoCount = 0;
            }
            g.mdSpriteDraw(912, 0, 0, 7100);
		}

		/// <summary>
		/// ヘルパーをリストアップする.
		/// </summary>
		void HelperSelectMakeList()
		{
			// The list is created once and then cleared on every call, so a rebuild replaces the
			// earlier entries instead of appending to them.
			if (_helperList == null)
			{
				_helperList = new List<WorkFriend>();
			}

			_helperList.Clear();

			// Server entries whose user id is not positive, or whose magic girl fails
			// PARAM_MAGICGIRL.IsAccess, are skipped. _helperList can therefore be shorter than
			// HelperCnt(), and its indexes need not match server indexes.
			for (int i = 0; i < CServerBridge.HelperCnt(); i++)
			{
				int userId = CServerBridge.HelperGetUserId(i);
				if (userId > 0)
				{
					if (PARAM_MAGICGIRL.IsAccess(CServerBridge.HelperGetMagicGirlId(i)) == true)
					{
						WorkFriend friend = new WorkFriend(
							userId,
							CServerBridge.HelperGetUserName(i),
							CServerBridge.HelperGetMagicGirlId(i),
							CServerBridge.HelperGetLevel(i),
							CServerBridge.HelperGetIsFriend(i),
							EFriendReq.None,  // フレンド承認申請状態
							CServerBridge.HelperGetLastLogin(i),
							CServerBridge.HelperGetMessage(i));

						_helperList.Add(friend);
					}
				}
			}
		}

		void HelperSelectBegin()
		{
			Debug.Log("Current Stamina? = " + g._workUser.stamina);
			// The row pitch is ItemH plus ItemGap, and the item count comes from _helperList, so
			// HelperSelectMakeList must run before this. _drawHelperList is passed as the per-row
			// draw callback.
			_scrollList.Init(CLayoutSetting.HelperList.ListX, CLayoutSetting.HelperList.ListY, CLayoutSetting.HelperList.ListW, CLayoutSetting.HelperList.ListH,
				CLayoutSetting.HelperList.ItemW, CLayoutSetting.HelperList.ItemH + CLayoutSetting.HelperList.ItemGap, _helperList.Count, KEY_DIR_10, _drawHelperList, false);
			_scrollList.SetScrollBar(true, CLayoutSetting.HelperList.ScrBarX, CLayoutSetting.HelperList.ScrBarSize, false);
			// The tap area uses ItemH without the gap, so taps that land in the gap between rows
			// are not attributed to a row.
			_scrollList.SetInputArea(CLayoutSetting.HelperList.ItemW, CLayoutSetting.HelperList.ItemH);

			// For an event-raid stage the stamina mode switches to Raid. For any other stage
			// g._staminaMode is left as it was.
			if( g.mdWorkGetStageScene( _worldId, _stageId ) == EStageScene.EventRaid )
			{
				g._staminaMode = EStaminaMode.Raid;
			}
		}

		void HelperSelectEnd()
		{
			_scrollList.Exit();
		}

		void HelperSelectDraw()
		{
			MdWinDrawParts parts = new MdWinDrawParts(EWinType.WinZ3, EWinWall.Nil);

			g.mdWindowDraw(CLayoutSetting.HelperList.FrameX, CLayoutSetting.HelperList.FrameY, CLayoutSetting.HelperList.FrameW, CLayoutSetting.HelperList.FrameH, ref parts);
			_scrollList.Draw();
		}

		/// <summary>
		/// Row callback from _scrollList. aIdx indexes _helperList, and aX/aY are the row's
		/// top-left position.
		/// </summary>
		void _drawHelperList(int aIdx, int aX, int aY, bool aIsSelect)
		{
		    WorkFriend wFriend = _helperList[aIdx];

            g.mdSpriteDraw(800, aX, aY);

            g.mdSpriteDraw(736, aX + 110, aY + 74);    // 仮 魔法少女無しスプライト

            // Rarity and attribute choose the icon's frame decorations.
            int iRare = (int)PARAM_MAGICGIRL[wFriend.magicGirl].rare;
            int iAttr = (int)PARAM_MAGICGIRL[wFriend.magicGirl].attr;
            // アイコン＆各種枠
            g.mdIconFullDraw(SIconCtrl.EType.Chr, wFriend.magicGirl, aX + KEY_DIR_SHARP, aY + KEY_DIR_4, iRare, iAttr, 72, -1, 100);

			g.mdStringSize(KEY_DIR_8);
			g.mdStringColor(CLayoutSetting.ColBrown);
			g.mdStringDraw(wFriend.name, aX + 184, aY + KEY_DIR_4, 0);

            g.mdStringSize(KEY_DIR_6);
            // The level label is drawn first, and the number is then drawn right-aligned from 300
            // px past the name's x.
            g.mdStringDraw(MSG.SYMBOL_LEVEL_DOT, aX + 184 + 240, aY + KEY_DIR_4, 0);
            g.mdRightNumDraw(wFriend.level, aX + 184 + 300, aY + KEY_DIR_4, KEY_DIR_6);
			g.mdStringSize(KEY_DIR_6);
			g.mdStringColor(CLayoutSetting.ColBrown);
			g.mdStringDraw(wFriend.sMessage, aX + 184, aY + KEY_DIR_SHARP, 0);

			g.mdStringSize(KEY_DIR_3);
            g.mdStringDraw(MSG.msg_last_login + wFriend.sLastLogin, aX + 184, aY + 82, 0);

			// Only helpers flagged as friends get the tag. It is offset by half the sprite's width
			// and height from (x, y).
			if (wFriend.isFriend)
			{
				int x = aX + 612;
				int y = aY + KEY_DIR_15;

				int iWidth = g.mdGetSpriteW(398);
				int iHeight = g.mdGetSpriteH(398);
				g.mdSpriteDraw(398, x + iWidth / 2, y + iHeight / 2);	// ともだちタグ
			}
		}

		#endregion (ヘルパー選択/スクロールリスト)

		#region (家画面/パーティリスト)

		void PartySelectBegin()
		{
			int x = CLayoutSetting.Party.WinX;
			int y = CLayoutSetting.Party.WinY;
			int w = CLayoutSetting.Party.WinW;
			int h = CLayoutSetting.Party.WinH;
			// Sets up a sliding list with one page per party, _partyMax in all, drawn through
			// _drawPartyList.
			_slideList.Init(x, y, w, h, 160, _partyMax, KEY_DIR_10, _drawPartyList);
			_slideList.SetClipArea(USER_KEY_BUTTON_MAX, KEY_DIR_0);
			_slideList.SetArrow(USER_KEY_BUTTON_MAX);
			// The list opens on the user's current party, and _partyNo tracks that selection for
			// PartySelectDraw and WaitBegin.
			_partyNo = g._workUser.curParty;
			_slideList.SetItem(_partyNo);

			// The raid stamina switch applies here only to solo play.
			if (_playNum == EPlayNum.Solo)	// ソロ
			{
				if( g.mdWorkGetStageScene( _worldId, _stageId ) == EStageScene.EventRaid )
				{
					g._staminaMode = EStaminaMode.Raid;
				}
			}
		}

		void PartySelectEnd()
		{
			_slideList.Exit();
		}

		void PartySelectDraw()
		{
			g.mdDrawPartyHeader(CLayoutSetting.Party.WinX, CLayoutSetting.Party.WinY, _partyNo);
			_slideList.Draw();
		}

		/// <summary>
		/// Slots 0 to 2 come from the stored party, and slot 3 is written directly, so
		/// CGameSetting.MemberMax must be at least 4.
		/// </summary>
		void _drawPartyList(int aIdx, int aX, int aY)
		{
			int[] magicGirls = new int[CGameSetting.MemberMax];
			int[] levels = new int[CGameSetting.MemberMax];
			for (int i = 0; i < 3; ++i)
			{
				magicGirls[i] = g._workUser.PartyMemberMagicGirlId(aIdx, i);
				levels[i] = g._workUser.PartyMemberMagicGirlLevel(aIdx, i);
			}
            
			int helperMax = -1;
			bool helperFriend = false;
			bool helperRequest = false;

			// Solo shows the chosen helper in slot 3. Multi leaves it empty and marks it as a
			// request. Any other _playNum keeps slot 3 at 0 with helperMax -1 and both flags
			// false.
			switch (_playNum)
			{
				case EPlayNum.Solo:
					magicGirls[3] = _helper.magicGirl;
					levels[3] = _helper.level;
					helperFriend = _helper.isFriend;
					break;
				case EPlayNum.Multi:
					magicGirls[3] = 0;	// 相手側が決まるまでは、魔法少女を0にしておく
					levels[3] = 0;
					helperMax = -10526881;
					helperRequest = true;
					break;
			}
            g.mdDrawPartyWindow(aX, aY, aIdx, magicGirls, levels, helperMax, helperFriend, helperRequest);
		}

		#endregion (家画面/パーティリスト)
        
		#region (募集条件設定)
        
		private void SettingBegin()
		{
			// D4 pads the stored number to four digits, for example 42 becomes "0042", so leading
			// zeros dropped by int.Parse reappear in the field.
			string pass = String.Format("{0:D4}", _passWord);
			CTextInput.Create(539, 355, 130, KEY_DIR_28, 4, pass, KEY_DIR_8);
		}

		private void SettingEnd()
		{
			// The text is digits only because SettingRun filters it every frame. An empty field
			// keeps the previous _passWord.
			string pass = CTextInput.GetString();
			if (pass != null && pass != string.Empty)
			{
				_passWord = int.Parse(pass);
			}
			CTextInput.Release();
		}

		private int SettingRun()
		{
			string pass = CTextInput.GetString();
			// Strips every non-digit each frame, so typing "1a2" leaves "12".
			CTextInput.SetString(Regex.Replace(pass, "[^0-9]", string.Empty));

		    // During the tutorial the field is inactive, and SettingDraw draws "0000" where it
		    // would be.
		    if (CMenuTutorial.IsRun)
		    {
		        CTextInput.SetActive(false);
		    }
		    else
		    {
		        CTextInput.SetActive(true);
		    }

			// mdTapCtrl reports a tap on entry k of _want_set_tap as 12 + k, so each case adds
			// tapRetTop to the EWantUI index.
			int ret = g.mdTapCtrl(ref this._want_set_tap);
			const int tapRetTop = 12;	// タップの戻り値の先頭

			switch (ret)
			{
				case tapRetTop + (int)EWantUI.Every:
					_wantMember = EWantMember.Every;
					break;
				case tapRetTop + (int)EWantUI.Friend:
					_wantMember = EWantMember.Friend;
					break;
				case tapRetTop + (int)EWantUI.PWChkBox:
					_isPassWord = _isPassWord ? false : true;
					break;
				case tapRetTop + (int)EWantUI.LimitChkBox:
					_isLimitRank = _isLimitRank ? false : true;
					break;
				case tapRetTop + (int)EWantUI.Password:
					break;
				case tapRetTop + (int)EWantUI.RankLimit:
					// Cycles the rank limit upward and wraps from Mithril back to Bronze, which
					// relies on the ranks being consecutive enum values from Bronze to Mithril.
					_limitRank++;
					if (_limitRank > EMagicGirlRank.Mithril)
					{
						_limitRank = EMagicGirlRank.Bronze;
					}
					break;
				// Going back returns a nonzero value to the caller. With the password off, the
				// field is reset to "0000" so SettingEnd stores 0.
				case tapRetTop + (int)EWantUI.AttrPrev:
					if (_isPassWord == false)
					{
						CTextInput.SetString("0000");
					}
					return ret;
				case tapRetTop + (int)EWantUI.AttrDecide:
					// Decide is refused, with 0 returned as though nothing was tapped, while a
					// password is enabled but has fewer than four digits. This matches the
					// disabled button drawn by SettingDraw.
					if (CTextInput.GetString().Length < 4 && _isPassWord)
					{
						return 0;
					}
					if (_isPassWord == false)
					{
						CTextInput.SetString("0000");
					}
					return ret;	// 決定
			}
			// 0 means the dialog stays open. Only back and decide return the nonzero tap value.
			return 0;
		}

		private void SettingDraw(int aX, int aY)
		{
			// The screen is dimmed before the dialog is drawn on top. The dialog's position is the
			// caller's offset plus the layout's window origin.
			g.mdFadeDraw(127);

			aX += CLayoutSetting.MultiSetting.WinX;
			aY += CLayoutSetting.MultiSetting.WinY;

			// フレーム
			MdWinDrawParts parts = new MdWinDrawParts(EWinType.WinZ1, EWinWall.Light);
			g.mdWindowDraw(aX, aY, CLayoutSetting.MultiSetting.WinW, CLayoutSetting.MultiSetting.WinH, ref parts);

			int x = aX + CLayoutSetting.MultiSetting.TitleX;
			int y = aY + CLayoutSetting.MultiSetting.TitleY;

			g.mdSpriteDraw(735, x, y);
			g.mdStringSize(KEY_DIR_13);
			g.mdStringColor(CLayoutSetting.ColWhite);
			g.mdStringDraw(MSG.WAIT_SETTING_TITLE, x + 186, y + KEY_DIR_11, 1);

			x = aX + CLayoutSetting.MultiSetting.Frame1X;
			y = aY + CLayoutSetting.MultiSetting.Frame1Y;
			g.mdSpriteDraw(788, x, y);
			g.mdStringSize(KEY_DIR_12);
			g.mdStringColor(CLayoutSetting.ColWhite);
			g.mdStringDraw(MSG.WAIT_SETTING_MEMBER, x + 118, y + KEY_DIR_18, 1);

			g.mdStringSize(KEY_DIR_10);
			g.mdStringColor(CLayoutSetting.ColWhite);
			// Checkbox positions are written into _want_set_tap here, and SettingRun's mdTapCtrl
			// uses them to decide which entry was tapped.
			_want_set_tap[(int)EWantUI.Every].x = x + CLayoutSetting.MultiSetting.ChkBox10X;
			_want_set_tap[(int)EWantUI.Every].y = y + CLayoutSetting.MultiSetting.ChkBox10Y;
			g.mdStringDraw(MSG.WAIT_SETTING_MEMBER_EVERYONE, _want_set_tap[(int)EWantUI.Every].x + 58, _want_set_tap[(int)EWantUI.Every].y + KEY_DIR_0, 0);

			_want_set_tap[(int)EWantUI.Friend].x = x + CLayoutSetting.MultiSetting.ChkBox11X;
			_want_set_tap[(int)EWantUI.Friend].y = y + CLayoutSetting.MultiSetting.ChkBox11Y;
			g.mdStringDraw(MSG.WAIT_SETTING_MEMBER_FRIEND, _want_set_tap[(int)EWantUI.Friend].x + 58, _want_set_tap[(int)EWantUI.Friend].y + KEY_DIR_0, 0);

			// The two member options act as a radio pair. The selected one gets pattern 790 and
			// the other gets 789, the same pair the checkboxes use for on and off.
			if (_wantMember == EWantMember.Every)
			{
				_want_set_tap[(int)EWantUI.Every].ptn_num = 790;
				_want_set_tap[(int)EWantUI.Friend].ptn_num = 789;
			}
			else
			{
				_want_set_tap[(int)EWantUI.Every].ptn_num = 789;
				_want_set_tap[(int)EWantUI.Friend].ptn_num = 790;
			}

			x = aX + CLayoutSetting.MultiSetting.Frame2X;
			y = aY + CLayoutSetting.MultiSetting.Frame2Y;
			g.mdSpriteDraw(788, x, y);
			g.mdStringSize(KEY_DIR_12);
			g.mdStringColor(CLayoutSetting.ColWhite);
			g.mdStringDraw(MSG.WAIT_SETTING_PASSWORD, x + 118, y + KEY_DIR_18, 1);

			g.mdStringSize(KEY_DIR_10);
			g.mdStringColor(CLayoutSetting.ColWhite);
			_want_set_tap[(int)EWantUI.PWChkBox].x = x + CLayoutSetting.MultiSetting.ChkBox20X;
			_want_set_tap[(int)EWantUI.PWChkBox].y = y + CLayoutSetting.MultiSetting.ChkBox20Y;
			g.mdStringDraw(MSG.WAIT_SETTING_PASSWORD_SET, _want_set_tap[(int)EWantUI.PWChkBox].x + 58, _want_set_tap[(int)EWantUI.PWChkBox].y + KEY_DIR_0, 0);
			_want_set_tap[(int)EWantUI.PWChkBox].ptn_num = (_isPassWord)? 790 : 789;

			x = aX + CLayoutSetting.MultiSetting.Frame3X;
			y = aY + CLayoutSetting.MultiSetting.Frame3Y;
			g.mdSpriteDraw(788, x, y);
			g.mdStringSize(KEY_DIR_12);
			g.mdStringColor(CLayoutSetting.ColWhite);
			g.mdStringDraw(MSG.WAIT_SETTING_RANK_LIMIT, x + 118, y + KEY_DIR_18, 1);

			g.mdStringSize(KEY_DIR_10);
			g.mdStringColor(CLayoutSetting.ColWhite);
			_want_set_tap[(int)EWantUI.LimitChkBox].x = x + CLayoutSetting.MultiSetting.ChkBox30X;
			_want_set_tap[(int)EWantUI.LimitChkBox].y = y + CLayoutSetting.MultiSetting.ChkBox30Y;
			g.mdStringDraw(MSG.WAIT_SETTING_RANK_LIMIT_SET, _want_set_tap[(int)EWantUI.LimitChkBox].x + 58, _want_set_tap[(int)EWantUI.LimitChkBox].y + KEY_DIR_0, 0);
			_want_set_tap[(int)EWantUI.LimitChkBox].ptn_num = (_isLimitRank) ? 790 : 789;

			// The button label is the rank name plus the "or above" suffix. Mithril is the last
			// rank in the cycle, so it gets "のみ" instead.
			string wk = g._workUser.MagicGirlRankString(_limitRank);
			_want_set_tap[(int)EWantUI.RankLimit].name[0] = wk + MSG.WAIT_SETTING_RANK_OVER;
			if (_limitRank == EMagicGirlRank.Mithril)
			{
				_want_set_tap[(int)EWantUI.RankLimit].name[0] = wk + "のみ";
			}

			// Same condition as SettingRun's decide check, so the button looks disabled exactly
			// when tapping it would be refused.
			if (CTextInput.GetString().Length < 4 && _isPassWord)
			{
				_want_set_tap[(int)EWantUI.AttrDecide].SetPtnNo(ETapNew.SquareL, ETapNewState.Disable);
			}
			else
			{
				_want_set_tap[(int)EWantUI.AttrDecide].SetPtnNo(ETapNew.SquareL, ETapNewState.Positive);
			}
			g.mdTapDraw(ref _want_set_tap, true);

			if (CMenuTutorial.IsRun)	// チュートリアル中であれば、パスワードを渡しておく
			{
				g.mdStringSize(KEY_DIR_8);
				g.mdStringColor(CLayoutSetting.ColWhite);
				g.mdStringDraw("0000", 568, 364, 1);
			}
		}

		#endregion (募集条件設定)

		#region (パスワードウィンドウ)

		private void PasswordBegin()
		{
			// Same four-digit field as SettingBegin, opened for entering a room password.
			string pass = String.Format("{0:D4}", _passWord);
			CTextInput.Create(539, 355, 130, KEY_DIR_28, 4, pass, KEY_DIR_8);
		}

		private void PasswordEnd()
		{
			// _isInputPassword is set only by PasswordRun, to true on decide and false on back.
			// Backing out therefore leaves _passWord unchanged.
			if (_isInputPassword)
			{
                string pass = CTextInput.GetString();
				if (pass != null && pass != string.Empty)
				{
					_passWord = int.Parse(pass);
				}
			}
			CTextInput.Release();
		}

		private bool PasswordRun()
		{
			// Non-digits are filtered the same way as in SettingRun. The length check under Decide
			// uses the text read before this frame's filtering.
			string pass = CTextInput.GetString();
			CTextInput.SetString(Regex.Replace(pass, "[^0-9]", string.Empty));

			int ret = g.mdTapCtrl(ref this._password_tap);
			const int tapRetTop = 12;	// タップの戻り値の先頭

			switch (ret)
			{
				case tapRetTop + (int)EPasswordUI.PWChkBox:
					_isPassWord = _isPassWord ? false : true;
					break;
				case tapRetTop + (int)EPasswordUI.Password:
					break;
				// Back also closes the dialog by returning true, but it records that no password
				// was entered.
				case tapRetTop + (int)EPasswordUI.Prev:
					if (_isPassWord == false)
					{
						CTextInput.SetString("0000");
					}
					_isInputPassword = false;
					return true;
				case tapRetTop + (int)EPasswordUI.Decide:
					if (pass.Length < 4 && _isPassWord)
					{
						return false;
					}
					if (_isPassWord == false)
					{
						CTextInput.SetString("0000");
					}
					_isInputPassword = true;
					return true;
			}
			// false keeps the dialog open, which covers no tap, checkbox toggles and refused
			// decides.
			return false;
		}

		private void PasswordDraw(int aX, int aY)
		{
			g.mdFadeDraw(127);

			aX += CLayoutSetting.MultiPassword.WinX;
			aY += CLayoutSetting.MultiPassword.WinY;

			// フレーム
			MdWinDrawParts parts = new MdWinDrawParts(EWinType.WinZ1, EWinWall.Light);
			g.mdWindowDraw(aX, aY, CLayoutSetting.MultiPassword.WinW, CLayoutSetting.MultiPassword.WinH, ref parts);

			int x = aX + CLayoutSetting.MultiPassword.TitleX;
			int y = aY + CLayoutSetting.MultiPassword.TitleY;

			g.mdSpriteDraw(735, x, y);
			g.mdStringSize(KEY_DIR_13);
			g.mdStringColor(CLayoutSetting.ColWhite);
			g.mdStringDraw(MSG.MULTI_USER_PASSWORD_INPUT, x + 186, y + KEY_DIR_11, 1);

			x = aX + CLayoutSetting.MultiPassword.FrameX;
			y = aY + CLayoutSetting.MultiPassword.FrameY;
			g.mdSpriteDraw(788, x, y);
			g.mdStringSize(KEY_DIR_12);
			g.mdStringColor(CLayoutSetting.ColWhite);
			g.mdStringDraw(MSG.WAIT_SETTING_PASSWORD, x + 118, y + KEY_DIR_18, 1);

			g.mdStringSize(KEY_DIR_10);
			g.mdStringColor(CLayoutSetting.ColWhite);
			_password_tap[(int)EPasswordUI.PWChkBox].x = x + CLayoutSetting.MultiPassword.ChkBoxX;
			_password_tap[(int)EPasswordUI.PWChkBox].y = y + CLayoutSetting.MultiPassword.ChkBoxY;
			g.mdStringDraw(MSG.WAIT_SETTING_PASSWORD_SET, _password_tap[(int)EPasswordUI.PWChkBox].x + 58, _password_tap[(int)EPasswordUI.PWChkBox].y + KEY_DIR_0, 0);
			_password_tap[(int)EPasswordUI.PWChkBox].ptn_num = (_isPassWord) ? 790 : 789;


			// Disabled while a password is enabled and shorter than four digits, mirroring
			// PasswordRun's refusal.
			if (CTextInput.GetString().Length < 4 && _isPassWord)
			{
				_password_tap[(int)EPasswordUI.Decide].SetPtnNo(ETapNew.Square, ETapNewState.Disable);
			}
			else
			{
				_password_tap[(int)EPasswordUI.Decide].SetPtnNo(ETapNew.Square, ETapNewState.Positive);
            }
			g.mdTapDraw(ref _password_tap, true);
		}

		#endregion (パスワードウィンドウ)

		#region (待機画面)
		/// <summary>
		/// 待機人数取得
		/// </summary>
		/// <returns></returns>
		int WaitMemberCnt()
		{
			// Counts the four seats for which GSYS.get_chr_join is nonzero.
			int cnt = 0;
			int total = GSYS.get_join_player_cnt();
			for (int i = 0; i < 4; i++)
			{
				if (GSYS.get_chr_join(i) != 0)
				{
					cnt++;
				}
			}
			return cnt;
		}

		/// <summary>
		/// 待機で必要な処理のセットアップ
		/// </summary>
		/// <returns></returns>
		bool WaitBegin(bool aIsWant)
		{
			// Recruiting path: builds the host's front member data and starts a room. It returns
			// false if the party has no front member or the battle data cannot be made.
			if (aIsWant)
			{
				int setMagicGirlIndex = g._workUser.PartyMemberMagicGirlIndex(_partyNo, (int)EFrontier.Front);

				if (setMagicGirlIndex >= 0)
				{
					PhotonBridgeMagickGirlData data = g.mdWorkMakeBattleMagicGirl(setMagicGirlIndex, (int)EFrontier.Front, g._workUser.PartySuperMagicId(_partyNo), g._workUser.PartySuperMagicLevel(_partyNo));
					if (data != null)
					{
						int setMagicGirl = g._workUser.PartyMemberMagicGirlId(_partyNo, (int)EFrontier.Front);
						int priority = setMagicGirl;
						int supercmId = g._workUser.PartySuperMagicId(_partyNo);

						// The host occupies slot Front with its own data, and every other slot is
						// reset to empty so WaitRun fills them as players join.
						_multiMember[(int)EFrontier.Front].Set(g._workUser.id, g._workUser.name, setMagicGirl, PARAM_MAGICGIRL[setMagicGirl].name,
							g._workUser.MagicGirlLevel(setMagicGirlIndex), g._workUser.MagicGirlRank(setMagicGirlIndex), supercmId);

						for (int i = 1; i < CGameSetting.MemberMax; ++i)
						{
							_multiMember[i].Set(0, null, 0, null, 0, EMagicGirlRank.Bronze, 0);		// ナシのデータを設定しておく
						}

                        int aClear = -1;
                        // For an event raid, the stage's usePoint minus one indexes the raid-clear
                        // record. For any other stage, aClear stays -1.
                        if (g.mdWorkGetStageScene(_worldId, _stageId) == EStageScene.EventRaid)
                        {
                            int iRaidIndex = PARAM_STAGE[_stageId].usePoint - 1;
                            aClear = g._workUser.RaidClear(iRaidIndex);
                        }
						PhotonBridgeBattleInitData initial = new PhotonBridgeBattleInitData();
						initial.Init(g._workUser.id, g._workUser.name, _worldId, _stageId, _questId, aClear);

						string sPassWord = (_isPassWord) ? String.Format("{0:D4}", _passWord) : string.Empty;	// パスワード
						int iHelperFriend = (_wantMember == EWantMember.Friend) ? 1 : 0;						// 助っ人申請をフレンドに限定
						int iLimitRank = -1;																	// ルール制限
						// Rank limits map Bronze 0, Silver 1, Gold 2, Platina 3 and Mithril 4. -1
						// is sent when the limit is off.
						if (_isLimitRank)
						{
							switch (_limitRank)
							{
								case EMagicGirlRank.Bronze:
									iLimitRank = 0;
									break;
								case EMagicGirlRank.Silver:
									iLimitRank = 1;
									break;
								case EMagicGirlRank.Gold:
									iLimitRank = 2;
									break;
								case EMagicGirlRank.Platina:
									iLimitRank = 3;
									break;
								case EMagicGirlRank.Mithril:
									iLimitRank = 4;
									break;
							}
						}

						// 募集チェックがオフの場合には、初期化
						if (!m_bRecruitOrder)
						{
							sPassWord = string.Empty;
							iHelperFriend = 0;
							iLimitRank = -1;
						}
                        
						// 開始
						GSYS.photon_game_start(
							0,
							JsonMapper2.ToJson(data),
							JsonMapper2.ToJson(initial),
							PARAM_QUEST[_questId].name,
							g._workUser.name,
							priority,
							PARAM_MAGICGIRL[setMagicGirl].name,
							g._workUser.MagicGirlLevel(setMagicGirlIndex),
							sPassWord,
							iHelperFriend,
							iLimitRank);

						return true;	// ここまでくれば成功!
					}
				}
			}
			else
			{
				// Joining path: requests the room by _userNo and clears all slots, since every
				// seat, including the host's, is read by WaitRun.
				GSYS.join_room(_userNo);

				// 先にクリアしておく
				for (int i = 0; i < CGameSetting.MemberMax; i++)
				{
					_multiMember[i].Set(0, null, 0, null, 0, EMagicGirlRank.Bronze, 0);
				}

				return true;	// ここまでくれば即OK
			}
			return false;
		}

		/// <summary>
		/// 待機画面終了処理
		/// </summary>
		/// <param name="aIsWant"></param>
		void WaitEnd(bool aIsWant,bool aIsCancel)
		{
			if (aIsWant)
			{
			}
			else
			{
			    // Only a cancelled join sends a leave request here. The recruiting side does
			    // nothing.
			    if (aIsCancel)
                {
                    //独自Cancel処理
                    GSYS.photon_room_leave_req();
                }
			}
		}

		void CancelRecruit()
		{
			WaitEnd(true, false);

			// Both cancel paths leave the room, then set GoHomeWait and a GoHomeSub callback that
			// shows a response wait on CServerBridge.LeaveWait and runs GoHome.
			g.gsysWork.photon_room_leave(0);

			g.GoHomeWait = true;
			g.GoHomeSub = () =>
			{
				WaitDisp(EWaitType.Response, "通信中",
					CServerBridge.LeaveWait,
					GoHome,
					1000f, true);
			};
		}

		void CancelJoin()
		{
			WaitEnd(false, true);

            g.gsysWork.photon_room_leave(0);

			g.GoHomeWait = true;
			g.GoHomeSub = () =>
			{
				WaitDisp(EWaitType.Response, "通信中",
					CServerBridge.LeaveWait,
					GoHome,
					1000f, true);
			};
		}

		void GoHome()
		{
			// The flags are cleared before moving home so the pending callback is not run again.
			g.GoHomeWait = false;
			g.GoHomeSub = null;
			g.GoHome(0, 0);
		}

		/// <summary>
		/// 待機画面
		/// </summary>
		/// <returns></returns>
		int WaitRun(bool aIsWant)
		{
			int total = GSYS.get_join_player_cnt();

			// クライアントなら0から
			int i = (aIsWant) ? 1 : 0;	// ラウンジなら1から

			// The host starts at seat 1 because seat 0 holds its own data from WaitBegin. A joiner
			// reads all four seats.
			for (; i < 4; i++)
			{
				if (GSYS.get_chr_join(i) != 0)
				{
					string data = GSYS.get_chr_data(i);
					if( data != null && data != string.Empty )
					{
						// Each joined seat's JSON is decoded into magic-girl data, and the seat id
						// string is parsed as the user id.
						PhotonBridgeMagickGirlData json = JsonMapper2.ToObject<PhotonBridgeMagickGirlData>(data);

						int userId = int.Parse(GSYS.get_chr_id(i));
						string userName = GSYS.get_user_name(i);
						int setMagicGirl = json.girlId;

						_multiMember[i].Set(userId, userName, setMagicGirl, PARAM_MAGICGIRL[setMagicGirl].name, json.lv, (EMagicGirlRank)json.rank, json.actIDSuper);
					}
				}
				else
				{
					// A seat that has emptied is reset only if it still holds a name, which avoids
					// rewriting slots that are already empty.
					if (_multiMember[i].userName != null)
					{
						_multiMember[i].Set(0, null, 0, null, 0, EMagicGirlRank.Bronze, 0);
					}
				}
			}

			// The game status from GSYS is returned for the caller to act on.
			return GSYS.chk_game_status();
		}

		/// <summary>
		/// 待機画面
		/// </summary>
		/// <param name="aIsWant"></param>
		void WaitDraw(bool aIsWant)
		{
			_drawWaitMember((int)EFrontier.Front, USER_KEY_BUTTON_MAX, 160);
			_drawWaitMember((int)EFrontier.Back, 576, 160);
			_drawWaitMember((int)EFrontier.Support, USER_KEY_BUTTON_MAX, 336);
			_drawWaitMember((int)EFrontier.Moderator, 576, 336);

			if (aIsWant)
			{
			}
			else
			{
				// a is the number of frames in 800 ms. At 30 FPS, 1000/30 gives 33 and 800/33
				// gives 24. n then runs 0 to 4 over 120 frames, so the dots cycle from one to
				// five.
				int a = (int)(800 / (1000 / Def.FPS));	// .の表示切り替え
				int n = (DrawCnt % (a * 5)) / a;
				string dot = new string('.', n + 1);
				g.mdStringSize(KEY_DIR_20);
				g.mdStringColor(-256);
				g.mdStringDraw(MSG.MULTI_WAIT_START_WAIT + dot, 456, 544, 0);
			}
		}
		#endregion (待機画面)
	}
}
