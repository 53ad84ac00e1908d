using UnityEngine;

public partial class gameSystem
{
	private partial class CMenuShop : global::gameSystem.CMenuBase
	{
		/// <summary>
		/// Members take implicit values counting up from -1, so STEP_BEGIN is 0, STEP_EXEC 1,
		/// STEP_END 2, STEP_KAKIN 3 and STEP_ERROR 4.
		/// </summary>
		private enum EZ_BUY_STEP
		{
			STEP_EXTRA = -1,
			STEP_BEGIN,
			STEP_EXEC,
			STEP_END,
			STEP_KAKIN,
			STEP_ERROR
		}

		/// <summary>
		/// Implicit values run from -1, so ERR_NO_STONE through ERR_BOX_MAX are 2 to 5, the same
		/// numbers that _drawErrorWindow switches on, and NOTE_OVER_LIMIT is the only negative id,
		/// which _drawCheckAfterWindow tests with m_iNoticeId &lt; 0.
		/// </summary>
		private enum EZ_NOTICE_ID
		{
			NOTE_OVER_LIMIT = -1,
			NOTE_NONE,
			NOTE_DISP_LIMIT,
			ERR_NO_STONE,
			ERR_NO_ETHER,
			ERR_STAMINA_MAX,
			ERR_BOX_MAX
		}

		/// <summary>
		/// Draws the dialog frame and its taps, then picks up to three text lines from iPhase:
		/// phases 5 to 9 give one line, phase 10 gives a notice built from m_iNoticeId, and any
		/// other phase leaves every line empty so only an empty first line is drawn.
		/// </summary>
		private void _drawCheckAfterWindow(int iPhase)
		{
			global::gameSystem.CMenuBase.DialogDraw(ref _shopCheckAfter_tap, true, ref base.m_iWinCount);
			string sz = string.Empty;
			string sz2 = string.Empty;
			string sz3 = string.Empty;
			switch (iPhase)
			{
			case 5:
				sz = global::Msg.MSG.msg_bought_maseki;
				break;
			case 6:
				sz = global::Msg.MSG.msg_bought_stamina;
				break;
			case 7:
				sz = global::Msg.MSG.msg_bought_box;
				break;
			case 8:
				sz = global::Msg.MSG.msg_bought_free_box;
				break;
			case 9:
				sz = global::Msg.MSG.msg_bought_friend;
				break;
			case 10:
				// A negative notice id (NOTE_OVER_LIMIT) shows the two-line rejection; any other
				// id shows the three-line notice that embeds the money limit and the user's
				// payingMonthly value.
				if (m_iNoticeId < 0)
				{
					sz = global::Msg.MSG.msg_buy_reject_1;
					sz2 = global::Msg.MSG.msg_buy_reject_2;
				}
				else
				{
					// The limit is spliced between two message parts, so with m_iMoneyLimit 5000
					// the line is msg_buy_notice_1_1, then "5000", then msg_buy_notice_1_2.
					sz = global::Msg.MSG.msg_buy_notice_1_1 + m_iMoneyLimit.ToString() + global::Msg.MSG.msg_buy_notice_1_2;
					sz2 = global::Msg.MSG.msg_buy_notice_2;
					sz3 = global::Msg.MSG.msg_buy_notice_3_1 + Renvitor.Wk.game_system._workUser.payingMonthly + global::Msg.MSG.msg_buy_notice_3_2;
				}
				break;
			}
			// Checked after the switch so a negative server result wins for every phase: line one
			// becomes the transfer error and the other two lines are cleared, which makes the
			// draws below skip them.
			if (global::gameSystem.CServerBridge.s_iServRet < 0)
			{
				sz = global::Msg.MSG.ERROR_SERVER_TRANS;
				sz2 = sz3 = string.Empty;
			}
			global::gameSystem.CMenuBase.g.mdStringSize(KEY_DIR_8);
			global::gameSystem.CMenuBase.g.mdStringColor(-13172736);
			global::gameSystem.CMenuBase.g.mdStringDraw(sz, 568, 224, 1);
			// The first line is drawn even when empty; the second and third are drawn only when
			// set, all at x 568 with the same last argument.
			if (sz2 != string.Empty)
			{
				global::gameSystem.CMenuBase.g.mdStringDraw(sz2, 568, SYS_KEY_BUTTON_ON, 1);
			}
			if (sz3 != string.Empty)
			{
				// The third line passes its own color to mdStringDrawColor instead of using the
				// color set above for the first two lines.
				global::gameSystem.CMenuBase.g.mdStringDrawColor(sz3, 568, 288, 1, -1373387);
			}
		}

		/// <summary>
		/// Maps m_iNoticeId 2 to 5 to the matching shortage or limit message; any other id draws an
		/// empty string, and unlike _drawCheckAfterWindow the server result is not checked here.
		/// </summary>
		private void _drawErrorWindow()
		{
			global::gameSystem.CMenuBase.DialogDraw(ref _shopCheckAfter_tap, true, ref base.m_iWinCount);
			string empty = string.Empty;
			switch (m_iNoticeId)
			{
			case 2:
				empty = global::Msg.MSG.msg_no_stone;
				break;
			case 3:
				empty = global::Msg.MSG.msg_no_ether;
				break;
			case 4:
				empty = global::Msg.MSG.msg_stamina_max;
				break;
			case 5:
				empty = global::Msg.MSG.msg_box_max;
				break;
			}
			global::gameSystem.CMenuBase.g.mdStringSize(KEY_DIR_8);
			global::gameSystem.CMenuBase.g.mdStringDrawColor(empty, 568, 224, 1, -13172736);
		}

		/// <summary>
		/// Draws one stone shop row at (aX, aY): two sprites, a label, the price line and finally
		/// the scroll list's button drawn at the same origin.
		/// </summary>
		private void _drawStoneList(int aIdx, int aX, int aY, bool aIsSelect)
		{
			global::gameSystem.CMenuBase.g.mdSpriteDraw(800, aX, aY, 100, 100);
			global::gameSystem.CMenuBase.g.mdSpriteDraw(346, aX + KEY_DIR_SHARP, aY + KEY_DIR_4, 79, 79);
			// aIdx must be a valid index into the list returned by m_ShopStoneList.GetList().
			global::gameSystem.ParamShop paramShop = m_ShopStoneList.GetList()[aIdx];
			global::gameSystem.CMenuBase.g.mdStringSize(KEY_DIR_8);
			global::gameSystem.CMenuBase.g.mdStringColor(-13172736);
			// An entry with an empty name is labelled by its amount through msg_shopstone_amount
			// instead, so unnamed stone packs still show a caption.
			if (paramShop.name != string.Empty)
			{
				global::gameSystem.CMenuBase.g.mdStringDraw(paramShop.name, aX + 168, aY + KEY_DIR_4, 0);
			}
			else
			{
				global::gameSystem.CMenuBase.g.mdStringDraw(string.Format(global::Msg.MSG.msg_shopstone_amount, paramShop.amount), aX + 168, aY + KEY_DIR_4, 0);
			}
			// The price uses a different size constant, and the color is set again before drawing
			// it.
			global::gameSystem.CMenuBase.g.mdStringSize(KEY_DIR_12);
			global::gameSystem.CMenuBase.g.mdStringColor(-13172736);
			global::gameSystem.CMenuBase.g.mdStringDraw(string.Format(global::Msg.MSG.msg_shopstone_price, paramShop.price), aX + 192, aY + KEY_DIR_MAX, 0);
			_scrollList.DrawButton(aX, aY);
		}
	}

	private partial class CMenuOther : global::gameSystem.CMenuBase
	{
		/// <summary>
		/// Init multiplies the driver's BGM volume by 1 / DZ_BGM_FIX, which is 2 at 0.5, so a
		/// driver bgm_vol of 0.3 is stored as 0.6 in m_afVolume[0].
		/// </summary>
		public static readonly float DZ_BGM_FIX = 0.5f;

		private int _drawMode;

		private global::UnityEngine.GameObject m_pWindow;

		private global::UnityEngine.GameObject m_pWinObj;

		private global::UnityEngine.GameObject m_pCamObj;

		private global::UnityEngine.Camera m_pWinCam;

		private global::gameSystem.CZMagicDetailWindow m_MagicDetail;

		private global::UnityEngine.GameObject[] m_apToggleGroup;

		private global::UnityEngine.Sprite m_SprWindow;

		private global::UnityEngine.Sprite m_SprOK;

		private global::UnityEngine.Sprite m_SprNG;

		private global::UnityEngine.Sprite[] m_aSprToggle;

		private global::gameSystem.CZFriendList m_FriendList;

		private global::gameSystem.CZCustomWords m_WordsList;

		private global::gameSystem.CScrollList _scrollList;

		private global::gameSystem.CMagicGirlList _magicGirlList;

		private global::gameSystem.CMagicList _magicList;

		private global::gameSystem.CEnemyList _enemyList;

		private global::gameSystem.CAdvList _advList;

		private global::gameSystem.CAdvTypeList _advTypeList;

		private global::System.Collections.Generic.List<int>[] m_aAllAdvList;

		private global::System.Collections.Generic.List<int> m_WorldList;

		private global::System.Collections.Generic.List<int> m_StageList;

		private global::System.Collections.Generic.List<global::gameSystem.ParamMagicGirl> m_GirlCtlgList;

		private global::System.Collections.Generic.List<global::gameSystem.ParamAction> m_MagicCtlgList;

		private global::System.Collections.Generic.List<global::gameSystem.EnemyModel> m_EnemyCtlgList;

		private global::gameSystem.CMagicGirlDetail _girlDetail;

		private int _girlResult;

		private global::gameSystem.CMagicDetail _magicDetail;

		private int _magicResult;

		private global::gameSystem.CEnemyDetail _enemyDetail;

		private int _enemyResult;

		private global::GSYS.FRIEND m_SelectedFriend;

		private global::gameSystem.WorkCustomWords m_SelectedWords;

		/// <summary>
		/// Cached levels in the order BGM, SE, voice, read from the sound driver in Init.
		/// </summary>
		private float[] m_afVolume;

		/// <summary>
		/// Each entry is the matching m_afVolume level times 5, rounded to the nearest integer.
		/// </summary>
		private int[] m_aiSelectedVol;

		private int m_iBackPhase;

		private int m_iNextPhase;

		private bool m_bDrawInput;

		private bool m_bDrawWindow;

		private bool m_bDrawList;

		private bool m_bNoData;

		private string m_strInput;

		private string m_strCode;

		private int m_iServRet;

		private int m_iFriendWaitStep;

		private string m_strWebViewTitle;

		private string m_strWebViewMsg;

		private string m_strHeaderTitle;

		private global::gameSystem.MdWinDrawParts friendFrameParts;

		private global::gameSystem.MdWinDrawParts friendNumParts;

		/// <summary>
		/// Static, so these comparers are shared by every CMenuOther instance rather than set up
		/// per menu.
		/// </summary>
		private static global::System.Comparison<global::gameSystem.ParamMagicGirl> s_girlComparison;

		private static global::System.Comparison<global::gameSystem.ParamAction> s_magicComparison;

		private static global::System.Comparison<global::gameSystem.EnemyModel> s_enemyComparison;

		/// <summary>
		/// Nine taps laid out as a 3 by 3 grid, columns at x 544, 736 and 928 and rows at y 96, 240
		/// and 384; Init hands this table to InitTopTap and Exit resets each entry's temporary
		/// position.
		/// </summary>
		private global::gameSystem.MdTapTbl[] _otherTop_tap = new global::gameSystem.MdTapTbl[9]
		{
			new global::gameSystem.MdTapTbl(global::gameSystem.EZ_MENU_TYPE.OTHER, 544, 96, 22, 10, 869),
			new global::gameSystem.MdTapTbl(global::gameSystem.EZ_MENU_TYPE.OTHER, 736, 96, 23, 11, 870),
			new global::gameSystem.MdTapTbl(global::gameSystem.EZ_MENU_TYPE.OTHER, 928, 96, 24, 12, 871),
			new global::gameSystem.MdTapTbl(global::gameSystem.EZ_MENU_TYPE.OTHER, 544, 240, 25, 13, 872),
			new global::gameSystem.MdTapTbl(global::gameSystem.EZ_MENU_TYPE.OTHER, 736, 240, 26, 14, 873),
			new global::gameSystem.MdTapTbl(global::gameSystem.EZ_MENU_TYPE.OTHER, 928, 240, 27, 15, 874),
			new global::gameSystem.MdTapTbl(global::gameSystem.EZ_MENU_TYPE.OTHER, 544, 384, 28, 16, 875),
			new global::gameSystem.MdTapTbl(global::gameSystem.EZ_MENU_TYPE.OTHER, 736, 384, 29, 17, 876),
			new global::gameSystem.MdTapTbl(global::gameSystem.EZ_MENU_TYPE.OTHER, 928, 384, 30, 18, 877)
		};

		/// <summary>
		/// Four labelled buttons in a 2 by 2 grid, columns at x 284 and 612 and rows at y 240 and
		/// 400; the catalogue and agreement tables below use the same grid.
		/// </summary>
		private global::gameSystem.MdTapTbl[] _friendTop_tap = new global::gameSystem.MdTapTbl[4]
		{
			new global::gameSystem.MdTapTbl(global::gameSystem.ETapColor.Square, 284, 240, 22, 10, 559, global::Msg.MSG.OTHER_FRIEND_LIST, 22),
			new global::gameSystem.MdTapTbl(global::gameSystem.ETapColor.Square, 612, 240, 23, 11, 560, global::Msg.MSG.OTHER_FRIEND_APPROVAL, 22),
			new global::gameSystem.MdTapTbl(global::gameSystem.ETapColor.Square, 284, 400, 24, 12, 561, global::Msg.MSG.OTHER_FRIEND_SEARCH, 22),
			new global::gameSystem.MdTapTbl(global::gameSystem.ETapColor.Square, 612, 400, 25, 13, 579, global::Msg.MSG.OTHER_FRIEND_INVITE, 22)
		};

		/// <summary>
		/// Three buttons in one row at y 320, spaced 328 apart (x 120, 448, 776), the same spacing
		/// as the 2 by 2 grids.
		/// </summary>
		private global::gameSystem.MdTapTbl[] _friendInvite_tap = new global::gameSystem.MdTapTbl[3]
		{
			new global::gameSystem.MdTapTbl(global::gameSystem.ETapColor.Square, 120, 320, 22, 10, 578, "Twitter", 22),
			new global::gameSystem.MdTapTbl(global::gameSystem.ETapColor.Square, 448, 320, 23, 11, 581, "LINE", 22),
			new global::gameSystem.MdTapTbl(global::gameSystem.ETapColor.Square, 776, 320, 24, 12, 568, "メール", 22)
		};

		private global::gameSystem.MdTapTbl[] _profileTop_tap = new global::gameSystem.MdTapTbl[2]
		{
			new global::gameSystem.MdTapTbl(global::gameSystem.ETapColor.Square, 284, 320, 23, 10, 577, global::Msg.MSG.OTHER_PROFILE_USERNAME, 22),
			new global::gameSystem.MdTapTbl(global::gameSystem.ETapColor.Square, 612, 320, 24, 11, 571, global::Msg.MSG.OTHER_PROFILE_GREETING, 22)
		};

		private global::gameSystem.MdTapTbl[] _catalogueTop_tap = new global::gameSystem.MdTapTbl[4]
		{
			new global::gameSystem.MdTapTbl(global::gameSystem.ETapColor.Square, 284, 240, 22, 10, 582, global::Msg.MSG.OTHER_CATALOGUE_SCENARIO, 22),
			new global::gameSystem.MdTapTbl(global::gameSystem.ETapColor.Square, 612, 240, 23, 11, 569, global::Msg.MSG.OTHER_CATALOGUE_GIRL, 22),
			new global::gameSystem.MdTapTbl(global::gameSystem.ETapColor.Square, 284, 400, 24, 12, 573, global::Msg.MSG.OTHER_CATALOGUE_MAGIC, 22),
			new global::gameSystem.MdTapTbl(global::gameSystem.ETapColor.Square, 612, 400, 25, 13, 580, global::Msg.MSG.OTHER_CATALOGUE_MONSTER, 22)
		};

		/// <summary>
		/// Unlike the other grids, the first two entries here swap the 22/10 and 23/11 pairs, and
		/// the last argument differs per button (22, 18, 15, 16).
		/// </summary>
		private global::gameSystem.MdTapTbl[] _agreementTop_tap = new global::gameSystem.MdTapTbl[4]
		{
			new global::gameSystem.MdTapTbl(global::gameSystem.ETapColor.Square, 284, 240, 23, 11, 574, global::Msg.MSG.msg_torrenia_kiyaku, 22),
			new global::gameSystem.MdTapTbl(global::gameSystem.ETapColor.Square, 612, 240, 22, 10, 570, global::Msg.MSG.msg_torrenia_hogo, 18),
			new global::gameSystem.MdTapTbl(global::gameSystem.ETapColor.Square, 284, 400, 24, 12, 583, global::Msg.MSG.msg_torrenia_syouhou, 15),
			new global::gameSystem.MdTapTbl(global::gameSystem.ETapColor.Square, 612, 400, 25, 13, 584, global::Msg.MSG.msg_torrenia_sikin, 16)
		};

		/// <summary>
		/// Two dialog buttons placed by CLayoutSetting: index 0 is the positive OK button and index
		/// 1 the negative cancel button.
		/// </summary>
		private global::gameSystem.MdTapTbl[] _otherYesNo_tap = new global::gameSystem.MdTapTbl[2]
		{
			new global::gameSystem.MdTapTbl(global::gameSystem.CLayoutSetting.DialogYesX, global::gameSystem.CLayoutSetting.DialogBtnY, 23, 11, global::gameSystem.ETapNew.Square, global::gameSystem.ETapNewState.Positive, global::Msg.MSG.dialog_ok),
			new global::gameSystem.MdTapTbl(global::gameSystem.CLayoutSetting.DialogNoX, global::gameSystem.CLayoutSetting.DialogBtnY, 22, 10, global::gameSystem.ETapNew.Square, global::gameSystem.ETapNewState.Negative, global::Msg.MSG.dialog_cancel)
		};

		/// <summary>
		/// Single positive OK button centred by CLayoutSetting.DialogBtnX, for dialogs that only
		/// need acknowledging.
		/// </summary>
		private global::gameSystem.MdTapTbl[] _otherOK_tap = new global::gameSystem.MdTapTbl[1]
		{
			new global::gameSystem.MdTapTbl(global::gameSystem.CLayoutSetting.DialogBtnX, global::gameSystem.CLayoutSetting.DialogBtnY, 22, 10, global::gameSystem.ETapNew.Square, global::gameSystem.ETapNewState.Positive, global::Msg.MSG.dialog_ok)
		};

		private global::gameSystem.MdTapTbl[] _otherBtnBack_tap = new global::gameSystem.MdTapTbl[1]
		{
			new global::gameSystem.MdTapTbl(global::gameSystem.CLayoutSetting.BtnBackX, global::gameSystem.CLayoutSetting.BtnBackY_sub, 31, 19, string.Empty, 759, 32)
		};

		/// <summary>
		/// Close button placed at x 1002, y 0 with a literal label rather than a Msg entry; Init
		/// assigns its sound with SetSe(302).
		/// </summary>
		private global::gameSystem.MdTapTbl[] _webClose_tap = new global::gameSystem.MdTapTbl[1]
		{
			new global::gameSystem.MdTapTbl(1002, 0, 12, 0, global::gameSystem.ETapNew.Diamond, global::gameSystem.ETapNewState.Negative, "閉じる", null, 18)
		};

		/// <summary>
		/// Does nothing itself; the tap tables come from field initializers, and all other state
		/// stays at its default until Init runs.
		/// </summary>
		public CMenuOther()
		{
		}

		/// <summary>
		/// Resets the menu: base state first, then fresh helper lists, cleared flags, cached volume
		/// levels, the top tap table and Phase 0, so it must run before the menu draws or before
		/// Exit uses the lists.
		/// </summary>
		public override void Init()
		{
			base.Init();
			m_pWinObj = null;
			m_pWindow = null;
			// Only the friend list and the custom words list get an Init call here; the other
			// lists are just constructed.
			m_FriendList = new global::gameSystem.CZFriendList();
			m_FriendList.Init();
			m_WordsList = new global::gameSystem.CZCustomWords();
			m_WordsList.Init();
			_scrollList = new global::gameSystem.CScrollList();
			_magicGirlList = new global::gameSystem.CMagicGirlList();
			_magicList = new global::gameSystem.CMagicList();
			_enemyList = new global::gameSystem.CEnemyList();
			_advList = new global::gameSystem.CAdvList();
			_advTypeList = new global::gameSystem.CAdvTypeList();
			m_strInput = string.Empty;
			// The back phase starts at 1 while Phase itself is set to 0 further down.
			m_iBackPhase = 1;
			m_bDrawInput = false;
			m_bDrawWindow = false;
			m_bDrawList = false;
			m_bNoData = false;
			m_afVolume = new float[3];
			// Example: a driver bgm_vol of 0.3 becomes 0.6 here and then RoundToInt(0.6 * 5) = 3
			// in the loop below, while an se_vol of 0.8 gives 4.
			m_afVolume[0] = global::Velroren.SndDrv.bgm_vol * (1f / DZ_BGM_FIX);
			m_afVolume[1] = global::Velroren.SndDrv.se_vol;
			m_afVolume[2] = global::Velroren.SndDrv.voice_vol;
			m_aiSelectedVol = new int[3];
			for (int i = 0; i < 3; i++)
			{
				// Turns each level into a step count in units of one fifth, rounding to the
				// nearest integer.
				m_aiSelectedVol[i] = global::UnityEngine.Mathf.RoundToInt(m_afVolume[i] * 5f);
			}
			InitTopTap(_otherTop_tap, 3);
			m_strHeaderTitle = string.Empty;
			Phase = 0;
			friendFrameParts = new global::gameSystem.MdWinDrawParts(global::gameSystem.EWinType.WinZ3, global::gameSystem.EWinWall.Dark);
			friendNumParts = new global::gameSystem.MdWinDrawParts(global::gameSystem.EWinType.WinZ2, global::gameSystem.EWinWall.Light);
			_webClose_tap[0].SetSe(302);
		}

		/// <summary>
		/// Releases the helper lists and sets each field to null, so Exit must follow Init and run
		/// only once per Init; a second call would dereference the nulled fields.
		/// </summary>
		public override void Exit()
		{
			_scrollList.Exit();
			_scrollList = null;
			_magicGirlList.Release();
			_magicGirlList = null;
			_magicList.Release();
			_magicList = null;
			_enemyList.Release();
			_enemyList = null;
			_advList.Release();
			_advList = null;
			_advTypeList.Release();
			_advTypeList = null;
			// Clears the temporary position of every top tap so that the next Init starts from the
			// table's own coordinates.
			for (int i = 0; i < _otherTop_tap.Length; i++)
			{
				_otherTop_tap[i].ResetTmpPos(null, 0);
			}
		}
	}
}
