/*
 * Runs the title screen and the menu screens as per-frame init, ctrl, paint and exit steps, and
 * holds helpers the menus share. The title fades in, waits for a tap that starts the user-data
 * load, then fades out once the load finishes. md_menu_init builds one CMenuBase per menu and
 * picks the first. md_menu_ctrl inits that menu on its first frame, runs it, and then applies any
 * switch left in _MW.typeReq by _mdMenuTypeReq or GoHome. A shortcut phase set with
 * _mdMenuShortCutSet goes to the next menu that inits, and md_menu_exit frees the list, effects,
 * girl image and background.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//	メニュー（ホーム～その他）の切り替えと共通部品
public partial class gameSystem
{
	public WorkUser _workUser;
	private CMenuBase[] _menuList;
	private List<CWidget> _widgetList;
	private CBackGround _backGround;
	private CFadeCtrl mFadeCtrl;
	private CMagicGirlImage _magicGirlImage;
	/// <summary>
	/// Battle-return info. When isRet is set, md_menu_init opens the world menu with a shortcut to
	/// the stored world, stage and quest. mdReturnTitle clears it through _mdMenuBtlRetClear.
	/// </summary>
	private MdBtlRet _mdBtlRet = new MdBtlRet(4);
	private EStaminaMode _staminaMode = EStaminaMode.Normal;
	public GoHomeDelegate GoHomeSub;
	public bool GoHomeWait;
	public bool SilentGirl;
	/// <summary>
	/// Set by mdReturnTitle when no other scene routine takes the return. md_menu_ctrl then sets
	/// gamPha 400 and leaves the menu on its next frame.
	/// </summary>
	private bool _mdMenuTitleReq;
	/// <summary>
	/// md_menu_ctrl clears this on the frame mFadeCtrl.Run reports done, so the fade is not run
	/// again after that.
	/// </summary>
	private bool _menuFadeIn;			// メニューに入った時の明ける途中
	/// <summary>
	/// Title step: 0 fades in, 1 waits for a tap, 2 waits for the load, and 3 fades out before it
	/// returns to 0.
	/// </summary>
	private int _titlePhase;

	public static int DZ_BTM_MENU_OFS;
	public static int DZ_BTM_MENU_WIDTH;
	private static int md_menu_downlaod_flg;
	private static EZ_MENU_STATE ms_eMenuState = EZ_MENU_STATE.MENU_HOME;
	private int m_iLastFace = -1;
	private int m_iLastVoice = -1;
	//	下のメニューボタン 0～5:選択中 6～11:非選択
	private int[] _btnPtnNo = { 607, 608, 609, 610, 611, 612, 613, 614, 615, 616, 617, 618 };
	private int m_webWin = -1;
	private int m_iWinCnt;
	/// <summary>
	/// Effects made by mdMenuEffectMake, keyed by their generated name. This lets mdMenuEffectKill
	/// and md_menu_exit find and destroy them.
	/// </summary>
	private Dictionary<string, GameObject> _menuEffect = new Dictionary<string, GameObject>();
	/// <summary>
	/// Counter added to each effect name and never reset, so two effects with the same number still
	/// get different keys.
	/// </summary>
	private int _menuEffectNo;

	//	今どのメニュー画面か（シーンを足す画面の切り替えに使う）
	public static void SetMenuState(EZ_MENU_STATE aState)
	{
		ms_eMenuState = aState;
	}

	//---------------------------------------------------------------
	//	タイトル
	//---------------------------------------------------------------
	private void md_title_init(GameLib app)
	{
		app.not_flip_cnt = 2;
		_titlePhase = 0;
		// The fade lasts FPS / 2 frames. Step 3 starts the other fade with the negated count.
		mFadeCtrl.Init(Renvitor.Def.FPS / 2, 0);
		mdSoundBgmReq(0);
	}

	//	タップでユーザーデータを読み、読めたら true
	private bool md_title_ctrl(GameLib app)
	{
		switch (_titlePhase)
		{
		case 0:
			if (mFadeCtrl.Run(false)) _titlePhase = 1;
			break;
		case 1:
			// The input area covers the whole 1136x640 screen, so a tap anywhere counts.
			mdInputAreaReq(10, 0, 0, 1136, 640);
			if (app.joyTrg != 0)
			{
				Velroren.SndDrv.se_req_num(301);
				CServerBridge.LoadStart(false);
				// The step moves on in the same frame, so the sound and LoadStart happen only once
				// per tap.
				_titlePhase = 2;
			}
			break;
		case 2:
			if (CServerBridge.LoadWait())
			{
				mFadeCtrl.Init(-(Renvitor.Def.FPS / 2), 0);
				_titlePhase = 3;
			}
			break;
		case 3:
			if (mFadeCtrl.Run(false))
			{
				// Reset before returning true, so the next ctrl call starts again from the fade
				// in.
				_titlePhase = 0;
				return true;
			}
			break;
		}
		return false;
	}

	private void md_title_paint(GameLib app)
	{
		fillRectRGB(0, 0, 1136, 640, unchecked((int)0xff000000), 0, 1);
		mdStringSize(KEY_DIR_20);
		mdStringColor(-1);
		mdStringDraw("TITLE", 568, 240, 1);
		// The prompt blinks: game_timer / 15 changes parity every 15 ticks. For example, ticks
		// 0..14 show it and ticks 15..29 hide it.
		if (_titlePhase == 1 && (game_timer / 15) % 2 == 0)
		{
			mdStringSize(KEY_DIR_12);
			mdStringDraw("TOUCH SCREEN", 568, 440, 1);
		}
		mFadeCtrl.Draw(false);
	}

	//---------------------------------------------------------------
	//	メニュー
	//---------------------------------------------------------------
	private void md_menu_init(GameLib app)
	{
		app.not_flip_cnt = 2;
		// _MW.type indexes this array, so the order here fixes which object each menu type number
		// selects.
		_menuList = new CMenuBase[] {
			new CMenuHome(), new CMenuWorld(), new CMenuMagicGirl(), new CMenuMagic(),
			new CMenuGacya(), new CMenuShop(), new CMenuOther(),
		};
		// The background and girl image are kept if they already exist. Only md_menu_exit frees
		// them.
		if (_backGround == null)
		{
			_backGround = new CBackGround();
			_backGround.MakeNormal(CBackGround.BG_DEFAULT);
		}
		if (_magicGirlImage == null)
		{
			_magicGirlImage = new CMagicGirlImage();
			// Shows the first member of the current party.
			_magicGirlImage.Make(_workUser.PartyMemberMagicGirlId(_workUser.curParty, 0), false, KEY_DIR_26, 1218);
		}
		mdSpriteEntry(2, "menu/sys01", _sys01_ptn, 300);
		mdSpriteEntry(3, "menu/sys02", _sys02_ptn, 399);
		mdSpriteEntry(5, "menu/sys04", _sys04_ptn, 612);
		mdSpriteEntry(7, "menu/sys06", _sys06_ptn, 642);
		mdSpriteEntry(KEY_DIR_0, "menu/sys11", _sys11_ptn, 817);
		mdSpriteEntry(KEY_DIR_5, "menu/sys16", _sys16_ptn, 928);
		mdSpriteEntry(KEY_DIR_14, "menu/joutai_icon", _joutai_icon_ptn, 1166);
		mdSpriteEntry(KEY_DIR_20, "menu/sprite1", _sprite1_ptn, 1000);
		mdSpriteEntry(KEY_DIR_21, "menu/sprite2", _sprite2_ptn, 1075);
		mdSpriteEntry(KEY_DIR_22, "menu/sprite3", _sprite3_ptn, 1095);
		mdSpriteEntry(KEY_DIR_23, "menu/chat_icon", _chat_icon_ptn, 1124);
		mdWidgetListInit();
		_widgetList.Add(new CWidget(_widgetMenuCharBup, 760, 60, 376, 480, 0f));
		_widgetList.Add(new CWidget(_widgetMenuParamWin, 0, -64, 1136, 64));
		_widgetList.Add(new CWidget(_widgetMenuBttomBtn, 0, 640, 1136, 103));
		// Index 2 is the bottom-button widget added just above, so this depends on the add order.
		_widgetList[2].InputTrg(KEY_DIR_26);
		GoHomeWait = false;
		GoHomeSub = null;
		_mdMenuTitleReq = false;
		_MW.phase = 0;
		_MW.typeReq = -1;
		// A return from battle opens the world menu instead of home.
		_MW.type = _mdBtlRet.isRet ? (int)EZ_MENU_TYPE.WORLD : (int)EZ_MENU_TYPE.HOME;
		// Only when no shortcut is already pending, so an earlier request is not overwritten.
		if (_mdBtlRet.isRet && _MW.shortCutPhase == 0)
		{
			_mdMenuShortCutSet(CMenuWorld.PhaseWorldSolo, CMenuWorld.FindShortCutRefCon(_mdBtlRet.worldId, _mdBtlRet.stageId, _mdBtlRet.questId));
		}
		mFadeCtrl.Init(Renvitor.Def.FPS / 4, 0);
		_menuFadeIn = true;
	}

	//	メニューを動かす。メニューの外（バトル・スクリプト・タイトル）へ出るときは true
	private bool md_menu_ctrl(GameLib app)
	{
		// Phase 0 means the current menu has not been inited yet. Init runs here, on the first
		// ctrl frame, not in md_menu_init.
		if (_MW.phase == 0)
		{
			_menuList[_MW.type].Init();
			_mdMenuShortCut();
			_MW.phase = 1;
		}
		if (_menuFadeIn && mFadeCtrl.Run(false)) _menuFadeIn = false;
		//	待ち・エラー表示の間はメニューを止める
		if (!_menuList[_MW.type].ErrorRun() && !_menuList[_MW.type].WaitRun()) _menuList[_MW.type].Run();

		// A title request comes before everything else. gamPha 400 is one of the phases mdIsTitle
		// checks.
		if (_mdMenuTitleReq)
		{
			app.gamPha = 400;
			return true;
		}
		// If the menu's Run moved gamPha off 403, return true so the menu is left.
		if (app.gamPha != 403)
		{
			return true;
		}
		// A switch requested during Run is applied only after Run. The old menu exits, and the new
		// one inits at once and takes any pending shortcut.
		if (_MW.typeReq >= 0)
		{
			_menuList[_MW.type].Exit();
			_MW.type = _MW.typeReq;
			_MW.typeReq = -1;
			app.not_flip_cnt = 2;
			_menuList[_MW.type].Init();
			_mdMenuShortCut();
		}
		return false;
	}

	private void _mdMenuShortCut()
	{
		// A shortcut is used once: its phase and refCon are cleared after the menu receives them.
		if (_MW.shortCutPhase > 0)
		{
			_menuList[_MW.type].ShortCut(_MW.shortCutPhase, _MW.shortCutRefCon);
			_MW.shortCutPhase = 0;
			_MW.shortCutRefCon = 0;
		}
	}

	private void md_menu_paint(GameLib app)
	{
		// Nothing is drawn before the first ctrl frame has inited the menu, or after exit has
		// cleared the list.
		if (_menuList == null || _MW.phase == 0) return;
		_menuList[_MW.type].Draw();
	}

	private void md_menu_exit(GameLib app)
	{
		app.not_flip_cnt = 2;
		_menuList[_MW.type].Exit();
		_menuList = null;
		_MW.phase = 0;
		mdHideBtmText(true);
		// The keys are copied into a new list first, because mdMenuEffectKill removes entries from
		// _menuEffect.
		foreach (string name in new List<string>(_menuEffect.Keys)) mdMenuEffectKill(name);
		if (_magicGirlImage != null)
		{
			_magicGirlImage.Release();
			_magicGirlImage = null;
		}
		if (_backGround != null)
		{
			_backGround.Release();
			_backGround = null;
		}
	}

	//	スクリプトの JUMP_TOP: 今のメニューを最初の画面に戻す
	private void md_menu_reset()
	{
		if (_menuList != null) _menuList[_MW.type].JumpTop();
	}

	//	メニューの切り替え要求（次のフレームの md_menu_ctrl で切り替える）
	private void _mdMenuTypeReq(int aType, int aBasePhase = 0, bool aIsForce = false)
	{
		// Out-of-range types, and calls made when no menu list exists, are ignored.
		if (aType < 0 || _menuList == null || aType >= _menuList.Length) return;
		// Asking for the shown menu again is dropped unless aIsForce or a base phase is given.
		// GoHome passes both, so it applies even when home is already shown.
		if (aType == _MW.type && !aIsForce && aBasePhase == 0) return;
		_MW.typeReq = aType;
		_MW.basePhase = aBasePhase;
	}

	//	切り替え先のメニューで最初に開く画面
	private void _mdMenuShortCutSet(int aPhase, int aRefCon)
	{
		_MW.shortCutPhase = aPhase;
		_MW.shortCutRefCon = aRefCon;
	}

	public void GoHome(int aPhase, int aRefCon)
	{
		_mdMenuTypeReq((int)EZ_MENU_TYPE.HOME, 1, true);
		_mdMenuShortCutSet(aPhase, aRefCon);
	}

	//	バトル帰りの情報を消す
	private void _mdMenuBtlRetClear()
	{
		_mdBtlRet.Init();
	}

	//	画面上の見出し
	private void _mdMenuHeaderDraw(int aY, string aTitle)
	{
		mdSpriteDraw((int)EMenuSprite.INDEX_MENU_HEADER_COMMON, 0, aY, 100, 100, 0);
		mdStringSize(KEY_DIR_12);
		mdStringColor(-1);
		mdStringDraw(aTitle, 568, aY + KEY_DIR_12, 1);
	}

	//	画面下の説明文
	public void mdShowBtmText(string aText)
	{
		CZBottomText.Instance.ShowText(aText);
	}
	public void mdHideBtmText(bool aIsImmediate = false)
	{
		if (CZBottomText.Exists) CZBottomText.Instance.HideText(aIsImmediate);
	}

	public bool mdIsTitle()
	{
		int pha = gameLibWork.gamPha;
		return pha == 400 || pha == 401;
	}
	//	aIsDownload: ダウンロード待ちもバトル中とみなす
	public bool mdIsBattle(bool aIsDownload)
	{
		int pha = gameLibWork.gamPha;
		if (pha == 408) return true;
		// aIsDownload widens the match to 404..408. For example, pha 405 returns true only when
		// aIsDownload is true.
		return aIsDownload && 404 <= pha && pha <= 407;
	}
	public bool mdIsBattleExit()
	{
		int pha = gameLibWork.gamPha;
		return pha == 409 || pha == 410;
	}

	//	今の場面からタイトルに戻る
	public void mdReturnTitle()
	{
		int pha = gameLibWork.gamPha;
		// Each scene has its own return routine. Only when none matches is the return left to
		// md_menu_ctrl through _mdMenuTitleReq.
		if (mdIsBattle(true) || pha == 409) mdBattleReturnTitle();
		else if (pha == 410) mdBattleResultReturnTitle();
		else if (412 <= pha && pha <= 414) mdScriptReturnTitle();
		else _mdMenuTitleReq = true;
		// Cleared in every branch, so the next md_menu_init opens home rather than world.
		_mdMenuBtlRetClear();
	}

	//	スクリプトイベントを流して aReturnPhase に戻る
	private void mdScriptEventStart(string aEventId, int aReturnPhase)
	{
		call_event_id = aEventId;
		return_event_phase = aReturnPhase;
		// 412 lies in the 412..414 range that mdReturnTitle treats as script phases.
		gameLibWork.gamPha = 412;
	}

	//	メニューのエフェクト（data/efe/ef<番号>）を置いて名前を返す
	public string mdMenuEffectMake(int aNo, int aX, int aY, int aZ, int aLayer)
	{
		// {0:000} pads the number to three digits, so aNo 7 loads data/efe/ef007. A missing prefab
		// gives an empty GameObject, so the returned name still works with mdMenuEffectKill.
		GameObject prefab = Resources.Load(string.Format("data/efe/ef{0:000}", aNo)) as GameObject;
		GameObject obj = (prefab != null) ? (GameObject)UnityEngine.Object.Instantiate(prefab) : new GameObject();
		string name = string.Format("menu_efe_{0}_{1}", aNo, _menuEffectNo++);
		obj.name = name;
		// Y is negated, so a larger aY places the effect lower on Unity's upward Y axis.
		obj.transform.localPosition = new Vector3(aX, -aY, aZ);
		obj.layer = aLayer;
		_menuEffect[name] = obj;
		return name;
	}
	public void mdMenuEffectKill(string aName)
	{
		GameObject obj;
		// Null or unknown names are ignored, so killing the same name twice does nothing the
		// second time.
		if (aName != null && _menuEffect.TryGetValue(aName, out obj))
		{
			if (obj != null) UnityEngine.Object.Destroy(obj);
			_menuEffect.Remove(aName);
		}
	}
	//	ヒント（PARAM_TIPS を5秒ごとに替える）
	public void DrawTips(bool aIsFillBlack)
	{
		if (aIsFillBlack) fillRectRGB(0, 0, 1136, 640, 0x7F000000, 0, 1);
		if (PARAM_TIPS == null || PARAM_TIPS.Count == 0) return;
		// The key list is rebuilt when the table's count changes. This also resets the timer so a
		// tip is picked at once.
		if (TipsList == null || TipsList.Count != PARAM_TIPS.Count)
		{
			TipsList = new List<int>(PARAM_TIPS.Keys);
			TipsCount = -1f;
		}
		// Real time is not affected by the time scale. The index moves on at most once per 5
		// seconds and wraps, so with 3 tips index 2 goes to 0.
		if (TipsCount < 0f || Time.realtimeSinceStartup - TipsCount > 5f)
		{
			TipsIndex = (TipsIndex + 1) % TipsList.Count;
			TipsCount = Time.realtimeSinceStartup;
		}
		mdStringSize(KEY_DIR_10);
		mdStringColor(-1);
		mdStringDraw(PARAM_TIPS[TipsList[TipsIndex]].text, 568, 550, 1);
	}
}
