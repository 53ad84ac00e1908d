/*
 * Runs the battle screen's menu and HUD layer for one battle. Init loads sprite sheets, resets
 * per-battle state, builds character displays and player portrait images, starts the battle BGM
 * and any tutorial, then finds or creates the battle UI object. Run is called once per tick: it
 * blanks input on a repeated call within one Unity frame, runs the continue and multi-menu
 * dialogs, dispatches on _phase, then animates HP bars and updates names, chat, break effects,
 * damage numbers and drops. Exit undoes Init and nulls the lists and UI reference, so Init (or at
 * least ResetUI) must run again before the next Run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class gameSystem
{
  /// <summary>
  /// 汎用メニュークラス.
  /// </summary>
  public partial class CBtlMenuCtrl : CBtlBase
  {
    /// <summary>
    /// Only the panel constants are read in the code shown: Init uses DZ_PANEL_POS_X and
    /// DZ_PANEL_HEIGHT to place the chat panel.
    /// </summary>
    private const int DZ_CHAIN_HEIGHT = 82;
    private const int DZ_WORDS_NUM = 10;
    private const int DZ_PANEL_POS_X = 448;
    private const int DZ_PANEL_WIDTH = 512;
    private const int DZ_PANEL_HEIGHT = 428;
    private const int DZ_BTN_WIDTH = 224;
    private const int DZ_BTN_HEIGHT = 64;

    /// <summary>
    /// Incremented once at the end of every Run call and reset to 0 by Init.
    /// </summary>
    private int _runCnt;
    /// <summary>
    /// Selects which handler Run dispatches to; Init starts it at EPhase.Run.
    /// </summary>
    private EPhase _phase;
    private int _bgmNo;
    private bool _bgmIsPrio;
    private bool _isBoss;
    private bool _isTutorial;
    private bool _isOnline;
    private string m_sBreakEffect;
    private CMagicGirlImage[][] m_aGirlImage;
    private CZTaskBtlUI m_NewUI;
    private CZShopStoneList m_StoneList;
    private int m_iMoneyLimit;
    private CScrollList _scrollList;
    private ParamShop m_BuyingStone;
    private MdWinDrawParts friendFrameParts;
    /// <summary>
    /// Unity frame number of the last Run call, compared against Time.frameCount to detect a second
    /// call within the same frame.
    /// </summary>
    private int _frameCnt;
    /// <summary>
    /// True when the current Run call repeats a frame; CmdRun then skips polling the top buttons.
    /// </summary>
    private bool _isSameFrame;
    private EZ_AUTO_MODE m_eAutoMode;
    private int m_iWinCount;
    private int m_iAnoCount;
    private int m_iNameCount;
    private List<DamageDisp> _damageList;
    private List<DropDisp> _dropList;
    private MdTapTbl[] _chatMenu_tap;
    private EZ_MENU_STEP m_eMenuStep;
    private SMoveCtrl _waveMoveScale;
    private int _waveNo;
    private int _waveMax;
    private int _waveDispCnt;
    private int _waveDispStep;
    private EDirect _dirType;
    private int _dirStep;
    private int _dirDispCnt;
    private int _dirAlpha;
    private float _dirFadeTime;
    private SMoveCtrl _dirMoveScale;
    private int _dirChNo;
    private string _dirName;
    private string _dirDesc;
    private int _dirChainNum;
    private int _dirFontDisp;
    private int _dirFontWait;
    private float _dirFontTime;
    private int _dirFadeAlpha;
    private int _dirSonicCnt;
    private bool _dirIsCameraChange;
    private int _dirWipeX;
    private string _dirCometEfe;
    private string _dirSonicEfe;
    private string _dirWipeEfe;
    private int _chainAlpha;
    private int _chainScale;
    private EZ_CONTINUE_STEP _continueStep;
    private CTimer _continueTimer;
    private int _loseDispCnt;
    private CMagicStoneShopList m_Shop;
    private EZ_CHAT_STEP m_eChatStep;
    private int m_iSelectedWords;
    private Vector2 m_vPanelDst;
    private Vector2 m_vPanelCur;
    private bool m_bChatStart;
    private EZ_MULTI_MENU_STEP m_eMultiMenuState;
    private bool m_bMultiMenuAlive;
    private string _efeName;
    private EZ_ORDER_STEP m_eOrderStep;

    /// <summary>
    /// 現在実行中のタイムスケール値を取得.
    /// </summary>
    private int _timeScale = 1;

    /// <summary>
    /// Eight display slots indexed by SerialNo, shared by players and enemies; Run updates all
    /// eight every tick.
    /// </summary>
    private CharDisp[] _charDisp = new CharDisp[8];
    private CharTarget[] _charTarget = new CharTarget[8];
    /// <summary>
    /// Two selected-target slots, where -1 means empty; CmdRun clears any slot whose character has
    /// died.
    /// </summary>
    private int[] _tagNo = new int[] { -1, -1 };
    /// <summary>
    /// Three drop counters, seeded by Init from the saved counts.
    /// </summary>
    private int[] _dropCnt = new int[3];

    /// <summary>
    /// Top-right buttons. CmdRun treats tap result 0 as menu, 1 as the speed toggle and 2 as auto;
    /// the auto handler swaps the pattern of element 1, the entry created with pattern 1001.
    /// </summary>
    private MdTapTbl[] _menu_tap = new MdTapTbl[]
    {
      new MdTapTbl(1053, 8, 42, 0, string.Empty, 1003, 32, -1),
      new MdTapTbl(946, 8, 40, 2, string.Empty, 1001, 32, -1),
      new MdTapTbl(839, 8, 41, 1, string.Empty, 1073, 32, -1),
    };

    /// <summary>
    /// Quit-confirmation buttons labelled "return to battle" and "cancel battle".
    /// </summary>
    private MdTapTbl[] _ok_ng_tap = new MdTapTbl[]
    {
      new MdTapTbl(CLayoutSetting.DialogYesX - 16, CLayoutSetting.DialogBtnY + 56, 32, 0, ETapNew.Square, ETapNewState.Positive, "バトルに戻る", null, 20, 0, -1),
      new MdTapTbl(CLayoutSetting.DialogNoX + 16, CLayoutSetting.DialogBtnY + 56, 33, 1, ETapNew.Square, ETapNewState.Negative, "バトルを中止", null, 20, 0, -1),
    };

    /// <summary>
    /// Solo continue buttons: buy magic stones, continue and quit.
    /// </summary>
    private MdTapTbl[] _step1_solo_tap = new MdTapTbl[]
    {
      new MdTapTbl(268, CLayoutSetting.DialogBtnY + 64, 34, 2, ETapNew.Square, ETapNewState.Positive, "魔石を購入", null, 20, 0, -1),
      new MdTapTbl(468, CLayoutSetting.DialogBtnY + 64, 33, 1, ETapNew.Square, ETapNewState.Positive, "コンティニュー", null, 20, 0, -1),
      new MdTapTbl(668, CLayoutSetting.DialogBtnY + 64, 32, 0, ETapNew.Square, ETapNewState.Negative, "やめる", null, 20, 0, -1),
    };

    private MdTapTbl[] _first_continue_tap = new MdTapTbl[]
    {
      new MdTapTbl(468, CLayoutSetting.DialogBtnY, 33, 1, ETapNew.Square, ETapNewState.Positive, "コンティニュー", null, 20, 0, -1),
    };

    private MdTapTbl[] _step1_multi_tap = new MdTapTbl[]
    {
      new MdTapTbl(CLayoutSetting.DialogYesX, CLayoutSetting.DialogBtnY + 64, 33, 1, ETapNew.Square, ETapNewState.Positive, Msg.MSG.dialog_ok, null, 22, 0, -1),
      new MdTapTbl(CLayoutSetting.DialogNoX, CLayoutSetting.DialogBtnY + 64, 32, 0, ETapNew.Square, ETapNewState.Negative, Msg.MSG.dialog_cancel, null, 22, 0, -1),
    };

    private MdTapTbl[] _step2_tap = new MdTapTbl[]
    {
      new MdTapTbl(CLayoutSetting.DialogYesX, CLayoutSetting.DialogBtnY, 35, 0, ETapNew.Square, ETapNewState.Positive, Msg.MSG.dialog_ok, null, 22, 0, -1),
      new MdTapTbl(CLayoutSetting.DialogNoX, CLayoutSetting.DialogBtnY, 36, 1, ETapNew.Square, ETapNewState.Negative, Msg.MSG.dialog_cancel, null, 22, 0, -1),
    };

    private MdTapTbl[] _shopCheckAge_tap = new MdTapTbl[]
    {
      new MdTapTbl(268, CLayoutSetting.DialogBtnY, 34, 10, ETapNew.Square, ETapNewState.Positive, "15歳以下", null, 20, 0, -1),
      new MdTapTbl(468, CLayoutSetting.DialogBtnY, 35, 11, ETapNew.Square, ETapNewState.Positive, "16～19歳", null, 20, 0, -1),
      new MdTapTbl(668, CLayoutSetting.DialogBtnY, 36, 12, ETapNew.Square, ETapNewState.Positive, "20歳以上", null, 20, 0, -1),
    };

    private MdTapTbl[] _shopCheckBuy_tap = new MdTapTbl[]
    {
      new MdTapTbl(CLayoutSetting.DialogYesX, CLayoutSetting.DialogBtnY, 38, 11, ETapNew.Square, ETapNewState.Positive, Msg.MSG.dialog_ok, null, 22, 0, -1),
      new MdTapTbl(CLayoutSetting.DialogNoX, CLayoutSetting.DialogBtnY, 37, 10, ETapNew.Square, ETapNewState.Negative, Msg.MSG.dialog_cancel, null, 22, 0, -1),
    };

    private MdTapTbl[] _shopNoticeOK_tap = new MdTapTbl[]
    {
      new MdTapTbl(CLayoutSetting.DialogBtnX, CLayoutSetting.DialogBtnY, 39, 10, ETapNew.Square, ETapNewState.Positive, Msg.MSG.dialog_ok, null, 22, 0, -1),
    };

    private MdTapTbl[] _shopBtnBack_tap = new MdTapTbl[]
    {
      new MdTapTbl(CLayoutSetting.BtnBackX, CLayoutSetting.BtnBackY, 43, 19, string.Empty, 759, 32, -1),
    };

    private MdTapTbl[] _chatOpen_tap = new MdTapTbl[]
    {
      new MdTapTbl(604, -24, 31, 19, ETapNew.Square, ETapNewState.Positive, "チャット", null, 22, 0, -1),
    };

    /// <summary>
    /// Order buttons: power focus, speed focus, all-attack and all-pass.
    /// </summary>
    private MdTapTbl[] _order_tap = new MdTapTbl[]
    {
      new MdTapTbl(384, 8, 32, 20, ETapNew.Diamond, ETapNewState.Positive, "威力", "重視", 22, 0, -1),
      new MdTapTbl(534, 8, 33, 21, ETapNew.Diamond, ETapNewState.Positive, "速度", "重視", 22, 0, -1),
      new MdTapTbl(684, 8, 34, 22, ETapNew.Diamond, ETapNewState.Positive, "一括", "攻撃", 22, 0, -1),
      new MdTapTbl(834, 8, 35, 23, ETapNew.Diamond, ETapNewState.Positive, "一括", "パス", 22, 0, -1),
    };

    /// <summary>
    /// Sixteen status effect types, in the order given here.
    /// </summary>
    private BuffFlgOrType[] _buffDispTbl = new BuffFlgOrType[]
    {
      new BuffFlgOrType { type = EffectAbilityType.Touketu },
      new BuffFlgOrType { type = EffectAbilityType.Suimin },
      new BuffFlgOrType { type = EffectAbilityType.Chinmoku },
      new BuffFlgOrType { type = EffectAbilityType.Konran },
      new BuffFlgOrType { type = EffectAbilityType.Konran2 },
      new BuffFlgOrType { type = EffectAbilityType.NoHitDamage },
      new BuffFlgOrType { type = EffectAbilityType.NoElement },
      new BuffFlgOrType { type = EffectAbilityType.DestElement },
      new BuffFlgOrType { type = EffectAbilityType.HpPoison },
      new BuffFlgOrType { type = EffectAbilityType.MaMinus },
      new BuffFlgOrType { type = EffectAbilityType.MaPlus },
      new BuffFlgOrType { type = EffectAbilityType.MdMinus },
      new BuffFlgOrType { type = EffectAbilityType.MdPlus },
      new BuffFlgOrType { type = EffectAbilityType.CritMinus },
      new BuffFlgOrType { type = EffectAbilityType.CritPlus },
      new BuffFlgOrType { type = EffectAbilityType.Reflec },
    };

    private string[] _tagEfe = new string[2];
    private LinkedList<CutInCh> _dirCutInCh = new LinkedList<CutInCh>();

    /// <summary>
    /// キャンセルされたか否か.
    /// </summary>
    public bool IsCancel { get; private set; }

    /// <summary>
    /// 結果.
    /// </summary>
    public EResult Result { get; private set; }

    /// <summary>
    /// バトルUIを取得.
    /// </summary>
    public CZTaskBtlUI GetBtlUI()
    {
      return m_NewUI;
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    /// <param name="aChrIdArray">キャラIDの配列.</param>
    /// <param name="aLoadDropCnt">ロード時のドロップ数.</param>
    public void Init(int[] aChrIdArray, List<int> aLoadDropCnt)
    {
      // The sys11 sheet is registered only while the OP_BAT_01 tutorial flag is not yet cleared.
      g.mdIconInit(100, KEY_DIR_20);
      g.mdSpriteEntry(3, "menu/sys02", g._sys02_ptn, 399);
      g.mdSpriteEntry(KEY_DIR_14, "menu/joutai_icon", g._joutai_icon_ptn, 1166);
      g.mdSpriteEntry(KEY_DIR_20, "menu/sprite1", g._sprite1_ptn, 1000);
      g.mdSpriteEntry(KEY_DIR_21, "menu/sprite2", g._sprite2_ptn, 1075);
      g.mdSpriteEntry(KEY_DIR_22, "menu/sprite3", g._sprite3_ptn, 1095);
      g.mdSpriteEntry(KEY_DIR_23, "menu/chat_icon", g._chat_icon_ptn, 1124);
      g.mdSpriteEntry(KEY_DIR_5, "menu/sys16", g._sys16_ptn, 928);
      if (!CMenuTutorial.IsClear(GameClearFlg.OP_BAT_01))
      {
        g.mdSpriteEntry(KEY_DIR_0, "menu/sys11", g._sys11_ptn, 817);
      }

      // The lists are created lazily because Exit sets them to null. Clearing them lets a repeated
      // Init start empty.
      if (_damageList == null)
      {
        _damageList = new List<DamageDisp>();
      }
      _damageList.Clear();
      if (_dropList == null)
      {
        _dropList = new List<DropDisp>();
      }
      _dropList.Clear();

      // Each of the three counters is read by index from the saved list, with 0 passed as the
      // fallback value.
      _dropCnt[0] = ArrayExtension.SafeGet(aLoadDropCnt, 0, 0);
      _dropCnt[1] = ArrayExtension.SafeGet(aLoadDropCnt, 1, 0);
      _dropCnt[2] = ArrayExtension.SafeGet(aLoadDropCnt, 2, 0);

      // Result defaults to Exit, and the battle starts in the input phase at normal speed.
      _runCnt = 0;
      _phase = EPhase.Run;
      Result = EResult.Exit;
      IsCancel = false;
      _timeScale = 1;
      _frameCnt = 0;
      _isSameFrame = false;
      _chatMenu_tap = null;
      m_bChatStart = false;
      // The chat panel starts at x 448, one full panel height (428) above the top edge, with a
      // destination y of 0 so it can slide down into view.
      m_vPanelDst.x = m_vPanelCur.x = DZ_PANEL_POS_X;
      m_vPanelDst.y = 0f;
      m_vPanelCur.y = -DZ_PANEL_HEIGHT;
      m_eMultiMenuState = EZ_MULTI_MENU_STEP.IDLE;
      m_bMultiMenuAlive = false;
      m_eAutoMode = EZ_AUTO_MODE.MANUAL;
      m_sBreakEffect = string.Empty;
      m_iNameCount = 0;

      // Four player slots with two portrait images each. A player SerialNo therefore has to be
      // below 4.
      m_aGirlImage = new CMagicGirlImage[4][];
      for (int i = 0; i < 4; i++)
      {
        m_aGirlImage[i] = new CMagicGirlImage[2];
      }

      _continueStep = EZ_CONTINUE_STEP._MBtlContinue_Idle;

      // For player serial no and side s, the image number is no*2+s and the pattern base is 1211 +
      // imageNo*2. For example, no 1 and side 1 give image 3, sprite key KEY_DIR_25+3 and pattern
      // 1217, so each image reserves two patterns. aChrIdArray must have an entry at every player
      // SerialNo.
      Action<CBtlCharParam> initDispPlayer = aParam =>
      {
        int no = aParam.SerialNo;
        _charDisp[no].Init(no, aChrIdArray[no], KEY_DIR_20);
        _charDisp[no].SetWord(g.mdBattleCustomWord(no));
        for (int side = 0; side < 2; side++)
        {
          int imageNo = no * 2 + side;
          int ptnOffset = imageNo * 2;
          bool isSecond = side != 0;
          m_aGirlImage[no][side] = new CMagicGirlImage();
          m_aGirlImage[no][side].MakeBtl(aChrIdArray[no], isSecond, KEY_DIR_25 + imageNo, 1211 + ptnOffset, 252, 164);
        }
      };
      ArrayExtension.ForEach(mBattle.PlayerParam, param => initDispPlayer(param));

      // Enemy slots are initialised with character id 0 and get no portrait images.
      Action<CBtlCharParam> initDispEnemy = aParam =>
      {
        int no = aParam.SerialNo;
        _charDisp[no].Init(no, 0, KEY_DIR_20);
      };
      ArrayExtension.ForEach(mBattle.EnemyParam, param => initDispEnemy(param));

      _bgmNo = g.mdBattleBgmId(0);
      _bgmIsPrio = false;
      g.mdSoundBgmReq(_bgmNo);

      // The Live2D view is hidden for the battle. Run later disables its interaction while it
      // stays hidden.
      if (g.L2DCam != null)
      {
        g.L2DCam.SetL2DVisible(false);
      }

      // The tutorial is started only when Init reports that a tutorial applies to this quest.
      if (CBtlTutorial.Init(g.mBattleQuestId(), mBattle))
      {
        CBtlTutorial.Start(true);
      }

      // ResetUI runs last, so m_NewUI refers to the live battle UI before the first Run.
      ResetOrderColor();
      ResetUI();
    }

    /// <summary>
    /// バトルUIの再取得.
    /// </summary>
    public void ResetUI()
    {
      // The prefab copy is renamed "BtlUICamera". Later calls therefore find and reuse it instead
      // of instantiating a second one.
      if (GameObject.Find("BtlUICamera") == null)
      {
        GameObject uiObj = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Pref_BtlUI")) as GameObject;
        uiObj.name = "BtlUICamera";
        m_NewUI = uiObj.GetComponentInChildren<CZTaskBtlUI>();
      }
      else
      {
        GameObject uiObj = GameObject.Find("BtlUICamera");
        m_NewUI = uiObj.GetComponentInChildren<CZTaskBtlUI>();
      }
    }

    /// <summary>
    /// 終了処理.
    /// </summary>
    /// <returns>キャンセルされたか否か.</returns>
    public bool Exit()
    {
      // Both the field and Unity's global time scale return to 1, so a 2x speed setting does not
      // carry over past the battle.
      _timeScale = 1;
      Time.timeScale = _timeScale;
      CBtlTutorial.Exit();
      // The lists are nulled here and only recreated by Init, so calling Exit twice without Init
      // in between would fail on Clear.
      _dropList.Clear();
      _dropList = null;
      _damageList.Clear();
      _damageList = null;
      g.mdSpriteFree(KEY_DIR_14);
      g.mdSpriteFree(3);
      g.mdSpriteFree(KEY_DIR_5);
      g.mdSpriteFree(KEY_DIR_21);
      g.mdSpriteFree(KEY_DIR_22);
      g.mdSpriteFree(KEY_DIR_23);
      g.mdIconExit();
      g.mdStringSize(KEY_DIR_12);
      _chatMenu_tap = null;

      // Portraits are released slot by slot with null checks, which covers slots that never had a
      // player.
      for (int i = 0; i < 4; i++)
      {
        if (m_aGirlImage[i] != null)
        {
          for (int j = 0; j < 2; j++)
          {
            if (m_aGirlImage[i][j] != null)
            {
              m_aGirlImage[i][j].Release();
              m_aGirlImage[i][j] = null;
            }
          }
        }
      }
      m_aGirlImage = null;

      // DeleteUI leaves m_NewUI null, and CmdRun dereferences it. ResetUI or Init is needed before
      // running again.
      DeleteUI();
      // Runs after the sprite and portrait references are dropped, so their assets can be
      // unloaded.
      Resources.UnloadUnusedAssets();
      return IsCancel;
    }

    /// <summary>
    /// バトルUIの削除.
    /// </summary>
    public void DeleteUI()
    {
      m_NewUI.DeleteBtlUI();
      m_NewUI = null;
    }

    /// <summary>
    /// メインフレームワークから呼ばれる処理.
    /// </summary>
    /// <returns>キャンセルされたか否か.</returns>
    public bool Run()
    {
      // Saves the shared input state so it can be written back at the end, even when this call
      // zeroes it.
      GameLib _gameLib = g.gameLibWork;
      long joy = _gameLib.joy;
      long joyTrg = _gameLib.joyTrg;
      long joyNowTrg = _gameLib.joyNowTrg;
      // On a second call within one Unity frame, all three input words are zeroed for the
      // duration, so no tap is acted on twice.
      if (_frameCnt != Time.frameCount)
      {
        _frameCnt = Time.frameCount;
        _isSameFrame = false;
      }
      else
      {
        /* 同一フレーム内ならば何も処理しない */
        _gameLib.joy = 0;
        _gameLib.joyTrg = 0;
        _gameLib.joyNowTrg = 0;
        _isSameFrame = true;
      }

      // Party chat is polled only in online battles.
      if (mBattle.IsOnline)
      {
        GetPartyChat();
      }

      // コンティニュー
      if (IsContinueRun())
      {
        ContinueRun();
      }

      if (IsMultiMenuAlive())
      {
        MultiMenuRun();
      }

      // 各状態
      switch (_phase)
      {
        // バトルの処理
        case EPhase.Run:
          // 入力処理
          CmdRun(true);
          break;

        // メニュー中の処理
        case EPhase.Menu:
          // メニュー処理
          MenuRun();
          break;

        // ドーン演出中の処理
        case EPhase.Wave:
          WaveRun();
          break;

        // 演出中の処理
        case EPhase.Direct:
          DirectRun();
          break;

        // 勝利演出中の処理
        case EPhase.Win:
          WinRun();
          break;

        // 休止中の処理
        case EPhase.Sleep:
          break;
      }

      // All eight slots are updated, whether the slot belongs to a player or an enemy.
      for (int i = 0; i < _charDisp.Length; i++)
      {
        _charDisp[i].hpMove.Move(_charDisp[i].hp, 80, 2);
        _charDisp[i].mpMove.Move(_charDisp[i].mp, 80, 2);
        {
          int outDeltaHp = 0;
          if (isPlayerDamage(i, ref outDeltaHp))
          {
            // The number of frames in 300 ms. At an FPS setting of 30 this is about 9, and at 60
            // it is 18.
            int MAX_ANIME_COUNT = (int)(300f / (1000f / Renvitor.Def.FPS));
            // While damage is reported with a non-positive delta, the counter advances each tick
            // and the bar scale follows a half sine from 100 up to 130 and back. At FPS 30, frame
            // 4 gives sin(0.444*pi)*30 = about 29, so the scale is 129. Past the last frame the
            // scale keeps its final value of about 100.
            if (outDeltaHp <= 0)
            {
              _charDisp[i].hpBarAnimeCnt += 1;
              int anime = _charDisp[i].hpBarAnimeCnt;
              if (0 < anime && anime <= MAX_ANIME_COUNT)
              {
                float param = (float)anime / (float)MAX_ANIME_COUNT;
                _charDisp[i].hpBarAnimeScale = 100 + (int)(System.Math.Sin(param * 180 * System.Math.PI / 180) * 30);
              }
            }
          }
          else
          {
            // With no damage pending, the pulse resets so the next hit starts from frame 1 at
            // scale 100.
            _charDisp[i].hpBarAnimeCnt = 0;
            _charDisp[i].hpBarAnimeScale = 100;
          }
        }
        ArrayExtension.SafeCall(_charDisp[i].nameDisp, disp => disp.Update());

        updateCharChat(i);
      }
      // The shared effect, damage-number and drop lists are advanced once per call, after the
      // per-character loop.
      breakEffectCtrl();
      updateDamage();
      updateDrop();

      if (CBtlTutorial.Run())
      {
        TutorialRun();
      }

      // The saved input is written back after all handlers, so other code sees the frame's real
      // input.
      _runCnt++;
      _gameLib.joy = joy;
      _gameLib.joyTrg = joyTrg;
      _gameLib.joyNowTrg = joyNowTrg;

      // Re-applied every call while the Live2D view is hidden.
      if (g.L2DCam != null && !g.L2DCam.GetL2DVisible())
      {
        g.L2DCam.SetInteractive(false);
        g.L2DCam.SetIdleMotion(false);
      }

      return IsCancel;
    }

    /// <summary>
    /// 入力処理.
    /// </summary>
    /// <param name="aIsMenu">メニューオープン可能か否か.</param>
    private void CmdRun(bool aIsMenu)
    {
      // -1 means no tap. The buttons are polled only when no chat, continue or multi-menu dialog
      // is active and the call is not a repeated frame.
      int tap = -1;
      int orderTap = -1;

      if (!IsChatRun() && !IsContinueRun() && !_isSameFrame && !IsMultiMenuAlive())
      {
        tap = g.mdTapCtrl(ref _menu_tap);
      }

      // The menu opens only when the caller allows it and IsPlayFirstBattle is true. Solo battles
      // use the normal menu and online battles use the multi menu.
      if (tap == 0 && aIsMenu)
      {
        // メニュー
        if (g._workUser.IsPlayFirstBattle())
        {
          if (m_NewUI != null)
          {
            m_NewUI.PutUIBack();
          }

          if (!mBattle.IsOnline)
          {
            MenuStart();
          }
          else
          {
            MultiMenuStart();
          }
        }
      }
      else if (tap == 1)
      {
        // 倍速の切り替え
        g.touch_wait(2, 0);
        // Toggles between 1 and 2 and pushes the value into Unity's global time scale.
        _timeScale = _timeScale == 1 ? 2 : 1;
        Time.timeScale = _timeScale;
      }
      else if (tap == 2)
      {
        g.touch_wait(2, 0);
        // The negated IsManual value is passed to SelectorSetManual. The same value picks the
        // button pattern: 1001 when true, 1002 when false.
        bool tmpIsAutoOn = !mBattle.MyParam.IsManual;
        mBattle.MyParam.SelectorSetManual(tmpIsAutoOn, 60);
        if (tmpIsAutoOn)
        {
          _menu_tap[1].SetPtnNo(1001, false);
        }
        else
        {
          _menu_tap[1].SetPtnNo(1002, false);
        }
      }
      else if (orderTap != -1)
      {
        ResetOrderColor();
        _order_tap[orderTap - KEY_DIR_8].color = -1;
        switch (orderTap)
        {
          // 威力重視
          case 20:
            break;
          // 速度重視
          case 21:
            break;
          // 一括攻撃
          case 22:
            break;
          // 一括パス
          case 23:
            break;
        }
      }
      else
      {
        // チャットを挟めるフレームが来るまで
        if (!m_NewUI.IsChatAlive() && !m_NewUI.IsListActive() && !IsChatRun() && !IsContinueRun() && !IsMultiMenuAlive())
        {
          // Each living character gets an input area at its base position, 80 high and 170 wide,
          // scaled by the enemy model size. For example, size 150 gives a width of 255. Sizes
          // below KEY_DIR_ANA_ALL are raised to that value. Dead characters have their target
          // hidden.
          System.Action<CBtlCharParam, bool> setTarget = (aParam, aIsEnable) =>
          {
            int i = aParam.SerialNo;
            if ((aParam.IsDead == false) && (aIsEnable == true))
            {
              int outX = 0;
              int outY = 0;
              getChrBasePos(i, out outX, out outY);
              int outHeadOffsetX = 0;
              int outHeadOffsetY = 0;
              getChrHeadOffset(i, out outHeadOffsetX, out outHeadOffsetY);
              outHeadOffsetY = System.Math.Abs(outHeadOffsetY);

              int percent = 100;
              if (aParam.IsEnemySide)
              {
                var disp = (CBtlEnemyDisp)aParam.Disp;
                if (disp.mModelDat.size != 100)
                {
                  percent = disp.mModelDat.size;
                  if (percent < KEY_DIR_ANA_ALL)
                  {
                    percent = KEY_DIR_ANA_ALL;
                  }
                }
              }

              int width = 170 * percent / 100;
              int height = 80;
              _charTarget[i].Init(outX, outY, width, height);
              g.mdInputAreaReq(KEY_DIR_10 + i, _charTarget[i].x, _charTarget[i].y, _charTarget[i].w, _charTarget[i].h);
            }
            else
            {
              _charTarget[i].Hide();
            }
          };

          // Both sides are passed true, so only death hides a target here.
          ArrayExtension.ForEach(mBattle.PlayerParam, param => setTarget(param, true));
          ArrayExtension.ForEach(mBattle.EnemyParam, param => setTarget(param, true));

          // Taps are ignored during wave transitions. The loop stops at the first triggered area,
          // so one tap selects at most one character. When _setTarget refuses, the target is
          // cleared and sound 176 plays.
          if (mBattle.Step != CBattle.EStep.WaveIn && mBattle.Step != CBattle.EStep.WaveOut)
          {
            for (int i = 0; i < _charTarget.Length; i++)
            {
              if (g.mdInputAreaIsTrg(KEY_DIR_10 + i))
              {
                if (!_setTarget(i))
                {
                  _clrTarget(i);
                  Velroren.SndDrv.se_req_num(176);
                }
                break;
              }
            }
          }
          // Drops any selected target whose character has died since it was chosen.
          foreach (int noRef in _tagNo)
          {
            if (0 <= noRef)
            {
              if (IsChrDead(noRef))
              {
                _clrTarget(noRef);
              }
            }
          }
        }
      }
    }
  }
}
