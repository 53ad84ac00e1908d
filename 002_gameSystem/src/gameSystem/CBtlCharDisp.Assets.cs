/*
 * Loads and drives the on-screen model of one battle character. LoadSSAssets builds a fresh base
 * GameObject, creates a CSpriteStudio instance for each non-null model name under it and routes
 * their motion-end and user-data callbacks back into this class. ChangeObj picks the current
 * model, and the animation methods look names up in the table by that model's row and the
 * animation number, then play them on the CSpriteStudio instance or a Unity Animation component.
 * User-data events can request sound effects and create, re-motion, move or delete effect
 * instances held in EffectController slots, while Unload frees models, clips and the base object.
 */
using System;
using System.Collections.Generic;
using Velroren;
using UnityEngine;

public partial class gameSystem
{
  public partial class CBtlCharDisp : CBtlBase
  {
    /*************************************************************************
     * name:LoadSSAssets
     * -arg-
     * no - 0..
     * modelid - the ID using in making model name
     * base_pos - 
     * h_reverse - if this model is rival, it is true
     * isEssential - if this is true, you MUST load all of models Or
     *               you MUST load one of them at least.
     * anime_tbl - ｱﾆﾒｰｼｮﾝ番号に対して再生する Parts と Prop を指定する表。
     */
    public int LoadSSAssets(CBtlCharParam aParam, int aNo, int aModelID,
      Vector3? aBasePos, Vector3? aBaseRot, Vector3? aBaseScale, bool aHReverse, 
      string[] aModelbundle, string[] aModelName, bool[] aIsEssential,
      CBattleSetting.AnimeTblRec[,] aAnimeTbl, string aBaseName)
    {
      // Stays 0 unless at least one model is made; a failed non-essential model is skipped, while
      // a failed essential one returns 0 at once.
      int result = 0;
      Param = aParam;
      No = aNo;
      // Unload compares this index with -1, so a loaded character keeps a non-negative index until
      // Unload sets it back to -1.
      mObjIndex = 0;  /* CObjMake.Makeで割り当てられる */
      // -1 means no model is current until ChangeObj is called; the table lookups then pass 0 to
      // ChkRng as the fallback row.
      mCurObjNum = -1;
      // A null position or rotation defaults to the origin and a null scale to (1,1,1), so the
      // Pos, Rot and Scale fields below always get a value.
      mBasePos = aBasePos == null ? new Vector3(0, 0, 0) : aBasePos.Value;
      mBaseRot = aBaseRot == null ? new Vector3(0, 0, 0) : aBaseRot.Value;
      mBaseScale = aBaseScale == null ? new Vector3(1, 1, 1) : aBaseScale.Value;
      mEffectOffset = new Vector3(0, 0, 0);
      mCursorOffset = new Vector3(0, 0, 0);
      mHeadOffset = new Vector3(0, 0, 0);
      mModelOffset = new Vector3(0, 0, 0);
      // The hit position starts at the base position; the MoveToMe and MoveToTarget effect moves
      // read HitPos.
      mHitPos = mBasePos;
      mSpLastPos = new Vector3(0, 0, 0);
      PosX = mBasePos.x;
      PosY = mBasePos.y;
      PosZ = mBasePos.z;
      RotX = mBaseRot.x;
      RotY = mBaseRot.y;
      RotZ = mBaseRot.z;
      ScaleX = mBaseScale.x;
      ScaleY = mBaseScale.y;
      ScaleZ = mBaseScale.z;
      ModelID = aModelID;
      // Kept so that effect models created later in UserDataCallBack load from the same bundle
      // slot as the model that raised the event.
      BundleName = aModelbundle;

      // Loading again on the same instance destroys the previous base object first, together with
      // the models parented under it.
      if (mBaseObj != null)
      {
        GameObject.Destroy(mBaseObj);
      }
      mBaseObj = new GameObject(aBaseName);

      var ssObjTmp = new List<CSpriteStudio>();
      // Slot 0 is made as the main model and every other slot as a part. Null names are skipped
      // and only successful models are added, so an index into mSsObj can differ from the matching
      // index into aModelName.
      for (int i = 0; i < aModelName.GetCount(); i++)
      {
        if (aModelName[i] != null)
        {
          // A per-iteration copy, so each callback below reports its own slot; a capture of the
          // for variable would give every callback the value left after the loop.
          int objIndex = i;
          bool res;
          // When IsAccess rejects index i, the model is treated as essential.
          bool isEssential = (aIsEssential.IsAccess(i)) ? aIsEssential[i] : true;
          bool isParts = (i == 0) ? false : true;
          var cSs = new CSpriteStudio();
          // With no bundle array, or an empty bundle name for this slot, the model is made from
          // its name alone; otherwise the bundle overload is used.
          if (aModelbundle == null || string.IsNullOrEmpty(aModelbundle[i]))
          {
            res = cSs.Make(aModelName[i], 0, 0, ScaleX, aHReverse, isEssential, isParts, mBaseObj);
          }
          else
          {
            res = cSs.Make(aModelbundle[i], aModelName[i], 0, 0, ScaleX, aHReverse, isEssential, isParts, mBaseObj);
          }
          // Callbacks are wired only for models that were made, and each forwards its slot number
          // to the virtual handlers.
          if (res)
          {
            cSs.NonAnimeCallBack = (aRoot, aMotionNo, aCallbackArg) =>
            {
              NonAnimeCallBack(aCallbackArg, objIndex);
            };
            cSs.UserDataCallBack = (aCallbackArg) =>
            {
              UserDataCallBack(aCallbackArg, objIndex);
            };
            ssObjTmp.Add(cSs);
            result = 1;
          }
          else
          {
            // Returns before mSsObj, the animation table, ModelPath and the state are set, so the
            // new empty base object is left in place.
            if (isEssential)
            {
              GSYS.LogFile("" + aModelName[i] + "生成失敗");
              return 0;
            }
          }
        }
      }

      // When no model was made, mSsObj and mObjLength keep whatever values they held before.
      if (ssObjTmp.GetCount() > 0)
      {
        mSsObj = ssObjTmp.ToArray();
        mObjLength = mSsObj.GetCount();
      }
      SetAnimationTbl(aAnimeTbl);
      // Each entry becomes the directory part of its model name followed by "/". A name with no
      // directory part gives an empty string and gets no slash, so UserDataCallBack can prefix the
      // entry directly to effect model names.
      ModelPath = (string[])aModelName.Clone();
      for (int i = 0; i < ModelPath.GetCount(); i++)
      {
        ModelPath[i] = System.IO.Path.GetDirectoryName(ModelPath[i]);
        if (ModelPath[i] != string.Empty)
        {
          ModelPath[i] += "/";
        }
      }
      SetState(EState.Init, 0, 0, 0, 0, false, false, null);
      return result;
    }

    /*************************************************************************
     * モーション終了通知コールバック
     * -arg-
     * aCallbackArg - 
     **/
    protected virtual void NonAnimeCallBack(object aCallbackArg, int aIndex)
    {
    }

    /*************************************************************************
     * SSのユーザーデータに設定されているSEの再生を要求する
     * -arg-
     * aData - 
     **/
    protected virtual void SECallBack(CSpriteStudio.SSUserData aData)
    {
      // Only the exact marker text triggers playback; aData.number is truncated to an int and used
      // as the SE key for VoiceSeReq.
      if (aData.text == "SE再生")
      {
        VoiceSeReq((int)aData.number);
      }
    }

    /*************************************************************************
     * SSのユーザーデータに設定されているエフェクトの初期化
     * -arg-
     * aData - 
     **/
    protected virtual void SSEfeInitCallBack(CSpriteStudio.SSUserData aData)
    {
      // Runs only while EffectController is still null, so the first matching event sets up the
      // controller from the effect ID in aData.number and the action targets, and later matching
      // events do nothing here.
      if (EffectController == null && aData.text == "Efe_UserData_setting")
      {
        ssEfeInitFromEffID((int)aData.number, Param.ActTargetAry);
      }
    }
     

    /*************************************************************************
     * ユーザーデータ通知コールバック
     * -arg-
     * aData - 
     **/
    protected virtual void UserDataCallBack(CSpriteStudio.SSUserData aData, int aIndex)
    {
      // SE playback and effect initialisation run first, so an initialising event can create
      // EffectController before the settings loop below reads it.
      SECallBack(aData);

      SSEfeInitCallBack(aData);

      if (EffectController != null && EffectController.efeSetting != null)
      {
        // Every setting is tested against this one event, so several settings can fire for one
        // event; a compareType other than the three handled never matches.
        foreach (var data in EffectController.efeSetting)
        {
          bool isIf = false;
          if (data.compareType == Efe_UserData_setting.Data.CompareType.TextOnly)
          {
            isIf = data.userDataText == aData.text;
          }
          else if (data.compareType == Efe_UserData_setting.Data.CompareType.PartsNameOnly)
          {
            isIf = data.partsName == aData.partsName;
          }
          else if (data.compareType == Efe_UserData_setting.Data.CompareType.PartsNameAndText)
          {
            isIf = data.partsName == aData.partsName && data.userDataText == aData.text;
          }

          if (isIf)
          {         /* 実行 */
            // A slot number with no EffectSlot yet gets a new one before use.
            if (EffectController.efe.IsAccess(data.no) == false)
            {
              EffectController.efe[data.no] = new EffectSlot();
            }
            var efe = EffectController.efe[data.no];


            switch (data.execType)
            {
              case Efe_UserData_setting.Data.ExecType.CreateEffect:
                // A CreateEffect whose model name matches the slot's current model is not rebuilt:
                // the else-if below switches its motion when the motion name differs, and nothing
                // happens when both match.
                if (efe.modelName != data.modelName)
                {
                  efe.SSListClear();
                  // TargetNum creates one instance per target; with no targets, nothing is created
                  // and the model name is not recorded.
                  int num = 1;
                  if (data.createNum == Efe_UserData_setting.Data.CreateNum.TargetNum)
                  {
                    num = EffectController.targets.GetCount();
                  }
                  // j selects both the instance being made and, for TargetCenter and MoveToTarget,
                  // the target at the same index.
                  for (int j = 0; j < num; j++)
                  {
                    // listCnt is the instance count before this one is added, so the new instance
                    // pairs with base object listCnt, and base objects left from an earlier
                    // creation are reused in order.
                    int listCnt = efe.ssList.GetCount();
                    GameObject baseObj = null;
                    var createPos = data.createPos;

                    if (!efe.baseObjList.IsAccess(listCnt))
                    {
                      baseObj = new GameObject("SSEfe_No" + data.no + "_" + listCnt);
                      // CurrentPos becomes PartsPos only for a newly made base object. A reused one
                      // keeps its current position, because no case below handles CurrentPos.
                      if (createPos == Efe_UserData_setting.Data.CreatePos.CurrentPos)
                      {
                        createPos = Efe_UserData_setting.Data.CreatePos.PartsPos;
                      }
                      efe.baseObjList.Add(baseObj);
                    }
                    else
                    {
                      baseObj = efe.baseObjList[listCnt];
                    }

                    // TargetCenter is resolved per target into EnemyCenter or GirlCenter by the
                    // target's side; with no target at j it stays TargetCenter, no case below
                    // handles it, and the base object keeps its position.
                    if (createPos == Efe_UserData_setting.Data.CreatePos.TargetCenter)
                    {
                      var target = EffectController.targets.Safe(j, t => t.param.Disp, null);
                      if (target != null)
                      {
                        createPos = target.IsEnemySide ? Efe_UserData_setting.Data.CreatePos.EnemyCenter : Efe_UserData_setting.Data.CreatePos.GirlCenter;
                      }
                    }

                    // Starting from the current local position means any unhandled placement
                    // leaves the position as it is.
                    var baseVec = baseObj.transform.localPosition;
                    switch (createPos)
                    {
                      case Efe_UserData_setting.Data.CreatePos.PartsPos:
                        {
                          // The named part is searched inside the object that raised the event;
                          // when it is found, x and y come from its view-local position and z is
                          // PosZ - 10, otherwise the current position is kept.
                          var targetParts = aData.obj.FindDeep(data.partsName);
                          if (targetParts != null)
                          {
                            baseVec = CSpriteStudio.GetPositionInViewLocal(targetParts);
                            baseVec.z = PosZ - 5 - 5;
                          }
                          break;
                        }
                      case Efe_UserData_setting.Data.CreatePos.EnemyCenter:
                        // Fixed point used for EnemyCenter, the same one MoveToEnemyCenter uses
                        // below.
                        baseVec.x = 800;
                        baseVec.y = -304;
                        baseVec.z = 100;
                        break;
                      case Efe_UserData_setting.Data.CreatePos.GirlCenter:
                        baseVec.x = 264;
                        baseVec.y = -304;
                        baseVec.z = 100;
                        break;
                      case Efe_UserData_setting.Data.CreatePos.Center:
                        baseVec.x = 520;
                        baseVec.y = -304;
                        baseVec.z = 100;
                        break;
                    }
                    // offsetY is subtracted, so GirlCenter (264, -304) with offsets (10, 20) gives
                    // (274, -324).
                    baseVec.x += data.offsetX;
                    baseVec.y -= data.offsetY;
                    var cSs = new CSpriteStudio();
                    // Effect models carry a "_Control" suffix. Without a bundle for slot aIndex,
                    // the model's directory is prefixed, so "hit" with ModelPath "chr/a01/" loads
                    // "chr/a01/hit_Control".
                    var modelName = data.modelName + "_Control";
                    var bundleName = BundleName.SafeGet(aIndex);
                    if(string.IsNullOrEmpty(bundleName))
                    {
                      modelName = ModelPath.SafeGet(aIndex) + modelName;
                    }
                    // Made unreversed, essential and not as a part, under this instance's base
                    // object.
                    var res = cSs.Make(bundleName, modelName, 0, 0, ScaleX, false, true, false, baseObj);
                    if (res)
                    {
                      // The position is applied only after a successful make; a failed make adds
                      // nothing to ssList, although its base object stays in baseObjList for
                      // reuse.
                      baseObj.transform.localPosition = baseVec;
                      // Auto delete is wired only for non-looping motions.
                      if (data.isAutoDelete && !data.isMotionLoop)
                      {
                        cSs.NonAnimeCallBack = SSEfeAutoDeleteCallBack;
                      }
                      // Effect instances forward only SE requests, so their user data never
                      // creates or moves further effects.
                      cSs.UserDataCallBack = (aCallbackArg) =>
                      {
                        SECallBack(aCallbackArg);
                      };
                      // 0 plays a looping motion and 1 plays it once; the setting is passed as the
                      // callback argument that SSEfeAutoDeleteCallBack casts back.
                      cSs.NextMotionEntry(true, data.motionName, data.isMotionLoop ? 0 : 1, 1f, data);
                      // Recording the names is what makes a repeated CreateEffect with the same
                      // model take the motion-swap branch instead of rebuilding.
                      efe.modelName = data.modelName;
                      efe.motionName = data.motionName;
                      efe.ssList.Add(cSs);

                      switch (data.moveType)
                      {
                        case Efe_UserData_setting.Data.MoveType.FollowParts:
                          {
                            var targetParts = aData.obj.FindDeep(data.partsName);
                            if (targetParts != null)
                            {
                              // The offsets are copied to locals so the closure below keeps this
                              // setting's values.
                              int offsetX = data.offsetX;
                              int offsetY = data.offsetY;
                              // Ignores its argument and reads the part's position again on every
                              // call, so the effect follows the part while the tween runs.
                              Action<float> setPartsPos = (aVal) =>
                              {
                                var targetVec = new Vector3();
                                targetVec = CSpriteStudio.GetPositionInViewLocal(targetParts);
                                targetVec.z = PosZ - 5 - 5;
                                targetVec.x += offsetX;
                                targetVec.y -= offsetY;
                                baseObj.transform.localPosition = targetVec;
                              };

                              // setPartsPos is given to ValueTo both as the per-value callback and
                              // inside the final callback, with data.moveTime as the duration.
                              baseObj.ActionPlay(1,
                                () => baseObj.ValueTo(0, 1, data.moveTime, 0, (EaseType)KEY_DIR_16, setPartsPos, () => setPartsPos(0)));
                            }
                          }
                          break;
                        case Efe_UserData_setting.Data.MoveType.MoveToTarget:
                        case Efe_UserData_setting.Data.MoveType.MoveToMe:
                        case Efe_UserData_setting.Data.MoveType.MoveToEnemyCenter:
                        case Efe_UserData_setting.Data.MoveType.MoveToGirlCenter:
                        case Efe_UserData_setting.Data.MoveType.MoveToCenter:
                        case Efe_UserData_setting.Data.MoveType.MoveToTargetCenter:
                          {
                            CBtlCharDisp target = null;
                            // Starts at baseVec, so a missing target or an unmatched move type
                            // gives a move from baseVec to itself.
                            var targetVec = new Vector3(baseVec.x, baseVec.y, baseVec.z);
                            var moveType = data.moveType;
                            // TargetCenter is remapped by the target's side, just as the placement
                            // step above does.
                            if (moveType == Efe_UserData_setting.Data.MoveType.MoveToTargetCenter)
                            {
                              target = EffectController.targets.Safe(j, t => t.param.Disp, null);
                              if (target != null)
                              {
                                moveType = target.IsEnemySide ? Efe_UserData_setting.Data.MoveType.MoveToEnemyCenter : Efe_UserData_setting.Data.MoveType.MoveToGirlCenter;
                              }
                            }

                            switch (moveType)
                            {
                              case Efe_UserData_setting.Data.MoveType.MoveToTarget:
                                target = EffectController.targets.Safe(j, t => t.param.Disp, null);
                                if (target != null)
                                {
                                  // Subtracting -70 adds 70: HitPos (300, 200, 50) with
                                  // EffectOffset.y 40 gives (300, -170, 40).
                                  targetVec.Set(target.HitPos.x, -target.HitPos.y - target.EffectOffset.y - -70, target.HitPos.z - 5 - 5);
                                }
                                break;
                              case Efe_UserData_setting.Data.MoveType.MoveToMe:
                                // this is never null, so MoveToMe always moves to this character's
                                // own hit position.
                                target = this;
                                if (target != null)
                                {
                                  targetVec.Set(target.HitPos.x, -target.HitPos.y - target.EffectOffset.y - -70, target.HitPos.z - 5 - 5);
                                }
                                break;
                              case Efe_UserData_setting.Data.MoveType.MoveToEnemyCenter:
                                targetVec.Set(800, -304, 100);
                                break;
                              case Efe_UserData_setting.Data.MoveType.MoveToGirlCenter:
                                targetVec.Set(264, -304, 100);
                                break;
                              case Efe_UserData_setting.Data.MoveType.MoveToCenter:
                                targetVec.Set(520, -304, 100);
                                break;
                            }

                            Action<Vector3> onUpdate = (aVec) =>
                            {
                              baseObj.transform.localPosition = aVec;
                            };

                            // Moves the base object from the placed position to targetVec over
                            // data.moveTime with the setting's ease type, writing each value
                            // straight to localPosition.
                            baseObj.ActionPlay(1,
                              () => baseObj.ValueTo(baseVec, targetVec, data.moveTime, 0, data.easeType, onUpdate));
                          }
                          break;
                      }
                    }
                  }
                }
                else if (efe.motionName != data.motionName)
                {     /* ﾓｰｼｮﾝ差し替え再生 */
                  // The new motion is applied to every instance in the slot, with 0 for a looping
                  // motion and 1 otherwise.
                  foreach (var ss in efe.ssList)
                  {
                    ss.SetMotion(data.motionName, data.isMotionLoop ? 0 : 1, 1f);
                    efe.motionName = data.motionName;
                  }
                }
                break;
              case Efe_UserData_setting.Data.ExecType.DeleteEffect:
                // Clears every instance held in the slot.
                efe.SSListClear();
                break;
              case Efe_UserData_setting.Data.ExecType.SetSpLastPos:
                {
                  // Uses the event's own part name, not the setting's. y is negated and z is left
                  // unchanged, and the stored offset waits until fixSpLastPos consumes it.
                  var targetParts = aData.obj.FindDeep(aData.partsName);
                  if (targetParts != null)
                  {
                    mSpLastPos.x = targetParts.transform.localPosition.x;
                    mSpLastPos.y = -targetParts.transform.localPosition.y;
                  }
                }
                break;
            }
          }
        }
      }
    }

    /*************************************************************************
     * ｴﾌｪｸﾄのﾓｰｼｮﾝ終了時に自動削除する
     * -arg-
     * aCallbackArg - 
     **/
    private void SSEfeAutoDeleteCallBack(Script_SpriteStudio_PartsRoot aRoot, int aMotionNo, object aCallbackArg)
    {
      // Acts only when the callback argument is a setting with isAutoDelete. It clears the whole
      // slot, so with TargetNum every instance goes when any one of them raises this callback.
      var data = aCallbackArg as Efe_UserData_setting.Data;
      if (data != null && data.isAutoDelete)
      {
        var efe = EffectController.efe.SafeGet(data.no, null);
        if (efe != null)
        {
          efe.SSListClear();
        }
      }
    }

    /*************************************************************************
     * 絶対値位置移動時、ｴﾌｪｸﾄの移動位置を補正する
     * -arg-
     * aVec - 
     */
    protected void fixSpLastPos(ref Vector3 aVec)
    {
      // Adds the stored offset to the caller's vector through ref: (100, 50, 0) plus (20, -30, 0)
      // becomes (120, 20, 0).
      aVec += mSpLastPos;
      PosX = aVec.x;
      PosY = aVec.y;
      PosZ = aVec.z;
      // ModelOffset is added to x and y only for the display call; PosX and PosY keep the values
      // without it.
      MoveAndScale2D(PosX + ModelOffset.x, PosY + ModelOffset.y, PosZ, RotX, RotY, RotZ, ScaleX, ScaleY, ScaleZ);
      // Reset so that one recorded offset is applied only once.
      mSpLastPos.Set(0f, 0f, 0f);
    }

    /*************************************************************************
     * キャラの音声のロード
     * 音声識別子は、ＳＳ上で別途設定しておく必要がある
     * -arg-
     * aCrateVoiceNameFunc - 
     */
    public void LoadVoice(Func<int, string> aCrateVoiceNameFunc)
    {
      // A null function leaves mClip as it was.
      if (aCrateVoiceNameFunc != null)
      {
        // One slot per voice index. A failed load stays null and is logged, and VoiceReq skips
        // null entries.
        mClip = new AudioClip[KEY_DIR_18];
        for (int i = 0; i < mClip.Length; i++)
        {
          var voiceName = aCrateVoiceNameFunc(i);
          mClip[i] = Velroren.SndDrv.voi_load_name(voiceName);
          if (mClip[i] == null)
          {
            MdDebug.Log("ERROR:LoadSS " + voiceName + " 読み込み失敗");
          }
        }
      }
    }

    /***********************************************************************/
    /*  Function    : LoadVoiceAssets                                      */
    /*  Description : ボイスロード                                         */
    /*  Parameters  : int chr_no キャラクター番号                          */
    /***********************************************************************/
    public void LoadVoiceAssets(int chr_no)
    {
      // The bundle number is the character number plus 5000.
      var bundleName = MotherCardLoader.getBundleName(chr_no + 5000);
      mClip = new AudioClip[KEY_DIR_18];

      for (int i = 0; i < mClip.Length; i++)
      {
        // Names are two-digit and one-based, with a prefixed fallback: index 0 tries "01" and then
        // "voice_01".
        string clipName = string.Format("{0:00}", i + 1);
        mClip[i] = Velroren.SndDrv.voi_load_name(bundleName, clipName);
        if (mClip[i] == null)
        {
          clipName = string.Format("voice_{0:00}", i + 1);
          mClip[i] = Velroren.SndDrv.voi_load_name(bundleName, clipName);
          if (mClip[i] == null)
          {
            MdDebug.Log("ERROR:LoadSS " + MotherCardLoader.get_file_name(bundleName) + " / " + clipName +" 読み込み失敗");
          }
        }
      }
    }

    /***********************************************************************/
    /*  Function    : LoadVoiceSeAssets                                    */
    /*  Description : SE系の音声ロード                                     */
    /*  Parameters  : int aBundleNo  バンドルの番号                        */
    /***********************************************************************/
    public void LoadVoiceSeAssets(int aBundleNo)
    {
      var bundleName = MotherCardLoader.getBundleName(aBundleNo);

      // The dictionary is reused and emptied, so only SEs from this bundle remain.
      if (mSeClip == null)
      {
        mSeClip = new Dictionary<int, AudioClip>();
      }
      mSeClip.Clear();
      // Loads vse_1, vse_2 and so on until the first missing name, and keys match the number, so
      // VoiceSeReq(3) plays vse_3. If vse_3 is missing, vse_4 is never tried.
      int i = 1;
      while (true)
      {
        var seName = "vse_" + i;
        var se = Velroren.SndDrv.voi_load_name(bundleName, seName);
        if (se != null)
        {
          mSeClip[i] = se;
        }
        else
        {
          break;
        }
        i++;
      }
    }

    /// <summary>
    /// Same numbering and stop rule as the overload above, but reads from an AssetBundle that is
    /// already loaded.
    /// </summary>
    public void LoadVoiceSeAssets(AssetBundle aBundle)
    {
      if (mSeClip == null)
      {
        mSeClip = new Dictionary<int, AudioClip>();
      }
      mSeClip.Clear();
      int i = 1;
      while (true)
      {
        var seName = "vse_" + i;
        var se = Velroren.SndDrv.voi_trans_name_bundle(aBundle, seName);
        if (se != null)
        {
          mSeClip[i] = se;
        }
        else
        {
          break;
        }
        i++;
      }
    }

    /***********************************************************************/
    /*  Function    : ChangeObj                                            */
    /*  Description : ｶﾚﾝﾄﾓﾃﾞﾙ差し替え                                       */
    /*  Parameters  : aIndex - 差し替え先のｵﾌﾞｼﾞｪｸﾄ ｲﾝﾃﾞｯｸｽ                */
    /***********************************************************************/
    public void ChangeObj(int aIndex)
    {
      // An index outside 0 to mObjLength - 1 is ignored, so with no models loaded nothing changes.
      if (0 <= aIndex && aIndex < mObjLength)
      {
        // The previous model is hidden only when the index changes; choosing the same index again
        // just shows it again.
        if (mCurObjNum != aIndex && mObj != null)
        {
          SetActive(false);
        }
        mCurObjNum = aIndex;
        // With no CSpriteStudio instances, the object comes from GSYS.cobj_data_obj at the same
        // index.
        mObj = (mSsObj != null) ? mSsObj[CurObjIndex].Instance : GSYS.cobj_data_obj[CurObjIndex];
        if (mObj != null)
        {
          ResetFaceTo();
          SetActive(true);
        }
      }
    }

    /***********************************************************************/
    /*  Description : ｸﾚﾝﾄﾓﾃﾞﾙ表示/非表示                                     */
    /***********************************************************************/
    public void SetActive(bool aIsActive)
    {
      // When showing, the object is activated before culling is switched to always animate; when
      // hiding, culling is switched back before the object is deactivated.
      if (mObj != null)
      {
        if (aIsActive == true)
        {
          mObj.SetActive(aIsActive);
          SetAnimationCulling(aIsActive);
        }
        else
        {
          SetAnimationCulling(aIsActive);
          mObj.SetActive(aIsActive);

        }
      }
    }

    /***********************************************************************/
    /*  Function    :       Unload                                          */
    /*  Description :       このｵﾌﾞｼﾞｪｸﾄを解放する                          */
    /*  Parameters  :                                                       */
    /***********************************************************************/
    public void Unload()
    {
      // Effects are cleared on every call, but the remaining steps run only while mObjIndex is not
      // -1, so a second Unload only clears effects.
      ssEfeClar();
      if (mObjIndex != -1)
      {
        for (int i = 0; i < mObjLength; i++)
        {
          // Indexes that IsAccess accepts in mSsObj are freed there; the others are passed to
          // g.deleteGameObjectRec at mObjIndex + i.
          if (mSsObj.IsAccess(i))
          {
            if (mSsObj[i] != null)
            {
              mSsObj[i].Free();
            }
          }
          else
          {
            g.deleteGameObjectRec(mObjIndex + i);
          }
        }

        if (mClip != null)
        {
          for (int i = 0; i < mClip.Length; i++)
          {
            Resources.UnloadAsset(mClip[i]);
            mClip[i] = null;
          }
        }

        if (mSeClip != null)
        {
          foreach(var se in mSeClip.Values)
          {
            Resources.UnloadAsset(se);
          }
        }
        if (mBaseObj != null)
        {
          GameObject.Destroy(mBaseObj);
        }

        // Setting mObjIndex to -1 marks this character as unloaded for the check above.
        No = -1;
        mObjIndex = -1;
        mObj = null;
        mSsObj = null;
        mClip = null;
        mSeClip = null;
        mBaseObj = null;
      }
    }

    /***********************************************************************/
    /*  Function    : SetAnimationTbl                                      */
    /*  Description : ｱﾆﾒｰｼｮﾝ設定 次元･画面ﾓｰﾄﾞ変更時、再度Make直後に通知する  */
    /*  Parameters  :                                                      */
    /*  Returns     : void                                                 */
    /***********************************************************************/
    public void SetAnimationTbl(CBattleSetting.AnimeTblRec[,] aAnimeTbl)
    {
      // Rows are chosen by the current model number and columns by the animation number.
      mAnimationTbl = aAnimeTbl;
    }

    /***********************************************************************/
    /*  Description : ｱﾆﾒｰｼｮﾝ設定 ｱﾆﾒｰｼｮﾝ要求                                 */
    /*  Parameters  :                                                      */
    /*      anime_no - ｱﾆﾒｰﾀｲﾌﾟ CChrParam.ANIME_MOVE_DEF 参照              */
    /*      aTimesPlay - <0 ﾃｰﾌﾞﾙのﾗｯﾌﾟﾓｰﾄﾞから再生回数を決める            */
    /*  Returns     : ｱﾆﾒｰｼｮﾝ時間                                          */
    /***********************************************************************/
    public float AnimationReq(int aAnimeNo, int aTimesPlay = -1,
        EAnimeMode aMode = EAnimeMode.FADE, float aFadeTime = 0.3f,
        float aSpeed = 1.0f, bool aIsBackCur = false)
    {
      // A negative animation number returns 0 without touching the model.
      if (aAnimeNo < 0)
        return 0;

      if (mAnimationTbl != null)
      {
        // Any exception from the lookup or the playback, such as an animation number past the
        // table width, is swallowed and 0 is returned.
        try
        {
          // The row comes from the current model number, with 0 passed to ChkRng as the fallback.
          int tbl_no = mAnimationTbl.ChkRng(mCurObjNum, 0);
          var anime = mAnimationTbl[tbl_no, aAnimeNo];
          string anime_name = anime.name;
          float ans = 0;
          bool isOnce = (anime.mode == WrapMode.Once);
          if (mSsObj != null)
          {
            // A negative play count becomes 0 for a looping table entry and 1 for any other wrap
            // mode.
            if (aTimesPlay < 0)
            {
              aTimesPlay = (anime.mode == WrapMode.Loop) ? 0 : 1;
            }
            // Pending next motions are cleared first so that an earlier AddNextAnimationReq entry
            // does not play after this one.
            mSsObj[CurObjIndex].ClrNextMotionEntry();
            ans = mSsObj[CurObjIndex].SetMotion(anime_name, aTimesPlay, aSpeed, isOnce);
            if (aIsBackCur)
            {
              mSsObj[CurObjIndex].SetBeforeMotionToNext(true);
            }
          }
          else
          {
            var animation = mObj.animation[anime_name];
            var queueMode = QueueMode.CompleteOthers;
            var playMode = PlayMode.StopSameLayer;
            animation.speed = aSpeed;
            animation.layer = anime.layer;
            animation.wrapMode = anime.mode;

            // A looping clip from the same row on a lower layer than the current one is played at
            // once and stops all other clips.
            if (mCurAnimeTblNo == tbl_no && animation.wrapMode == WrapMode.Loop && animation.layer < mCurAnimeLayer)
            {
              queueMode = QueueMode.PlayNow;
              playMode = PlayMode.StopAll;
            }
            switch (aMode)
            {
              case EAnimeMode.NOW:
                mObj.animation.Play(anime_name, playMode);
                break;
              case EAnimeMode.PWAIT:
                mObj.animation.PlayQueued(anime_name, queueMode);
                break;
              case EAnimeMode.BLEND:
                mObj.animation.Blend(anime_name, 1, aFadeTime);
                break;
              case EAnimeMode.BACK:
                mObj.animation.Rewind(anime_name);
                break;
              case EAnimeMode.FADE:
                mObj.animation.CrossFade(anime_name, aFadeTime, playMode);
                break;
              case EAnimeMode.PWAITFADE:
                mObj.animation.CrossFadeQueued(anime_name, aFadeTime, queueMode);
                break;
            }
            // The legacy path returns the clip length; the CSpriteStudio path returns whatever
            // SetMotion gave.
            ans = animation.length;
          }

          {
            // Recorded only after a successful play, for the layer comparison in the next call.
            mCurAnimeTblNo = tbl_no;
            mCurAnimeLayer = anime.layer;
          }
          return ans;
        }
        catch (Exception)
        {
        }
      }
      return 0;
    }

    /***********************************************************************/
    /*  Description : ｱﾆﾒｰｼｮﾝ設定 次回ｱﾆﾒｰｼｮﾝ要求 前回のｱﾆﾒｰｼｮﾝ終了後に再生される                      */
    /*  Parameters  :                                                      */
    /*      anime_no - ｱﾆﾒｰﾀｲﾌﾟ CChrParam.ANIME_MOVE_DEF 参照              */
    /***********************************************************************/
    public float AddNextAnimationReq(int aAnimeNo, int aTimesPlay = -1, float aSpeed = 1.0f, bool aIsClr = true)
    {
      float ans = 0;
      if (aAnimeNo < 0)
        return 0;

      if (mAnimationTbl != null)
      {
        try
        {
          int tbl_no = mAnimationTbl.ChkRng(mCurObjNum, 0);
          var anime = mAnimationTbl[tbl_no, aAnimeNo];
          string anime_name = anime.name;
          bool isOnce = (anime.mode == WrapMode.Once);
          if (mSsObj != null)
          {
            if (aTimesPlay < 0)
            {
              aTimesPlay = (anime.mode == WrapMode.Loop) ? 0 : 1;
            }

            // Queues the motion to follow the current one, passing aIsClr on; the legacy path
            // queues nothing and returns 0.
            mSsObj[CurObjIndex].NextMotionEntry(aIsClr, anime_name, aTimesPlay, aSpeed, isOnce);
            ans = mSsObj[CurObjIndex].GetMotionTime(anime_name);
          }
        }
        catch (Exception)
        {
        }
      }
      return ans;
    }
    /***********************************************************************/
    /*  Function    : GetAnimationLength                                   */
    /*  Description : ｱﾆﾒｰｼｮﾝ設定 ｱﾆﾒｰｼｮﾝの長さ参照                             */
    /*  Parameters  :                                                      */
    /*      anime_no - ｱﾆﾒｰﾀｲﾌﾟ CChrParam.ANIME_MOVE_DEF 参照              */
    /***********************************************************************/
    public float GetAnimationLength(int aAnimeNo, int aTblNo = -1)
    {
      float ans = 0;
      if (aAnimeNo < 0)
        return ans;

      // aTblNo is used when ChkRng accepts it; otherwise the current model's row, with 0 as the
      // fallback. This method has no try block, so lookup exceptions reach the caller.
      int tbl_no = mAnimationTbl.ChkRng(aTblNo, mAnimationTbl.ChkRng(mCurObjNum, 0));
      var anime = mAnimationTbl[tbl_no, aAnimeNo];
      string anime_name = anime.name;


      if (mSsObj != null)
      {
        return mSsObj[CurObjIndex].GetMotionTime(anime_name);
      }
      else
      {
        if (mObj != null && mObj.animation != null)
        {
          ans = mObj.animation[anime_name].length;
        }
      }

      return ans;
    }

    /***********************************************************************/
    /*  Function    : HaveAnimation                                        */
    /*  Description : ｱﾆﾒｰｼｮﾝ設定 ｱﾆﾒｰｼｮﾝがあるか                                 */
    /*  Parameters  :                                                      */
    /*      anime_no - ｱﾆﾒｰﾀｲﾌﾟ CChrParam.ANIME_MOVE_DEF 参照              */
    /***********************************************************************/
    public bool HaveAnimation(int aAnimeNo, int aTblNo = -1)
    {
      if (aAnimeNo < 0)
        return false;

      int tbl_no = mAnimationTbl.ChkRng(aTblNo, mAnimationTbl.ChkRng(mCurObjNum, 0));
      var anime = mAnimationTbl[tbl_no, aAnimeNo];
      string anime_name = anime.name;

      if (mSsObj != null)
      {
        return mSsObj[CurObjIndex].HaveMotion(anime_name);
      }
      else
      {
        if (mObj != null && mObj.animation != null)
        {
          try
          {
            // The read only tests for the clip: a missing name throws, the catch swallows it and
            // the method returns false.
            float ans = mObj.animation[anime_name].length;
            return true;
          }
          catch (Exception)
          {
          }
        }
      }
      return false;
    }

    /***********************************************************************/
    /*  Function    : GetSSMotionNo                                        */
    /*  Description : ｱﾆﾒｰｼｮﾝ設定 SSのMotionNoを参照                          */
    /*  Parameters  :                                                      */
    /*      anime_no - ｱﾆﾒｰﾀｲﾌﾟ CChrParam.ANIME_MOVE_DEF 参照              */
    /***********************************************************************/
    public int GetSSMotionNo(int aAnimeNo, int aTblNo = -1)
    {
      if (aAnimeNo < 0)
        return -1;

      int tbl_no = mAnimationTbl.ChkRng(aTblNo, mAnimationTbl.ChkRng(mCurObjNum, 0));
      var anime = mAnimationTbl[tbl_no, aAnimeNo];
      string anime_name = anime.name;

      // Returns -1 when there is no CSpriteStudio instance or the animation number is negative.
      if (mSsObj != null)
      {
        return mSsObj[CurObjIndex].GetMotionNo(anime_name);
      }

      return -1;
    }

    /***********************************************************************/
    /*  Function    : GetCurSSMotionNo                                     */
    /*  Description : ｱﾆﾒｰｼｮﾝ設定 現在のSSのMotionNoを参照                     */
    /*  Parameters  :                                                      */
    /***********************************************************************/
    public int GetCurSSMotionNo()
    {
      if (mSsObj != null)
      {
        return mSsObj[CurObjIndex].MotionNo;
      }
      return -1;
    }

    public void Pause(bool aIsPause)
    {
      // Does nothing when the current index is not accessible in mSsObj.
      if (mSsObj.IsAccess(CurObjIndex))
      {
        mSsObj[CurObjIndex].Pause(aIsPause);
      }
    }

    /***********************************************************************/
    /*  Function    : SetAnimationCulling                                  */
    /*  Description : ｱﾆﾒｰｼｮﾝ設定 Culling方式により処理の仕方を変更する      */
    /*  Parameters  :                                                      */
    /*      aIsAlways - true:常にｱﾆﾒｰｼｮﾝする                               */
    /***********************************************************************/
    public void SetAnimationCulling(bool aIsAlways)
    {
      // Only the Unity Animation path has a culling setting to change.
      if (mSsObj != null)
      {
      }
      else
      {
        if (mObj != null && mObj.animation != null)
        {
          // true keeps animating at all times; false animates only while renderers are visible.
          mObj.animation.cullingType = aIsAlways ? AnimationCullingType.AlwaysAnimate : AnimationCullingType.BasedOnRenderers;
        }
      }
    }

    /***********************************************************************/
    /*  Function    : VoiceReq                                             */
    /*  Description : 指定したﾎﾞｲｽを再生する                                */
    /***********************************************************************/
    public void VoiceReq(CBattleSetting.EMGBattleVoice aVoice)
    {
      if (mClip != null)
      {
        // The voice enum value is the clip index; an index outside the array or a null clip is
        // ignored.
        if (mClip.IsAccess((int)aVoice) && mClip[(int)aVoice] != null)
        {
          Velroren.SndDrv.voice_req_clip(mClip[(int)aVoice]);
        }
      }
    }

    /***********************************************************************/
    /*  Function    : VoiceSeReq                                           */
    /*  Description : 指定したSEを再生する                                 */
    /***********************************************************************/
    public void VoiceSeReq(int aSeNo)
    {
      // The SE number is the key that LoadVoiceSeAssets stored; a missing key or null clip is
      // ignored.
      if (mSeClip.IsAccess(aSeNo) && mSeClip[aSeNo] != null)
      {
        Velroren.SndDrv.se_req_clip(mSeClip[aSeNo]);
      }
    }

    /***********************************************************************/
    /* ﾄﾞﾝ参照用                                                           */
    /***********************************************************************/
    public void SetDonMov(bool aIsSet, int aSerialNo)
    {
      if (aIsSet)
      {
        // One bit per serial number after masking with KEY_DIR_19, so serial numbers that agree
        // after masking share a bit.
        mDonMoveFlg |= 1u << (aSerialNo & KEY_DIR_19);
      }
      else
      {
        mDonMoveFlg &= ~(1u << (aSerialNo & KEY_DIR_19));
      }
    }

    public void ResetDonMov()
    {
      // Clears every bit at once.
      mDonMoveFlg = 0;
    }

    #region エフェクト再生

    /***********************************************************************/
    /*  Function    : PlayEffect                                           */
    /*  Description : ｴﾌｪｸﾄを再生する                                       */
    /***********************************************************************/
    public string PlayEffect(int aEffID)
    {
      // Passed to CBtlEffect.Play; it moves the setting to the same position and offset used for
      // the play call.
      Action<Efe_2D_setting, Transform> onPlay = (aStg, aTrans) =>
      {
        aStg.Move(EffectPosX, EffectPosY, 0, EffectOffset.y);
      };
      return CBtlEffect.Play(aEffID, EffectPosX, EffectPosY, 0, EffectOffset.y, 1, false, onPlay);
    }

    #endregion
  }
}
