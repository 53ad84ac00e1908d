/*
 * Manages a battle character's status effects, derived stats and random rolls. New effects queued
 * in a pending list pass through addCondition, which merges boost effects into accumulators, drops
 * duplicates, applies one-shot side effects, ORs their flags into a condition mask and then
 * empties the pending list. conditionExecAndRemove takes out the entries that a predicate selects,
 * undoing their side effects and clearing their flags. Start-of-turn HP/MP drain and regeneration,
 * max HP/MP and magic power/defence are worked out from GetEffectValue rates in percent. The
 * nested types hold action results, active and removal effects, spell element costs and resistance
 * rates.
 */
using System;
using System.Collections.Generic;
using System.Linq; // LINQ

public partial class gameSystem
{
// バトルパラメータ
#region CBtlCharParam
public partial class CBtlCharParam : CBtlBase
{
	#region function
	/// <summary>
	/// 状態異常追加
	/// </summary>
	private void addCondition(LinkedList<EffectSet> aAddCondList, LinkedList<EffectSet> aCondList, ref BuffFlg aCond)
	{
		// Every pending entry is handled once, and the pending list is cleared at the end. Entries
		// already flagged removed are skipped without being added.
		if (aAddCondList.GetCount() > 0) {
			foreach (EffectSet effSet in aAddCondList) {
				var type = effSet.GetType();
				if( effSet.removed ) { // ターン経過済みは無視
				} else if( type == EffectAbilityType.BoostDamage ) { // ダメージ増加はリストにため込まない
					if( mBoostDamage == null ) mBoostDamage = new Boost();
					mBoostDamage.AddRate( effSet );
				} else if( type == EffectAbilityType.BoostHeal ) { // 回復増加はリストにため込まない
					if( mBoostHeal == null ) mBoostHeal = new Boost();
					mBoostHeal.AddRate( effSet );
				} else if( type == EffectAbilityType.BoostByDamage ) { // ダメージ増加時効果増加はリストにため込まない
					if( mBoostByDamage == null ) mBoostByDamage = new BoostByDamage();
					mBoostByDamage.AddRate( effSet );
				} else {
					// For overlap types, an existing entry counts as a duplicate only if it has
					// the same type, actor and action. For other types, the same effect type is
					// enough. A new effect that finds a duplicate is dropped, and the existing one
					// is neither replaced nor refreshed.
					EffectSet sameEffSet = null;
					foreach (EffectSet set in aCondList) {
						if( ParamFunc.IsOverlapEffectAbility( type ) ) {
							if( set.IsSameActorAndAction( effSet ) ) sameEffSet = set;
						} else {
							if( set.IsSame( effSet ) ) sameEffSet = set;
						}
						if( sameEffSet != null ) {
							// These three types also compare arg[0], so entries of the same type
							// with different arg[0] values live side by side. For example, two
							// resist-plus entries for different attributes are both kept.
							if( type == EffectAbilityType.NoBuff2 || type == EffectAbilityType.AttrResistPlus || type == EffectAbilityType.AttrResistMinus ) { // 自分が使用したブロック、属性レジスト増減は共存する
								if( effSet.sp.arg[0] != sameEffSet.sp.arg[0] ) sameEffSet = null;
							}
						}
						if( sameEffSet != null ) break;
					}
					if( sameEffSet == null ) {
						// 状態異常を追加する
						var buff = effSet.GetBuff();
						var addFlg = true;
						
						// A sleep or freeze effect is accepted only while its step counter is 1.
						// In any other step the whole addition, including the side effects below,
						// is skipped.
						if( ( buff & BuffFlg.Suimin ) != 0 && mSuiminStep != 1 ) addFlg = false; // 睡眠
						if( ( buff & BuffFlg.Touketu ) != 0 && mTouketuStep != 1 ) addFlg = false; // 凍結

						if( addFlg ) {
							if( type == EffectAbilityType.AttrResistPlus ) {
								var attr = (MagickAttr)(int)effSet.sp.arg[0];
								var type2 = (int)effSet.sp.arg[2]; // 属性が得意属性だったら加えない：
								// With arg[2] equal to 1, a resist-plus on the attribute that
								// CAttr.GetBad returns for the current Attr is kept out of the
								// list. A resist-minus is treated the same way for GetGood.
								if( type2 == 1 && Enum.IsDefined(typeof(MagickAttr),attr) && attr == CAttr.GetBad( Attr, true ) ) addFlg = false;
							} else if( type == EffectAbilityType.AttrResistMinus ) {
								var attr = (MagickAttr)(int)effSet.sp.arg[0];
								var type2 = (int)effSet.sp.arg[2]; // 属性が苦手属性だったら加えない：
								if( type2 == 1 && Enum.IsDefined(typeof(MagickAttr),attr) && attr == CAttr.GetGood( Attr, false ) ) addFlg = false;
							}
							if( addFlg ) {
								aCondList.AddLast( effSet );
								aCond |= buff;
							}
							// 特別追加処理
							if( ( buff & BuffFlg.AttrChange ) != 0 ) { // 属性チェンジ
								var attr = (int)effSet.sp.arg[0]; // 新しい属性
								var isPerma = (int)effSet.sp.arg[1]; // 永続化するか
								// An arg[0] of -1 or -2 picks an attribute relative to the current
								// one. Any other value is used only if it is a defined MagickAttr,
								// otherwise Attr stays unchanged. An arg[1] of 1 also writes the
								// result to AttrBase, so removing the effect later will not revert
								// it.
								if( attr == -1 ) Attr = CAttr.GetGood( Attr, true ); // 得意属性に変更する
								else if( attr == -2 ) Attr = CAttr.GetBad( Attr, true ); // 苦手属性に変更する
								else {
									if( Enum.IsDefined( typeof( MagickAttr ), attr ) ) Attr = (MagickAttr)attr;
								}
								if( isPerma == 1 ) AttrBase = Attr;
							} else if( ( buff & BuffFlg.StoneSkin ) != 0 ) { // ストーンスキン
								mStoneSkinAttr = (MagickAttr)(int)effSet.sp.arg[0];
								// The shield HP is rebuilt from scratch: a flat amount plus
								// percentages of this character's and the caster's max HP. For
								// example, arg[1]=50, arg[2]=10 and HpMax 400 give 90; arg[3]=5
								// with a caster HpMax of 200 adds 10, for 100 in total.
								mStoneSkinHp = 0;
								mStoneSkinHp += (int)effSet.sp.arg[1];
								mStoneSkinHp += (int)( effSet.sp.arg[2] * HpMax / 100.0f );
								var actor = mBattle.GetParam( effSet.actorNo );
								if( actor != null ) {
									mStoneSkinHp += (int)( effSet.sp.arg[3] * actor.HpMax / 100.0f );
								}
							} else if( ( buff & BuffFlg.AttrChain ) != 0 ) { // 属性連続
								mAttrChainAttr = (MagickAttr)(int)effSet.sp.arg[0];
								// The chain rate restarts at 0, and arg[1] and arg[2] set its step
								// and cap.
								mAttrChainRate = 0.0f;
								mAttrChainAdd = effSet.sp.arg[1];
								mAttrChainMax = effSet.sp.arg[2];
							} else if( effSet.GetType() == EffectAbilityType.Doom ) {
								// Doom is the only effect given a per-turn callback here.
								effSet.onTurnUpdate = OnDoomUpdate;
							}
							if( mSelector != null ) mSelector.OnAddCondition( effSet );
						}
					}
				}
			}
			aAddCondList.Clear();
		}
	}
	/// <summary>
	/// 状態異常処理とpredが真を返すものを削除する
	/// </summary>
	/// <param name="aCondList">Condition list.</param>
	/// <param name="aCond">状態異常フラグ.</param>
	/// <param name="aPred">削除判定の条件.</param>
	private void conditionExecAndRemove(LinkedList<EffectSet> aCondList, ref BuffFlg aCond, Predicate<EffectSet> aPred )
	{
		// A ref parameter cannot be captured by a lambda, so the mask is copied to a local,
		// updated inside the predicate and written back once RemoveIf finishes.
		var cond = aCond;
		aCondList.RemoveIf(
			(list) => {
				if( aPred( list ) ) {
					// ターン経過
					var buff = list.GetBuff();
					// Removing a sleep or freeze effect resets its step counter to 0. Freeze also
					// clears its rate.
					if( ( buff & BuffFlg.Suimin ) != 0 ) mSuiminStep = 0; // 睡眠
					if( ( buff & BuffFlg.Touketu ) != 0 ) { // 凍結
						mTouketuStep = 0;
						mTouketuRate = 0.0f;
					}
					// 特別削除処理
					if( ( buff & BuffFlg.AttrChange ) != 0 ) Attr = AttrBase; // 属性チェンジ解除
					if( ( buff & BuffFlg.StoneSkin ) != 0 ) { // ストーンスキン削除
						mStoneSkinHp = 0;
						mStoneSkinAttr = MagickAttr.Nothing;
					}
					if( ( buff & BuffFlg.AttrChain ) != 0 ) {// 属性連続削除
						mAttrChainRate = mAttrChainAdd = mAttrChainMax = 0.0f;
						mAttrChainAttr = MagickAttr.Nothing;
					}
					// The flag bits of each removed entry are cleared from the mask.
					cond &= ~buff;
					return true;
				}
				return false;
		});
		aCond = cond;
	}

	/// <summary>
	/// 技効果と瀕死時技効果が持つ状態異常を返す。
	/// </summary>
	public BuffFlg GetEquipCondition(int aId, List<EffectAbilityType> aTypeList )
	{
		BuffFlg buff = BuffFlg.Nil;
		// An inaccessible id gives Nil and leaves aTypeList unchanged. Otherwise every non-Nil
		// ability type is appended to aTypeList, which may already hold entries.
		if( !PARAM_ACTION.IsAccess( aId ) ) return buff;
		var mgCmd = PARAM_ACTION.SafeGet( aId, null );

		if( mgCmd.ability != null ) {
			foreach (var abi in mgCmd.ability) {
				if( abi.type != EffectAbilityType.Nil ) {
					aTypeList.Add( abi.type );
					buff |= ParamFunc.EffectAbilityType2BuffFlg( abi.type );
				}
			}
			// 瀕死時技効果
			if( isWeakened( mgCmd ) ) {
				foreach (var sp in mgCmd.sp) {
					aTypeList.Add( sp.type );
					buff |= ParamFunc.EffectAbilityType2BuffFlg( sp.type );
					if( ParamFunc.IsNoAddEffectAbility( sp.type ) ) break; // 効果打ち止めの場合はそれ以後の効果は無効
				}
			}
		}
		return buff;
	}
	/// <summary>
	/// 技効果と瀕死時技効果の数値を返す。
	/// </summary>
	public float GetEquipValue(int aId, int aLv, EffectAbilityType aType, int aArgNo = 0)
	{
		float val = 0.0f;
		if( PARAM_ACTION.IsAccess( aId ) ) {
			var mgCmd = PARAM_ACTION.SafeGet( aId, null );
			
			// 瀕死時技効果
			var effectSpecial = getWeakenedAbilitySp( mgCmd, aType );
			if( effectSpecial != null ) {
				val = effectSpecial.GetValue( aArgNo );
			} else {
				val = mgCmd.GetEquipVal( aLv, aType, aArgNo );
			}
		}
		return val;
	}

	/// <summary>
	/// 技効果と瀕死時技効果が指定したタイプを持っているかを返す。
	/// </summary>
	public bool HaveAbility(int aId, EffectAbilityType aType)
	{
		if( PARAM_ACTION.IsAccess( aId ) ) {
			var mgCmd = PARAM_ACTION.SafeGet( aId, null );

			// 瀕死時技効果
			var effectSpecial = getWeakenedAbilitySp( mgCmd, aType );
			if( effectSpecial != null ) return true;

			// Without a weakened match, the result depends only on the base ability list.
			return mgCmd.ability.Any( ( abi ) => { return abi.type == aType; } );
		}
		return false;
	}

	/// <summary>
	/// 瀕死状態になっているかを返す
	/// </summary>
	private bool isWeakened(ParamAction aAction)
	{
		// 瀕死時技効果
		var effect = aAction.FindAbility( EffectAbilityType.WeakenedAbility );
		if( effect != null ) {
			// The arguments are: value 0 picks HP or MP, value 1 is a threshold in percent, and
			// value 2 picks the comparison direction. Any other resource type counts as not
			// weakened.
			var type = (int)effect.GetValue( 0 );
			var hpRate = effect.GetValue( 1 );
			var isMisman = (int)effect.GetValue( 2 );
			
			int hp = 0;
			int hpMax = 0;
			switch( type ) {
			case (int)gameSystem.WeakenedType.HP:
				hp = mHp; hpMax = mHpMax;
				break;
			case (int)gameSystem.WeakenedType.MP:
				hp = mMp; hpMax = mMpMax;
				break;
			default:
				return false;
			}
			// The threshold is truncated to int. For example, max 500 at 30% gives 150: with mode
			// 0 the check is true below 150, and with any other mode it is true at 150 or above.
			// An action without the weakened ability is never weakened.
			if( isMisman == 0 ) {
				if( hp < (int)( hpMax * hpRate / 100 ) ) return true;
			} else {
				if( hp >= (int)( hpMax * hpRate / 100 ) ) return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 瀕死状態時の効果を返す。
	/// </summary>
	private SpecialEffect getWeakenedAbilitySp(ParamAction aAction, EffectAbilityType aType)
	{
		// The weakened trigger type itself is never looked up as a weakened effect.
		if( aType != EffectAbilityType.WeakenedAbility ) {
			if( isWeakened( aAction ) ) {
				foreach (var sp in aAction.sp) { // 先頭から、効果無しか最後までチェックする
					// The match test comes before the stopper test, so a stopper of the requested
					// type is still returned.
					if( sp.type == aType ) return sp;
					if( ParamFunc.IsNoAddEffectAbility( sp.type ) ) break; // 効果打ち止めの場合はそれ以後の効果は無効
				}
			}
		}
		return null;
	}

	/// <summary>
	/// ターン開始時のHP・MP変動
	/// </summary>
	private void hpChangeOnStartLine()
	{
		// 毒とリジェネは相殺する
		var hpPoisonRate = GetEffectValue( EffectAbilityType.HpPoison, 0 );
		var hpRegeneRate = GetEffectValue( EffectAbilityType.HpRegene, 0 );
		// Poison and regeneration cancel out, and only the net side is applied. For example, HpMax
		// 1000 with 10% poison and 4% regen gives 60 damage and no heal. Equal rates give neither.
		int damageHp = (int)Math.Max( HpMax * hpPoisonRate / 100.0f, 0.0f );
		int healHp = (int)Math.Max( HpMax * hpRegeneRate / 100.0f, 0.0f );
		if( healHp > damageHp ) {
			healHp -= damageHp;
			damageHp = 0;
		} else {
			damageHp -= healHp;
			healHp = 0;
		}
		ActResult result;
		if( damageHp > 0 ) {
			// Net poison damage is first absorbed by stone skin, treated as attribute Nothing, and
			// then shown through DispDamage.
			damageHp = decStoneSkinOnCalc( damageHp, MagickAttr.Nothing );
			result = new ActResult { actionID = -1, type = ActResult.EType.PoisonDamage, total = damageHp, isMyself = false, isCrit = false, fromNo = SerialNo, toNo = SerialNo };
			DamageHpAry.Add( result );
			mBattle.DispDamage( 0, 0, result );
		}
		if( healHp > 0 ) {
			result = new ActResult { actionID = -1, type = ActResult.EType.Heal, total = healHp, isMyself = false, isCrit = false, fromNo = SerialNo, toNo = SerialNo };
			HealHpAry.Add( result );
			mBattle.DispDamage( 0, 0, result );
			mStatistics.TurnHealHp += healHp;
		}

		// MP変動
		var mpPoisonRate = GetEffectValue( EffectAbilityType.MpPoison, 0 );
		var mpRegeneRate = GetEffectValue( EffectAbilityType.MpRegene, 0 );
		float damageMp = Math.Max( MpMax * mpPoisonRate / 100.0f, 0.0f );
		float healMp = Math.Max( MpMax * mpRegeneRate / 100.0f, 0.0f );
		float turnHealRate;
		healMp += calcHealMp( CBattleSetting.TURN_HEAL_MP_PERCENT, EffectAbilityType.MpHealOnTurnMinus, EffectAbilityType.MpHealOnTurnPlus, MpMax, out turnHealRate );
		// Fractional MP healing carries over between turns. For example, 0.4 per turn becomes 0.8
		// carried, then 1.2, which applies 1; the carry resets to 0 and the 0.2 is dropped. MP
		// results go only to the hidden lists and are not passed to DispDamage.
		healMp += mTurnCarryMpPlus; // 1未満は次ターンに繰り越す
		mTurnCarryMpPlus = healMp < 1.0f ? healMp : 0.0f;
		if( (int)damageMp > 0 ) {
			result = new ActResult { actionID = -1, type = ActResult.EType.MpDamage, total = (int)damageMp, isMyself = false, isCrit = false, fromNo = SerialNo, toNo = SerialNo };
			HideDamageMpAry.Add( result );
		}
		if( (int)healMp > 0 ) {
			result = new ActResult { actionID = -1, type = ActResult.EType.MpHeal, total = (int)healMp, isMyself = false, isCrit = false, fromNo = SerialNo, toNo = SerialNo };
			HideHealMpAry.Add( result );
			mStatistics.TurnHealMp += (int)healMp;
		}

		// 崩壊中は持っている属性を一つ失う
		if( IsDestruction ) {
			// One element kind with a positive count is chosen at random from the second random
			// stream and reduced by one.
			var haveAttrs = new List<MagickAttr>();
			foreach( var elem in Elements ) {
				if( elem.Value > 0 ) haveAttrs.Add( elem.Key );
			}
			if( haveAttrs.GetCount() > 0 ) {
				var index = _rand2( haveAttrs.GetCount() - 1 );
				decElement( this, haveAttrs[ index ], 1, -1, false );
			}
		}
	}

	/// <summary>
	/// 最大HP更新
	/// </summary>
	public void HpMaxUpdate()
	{
		float rate = 100.0f;
		rate -= GetEffectValue( EffectAbilityType.HpMaxMinus, 0 );
		rate += GetEffectValue( EffectAbilityType.HpMaxPlus, 0 );
		// mHpMaxPlus stores the bonus over the base max, and the result never falls below 1. For
		// example, base 200 with +25% gives rate 125 and a bonus of 50. If the old bonus was 0,
		// current HP rises by 50.
		int plus = Math.Max( (int)( mHpMax * rate / 100.0f ), 1 ) - mHpMax;
		if( plus > mHpMaxPlus ) {
			// Current HP gains the increase only when the old bonus was not negative. When the
			// bonus shrinks, HP is capped to the new max; for example, a bonus going from 50 to 0
			// cuts 240 HP to 200.
			if( mHpMaxPlus >= 0 ) mHp += plus - mHpMaxPlus;
			mHpMaxPlus = plus;
		} else if( plus < mHpMaxPlus ) {
			mHpMaxPlus = plus;
			if( mHp > mHpMax + mHpMaxPlus ) mHp = mHpMax + mHpMaxPlus;
		}
	}

	/// <summary>
	/// 最大MP更新
	/// </summary>
	public void MpMaxUpdate()
	{
		float rate = 100.0f;
		rate -= GetEffectValue( EffectAbilityType.MpMaxMinus, 0 );
		rate += GetEffectValue( EffectAbilityType.MpMaxPlus, 0 );
		// Works the same way as the HP version, using the MP fields.
		int plus = Math.Max( (int)( mMpMax * rate / 100.0f ), 1 ) - mMpMax;
		if( plus > mMpMaxPlus ) {
			if( mMpMaxPlus >= 0 ) mMp += plus - mMpMaxPlus;
			mMpMaxPlus = plus;
		} else if( plus < mMpMaxPlus ) {
			mMpMaxPlus = plus;
			if( mMp > mMpMax + mMpMaxPlus ) mMp = mMpMax + mMpMaxPlus;
		}
	}

	/// <summary>
	/// 魔術力取得
	/// </summary>
	public int GetMA(int aInstantPercent = 0, int aInstantAdd = 0)
	{
		int ma = mMa + aInstantAdd;
		// The caller's instant percent and flat addition stack with the effect rates, and the
		// transformation rates count only while transforming. For example, mMa 80 with +20 flat
		// and a rate of 130 gives 130, and an effect rate of 50 then halves it to 65. The result
		// is never below 1.
		float rate = 100 + aInstantPercent;
		rate -= GetEffectValue( EffectAbilityType.MaMinus, 0 );
		rate += GetEffectValue( EffectAbilityType.MaPlus, 0 );
		if( IsTransing ) {
			rate -= GetEffectValue( EffectAbilityType.TransMaMinus, 0 );
			rate += GetEffectValue( EffectAbilityType.TransMaPlus, 0 );
		}
		float effectRate = GetMaMdRate( EffectAbilityType.MaRateIfEffect );
		ma = (int)( ma * rate / 100.0f );
		if( effectRate != 100.0f ) ma = (int)( ma * effectRate / 100.0f );
		return Math.Max( ma, 1 );
	}

	/// <summary>
	/// 魔術防御力取得
	/// </summary>
	public int GetMD(int aInstantPercent = 0, int aInstantAdd = 0)
	{
		int md = mMd + aInstantAdd;
		// Works the same way as GetMA, using the defence effect types.
		float rate = 100 + aInstantPercent;
		rate -= GetEffectValue( EffectAbilityType.MdMinus, 0 );
		rate += GetEffectValue( EffectAbilityType.MdPlus, 0 );
		if( IsTransing ) {
			rate -= GetEffectValue( EffectAbilityType.TransMdMinus, 0 );
			rate += GetEffectValue( EffectAbilityType.TransMdPlus, 0 );
		}
		float effectRate = GetMaMdRate( EffectAbilityType.MdRateIfEffect );
		md = (int)( md * rate / 100.0f );
		if( effectRate != 100.0f ) md = (int)( md * effectRate / 100.0f );
		return Math.Max( md, 1 );
	}

	/// <summary>
	/// 生存しているパラメータを順番に選ぶ
	/// </summary>
	public CBtlCharParam choiceParam(int aOrder, CBtlCharParam[] aParams, Predicate<CBtlCharParam> aPred = null)
	{
		int count = aParams.GetCount();
		if( count > 0 ) {
			int index;
			int step;
			// Order 1 walks backward from the last entry, order 2 starts at a random index and
			// wraps with the modulo, and any other value walks forward from the first. The first
			// living parameter that passes aPred (or any living one if aPred is null) is returned.
			// Null is returned when none qualifies or the array is empty.
			switch( aOrder ) {
			case 1: // 後ろから
				index = count - 1;
				step = -1;
				break;
			case 2: // ランダムな位置から
				index = _rand( 0, count - 1 );
				step = 1;
				break;
			default: // 先頭から
				index = 0;
				step = 1;
				break;
			}
			for( int i = 0; i < count; i++ ) {
				var param = aParams.SafeGet( index % count, null );
				index += step;
				if( !param.IsDead ) {
					if( aPred == null || aPred( param ) ) return param;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// 乱数取得
	/// </summary>
	public int _rand(int aMax)
	{
		// The integer overloads pass aMax + 1 as rangeInt's upper bound. The float overloads pass
		// their bounds unchanged.
		return mRand.rangeInt( 0, aMax + 1 );
	}
	public int _rand(int aMin, int aMax)
	{
		return mRand.rangeInt( aMin, aMax + 1 );
	}
	public float _rand(float aMax)
	{
		return mRand.rangeFloat( 0.0f, aMax );
	}
	public float _rand(float aMin, float aMax)
	{
		return mRand.rangeFloat( aMin, aMax );
	}
	/// <summary>
	/// These overloads use the second generator, mRand2. setData and getData read and write only
	/// the state of mRand.
	/// </summary>
	public int _rand2(int aMax)
	{
		return mRand2.rangeInt( 0, aMax + 1 );
	}
	public int _rand2(int aMin, int aMax)
	{
		return mRand2.rangeInt( aMin, aMax + 1 );
	}
	public float _rand2(float aMax)
	{
		return mRand2.rangeFloat( 0.0f, aMax );
	}
	public float _rand2(float aMin, float aMax)
	{
		return mRand2.rangeFloat( aMin, aMax );
	}
	/// <summary>
	/// 抽選
	/// </summary>
	public bool lottery(int aRate)
	{
		// The integer form wins when the rate is greater than a roll from 0 to 99, so a rate of 0
		// never wins. The float form returns false for rates at or below 0, and otherwise compares
		// with >= against a roll up to 100.
		return aRate > _rand( 99 );
	}
	public bool lottery(float aRate)
	{
		if( aRate <= 0 ) return false;
		return aRate >= _rand( 100.0f );
	}
	/// <summary>
	/// 抽選
	/// </summary>
	public bool lottery2(int aRate)
	{
		// Same rules as lottery, but the rolls come from the second generator.
		return aRate > _rand2( 99 );
	}
	public bool lottery2(float aRate)
	{
		if( aRate <= 0 ) return false;
		return aRate >= _rand2( 100.0f );
	}
	/// <summary>
	/// 乱数の状態設定・取得
	/// </summary>
	public void setData(uint aRx, uint aRy, uint aRz, uint aRw)
	{
		// Loads the four state words into the main generator. getData reads them back in the same
		// order, so a saved sequence can be resumed.
		mRand.setData( aRx, aRy, aRz, aRw );
	}
	public void getData(out uint aRx, out uint aRy, out uint aRz, out uint aRw)
	{
		aRx = mRand.getRx();aRy = mRand.getRy();aRz = mRand.getRz();aRw = mRand.getRw();
	}
	#endregion

/// <summary>
/// Records one displayed or hidden HP/MP change. Start-of-turn results use an actionID of -1 and
/// have the same serial number as both source and target.
/// </summary>
public class ActResult
{
	public enum EType // ダメージタイプ
	{
		BigDamage = 0, // 大ダメージ
		NormalDamage, // 普通ダメージ
		SmallDamage, // 小ダメージ
		Heal = 3, // 回復
		Buff, // 補助効果
		Debuff, // 妨害効果
		MpHeal = 4, // MP回復
		MpDamage = 5, // MPダメージ
		PoisonDamage = 6, // 毒ダメージ
		MaMinus = 7, // 魔力減
		MaPlus = 8, // 魔力増
		MdMinus = 9, // 魔防減
		MdPlus = 10, // 魔防増
	}
	public EType type;
	public int total; // 総合マイナス値、プラス値
	public int actionID; // 行動ID
	public bool isMyself; // 自分自身
	public bool isCrit; // クリティカル
	public int fromNo; // 行動者
	public int toNo; // 行動対象
	public bool isDisp; // 行動表示済みか

	public ParamAction GetAction()
	{
		// Looks up the action by actionID with null as the fallback.
		return PARAM_ACTION.SafeGet( actionID, null );
	}
}
/// <summary>
/// Holds the result of an action against one target: the target, the action, the attribute
/// judgement and a list of element additions or removals with counts.
/// </summary>
public struct ActResultTarget
{
	public struct Elements
	{
		public bool isAdd;
		public MagickAttr attr;
		public int num;
		public CBtlCharParam target;

		public Elements(bool isAdd,MagickAttr attr,int num, CBtlCharParam target)
		{
			this.isAdd = isAdd;
			this.attr = attr;
			this.num = num;
			this.target = target;
		}
	}
	public CBtlCharParam param;
	public int actionID;
	public CAttr.JudgResult judgResult;
	public List<Elements> elems;
	public ActResultTarget(CBtlCharParam param, int actionID, CAttr.JudgResult judgResult, List<Elements> elems)
	{
		this.param = param;
		this.actionID = actionID;
		this.judgResult = judgResult;
		this.elems = elems;
	}

}

#region セーブしないもの
// 効果持ち
[Serializable]
public class EffectSet
{	// ターンと効果
	/// <summary>
	/// The number of turns left and the effect definition whose type and arguments drive
	/// addCondition.
	/// </summary>
	public int turn;
	public SpecialEffect sp;

	// 情報
	public int actorNo;
	public int actionId;
	public int targetNo;
	/// <summary>
	/// Once set, addCondition skips this entry.
	/// </summary>
	public bool removed;// ターン経過した

	// ターンで起動するトリガー
	public Action< EffectSet > onTurnUpdate;

	public EffectSet() {}
	public EffectSet(int aActionId, int aTurn, SpecialEffect aSp, int aActorNo, int aTargetNo)
	{
		actionId = aActionId;
		turn = aTurn;
		sp = aSp;
		actorNo = aActorNo;
		targetNo = aTargetNo;
		removed = false;
	}
	public CBtlCharParam GetTargetParam()
	{
		return mBattle != null ? mBattle.GetParam( targetNo ) : null;
	}
	//  aEffSet と同一の技ならtrue
	public bool IsSame(EffectSet aEffSet)
	{
		// Compares effect types only, without the actor or the action.
		return sp.type == aEffSet.sp.type;
	}
	//  aEffSet と同一の技かつ同一の使用者ならtrue
	public bool IsSameActorAndAction(EffectSet aEffSet)
	{
		return sp.type == aEffSet.sp.type
			&& actorNo == aEffSet.actorNo
			&& actionId == aEffSet.actionId;
	}
	//  指定した種類の効果か
	public bool HaveTargetType(EffectAbilityType aType)
	{
		return sp.type == aType;
	}
	/// <summary>
	/// This shadows object.GetType: when the variable is typed as EffectSet, the call returns the
	/// effect type, not the runtime Type.
	/// </summary>
	public EffectAbilityType GetType()
	{
		return sp.type;
	}
	public BuffFlg GetBuff()
	{
		return ParamFunc.EffectAbilityType2BuffFlg( sp.type );
	}
}
// 効果消し
[Serializable]
public class EffectRemove
{
	// 情報
	public int actorNo;
	/// <summary>
	/// Actor and target are stored as serial numbers. GetTargetParam looks them up through mBattle
	/// when it is called and returns null if there is no battle.
	/// </summary>
	public List< EffectAbilityType > list; // 解除する効果　※解除する物を複数入れられる、種類別効果規制されている場合は複数解除もありえる
	public int actionId;
	public int targetNo;

	public EffectRemove() {}
	public EffectRemove(int aActionId, List<EffectAbilityType> aList, CBtlCharParam actor, CBtlCharParam aTarget)
	{
		actionId = aActionId;
		list = aList;
		actorNo = actor.SerialNo;
		targetNo = aTarget.SerialNo;
	}
	public CBtlCharParam GetTargetParam()
	{
		return mBattle != null ? mBattle.GetParam( targetNo ) : null;
	}
}
// 魔法リスト
[Serializable]
public class ElementSpell
{
	public Dictionary<MagickAttr,int> elements; // 必要属性
	public int actID; // 魔法ID
	public int lv; // 魔法Lv
	public string actName; // 魔法名
	public string actDetail; // 魔法の詳細
	public bool canUse;
	public bool isTransOnly;
	public bool isParty; // 全体攻撃
	public bool isVoid; // 置き換え使用
	public int useActID; // 実際に使用する飾りの攻撃魔法
	public MagickAttr attr; // 攻撃魔法の属性

	public ElementSpell(int aActID, int aLv, bool aIsTransOnly, bool aIsParty, List<MagickAttr> aJumbleAttr = null)
	{
		// An id that cannot be accessed leaves pm null, so every element cost is 0 and the name
		// carries the raw id.
		ParamAction pm = null;
		canUse = false;
		isVoid = false;
		actID = aActID;
		lv = aLv;
		isTransOnly = aIsTransOnly;
		isParty = aIsParty;
		useActID = -1;
		if( PARAM_ACTION.IsAccess( actID ) ) {
			pm = PARAM_ACTION[ actID ];
			actName = pm.name;
			actDetail = pm.desc;
			attr = pm.attr;
		} else {
			actName = "存在しない魔法ID" + actID;
		}
		elements = new Dictionary<MagickAttr, int> ();
		addElement( MagickAttr.Fire, pm != null ? pm.esFire : 0, aJumbleAttr );
		addElement( MagickAttr.Water, pm != null ? pm.esWater : 0, aJumbleAttr );
		addElement( MagickAttr.Wind, pm != null ? pm.esWind : 0, aJumbleAttr );
		addElement( MagickAttr.Light, pm != null ? pm.esLight : 0, aJumbleAttr );
		addElement( MagickAttr.Dark, pm != null ? pm.esDark : 0, aJumbleAttr );
	}
	private void addElement(MagickAttr aAttr, int aNum, List<MagickAttr> aJumbleAttr)
	{
		elements.Add( aAttr, aNum );
		// Each attribute with a positive cost is appended to the shared aJumbleAttr list once,
		// without duplicates.
		if( aNum > 0 && aJumbleAttr != null ) {
			if( !aJumbleAttr.Contains( aAttr ) ) aJumbleAttr.Add( aAttr );
		}
	}
	static public void MakeList(List<ElementSpell> aList, int aActID, int aLv, bool aIsTransOnly, bool aIsParty, List<MagickAttr> aJumbleAttr = null)
	{
		if( PARAM_ACTION.IsAccess( aActID ) ) {
			// Inaccessible ids are skipped, so no placeholder entries reach the list.
			aList.Add( new ElementSpell( aActID, aLv, aIsTransOnly, aIsParty, aJumbleAttr ) );
		}
	}
	public bool UseCheck( Dictionary < MagickAttr, int > aHaveElements,bool aIsTrans,int aVoidID)
	{
		canUse = false;
		isVoid = false;
		useActID = -1;
		// A transformation-only spell is unusable when the character is not transformed, and the
		// method returns false. Otherwise it always returns true.
		if( isTransOnly && !aIsTrans ) {
			// 変身時のみ技
		} else {
			// 属性が足り無いかチェック
			foreach( var elem in elements ) {
				if( elem.Value > 0 ) {
					// A shortfall in any element switches the spell to the substitute. For
					// example, needing Fire 2 while holding Fire 1 sets isVoid and uses aVoidID.
					// If every cost is covered, the spell's own id is used.
					if( !aHaveElements.IsAccess( elem.Key ) || aHaveElements[ elem.Key ] < elem.Value ) {
						// 穴埋めするものが無いかチェック
						canUse = true;
						isVoid = true;
						useActID = aVoidID;
						break;
					}
				}
			}
			if( !canUse) {
				canUse = true;
				useActID = actID;
			}
		}
		return canUse;
	}
}
// 抵抗率
[Serializable]
public partial class Resist
{
	/// <summary>
	/// Resistance values stored as floats, one for each status or combat effect.
	/// </summary>
	public float hpPoison; // 猛毒の確立
	public float maMinus; // 魔力低下の確立
	public float mdMinus; // 魔防低下の確立
	public float critMinus; // クリティカルしにくい
	public float critDmgMinus; // クリティカルしても威力が低下
	public float deCritPlus; // クリティカルされにくい
	public float chinmoku; // 沈黙
	public float suimin; // 睡眠
	public float touketu; // 凍結
	public float konran; // 混乱
	public float noHitDamage; // 必中攻撃でも回避する
	public float attrChange; // 属性チェンジ
	public float deDmgRatePlus; // ダメージを受けにくい
	public float dmgRateMinus; // ダメージが低下
	public float deHealRateMinus; // 回復量が下がりにくい
	public float healRateMinus; // 回復量が低下
	public float deSpell; // 魔法が発動しにくい
	public float absorption; // 吸収
	public float negativeHeal; // 負の回復
	public float slowCast; // 詠唱遅延
	public float mahi; // 魔法減衰
	public float konran2; // 混乱２
	public float mpCostPlus; // MP消費増加
	public float doom; // 死の宣告
	public float death; // 即死
	public float charm; // 魅惑
}
#endregion
}
#endregion
}
