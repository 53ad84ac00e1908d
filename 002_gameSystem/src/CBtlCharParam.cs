/*
 * Holds the battle state of one combatant on either side: level and stats, HP and MP with separate
 * base and bonus maxima, status flags, transformation progress, special-gauge state, elemental
 * ammo and per-action damage and heal results. Most public properties are computed from these
 * fields on each read. Selection properties forward to the CBtlSelector in mSelector. Party
 * lookups go through the static mBattle on CBtlBase, so they reflect whatever battle is current.
 * ChaseTarget is static, so one value is shared by every character until InitStatic clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public partial class gameSystem {

//共通
public partial class CBtlCharParam : CBtlBase {

	
	// 値最低値
	private const int	STATUS_MIN = 1;

	// レベル
	protected int mLv;

	// ＨＰ
	protected int mHp;
	/// <summary>
	/// The base maximum and a separate bonus are kept apart; HpMax adds them, so a bonus can change
	/// without touching the base.
	/// </summary>
	protected int mHpMax;
	protected int mHpMaxPlus;

	// ＭＰ
	protected int mMp;
	/// <summary>
	/// Same base-plus-bonus split as HP, summed by MpMax.
	/// </summary>
	protected int mMpMax;
	protected int mMpMaxPlus;
	
	// 魔力、防御、速度
	protected int mMa;
	protected int mMd;
	protected int mSpd;
	
	// 石化する残りＨＰ
	protected int mStoneSkinHp;
	/// <summary>
	/// Stone-skin HP is kept together with a magic attribute, so this remaining amount is tied to
	/// one element.
	/// </summary>
	protected MagickAttr mStoneSkinAttr;

	// Gp
	protected int mGp;

	// マギックストーン
	protected int mMagicStone;

	// メダル
	protected int mMedal;

	// 魔女個数
	protected int mMagicGirlNum;

	// 魔石
	protected int mMagicNum;

	// 変身段階
	protected int mTransStep;

	// 変身の残りフレーム
	protected int mTransRemainFrame;

	// 必殺技ゲージの状態
	protected EGaugeState mGaugeState;


	// エントリーペナルティにより上書きされているかどうか
	protected bool mIsOverwriteEntry;

	// エントリーペナルティにより上書きされているＨＰ
	protected int mOverwriteHp;

	// エントリーペナルティにより上書きされている状態異常のフラグ
	protected BuffFlg mOverwriteCondition;

	// 行動選択
	protected CBtlSelector mSelector;
	public CBtlSelector Selector { get { return mSelector; } }

	// 復活時HP割合
	private float mRebornHpp;

	// 状態異常（自分自身のもの）
	private BuffFlg			mMyCondition;
	private LinkedList<EffectSet>	mAddMyConditionList = new LinkedList<EffectSet>();
	private LinkedList<EffectRemove>	mRemoveMyConditionList = new LinkedList<EffectRemove>();
	// 状態異常（装備）
	private BuffFlg					mEquipCondition;
	private List<EffectAbilityType>	mEquipEffectTargetTypeList;

	// 酔眠ステップ
	private int mSuiminStep;

	// 凍結ステップ
	private int mTouketuStep;
	/// <summary>
	/// Freeze keeps a float rate beside its integer step, unlike the sleep state, which keeps only
	/// a step.
	/// </summary>
	private float mTouketuRate;

	// 補正関係
	private BoostBase mBoostDamage;
	private BoostBase mBoostHeal;
	private BoostBase mBoostByDamage;

	// 属性連鎖（最後に攻撃に使った魔法属性
	private MagickAttr mAttrChainAttr;
	// 属性連鎖攻撃率
	private float mAttrChainRate;
	// 属性連鎖攻撃率１回に加算される数値
	private float mAttrChainAdd;
	// 属性連鎖MAX
	private float mAttrChainMax;

	// ターンを超えて継続するMp増加率
	private float				mTurnCarryMpPlus;

	// ランダム
	protected CRandomEx			mRand =  new CRandomEx();
	/// <summary>
	/// Two separate generators, so draws from one do not shift the sequence of the other.
	/// </summary>
	protected CRandomEx			mRand2 = new CRandomEx();

	// 魔法属性弱化魔法
	protected List<ElementSpell>	mElementSpells = new List<ElementSpell>();

	// ジャンプル中の属性リスト
	protected List<MagickAttr>		mJumbleAttr = new List<MagickAttr>();

	// メッセージ用のエフェクトに渡す引数と名前
	protected List<int>			mESActs = new List<int>();
	protected List<string>			mESNames = new List<string>();


	// 属性耐性
	protected Resist				mResist = new Resist();

	// 統計
	protected StatisticsInfo		mStatistics = new StatisticsInfo();

	// 必殺技ゲートのコルーチン
	protected CCoroutine mGaugeCor = new CCoroutine(null);

	// ダメージ・回復結果
	public List<ActResult> mDamageHpAry = new List<ActResult>();
	/// <summary>
	/// Each visible result list has a hidden counterpart, for HP and MP damage and for HP and MP
	/// healing.
	/// </summary>
	public List<ActResult> mHideDamageHpAry = new List<ActResult>();
	public List<ActResult> mDamageMpAry = new List<ActResult>();
	public List<ActResult> mHideDamageMpAry = new List<ActResult>();
	public List<ActResult> mHealHpAry = new List<ActResult>();
	public List<ActResult> mHideHealHpAry = new List<ActResult>();
	public List<ActResult> mHealMpAry = new List<ActResult>();
	public List<ActResult> mHideHealMpAry = new List<ActResult>();

	// ターン
	public int Turn { get; private set;	}

	private int TurnTimer { get; set; }

	// 表示
	public CBtlCharDisp Disp { get; private set; }
	public ParamMagicGirl Girl { get; private set; }
	public bool IsLeader {	get; private set; }
	public bool IsHelper {	get; private set; }
	public EType Type { get; private set; }
	/// <summary>
	/// Side is read only from Type, so for any EType other than Player or Enemy both IsPlayerSide
	/// and IsEnemySide are false.
	/// </summary>
	public bool IsPlayerSide { get { return (Type == EType.Player); } }
	public bool IsEnemySide { get { return (Type == EType.Enemy); } }
	/// <summary>
	/// Any HP at or below zero counts as dead, including negative values left after overkill
	/// damage.
	/// </summary>
	public bool IsDead { get { return (Hp <= 0); } }
	// 死亡回数
	public int DeadCnt { get; private set; }

	// プレイヤーチャーだったらTrue
	public bool IsPlayerChar { get; private set; }

	public bool IsFriendChar { get; private set; }

	// 船員Ｎｏ（敵の場合ステージに設置されているチャーを管理するＮｏに合わせる）
	public int No { get; private set; }

	// 敵固体NO
	public int SerialNo { get; private set; }

	// 無敵
	public bool IsInvincible { get; set; }

	// クリティカル無効
	public bool IsCritDisable { get; set; }

	// ボス
	public bool IsBoss { get; private set; }

	// 隠れているフラグ
	public bool IsHide { get; private set; }

	// 副魔弾禁止
	public bool IsSubMagazineDisable { get; set; }

	// 直近の行動ID
	public int ActionID { get; private set; }

	// 直近の行動Lv
	public int ActionLv { get; private set; }

	// 直近のクリティカル判定
	public bool IsCrit { get; private set; }

	/// <summary>
	/// Reads the static battle on CBtlBase, so every character reports the same battle.
	/// </summary>
	public CBattle BattleBody { get { return gameSystem.CBtlBase.mBattle; } }

	/// <summary>
	/// Any character whose Type is not Player gets EnemyParam as its own party and PlayerParam as
	/// its targets.
	/// </summary>
	public CBtlCharParam[] MyPartyParam { get { return IsPlayerSide ? gameSystem.CBtlBase.mBattle.PlayerParam : gameSystem.CBtlBase.mBattle.EnemyParam; } }
	public CBtlCharParam[] TargetPartyParam { get { return IsPlayerSide ? gameSystem.CBtlBase.mBattle.EnemyParam : gameSystem.CBtlBase.mBattle.PlayerParam; } }
	/// <summary>
	/// True when the number of dead members in the opposing party equals that party's size, so a
	/// single living target makes it false.
	/// </summary>
	public bool IsTargetAllDead { get { return ArrayExtension.CountIf( TargetPartyParam, (pa) => { return pa.IsDead; } ) == ArrayExtension.GetCount( TargetPartyParam ); } }

	/// <summary>
	/// Static and shared by all characters; it has a private setter, and InitStatic resets it to
	/// null.
	/// </summary>
	public static CBtlCharParam ChaseTarget { get; private set; }

	// レベル
	public int Lv { get { return mLv; } }

	// スタッツ
	public int MA { get { return mMa; } }
	public int MD { get { return mMd; } }
	public int SPD { get { return mSpd; } }
	// ＨＰ
	public int Hp { get { return mHp;  } }
	/// <summary>
	/// Example: base 1000 plus bonus 200 gives 1200.
	/// </summary>
	public int HpMax { get { return mHpMax + mHpMaxPlus; } }
	/// <summary>
	/// Percentage on a 0–100 scale as a float: Hp 300 of HpMax 1200 gives 25. Because of float
	/// division, a zero HpMax gives Infinity or NaN instead of throwing.
	/// </summary>
	public float Hpp { get { return (Hp * 100f) / HpMax; } }

	// ＭＰ
	public int Mp { get { return mMp; } }
	public int MpMax { get { return mMpMax + mMpMaxPlus; } }
	/// <summary>
	/// Same formula as Hpp: Mp 50 of MpMax 200 gives 25.
	/// </summary>
	public float Mpp { get { return (Mp * 100f) / MpMax; } }

	// 属性
	public MagickAttr Attr { get; private set; }
	public MagickAttr AttrBase { get; private set; }
	public float AiWaitMin { get; private set; }
	public float AiWaitMax { get; private set; }

	// 変身
	public float TransRemainPercent { get; private set; }
	public int TransTurnBase { get; private set; }
	public int TransTurnMax { get; private set; }
	public float TransGauge { get; private set; }
	public float TransGaugeMax { get; private set; }
	/// <summary>
	/// Uses greater-or-equal, so a gauge pushed past its maximum still counts as full.
	/// </summary>
	public bool IsTransGaugeFull { get { return (TransGauge >= TransGaugeMax); } }

	// 属性弱化
	public List<ElementSpell>		ElementSpells { get { return mElementSpells; } }
	// ジャンプル中の属性
	public List<MagickAttr>			JumbleAttr { get { return mJumbleAttr; } }

	// 特大魔弾
	public int SubMagazineTimer { get; private set; }
	// 属性魔弾所持数
	public Dictionary<MagickAttr, int>	Elements { get; set; }
	public Dictionary<MagickAttr, int>	ElementsMax { get; private set; }

	// 統計
	public StatisticsInfo Statistics { get { return mStatistics; } }

	// アクションID
	public int ActIDNormal { get; private set; }
	public int ActIDNative { get; private set; }
	public List<int>	ActIDFree { get; private set; }
	public List<int>	ActIDAbility { get; private set; }
	public List<int> ActIDLeaderSkill { get; private set; }

	// アクションLv
	public int ActLvNormal { get; private set; }
	public int ActLvNative { get; private set; }
	public List<int> ActLvFree { get; private set; }
	public List<int> ActLvAbility { get; private set; }
	public List<int> ActLvLeaderSkill { get; private set; }

	// 変身中
	public bool IsTransing { get { return mTransStep > 0; }	}
	public bool IsTransingEnd { get { return (mTransStep == 2);} }

	//	状態異常
	public bool IsGaugeStop { get { return ((Condition & (BuffFlg.Suimin | BuffFlg.Touketu)) != 0); } }
	public bool IsChinmoku { get { return ((Condition & BuffFlg.Chinmoku ) != 0);	} }
	public bool IsBreak { get { return ((Condition & BuffFlg.NoElement) != 0); } }
	public bool IsDestruction { get { return ((Condition & BuffFlg.DestElement) != 0); } }
	public bool IsKonran { get { return ((Condition & BuffFlg.Konran) != 0); } }
	public bool IsKonran2 { get { return ((Condition & BuffFlg.Konran2) != 0); }	}
	public bool IsCharm { get { return ((Condition & BuffFlg.Charm) != 0); } }
	public bool IsNegativeHeal { get { return ((Condition & BuffFlg.NegativeHeal) != 0); } }
	public bool IsNegativeDamage { get { return ((Condition & BuffFlg.NegativeDamage) != 0);	} }
	public bool IsTargetLock { get { return ((Condition & BuffFlg.TargetLock) != 0);	} }
	public bool IsMahi { get { return ((Condition & BuffFlg.Mahi) != 0);	} }
	/// <summary>
	/// True only while the private NonAimTimer is above zero.
	/// </summary>
	public bool IsNonAim { get { return (NonAimTimer > 0); } }
	private int NonAimTimer { get; set; }
	// 現在の状態異常
	public BuffFlg Condition { get { return mMyCondition | mEquipCondition;	} }

	/// <summary>
	/// These auto-properties have their own backing storage, separate from the initialized
	/// mAddMyConditionList and mRemoveMyConditionList fields.
	/// </summary>
	private LinkedList<EffectSet> AddMyConditionList { get; set; }
	private LinkedList<EffectRemove> RemoveMyConditionList { get;	set;	}

	public LinkedList<EffectSet> MyConditionList { get; private set; }

	/// <summary>
	/// Exposes the same collection as MyConditionList, typed as IEnumerable so callers outside the
	/// class only enumerate it.
	/// </summary>
	public IEnumerable<EffectSet> ConditionList { get { return MyConditionList; } }

    private List<int> mRebornEnemyList = new List<int>();

	// 必殺技ゲージの状態
	public EGaugeState GaugeState { get { return mGaugeState; } }

	// 一斉攻撃
	public bool IsExec { get { return ( mGaugeState == EGaugeState.ExecLineExec ); } }
	/// <summary>
	/// Needs both conditions: the gauge must be in ExecLineExec and the selected action must be
	/// Super.
	/// </summary>
	public bool IsEsExec { get { return ( IsExec && (SelectAction == ESelectorAction.Super) ); } }
	public bool IsManual { get { return mSelector.IsManual; } }
	public bool IsForceAuto { get { return mSelector.IsForceAuto(); } }
	/// <summary>
	/// Needs three conditions: manual control, no forced auto mode, and an active selector.
	/// </summary>
	public bool IsManualActive { get { return ( (IsManual) && !(IsForceAuto) && (mSelector.IsActive) ); } }
	public bool IsEscape { get { return mSelector.IsEscape; } }
	public bool IsPass { get { return mSelector.IsPass; } }
	public bool IsContinue { get { return mSelector.IsContinue; } }
	public bool IsContinueExec { get { return ( IsExec && IsContinue ); } }

	/// <summary>
	/// The value is stored in the selector, not in this class, so it changes whenever mSelector
	/// does; only this class can set it.
	/// </summary>
	public int TargetNo {
		get { return mSelector.TargetNo; }
		private set { mSelector.TargetNo = value; }
	}
	/// <summary>
	/// Same forwarding as TargetNo: reads and private writes go to mSelector.SelectAction.
	/// </summary>
	public ESelectorAction SelectAction {
		get { return mSelector.SelectAction; }
		private set { mSelector.SelectAction = value; }
	}
	public List<int> SelectArgList { get { return mSelector.SelectArgList; } }
	public ESelectorAction NextSelectAction { get { return mSelector.NextSelectAction; } }

	// ダメージ・回復結果
	public List<ActResult> DamageHpAry { get; private set; }
	public List<ActResult> HideDamageHpAry { get; private set; }
	public List<ActResult> DamageMpAry { get; private set; }
	public List<ActResult> HideDamageMpAry { get; private set; }
	public List<ActResult> HealHpAry { get; private set; }
	public List<ActResult> HideHealHpAry { get; private set; }
	public List<ActResult> HealMpAry { get; private set; }
	public List<ActResult> HideHealMpAry { get; private set; }
	public List<ActResultTarget> ActTargetAry { get; private set; }

	// 使用した行動ID
	public List<int> UsedActionID { get; private set; }

	/// <summary>
	/// Only field initializers run here; mSelector, Elements, the action ID lists and the remaining
	/// references keep default values until set elsewhere.
	/// </summary>
	public CBtlCharParam()
	{
	}
	/// <summary>
	/// Resets the shared ChaseTarget, so a value from one battle does not carry into the next.
	/// </summary>
	public static void InitStatic()
	{
		ChaseTarget = null;
	}
} // class CBtlCharParam

} // class gameSystem
