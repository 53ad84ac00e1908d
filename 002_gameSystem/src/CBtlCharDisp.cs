/*
 * Drives how one battle character is shown, as a state machine. Each state runs as a coroutine
 * that is handed to mCor. Most event methods (OnWaveIn, OnAttack, OnDead, …) are ignored once
 * State is Dead. The others go through SetState, which stores the new state and installs the
 * matching coroutine, and Exec advances it through mCor.Exec(). The base coroutines yield once and
 * end, so the visible behaviour lives in overrides. Shared helpers cover placing the model,
 * swapping materials, random draws, action voices, damage effects and blink or shake feedback.
 * Per-attack sprite effects are held in EffectController, which ssEfeInitFromEffID creates and
 * ssEfeClar tears down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class gameSystem
{
    /// <summary>
    /// キャラ情報バトル用表示クラス
    /// </summary>
    public partial class CBtlCharDisp : gameSystem.CBtlBase
    {
        /// <summary>
        /// Every value has a case in SetState that installs the coroutine of the same name.
        /// </summary>
        public enum EState
        {
            Init,
            Start,
            TutorialStart,
            WaveIn,
            StandBy,
            WaveOut,

            Select,
            PreAttack,
            Attack,
            Clear,
            Dead,
        }

        public enum EAnimeMode
        {
            NOW,
            PWAIT,
            BLEND,
            BACK,
            FADE,
            PWAITFADE,
        }

        /// <summary>
        /// Returned by GetMoveType; the base class reports Mgc for every action.
        /// </summary>
        public enum EMoveType
        {
            Nil,
            Atk,
            Mgc,
            SMgc,
            Sp,
            Special
        }

        public enum EMessage
        {
            Nil,

            AppearStart,   // 登場開始
            MoveFinish,    // 移動終了
        }

        /// <summary>
        /// Holds what one effect entry spawned: plain GameObjects and sprite players, each list
        /// emptied by its own clear method.
        /// </summary>
        protected class EffectSlot
        {
            public string modelName;
            public string motionName;
            public List<GameObject> baseObjList;
            public List<CSpriteStudio> ssList;

            public EffectSlot()
            {
                baseObjList = new List<GameObject>();
                ssList = new List<CSpriteStudio>();
            }

            /// <summary>
            /// CSpriteStudioのListをクリアする
            /// </summary>
            public void SSListClear()
            {
                // Null entries are skipped; the list is emptied afterwards either way.
                foreach (CSpriteStudio ss in ssList)
                {
                    if (ss != null)
                    {
                        ss.Free();
                    }
                }

                ssList.Clear();
            }

            public void BaseObjListClear()
            {
                foreach (GameObject obj in baseObjList)
                {
                    if (obj != null)
                    {
                        // Unity defers the actual destruction until the end of the frame, but the
                        // list is emptied right away.
                        UnityEngine.Object.Destroy(obj);
                    }
                }

                baseObjList.Clear();
            }
        }

        /// <summary>
        /// Per-attack effect state: the user-data settings list, the action's targets (kept by
        /// reference) and slots keyed by an int.
        /// </summary>
        protected class EffectControl
        {
            public List<Efe_UserData_setting.Data> efeSetting;
            public List<CBtlCharParam.ActResultTarget> targets;
            public Dictionary<int, EffectSlot> efe;

            public EffectControl()
            {
                efe = new Dictionary<int, EffectSlot>();
            }

            /// <summary>
            /// Frees each slot's objects but leaves the dictionary entries in place; ssEfeClar then
            /// drops the whole controller.
            /// </summary>
            public void EfeClear()
            {
                foreach (var val in efe.Values)
                {
                    if (val != null)
                    {
                        val.SSListClear();
                        val.BaseObjListClear();
                    }
                }
            }
        }

        /// <summary>
        /// With a sprite object at CurObjIndex, the values go straight onto the local transform
        /// with Y negated. Otherwise, if CurObjIndex is not negative, X is shifted by 568 (640 −
        /// 72) and Y is flipped around 320, then position and scale are multiplied by g.view_scale.
        /// For example X 700, Y 100 with view_scale 1 gives (132, 220). When neither branch
        /// applies, nothing moves.
        /// </summary>
        protected void MoveAndScale2D(float aX, float aY, float aZ, float aRotX, float aRotY, float aRotZ,
                                      float aScaleX, float aScaleY, float aScaleZ)
        {
            // SSファイルの場合はまず親を動かす
            if (mSsObj.IsAccess(CurObjIndex))
            {
                // SS処理はZ方向が真逆になっているので、ここでも逆にしておく
                mBaseObj.transform.localPosition = new Vector3(aX, -aY, aZ);
                mBaseObj.transform.localRotation = Quaternion.Euler(new Vector3(aRotX, aRotY, aRotZ));
                mBaseObj.transform.localScale = new Vector3(aScaleX, aScaleY, aScaleZ);
            }
            else if (CurObjIndex >= 0)
            {
                // x,yは左上原点なのでそれに合わせる
                aX -= 640f - 72f;
                aY = 320f - aY;

                aX *= g.view_scale;
                aY *= g.view_scale;

                aScaleX *= g.view_scale;
                aScaleY *= g.view_scale;
                aScaleZ *= g.view_scale;

                // 以下の移動は2Dの場合のみ
                mBaseObj.transform.localPosition = new Vector3(aX, aY, aZ);
                mBaseObj.transform.localScale = new Vector3(aScaleX, aScaleY, aScaleZ);
                // In this branch the rotation is set in world space, while the sprite branch sets
                // localRotation.
                mBaseObj.transform.rotation = Quaternion.Euler(new Vector3(aRotX, aRotY, aRotZ));
            }
        }

        /// <summary>
        /// Same sprite branch as MoveAndScale2D; otherwise the values are used unchanged, with no
        /// offset or view scaling, even when CurObjIndex is negative.
        /// </summary>
        protected void MoveAndScale3D(float aX, float aY, float aZ,
                                      float aRotX, float aRotY, float aRotZ,
                                      float aScaleX, float aScaleY, float aScaleZ)
        {
            // SSファイルの場合はまず親を動かす
            if (mSsObj.IsAccess(CurObjIndex))
            {
                // SS処理はZ方向が真逆になっているので、ここでも逆にしておく
                mBaseObj.transform.localPosition = new Vector3(aX, -aY, aZ);
                mBaseObj.transform.localRotation = Quaternion.Euler(new Vector3(aRotX, aRotY, aRotZ));
                mBaseObj.transform.localScale = new Vector3(aScaleX, aScaleY, aScaleZ);
            }
            else
            {
                mBaseObj.transform.localPosition = new Vector3(aX, aY, aZ);
                mBaseObj.transform.localScale = new Vector3(aScaleX, aScaleY, aScaleZ);
                mBaseObj.transform.rotation = Quaternion.Euler(new Vector3(aRotX, aRotY, aRotZ));
            }
        }

        /// <summary>
        /// Replaces materials slot by slot on every child renderer, up to the shorter of the given
        /// array and the renderer's slot count; extra slots keep their current materials.
        /// </summary>
        protected void SetMaterial(Material[] aMatArray)
        {
            if (mObj != null)
            {
                if (aMatArray != null)
                {
                    // マテリアルセット
                    foreach (Renderer r in mObj.GetComponentsInChildren<Renderer>())
                    {
                        // Renderer.materials hands back a copy of the array, so the edits only
                        // take effect once it is assigned back below.
                        Material[] mats = r.materials;

                        for (int i = 0; i < aMatArray.Length && i < mats.Length; i++)
                        {
                            mats[i] = aMatArray[i];
                        }

                        r.materials = mats;
                    }
                }
            }
        }

        /// <summary>
        /// Same slot rule as SetMaterial, but each material is loaded by name from Resources under
        /// cha/Materials/. A name that is not found puts null in that slot.
        /// </summary>
        protected void LoadMaterial(string[] aMatNameArray)
        {
            if (mObj != null)
            {
                if (aMatNameArray != null)
                {
                    // マテリアルセット
                    foreach (Renderer r in mObj.GetComponentsInChildren<Renderer>())
                    {
                        Material[] mats = r.materials;

                        for (int i = 0; i < aMatNameArray.Length && i < mats.Length; i++)
                        {
                            mats[i] = Resources.Load<Material>("cha/Materials/" + aMatNameArray[i]);
                        }

                        r.materials = mats;
                    }
                }
            }
        }

        public virtual void Exec()
        {
            mCor.Exec();
        }

        /// <summary>
        /// Only a non-sprite model that is active in the hierarchy is queued with g.g3d_req.
        /// Whenever mSsObj exists, nothing is queued even if mObj is set.
        /// </summary>
        public virtual void Draw()
        {
            if (mSsObj != null)
            {
                // スプライタースタジオの場合は、OnDraw()を不要で呼ぶと Hi123Ch001_c3100 のモーションが遅くなる
            }
            else if (mObj != null && mObj.activeInHierarchy)
            {
                g.g3d_req(mObj);
            }
        }

        public virtual void Save(CBtlCharParamSave aParamSave)
        {
        }

        public virtual void Load(CBtlCharParamSave aParamSave)
        {
        }


        /// <summary>
        /// Unlike the wave and attack events, OnStart and OnTutorialStart do not check for Dead, so
        /// they also restart a dead character.
        /// </summary>
        public virtual void OnStart()
        {
            SetState(EState.Start);
        }

        public virtual void OnTutorialStart()
        {
            SetState(EState.TutorialStart);
        }

        /// <summary>
        /// A dead character ignores this event. Leaving Dead takes OnStart, OnTutorialStart or a
        /// direct SetState call, such as OnContinue in the player display.
        /// </summary>
        public virtual void OnWaveIn()
        {
            if (State != EState.Dead)
            {
                SetState(EState.WaveIn);
            }
        }

        public virtual void OnWaveOut()
        {
            if (State != EState.Dead)
            {
                SetState(EState.WaveOut);
            }
        }

        /// <summary>
        /// The selector enum is packed into aParam1 as an int, and SetState casts it back.
        /// </summary>
        public virtual void OnSelect(ESelectorAction aSelect, int aActionID)
        {
            if (State != EState.Dead)
            {
                SetState(EState.Select, (int)aSelect, aActionID);
            }
        }

        public virtual void OnAttack(ESelectorAction aSelect, int aActionID, int aTargetNo, int aEffNo, bool aIsSelExec, bool aIsCrit, List<CBtlCharParam.ActResultTarget> aActTargetAry)
        {
            if (State != EState.Dead)
            {
                // The ints fill aParam1–aParam4 in order, the two flags fill aParam5/aParam6, and
                // the targets go in the list slot, matching Attack's signature in SetState.
                SetState(EState.Attack, (int)aSelect, aActionID, aTargetNo, aEffNo, aIsSelExec, aIsCrit, aActTargetAry);
            }
        }

        /// <summary>
        /// Frees the objects spawned for the attack's sprite effects and drops the controller.
        /// </summary>
        public virtual void OnAttackFinish()
        {
            ssEfeClar();
        }

        /// <summary>
        /// ダメージを受けた時の動作
        /// </summary>
        /// <param name="aActionID"></param>
        /// <param name="aEffNo"></param>
        /// <param name="aJudgeResult"></param>
        /// <param name="aIsDispAll"></param>
        /// <param name="aDestroyTime">演出の時間が取れる場合はその時間を返す</param>
        /// <returns>true:ダメージ演出あり</returns>
        public virtual bool OnDamage(int aActionID, int aEffNo, CAttr.JudgResult aJudgResult, bool aIsDispAll, ref float aDestroyTime)
        {
            if (State != EState.Dead)
            {
            }

            return false;
        }

        public virtual void OnDamageMothion(bool aIsBigDamage)
        {
            if (State != EState.Dead)
            {
            }
        }

        public virtual void OnPreAttack(PreMotion aPreMo, ESelectorAction aSelect, int aPreFrame)
        {
            if (State != EState.Dead)
            {
                // PreMotion, selector and frame fill aParam1–aParam3 in that order, matching the
                // casts in SetState.
                SetState(EState.PreAttack, (int)aPreMo, (int)aSelect, aPreFrame);
            }
        }

        public virtual void OnDetrans(int aActionID, int aEffNo)
        {
            if (State != EState.Dead)
            {
            }
        }

        public virtual void OnCancel(bool aIsAnimation, int aEffID = 0)
        {
            if (State != EState.Dead)
            {
            }
        }

        public virtual void OnUpdateAfter()
        {
            if (State != EState.Dead)
            {
            }
        }

        public virtual void OnClear(int aLastAttacker)
        {
            if (State != EState.Dead)
            {
                SetState(EState.Clear, aLastAttacker);
            }
        }

        public virtual void OnDead(bool aNoDir = false)
        {
            if (State != EState.Dead)
            {
                // SetState carries only ints in this position, so the flag travels as 1 or 0 and
                // Dead receives aParam1 != 0.
                SetState(EState.Dead, aNoDir ? 1 : 0);
            }
        }

        public virtual void OnContinue(bool aFromSekika)
        {
        }

        public virtual float OnAiTrans(int aIndex, int aEfeID)
        {
            // 返却値は演出時間 or -1（その場で次を呼んでOK）
            // もしくは0（何もせず次を呼ばれる感じかな…

            return 0f;
        }

        public virtual EMoveType GetMoveType(ESelectorAction aSelect, ParamAction aAct)
        {
            return EMoveType.Mgc;
        }

        /// <summary>
        /// The base version returns the destroy time unchanged; the action and the crit flag are
        /// not used.
        /// </summary>
        public virtual float GetActionTime(ESelectorAction aSelect, ParamAction aAct, bool aIsCrit, float aDestroyTime)
        {
            return aDestroyTime;
        }

        /// <summary>
        /// The meaning of aParam1–aParam4 depends on the state. Attack reads all of them plus the
        /// flags and list, Select reads two, Clear and Dead read one, and the rest read none.
        /// </summary>
        protected void SetState(EState aState, int aParam1 = 0, int aParam2 = 0, int aParam3 = 0, int aParam4 = 0, bool aParam5 = false, bool aParam6 = false, List<CBtlCharParam.ActResultTarget> aActTargetAry = null)
        {
            // State is stored before the coroutine is built, so anything checking State while the
            // new coroutine runs sees the new value.
            State = aState;

            switch (State)
            {
                case EState.Init:
                    mCor.Set(Init());
                    break;

                case EState.Start:
                    mCor.Set(Start());
                    break;

                case EState.TutorialStart:
                    mCor.Set(TutorialStart());
                    break;

                case EState.WaveIn:
                    mCor.Set(WaveIn());
                    break;

                case EState.StandBy:
                    mCor.Set(StandBy());
                    break;

                case EState.WaveOut:
                    mCor.Set(WaveOut());
                    break;

                case EState.Select:
                    mCor.Set(Select((ESelectorAction)aParam1, aParam2));
                    break;

                case EState.PreAttack:
                    mCor.Set(PreAttack((PreMotion)aParam1, (ESelectorAction)aParam2, aParam3));
                    break;

                case EState.Attack:
                    mCor.Set(Attack((ESelectorAction)aParam1, aParam2, aParam3, aParam4, aParam5, aParam6, aActTargetAry));
                    break;

                case EState.Clear:
                    mCor.Set(Clear(aParam1));
                    break;

                case EState.Dead:
                    mCor.Set(Dead(aParam1 != 0));
                    break;
            }
        }

        /// <summary>
        /// Each base coroutine yields once and finishes; subclasses override these to supply the
        /// actual motion.
        /// </summary>
        protected virtual IEnumerator Init()
        {
            yield return null;
        }

        protected virtual IEnumerator Start()
        {
            yield return null;
        }

        protected virtual IEnumerator TutorialStart()
        {
            yield return null;
        }

        protected virtual IEnumerator WaveIn()
        {
            yield return null;
        }

        protected virtual IEnumerator StandBy()
        {
            yield return null;
        }

        protected virtual IEnumerator WaveOut()
        {
            yield return null;
        }

        protected virtual IEnumerator Select(ESelectorAction aSelect, int aActionID)
        {
            yield return null;
        }

        protected virtual IEnumerator PreAttack(PreMotion aPreMo, ESelectorAction aSelect, int aPreFrame)
        {
            yield return null;
        }

        protected virtual IEnumerator Attack(ESelectorAction aSelect, int aActionID, int aTargetNo, int aEffNo, bool aIsSelExec, bool aIsCrit, List<CBtlCharParam.ActResultTarget> aActTargetAry)
        {
            yield return null;
        }

        protected virtual IEnumerator Clear(int aLastAttacker)
        {
            yield return null;
        }

        protected virtual IEnumerator Dead(bool aNoDir)
        {
            yield return null;
        }

        /// <summary>
        /// The int overloads add 1 to aMax before calling rangeInt, so _rand(0, 2) passes 0 and 3.
        /// The float overloads pass their bounds unchanged.
        /// </summary>
        protected int _rand(int aMax)
        {
            return mRand.rangeInt(0, aMax + 1);
        }

        protected int _rand(int aMin, int aMax)
        {

            return mRand.rangeInt(aMin, aMax + 1);
        }

        protected float _rand(float aMax)
        {
            return mRand.rangeFloat(0f, aMax);
        }

        protected float _rand(float aMin, float aMax)
        {
            return mRand.rangeFloat(aMin, aMax);
        }

        /// <summary>
        /// Plays the action's attacker-side effect at EffectPosX/EffectPosY with EffectOffset.y,
        /// and returns what CBtlEffect.Play returns. An unknown action id or a zero attackEffID
        /// gives an empty string.
        /// </summary>
        protected string DispActorEffect(int aActionID)
        {
            if (PARAM_ACTION.IsAccess(aActionID))
            {
                ParamAction action = PARAM_ACTION[aActionID];

                if (action.attackEffID != 0)
                {
                    // The lambda reads EffectPosX, EffectPosY and EffectOffset when it runs, not
                    // when it is created.
                    Action<Efe_2D_setting, Transform> actor = (Efe_2D_setting aStg, Transform aTrans) =>
                    {
                        aStg.Move(EffectPosX, EffectPosY, 0f, EffectOffset.y);
                    };

                    return CBtlEffect.Play(
                        action.attackEffID,
                        EffectPosX,
                        EffectPosY,
                        0f,
                        EffectOffset.y,
                        1f,
                        false,
                        actor);
                }
            }

            return string.Empty;
        }

        protected void PlayActionVoice(int aActionID)
        {
            if (PARAM_ACTION.IsAccess(aActionID))
            {
                ParamAction action = PARAM_ACTION[aActionID];

                // Both draws happen before any branch is chosen, so every valid action id makes
                // the same two calls on mRand whatever voice is picked.
                int coefA = _rand(0, 1);
                int coefN = _rand(0, 2);

                // Category is tested first, then heal or buff type, then attribute. So a
                // NormalAttack with the Fire attribute still gets a normal voice, and an action
                // matching no branch plays no voice.
                if (action.cat == ActionCategory.NormalAttack)
                {
                    VoiceReq(CBattleSetting.VOICE_NORMAL[coefN]);
                }
                else if (action.cat == ActionCategory.EsMagick || action.cat == ActionCategory.PesMagick)
                {
                    VoiceReq(CBattleSetting.EMGBattleVoice.SUPER);
                }
                else if (action.cat == ActionCategory.NativeMagick)
                {
                    // Voice ids come in pairs picked by coefA: Fire 0–1, Wind 2–3, Water 4–5,
                    // Light 6–7, Dark 8–9, Native 10–11. For example, Water with coefA 1 gives
                    // voice 5.
                    VoiceReq((CBattleSetting.EMGBattleVoice)(10 + coefA));
                }
                else if (action.type == ActionType.HpHeal || action.type == ActionType.MpHeal || action.type == ActionType.Buff)
                {
                    VoiceReq(CBattleSetting.EMGBattleVoice.HEAL);
                }
                else if (action.attr == MagickAttr.Fire)
                {
                    // Fire gives voice 0 or 1 depending on coefA; each later attribute adds 2 to
                    // the base.
                    VoiceReq((CBattleSetting.EMGBattleVoice)(0 + coefA));
                }
                else if (action.attr == MagickAttr.Wind)
                {
                    VoiceReq((CBattleSetting.EMGBattleVoice)(2 + coefA));
                }
                else if (action.attr == MagickAttr.Water)
                {
                    VoiceReq((CBattleSetting.EMGBattleVoice)(4 + coefA));
                }
                else if (action.attr == MagickAttr.Light)
                {
                    VoiceReq((CBattleSetting.EMGBattleVoice)(6 + coefA));
                }
                else if (action.attr == MagickAttr.Dark)
                {
                    VoiceReq((CBattleSetting.EMGBattleVoice)(8 + coefA));
                }
                else if (action.attr == MagickAttr.Nothing)
                {
                    // The Nothing attribute reuses the normal-attack voice table, indexed 0–2 by
                    // coefN.
                    VoiceReq(CBattleSetting.VOICE_NORMAL[coefN]);
                }
            }
        }

        /// <summary>
        /// ダメージ演出開始＆ダメージ表示時間をセットする。
        /// </summary>
        /// <param name="aActionID">攻撃アクションのID.</param>
        /// <param name="aIsDispAll">true:ダメージテキストを全員分表示する</param>
        /// <param name="aDestroyTime">ダメージテキスト表示時間＆ダメージリアクション開始までの時間をセットする</param>
        /// <returns>true:ダメージ演出あり</returns>
        public bool DispDamageEffect(int aActionID, bool aIsDispAll, ref float aDestroyTime)
        {
            if (PARAM_ACTION.IsAccess(aActionID))
            {
                ParamAction action = PARAM_ACTION[aActionID];

                if (action.targetEffID != 0)
                {
                    Efe_2D_setting setting = CBtlEffect.GetEfe2DSetting(action.targetEffID);
                    // Set before the setting is checked, so the caller gets the effect's time even
                    // when this method ends up returning false.
                    aDestroyTime = _getDestroyTime(action.targetEffID);

                    if (setting != null)
                    {
                        if (setting.type == Efe_2D_setting.Type.Single)
                        {
                            Action<Efe_2D_setting, Transform> actor = (Efe_2D_setting aStg, Transform aTrans) =>
                            {
                                aStg.Move(EffectPosX, EffectPosY, 0f, EffectOffset.y);
                            };

                            CBtlEffect.Play(action.targetEffID, EffectPosX, EffectPosY, 0f, EffectOffset.y, 1f, false, actor);
                            return true;
                        }
                        else if (aIsDispAll)
                        {
                            if (setting.type == Efe_2D_setting.Type.All
                                || setting.type == Efe_2D_setting.Type.AllRev
                                || setting.type == Efe_2D_setting.Type.None)
                            {
                                CBtlEffect.Play(action.targetEffID, mBasePos.x, mBasePos.y, 0f, 0f);
                                return true;
                            }
                            else if (setting.type == Efe_2D_setting.Type.Party
                                || setting.type == Efe_2D_setting.Type.PartyAbs)
                            {
                                CBtlEffect.Play(action.targetEffID, mBasePos.x, mBasePos.y, 0f, 0f);
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Looks for EFE_destroyThisTimed first, then EFE_ThisDestroy, and returns 0 when the
        /// effect has neither component.
        /// </summary>
        private float _getDestroyTime(int aNo)
        {
            EFE_destroyThisTimed destroyThisTimed = CBtlEffect.GetEfeComponent<EFE_destroyThisTimed>(aNo);
            if (destroyThisTimed != null)
            {
                return destroyThisTimed.destroyTime;
            }
            else
            {
                EFE_ThisDestroy destroyThis = CBtlEffect.GetEfeComponent<EFE_ThisDestroy>(aNo);
                if (destroyThis != null)
                {
                    return destroyThis.time;
                }
            }

            return 0f;
        }

        /// <summary>
        /// A null action or a zero targetEffID skips the call entirely, leaving any existing
        /// EffectController in place.
        /// </summary>
        protected void ssEfeInit(ParamAction aAction, List<CBtlCharParam.ActResultTarget> aActTargetAry)
        {
            if (aAction != null
                && aAction.targetEffID != 0)
            {
                ssEfeInitFromEffID(aAction.targetEffID, aActTargetAry);
            }
        }

        protected void ssEfeInitFromEffID(int aEffID, List<CBtlCharParam.ActResultTarget> aActTargetAry)
        {
            var userSetting = CBtlEffect.GetEfeUserDataSetting(aEffID);

            // The old controller is cleared before the lookup, so an id without user data leaves
            // EffectController null.
            ssEfeClar();

            if (userSetting != null)
            {
                EffectController = new EffectControl();
                EffectController.efeSetting = userSetting.dataList;
                EffectController.targets = aActTargetAry;
            }
        }

        protected void ssEfeClar()
        {
            if (EffectController != null)
            {
                EffectController.EfeClear();
            }

            // Dropping the reference means the next ssEfeInitFromEffID starts from a fresh
            // controller.
            EffectController = null;
        }

        /// <summary>
        /// The sprite object is fetched at call time, so the blink stays on that object even if
        /// CurObjIndex changes later. ValueTo runs from 0 to BLINK_NUM over BLINK_TIME, and the
        /// update callback alternates colours on each whole unit.
        /// </summary>
        public void DamageBlinkStart(float aDelay = 0f)
        {
            CSpriteStudio ssObj = mSsObj.SafeGet(CurObjIndex);

            mBaseObj.ActionPlay(1,
                () =>
                {
                    mBaseObj.ValueTo(0f, CBattleSetting.BLINK_NUM, CBattleSetting.BLINK_TIME, aDelay, EaseType.linear, (float val) =>
                    {
                        onDamageBlinkUpdate(ssObj, val);
                    },
                    null, () =>
                    {
                        onDamageBlinkFinish(ssObj);
                    });
                });
        }

        /// <summary>
        /// A null sprite or Blender makes this a no-op, which also covers SafeGet returning null.
        /// </summary>
        private void onDamageBlinkUpdate(CSpriteStudio aSSObj, float aValue)
        {
            if (aSSObj == null
                || aSSObj.Blender == null)
            {
                return;
            }

            // Only the fractional part matters: a value of 2.3 gives 0.3, which tints red, while
            // 2.7 clears the tint.
            float work = aValue % 1f;

            if (work < 0.5f)
            {
                Color col = new Color(255, 0, 0);
                aSSObj.Blender.SetOverall(Library_SpriteStudio.KindColorOperation.MUL, ref col);
            }
            else
            {
                Color col = new Color();
                aSSObj.Blender.SetOverall(Library_SpriteStudio.KindColorOperation.NON, ref col);
            }
        }

        /// <summary>
        /// Resets the colour operation at the end so the sprite never stays tinted.
        /// </summary>
        private void onDamageBlinkFinish(CSpriteStudio aSSObj)
        {
            if (aSSObj != null
                && aSSObj.Blender != null)
            {
                Color col = new Color();
                aSSObj.Blender.SetOverall(Library_SpriteStudio.KindColorOperation.NON, ref col);
            }
        }

        public void DamageShakeStart(float aDelay = 0f)
        {
            // The shake moves only along X, by DAMAGE_SHAKE_X.
            mBaseObj.ActionPlay(1,
                () =>
                {
                    mBaseObj.ShakePosition(
                        new Vector3(CBattleSetting.DAMAGE_SHAKE_X, 0f, 0f),
                        CBattleSetting.DAMAGE_SHAKE_TIME,
                        aDelay);
                });
        }

        /// <summary>
        /// Returns a point 150 units out from the target's HitPos on the target's own side and 5
        /// lower in Z. For a player-side target at (400, 200, 10), that is (550, 200, 5).
        /// </summary>
        protected Vector3 getTargetFront(CBtlCharDisp aTargetDisp)
        {
            // 個体差はとりあえずZで吸収

            if (aTargetDisp.IsPlayerSide)
            {
                return new Vector3(aTargetDisp.HitPos.x + 150f, aTargetDisp.HitPos.y, aTargetDisp.HitPos.z - 5f);
            }

            return new Vector3(aTargetDisp.HitPos.x - 150f, aTargetDisp.HitPos.y, aTargetDisp.HitPos.z - 5f);
        }

        /// <summary>
        /// Player side: true when this character's PosX is greater than the target's HitPos.x;
        /// enemy side: true when it is smaller. FaceToTarget uses this result as the horizontal
        /// flip.
        /// </summary>
        protected bool isTargetFront(CBtlCharDisp aTargetDisp)
        {
            if (IsPlayerSide)
            {
                return PosX > aTargetDisp.HitPos.x;
            }

            return PosX < aTargetDisp.HitPos.x;
        }

        protected void FaceToTarget(CBtlCharDisp aTargetDisp)
        {
            if (mSsObj != null)
            {
                bool isReverse = isTargetFront(aTargetDisp);

                mSsObj[CurObjIndex].SetHReverse(isReverse);
            }
        }

        protected void ResetFaceTo()
        {
            if (mSsObj != null)
            {
                mSsObj[CurObjIndex].SetHReverse(false);
            }
        }

        /// <summary>
        /// Plays the pending reflect effect once, then clears ReflecEff so a second call does
        /// nothing.
        /// </summary>
        public void ReflecEffPlay(float aDelay = 0f)
        {
            if (ReflecEff != 0)
            {
                if (aDelay > 0f)
                {
                    // Copied to a local because ReflecEff is zeroed right after; a delayed
                    // callback reading the field would see 0.
                    int effNo = ReflecEff;
                    mBaseObj.None(aDelay, null, () =>
                    {
                        PlayEffect(effNo);
                    });
                }
                else
                {
                    PlayEffect(ReflecEff);
                }

                ReflecEff = 0;
            }
        }
    }
}
