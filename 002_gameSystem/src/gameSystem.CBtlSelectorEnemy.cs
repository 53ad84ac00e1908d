/*
 * Runs an enemy's action choice as a per-frame coroutine: it waits a random AI delay plus the
 * queued action's own time, then hands Param a cancel, an escape or the scripted skill with a
 * target. The script position is mActTbl[mCurSerial][mCurAct], with mLoopAct as the loop return
 * row. aiSelectNext moves forward through it, ChangeAI jumps elsewhere, and setNextSelectAction
 * refreshes NextSelectAction after each move. Cancel state is cleared by cancelClr when a wait
 * begins, armed by cancelStart at pre-motion time, and tripped by the OnUsedAction and
 * OnAddCondition callbacks. SetReborn, OnContinueEnd and ChangeAI set flags that Active polls
 * every frame to restart its wait.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public partial class gameSystem
{
    /// <summary>
    /// 敵キャラの行動選択制御用
    /// </summary>
    public partial class CBtlSelectorEnemy : CBtlSelector
    {
        /// <summary>
        /// 技使用された時の処理
        /// </summary>
        /// <param name="aActionID"></param>
        public override void OnUsedAction(int aActionID)
        {
            // Checks run only while cancelStart has armed the window and no cancel has fired yet;
            // after that, further events are ignored until cancelClr.
            if (!mIsCanceled && mIsCancelActive)
            {
                if (mCancelPattern == CancelPattern.Action)
                {
                    foreach (var arg in mCancelArg)
                    {
                        // In the Action pattern each mCancelArg entry is an action id; zero
                        // entries are skipped, and a match also needs the id to exist in
                        // PARAM_ACTION.
                        if (arg != 0 && arg == aActionID && PARAM_ACTION.IsAccess(arg))
                        {
                            mIsCanceled = true;
                        }
                    }
                }
                else if (mCancelPattern == CancelPattern.Category)
                {
                    foreach (var arg in mCancelArg)
                    {
                        // The Category pattern stores the category plus one, so zero can mean an
                        // empty slot; for example, arg 3 matches actions whose cat casts to 2.
                        if (arg > 0 && PARAM_ACTION.IsAccess(aActionID) && (int)PARAM_ACTION[aActionID].cat == arg - 1)
                        {
                            mIsCanceled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// In the AddBuff pattern each arg is an icon number mapped through ICON_NO_2_EATYPE, and
        /// numbers without a mapping compare as EffectAbilityType.Nil.
        /// </summary>
        public override void OnAddCondition(CBtlCharParam.EffectSet aEffSet)
        {
            if (!mIsCanceled && mIsCancelActive)
            {
                if (mCancelPattern == CancelPattern.AddBuff)
                {
                    foreach (var arg in mCancelArg)
                    {
                        if (aEffSet.sp.type == CBattleSetting.ICON_NO_2_EATYPE.SafeGet(arg, EffectAbilityType.Nil))
                        {
                            mIsCanceled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Restarts the script for a continued battle: both timers go to -1 so Active builds a
        /// fresh wait, the smallest table key and row 0 become current, and used HP conditions are
        /// forgotten so they can fire again.
        /// </summary>
        public override void OnContinueEnd()
        {
            base.OnContinueEnd();

            mLag = -1;
            mPreMotionLag = -1;
            if (mActTbl != null)
            {
                mUseCndTbl.Clear();
                // Min throws on an empty key set, so mActTbl must hold at least one table here.
                mCurSerial = mActTbl.Keys.Min();
                mCurAct = 0;
                mLoopAct = 0;
                // Raising this flag makes a wait already running in Active drop out and start over
                // with the reset script.
                mIsChangeAI = true;
                setNextSelectAction();
            }
            // Any revive requested earlier is discarded along with its HP ratio.
            mIsReborn = false;
            mRebornHpp = 0;
        }

        protected override IEnumerator Active()
        {
        // The label lets the inner wait loop abandon everything from inside nested loops and
        // restart the cycle, so the reborn check below runs again first.
        LABEL_START:

            while (true)
            {
                if (mIsReborn)
                {
                    mIsReborn = false;
                    // The stored HP ratio is passed to SelectEneContinue; when it returns true,
                    // the coroutine waits until mIsBetweenSelect2After is cleared elsewhere.
                    mIsBetweenSelect2After = Param.SelectEneContinue(mRebornHpp);
                    mRebornHpp = 0;
                    if (mIsBetweenSelect2After)
                    {
                        yield return CCoroutine.WaitFalse(() => mIsBetweenSelect2After);
                    }
                }


                // Inactive or manually controlled actors just yield one frame per iteration.
                if (IsActive && !IsManual)
                {
                    ESelectorAction act;
                    // The wait is counted in frames: a random number of seconds between AiWaitMin
                    // and AiWaitMax times FPS, plus ActMp seconds for the action times FPS. For
                    // example, at 60 FPS a random 1.5 s and an ActMp of 2 give 90 + 120 = 210
                    // frames.
                    if (mLag < 0)
                    {
                        // AIの待機時間設定
                        mLag = (int)(Param._rand(Param.AiWaitMin, Param.AiWaitMax) * Renvitor.Def.FPS);

                        // 次の行動を取得
                        getNextSelectAction(out act);
                        int actId = (int)act;

                        if (ActMp.IsAccess(actId))
                        {
                            // 行動に掛かる時間
                            mLag += ActMp[actId] * (int)Renvitor.Def.FPS;
                        }

                        // A pre-motion is scheduled only when the wait is longer than
                        // PRE_MOTION_FRAME plus KEY_DIR_8; otherwise mPreMotionLag stays -1, so
                        // there is no pre-motion and no cancel window.
                        if (mLag > (CBattleSetting.PRE_MOTION_FRAME + KEY_DIR_8))
                        {
                            mPreMotionLag = CBattleSetting.PRE_MOTION_FRAME;
                        }

                        // Clearing the cancel state before cancelStart arms it again stops a
                        // cancel tripped during an earlier wait from carrying over.
                        cancelClr();
                        Param.CancelPreMotion();

                        // Only a script change that arrives after this point restarts the wait
                        // just set up.
                        mIsChangeAI = false;
                    }

                    // Records whether the wait ended through a cancel instead of running out.
                    var cancelInSec = false;

                    while (mLag >= 0)
                    {
                        yield return null;

                        // A revive or a script change throws away the remaining wait and any
                        // pending pre-motion.
                        if (mIsReborn || mIsChangeAI)
                        {
                            mLag = -1;
                            mPreMotionLag = -1;
                            goto LABEL_START;
                        }
                        // The countdown moves only while at least one player is neither dead nor
                        // non-aim; if all are, the loop keeps yielding with mLag frozen.
                        if (CBtlBase.mBattle.PlayerParam.CountIf(pa => pa.IsDead || pa.IsNonAim) != CBtlBase.mBattle.PlayerParam.Length)
                        {
                            // A tripped cancel interrupts only while more than CANCEL_LIMIT_FRAME
                            // frames remain; closer to the end, the action goes ahead even though
                            // mIsCanceled is set.
                            if (mLag > CBattleSetting.CANCEL_LIMIT_FRAME && mIsCanceled)
                            {
                                cancelInSec = true;
                                break;
                            }

                            // An AI turn pause or a stopped gauge holds both counters.
                            if (!CBtlBase.mBattle.IsAITurnPause() && !Param.IsGaugeStop)
                            {
                                mLag--;
                                // mPreMotionLag counts down with mLag and fires on the frame after
                                // it reaches zero, which is PRE_MOTION_FRAME counted frames into
                                // the wait.
                                if (mPreMotionLag >= 0)
                                {
                                    if (mPreMotionLag == 0)
                                    {
                                        // The action is read again at this point, so a script
                                        // change since the wait began is reflected. The remaining
                                        // mLag goes to SelectPreMotion, and the action's cancel
                                        // settings then arm the cancel window.
                                        getNextSelectAction(out act);
                                        Param.SelectPreMotion(act, mLag);
                                        var actId = (int)act;
                                        if (ActID.IsAccess(actId))
                                        {
                                            cancelStart(ActID[actId]);
                                        }
                                    }
                                    mPreMotionLag--;
                                }
                            }
                        }
                    }

                    // Resetting to -1 makes the next outer iteration build a fresh wait.
                    mLag = -1;
                    mPreMotionLag = -1;
                    if (!IsManual)
                    {
                        // getNextSelectAction returns -1 as the target, so the skill branch below
                        // picks a target through aiSelectTarget.
                        var targetNo = getNextSelectAction(out act);
                        var actNo = (int)act;


                        // A cancel takes priority over escape, and escape over a skill. A skill is
                        // submitted only if its slot maps to a known action and the cost check
                        // passes; otherwise nothing is submitted, but the script still advances.
                        if (cancelInSec)
                        {
                            var paramAct = PARAM_ACTION.SafeGet(ActID[actNo]);
                            if (paramAct != null)
                            {
                                // The cancelled action's rigid time is converted from seconds to
                                // frames; for example, 0.5 s at 60 FPS gives 30 frames, passed
                                // with its cancel effect id.
                                var rigidFrame = (int)(paramAct.cancelRigidSec * Renvitor.Def.FPS);
                                mIsBetweenSelect2After = Param.SelecCancel(rigidFrame, paramAct.cancelEffID);
                            }
                        }
                        else if (act == ESelectorAction.Escape)
                        {
                            mIsBetweenSelect2After = Param.SelectEscape();
                        }
                        else if (ActID.IsAccess(actNo) && PARAM_ACTION.IsAccess(ActID[actNo]) && Param.CostCheck(actNo))
                        {
                            if (targetNo == -1)
                            {
                                targetNo = aiSelectTarget(actNo);
                            }
                            mIsBetweenSelect2After = Param.SelectMagic(actNo, targetNo);
                        }

                        // The script advances and action-end switch conditions are checked after
                        // every attempt, whether or not anything was submitted.
                        aiSelectNext();
                        // Only conditions timed for the end of an action pass here; the damage and
                        // action arguments keep their defaults.
                        aiChangeCheck((c, d, a, p) => c.IsTimingOnActEnd());

                        if (mIsBetweenSelect2After)
                        {
                            yield return CCoroutine.WaitFalse(() => mIsBetweenSelect2After);
                        }
                    }
                    yield return null;
                }
                else
                {
                    yield return null;
                }
            }
        }


        /// <summary>
        /// 次の行動選択
        /// </summary>
        /// <param name="aAct">出力：行動</param>
        private int getNextSelectAction(out ESelectorAction aAct)
        {
            // The target number returned is fixed at -1, which callers read as no target chosen
            // yet.
            var no = -1;
            // Silence swaps the scripted action for the Normal (attack) action; the scripted step itself
            // stays the same.
            aAct = (Param.IsChinmoku ? ESelectorAction.Normal : NextSelectAction);

            return no;
        }

        /// <summary>
        /// 攻撃相手の選出
        /// </summary>
        /// <param name="aIdx">対象の先頭アイコン</param>
        private int aiSelectTarget(int aIdx)
        {
            // The current script row's target rule decides the pick. Heal actions choose from the
            // actor's own party and others from the opposing party, both without dead or non-aim
            // members.
            if (this.mActTbl != null)
            {
                var tbl = this.mActTbl[this.mCurSerial][this.mCurAct];
                var action = PARAM_ACTION.SafeGet(ActID[aIdx]);
                if (action != null)
                {
                    // 対象選択
                    var party = (action.IsHealType() ? Param.MyPartyParam : Param.TargetPartyParam);
                    var plist = party.Where(p => !p.IsDead && !p.IsNonAim);
                    CBtlCharParam sel = null;
                    // Aggregate throws on an empty sequence, such as no living member with the
                    // wanted attribute; the empty catch then leaves sel null so the random
                    // fallback below is used.
                    try
                    {
                        switch (tbl.target)
                        {
                            // Ties differ between the rules. Low variants compare with a strict
                            // less-than and keep the later of equal members, while Hi variants use
                            // greater-or-equal and keep the earlier one; with two members at equal
                            // Hpp, LowHp picks the second and HiHp the first.
                            case AITarget.LowHp: //HP少
                                sel = plist.Aggregate((p1, p2) => p1.Hpp < p2.Hpp ? p1 : p2);
                                break;
                            case AITarget.HiHp: //HP多
                                sel = plist.Aggregate((p1, p2) => p1.Hpp >= p2.Hpp ? p1 : p2);
                                break;
                            case AITarget.HiLv: //Lv高
                                sel = plist.Aggregate((p1, p2) => p1.Lv >= p2.Lv ? p1 : p2);
                                break;
                            case AITarget.LowLv: //Lv低
                                sel = plist.Aggregate((p1, p2) => p1.Lv < p2.Lv ? p1 : p2);
                                break;
                            case AITarget.GoodAttr: //属性有利
                                // GoodAttr and the single-attribute cases keep the first matching
                                // member, while BadAttr keeps the last.
                                sel = plist.Where(p => action.IsAttrGood(p.Attr)).Aggregate((p1, p2) => p1);
                                break;
                            case AITarget.BadAttr: //属性不利
                                sel = plist.Where(p => action.IsAttrBad(p.Attr)).Aggregate((p1, p2) => p2);
                                break;
                            case AITarget.Chase:    // 追跡
                                // Chase and the position cases read outside plist, so the dead
                                // check below is what replaces a dead result.
                                sel = CBtlCharParam.ChaseTarget;
                                break;
                            case AITarget.Pos1:     // 位置指定（１）
                                sel = CBtlBase.mBattle.GetParam(0);
                                break;
                            case AITarget.Pos2:     // 位置指定（２）
                                sel = CBtlBase.mBattle.GetParam(1);
                                break;
                            case AITarget.Pos3:     // 位置指定（３）
                                sel = CBtlBase.mBattle.GetParam(2);
                                break;
                            case AITarget.Pos4:     // 位置指定（４）
                                sel = CBtlBase.mBattle.GetParam(3);
                                break;
                            case AITarget.Fire:     // 火属性
                                sel = plist.Where(p => p.Attr == MagickAttr.Fire).Aggregate((p1, p2) => p1);
                                break;
                            case AITarget.Water:    // 水属性
                                sel = plist.Where(p => p.Attr == MagickAttr.Water).Aggregate((p1, p2) => p1);
                                break;
                            case AITarget.Wind:     // 風属性
                                sel = plist.Where(p => p.Attr == MagickAttr.Wind).Aggregate((p1, p2) => p1);
                                break;
                            case AITarget.Light:    // 光属性
                                sel = plist.Where(p => p.Attr == MagickAttr.Light).Aggregate((p1, p2) => p1);
                                break;
                            case AITarget.Dark:     // 闇属性
                                sel = plist.Where(p => p.Attr == MagickAttr.Dark).Aggregate((p1, p2) => p1);
                                break;
                            case AITarget.Nothing:  // 無属性
                                sel = plist.Where(p => p.Attr == MagickAttr.Nothing).Aggregate((p1, p2) => p1);
                                break;
                            case AITarget.TotalDmgHi:  //累計ダメージ多
                                sel = plist.Aggregate((p1, p2) => p1.Statistics.TotalDamage >= p2.Statistics.TotalDamage ? p1 : p2);
                                break;
                            case AITarget.TotalDmgLow: //累計ダメージ少
                                sel = plist.Aggregate((p1, p2) => p1.Statistics.TotalDamage < p2.Statistics.TotalDamage ? p1 : p2);
                                break;
                            case AITarget.TotalHealHi:  //累計回復多
                                sel = plist.Aggregate((p1, p2) => p1.Statistics.TotalHeal >= p2.Statistics.TotalHeal ? p1 : p2);
                                break;
                            case AITarget.TotalHealLow: //累計回復少
                                sel = plist.Aggregate((p1, p2) => p1.Statistics.TotalHeal < p2.Statistics.TotalHeal ? p1 : p2);
                                break;
                            case AITarget.TotalDeDmgHi:  //累計被ダメージ多
                                sel = plist.Aggregate((p1, p2) => p1.Statistics.DeTotalDamage >= p2.Statistics.DeTotalDamage ? p1 : p2);
                                break;
                            case AITarget.TotalDeDmgLow: //累計被ダメージ少
                                sel = plist.Aggregate((p1, p2) => p1.Statistics.DeTotalDamage < p2.Statistics.DeTotalDamage ? p1 : p2);
                                break;
                            case AITarget.TotalDeHealHi:  //累計被回復多
                                sel = plist.Aggregate((p1, p2) => p1.Statistics.DeTotalHeal >= p2.Statistics.DeTotalHeal ? p1 : p2);
                                break;
                            case AITarget.TotalDeHealLow: //累計被回復少
                                sel = plist.Aggregate((p1, p2) => p1.Statistics.DeTotalHeal < p2.Statistics.DeTotalHeal ? p1 : p2);
                                break;
                        }
                    }
                    catch
                    {
                    }

                    // Fallback: a random pick among plist, driven by Param._rand; a null result is
                    // returned as -1.
                    if (sel == null || sel.IsDead)
                    {
                        sel = plist.Choice(Param._rand(ushort.MaxValue));
                    }

                    return sel != null ? sel.SerialNo : -1;
                }
            }

            return -1;
        }

        /// <summary>
        /// A loop-start row records mLoopAct before the loop-end check, so a row marking both
        /// returns to itself. On the last row without a loop end or jump, mCurAct stays put and
        /// that row repeats.
        /// </summary>
        private void aiSelectNext()
        {
            if (mActTbl != null)
            {
                var table = mActTbl[mCurSerial][mCurAct];
                if (table.IsLoopStart())
                {
                    mLoopAct = mCurAct;
                }
                if (table.IsLoopEnd())
                {
                    mCurAct = mLoopAct;
                }
                else if (table.branch == AIBranch.JumpID)
                {
                    // A jump moves to table branchId at its first loop-start row, or row 0 if
                    // none; an unknown id falls back to the plain step forward.
                    if (mActTbl.ContainsKey(table.branchId))
                    {
                        mCurSerial = table.branchId;
                        mCurAct = mActTbl[mCurSerial].FindIndex(t => t.IsLoopStart());
                        if (mCurAct < 0)
                        {
                            mCurAct = 0;
                        }
                        mLoopAct = mCurAct;
                    }
                    else if (mCurAct < mActTbl[mCurSerial].GetCount() - 1)
                    {
                        // 次へ
                        mCurAct++;
                    }
                }
                else if (mCurAct < mActTbl[mCurSerial].GetCount() - 1)
                {
                    // 次へ
                    mCurAct++;
                }

                setNextSelectAction();
            }
            else
            {
                // With no script, FreeMin is queued.
                this.NextSelectAction = ESelectorAction.FreeMin;
            }
        }


        /// <summary>
        /// AI変更判定
        /// </summary>
        /// <returns>演出時間</returns>
        private float aiChangeCheck(Func<AIConditionTbl, int, ParamAction, CBtlCharParam, bool> aIsTimingFunc, int aTotalDamage = 0, ParamAction aAction = null)
        {
            // Conditions that would switch to the table already in use are skipped; the first
            // remaining one that passes timing and both conditions is used. The largest transition
            // time is returned.
            var time = 0f;
            if (this.mCndTbl != null)
            {
                AIConditionTbl tbl = null;
                {
                    foreach (var item in mCndTbl.Where(t => t.sw_table != this.mCurSerial))
                    {
                        if (aIsTimingFunc(item, aTotalDamage, aAction, this.Param) &&
                            item.IsCondition1(aTotalDamage, aAction, this.Param) &&
                            item.IsCondition2(aTotalDamage, aAction, this.Param))
                        {
                            tbl = item;
                            // HP-judged conditions fire once until mUseCndTbl is cleared in
                            // OnContinueEnd. A repeat match still ends the scan, so later
                            // conditions are not tried in that call.
                            if (item.IsHpJudge())
                            {
                                if (mUseCndTbl.Any(use => use == item))
                                {
                                    tbl = null;
                                }
                                else
                                {
                                    mUseCndTbl.Add(tbl);
                                }
                            }
                            break;
                        }
                    }
                }

                if (tbl != null)
                {
                    // Me switches only this selector; otherwise every member of MyPartyParam
                    // switches through its own selector, and the longest returned time is kept.
                    if (tbl.target == AISwTarget.Me)
                    {
                        time = ChangeAI(tbl);
                    }
                    else
                    {
                        this.Param.MyPartyParam.ForEach(param =>
                        {
                            time = Math.Max(param.Selector.ChangeAI(tbl), time);
                        });
                    }
                }
            }

            return time;
        }


        /// <summary>
        /// Dead actors never switch. sw_turn is one-based, and 0 or less keeps the current row
        /// index; for example, sw_turn 3 moves to row 2 of sw_table. Nothing changes unless that
        /// row exists.
        /// </summary>
        public override float ChangeAI(AIConditionTbl aTbl)
        {
            var time = 0f;
            if (Param.IsDead) return time;

            if (mActTbl != null && mActTbl.ContainsKey(aTbl.sw_table))
            {
                var turn = aTbl.sw_turn <= 0 ? mCurAct : aTbl.sw_turn - 1;

                if (mActTbl[aTbl.sw_table].IsAccess(turn))
                {
                    mCurSerial = aTbl.sw_table;
                    mCurAct = turn;
                    // The flag makes a wait running in Active restart with the new action.
                    mIsChangeAI = true;
                    setNextSelectAction();

                    // mLoopAct becomes the last loop-start row at or before the new row, or 0 if
                    // there is none.
                    mLoopAct = 0;
                    for (var i = 0; i <= mCurAct; i++)
                    {
                        var item = mActTbl[mCurSerial][i];
                        if (item.IsLoopStart())
                        {
                            mLoopAct = i;
                        }
                    }

                    if (aTbl.sw_bgm != 0)
                    {
                        CBtlBase.mBattle.ChangeBgm(aTbl.sw_bgm);
                    }

                    // sw_model is also one-based, and OnAiTrans supplies the returned time;
                    // effect-only switches return 0.
                    if (aTbl.sw_model != 0)
                    {
                        time = Param.Disp.OnAiTrans(aTbl.sw_model - 1, aTbl.sw_eff);
                    }
                    else if (aTbl.sw_eff != 0)
                    {
                        var efNo = aTbl.sw_eff;
                        // Effects listed in EFFECT_TRANS are swapped for the entry indexed by this
                        // actor's attribute.
                        if (CBattleSetting.EFFECT_TRANS.Contains((CBattleSetting.EAttackEffect)aTbl.sw_eff))
                        {
                            efNo = (int)CBattleSetting.EFFECT_TRANS[(int)Param.Attr];
                        }
                        CBtlEffect.Play(efNo, Param.Disp.PosX, Param.Disp.PosY, 0, Param.Disp.EffectOffset.y, 1, false);
                    }
                }
            }

            return time;
        }


        /// <summary>
        /// 次の行動選択
        /// </summary>
        private void setNextSelectAction()
        {
            // Each caller here checks mActTbl for null first; mCurSerial and mCurAct must address
            // an existing row.
            NextSelectAction = this.mActTbl[mCurSerial][mCurAct].GetSelectAction();
        }


        /// <summary>
        /// キャンセル受付をクリアする。
        /// </summary>
        private void cancelClr()
        {
            mIsCanceled = false;
            mCancelDamage = 0;
            mCancelNum = 0;
            mBothCancelNum = 0;
            // Also disarms the window until cancelStart runs for the next pre-motion.
            mIsCancelActive = false;
        }

        private void cancelStart(int aActID)
        {
            var act = PARAM_ACTION.SafeGet(aActID);
            if (act != null)
            {
                // An id missing from PARAM_ACTION leaves the window disarmed from cancelClr.
                mIsCancelActive = act.isCancel;
                mCancelPattern = act.cancelPattern;
                mCancelArg = act.cancelArg;
            }
        }

        public void ForceCancel()
        {
        }

        public bool ForceAIChange(int aTblNo, int aTurnNo)
        {
            var isChange = false;

            return isChange;
        }


        /// <summary>
        /// Only a dead actor is flagged; Active picks this up at its next frame and passes the
        /// ratio to SelectEneContinue.
        /// </summary>
        public void SetReborn(float aRebornHpp)
        {
            if (Param.IsDead)
            {
                mIsReborn = true;
                mRebornHpp = aRebornHpp;
            }
        }
    }
}
