/*
 * Battle-character logic that records what one action does and then applies it.
 * makeRemoveEffectList strips buff or debuff effects, and setHpMpResult turns an action's value
 * into HP and MP result entries held in the actor's own m-prefixed lists. entryDamage then hands
 * those entries, plus pending condition adds and removes, to the receiving characters, and
 * resultUpdate on each receiver applies them to HP and MP, updates its conditions and handles
 * death. setDispDamage shows only the visible lists, so it has to run before entryDamage empties
 * them. Cast time, stone-skin absorption, MP gain rates, condition blocking and transform steps
 * are helper calculations used along the way.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public partial class gameSystem {
	public partial class CBtlCharParam : CBtlBase {
		/// <summary>
		/// aRemoveTypeAry must hold at least one element, because index 0 selects the mode.
		/// Returned types may repeat, one per removed effect, and each removed effect is also
		/// appended to aAbsorpList when it is given.
		/// </summary>
		private List<EffectAbilityType> makeRemoveEffectList(int aRandVal, int[] aRemoveTypeAry, List<EffectSet> aAbsorpList, EffectAbilityType aType) {
			Func<EffectAbilityType, bool> pred;

			List<EffectAbilityType> retList = new List<EffectAbilityType>();
			bool isBuf = false;
			bool isOneCheck = false;
			bool isAllCheck = false;
			bool isSuimin = false;
			bool isTouketu = false;
			// For Absorption, the first value 0 takes one buff, -1 takes all buffs, -2 takes one
			// debuff and -3 takes all debuffs. Any other value falls through to the explicit type
			// list, with the debuff predicate left unused.
			if (aType == EffectAbilityType.Absorption) {
				isBuf = ((aRemoveTypeAry[0] == 0) || (aRemoveTypeAry[0] == -1));
				isOneCheck = ((aRemoveTypeAry[0] == 0) || (aRemoveTypeAry[0] == -2));
				isAllCheck = ((aRemoveTypeAry[0] == -1) || (aRemoveTypeAry[0] == -3));
			}
			else {
				// Otherwise DeSpell works on buffs and every other type works on debuffs. A first
				// value of 0 removes one effect, -1 removes all, and anything else is read as a
				// list of effect types.
				isBuf = (aType == EffectAbilityType.DeSpell);
				isOneCheck = (aRemoveTypeAry[0] == 0);
				isAllCheck = (aRemoveTypeAry[0] == -1);
			}

			if (isBuf) {
				pred = ParamFunc.IsBufferEffectAbility;
			}
			else {
				pred = ParamFunc.IsDebufferEffectAbility;
			}

			// The sequence is lazy, so each later foreach re-reads the current lists. It covers
			// this character's own conditions, its pending adds and every character's outgoing
			// adds, filtered to those aimed at this character.
			IEnumerable<EffectSet> enumEffect = MyConditionList.Concat(AddMyConditionList);

			foreach (CBtlCharParam param in mBattle.AllParam) {
				enumEffect = enumEffect.Concat(param.mAddMyConditionList);
			}
			enumEffect = enumEffect.Where((EffectSet list) => (list.targetNo == SerialNo));

			if (isOneCheck) {
				// Choice is given aRandVal and a buff/debuff filter, and a null result means
				// nothing is removed. Once a type is picked, every gathered effect that targets
				// that type is flagged removed, not only the chosen one.
				EffectSet list = enumEffect.Choice(aRandVal, (EffectSet _list) => pred(_list.GetType()));
				if (list != null) {
					retList.Add(list.GetType());
					if (aAbsorpList != null) {
						aAbsorpList.Add(list);
					}
					isSuimin |= list.sp.type == EffectAbilityType.Suimin;
					isTouketu |= list.sp.type == EffectAbilityType.Touketu;
					foreach (EffectSet set in enumEffect) {
						if (set.HaveTargetType(list.GetType())) {
							set.removed = true;
						}
					}
				}
			}
			else if (isAllCheck) {
				foreach (EffectSet list in enumEffect) {
					if (pred(list.GetType())) {
						list.removed = true;
						isSuimin |= list.sp.type == EffectAbilityType.Suimin;
						isTouketu |= list.sp.type == EffectAbilityType.Touketu;
						retList.Add(list.GetType());
						if (aAbsorpList != null) {
							aAbsorpList.Add(list);
						}
					}
				}
			}
			else {
				foreach (int value in aRemoveTypeAry) {
					// Values of 0 and values outside EffectAbilityType are skipped, so the array
					// can carry the mode marker alongside real types.
					if (Enum.IsDefined(typeof(EffectAbilityType), value) && (value != 0)) {
						foreach (EffectSet set in enumEffect) {
							if (set.HaveTargetType((EffectAbilityType)value)) {
								set.removed = true;
								isSuimin |= set.sp.type == EffectAbilityType.Suimin;
								isTouketu |= set.sp.type == EffectAbilityType.Touketu;
								retList.Add(set.GetType());
								if (aAbsorpList != null) {
									aAbsorpList.Add(set);
								}
							}
						}
					}
				}
			}

			// Removing a Suimin or Touketu effect only resets those states while their step is 1.
			// At step 2, resultUpdate takes care of them when HP damage arrives.
			if (isSuimin && (mSuiminStep == 1)) {
				mSuiminStep = 0;
			}

			if (isTouketu && (mTouketuStep == 1)) {
				mTouketuStep = 0;
				mTouketuRate = 0f;
			}

			return retList;
		}

		/// <summary>
		/// Only records ActResult entries in this actor's outgoing lists. Nothing touches HP or MP
		/// until entryDamage and the target's resultUpdate run.
		/// </summary>
		private void setHpMpResult(int aActionID, MagickAttr aAttr, ActionType aType, ActionCategory aCat, bool aIsVoid, float aResultValue, int aUseHp, CAttr.JudgResult aJudgResult, CBtlCharParam aTarget, bool aIsCrit, bool aIsFirst, bool aIsIgnoreReflec, bool aIsDeath, SpecialEffect[] aSp) {
			SpecialEffect sef;
			float mpp = 0;
			if (aType == ActionType.HpHeal) {
				// NegativeHeal scales the heal by its percent. For example, a 200 heal at 50
				// becomes 100, and because the result is positive it is converted into an attack
				// and first reduced by the target's stone skin.
				if (aTarget.IsNegativeHeal) {
					float value = aTarget.GetEffectValue(EffectAbilityType.NegativeHeal, 0);
					aResultValue *= value / 100f;
					if (aResultValue > 0.0f) {
						aType = ActionType.HpAttack;
						aResultValue = aTarget.decStoneSkinOnCalc((int)aResultValue, aAttr);
					}
				}
			}
			else if (aType == ActionType.HpAttack) {
				// A death action queues hidden damage of twice HpMax and clears invincibility and
				// stone skin, so the target's HP falls to the floor. The early return skips all MP
				// gains, special effects and the HP cost.
				if (aIsDeath) {
					ActResult result = new ActResult();
					result.actionID = aActionID;
					result.type = ActResult.EType.NormalDamage;
					result.total = aTarget.HpMax * 2;
					result.isMyself = false;
					result.isCrit = false;
					result.fromNo = SerialNo;
					result.toNo = aTarget.SerialNo;
					mHideDamageHpAry.Add(result);
					aTarget.IsInvincible = false;
					aTarget.mStoneSkinHp = 0;
					return;
				}
				else {
					if (aTarget.IsNegativeDamage) {
						// NegativeDamage value 0 is an attribute and value 1 is a percent. An
						// undefined attribute matches any attack. For example, 300 damage at 50
						// becomes a 150 heal.
						MagickAttr pearAttr = (MagickAttr)(int)aTarget.GetEffectValue(EffectAbilityType.NegativeDamage, 0);
						float value = aTarget.GetEffectValue(EffectAbilityType.NegativeDamage, 1);
						bool isChenge = (!Enum.IsDefined(typeof(MagickAttr), pearAttr) || (aAttr == pearAttr));
						if (isChenge) {
							aResultValue *= value / 100f;
							if (aResultValue > 0.0f) {
								aType = ActionType.HpHeal;
							}
						}
					}
					if (aTarget.mBoostByDamage != null) {
						if (aResultValue > 0) {
							aTarget.mBoostByDamage.OnDamage(aAttr);
						}
					}
				}
			}

			// Types outside these four produce no ActResult, but still reach the first-action MP
			// gain, MP effects and HP cost below.
			if (aType == ActionType.HpAttack || aType == ActionType.HpHeal || aType == ActionType.MpAttack || aType == ActionType.MpHeal) {
				ActResult result = new ActResult();
				result.actionID = aActionID;
				if (aType == ActionType.HpHeal) {
					result.type = ActResult.EType.Heal;
				}
				else if (aType == ActionType.MpHeal) {
					result.type = ActResult.EType.Buff;
				}
				else if (aType == ActionType.MpAttack) {
					result.type = ActResult.EType.Debuff;
				}
				else if (aJudgResult == CAttr.JudgResult.Good) {
					result.type = ActResult.EType.BigDamage;
				}
				else if (aJudgResult == CAttr.JudgResult.Bad) {
					result.type = ActResult.EType.SmallDamage;
				}
				else {
					result.type = ActResult.EType.NormalDamage;
				}

				result.total = (int)aResultValue;
				result.isMyself = false;
				result.isCrit = aIsCrit;
				result.fromNo = SerialNo;
				result.toNo = aTarget.SerialNo;

				if (aType == ActionType.HpAttack) {
					mDamageHpAry.Add(result);
				}
				else if (aType == ActionType.HpHeal) {
					mHealHpAry.Add(result);
				}
				else if (aType == ActionType.MpAttack) {
					mDamageMpAry.Add(result);
				}
				else if (aType == ActionType.MpHeal) {
					mHealMpAry.Add(result);
				}

				// Reflect, drain and on-damage MP only apply to positive HP damage after all the
				// conversions above.
				if (aType == ActionType.HpAttack && result.total > 0) {
					if (((aTarget.Condition & BuffFlg.Reflec) != 0) && (aIsIgnoreReflec == false)) {
						int reflecActID;
						int reflecActLevel;
						int reflecEff;
						float reflecValue = aTarget.GetReflecValue(aAttr, out reflecActID, out reflecActLevel, out reflecEff);
						if (reflecValue > 0f) {
							ActResult reflecResult = new ActResult();
							reflecResult.actionID = reflecActID;
							reflecResult.type = ActResult.EType.NormalDamage;
							// The reflected amount is a fraction of the final damage. For example,
							// 400 damage with reflecValue 0.25 sends 100 back from the target to
							// this actor.
							reflecResult.total = (int)(result.total * reflecValue);
							reflecResult.isMyself = false;
							reflecResult.isCrit = false;
							reflecResult.fromNo = aTarget.SerialNo;
							reflecResult.toNo = SerialNo;
							if (reflecResult.total > 0) {
								Disp.ReflecEff = reflecEff;
								aTarget.Disp.ReflecEff = reflecActLevel;
								mDamageHpAry.Add(reflecResult);
							}
						}
					}

					sef = aSp.Choice(0, (SpecialEffect _sef) => (_sef.type == EffectAbilityType.HealDamage));
					if ((sef != null) && lottery(sef.rate)) {
						float hpPer = sef.GetValue(0);
						ActResult healResult = new ActResult();
						healResult.actionID = aActionID;
						healResult.type = ActResult.EType.Heal;
						// Drains a percent of the damage dealt back to this actor. For example,
						// 400 damage at 30 heals 120.
						healResult.total = (int)(result.total * hpPer/ 100.0f);
						healResult.isMyself = false;
						healResult.isCrit = false;
						healResult.fromNo = SerialNo;
						healResult.toNo = SerialNo;
						mHealHpAry.Add(healResult);
					}

					// The target gains MP in proportion to the damage it took, and the entry is
					// visible only when the target is a player character.
					int mp = (int)aTarget.calcHealMp(CBattleSetting.DAMAGE_HEAL_MP_PERCENT, EffectAbilityType.MpHealOnDamageMinus, EffectAbilityType.MpHealOnDamagePlus, result.total, out mpp);
					SetHealDamageMp(aActionID, aTarget, mp, aTarget.IsPlayerChar);
				}
			}

			// Only the first application of an action grants the actor MP, so a multi-target
			// action is paid once. Void and normal elemental casts use different rates.
			if (aIsFirst) {
				if (aCat == ActionCategory.NormalAttack) {
					int mp = (int)calcHealMp(CBattleSetting.NORMAL_ATTACK_HEAL_MP_PERCENT, EffectAbilityType.MpHealOnAttackMinus, EffectAbilityType.MpHealOnAttackPlus, MpMax, out mpp);
					SetHealDamageMp(aActionID, this, mp, IsPlayerChar);
				}
				else if ((aCat == ActionCategory.EsMagick) || (aCat == ActionCategory.PesMagick)) {
					int mp = 0;
					if (aIsVoid) {
						mp = (int)calcHealMp(CBattleSetting.VOID_HEAL_MP_PERCENT, EffectAbilityType.MpHealOnVoidMinus, EffectAbilityType.MpHealOnVoidPlus, MpMax, out mpp);
					}
					else {
						mp = (int)calcHealMp(CBattleSetting.ES_HEAL_MP_PERCENT, EffectAbilityType.MpHealOnEsMinus, EffectAbilityType.MpHealOnEsPlus, MpMax, out mpp);
					}
					SetHealDamageMp(aActionID, this, mp, IsPlayerChar);
				}
			}

			sef = aSp.Choice(0, (SpecialEffect _sef) => (_sef.type == EffectAbilityType.MpHeal));
			if ((sef != null) && lottery(sef.rate)) {
				// A target value of 0 means the effect lands on the actor itself, otherwise on
				// aTarget. These MP changes are always shown.
				CBtlCharParam target = ((int)sef.target == 0) ? this : aTarget;
				float mpper = sef.GetValue(0);
				int mp = (int)(target.MpMax * mpper / 100);
				SetHealDamageMp(aActionID, target, mp, true);
			}
			sef = aSp.Choice(0, (SpecialEffect _sef) => (_sef.type == EffectAbilityType.MpDamage));
			if ((sef != null) && lottery(sef.rate)) {
				CBtlCharParam target = ((int)sef.target == 0) ? this : aTarget;
				float mpper = sef.GetValue(0);
				// Negated so that SetHealDamageMp files the value as an MP loss.
				int mp = 0 - (int)(target.MpMax * mpper / 100);
				SetHealDamageMp(aActionID, target, mp, true);
			}

			// The HP cost of the action is charged to the actor as hidden damage.
			if (aUseHp > 0) {
				ActResult result = new ActResult();
				result.actionID = aActionID;
				result.type = ActResult.EType.NormalDamage;
				result.total = aUseHp;
				result.isMyself = false;
				result.isCrit = false;
				result.fromNo = SerialNo;
				result.toNo = SerialNo;
				mHideDamageHpAry.Add(result);
			}
		}

		/// <summary>
		/// Base rate plus the plus-effect minus the minus-effect, floored at 0, taken as a percent
		/// of aBaseMp. For example, base 10, minus 3, plus 5 gives 12, and with 200 MP that returns
		/// 24. The rate itself is also reported through aMpp.
		/// </summary>
		private float calcHealMp(float aBaseRate, EffectAbilityType aMinus, EffectAbilityType aPlus, int aBaseMp, out float aMpp) {
			float rate = aBaseRate;
			rate -= GetEffectValue(aMinus, 0);
			rate += GetEffectValue(aPlus, 0);
			rate = Math.Max(rate, 0);
			aMpp = rate;
			return (aBaseMp * rate / 100f);
		}

		private void SetHealDamageMp(int aActionID, CBtlCharParam aTarget, int aMp, bool aIsDisp) {
			// A zero amount records nothing. The sign decides gain (Buff) or loss (Debuff), and
			// aIsDisp decides between the shown and hidden lists.
			if (aMp != 0) {
				ActResult result = new ActResult();
				result.actionID = aActionID;
				result.total = Math.Abs(aMp);
				result.isMyself = false;
				result.isCrit = false;
				result.fromNo = SerialNo;
				result.toNo = aTarget.SerialNo;
				if (aMp > 0) {
					result.type = ActResult.EType.Buff;
					if (aIsDisp) {
						mHealMpAry.Add(result);
					}
					else {
						mHideHealMpAry.Add(result);
					}
				}
				else {
					result.type = ActResult.EType.Debuff;
					if (aIsDisp) {
						mDamageMpAry.Add(result);
					}
					else {
						mHideDamageMpAry.Add(result);
					}
				}
			}
		}

		/// <summary>
		/// Escape is modelled as hidden self-damage of twice HpMax, with invincibility and stone
		/// skin cleared so the HP goes down to the floor.
		/// </summary>
		private void calcEscape() {
			ActResult result = new ActResult();
			result.actionID = ActionID;
			result.type = ActResult.EType.NormalDamage;
			result.total = HpMax * 2;
			result.isMyself = false;
			result.isCrit = false;
			result.fromNo = SerialNo;
			result.toNo = SerialNo;
			IsInvincible = false;
			mStoneSkinHp = 0;
			mHideDamageHpAry.Add(result);
		}

		/// <summary>
		/// Three independent blocks apply. An icon number from a NoBuff effect that maps to this
		/// type blocks it. A resist value gives the actor a lottery to fail. IsNoBuff2 gets the
		/// final say.
		/// </summary>
		private bool canAddCondition(CBtlCharParam aActor, EffectAbilityType aType) {
			if ((Condition & BuffFlg.NoBuff) != 0) {
				List<int> ilist = new List<int>();
				GetAllEffectValue(EffectAbilityType.NoBuff, ilist);
				foreach (int i in ilist) {
					if (CBattleSetting.ICON_NO_2_EATYPE.IsAccess(i)) {
						if (aType == CBattleSetting.ICON_NO_2_EATYPE[i]) {
							return false;
						}
					}
				}
			}

			float resist = mResist.Get(aType);
			if (resist > 0f) {
				if (aActor.lottery(resist)) {
					return false;
				}
			}
			if (IsNoBuff2(aActor, aType)) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Flat changes are applied first, then the combined percent. For example, 10 minus 2 is 8,
		/// and at a 25 percent FastCast rate that becomes 6. The result is never negative.
		/// </summary>
		private float changeCastTime(float aCastTime) {
			float rate = 1f;
			aCastTime -= GetEffectValue(EffectAbilityType.FastCast, 0);
			aCastTime += GetEffectValue(EffectAbilityType.SlowCast, 0);

			rate -= GetEffectValue(EffectAbilityType.FastCast, 1) / 100f;
			rate += GetEffectValue(EffectAbilityType.SlowCast, 1) / 100f;

			if (rate != 1) {
				aCastTime *= rate;
			}

			return Math.Max(aCastTime, 0);
		}

		/// <summary>
		/// Both outputs stay -1 when the check fails. On success the time is floored at 0 and the
		/// effect ID comes from the Mahi effect's third value.
		/// </summary>
		private bool mahiCheck(out int aTime, out int aEfeID) {
			aTime = -1;
			aEfeID = -1;
			if (IsMahi) {
				float rate = GetEffectValue(EffectAbilityType.Mahi, 0);
				if (lottery2(rate)) {
					aTime = (int)GetEffectValue(EffectAbilityType.Mahi, 1);
					aEfeID = (int)GetEffectValue(EffectAbilityType.Mahi, 2);
					if (aTime < 0) {
						aTime = 0;
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Runs on the receiving character after entryDamage has filled its lists. Returns the time
		/// that mSelector adds for HP damage taken. Dead characters are left unchanged.
		/// </summary>
		private float resultUpdate(List<int> aDeathList) {
			float time = 0f;
			if (!IsDead) {
				// When online and the owner check returns 0, the HP lists are cleared without
				// being applied, and the HP is decided by the overwrite step below.
				bool isOnline = mBattle.IsOnline && (GSYS.chk_my_orner_online(0, 0) == 0);
				int oldHp = mHp;
				int oldMp = mMp;
				bool isHpDamage = false;
				// Every damage entry is read before the lists are consumed, and only entries whose
				// action is an HP attack count as HP damage.
				DamageHpAry.ForEach((ActResult result) => {
					PARAM_ACTION.Safe(result.actionID, (ParamAction action) => {
						if (action.type == ActionType.HpAttack) {
							isHpDamage = true;
							time += mSelector.OnDamage(result.total, result.actionID);
						}
					});
				});

				UsedActionID.ForEach((int actID) => {
					mSelector.OnUsedAction(actID);
				});
				UsedActionID.Clear();

				// An invincible character in a tutorial simply discards every pending result.
				if (mBattle.IsTutorial && IsInvincible) {
					DamageHpAry.Clear();
					HideDamageHpAry.Clear();
					DamageMpAry.Clear();
					HideDamageMpAry.Clear();
					HealHpAry.Clear();
					HideHealHpAry.Clear();
					HealMpAry.Clear();
					HideHealMpAry.Clear();
				}
				else {
					decStoneSkinOnUpdate(DamageHpAry);
					decStoneSkinOnUpdate(HideDamageHpAry);

					int no = 0;
					// The order matters because each list is clamped on its own. Damage is floored
					// at 0 before heals are added, so 50 HP taking 80 damage and 30 healing ends
					// at 30 rather than 0. Only the visible HP damage list keeps at least 1 HP
					// when any entry is self-inflicted.
					addResult(DamageHpAry, ref mHp, HpMax, -1, true, isOnline, ref mStatistics.DeTotalDamage);
					addResult(HideDamageHpAry, ref mHp, HpMax, -1, false, isOnline, ref mStatistics.DeTotalDamage);
					addResult(DamageMpAry, ref mMp, MpMax, -1, false, false, ref no);
					addResult(HideDamageMpAry, ref mMp, MpMax, -1, false, false, ref no);
					addResult(HealHpAry, ref mHp, HpMax, 1, false, isOnline, ref mStatistics.DeTotalHeal);
					addResult(HideHealHpAry, ref mHp, HpMax, 1, false, isOnline, ref mStatistics.DeTotalHeal);
					addResult(HealMpAry, ref mMp, MpMax, 1, false, false, ref no);
					addResult(HideHealMpAry, ref mMp, MpMax, 1, false, false, ref no);
				}

				if (isOnline) {
					// Online, HP is held at 1 instead of reaching death, and a pending overwrite
					// value is applied once.
					if (IsDead) {
						mHp = 1;
					}

					if (mIsOverwriteEntry) {
						mHp = mOverwriteHp;
						mIsOverwriteEntry = false;
					}
				}

				if (IsDead) {
					if (!IsEscape) {
						DeadCnt++;
					}
					aDeathList.Add(SerialNo);
					// On death, pending and current conditions are all dropped, and living
					// characters are told when an enemy-side character dies.
					AddMyConditionList.Clear();
					RemoveMyConditionList.Clear();
					conditionExecAndRemove(MyConditionList, ref mMyCondition, (EffectSet list) => true);
					mBattle.MenuCtrl.EndActionDisp(SerialNo);

					if (IsEnemySide) {
						foreach (CBtlCharParam p in mBattle.AllParam) {
							if (!p.IsDead) {
								p.mSelector.OnEnemyDead(this);
							}
						}
					}
				}
				else {
					if ((oldHp != mHp) || (oldMp != mMp)) {
						mEquipCondition = GetAllEquipCondition(mEquipEffectTargetTypeList);
					}

					Predicate<EffectSet> pred;
					// HP damage ends Suimin or Touketu effects whose step is 2.
					if (isHpDamage) {
						pred = (EffectSet list) => {
							BuffFlg flg = list.GetBuff();
							return (((flg & BuffFlg.Suimin) != 0) && (mSuiminStep == 2)) || (((flg & BuffFlg.Touketu) != 0) && (mTouketuStep == 2));
						};
						conditionExecAndRemove(MyConditionList, ref mMyCondition, pred);
					}
					// Stone skin is removed once its absorb pool is spent.
					if (((Condition & BuffFlg.StoneSkin) != 0) && (mStoneSkinHp <= 0)) {
						pred = (EffectSet list) => ((list.GetBuff() & BuffFlg.StoneSkin) != 0);
						conditionExecAndRemove(MyConditionList, ref mMyCondition, pred);
					}

					// Removals go before additions, so an effect added in the same update is not
					// removed by a matching remove entry.
					pred = (EffectSet list) => {
						EffectAbilityType type = list.GetType();
						int count = RemoveMyConditionList.CountIf((EffectRemove rmList)=>rmList.list.Contains(type));
						return (count > 0);
					};
					conditionExecAndRemove(MyConditionList, ref mMyCondition, pred);
					RemoveMyConditionList.Clear();

					addCondition(AddMyConditionList, MyConditionList, ref mMyCondition);
					HpMaxUpdate();
					MpMaxUpdate();
				}
			}
			return time;
		}

		/// <summary>
		/// Moves each result into the list chosen by aTo on its receiver and then empties the
		/// source. Results whose receiver is not found are dropped. The statistic only counts
		/// results whose receiver is alive.
		/// </summary>
		private void _entryDamage(List<ActResult> aFrom, Func<CBtlCharParam, List<ActResult>> aTo, ref int aMyStatistics) {

			foreach (ActResult result in aFrom) {
				CBtlCharParam param = mBattle.GetParam(result.toNo);
				if (param != null) {
					aTo(param).Add(result);
					if (!param.IsDead) {
						aMyStatistics += result.total;
					}
				}
			}
			aFrom.Clear();
		}

		/// <summary>
		/// Distributes this actor's outgoing results, condition changes and used action IDs to
		/// their targets, ready for each target's resultUpdate.
		/// </summary>
		private void entryDamage() {
			int no = 0;
			_entryDamage(mDamageHpAry, (CBtlCharParam p) => p.DamageHpAry, ref mStatistics.TotalDamage);
			_entryDamage(mHideDamageHpAry, (CBtlCharParam p) => p.HideDamageHpAry, ref mStatistics.TotalDamage);
			_entryDamage(mDamageMpAry, (CBtlCharParam p) => p.DamageMpAry, ref no);
			_entryDamage(mHideDamageMpAry, (CBtlCharParam p) => p.HideDamageMpAry, ref no);
			_entryDamage(mHealHpAry, (CBtlCharParam p) => p.HealHpAry, ref mStatistics.TotalHeal);
			_entryDamage(mHideHealHpAry, (CBtlCharParam p) => p.HideHealHpAry, ref mStatistics.TotalHeal);
			_entryDamage(mHealMpAry, (CBtlCharParam p) => p.HealMpAry, ref no);
			_entryDamage(mHideHealMpAry, (CBtlCharParam p) => p.HideHealMpAry, ref no);

			// Effects flagged as removed by makeRemoveEffectList are not forwarded.
			foreach (EffectSet set in mAddMyConditionList) {
				if (!set.removed) {
					CBtlCharParam target = set.GetTargetParam();
					if (target != null) {
						target.AddMyConditionList.AddLast(set);
					}
				}
			}
			mAddMyConditionList.Clear();

			foreach (EffectRemove remove in mRemoveMyConditionList) {
				CBtlCharParam target = remove.GetTargetParam();
				if (target != null) {
					target.RemoveMyConditionList.AddLast(remove);
				}
			}
			mRemoveMyConditionList.Clear();

			// resultUpdate on the target passes these IDs to its selector and then clears them.
			foreach (ActResultTarget target in ActTargetAry) {
				target.param.UsedActionID.Add(target.actionID);
			}
		}

		private void setDispDamage(int aWaitSec) {
			// Only the visible lists are shown, all with the same wait. Hidden entries change
			// values without any display.
			mDamageHpAry.ForEach((ActResult result) => {
				mBattle.DispDamage(aWaitSec, 0, result);
			});

			mDamageMpAry.ForEach((ActResult result) => {
				mBattle.DispDamage(aWaitSec, 0, result);
			});

			mHealHpAry.ForEach((ActResult result) => {
				mBattle.DispDamage(aWaitSec, 0, result);
			});

			mHealMpAry.ForEach((ActResult result) => {
				mBattle.DispDamage(aWaitSec, 0, result);
			});

		}

		//Transform/ + DeTransform/--------------------
		public void SetDetrans() {
			// Transform steps run 0, 1, 2: this marks a step-1 transform as ending, and detrans
			// later completes it only from step 2.
			if (mTransStep == 1) {
				TransRemainPercent = 0f;
				mTransRemainFrame = 0;
				mTransStep = 2;
			}
		}

		private void detrans() {
			if (mTransStep == 2) {
				mTransRemainFrame = 0;
				mTransStep = 0;
				TransRemainPercent = 0f;
				// Leaving the transform rebuilds the element spells before the display is told.
				MakeElementSpell();
				Disp.OnDetrans(-1, 0);
			}
		}

		//StoneSkin----------
		private void decStoneSkinOnUpdate(List<ActResult> aList) {
		}

		/// <summary>
		/// Absorbs positive damage into the stone-skin pool while the StoneSkin flag is set. An
		/// undefined attribute absorbs any attribute. For example, 120 damage against a pool of 50
		/// leaves 70 and empties the pool.
		/// </summary>
		private int decStoneSkinOnCalc(int aResultVal, MagickAttr aAttr) {

			if ((aResultVal > 0) && ((Condition & BuffFlg.StoneSkin) != 0) && (mStoneSkinHp > 0)) {
				bool isChange = (!Enum.IsDefined(typeof(MagickAttr), mStoneSkinAttr) || (aAttr == mStoneSkinAttr));
				if (isChange) {
					int chengeVal = Math.Min(aResultVal, mStoneSkinHp);
					aResultVal -= chengeVal;
					mStoneSkinHp -= chengeVal;
				}
			}
			return aResultVal;
		}

		/// <summary>
		/// aIsPlus greater than 0 adds the totals, and any other value subtracts them. The list is
		/// cleared even when aIsIgnore skips applying it.
		/// </summary>
		private void addResult(List<ActResult> aList, ref int aChange, int aMax, int aIsPlus, bool aIsSelfKillCheck, bool aIsIgnore, ref int aMyStatistics) {
			if (aList.Count > 0) {
				bool isSelfDamage = false;
				int min = 0;

				if (!aIsIgnore) {
					foreach (ActResult result in aList) {
						if (aIsPlus > 0) {
							aChange += result.total;
						}
						else {
							aChange -= result.total;
						}
						aMyStatistics += result.total;
						isSelfDamage |= result.isMyself;
					}

					if (aIsSelfKillCheck && isSelfDamage) {
						min = 1;
					}
					// Clamps the result into the range from min up to aMax. For example, a result
					// of -20 with min 0 becomes 0, and 130 with aMax 100 becomes 100.
					aChange = ((aChange > min) ? aChange : min) < aMax ? ((aChange > min) ? aChange : min) : aMax;
				}

				aList.Clear();
			}
		}

		/// <summary>
		/// Calls aFunc with each action ID and level pair: normal, native, then free, ability and
		/// leader-skill slots matched by index.
		/// </summary>
		private void allActForeach(Action<int, int> aFunc) {
			aFunc(ActIDNormal, ActLvNormal);
			aFunc(ActIDNative, ActLvNative);

			for (int i = 0; i < ActIDFree.GetCount(); ++i) {
				aFunc(ActIDFree.SafeGet(i), ActLvFree.SafeGet(i));
			}

			for (int i = 0; i < ActIDAbility.GetCount(); ++i) {
				aFunc(ActIDAbility.SafeGet(i), ActLvAbility.SafeGet(i));
			}

			for (int i = 0; i < ActIDLeaderSkill.GetCount(); ++i) {
				aFunc(ActIDLeaderSkill.SafeGet(i), ActLvLeaderSkill.SafeGet(i));
			}
		}

	}

}
