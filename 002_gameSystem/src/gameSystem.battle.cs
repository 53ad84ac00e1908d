/*
 * Holds shared battle state and the controller that builds, runs, saves and tears down a battle.
 * CBtlBase gives every battle object a one-slot message mailbox and a static link to the battle
 * that was built most recently. CBattleSetting holds the animation, effect and voice enums and a
 * per-attribute lookup struct. CBattle.Init reads the quest and restores any offline save before
 * it creates the players, the enemies of the current wave, the UI and the menu, and then saves at
 * once. Ctrl then runs fixed-rate steps every frame, and Exit releases everything Init created.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

public partial class gameSystem
{
	public class CBtlBase
	{
    /// <summary>
    /// Assigned by the CBattle constructor, so every CBtlBase subclass shares whichever battle was
    /// constructed last.
    /// </summary>
    protected static CBattle mBattle;
    /// <summary>
    /// A single pending message; SendMessage overwrites one that has not been read, and
    /// CheckMessage clears it.
    /// </summary>
    private System.Object mMessage;

    protected static gameSystem g => Renvitor.Wk.game_system;

    protected int MessageIParam { get; private set; }
    protected float[] MessageFParam { get; private set; }
    /// <summary>
    /// Called with no floats, params yields an empty array rather than null, so a later
    /// CheckMessage that passes a float fails for that message.
    /// </summary>
    public void SendMessage(System.Object aMessage, int aIParam = 0, params float[] aFParam)
    {
      mMessage = aMessage;
      MessageIParam = aIParam;
      MessageFParam = aFParam;
    }
    public void ClrMessage()
    {
      mMessage = null;
    }
    /// <summary>
    /// Consumes the pending message even when it does not match, so only one check per message can
    /// succeed. The stored message must be of type T or the cast throws. Example: after
    /// SendMessage(m, 0, 1.5f, 3f), CheckMessage(m, null, 3f) returns true and CheckMessage(m,
    /// null, 2f) returns false.
    /// </summary>
    protected bool CheckMessage<T>(T aMessage, int? aIParam = null, float? aFParam = null)
    {
      bool rc = false;
      if (mMessage != null)
      {
        T msg = (T)mMessage;
        // Cleared before comparing, so a failed match also discards the message.
        mMessage = null;

        if (msg.Equals(aMessage))
        {
          rc = true;
          if (aIParam != null && MessageIParam != aIParam)
          {
            rc = false;
          }
          // Runs only when a float was asked for and floats were sent; it returns true if any sent
          // float equals it.
          if (aFParam != null && MessageFParam != null)
          {
            rc = false;
            foreach (var mf in MessageFParam)
            {
              if (mf == aFParam)
              {
                rc = true;
              }
            }
          }
        }
      }
      return rc;
    }
	}

	#region サブ構造定義
	public partial class CBattleSetting
	{
		/// <summary>
		/// Monster entries restart at 0, so their values overlap the character entries, e.g.
		/// MON_DMG and CLEAR are both 1.
		/// </summary>
		public enum EAnimeAct
		{
			//--- キャラクター
			IDLE = 0,					// 待機
			CLEAR,						// バトルクリア
			MK_BOSS,					// ボス出現時
			RUN,						// 走り
			WALK,						// 歩き
			ATK1,						// 攻撃１
			ATK2,						// 攻撃2
			ATK3GO,	    				// 最終攻撃１
			ATK3,						// 最終攻撃２
			ATK3CRIT,					// 最終攻撃２（クリティカル）
			ATK3BACK,					// 最終攻撃３（戻り）
			MGC1,						// 属性魔法１
			MGC2,						// 属性魔法２
			MGC3,						// 属性魔法３
			SMGC1,						// 究極魔導１
			SMGC2,						// 究極魔導２
			SMGC3,						// 究極魔導３
			SP1,						// スペシャル１
			SP2,						// スペシャル2
			SP3,						// スペシャル３
			NR,							// 行動不能
			DMG,						// ダメージ
			BDMG,						// バトルダメージ
			DOWN,						// ダウン
			DOWN_WAIT,					// ダウン中
			DEATH,						// 戦闘不能
			DEATH_WAIT,					// 戦闘不能中
			DYING,						// チアー
			REV,						// 蘇生
			CANCEL,						// 蘇生キャンセル
			RUN_STOP,					// 走り止め
			APPEAR,						// 登場
			SPECIAL1_RDY,			    // スペシャル１発動準備
			SPECIAL1,					// スペシャル１発動
			SPECIAL2_RDY,				// スペシャル２発動準備
			SPECIAL2,					// スペシャル２発動
			SPECIAL3_RDY,				// スペシャル３発動準備
			SPECIAL3,					// スペシャル３発動
            SPECIAL4_RDY,               // スペシャル4発動準備
            SPECIAL4,                   // スペシャル4発動
            SPECIAL5_RDY,               // スペシャル5発動準備
            SPECIAL5,                   // スペシャル5発動

            //--- モンスター
            MON_IDLE = 0,				// 待機
            MON_DMG,					// ダメージ
            MON_DEATH,					// 戦闘不能
            MON_ATK_WAIT_1,				// 攻撃１　構え
            MON_ATK_1,					// 攻撃１
            MON_ATK_WAIT_2,				// 攻撃２　構え
            MON_ATK_2,					// 攻撃２
            MON_ATK_WAIT_3,				// 攻撃３　構え
            MON_ATK_3,					// 攻撃３
            MON_ATK_WAIT_4,				// 攻撃４　構え
            MON_ATK_4,					// 攻撃４
            MON_ATK_WAIT_5,				// 攻撃５　構え
            MON_ATK_5,					// 攻撃５
            MON_ATK_WAIT_6,				// 攻撃６　構え
            MON_ATK_6,					// 攻撃６
            MON_ATK_WAIT_7,				// 攻撃７　構え
            MON_ATK_7,					// 攻撃７
            MON_ATK_WAIT_8,				// 攻撃８　構え
            MON_ATK_8,					// 攻撃８
            MON_ATK_WAIT_9,				// 攻撃９　構え
            MON_ATK_9,					// 攻撃９
            MON_ATK_WAIT_10,			// 攻撃１０　構え
            MON_ATK_10,					// 攻撃１０
            MON_ATK_WAIT_11,			// 攻撃１１　構え
            MON_ATK_11,					// 攻撃１１
            MON_TRANS,					// 変身
		}
      /// <summary>
      /// Entries without an explicit value count up from the one before, e.g. TransWater is 291.
      /// The Fire variants are aliases of the base entries, so MagickStandByFire equals
      /// MagickStandBy, which is 1.
      /// </summary>
      public enum EAttackEffect
      {
        None = 0,
        MagickStandBy,
        MagickExec,
        SuperStandBy,
        SuperExec,
        TransStandBy,
        TransExec,
        ReTrans,
        GaugeMax,
        GirlDead,
	    ef010,
        EnemyDead,
        Appear,
        AttackAxe,
        AttackScythe,
        AttackGun,
        AttackStick,
        AttackSword,
        AttackSpear,
        AttackBow,

        Win = 317,
        Lose = 318,

        TransFire = 290,
        TransWater,
        TransWind,
        TransLight,
        TransDark,

        /// <summary>
        /// An enum member can refer to one declared later, so TransAura takes TransAuraFire's
        /// value, 344.
        /// </summary>
        TransAura = TransAuraFire,
        TransAuraFire = 344,
        TransAuraWater = 328,
        TransAuraWind = 345,
        TransAuraLight = 346,
        TransAuraDark = 347,

        MagickStandByFire = MagickStandBy,
        MagickStandByWater = 329,
        MagickStandByWind,
        MagickStandByLight,
        MagickStandByDark,

        TransStandByFire = TransStandBy,
        TransStandByWater = 333,
        TransStandByWind,
        TransStandByLight,
        TransStandByDark,

        TransExecFire = TransExec,
        TransExecWater = 337,
        TransExecWind,
        TransExecLight,
        TransExecDark,

        PreMotionS = 361,
        PreMotionM,
        PreMotionL,

      }
		/// <summary>
		/// Element pairs run fire, wind, water, which differs from VoidSpell's fire, water, wind
		/// order.
		/// </summary>
		public enum EMGBattleVoice
		{
			FIRE_1,
			FIRE_2,
			WIND_1,
			WIND_2,
			WATER_1,
			WATER_2,
			LIGHT_1,
			LIGHT_2,
			DARK_1,
			DARK_2,
			NATIVE_1,
			NATIVE_2,
			SUPER,
			TRANS,
			WIN_1,                              //Win_Attack
			WIN_2,                              //Win_Damage
			NORMAL,                             //Battle_Normal
			HEAL,                               //Battle_Heal
			DAMAGE,                             //Battle_Damage
			DEATH,                              //Battle_Dead
			YES,                                //Battle_Huton
			NO,                                 //Battle_Merancori
			SHOCK,                              //Battle_Shock
			HELLO,                              //Battle_Appear
			JOY,                                //Battle_Heart
			NORMAL_2,                           //Battle_Winner
			NORMAL_3,                           //Battle_Wait

			DAMAGE_2,                           //Battle_Prepare
			DAMAGE_3,                           //Battle_Damage2
			MY_INFO,                            //Battle_MagicGirl

			/// <summary>
			/// Declared last, so it equals the number of voice entries, 30, and can size an array.
			/// </summary>
			Max,
		}
		//魔導書索引テーブル
		[System.Serializable]
		public struct VoidSpell
		{
			public int elmNum;
			public int fire;			// 火
			public int water;			// 水
			public int wind;			// 風
			public int light;			// 光
			public int dark;			// 闇

			public VoidSpell(int aNum,int aFire,int aWater,int aWind,int aLight,int aDark)
			{
				elmNum = aNum;
				fire = aFire;
				water = aWater;
				wind = aWind;
				light = aLight;
				dark = aDark;
			}
			/// <summary>
			/// Any attribute outside the five listed falls back to the fire ID; elmNum is not
			/// consulted.
			/// </summary>
			public int GetActID(MagickAttr aAttr)
			{
				switch( aAttr ){
					case MagickAttr.Fire:		return fire;
					case MagickAttr.Water:		return water;
					case MagickAttr.Wind:		return wind;
					case MagickAttr.Light:		return light;
					case MagickAttr.Dark:		return dark;
				}
				return fire;
			}
		}
	}
	#endregion

	[Serializable]
	public sealed partial class CBattle : CBtlBase
	{
		//------------------------------------------------------
		//--- 総和

    CCoroutine mCor = new CCoroutine(null);
		/// <summary>
		/// Collects real frame time, which CtrlOffline spends in steps of 1/FPS.
		/// </summary>
		private float mDeltaTimeCount;
		/// <summary>
		/// Seeded in Init from four values stored on the battle work quest.
		/// </summary>
		public CRandomEx RandomEx { get; private set; }

		//------------------------------------------------------
		//--- 状態取得

		public bool IsOnline { get; private set; }		// オンライン
		public bool IsPause { get; set; }				// ポーズ中
		public bool IsTutorial { get; set; }			// チュートリアル中
    public bool IsOPBattle { get; set; }			// OPバトル中
    public EStep Step { get; private set; }			// バトルステップ
		public bool IsBreak { get; private set; }

		//------------------------------------------------------
		//--- 情報取得

		public int			CurWave		{ get; private set; }	//現在のウェーブ
		public int			WaveMax		{ get; private set; }
		public int			PlayerMax	{ get; private set; }
		/// <summary>
		/// Counts display objects, which createEnemy rebuilds for each wave.
		/// </summary>
		public int			EnemyMax	{ get { return mEnemyCharDisp.GetCount(); } }
		public MagickAttr[] SubElements { get { return mSubElements; } }		//装備中の属性の配列
		public CBtlCharParam MyParam	{ get { return mMyPlayer; } }
		public int ChainNum			{ get; private set; }
		public int ChainTimer		{ get; private set; }
		public bool IsChain			{ get { return ChainTimer > 0; } }
		public WorkQuest Quest		{ get; private set; }
		public List<int> PartyES	{ get; private set; }
		public BtlShake Shake		{ get { return mShake; } }
		public CBtlMenuCtrl MenuCtrl { get { return mMenuCtrl; } }
		public CBtlCharParam[] PlayerParam { get { return mPlayerCharParam; } }
		public CBtlCharParam[] EnemyParam { get { return mEnemyCharParam; } }
    /// <summary>
    /// Players come first, then enemies; each call concatenates the arrays held at that moment.
    /// </summary>
    public IEnumerable<CBtlCharParam> AllParam { get { return mPlayerCharParam.Concat(mEnemyCharParam); } }
		public CBtlCharDisp[] PlayerDisp { get { return mPlayerCharDisp; } }
		public CBtlCharDisp[] EnemyDisp { get { return mEnemyCharDisp; } }
    public IEnumerable<CBtlCharDisp> AllDisp { get { return mPlayerCharDisp.Concat(mEnemyCharDisp); } }
		public int Winner { get; private set; }
		public int LastAttacker { get; set; }
		public bool IsBoss { get { return g.mdBattleIsBoss(CurWave); } }
		/// <summary>
		/// CurWave is zero-based: with WaveMax 3 this is true at CurWave 2.
		/// </summary>
		public bool IsLastWave { get { return CurWave + 1 == WaveMax; } }

		//------------------------------------------------------
		//--- 各クラス

		private string mBeforeSendStr = string.Empty;
		private int mBeforeSendWave = -1;
		private List<CBtlCmd> mGetCndList = new List<CBtlCmd>();	//受信文字列
		private List<CBtlCmd> mGetCmdList = new List<CBtlCmd>();	//受信文字列
		private CBtlCharParam[] mPlayerCharParam;						//プレイヤーのキャラクター情報
		private CBtlCharParam[] mEnemyCharParam;						//敵のキャラクター情報
		private CBtlCharParam mMyPlayer;								//自分のパラメータ
		private CBtlMapDisp mMapDisp;									//マップクラス
		private CBtlCharDisp[] mPlayerCharDisp;							//プレイヤーのキャラクター表示クラス
		private CBtlCharDisp[] mEnemyCharDisp;							//敵のキャラクター表示クラス
		private GameObject mCameraBG;									//カメラ背景用
		private GameObject mCameraFG;									//カメラ前景用
		private GameObject mDebugEffTest;
		public GameObject mShakeObj;
		public BtlShake mShake;											//揺れ判定のクラス
		private CBtlMenuCtrl mMenuCtrl;									//メニュークラス
		private GameObject mPrefBtlUI;									//削除時、破棄用
		private CZElementMng mElementMng;								//属性管理
		private CZExButton mExButton;									//エクシードボタン管理
		private MagickAttr[] mSubElements;

		public int continue_online_wait = 0;
		public int wave_no_work = 0;

		//------------------------------------------------------
		//--- 作業用

		private int mCmdId;
		private int mDebugDispChangeCnt;
		/// <summary>
		/// Every display group starts enabled.
		/// </summary>
		private DispFlg mDebugDispFlg = DispFlg.Map | DispFlg.Player | DispFlg.Enemy | DispFlg.Menyu;
		private int endCheck_time;

		//--- オンライン
		public static int continue_recover_time = 0;
		/// <summary>
		/// Static and sized by MG_MAX; ply_continue_wait_init zeroes it at the start of each Init.
		/// </summary>
		public static int[] ply_continue_timer = new int[(int)CBattleSetting.EMagicGirlID.MG_MAX];
		private static int com_send_hp_wait = 0;
		private static int next_online_on = 0;
		private static int off_line_connect_timer = 0;
		private static int CtrlOnlineNullCnt = 0;
		private static int call_photon_timer = 0;
		private static int ctrl_online_flg = 0;

		/// <summary>
		/// Sized for every girl plus every enemy slot; non_hp_reset_time sets each wait to 500 and
		/// each count to 0.
		/// </summary>
		private static int[] char_hp_wait = new int[(int)gameSystem.CBattleSetting.EMagicGirlID.MG_MAX + (int)gameSystem.CBattleSetting.EEnemyIndex.ENEMY_MAX];
		private static int[] char_hp_cnt = new int[(int)gameSystem.CBattleSetting.EMagicGirlID.MG_MAX + (int)gameSystem.CBattleSetting.EEnemyIndex.ENEMY_MAX];

		/// <summary>
		/// Static deadlines; the reset methods move them to the current time plus 12 seconds.
		/// </summary>
		private static DateTime oya_no_response_time = DateTime.Now;
		private static DateTime oya_not_wave_time = DateTime.Now;
		private static DateTime end_check_time = DateTime.Now;
		private int contine_wait_flg;

		#region 操作
		/// <summary>
		/// Registers this instance as the battle every CBtlBase object reads, so it must be built
		/// before those objects use mBattle.
		/// </summary>
		public CBattle()
		{
      CBtlBase.mBattle = this;
		}
		//--- 初期化
		public void Init(GameLib app, bool aIsOnline, WorkQuest aQuest)
		{
			// オンライン用待機変数初期化
			ply_continue_wait_init();

			// Uses the four seed values saved on the quest, so a restored battle is seeded with
			// the same numbers.
			RandomEx = new CRandomEx(g._battleWorkQuest.__Rx, g._battleWorkQuest.__Ry, g._battleWorkQuest.__Rz, g._battleWorkQuest.__Rw);

			Quest = aQuest;
			IsOnline = aIsOnline;
			IsPause = false;
			IsBreak = false;
			wave_no_work = 0;
			CurWave = 0;
			LastAttacker = -1;
			// Set before btlLoad, which rejects a saved wave at or beyond this count.
			WaveMax = Quest.waveArray.GetCount();

			//　カメラ初期化

			//-------------------------------------
			gameSystem.CSpriteStudio.SetCameraLayer(KEY_DIR_1);
			gameSystem.CSpriteStudio.SetCameraDepth(5.0f);
			g._cam = new UnityEngine.Vector3( 0.0f, 0.0f, 0.0f );
			g._rot = Quaternion.Euler(0.0f, 0.0f, 0.0f);

			// Ｚ軸上向き
			app._up = new Vector3(0.0f,1.0f,0.0f);
			g.field_of_view = 60.0f;

			// カメラひとつ目
			mCameraBG = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/CameraBG"));
			mCameraFG = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/CameraFG"));
			CBtlEffect.CreateCamera();
			//-------------------------------------

			app.light_obj.transform.rotation = Quaternion.Euler(new Vector3(180f, 0f, 0f));
			((Behaviour)app.d_light).enabled = false;

			int i,j;

			//マップ・ステージ
			//マップ表示クラスの生成
			//ステージ設定
			string lBundleName = null;
			string lModelName = String.Empty;

			// Stage number 7 gives "BattlerStage007", and the bundle is looked up as 9507.
			string lStageModelName = String.Format("BattlerStage{0:000}", Quest.paramQuest.stageModelNo);
			lBundleName = getBundleName(Quest.paramQuest.stageModelNo + 9500);
			mMapDisp = new CBtlMapDisp(this);
      //ここのstage_bgの名前は固定
			mMapDisp.Load(lBundleName, null, 0, null, null, null, (int)CBtlMapDisp.EKeyNameAnm.STAGE, 
				new string[]{lModelName + lStageModelName}, null, null, "BattlerStage");

			mMapDisp.InitCamera(mCameraBG, (int)CBtlMapDisp.EKeyNameAnm.CAMERA_BG, 2.0f, mCameraFG, KEY_DIR_3, 9.0f);
			//---揺らし
			mShakeObj = new GameObject("BattleShake");
			mShake = mShakeObj.AddComponent<BtlShake>();
			mShake.Init(this);
			//-------------------------------------------

			CBtlCharParam.InitStatic();
			List<CBtlCharParam> lPlayerParams = new List<CBtlCharParam>();
			List<CBtlCharDisp> lPlayerDisps = new List<CBtlCharDisp>();

			//プレイヤー
			mSubElements = new MagickAttr[(int)EMagicAttr.Max];
			PartyES = new List<int>() ;
		
			// Collects each distinct super-act ID across the party before anything is created.
			for (j = 0; j < g.mdBattleGetMagicGirlCnt(); ++j)
			{
				//--- プレイヤーキャラ周りの初期化情報取得
        var lMagicGirlData = g.mdBattleGetMagicGirl(j);
				if (lMagicGirlData != null)
				{
					if (!PartyES.Contains(lMagicGirlData.actIDSuper))
					{
						PartyES.Add(lMagicGirlData.actIDSuper);
					}
				}
			}

			// Runs before createEnemy because it may move CurWave to the saved wave, and
			// createEnemy spawns that wave's enemies.
			bool loaded = btlLoad(g._battleWorkQuest);

			//--- キャラクター情報準備
			
			int lMyIdx = IsOnline? g.PhotonBridgeGetMyIdx() : g._battleWorkQuest.playerSerialNo;
			// Indexed by girl data index, so each index reached in the loop must be below MAXCNT.
			int[] girl_model = new int[(int)EMagicGirlIndexOnline.MAXCNT];
			for (j = 0; j < g.mdBattleGetMagicGirlCnt(); ++j)
			{
				//--- プレイヤーキャラ周りの初期化情報取得

				var lMagicGirlData = g.mdBattleGetMagicGirl(j);

				if (lMagicGirlData != null)
				{
					var lMagicGirlId = lMagicGirlData.girlId;

          var magicgirl = PARAM_MAGICGIRL.SafeGet(lMagicGirlId);

					if (magicgirl != null)
					{
						// The slot number is the girl data index, but the arrays are compact: if
						// girl 1 is missing, PlayerParam[1] holds girl 2, and girl_model[1] stays
						// 0.
						i = j;
						//--- プレイヤーパラメータ初期化
            CBtlCharParam lCharParam = new CBtlCharParam();
            CBtlCharDisp lCharDisp = new CBtlPlayerDisp();

						lCharParam.InitGirlParam(lCharDisp, i, magicgirl, lMagicGirlData, Quest.paramQuest.elementMax, lMyIdx);

						//--- プレイヤー生成

						lCharDisp.Create(lCharParam, (int)i, magicgirl);

						girl_model[i] = lCharDisp.ModelID;

						//情報登録
            lPlayerParams.Add(lCharParam);
            lPlayerDisps.Add(lCharDisp);
					}
				}
			}
			mPlayerCharParam = lPlayerParams.ToArray();
			mPlayerCharDisp = lPlayerDisps.ToArray();

			// Counts only the girls that were actually created.
			PlayerMax = PlayerParam.GetCount();

      // 配列の取得
      PlayerParam.ForEach(pa => pa.SetLeaderSkill());

			//敵生成-------------------
			createEnemy();

			// Online battles switch every player and enemy selector to online selection.
			if (IsOnline)
			{
				for (i = 0; i < mPlayerCharParam.GetCount(); i++)
				{
					mPlayerCharParam[i].Selector.set_select_mode((int)CBtlSelectList.EMODE.ONLINE_SELECT);
				}

				for (i = 0; i < mEnemyCharParam.GetCount(); i++)
				{
					mEnemyCharParam[i].Selector.set_select_mode((int)CBtlSelectList.EMODE.ONLINE_SELECT);
				}
			}

			// Needed by btlSave below, which reads this player's serial number.
			mMyPlayer = GetParam(lMyIdx);
			//-------------------------------------------
			//各クラス初期化
			//-------------------------------------------
			mPrefBtlUI = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Pref_BtlUI")) as GameObject;
			mPrefBtlUI.name = "BtlUICamera";
			if( mPrefBtlUI != null )
			{
				mPrefBtlUI.GetComponentInChildren<CZTaskBtlUI>().SetAllCharParam( mPlayerCharParam, lMyIdx );
				mElementMng = mPrefBtlUI.GetComponentInChildren<CZElementMng>();
				mExButton = mPrefBtlUI.GetComponentInChildren<CZExButton>();
			}
			mMenuCtrl = new CBtlMenuCtrl();
			// Saved drop counts are passed in only when a save was restored.
			mMenuCtrl.Init(girl_model, loaded ? g._battleWorkQuest.dropCnt : null );
			if (loaded)
			{
				// Player parameters are restored only now, after the players and the menu exist;
				// btlSave then records the restored state straight away.
				btlLoadParam(g._battleWorkQuest);
			}
			btlSave(g._battleWorkQuest);	//セーブを残す

      mDeltaTimeCount = 0.0f;
			// A tutorial starts at the Tutorial step and every other battle at Main.
			if (IsTutorial)
			{
				SetBattleStep(EStep.Tutorial);
			}
			else
			{
				SetBattleStep(EStep.Main);
			}

		}
		//敵作成
		private void createEnemy()
		{
			// Indexed by CurWave, so the caller must set the wave before calling this when it
			// advances.
			var lWaveData = Quest.waveArray[CurWave];
			int i;
			int lEmCnt = lWaveData.enemyArray.GetCount();

			//敵情報初期化
			if( mEnemyCharDisp != null )
			{
				mEnemyCharDisp.ForEach(ch => ch.Unload());
				GSYS.deleteGameObject(0,-1);
			}
			if( mEnemyCharParam != null )
			{
        mEnemyCharParam.ForEach(pa => pa.Finish());
			}

			List<CBtlCharParam> lEnemyParams = new List<CBtlCharParam>();
			List<CBtlCharDisp> lEnemyDisps = new List<CBtlCharDisp>();

			for (i = 0; i < lEmCnt; ++i)
			{
        var enemy = lWaveData.enemyArray.SafeGet(i);

        // Missing enemy entries are skipped, so the arrays stay compact while each enemy keeps its
        // wave index i.
        if (enemy != null)
        {
          //--- 敵パラメータ初期化
          CBtlCharParam lCharParam = new CBtlCharParam();
          CBtlCharDisp lCharDisp = new CBtlEnemyDisp();

          lCharParam.InitEnemyParam(lCharDisp, i, enemy, Quest.paramQuest.elementMax);


          //--- 敵キャラ生成

          lCharDisp.Create(lCharParam, (int)i, enemy);

          lEnemyParams.Add(lCharParam);
          lEnemyDisps.Add(lCharDisp);
        }
			}

			mEnemyCharParam = lEnemyParams.ToArray();
			mEnemyCharDisp = lEnemyDisps.ToArray();
		}

		/// <summary>
		/// 現在の状態を保存
		/// </summary>
		private void btlSave(WorkQuest aWorkQuest)
		{
			// No save is written online, or during a battle that is both a tutorial and the OP
			// battle. Until the battle tutorial is finished, the saved wave is always 0.
			if (!IsOnline && !(IsTutorial && IsOPBattle))
			{
				aWorkQuest.isSaveDataEnable = true;
				aWorkQuest.saveDataVer = 3;
				aWorkQuest.userId = Renvitor.Wk.game_system._workUser.id;
				aWorkQuest.wave = CMenuTutorial.IsFinishBtlTutorial() ? CurWave : 0;
				aWorkQuest.playerSerialNo = mMyPlayer.SerialNo;
				mMenuCtrl.SaveDropCnt(aWorkQuest.dropCnt);
				// Resized to the player count so ForEach2 pairs each param with a slot;
				// btlLoadParam later requires the two counts to match.
				aWorkQuest.paramSave.Resize(PlayerParam.GetCount());
        PlayerParam.ForEach2(aWorkQuest.paramSave, (pa, save) => pa.Save(save));
				g.mdBattleQuestSave(aWorkQuest);
			}
		}
		/// <summary>
		/// 保存された状態を読み込み
		/// </summary>
		private bool btlLoad(WorkQuest aWorkQuest)
		{
			bool lLoad = false;
			if (!IsOnline && !(IsTutorial && IsOPBattle))
			{
				// A save is used only if it is enabled, its retryCnt is at most LOAD_RETRY_MAX and
				// its wave exists. With WaveMax 3, a saved wave of 3 is rejected.
				if (aWorkQuest.isSaveDataEnable && aWorkQuest.retryCnt <= CBattleSetting.LOAD_RETRY_MAX && aWorkQuest.wave < WaveMax)
				{
					CurWave = aWorkQuest.wave;
			 		lLoad = true;
					//-----------------
					GSYS.get_wave_saved_data();
					GSYS.get_friend_saved_data();
					//-----------------

				}
			}
			return lLoad;
		}
		private void btlLoadParam(WorkQuest aWorkQuest)
		{
			// A tutorial that is not the OP battle never restores player parameters.
			if (IsTutorial && !IsOPBattle)
			{
				return;
			}
			
			// If the party size changed since saving, the saved parameters are ignored.
			if (PlayerParam.GetCount() == aWorkQuest.paramSave.GetCount())
			{
        
        PlayerParam.ForEach2(aWorkQuest.paramSave, (pa, save) => pa.Load(save));
			}
		}

		/// <summary>
		/// Releases what Init created: effects, voice, map, shake object, UI, characters, asset
		/// bundles and cameras. It re-enables the light Init turned off and returns the menu's exit
		/// result.
		/// </summary>
		public bool Exit(GameLib app)
		{
			// エフェクト全停止
			CBtlEffect.StopAll(true);
			// 音声全停止
			Velroren.SndDrv.voice_stop();

			mMapDisp.Unload();

			//-----------------
			UnityEngine.Object.Destroy(mShakeObj);
			mShakeObj = null;
			//-----------------

			UnityEngine.Object.Destroy(mPrefBtlUI);

			mMyPlayer = null;
			// Unloads displays before finishing params, the same order createEnemy uses.
			AllDisp.ForEach(ch => ch.Unload());
      AllParam.ForEach(pa => pa.Finish());

			// Resets the shared character statics again, as Init does, so the next battle starts
			// clean.
			CBtlCharParam.InitStatic();

			gameSystem.clr_AssetsBundle();

			bool rc = mMenuCtrl.Exit();

			UnityEngine.Object.Destroy(mCameraBG);
			UnityEngine.Object.Destroy(mCameraFG);
			CBtlEffect.DeleteCamera();
			((Behaviour)app.d_light).enabled = true;

			if (IsOnline)
			{
				g.PhotonBridgeGotoResult();
			}

			return rc;
		}

    /// <summary>
    /// Tells the menu to break off and marks the battle as broken.
    /// </summary>
    public void Break()
    {
			mMenuCtrl.Break();
			IsBreak = true;
		}
		/// <summary>
		/// The offline step loop runs even online; online control then runs once per frame after
		/// it.
		/// </summary>
		public bool Ctrl(GameLib app)
		{
			bool rc = CtrlOffline(app);
			if (IsOnline)
			{
				CtrlOnline(app, 0);
			}

			return rc;
		}
		/// <summary>
		/// Runs a whole step for each 1/FPS of collected time. At 30 FPS, a 0.05 s frame runs one
		/// step and keeps about 0.017 s; the next 0.05 s frame brings about 0.067 s and runs two
		/// steps.
		/// </summary>
		public bool CtrlOffline(GameLib app)
		{
			// Only the first unpaused step of a call passes true to each param's Exec.
			bool isFirstLoop = true;

			mDeltaTimeCount += Time.deltaTime;

			while (mDeltaTimeCount > 1.0f / Renvitor.Def.FPS)
			{
				mDeltaTimeCount -= 1.0f / Renvitor.Def.FPS;

				//-------------------------------------------

				if (!IsPause)
				{
					// バトル
          mCor.Exec();
          AllParam.ForEach(pa => pa.Exec(isFirstLoop));

          paramUpdate(1);

          isFirstLoop = false;
				}

				// 表示
				mMapDisp.Exec();
        AllDisp.ForEach(ch => ch.Exec());

				// Returns as soon as the menu finishes; any time not yet spent stays collected for
				// the next call.
				if (mMenuCtrl.Run())
				{
					return true;
				}
				
			}
			// Otherwise, reports completion only when the step has reached Exit.
			return (Step == EStep.Exit);
		}
		public void ply_continue_wait_init()
		{
			for (int i = 0; i < (int)CBattleSetting.EMagicGirlID.MG_MAX; ++i)
			{
				ply_continue_timer[i] = 0;
			}
		}

		/// <summary>
		/// Gives every girl and enemy slot a fresh HP wait of 500 and a count of 0, and pushes both
		/// deadlines 12 seconds past now.
		/// </summary>
		public void non_hp_reset_time()
		{
			for (int i = 0; i < (int)CBattleSetting.EMagicGirlID.MG_MAX + (int)CBattleSetting.EEnemyIndex.ENEMY_MAX; ++i)
			{
				char_hp_wait[i] = 500;
				char_hp_cnt[i] = 0;
			}

			oya_no_response_time = System.DateTime.Now;
			oya_no_response_time = oya_no_response_time.AddSeconds(12);

			oya_not_wave_time = System.DateTime.Now;
			oya_not_wave_time = oya_not_wave_time.AddSeconds(12);

		}
		#endregion

		//------------------------------------------------------------
		#region オンライン制御-------------------------------
		//------------------------------------------------------------

		public void CtrlOnlineWorkInit()
		{
			com_send_hp_wait = 0;

			gameSystem.online_change_main = 0;
			gameSystem.online_change_main_old = 0;
			gameSystem.online_change_main_req = 0;
			gameSystem.online_join_player_cnt = 0;
			for (int i = 0 ; i < 4 ; i++)
			{
				gameSystem.online_change_child[i] = 0;
				gameSystem.online_join_player_hp[i] = 0;
			}

			next_online_on = 0;
			off_line_connect_timer = 0;
			CtrlOnlineNullCnt = 0;
			call_photon_timer = 0;
			ctrl_online_flg = 0;

			oya_no_response_time = System.DateTime.Now;
			oya_no_response_time = oya_no_response_time.AddSeconds(12);
		}

		/// <summary>
		/// Clears only the online control flag and leaves the timers alone.
		/// </summary>
		public void CtrlOnlineCallInit()
		{
			ctrl_online_flg = 0;
		}
		#endregion	//オンライン用
	}
}
