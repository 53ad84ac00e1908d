/*
 * Sets up one battle character, either a player girl from her synced data or an enemy from its
 * table entry, then handles leader skills, wave changes, revival and turn ticks for it. Both
 * initializers seed the character's two random generators from the battle's shared generator, fill
 * the stats and action lists, register actions with a new selector, create empty condition and
 * result lists, and finish with the gauge in its Before state. SetLeaderSkill appends to the
 * leader-skill lists of qualifying party members, so it needs those members to have been
 * initialized first. OnWaveOut, onContinue and turnUpdate later reset or count down the state
 * built here.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public partial class gameSystem {
	public partial class CBtlCharParam : CBtlBase {

		// プレイヤーパラメータの初期化
		public virtual void InitGirlParam( CBtlCharDisp aDisp, int aNo, ParamMagicGirl aGirl, 
									PhotonBridgeMagickGirlData aData, int aQuestElementMax, int aPlayerIdx )
		{
			Disp = aDisp;
			No = aNo;
			Type = EType.Player;
			// Player serial numbers equal No, while enemies use 4 + No (enemy 0 gets 4), so an
			// enemy's serial differs from any player serial below 4.
			SerialNo = No;
			IsPlayerChar = false; // バトル開始時に指定する
			IsFriendChar = false; // バトル開始時に指定する

			// Eight values are drawn from the battle's shared RandomEx, and each draw advances it,
			// so adding, removing or reordering draws here shifts the seeds of every character
			// initialized afterwards.
			mRand.setData( mBattle.RandomEx.get(), mBattle.RandomEx.get(), mBattle.RandomEx.get(), mBattle.RandomEx.get() );
			mRand2.setData( mBattle.RandomEx.get(), mBattle.RandomEx.get(), mBattle.RandomEx.get(), mBattle.RandomEx.get() );

			// If either argument is null, only the lists, timers and gauge state below are set;
			// stats, action lists, element tables and mSelector keep their earlier values.
			if( aData != null && aGirl != null ) {
				Girl		= aGirl;
				IsLeader	= aData.isLeader;
				IsHelper	= aData.isHelper;
				mLv			= aData.lv;
				// Chained assignment, so current HP and MP start equal to their maximums and no
				// bonus maximum is carried in.
				mHp			= mHpMax = aData.hpMax;
				mMp			= mMpMax = aData.mpMax;
				mHpMaxPlus	= mMpMaxPlus = 0;
				mMa			= aData.ma;
				mMd			= aData.md;
				mSpd		= aData.spd;
				mGp			= aData.gp;
				mMagicStone	= aData.magicStone;
				mMedal		= aData.medal;
				mMagicGirlNum= aData.magicGirlNum;
				mMagicNum	= aData.magicNum;

				mIsOverwriteEntry = false;
				mOverwriteHp = mHpMax;
				
				Attr		= aGirl.attr;
				AttrBase	= aGirl.attr;

				AiWaitMin	= CBattleSetting.MA_WAIT_MIN;
				AiWaitMax	= CBattleSetting.MA_WAIT_MAX;

				ActIDNormal			= aData.actIDNormal;
				ActIDNative			= aData.actIDNative;
				// The lists are copied, so later edits to this character's action lists leave
				// aData's lists unchanged; the leader-skill lists start empty and are filled only
				// by SetLeaderSkill.
				ActIDFree			= new List<int>( aData.actIDFree );
				ActIDAbility		= new List<int>( aData.actIDAbility );
				ActIDLeaderSkill	= new List<int>();

				ActLvNormal			= aData.actLvNormal;
				ActLvNative			= aData.actLvNative;
				ActLvFree			= new List<int>( aData.actLvFree );
				ActLvAbility		= new List<int>( aData.actLvAbility );
				ActLvLeaderSkill	= new List<int>();

				Elements = new Dictionary<MagickAttr, int>();
				Elements.Add( MagickAttr.Fire,	0 );
				Elements.Add( MagickAttr.Water,	0 );
				Elements.Add( MagickAttr.Wind,	0 );
				Elements.Add( MagickAttr.Light,	0 );
				Elements.Add( MagickAttr.Dark,	0 );

				ElementsMax = new Dictionary<MagickAttr, int>();
				// A quest cap of zero or less means "use the default": a cap of 0 gives
				// ELEMENT_MAX_DEFAULT for all five attributes, while a cap of 3 gives 3 for each.
				ElementsMax.Add( MagickAttr.Fire,	(aQuestElementMax <= 0)? CBattleSetting.ELEMENT_MAX_DEFAULT: aQuestElementMax );
				ElementsMax.Add( MagickAttr.Water,	(aQuestElementMax <= 0)? CBattleSetting.ELEMENT_MAX_DEFAULT: aQuestElementMax );
				ElementsMax.Add( MagickAttr.Wind,	(aQuestElementMax <= 0)? CBattleSetting.ELEMENT_MAX_DEFAULT: aQuestElementMax );
				ElementsMax.Add( MagickAttr.Light,	(aQuestElementMax <= 0)? CBattleSetting.ELEMENT_MAX_DEFAULT: aQuestElementMax );
				ElementsMax.Add( MagickAttr.Dark,	(aQuestElementMax <= 0)? CBattleSetting.ELEMENT_MAX_DEFAULT: aQuestElementMax );

				// サブ属性再充填タイマー
				SubMagazineTimer = (int)(CBattleSetting.SUB_ELEMENT_RENEWAL_TIME * Renvitor.Def.FPS);

				// Online with aPlayerIdx >= 0, the character whose No matches becomes the player
				// character and every other one becomes a friend, all with the selector flag true.
				// With a negative index, the match against SerialNo (equal to No here) succeeds
				// only for a negative No. Offline, a match gives flag true and player status, and
				// every other character gets flag false and friend status. For example, offline
				// with aPlayerIdx 1, No 1 is the player and No 0 is a friend.
				if(mBattle.IsOnline){
					// オンライン対戦時
					if(aPlayerIdx >= 0 ){
						// 自分の場合
						if(aPlayerIdx == No) {
							mSelector = new CBtlSelectorAuto( this, true );
							IsPlayerChar = true;
						// 味方の場合
						}else{
							//プレイヤーが操作しない味方
							mSelector = new CBtlSelectorAuto( this, true );
							IsFriendChar = true;		//敵や敵味方はプレイヤーが操作しません。
						}
					}else{
						//[QE]プレイヤーがクエストに所持できるキャラ
						if(this.SerialNo == aPlayerIdx) {
							mSelector = new CBtlSelectorAuto( this, true );
							IsPlayerChar = true;
						}else{
							mSelector = new CBtlSelectorAuto( this, false );
							IsFriendChar = true;
						}
					}
				}else{
					//ローカル対戦時
					//[QE]プレイヤーがクエストに所持できるキャラ

					if(this.SerialNo == aPlayerIdx) {
						mSelector = new CBtlSelectorAuto( this, true );
						IsPlayerChar = true;
					}else{
						mSelector = new CBtlSelectorAuto( this, false );
						IsFriendChar = true;		//敵や敵味方はプレイヤーが操作しません。
					}
				}

				// Only the normal action, the native action and the free actions are registered
				// with the selector, each with its level from the matching Lv field or list.
				mSelector.AddAct( ActIDNormal,	ActLvNormal,  true, PreMotion.Nil );
				mSelector.AddAct( ActIDNative,	ActLvNative,  true, PreMotion.Nil );
				ActIDFree.ForEach2( ActLvFree, (int id, int lv) => {
					mSelector.AddAct( id,	lv, true, PreMotion.Nil );
				});
	
				// Element spells are appended to ElementSpells at level 1: the girl's two spell
				// IDs, then her transformation spell (third flag true), then each party-wide ID
				// from mBattle.PartyES (fourth flag true).
				ElementSpell.MakeList( ElementSpells, aGirl.esId1,   1, false,  false, JumbleAttr );
				ElementSpell.MakeList( ElementSpells, aGirl.esId2,   1, false,  false, JumbleAttr );
				ElementSpell.MakeList( ElementSpells, aGirl.transEsId, 1, true, false, JumbleAttr );

				mBattle.PartyES.ForEach( pesID =>
					ElementSpell.MakeList( ElementSpells, pesID,		1, false, true, JumbleAttr )												 
				);

				// The transformation turn base and maximum both start at the girl's
				// superTransTurn; enemies get 0 for both instead.
				int tmpTransStep = aGirl.superTransTurn;
				TransTurnBase = tmpTransStep;
				TransTurnMax  = tmpTransStep;

				// Records this girl's id under slot aNo in the battle result data.
				g.mdBattleGetResultArg().SetMember( aNo, aGirl.id );
			}

			// These lists are created whether or not data was present, so onContinue and
			// turnUpdate can clear and walk them without null checks.
			MyConditionList			= new LinkedList<EffectSet>();
			AddMyConditionList		= new LinkedList<EffectSet>();
			RemoveMyConditionList	= new LinkedList<EffectRemove>();

			DamageHpAry				= new List<ActResult>();
			HideDamageHpAry			= new List<ActResult>();
			DamageMpAry				= new List<ActResult>();
			HideDamageMpAry			= new List<ActResult>();
			HealHpAry				= new List<ActResult>();
			HideHealHpAry			= new List<ActResult>();
			HealMpAry				= new List<ActResult>();				
			HideHealMpAry			= new List<ActResult>();
			
			ActTargetAry			= new List<ActResultTarget>();

			UsedActionID			= new List<int>();
			TurnTimer				= CBattleSetting.TURN_FRAME;

			mEquipEffectTargetTypeList	= new List<EffectAbilityType>();
			// GetAllEquipCondition is handed the freshly created type list along with computing
			// the equip condition.
			mEquipCondition			= GetAllEquipCondition( mEquipEffectTargetTypeList );

			SetGaugeState( EGaugeState.Before );
		}

		// 敵パラメータの初期化
		public virtual void InitEnemyParam( CBtlCharDisp aDisp, int aNo, WorkEnemyDetail aDetail, int aQuestElementMax   )
		{
			// aDetail itself is dereferenced, so it must not be null; only a null param skips the
			// stat block.
			ParamEnemy tmpParam = aDetail.param;

			Disp = aDisp;
			No = aNo;
			Type = EType.Enemy;
			SerialNo = 4 + No;
			IsPlayerChar = false; // バトル開始時に指定する
			IsFriendChar = false; // バトル開始時に指定する
			Girl  = null;
			IsLeader = false;
			IsHelper = false;

			mRand.setData( mBattle.RandomEx.get(), mBattle.RandomEx.get(), mBattle.RandomEx.get(), mBattle.RandomEx.get() );
			mRand2.setData( mBattle.RandomEx.get(), mBattle.RandomEx.get(), mBattle.RandomEx.get(), mBattle.RandomEx.get() );

			if( tmpParam != null ) {
				mLv			= aDetail.level;
				mHp			= mHpMax = tmpParam.Hp(mLv);
				mMp			= mMpMax = tmpParam.Mp(mLv);
				mHpMaxPlus	= mMpMaxPlus = 0;
				mMa			= tmpParam.Ma(mLv);
				mMd			= tmpParam.Md(mLv);
				mSpd		= tmpParam.speed;
				// Currency and count fields for enemies come from _rand2 calls instead of table
				// data.
				mGp			= _rand2(9999999);
				mMagicStone	= _rand2(9999);
				mMedal		= _rand2(99999999);
				mMagicGirlNum= _rand2(99);
				mMagicNum	= _rand2(999);

				mIsOverwriteEntry = false;
				mOverwriteHp = mHpMax;
				
				// Any nonzero flag value counts as true.
				IsBoss		= (aDetail.isBoss != 0)? true: false;
				IsHide		= (aDetail.isHide != 0) ? true : false;
				Attr		= tmpParam.attr;
				AttrBase	= tmpParam.attr;

				AiWaitMin	= tmpParam.waitMin;
				AiWaitMax	= tmpParam.waitMax;
				// The defaults replace the table values only when both are zero or less; for
				// example, a minimum of 0 and a maximum of 2 are kept as they are.
				if( AiWaitMin <= 0f && AiWaitMax <= 0f ) {
					AiWaitMin = CBattleSetting.MA_WAIT_MIN;
					AiWaitMax = CBattleSetting.MA_WAIT_MAX;
				}

				ActIDNormal			= tmpParam.attack;
				// Enemies have no native action, so its ID is -1. Every enemy action level is the
				// action's lvMax read through PARAM_ACTION.Safe, with 1 as the default argument.
				ActIDNative			= -1;
				ActIDFree			= tmpParam.magicArray.ToList();
				ActIDAbility		= new List<int>();
				ActIDLeaderSkill	= new List<int>();

				ActLvNormal			= PARAM_ACTION.Safe( tmpParam.attack, act=>act.lvMax, 1 );
				ActLvNative			= PARAM_ACTION.Safe( ActIDNative, act => act.lvMax, 1 );
				ActLvFree			= new List<int>();
				ActIDFree.ForEach( id => ActLvFree.Add( PARAM_ACTION.Safe( id, act => act.lvMax, 1 ) ));
				ActLvAbility		= new List<int>();
				ActLvLeaderSkill	= new List<int>();

				Elements = new Dictionary<MagickAttr, int>();
				Elements.Add( MagickAttr.Fire,  0 );
				Elements.Add( MagickAttr.Water, 0 );
				Elements.Add( MagickAttr.Wind,  0 );
				Elements.Add( MagickAttr.Light, 0 );
				Elements.Add( MagickAttr.Dark,  0 );

				ElementsMax = new Dictionary<MagickAttr, int>();
				ElementsMax.Add( MagickAttr.Fire,  (aQuestElementMax <= 0)? CBattleSetting.ELEMENT_MAX_DEFAULT: aQuestElementMax );
				ElementsMax.Add( MagickAttr.Water, (aQuestElementMax <= 0)? CBattleSetting.ELEMENT_MAX_DEFAULT: aQuestElementMax );
				ElementsMax.Add( MagickAttr.Wind,  (aQuestElementMax <= 0)? CBattleSetting.ELEMENT_MAX_DEFAULT: aQuestElementMax );
				ElementsMax.Add( MagickAttr.Light, (aQuestElementMax <= 0)? CBattleSetting.ELEMENT_MAX_DEFAULT: aQuestElementMax );
				ElementsMax.Add( MagickAttr.Dark,  (aQuestElementMax <= 0)? CBattleSetting.ELEMENT_MAX_DEFAULT: aQuestElementMax );

				// サブ属性再充填タイマー
				SubMagazineTimer = (int)(CBattleSetting.SUB_ELEMENT_RENEWAL_TIME * Renvitor.Def.FPS);

				// The selector gets the attack, then magic slots 0 to 9 through SafeGet with
				// default 0, each paired with the same index of magicIconEffArray cast to
				// PreMotion. Entries beyond index 9 stay in ActIDFree but are not registered with
				// the selector.
				mSelector = new CBtlSelectorEnemy( this, false, aDetail.aiActionNo, aDetail.aiConditionNo  );
				mSelector.AddAct( tmpParam.attack, 
					PARAM_ACTION.Safe( tmpParam.attack, act => act.lvMax, 1 ), false, PreMotion.Nil );
				mSelector.AddAct( tmpParam.magicArray.SafeGet( 0, 0 ),
					PARAM_ACTION.Safe( tmpParam.magicArray.SafeGet( 0, 0 ), act => act.lvMax, 1 ), false,
					(PreMotion)tmpParam.magicIconEffArray.SafeGet( 0, 0 ) );
				mSelector.AddAct( tmpParam.magicArray.SafeGet( 1, 0 ),
					PARAM_ACTION.Safe( tmpParam.magicArray.SafeGet( 1, 0 ), act => act.lvMax, 1 ), false,
					(PreMotion)tmpParam.magicIconEffArray.SafeGet( 1, 0 ) );
				mSelector.AddAct( tmpParam.magicArray.SafeGet( 2, 0 ),
					PARAM_ACTION.Safe( tmpParam.magicArray.SafeGet( 2, 0 ), act => act.lvMax, 1 ), false,
					(PreMotion)tmpParam.magicIconEffArray.SafeGet( 2, 0 ) );
				mSelector.AddAct( tmpParam.magicArray.SafeGet( 3, 0 ),
					PARAM_ACTION.Safe( tmpParam.magicArray.SafeGet( 3, 0 ), act => act.lvMax, 1 ), false, 
					(PreMotion)tmpParam.magicIconEffArray.SafeGet( 3, 0 ) );
				mSelector.AddAct( tmpParam.magicArray.SafeGet( 4, 0 ),
					PARAM_ACTION.Safe( tmpParam.magicArray.SafeGet( 4, 0 ), act => act.lvMax, 1 ), false,
					(PreMotion)tmpParam.magicIconEffArray.SafeGet( 4, 0 ) );
				mSelector.AddAct( tmpParam.magicArray.SafeGet( 5, 0 ),
					PARAM_ACTION.Safe( tmpParam.magicArray.SafeGet( 5, 0 ), act => act.lvMax, 1 ), false,
					(PreMotion)tmpParam.magicIconEffArray.SafeGet( 5, 0 ) );
				mSelector.AddAct( tmpParam.magicArray.SafeGet( 6, 0 ),
					PARAM_ACTION.Safe( tmpParam.magicArray.SafeGet( 6, 0 ), act => act.lvMax, 1 ), false,
					(PreMotion)tmpParam.magicIconEffArray.SafeGet( 6, 0 ) );
				mSelector.AddAct( tmpParam.magicArray.SafeGet( 7, 0 ),
					PARAM_ACTION.Safe( tmpParam.magicArray.SafeGet( 7, 0 ), act => act.lvMax, 1 ), false,
					(PreMotion)tmpParam.magicIconEffArray.SafeGet( 7, 0 ) );
				mSelector.AddAct( tmpParam.magicArray.SafeGet( 8, 0 ),
					PARAM_ACTION.Safe( tmpParam.magicArray.SafeGet( 8, 0 ), act => act.lvMax, 1 ), false,
					(PreMotion)tmpParam.magicIconEffArray.SafeGet( 8, 0 ) );
				mSelector.AddAct( tmpParam.magicArray.SafeGet( 9, 0 ),
					PARAM_ACTION.Safe( tmpParam.magicArray.SafeGet( 9, 0 ), act => act.lvMax, 1 ), false,
					(PreMotion)tmpParam.magicIconEffArray.SafeGet( 9, 0 ) );

				// Each resistance is copied one to one from the enemy table.
				mResist.hpPoison		= tmpParam.resistHpPoison;
				mResist.maMinus			= tmpParam.resistMaMinus;
				mResist.mdMinus			= tmpParam.resistMdMinus;
				mResist.critMinus		= tmpParam.resistCritMinus;
				mResist.critDmgMinus	= tmpParam.resistCritDmgMinus;
				mResist.deCritPlus		= tmpParam.resistDeCritPlus;
				mResist.chinmoku		= tmpParam.resistChinmoku;
				mResist.suimin			= tmpParam.resistSuimin;
				mResist.touketu			= tmpParam.resistTouketu;
				mResist.konran			= tmpParam.resistKonran;
				mResist.noHitDamage		= tmpParam.resistNoHitDamage;
				mResist.attrChange		= tmpParam.resistAttrChange;
				mResist.deDmgRatePlus	= tmpParam.resistDeDmgRatePlus;
				mResist.dmgRateMinus	= tmpParam.resistDmgRateMinus;
				mResist.deHealRateMinus	= tmpParam.resistDeHealRateMinus;
				mResist.healRateMinus	= tmpParam.resistHealRateMinus;
				mResist.deSpell			= tmpParam.resistDeSpell;
				mResist.absorption		= tmpParam.resisAbsorption;
				mResist.negativeHeal	= tmpParam.resistNegativeHeal;
				mResist.slowCast		= tmpParam.resistSlowCast;
				mResist.mahi			= tmpParam.resistMahi;
				mResist.konran2			= tmpParam.resistKonran2;
				mResist.mpCostPlus		= tmpParam.resistMpCostPlus;
				mResist.doom			= tmpParam.resistDoom;
				mResist.death			= tmpParam.resistDeath;
				mResist.charm			= tmpParam.resistCharm;
			}

			// Enemies start with no chase target; the player initializer does not touch this
			// field.
			ChaseTarget				= null;

			MyConditionList			= new LinkedList<EffectSet>();
			AddMyConditionList		= new LinkedList<EffectSet>();
			RemoveMyConditionList	= new LinkedList<EffectRemove>();

			DamageHpAry				= new List<ActResult>();
			HideDamageHpAry			= new List<ActResult>();
			DamageMpAry				= new List<ActResult>();
			HideDamageMpAry			= new List<ActResult>();
			HealHpAry				= new List<ActResult>();
			HideHealHpAry			= new List<ActResult>();
			HealMpAry				= new List<ActResult>();				
			HideHealMpAry			= new List<ActResult>();
			
			ActTargetAry			= new List<ActResultTarget>();

			UsedActionID			= new List<int>();
			TurnTimer				= CBattleSetting.TURN_FRAME;

			// Enemies get no transformation turns, and their transformation gauge maximum is fixed
			// at 100.
			TransTurnBase = TransTurnMax = 0;
			TransGaugeMax			= 100f;

			mEquipEffectTargetTypeList	= new List<EffectAbilityType>();
			mEquipCondition			= GetAllEquipCondition( mEquipEffectTargetTypeList );

			// Hidden enemies start at 0 HP. This check runs after the stat block so it overrides
			// the HP set there; IsHide itself is assigned only inside that block.
			if( IsHide ) {
				mHp		= 0;
			}

			SetGaugeState( EGaugeState.Before );
		}

		// リーダースキルを既存アクションに付与
		public virtual void SetLeaderSkill()
		{
			// Only player-side characters with a party list can grant leader skills, and only when
			// the girl has at least one skill and a skill type other than Nothing.
			if( !IsPlayerSide || MyPartyParam == null  ) {
				return;
			}
			if( Girl == null || Girl.leaderSkill.GetCount() <= 0 || Girl.lsType == LSType.Nothing ){
				return;
			}

			// Online, every member grants its leader skill; offline, only the leader or a helper
			// does.
			if( mBattle.IsOnline || IsLeader || IsHelper ) {
				foreach( var party in MyPartyParam ) {
					// The condition is checked against each party member's own Girl using this
					// girl's criteria. For example, with type Attr and attribute Fire, only Fire
					// members receive the skills. Every skill is added at level 1 with no
					// duplicate check, so calling this twice adds them twice.
					if( party.isLeaderSkillCondition( Girl.lsType, Girl.lsTeamID, Girl.lsAttr, Girl.lsWeaponType ) ) {
						foreach( var leaderSkill in Girl.leaderSkill ) {
							party.addLeaderSkill( leaderSkill, 1 );
						}
					}
				}
			}
		}

		// リーダースキル発動条件
		private bool isLeaderSkillCondition( LSType aLsType, int aLsTeamID, MagickAttr aLsAttr, WeaponType aLsWeaponType )
		{
			// Enemies, characters with no Girl, and any skill type other than the three below
			// never qualify.
			if( IsPlayerSide && Girl != null ) {
				switch( aLsType ) {
				case LSType.TeamID:  return aLsTeamID == Girl.teamID;
				case LSType.Attr:    return aLsAttr == Girl.attr;
				case LSType.Weapon:  return aLsWeaponType == Girl.weaponType;
				}
			}
			return false;
		}

		// リーダースキルを付与 ( ID, Level )
		private void addLeaderSkill( int aId, int aLv )
		{
			// The lists exist only when the initializer's stat block ran; otherwise the skill is
			// skipped without error.
			if( ActIDLeaderSkill != null && ActLvLeaderSkill != null ) {
				ActIDLeaderSkill.Add( aId );
				ActLvLeaderSkill.Add( aLv );
			}
		}

		// ヒード用取得後イベント処理
		public virtual void HideSetEscape()
		{
			// An enemy-side character with a DeadCnt of 0 is recorded as escaped, under the
			// current wave and its No.
			if(IsEnemySide && DeadCnt == 0 ){
				g.mdBattleGetResultArg().SetEscape( mBattle.CurWave , No);
			}
		}

		// 終了処理
		public virtual void Finish()
		{
		}

		// プレイヤーキャラウェーブアウト時の処理
		public virtual void OnWaveOut()
		{
			// Dead or enemy-side characters keep their state across the wave change.
			if( IsPlayerSide && !IsDead ) {
				// The refill timer is measured in frames, so a renewal time of 2.5 seconds at 60
				// FPS gives 150 frames.
				SubMagazineTimer = ((int)(CBattleSetting.SUB_ELEMENT_RENEWAL_TIME * (float)Renvitor.Def.FPS));
				NonAimTimer = 0;

				// HP、MPの回復
				float healHPPercent = CBattleSetting.NEXT_WAVE_HEAL_HP_PERCENT;
				float healMPPercent = CBattleSetting.NEXT_WAVE_HEAL_MP_PERCENT;
				// MP recovery is the base percent adjusted by the two effects and clamped at 0.
				// For example, a base of 30 with a minus effect of 40 gives -10, which becomes 0.
				healMPPercent -= GetEffectValue( gameSystem.EffectAbilityType.MpHealOnWaveMinus, 0 );
				healMPPercent += GetEffectValue( gameSystem.EffectAbilityType.MpHealOnWavePlus, 0 );
				healMPPercent = Math.Max( healMPPercent, 0f );

				// Recovery is a percent of the maximum, truncated to int and capped at the
				// maximum. For example, with a maximum of 1000, current 800 and 30%, the total
				// would be 1100, which is capped to 1000.
				mHp = Math.Min( (int)(mHp + HpMax * healHPPercent / 100f), HpMax );
				mMp = Math.Min( (int)(mMp + MpMax * healMPPercent / 100f), MpMax );

				// 状態異常の解除
				conditionExecAndRemove( MyConditionList, ref mMyCondition, list => true );

				// The selector's interval and state are reset so it starts its cycle again in the
				// next wave.
				mSelector.SetInterval( 0 );
				mSelector.SetState( CBtlSelector.EState.Before );

				SetGaugeState( gameSystem.CBtlCharParam.EGaugeState.Before );
			}
		}

		// プレイヤーキャラ蘇生
		private void onContinue( float aRebornHpp )
		{
			// Only a dead character is revived; calling this on a living one does nothing.
			if( IsDead ) {
				// A revive percent outside 0 to 100 (exclusive of 0) means full HP. For example,
				// 50 with a maximum of 800 gives 400, and 0 gives 800.
				if( aRebornHpp <= 0f || aRebornHpp > 100f ) {
					aRebornHpp = 100f;
				}
				mHp = (int)(mHpMax * aRebornHpp / 100f);
				mMp = mMpMax;
				mHpMaxPlus = mMpMaxPlus = 0;
				mTransStep = 0;
				mTransRemainFrame = 0;
				TransRemainPercent = 0f;
				mAddMyConditionList.Clear();
				AddMyConditionList.Clear();
				mRemoveMyConditionList.Clear();
				RemoveMyConditionList.Clear();

				// Equip conditions are rebuilt first, and then the condition flags and list are
				// emptied, so no status effect survives revival.
				mEquipCondition = GetAllEquipCondition( mEquipEffectTargetTypeList );
				mMyCondition = BuffFlg.Nil;
				MyConditionList.Clear();

				mSuiminStep		= 0;
				mTouketuStep	= 0;
				mTouketuRate	= 0f;
				mAttrChainAttr	= MagickAttr.Nothing;
				mAttrChainRate	= 0f;
				mAttrChainAdd	= 0f;
				mAttrChainMax	= 0f;

				mDamageHpAry.Clear();
				mHideDamageHpAry.Clear();
				mDamageMpAry.Clear();
				mHideDamageMpAry.Clear();
				mHealHpAry.Clear();
				mHideHealHpAry.Clear();
				mHealMpAry.Clear();
				mHideHealMpAry.Clear();
				DamageHpAry.Clear();
				HideDamageHpAry.Clear();
				DamageMpAry.Clear();
				HideDamageMpAry.Clear();
				HealHpAry.Clear();
				HideHealHpAry.Clear();
				HealMpAry.Clear();
				HideHealMpAry.Clear();
				ActTargetAry.Clear();
				UsedActionID.Clear();

				TurnTimer = CBattleSetting.TURN_FRAME;
				// The revived character gets a non-aim period of the setting's seconds times FPS,
				// in frames.
				NonAimTimer = (int)(CBattleSetting.NON_AIM_ON_CONTINUE_TIME * Renvitor.Def.FPS);
				mSelector.OnContinueEnd();
			}
		}

		// ターンアップデート
		private void turnUpdate()
		{
			// 死んでいる場合は処理しない
			if( IsDead ) {
				return;
			}

			// Each effect loses one turn per update, runs its callback, and is removed once its
			// turn falls below 0. An effect with 1 turn left survives this update at 0 and is
			// removed on the next.
			Turn++;
			Predicate<EffectSet> func = list => {
				list.turn--;
				if( list.onTurnUpdate != null ) {
					list.onTurnUpdate( list );
				}
				return list.turn < 0;
			};
			conditionExecAndRemove( MyConditionList, ref mMyCondition, func );
		}
	}
}
