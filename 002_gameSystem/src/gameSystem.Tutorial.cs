/*
 * Maps the TUTO commands of event scripts to menu and battle commands, and keeps the startup
 * tutorial chain and the tap limits used while a tutorial runs. Taps are limited by "WAKU"
 * overlays in _eveOverlay: the first such frame decides which taps pass, and a tap inside it ends
 * the tap wait by removing the frame. CMenuTutorial and CBtlTutorial are static controllers that
 * reach the game system through Renvitor.Wk.game_system. Each one chooses a script with Init,
 * starts it with Start, and calls Run every frame until the script ends, with Draw painting it.
 * Commands travel between the script side and the screens through CmdSend, CmdGet and the done
 * flag. Battle tutorials also change the CBtlCharParam of a character by its number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//	チュートリアル（メニュー・バトル）とタップ制限
public partial class gameSystem
{
	//	スクリプトの TUTO 命令と、メニュー・バトルへ送る命令の対応
	public class TUTO_CMD_TBL
	{
		/// <summary>
		/// The command word exactly as the script writes it.
		/// </summary>
		public string cmdStr;
		public CMenuTutorial.ECmd cmdMenu;
		public CBtlTutorial.ECmd cmdBtl;
		/// <summary>
		/// NONE on one side means that word sends nothing to the menu or to the battle.
		/// </summary>
		public TUTO_CMD_TBL(string aStr, CMenuTutorial.ECmd aMenu, CBtlTutorial.ECmd aBtl)
		{
			cmdStr = aStr; cmdMenu = aMenu; cmdBtl = aBtl;
		}
	}

	//	起動直後に順に流すチュートリアル（type "ADV": mode のスクリプト / "BATTLE": クエスト）
	public class TutorialClearCheckTable
	{
		public GameClearFlg clearFlg;		// 終わったら立てるビット
		public GameClearFlg checkFlg;		// これが立っていたら始める（clearFlg と同じなら最初から）
		public string type;
		public string mode;					// ADV: スクリプトID / BATTLE: バトルチュートリアル "TUTO_n"
		/// <summary>
		/// Of these row values, CBtlTutorial.Init reads only questId, which it matches against the
		/// quest being started.
		/// </summary>
		public int worldId, stageId, questId;
		public int girlId, girlCnt, partyNo;
		public int superMagicId, superMagicLevel;
		/// <summary>
		/// The defaults are girlCnt 1 and 0 for every other number, so ADV rows give only the
		/// flags, type and mode.
		/// </summary>
		public TutorialClearCheckTable(GameClearFlg aClear, GameClearFlg aCheck, string aType, string aMode,
			int aWorldId = 0, int aStageId = 0, int aQuestId = 0, int aGirlId = 0, int aGirlCnt = 1, int aPartyNo = 0, int aSuperId = 0, int aSuperLv = 0)
		{
			clearFlg = aClear; checkFlg = aCheck; type = aType; mode = aMode;
			worldId = aWorldId; stageId = aStageId; questId = aQuestId;
			girlId = aGirlId; girlCnt = aGirlCnt; partyNo = aPartyNo;
			superMagicId = aSuperId; superMagicLevel = aSuperLv;
		}
	}

	/// <summary>
	/// Only the rows up to 画面 carry a menu or battle command; from ボタン待ち on, both sides are NONE.
	/// </summary>
	private TUTO_CMD_TBL[] tuto_cmd_tbl = {
		new TUTO_CMD_TBL("終了", CMenuTutorial.ECmd.End, CBtlTutorial.ECmd.NONE),
		new TUTO_CMD_TBL("ホームへ", CMenuTutorial.ECmd.GotoHome, CBtlTutorial.ECmd.GotoHome),
		new TUTO_CMD_TBL("ADVへ", CMenuTutorial.ECmd.NONE, CBtlTutorial.ECmd.GotoADV),
		new TUTO_CMD_TBL("タイトルへ", CMenuTutorial.ECmd.GotoTitle, CBtlTutorial.ECmd.GotoTitle),
		new TUTO_CMD_TBL("ポーズ", CMenuTutorial.ECmd.NONE, CBtlTutorial.ECmd.PauseOn),
		new TUTO_CMD_TBL("ポーズ解除", CMenuTutorial.ECmd.NONE, CBtlTutorial.ECmd.PauseOff),
		new TUTO_CMD_TBL("画面", CMenuTutorial.ECmd.Phase, CBtlTutorial.ECmd.NONE),
		new TUTO_CMD_TBL("ボタン待ち", CMenuTutorial.ECmd.NONE, CBtlTutorial.ECmd.NONE),
		new TUTO_CMD_TBL("ターン待ち", CMenuTutorial.ECmd.NONE, CBtlTutorial.ECmd.NONE),
		new TUTO_CMD_TBL("超変身待ち", CMenuTutorial.ECmd.NONE, CBtlTutorial.ECmd.NONE),
		new TUTO_CMD_TBL("通信待ち", CMenuTutorial.ECmd.NONE, CBtlTutorial.ECmd.NONE),
		new TUTO_CMD_TBL("成長盤移動待ち", CMenuTutorial.ECmd.NONE, CBtlTutorial.ECmd.NONE),
		new TUTO_CMD_TBL("ゲージ座標", CMenuTutorial.ECmd.NONE, CBtlTutorial.ECmd.NONE),
		new TUTO_CMD_TBL("ゲージロック", CMenuTutorial.ECmd.NONE, CBtlTutorial.ECmd.NONE),
		new TUTO_CMD_TBL("ゲージアンロック", CMenuTutorial.ECmd.NONE, CBtlTutorial.ECmd.NONE),
		new TUTO_CMD_TBL("超魔法ゲージ", CMenuTutorial.ECmd.NONE, CBtlTutorial.ECmd.NONE),
		new TUTO_CMD_TBL("モーション", CMenuTutorial.ECmd.NONE, CBtlTutorial.ECmd.NONE),
		new TUTO_CMD_TBL("オート", CMenuTutorial.ECmd.NONE, CBtlTutorial.ECmd.NONE),
		new TUTO_CMD_TBL("オート解除", CMenuTutorial.ECmd.NONE, CBtlTutorial.ECmd.NONE),
		new TUTO_CMD_TBL("魔法発動", CMenuTutorial.ECmd.NONE, CBtlTutorial.ECmd.NONE),
		new TUTO_CMD_TBL("超変身発動", CMenuTutorial.ECmd.NONE, CBtlTutorial.ECmd.NONE),
		new TUTO_CMD_TBL("エレメントスペル発動", CMenuTutorial.ECmd.NONE, CBtlTutorial.ECmd.NONE),
		new TUTO_CMD_TBL("無敵", CMenuTutorial.ECmd.NONE, CBtlTutorial.ECmd.NONE),
		new TUTO_CMD_TBL("無敵解除", CMenuTutorial.ECmd.NONE, CBtlTutorial.ECmd.NONE),
		new TUTO_CMD_TBL("超変身ゲージ", CMenuTutorial.ECmd.NONE, CBtlTutorial.ECmd.NONE),
		new TUTO_CMD_TBL("エレメント追加", CMenuTutorial.ECmd.NONE, CBtlTutorial.ECmd.NONE),
		new TUTO_CMD_TBL("エレメントリセット", CMenuTutorial.ECmd.NONE, CBtlTutorial.ECmd.NONE),
		new TUTO_CMD_TBL("状態異常付与", CMenuTutorial.ECmd.NONE, CBtlTutorial.ECmd.NONE),
		new TUTO_CMD_TBL("状態異常解除", CMenuTutorial.ECmd.NONE, CBtlTutorial.ECmd.NONE),
		new TUTO_CMD_TBL("クリティカル無効", CMenuTutorial.ECmd.NONE, CBtlTutorial.ECmd.NONE),
		new TUTO_CMD_TBL("クリティカル有効", CMenuTutorial.ECmd.NONE, CBtlTutorial.ECmd.NONE),
		new TUTO_CMD_TBL("サブエレメント有効", CMenuTutorial.ECmd.NONE, CBtlTutorial.ECmd.NONE),
		new TUTO_CMD_TBL("サブエレメント無効", CMenuTutorial.ECmd.NONE, CBtlTutorial.ECmd.NONE),
		new TUTO_CMD_TBL("サブエレメント追加", CMenuTutorial.ECmd.NONE, CBtlTutorial.ECmd.NONE),
		new TUTO_CMD_TBL("超変身解除", CMenuTutorial.ECmd.NONE, CBtlTutorial.ECmd.NONE),
		new TUTO_CMD_TBL("チャットクローズ", CMenuTutorial.ECmd.NONE, CBtlTutorial.ECmd.NONE),
		new TUTO_CMD_TBL("ウェーブ表示", CMenuTutorial.ECmd.NONE, CBtlTutorial.ECmd.NONE),
		new TUTO_CMD_TBL("LIVE2D", CMenuTutorial.ECmd.NONE, CBtlTutorial.ECmd.NONE),
	};

	/// <summary>
	/// Each row's checkFlg is the clearFlg of the row before it, so the rows form a chain that
	/// starts from op-1. The BATTLE row uses the named parameters world 1, stage 101, quest 1011
	/// and girl 101.
	/// </summary>
	private TutorialClearCheckTable[] _tutorialClearCheckTable = {
		new TutorialClearCheckTable(GameClearFlg.OP_ADV_01, GameClearFlg.OP_ADV_01, "ADV", "op-1"),
		new TutorialClearCheckTable(GameClearFlg.OP_BAT_01, GameClearFlg.OP_ADV_01, "BATTLE", "TUTO_1", 1, 101, 1011, 101),
		new TutorialClearCheckTable(GameClearFlg.OP_ADV_02, GameClearFlg.OP_BAT_01, "ADV", "op-2"),
		new TutorialClearCheckTable(GameClearFlg.OP_ADV_03, GameClearFlg.OP_ADV_02, "ADV", "op-3"),
	};
	private int _tutorialClearCheckTableIdx = -1;
	private int _tutorialPhaseChangeCtrlPha;
	private int _gamPhaMem = 402;
	/// <summary>
	/// CMenuTutorial.Start sets this to the running menu tutorial's flag for every tutorial except
	/// the first gacha.
	/// </summary>
	private GameClearFlg tutorialClearFlg = GameClearFlg.Nil;
	private string eve_tuto_act_wait_str = string.Empty;
	private string[] eve_tuto_act_wait_para;
	private float eve_tuto_act_wait_timer;
	private int eve_tuto_menu = -1;
	private int eve_tuto_num;
	private bool tuto_tap_wait;
	/// <summary>
	/// While this is above zero, tuto_tap_wait_ctrl only counts it down by one per call and ignores
	/// touches.
	/// </summary>
	private int tuto_tap_wait_timer;
	public static int next_init_tap_cancel;
	private static int tuto_key_area_x = -1;
	private static int tuto_key_area_y = -1;
	private static int tuto_key_area_time;

	//	タップ待ちの枠（無ければ -1）
	private RectInt _tutoWaku()
	{
		// Only the first "WAKU" overlay counts; any later ones never limit taps.
		foreach (CEveOverlay o in _eveOverlay)
		{
			if (o.kind == "WAKU") return o.rect;
		}
		// Callers test only r.x < 0 to mean that no frame is shown.
		return new RectInt(-1, -1, 0, 0);
	}

	//	チュートリアル中は、枠の中のボタンだけ押せる
	private bool tuto_tap_area_chk(int aIdx, int aX, int aY)
	{
		// Outside a tutorial every tap passes.
		if (!eve_tuto_chk()) return true;
		RectInt r = _tutoWaku();
		// With no frame, taps pass unless the tutorial is waiting for a tap.
		if (r.x < 0) return !tuto_tap_wait;
		// The frame is in screen-offset coordinates, so the offset is taken off first; the edges
		// count as inside, so r = (100, 200, 50, 40) accepts x from 100 to 150.
		int x = aX - screen_ofx, y = aY - screen_ofy;
		return r.x <= x && x <= r.x + r.width && r.y <= y && y <= r.y + r.height;
	}

	//	枠の中が押されたらタップ待ちを終える
	private void tuto_tap_wait_ctrl()
	{
		if (tuto_tap_wait_timer > 0)
		{
			tuto_tap_wait_timer--;
			return;
		}
		// Once the timer has run out, any touch that touch_posi_key_req_chk reports ends the wait.
		if (tuto_tap_wait && touch_posi_key_req_chk() != 0)
		{
			CancelTutoTap();
		}
	}

	//	枠の中のボタンが押された（チュートリアルを次へ）
	public void CancelTutoTap(string aName = "")
	{
		// A second call returns at once, so only the first press removes frames.
		if (!tuto_tap_wait) return;
		tuto_tap_wait = false;
		tuto_tap_wait_timer = 0;
		// The loop runs backwards so that RemoveAt does not skip the element after each one it
		// removes.
		for (int i = _eveOverlay.Count - 1; i >= 0; i--)
		{
			// With an empty aName every frame goes; otherwise only the frames tagged aName go.
			if (_eveOverlay[i].kind == "WAKU" && (aName.Length == 0 || _eveOverlay[i].tag == aName)) _eveOverlay.RemoveAt(i);
		}
	}

	//	UIのタップ（画面座標）を取り消すなら true
	public bool CancelTutoClick(Vector3 aPos)
	{
		// Outside a tutorial no UI click is cancelled.
		if (!eve_tuto_chk()) return false;
		RectInt r = _tutoWaku();
		// With no frame, every click is cancelled while a tap wait is on.
		if (r.x < 0) return tuto_tap_wait;
		// Unlike tuto_tap_area_chk, the position is not shifted by screen_ofx or screen_ofy; the
		// float coordinates are truncated to ints.
		int x = (int)aPos.x, y = (int)aPos.y;
		if (r.x <= x && x <= r.x + r.width && r.y <= y && y <= r.y + r.height)
		{
			// A click inside the frame ends the wait and is let through.
			CancelTutoTap();
			return false;
		}
		return true;
	}

	//-------------------------------------------------------------------
	//	メニューのチュートリアル（"TUTO_MENU_<ビット番号>" のスクリプト t-1xx）
	//-------------------------------------------------------------------
	public class CMenuTutorial
	{
		public enum ECmd
		{
			NONE,
			End,
			GotoHome,
			GotoTitle,
			Phase,
			BRACE,
		}
		/// <summary>
		/// Read on every use, so it follows whatever gameSystem.Awake last stored.
		/// </summary>
		static gameSystem g { get { return Renvitor.Wk.game_system; } }

		/// <summary>
		/// IsFinishTutorial needs all three of these flags cleared.
		/// </summary>
		public static readonly GameClearFlg[] DZ_TUTORIAL_ORDER = {
			GameClearFlg.TUTO_MENU_1ST_GACYA,
			GameClearFlg.TUTO_MENU_1ST_QUEST,
			GameClearFlg.TUTO_MENU_PARTY,
		};
		//	"TUTO_MENU_<番号>" の番号（スクリプト t-1<番号>）。3 は成長盤、9 と 19 はクリアを保存しない
		static readonly GameClearFlg[] DZ_MENU_TUTO = {
			GameClearFlg.TUTO_MENU_EQUIP, GameClearFlg.TUTO_MENU_PARTY, GameClearFlg.TUTO_MENU_GIRL_COMPOSE, GameClearFlg.TUTO_MENU_GROW,
			GameClearFlg.TUTO_MENU_MAGIC_COMPOSE, GameClearFlg.TUTO_MENU_MAGIC_EVOLUTION, GameClearFlg.TUTO_MENU_1ST_GACYA, GameClearFlg.TUTO_MENU_1ST_QUEST,
			GameClearFlg.TUTO_MENU_CHARA_QUEST, GameClearFlg.TUTO_MENU_GIRL_LIST, GameClearFlg.TUTO_MENU_MAGIC_LIST, GameClearFlg.TUTO_MENU_GIRL_DETAIL,
			GameClearFlg.TUTO_MENU_GIRL_AWAKE, GameClearFlg.TUTO_MENU_MEMORYS_RECORD, GameClearFlg.TUTO_MENU_EVENT_REWARD, GameClearFlg.TUTO_MENU_MULTI_WANT,
			GameClearFlg.TUTO_MENU_MULTI_JOIN, GameClearFlg.TUTO_MENU_MULTI_ONLINE, GameClearFlg.TUTO_MENU_MAGIC_DETAIL, GameClearFlg.TUTO_FIRST_BATTLE_RESULT,
		};
		public static bool IsRun;
		/// <summary>
		/// _shown keeps the first gacha flag after it has been shown once, so Init will not choose
		/// it again until Clear.
		/// </summary>
		static GameClearFlg _cur = GameClearFlg.Nil;
		static GameClearFlg _shown = GameClearFlg.Nil;
		static ECmd _cmd = ECmd.NONE;
		static string[] _cmdArg;
		/// <summary>
		/// True whenever no command is waiting to be read.
		/// </summary>
		static bool _cmdDone = true;

		public static bool IsClear(GameClearFlg aFlg)
		{
			// clearFlg is a bit set; any shared bit counts as cleared.
			return (g._workUser.clearFlg & aFlg) != 0;
		}
		public static void FirstClear(GameClearFlg aFlg)
		{
			g._workUser.clearFlg |= aFlg;
		}
		//	最初の流れ（DZ_TUTORIAL_ORDER）が全部終わったか
		public static bool IsFinishTutorial()
		{
			foreach (GameClearFlg f in DZ_TUTORIAL_ORDER) if (!IsClear(f)) return false;
			return true;
		}
		public static bool IsFinishBtlTutorial()
		{
			return IsClear(GameClearFlg.OP_BAT_01) && IsClear(GameClearFlg.TUTO_FIRST_USER_BATTLE);
		}
		//	まだ終わっていなければ、次に流すチュートリアルにする
		public static bool Init(GameClearFlg aFlg)
		{
			// True means the flag is chosen as _cur but not yet started; it is refused when Nil,
			// already cleared, while a tutorial runs, or when it was already shown.
			if (aFlg == GameClearFlg.Nil || IsClear(aFlg) || IsRun || aFlg == _shown) return false;
			_cur = aFlg;
			return true;
		}
		public static void Start(int aIdx, bool aIsForce = false)
		{
			if (_cur == GameClearFlg.Nil || (IsRun && !aIsForce)) return;
			// The flag's position in DZ_MENU_TUTO names the script, e.g. TUTO_MENU_PARTY at index
			// 1 runs "TUTO_MENU_1". A flag missing from the table starts nothing and stays in
			// _cur.
			int no = Array.IndexOf(DZ_MENU_TUTO, _cur);
			if (no < 0) return;
			g.event_tutorial_init("TUTO_MENU_" + no);
			g.event_tutorial_start("TUTO_MENU_" + no, aIdx);
			//	初めてのガチャは引いた時にクリアになる（CMenuGacya）。それまではこの画面で一度だけ流す
			if (_cur != GameClearFlg.TUTO_MENU_1ST_GACYA) g.tutorialClearFlg = _cur;
			else _shown = _cur;
			// _cmdDone is reset so that no command is left pending from an earlier run.
			IsRun = true;
			_cmdDone = true;
		}
		public static void JumpStart(GameClearFlg aFlg)
		{
			// Init already fails while a tutorial runs, so this starts one at index 0 only when
			// none is running.
			if (Init(aFlg)) Start(0, true);
		}
		//	動いている間 true。スクリプトが終わったらクリアにする
		public static bool Run()
		{
			if (!IsRun) return false;
			// The tutorial ends as soon as either the script control returns false or the line
			// event stops; exit is called once, and Run then returns false.
			if (!g.event_tutorial_ctrl() || !g.line_event_now())
			{
				g.event_tutorial_exit();
				IsRun = false;
				// _shown is kept, so a first gacha that ended here is still not offered again.
				_cur = GameClearFlg.Nil;
			}
			return IsRun;
		}
		public static void Draw()
		{
			if (IsRun) g.event_tutorial_paint();
		}
		public static void Clear()
		{
			// IsRun is left as it is; Exit is the call that also stops a running script.
			_cur = GameClearFlg.Nil;
			_shown = GameClearFlg.Nil;
			_cmd = ECmd.NONE;
			_cmdArg = null;
			_cmdDone = true;
		}
		public static void Exit()
		{
			if (IsRun) g.event_tutorial_exit();
			IsRun = false;
			Clear();
		}
		public static void CmdSend(ECmd aCmd, string[] aArg)
		{
			_cmd = aCmd;
			_cmdArg = aArg;
			// Sending NONE counts as done straight away.
			_cmdDone = (aCmd == ECmd.NONE);
		}
		//	受け取った命令は済みになる
		public static string[] CmdGet(out ECmd aCmd)
		{
			aCmd = _cmd;
			string[] arg = _cmdArg;
			if (_cmd != ECmd.NONE)
			{
				// Home and title are acted on here as the command is read; every other command,
				// such as Phase, only goes back to the caller with its arguments.
				if (_cmd == ECmd.GotoHome) g.GoHome(0, 0);
				else if (_cmd == ECmd.GotoTitle) g.mdReturnTitle();
				_cmd = ECmd.NONE;
				_cmdArg = null;
				_cmdDone = true;
			}
			// The arguments were taken before the fields were cleared, so the caller still gets
			// them.
			return arg;
		}
		public static bool IsCmdDone()
		{
			return _cmdDone;
		}
	}

	//-------------------------------------------------------------------
	//	バトルのチュートリアル
	//-------------------------------------------------------------------
	public partial class CBtlTutorial
	{
		public enum ECmd
		{
			NONE,
			GotoHome,
			GotoADV,
			GotoTitle,
			PauseOn,
			PauseOff,
			BRACE,
		}
		static gameSystem g { get { return Renvitor.Wk.game_system; } }
		public static bool IsRun;
		/// <summary>
		/// Set by Init; while it is null, _param returns null and every per-character setter below
		/// does nothing.
		/// </summary>
		static CBattle _battle;
		static string _type = string.Empty;
		static ECmd _cmd = ECmd.NONE;
		static string[] _cmdArg;
		static bool _cmdDone = true;
		/// <summary>
		/// One lock for each character number from 0 to 7.
		/// </summary>
		static bool[] _gaugeLock = new bool[8];
		static int _waitTransNo = -1;
		//	チュートリアルが指定した魔法（キャラ, 魔法番号, 対象）・変身
		public static int[] SelectedMagic = { -1, -1, -1 };
		/// <summary>
		/// Same layout as SelectedMagic; SelectTrans also starts the wait that IsWaitingTrans
		/// reports.
		/// </summary>
		public static int[] SelectedTrans = { -1, -1, -1 };
		public static int SuperGauge = -1;
		public static bool IsWaveDisp;
		public static bool IsChatClose;

		public static bool IsWaitingTrans { get { return _waitTransNo >= 0; } }

		static CBtlCharParam _param(int aNo)
		{
			return (_battle != null) ? _battle.GetParam(aNo) : null;
		}

		//	このクエストにまだ終わっていないバトルチュートリアルがあるか
		public static bool Init(int aQuestId, CBattle aBattle)
		{
			// _type is always overwritten, so a quest with no open tutorial leaves nothing from an
			// earlier quest to Start.
			_battle = aBattle;
			_type = string.Empty;
			foreach (TutorialClearCheckTable t in g._tutorialClearCheckTable)
			{
				// The first BATTLE row for this quest whose flag is not set wins, e.g. quest 1011
				// before OP_BAT_01 is set gives "TUTO_1".
				if (t.type.Equals("BATTLE") && t.questId == aQuestId && (g._workUser.clearFlg & t.clearFlg) == 0)
				{
					_type = t.mode;
					break;
				}
			}
			return _type.Length > 0;
		}
		public static void Start(bool aIsForce)
		{
			if (_type.Length == 0 || (IsRun && !aIsForce)) return;
			// Gauge locks are cleared at every start.
			for (int i = 0; i < _gaugeLock.Length; i++) _gaugeLock[i] = false;
			g.event_tutorial_init(_type);
			g.event_tutorial_start(_type, 0);
			IsRun = true;
		}
		public static bool Run()
		{
			if (!IsRun) return false;
			// As in the menu controller, either end condition stops the tutorial; _type is kept
			// here.
			if (!g.event_tutorial_ctrl() || !g.line_event_now())
			{
				g.event_tutorial_exit();
				IsRun = false;
			}
			return IsRun;
		}
		public static void Draw()
		{
			if (IsRun) g.event_tutorial_paint();
		}
		public static void Exit()
		{
			if (IsRun) g.event_tutorial_exit();
			IsRun = false;
			_battle = null;
			_cmd = ECmd.NONE;
			_cmdArg = null;
			_cmdDone = true;
			_waitTransNo = -1;
		}
		public static void CmdSend(ECmd aCmd, string[] aArg)
		{
			_cmd = aCmd;
			_cmdArg = aArg;
			_cmdDone = (aCmd == ECmd.NONE);
		}
		/// <summary>
		/// Unlike CMenuTutorial.CmdGet, reading does not consume the command; it stays pending
		/// until CmdDone.
		/// </summary>
		public static string[] CmdGet(out ECmd aCmd)
		{
			aCmd = _cmd;
			return _cmdArg;
		}
		public static void CmdDone()
		{
			_cmd = ECmd.NONE;
			_cmdArg = null;
			_cmdDone = true;
		}
		public static bool IsCmdDone()
		{
			return _cmdDone;
		}

		//	ゲージ（キャラ番号 0～7）
		public static void GaugeLock(int aNo)
		{
			// Numbers outside 0 to 7 are ignored, and IsGaugeLock reports false for them.
			if (0 <= aNo && aNo < _gaugeLock.Length) _gaugeLock[aNo] = true;
		}
		public static void GaugeUnlock(int aNo)
		{
			if (0 <= aNo && aNo < _gaugeLock.Length) _gaugeLock[aNo] = false;
		}
		public static bool IsGaugeLock(int aNo)
		{
			return 0 <= aNo && aNo < _gaugeLock.Length && _gaugeLock[aNo];
		}
		public static void GaugeJump(int aNo, float aPos, bool aLockWait)
		{
			CBtlCharParam p = _param(aNo);
			// Only the sign of aPos matters: 0 or below goes to the start line, and anything above
			// goes to the select line.
			if (p != null) p.SetGaugeState(aPos <= 0 ? CBtlCharParam.EGaugeState.StartLine : CBtlCharParam.EGaugeState.SelectLine);
			if (aLockWait) GaugeLock(aNo);
		}
		public static bool IsTurnWaitDone(int aNo, int aTurn)
		{
			CBtlCharParam p = _param(aNo);
			// A missing character or battle counts as done, so the wait cannot hang.
			return p == null || p.Turn >= aTurn;
		}
		public static void SuperGaugeSet(int aValue)
		{
			SuperGauge = aValue;
		}
		public static void SetTransGauge(int aNo, int aValue)
		{
			CBtlCharParam p = _param(aNo);
			if (p != null) p.SetTransGauge(aValue);
		}
		//	チュートリアルが指定したモーション（キャラ番号 → モーション）
		public static Dictionary<int, int> Animation = new Dictionary<int, int>();
		public static void SetAnimation(int aNo, int aMotion)
		{
			Animation[aNo] = aMotion;
		}
		public static void SetManual(int aNo, bool aIsManual)
		{
			CBtlCharParam p = _param(aNo);
			if (p != null) p.SelectorSetManual(aIsManual);
		}
		public static void SelectMagic(int aNo, int aMagic, int aTarget)
		{
			SelectedMagic[0] = aNo; SelectedMagic[1] = aMagic; SelectedMagic[2] = aTarget;
		}
		public static void SelectTrans(int aNo, int aMagic = -1, int aTarget = -1)
		{
			SelectedTrans[0] = aNo; SelectedTrans[1] = aMagic; SelectedTrans[2] = aTarget;
			// IsWaitingTrans stays true until WaitTrans sees the transformation end or SetDeTrans
			// clears it for that character.
			_waitTransNo = aNo;
		}
		//	変身し終わったら true
		public static bool WaitTrans(int aNo)
		{
			CBtlCharParam p = _param(aNo);
			// When there is no parameter, the wait also ends at once.
			if (p == null || p.IsTransingEnd)
			{
				_waitTransNo = -1;
				return true;
			}
			return false;
		}
		public static void SetDeTrans(int aNo)
		{
			if (_waitTransNo == aNo) _waitTransNo = -1;
			// Only the character slot is reset; the magic and target slots keep their values.
			SelectedTrans[0] = -1;
		}
		public static void SetInvincible(int aNo, bool aOn)
		{
			CBtlCharParam p = _param(aNo);
			if (p != null) p.IsInvincible = aOn;
		}
		public static void SetCritDisable(int aNo, bool aOn)
		{
			CBtlCharParam p = _param(aNo);
			if (p != null) p.IsCritDisable = aOn;
		}
		public static void SetSubMagazineDisable(int aNo, bool aOn)
		{
			CBtlCharParam p = _param(aNo);
			if (p != null) p.IsSubMagazineDisable = aOn;
		}
		//	元素を増やす（上限まで）
		public static void AddElement(int aNo, int aAttr, int aNum)
		{
			CBtlCharParam p = _param(aNo);
			if (p == null || p.Elements == null) return;
			MagickAttr attr = (MagickAttr)aAttr;
			int now;
			// An attribute that is not in Elements reads as 0.
			p.Elements.TryGetValue(attr, out now);
			// Without a known maximum the cap equals the new sum, so nothing is cut; e.g. now 2,
			// add 3, max 4 gives 4.
			int max = (p.ElementsMax != null && p.ElementsMax.ContainsKey(attr)) ? p.ElementsMax[attr] : now + aNum;
			p.Elements[attr] = Math.Min(now + aNum, max);
			// The element spells are rebuilt after every change to Elements.
			p.MakeElementSpell();
		}
		public static void AddSubElement(int aNo, int aAttr, int aNum)
		{
			AddElement(aNo, aAttr, aNum);
		}
		public static void ClearElement(int aNo)
		{
			CBtlCharParam p = _param(aNo);
			if (p == null || p.Elements == null) return;
			// The keys are copied first, because setting values while enumerating Keys would
			// throw.
			foreach (MagickAttr k in new List<MagickAttr>(p.Elements.Keys)) p.Elements[k] = 0;
			p.MakeElementSpell();
		}
		//	状態異常の番号（スクリプトの 1～8）→ 効果
		static EffectAbilityType _condType(int aCond)
		{
			// Script numbers 1 to 8 choose these keys, and 0 maps to 0.
			int[] key = { 0, 1, KEY_DIR_8, KEY_DIR_9, KEY_DIR_10, KEY_DIR_11, KEY_DIR_12, KEY_DIR_17, KEY_DIR_18 };
			// Numbers outside 0 to 8 give Nil.
			return (0 <= aCond && aCond < key.Length) ? (EffectAbilityType)key[aCond] : EffectAbilityType.Nil;
		}
		public static void ForceSetCondition(int aNo, int aCond, int aLv, float aValue, float aValue2, float aValue3, float aValue4)
		{
			CBtlCharParam p = _param(aNo);
			// Unlike ForceClrCondition, aCond is cast straight to the effect and not passed
			// through _condType.
			if (p != null) p.ForceSetCondition((EffectAbilityType)aCond, aLv, aNo, 100, aValue, aValue2, aValue3, aValue4);
		}
		public static void ForceClrCondition(int aNo, int aCond)
		{
			CBtlCharParam p = _param(aNo);
			if (p != null) p.ForceClrCondition(_condType(aCond));
		}
		public static void CloseChat()
		{
			// Only the flag is set here; nothing in this class clears it.
			IsChatClose = true;
		}
		public static void WaveDispStart()
		{
			IsWaveDisp = true;
		}
	}
}
