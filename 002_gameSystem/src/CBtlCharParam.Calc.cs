/*
 * Works out what one character's action does in battle. checkTarget settles the final target
 * serial number from the action's range and type, the actor's confusion or charm state and any
 * target lock. IsActionEnable tells whether this character is a valid target for a given acting
 * side. calcEffec walks the action's range and, for each living target, gets crit from
 * calcCritRate and the amount from calcResultVal, queues extra effects through addSpecialEffect
 * and addMyConditionList, and records results through setHpMpResult and ActTargetAry. One-shot
 * boosts held in fields are used up there. The element helpers clamp counts, pass changes to
 * mBattle and rebuild which element spells can be used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using ActType = gameSystem.CBtlCharParam.EType;

public partial class gameSystem
{
    /// <summary>
    /// 戦闘用キャラパラメータステータスクラス
    /// </summary>
    public partial class CBtlCharParam : CBtlBase
    {
        //--------------------------------------------------------------------------
        /// <summary>対象再設定</summary>
        private int checkTarget(int aActionID, int aTargetNo)
        {
            // An unknown action ID leaves the caller's choice untouched, so the later code can
            // always index PARAM_ACTION safely.
            if (!PARAM_ACTION.IsAccess(aActionID)) { return aTargetNo; } //不整合なら、もって来た値をそのまま返す
            ParamAction tAction = PARAM_ACTION[aActionID];
            // tTargetParty is the pool that a kept or fallback target must belong to, and the
            // confusion branch draws from it. tList is the narrower candidate list for the best
            // pick. The branches below overwrite both.
            IEnumerable<CBtlCharParam> tTargetParty = TargetPartyParam;
            IEnumerable<CBtlCharParam> tList;
            // The default comparer returns true for any pair, so it sets no ordering. Only
            // ordinary attack and heal actions swap in the lowest-HP-ratio comparer below.
            Func<CBtlCharParam, CBtlCharParam, bool> tSortComp = (p1, p2) =>
            {
                return true;
            };
            // Self-range actions ignore every status and lock check and always target the actor.
            if (tAction.range == ActionRange.Self) { return SerialNo; }
            if (tAction.type == ActionType.EffectOnly)
            {
                // Effect-only actions look in the friendly or opposing party and keep only living
                // members whose state the action's special effects can still change.
                tTargetParty = tAction.IsFriendRange() ? MyPartyParam : TargetPartyParam;
                tList = tTargetParty.Where(p => { return !p.IsDead && p.IsSpEffective(tAction.sp); });
            }
            else
            {
                // Heal-type actions look in the actor's own party and everything else in the
                // opposing one. With the comparer, the pick is ordered by Hpp.
                tTargetParty = tAction.IsHealType() ? MyPartyParam : TargetPartyParam;
                tList = tTargetParty.Where(p => { return !p.IsDead; });
                tSortComp = (p1, p2) =>
                {
                    return p1.Hpp <= p2.Hpp;
                };
            }
            // A heal must not pick a member marked IsNegativeHeal. This filter runs on top of the
            // living-member filter above.
            if (tAction.type == ActionType.HpHeal)
            {
                tList = tList.Where(p => { return !p.IsNegativeHeal; });
            }
            // Single range widens the pool to every combatant but keeps only enemy-side candidates
            // and drops the Hpp ordering. It runs last, so it overrides the choices made by type.
            if (tAction.range == ActionRange.Single)
            {
                tTargetParty = mBattle.AllParam;
                tList = tList.Where(p => { return p.IsEnemySide; });
                tSortComp = (p1, p2) =>
                {
                    return true;
                };
            }

            // The confusion states take priority over the normal choice. Each picks a random
            // living character with a fresh draw from _rand2(65535): IsKonran draws from the pool
            // chosen by action type, IsKonran2 from every combatant, IsCharm from the actor's own
            // party. If nothing is found, execution falls through to return aTargetNo.
            if (IsKonran)
            {
                CBtlCharParam tP = tTargetParty.Choice(_rand2(65535), pa => { return !pa.IsDead; }, null);
                if (tP != null) { return tP.SerialNo; }
            }
            else if (IsKonran2)
            {
                CBtlCharParam tP = mBattle.AllParam.Choice(_rand2(65535), pa => { return !pa.IsDead; }, null);
                if (tP != null) { return tP.SerialNo; }
            }
            else if (IsCharm)
            {
                CBtlCharParam tP = MyPartyParam.Choice(_rand2(65535), pa => { return !pa.IsDead; }, null);
                if (tP != null) { return tP.SerialNo; }
            }
            else
            {
                //指定された物をそのまま返せる時には放置
                //自分を指定した物がターゲットロック効果中なら、ターゲットロックされてる物を返す
                //自分を指定した物が死亡しているかターゲットロック状態で回復系以外
                CBtlCharParam tP = null;
                // Target lock redirects only HpAttack and MpAttack, and only while the locked
                // character is alive. Otherwise the normal checks below still run.
                if ((tAction.type == ActionType.HpAttack || tAction.type == ActionType.MpAttack) && IsTargetLock)
                {
                    tP = GetTargetLockParam();
                    if (tP != null && !tP.IsDead) { return tP.SerialNo; }
                }
                tP = mBattle.GetParam(aTargetNo);
                // The requested target is kept only if it exists, is alive and belongs to the
                // current pool. For example, a heal aimed at a foe fails the pool check and is
                // re-targeted.
                if (tP != null && !tP.IsDead && tTargetParty.Contains(tP)) { return aTargetNo; }

                //対象リストを探して最適の物を返す
                //HP比率が最低値の物か
                tP = tList.PickUp(tSortComp, null);
                // The first fallback takes the best candidate from the filtered list using the
                // comparer chosen above.
                if (tP != null) { return tP.SerialNo; }
                //最初に発見された生存中の物か
                tP = tTargetParty.Choice(0, pa => { return !pa.IsDead; }, null);
                // The second fallback uses Choice with 0 in place of a random draw, over the
                // unfiltered pool, so a target is still found when the filters leave tList empty.
                if (tP != null) { return tP.SerialNo; }
            }

            // This is reached only when every branch fails to find a living character, for example
            // when the whole pool is dead.
            return aTargetNo;
        }

        /// <summary>
        /// アクション実行可否チェック
        /// </summary>
        /// <param name="aActorType">行動者判定</param>
        /// <param name="aActionID">アクションID</param>
        public bool IsActionEnable(ActType aActorType, int aActionID = -1)
        {
            // An unknown action ID skips every check and counts as enabled.
            if (PARAM_ACTION.IsAccess(aActionID))
            {
                ParamAction tA = PARAM_ACTION[aActionID];
                // Dead characters are never valid targets for any known action.
                if (IsDead) { return false; }
                // aActorType is the side of the character taking the action. Attacks may not
                // target this character when it is on the same side.
                if (tA.type == ActionType.HpAttack)
                {
                    if (aActorType == this.Type) { return false; }
                }
                else if (tA.type == ActionType.HpHeal)
                {
                    // HP heals may only target allies, and only an ally with HP below HpMax that
                    // is not under the IsNegativeHeal state.
                    if (aActorType == this.Type)
                    {
                        if (Hp == HpMax || IsNegativeHeal) { return false; }
                    }
                    else { return false; }
                }
                else if (tA.type == ActionType.MpAttack)
                {
                    if (aActorType == this.Type) { return false; }
                }
                else if (tA.type == ActionType.MpHeal)
                {
                    if (aActorType == this.Type)
                    {
                        // MP heals, like HP heals, need an ally, and that ally must not have full
                        // MP.
                        if (Mp == MpMax) { return false; }
                    }
                    else { return false; }
                }
                else if (tA.type == ActionType.EffectOnly)
                {
                    // Effect-only actions are allowed only while at least one of their special
                    // effects would still take hold on this character. Any other action type falls
                    // through to true.
                    return IsSpEffective(tA.sp);
                }
            }
            return true;
        }

        //--------------------------------------------------------------------------
        /// <summary>アクション効果計算</summary>
        private void calcEffec(int aActionID, int aActionLv, int aTargetNo, bool aIsVoid, float aChainRate)
        {
            // An unknown action does nothing, so ActTargetAry and IsCrit keep their values from
            // the previous action.
            if (!PARAM_ACTION.IsAccess(aActionID))
            {
                return; //不整合なら、何もせず返す
            }

            ParamAction tA = PARAM_ACTION[aActionID];
            // tP is used only by the single and random ranges. The area ranges build their list
            // from the parties directly.
            CBtlCharParam tP = mBattle.GetParam(aTargetNo);
            //効果対象配列設定
            IEnumerable<CBtlCharParam> tRange = null;
            switch (tA.range)
            {
                case ActionRange.SingleEnemy:
                case ActionRange.SingleFriend:
                case ActionRange.RandomEnemy:
                case ActionRange.RandomFriend:
                case ActionRange.Single: tRange = tP.SelectMe(); break;
                case ActionRange.Self: tRange = this.SelectMe(); break;
                case ActionRange.AllEnemy: tRange = TargetPartyParam; break;
                case ActionRange.AllFriend: tRange = MyPartyParam; break;
                // The All range lists the opposing party first and then the actor's own, and
                // effects are applied in that order.
                case ActionRange.All: tRange = TargetPartyParam.Concat(MyPartyParam); break;
            }
            
            //効果を適用する
            ActTargetAry.Clear();
            // ActTargetAry and IsCrit describe only the current action, so they are reset before
            // any target is processed.
            IsCrit = false;

            float tBoostDamage = 0f;
            // A stored damage boost applies only to attack actions, and only when GetRate accepts
            // this action's attribute and ID. It is then split evenly across the range and used
            // up. For example, a rate of 30 over three targets gives 10 per target, and the field
            // is cleared so the next action gets nothing.
            if (mBoostDamage != null)
            {
                if (tA.type == ActionType.HpAttack || tA.type == ActionType.MpAttack)
                {
                    if (mBoostDamage.GetRate(this, tA.attr, tA.id, out tBoostDamage))
                    {
                        int tBoostCnt = tRange.Count();
                        if (tBoostCnt > 0) { tBoostDamage /= tBoostCnt; }
                        mBoostDamage = null;
                    }
                }
            }
            float tBoostHeal = 0f;
            // The heal boost works the same way for HP and MP heals: it is split by the target
            // count and cleared once it applies.
            if (mBoostHeal != null)
            {
                if (tA.type == ActionType.HpHeal || tA.type == ActionType.MpHeal)
                {
                    if (mBoostHeal.GetRate(this, tA.attr, tA.id, out tBoostHeal))
                    {
                        int tBoostCnt = tRange.Count();
                        if (tBoostCnt > 0) { tBoostHeal /= tBoostCnt; }
                        mBoostHeal = null;
                    }
                }
            }

            // This boost is consumed whatever the action type once GetRate accepts it. It replaces
            // the damage or heal boost worked out above, with no adding. For an effect-only action
            // it is cleared without effect.
            if (mBoostByDamage != null)
            {
                float tValue = 0f;
                if (mBoostByDamage.GetRate(this, tA.attr, tA.id, out tValue))
                {
                    int tBoostCnt = tRange.Count();
                    if (tBoostCnt > 0) { tValue /= tBoostCnt; }
                    mBoostByDamage = null;
                    if (tA.type == ActionType.HpAttack || tA.type == ActionType.MpAttack) { tBoostDamage = tValue; }
                    else if (tA.type == ActionType.HpHeal || tA.type == ActionType.MpHeal) { tBoostHeal = tValue; }
                }
            }

            // tIsFirst is true only for the first living target, so setHpMpResult can treat that
            // target differently from the rest.
            bool tIsFirst = true;
            foreach (CBtlCharParam tT in tRange)
            {
                // Null or dead entries are skipped, so they get no result entry and do not clear
                // tIsFirst.
                if (tT != null && !tT.IsDead)
                {
                    float tResultVal = 0f;
                    int tUseHp = 0;
                    bool tIsCrit = false;
                    bool tIsErr = false;
                    List<ActResultTarget.Elements> tElementLog = new List<ActResultTarget.Elements>();

                    CAttr.JudgResult tJudgResult = CAttr.Judgment(tA.attr, tT.Attr);
                    //特殊能力[無属性]
                    bool tIsNoAttr = checkAtOnce(this, tA, EffectAbilityType.NoAttr, false, tT, null);
                    // The no-attribute ability turns the strong/weak judgement into neutral for
                    // this target. The same flag later skips attribute power and resistance in
                    // calcResultVal.
                    if (tIsNoAttr) { tJudgResult = CAttr.JudgResult.None; }
                    //特殊能力[反射無視]
                    bool tIsIgnoreReflec = checkAtOnce(this, tA, EffectAbilityType.IgnoreReflec, false, tT, null);
                    //特殊能力[死の宣告]
                    CheckAtOnceResult tCaor = new CheckAtOnceResult();
                    bool tIsDeathEffec = checkAtOnce(this, tA, EffectAbilityType.Death, true, tT, tCaor);
					if (tIsDeathEffec)
                    {
                        // The death ability's arguments are read only when two exist. arg[0]
                        // selects exclusions: 0 blocks any boss, and any enemy-side target in a
                        // boss battle. 1 blocks only bosses. Any other value blocks nothing.
                        // arg[1], when positive, is sent to the display of the target named by the
                        // check result.
                        if (tCaor.arg.IsAccess(1))
                        {
                            int tExcept = (int)tCaor.arg[0];
                            int tReflec = (int)tCaor.arg[1];
                            CBtlCharParam tDeathTarget = tCaor.target;
                            if (tExcept == 0)
                            {
                                //ボス属性を除く
                                if (tDeathTarget.IsBoss) { tIsDeathEffec = false; }
                                if (tDeathTarget.IsEnemySide && mBattle.IsBoss) { tIsDeathEffec = false; }
                            }
                            else if(tExcept == 1 && tDeathTarget.IsBoss)
                            {
                                tIsDeathEffec = false;
                            }
                            if (tIsDeathEffec && tReflec > 0) { tDeathTarget.Disp.ReflecEff = tReflec; }
                        }
                        tCaor = null;
                    }

                    if (tA.type != ActionType.EffectOnly)
                    {
                        float tCritRate = 1f;
                        calcCritRate(aActionLv, tA, tT, tJudgResult, out tIsCrit, out tCritRate);
                        calcResultVal(aActionLv, tA, tT, tJudgResult, aChainRate, tCritRate, tBoostDamage, tBoostHeal, tIsNoAttr, aIsVoid, out tResultVal, out tUseHp);

                        // IsCrit becomes true if any target in the range was hit critically, while
                        // tIsCrit stays per target for setHpMpResult.
                        IsCrit |= tIsCrit;
                        // For an enemy-side HP attack, ChaseTarget ends as the last living target
                        // in range order, because each hit overwrites it.
                        if (IsEnemySide && tA.type == ActionType.HpAttack) { ChaseTarget = tT; }
                    }

                    if (tA.sp != null)
                    {
                        // If any ability on the action blocks added effects, none of the action's
                        // special effects apply. Otherwise they apply in order until one of
                        // blocking type is reached. That one is still applied, and every effect
                        // after it is skipped.
                        bool tIsNoEffec = tA.ability.Any((abi) => { return ParamFunc.IsNoAddEffectAbility(abi.type); });
                        foreach (SpecialEffect tSp in tA.sp)
                        {
                            if (!tIsNoEffec) { addSpecialEffect(tSp, aActionID, this, this, tT, tElementLog); }
                            tIsNoEffec |= ParamFunc.IsNoAddEffectAbility(tSp.type);
                        }
                    }

                    // Counter effects held by the target go back at the actor: the target is the
                    // source and the actor the receiver. Both sides' display effects are set from
                    // the counter entry, and the last entry wins.
                    foreach (EffectCounterValue tEc in tT.GetEffectCounterValue(tA))
                    {
                        addSpecialEffect(tEc.sp, tEc.actId, this, tT, this, tElementLog);
                        this.Disp.ReflecEff= tEc.attackerEff;
                        tT.Disp.ReflecEff= tEc.targetEff;
                    }

                    setHpMpResult(aActionID, tA.attr, tA.type, tA.cat, aIsVoid, tResultVal, tUseHp, tJudgResult, tT, tIsCrit, tIsFirst, tIsIgnoreReflec, tIsDeathEffec, tA.sp);
                    // Each living target gets one result record with its attribute judgement and
                    // the element changes gathered above.
                    ActTargetAry.Add(new ActResultTarget(tT, aActionID, tJudgResult, tElementLog));

                    tIsFirst = false;
                }
            }
        }

        /// <summary>
        /// 特殊効果処理
        /// </summary>
        /// <param name="aSp">特殊効果</param>
        /// <param name="aActionID">行動UD</param>
        /// <param name="aActor">行動者</param>
        /// <param name="aFrom">特殊効果の発生元</param>
        /// <param name="aTo">特殊効果の対象者</param>
        /// <param name="aElementsList">元素変更リスト</param>
        private static void addSpecialEffect(SpecialEffect aSp, int aActionID, CBtlCharParam aActor, CBtlCharParam aFrom, CBtlCharParam aTo, List<ActResultTarget.Elements> aElementsList)
        {
            //　ターン変化系の特殊能力
            if (aSp.type != EffectAbilityType.Nil && aActor.lottery(aSp.rate))
            {
                // The target field picks who receives the effect: Me means the source passed in as
                // aFrom, and anything else means aTo. For counter effects the roles are swapped by
                // the caller.
                CBtlCharParam tTarget = (aSp.target == EffectTarget.Me) ? aFrom : aTo;

                if (tTarget.canAddCondition(aActor, aSp.type))
                {
                    if (!ParamFunc.IsAtOnceEffectAbility(aSp.type))
                    {
                        int tTurn = aSp.GetTurn();
                        // Lasting effects with zero or negative turns are dropped. Both kinds are
                        // queued on the actor's pending list, not applied to the target here.
                        if (tTurn > 0) { aActor.addMyConditionList(aActionID, tTurn, aSp, aFrom.SerialNo, tTarget); }
                    }
                    else    //瞬間発動系の特殊能力
                    {
                        switch (aSp.type)
                        {
                            case EffectAbilityType.AddElement:      //元素増減効果
                            case EffectAbilityType.DecElement:
                                MagickAttr tElm = (MagickAttr)(int)aSp.GetValue(0);
                                // GetValue(0) holds the element and GetValue(1) the count. A count
                                // of zero or less records nothing.
                                int tChangeNum = (int)aSp.GetValue(1);
                                if (tChangeNum > 0)
                                {
                                    // Nothing here means a random element. The range 1..5 assumes the
                                    // concrete elements follow Nothing in the enum.
                                    if (tElm == MagickAttr.Nothing) { tElm = (MagickAttr)aActor._rand(1, 5); }
                                    // The element change is only recorded in the result list here.
                                    // The first flag tells adding from removing.
                                    aElementsList.Add(new ActResultTarget.Elements(aSp.type == EffectAbilityType.AddElement, tElm, tChangeNum, tTarget));
                                }
                                break;
                            case EffectAbilityType.DeSpell:         //消魔
                            case EffectAbilityType.Clear:           //靄分解
                            case EffectAbilityType.Absorption:      //吸収
                                // The first four effect values are passed as the buff list for the
                                // removal step.
                                int[] tAddBuffList = new int[] { (int)aSp.GetValue(0), (int)aSp.GetValue(1), (int)aSp.GetValue(2), (int)aSp.GetValue(3) };
                                List<EffectSet> tAbsorpList = null;
                                if (aSp.type == EffectAbilityType.Absorption)
                                {
                                    // Absorbing from the source itself is ignored. Only absorption
                                    // collects the removed effects in tAbsorpList.
                                    if (tTarget == aFrom) { break; }    //自分をを吸収対象に指定した場合は何もしない
                                    tAbsorpList = new List<EffectSet>();
                                }
                                // The target builds the list of effects to remove from a fresh
                                // random draw. The removal is queued on the actor only when the
                                // list is non-empty.
                                List<EffectAbilityType> tList = tTarget.makeRemoveEffectList(aActor._rand(65535), tAddBuffList, tAbsorpList, aSp.type);
                                if (tList.GetCount() > 0)
                                {
                                    aActor.mRemoveMyConditionList.AddLast(new EffectRemove(aActionID, tList, aFrom, tTarget));
                                }
                                if (tAbsorpList != null)
                                {
                                    foreach (EffectSet tS in tAbsorpList)
                                    {
                                        // Each absorbed effect is queued again with its original
                                        // action, turns, effect and caster, but now aimed at the
                                        // source, so the source takes over what the target lost.
                                        aActor.addMyConditionList(tS.actionId, tS.turn, tS.sp, tS.actorNo, aFrom);
                                    }
                                }
                                break;
                            case EffectAbilityType.RebornEnemy:     //死鬼の沼
                                int tTargetNo = (int)aSp.GetValue(0);
                                // GetValue(0) picks which enemy slot to revive and GetValue(1) is
                                // stored as the revive HP rate. The rate is set even if no
                                // candidate is found or the slot value is out of range.
                                aActor.mRebornHpp = aSp.GetValue(1);
                                // A revive candidate must be dead and have an inactive display.
                                Func<CBtlCharParam, bool> tFnGetTarget = (p) => { return p != null && p.IsDead && !p.Disp.IsActive; };
                                // A value of 0 or more names one enemy slot and replaces the list
                                // with that enemy alone if it qualifies. A value from -1 to -3
                                // picks that many random candidates. Any other value leaves the
                                // list as it was.
                                if (tTargetNo >= 0)
                                {
                                    aActor.mRebornEnemyList.Clear();
                                    CBtlCharParam tP = mBattle.EnemyParam.SafeGet(tTargetNo);
                                    if (tFnGetTarget(tP)) { aActor.mRebornEnemyList.Add(tP.SerialNo); }
                                }
                                else if (-3 <= tTargetNo && tTargetNo <= -1)
                                {
                                    List<int> tTList = mBattle.EnemyParam.Where(tFnGetTarget).Select(p => { return p.SerialNo; }).ToList();
                                    // The candidates are mixed by swapping each index with a
                                    // randomly drawn one, then the first |n| are kept. For
                                    // example, -2 with five candidates revives two of them.
                                    for (int i = 0; i < tTList.GetCount(); i++)
                                    {
                                        int tL = tTList[i];
                                        int tR = aActor._rand(tTList.GetCount() - 1);
                                        tTList[i] = tTList[tR];
                                        tTList[tR] = tL;
                                    }
                                    tTList = tTList.Take(Math.Abs(tTargetNo)).ToList();
                                    aActor.mRebornEnemyList = tTList;
                                }
                                break;
                            case EffectAbilityType.BoostDamage:
                            case EffectAbilityType.BoostHeal:
                                // The boost effects show the effect given by value 3 and are
                                // queued with zero turns. They bypass the turn check used for
                                // lasting effects.
                                tTarget.Disp.ReflecEff = (int)aSp.GetValue(3);
                                aActor.addMyConditionList(aActionID, 0, aSp, aFrom.SerialNo, tTarget);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>自身が受けるバフリスト作成</summary>
        private void addMyConditionList(int aActionID, int aTurn, SpecialEffect aSp, int aActorNo, CBtlCharParam aTarget)
        {
            switch (aSp.type)
            {
                // Sleep and freeze set step 1 on the target at once, before the queued entry is
                // handled. A later HP attack in calcResultVal moves step 1 to step 2.
                case EffectAbilityType.Suimin: if (aTarget.mSuiminStep != 1) { aTarget.mSuiminStep = 1; } break;
                // The freeze bonus is value 0 minus one, floored at 0. A value of 1.5 stores 0.5,
                // which makes the next HP attack deal 1.5 times damage.
                case EffectAbilityType.Touketu: if (aTarget.mTouketuStep != 1) { aTarget.mTouketuStep = 1; aTarget.mTouketuRate = Math.Max(aSp.GetValue(0) - 1f, 0); } break;
                // Doom uses the same exclusion codes as the death check. An excluded target
                // returns early, so nothing is queued.
                case EffectAbilityType.Doom:    //死の宣告がかかったら属性条件を満たしていないとレジスト扱い
                    int tExcept = (int)aSp.GetValue(0);
                    if (tExcept == 0)
                    {
                        //ボス属性を除く
                        if (aTarget.IsBoss) { return; }
                        if (aTarget.IsEnemySide && mBattle.IsBoss) { return; }
                    }
                    else if (tExcept == 1 && aTarget.IsBoss)
                    {
                        return;
                    }
                    break;
            }
            // The entry goes on this actor's pending list, even though the state it changes
            // belongs to aTarget.
            mAddMyConditionList.AddLast(new EffectSet(aActionID, aTurn, aSp, aActorNo, aTarget.SerialNo));
        }

        /// <summary>クリティカル倍率等計算</summary>
        private void calcCritRate(int aLv, ParamAction aAction, CBtlCharParam aTarget, CAttr.JudgResult aJudgResult, out bool aIsCrit, out float aCritRate)
        {
            aIsCrit = false;
            aCritRate = 1f;
            // Both outputs are set before any return, so callers always get "no crit, ×1" unless
            // the roll succeeds.
            if (aTarget == null || aTarget.IsDead) { return; }

            //自分側クリティカル処理
            if (aAction.IsHealType()) { return; }
            // Heals never crit, and IsCritDisable blocks crit for any action.
            if (IsCritDisable) { return; }
            float tCriMin = this.GetEffectValue(EffectAbilityType.CritMinus);
            float tCriPls = this.GetEffectValue(EffectAbilityType.CritPlus);
            float tDeCriMin = 0f;
            float tDeCriPls = 0f;
            if (aAction.type == ActionType.HpAttack)
            {
                tDeCriMin = aTarget.GetEffectValue(EffectAbilityType.DeCritMinus);
                tDeCriPls = aTarget.GetEffectValue(EffectAbilityType.DeCritPlus);
            }
            // The chance is the action's base rate for its level, plus the actor's crit bonuses
            // and the target's crit-received bonuses. The target's part counts only for HP
            // attacks. For example, base 10, +5 from CritPlus and -3 from DeCritMinus roll at 12.
            float tRate = aAction.CriticalRate(aLv) + tCriPls - tCriMin + tDeCriPls - tDeCriMin;
            if (lottery(tRate))
            {
                float tCrMin = this.GetEffectValue(EffectAbilityType.CritDmgMinus);
                float tCrPls = this.GetEffectValue(EffectAbilityType.CritDmgPlus);
                // The crit multiplier is CRIT_DAMAGE_RATE scaled by a percentage floored at 0. For
                // example, CritDmgPlus 20 and CritDmgMinus 0 give CRIT_DAMAGE_RATE × 1.2.
                aCritRate = CBattleSetting.CRIT_DAMAGE_RATE * Math.Max((100 + tCrPls) - tCrMin, 0) / 100;
                aIsCrit = true;
            }
        }

        /// <summary>行動計算</summary>
        private void calcResultVal(int aLv, ParamAction aAction, CBtlCharParam aTarget, CAttr.JudgResult aJudgResult, float aChainRate, float aCritRate, float aBoostDamage, float aBoostHeal, 
            bool aIsNoAttr, bool aIsVoid,
            out float aResultVal, out int aUseHp)
        {
            aResultVal = 0f;
            aUseHp = 0;

            // A missing or dead target yields 0 and uses no HP.
            if (aTarget == null || aTarget.IsDead) { return; }

            //接頭語関連・攻守魔は下駄を履かせた状態にする
            float tRandRate = 0f;
            float tPower = 0f;
            float tMA = GetMA();
            float tMD = GetMD();
            float tTargetMD = aTarget.GetMD();
            float tAttrNormal = CBattleSetting.ATTR_NORMAL_RATE;
            float tResultBoostRate = 1f;
            float tDmgMagicPowerEffectRate = 0f;
            // Each result gets a fresh random factor between the two setting bounds, which is
            // applied after the stat terms.
            tRandRate = _rand(CBattleSetting.DAMAGE_RAND_RATE_MIN, CBattleSetting.DAMAGE_RAND_RATE_MAX);     //乱数計算
            tPower = aAction.Power(aLv);

            //魔封状態ならロック効果分のパワーを入れておく(計算式逆算してるのでマイナス値になる)
            if (IsKonran2) { tPower += GetEffectValue(EffectAbilityType.Konran2); }
            //魅了の花/魂を吸う花はロック効果分のパワーを入れておく(計算式逆算してるのでマイナス値になる)
            if (IsCharm) { tPower += GetEffectValue(EffectAbilityType.Charm); }
            
            //攻撃技系
            if (!aIsNoAttr)
            {
                // Without the no-attribute flag, attribute and category modifiers are summed into
                // one rate. Es and Pes magic use the Vs pair instead when aIsVoid is set.
                tDmgMagicPowerEffectRate += GetMagicPowerEffect(EffectAbilityType.AddAttrDamage, aAction.attr);
                if (aAction.cat == ActionCategory.NativeMagick)
                {
                    tDmgMagicPowerEffectRate += GetMagicPowerEffect(EffectAbilityType.NativePowerPlus, aAction.attr);
                    tDmgMagicPowerEffectRate -= GetMagicPowerEffect(EffectAbilityType.NativePowerMinus, aAction.attr);
                }
                else if (aAction.cat == ActionCategory.FreeMagick)
                {
                    tDmgMagicPowerEffectRate += GetMagicPowerEffect(EffectAbilityType.FreePowerPlus, aAction.attr);
                    tDmgMagicPowerEffectRate -= GetMagicPowerEffect(EffectAbilityType.FreePowerMinus, aAction.attr);
                }
                else if (aAction.cat == ActionCategory.EsMagick || aAction.cat == ActionCategory.PesMagick)
                {
                    if (aIsVoid)
                    {
                        tDmgMagicPowerEffectRate += GetMagicPowerEffect(EffectAbilityType.VsPowerPlus, aAction.attr);
                        tDmgMagicPowerEffectRate -= GetMagicPowerEffect(EffectAbilityType.VsPowerMinus, aAction.attr);
                    }
                    else
                    {
                        tDmgMagicPowerEffectRate += GetMagicPowerEffect(EffectAbilityType.EsPowerPlus, aAction.attr);
                        tDmgMagicPowerEffectRate -= GetMagicPowerEffect(EffectAbilityType.EsPowerMinus, aAction.attr);
                    }
                }
            }

            // The summed rate scales power by one plus the rate. For example, power 100 with rate
            // 0.2 becomes 120.
            if (tDmgMagicPowerEffectRate != 0) { tPower += tPower * tDmgMagicPowerEffectRate; }

            //属性によって威力が上がっているか
            aChainRate += aTarget.GetAttrChain(aAction);
            tPower *= aChainRate;

            //HP計算
            if (aAction.type == ActionType.HpHeal || aAction.type == ActionType.MpHeal)
            {
                tMD *= CBattleSetting.HEAL_MD_RATE;
                // Heals scale the caster's MD by power. The target's defence and the attribute do
                // not count.
                aResultVal = tMD * tPower / 100 * tRandRate * tResultBoostRate;
            }
            else
            {
                tMA *= CBattleSetting.DAMAGE_MA_RATE;
                tTargetMD *= CBattleSetting.DAMAGE_MD_RATE;
                if (!aIsNoAttr)
                {
                    if (aJudgResult == CAttr.JudgResult.Good) { tAttrNormal = CBattleSetting.ATTR_STRONG_RATE; }
                    else if (aJudgResult == CAttr.JudgResult.Bad) { tAttrNormal = CBattleSetting.ATTR_WEAK_RATE; }

                    //属性耐性
                    tAttrNormal -= aTarget.GetAttrResistValue(EffectAbilityType.AttrResistPlus, aAction.attr);
                    tAttrNormal += aTarget.GetAttrResistValue(EffectAbilityType.AttrResistMinus, aAction.attr);
                    // The attribute multiplier starts at normal, becomes strong or weak from the
                    // judgement, moves with the target's resistances and is floored at
                    // ATTR_RATE_MIN.
                    tAttrNormal = Math.Max(tAttrNormal, CBattleSetting.ATTR_RATE_MIN);
                }

                if (aAction.type == ActionType.HpAttack)
                {
                    // An HP attack moves a sleeping target from step 1 to 2 and uses up any freeze
                    // bonus. A freeze rate of 0.5 multiplies this hit by 1.5 and is then reset to
                    // 0.
                    if (aTarget.mSuiminStep == 1) { aTarget.mSuiminStep = 2; }
                    if (aTarget.mTouketuStep == 1) { tResultBoostRate += aTarget.mTouketuRate; aTarget.mTouketuStep = 2; aTarget.mTouketuRate = 0f; }
                }
                // The target's scaled MD is subtracted before the multipliers, so a weak attack
                // can come out below zero here. The resultMin/resultMax clamp below corrects that.
                aResultVal = ((tMA * tPower / 100) - tTargetMD) * tRandRate * tAttrNormal * aCritRate * tResultBoostRate;
            }

            //スレイヤー効果計算
            //特定属性スレイヤー・特定属性耐性の効果設定値は%で扱う
            //パワー計算前にやると±がなくなるのでパワー計算後に処理
            //威力増減効果値を計算
            if (aAction.type == ActionType.HpAttack || aAction.type == ActionType.MpAttack)
            {
                float tDamageRate = 0f;
                float tDeDamageRate = 0f;
                tDamageRate += GetDmgRateEffectValue(EffectAbilityType.DmgRatePlus, aAction.attr);
                tDamageRate -= GetDmgRateEffectValue(EffectAbilityType.DmgRateMinus, aAction.attr);
                tDeDamageRate += aTarget.GetDmgRateEffectValue(EffectAbilityType.DeDmgRatePlus, aAction.attr);
                tDeDamageRate -= aTarget.GetDmgRateEffectValue(EffectAbilityType.DeDmgRateMinus, aAction.attr);
                // The caster's and the target's damage-rate modifiers are summed into one
                // fraction. For example, +0.1 and -0.3 turn 200 into 160.
                if (tDamageRate + tDeDamageRate != 0)
                {
                    float tD = aResultVal * (tDamageRate + tDeDamageRate);
                    aResultVal += tD;
                }
                // The boost is a percentage: 200 with a boost of 10 becomes 220. It applies only
                // when positive.
                if (aBoostDamage > 0) { aResultVal += aResultVal * aBoostDamage / 100; }
            }
            else if (aAction.type == ActionType.HpHeal || aAction.type == ActionType.MpHeal)
            {
                float tHealRate = 0f;
                float tDeHealRate = 0f;
                tHealRate += GetDmgRateEffectValue(EffectAbilityType.HealRatePlus, aAction.attr);
                tHealRate -= GetDmgRateEffectValue(EffectAbilityType.HealRateMinus, aAction.attr);
                tDeHealRate += aTarget.GetDmgRateEffectValue(EffectAbilityType.DeHealRatePlus, aAction.attr);
                tDeHealRate -= aTarget.GetDmgRateEffectValue(EffectAbilityType.DeHealRateMinus, aAction.attr);
                if (tHealRate + tDeHealRate != 0)
                {
                    float tH = aResultVal * (tHealRate + tDeHealRate);
                    aResultVal += tH;
                }
                // Heals use the same steps with the heal-rate modifiers and the heal boost.
                if (aBoostHeal > 0) { aResultVal += aResultVal * aBoostHeal / 100; }
            }

            aResultVal = CalcDamageByVale(aAction, aResultVal);
            // CalcHpToDamage may move part of the result into aUseHp, the HP the actor spends.
            aResultVal = CalcHpToDamage(aAction, aResultVal, out aUseHp);
            // This clamps the value into resultMin..resultMax, with resultMax winning when the
            // limits cross. For example, min 1 and max 9999 turn -40 into 1 and 12000 into 9999.
            aResultVal = (aResultVal > aAction.resultMin ? aResultVal : aAction.resultMin) < aAction.resultMax ? aResultVal > aAction.resultMin ? aResultVal : aAction.resultMin : aAction.resultMax;

            //ダメージの計算後にも補正する物
            if (aAction.type == ActionType.HpAttack)
            {
                //バリアならダメージを0にする
                if ((aTarget.Condition & BuffFlg.Baria) != 0) { aResultVal = 0; }
                //特殊効果[アブソリュートゼロ]
                if ((this.Condition & BuffFlg.NoHitDamage) != 0) { aResultVal = 0; }
            }

            //MP削減計算前に計算する補正
            //防壁の代わりに消費するHPはダメージでも防壁が深度を乗せるので最後
            if (aUseHp > 0) { aUseHp = decStoneSkinOnCalc(aUseHp, aAction.attr); }
            //防壁計算
            if (aAction.type == ActionType.HpAttack)
            {
                // After the barrier and no-damage checks, the target's stone skin reduces the
                // HP-attack damage, which is cut to an int first.
                aResultVal = aTarget.decStoneSkinOnCalc((int)aResultVal, aAction.attr);
            }
        }
        
        /// <summary>元素クリア</summary>
        /// <param name="aIsVoid">バル系や元素の守りが発動する場合は false</param>
        private void clrElement(bool aIsVoid)
        {
            // The battle is told to clear this character's elements before the random refill.
            mBattle.OnClrElement(this);
            CBattleSetting.JumbleRate[] tTable = aIsVoid ? CBattleSetting.VOID_JUMBLE_RATE : CBattleSetting.JUMBLE_RATE;

            // The draw walks the table, subtracting each rate until it drops below zero, and takes
            // that row's count. For example, rates 50, 30, 20 with a draw of 60 give 10 and then
            // -20, so the second row is chosen.
            int tLot = _rand(99);
            int tAddNum = 0;
            foreach (CBattleSetting.JumbleRate tR in tTable)
            {
                tLot -= tR.rate;
                if (tLot < 0)
                {
                    tAddNum = tR.addNum;
                    break;
                }
            }

            if (tAddNum > 0)
            {
                while (tAddNum > 0)
                {
                    // Each extra element is drawn separately from JumbleAttr and added one at a
                    // time, with action ID -1, so repeats are possible.
                    tLot = _rand(JumbleAttr.GetCount() - 1);
                    mBattle.OnAddElement(this,this, JumbleAttr[tLot], -1, 1);
                    tAddNum--;
                }
            }

            // The usable element spells are rebuilt after the element counts change.
            MakeElementSpell();
        }
        
        /// <summary>元素増やし</summary>
        /// <param name="aAttr">品種</param>
        /// <param name="aNum">数</param>
        private void addElement(CBtlCharParam aTarget, MagickAttr aAttr, int aNum, int aActionID)
        {
            if (aAttr != MagickAttr.Nothing && Elements.IsAccess(aAttr) && ElementsMax.IsAccess(aAttr))
            {
                // The increase is clamped to the free space. Max 5, current 3 and a request of 4
                // add 2. A full slot or a negative request does not reach the battle.
                aNum = MyMath.MinMax(aNum, 0, ElementsMax[aAttr] - Elements[aAttr]);
                if (aNum > 0) { mBattle.OnAddElement(this, aTarget, aAttr, aActionID, aNum); }
            }
        }

        /// <summary>元素減らし</summary>
        /// <param name="aAttr">品種</param>
        /// <param name="aNum">数</param>
        private void decElement(CBtlCharParam aTarget, MagickAttr aAttr, int aNum, int aActionID, bool aIsSteal)
        {
            if (aAttr != MagickAttr.Nothing && Elements.IsAccess(aAttr) && ElementsMax.IsAccess(aAttr))
            {
                // The decrease is clamped to the current count, so a character holding 2 loses at
                // most 2.
                aNum = MyMath.MinMax(aNum, 0, Elements[aAttr]);
                if (aNum > 0) { mBattle.OnDecElement(this, aTarget, aAttr, aActionID, aNum, aIsSteal); }
            }
        }

        /// <summary>[おすそわけ]実行時の増加数を取得</summary>
        /// <param name="aAttr">受け渡される元素</param>
        public int AddElementFromSub(MagickAttr aAttr)
        {
            if (Elements.IsAccess(aAttr) && ElementsMax.IsAccess(aAttr) && Elements[aAttr] < ElementsMax[aAttr])
            {
                // Sharing gives 1 plus this character's element bonus, but only while that element
                // is below its maximum. Otherwise it gives 0.
                return 1 + GetElementBonus(aAttr);
            }
            return 0;
        }

        /// <summary>行動エフェクトチェック</summary>
        public void MakeElementSpell()
        {
            // Every spell starts as unusable. With no elements held, it stays that way.
            ElementSpells.ForEach((es) => { es.canUse = false; });

            //各アクションの認証をチェックして前詰をし直す
            int tElmNum = Elements.Values.Sum();
            if (tElmNum > 0)
            {
                int tVoidID = -1;
                // Aggregate passes the previous entry's elmNum (-1 before the first). An entry's
                // action ID is taken whenever that previous value is below the total. With
                // ascending thresholds 3, 6, 9, a total of 7 picks the entry with 9 and a total of
                // 6 picks the entry with 6.
                CBattleSetting.VOID_TBL.Aggregate(-1, (min, vs) =>
                {
                    if (min < tElmNum) { tVoidID = vs.GetActID(Attr); }
                    return vs.elmNum;
                });
                ElementSpells.ForEach((tbl) => 
                { 
                    // Each spell checks itself against the current element counts, the
                    // transformation state and the chosen void action ID.
                    tbl.UseCheck(Elements, IsTransing, tVoidID);
                });
            }
        }
    }
}
