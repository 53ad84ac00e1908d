/*
 * Reads a battle character's buff and debuff effects from two sources: the actions it has equipped
 * (normal, native, free, ability and leader-skill slots, walked by allActForeach) and the effect
 * sets in its condition list. Most queries read each effect's numbered arguments the same way:
 * argument 0 is an attribute filter, where a value outside MagickAttr matches every attribute, and
 * argument 1 is usually a percentage that is divided by 100 and summed. Some lookups stop at the
 * first matching entry, with equipped slots checked before conditions, so the order of entries can
 * change the result. Other methods turn action effects into damage values, attribute-chain
 * multipliers, taunt targets and checks on how long an effect lasts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.IO.Compression;
using Elements;

public partial class gameSystem
{
  public partial class CBtlCharParam : CBtlBase
  {
    //--------------------------------------------------------------------------
    //バフ/デバフの状態リストにて指定されたラムダ式で決定された条件にマッチする時にtrue
    bool allActForeach(Func<int, int, bool> aFunc)
    {
      // Slots are visited in a fixed order: normal, native, then the free, ability and
      // leader-skill lists. The walk stops at the first callback that returns true, so first-match
      // lookups depend on this order.
      if (aFunc(ActIDNormal, ActLvNormal)) return true;
      if (aFunc(ActIDNative, ActLvNative)) return true;
      // Each ID list and its level list are read by the same index, so the two lists are expected
      // to stay aligned.
      for (int i = 0; i < ActIDFree.GetCount(); i++) if (aFunc(ActIDFree.SafeGet(i, 0), ActLvFree.SafeGet(i, 0))) return true;
      for (int i = 0; i < ActIDAbility.GetCount(); i++) if (aFunc(ActIDAbility.SafeGet(i, 0), ActLvAbility.SafeGet(i, 0))) return true;
      for (int i = 0; i < ActIDLeaderSkill.GetCount(); i++)
        if (aFunc(ActIDLeaderSkill.SafeGet(i, 0), ActLvLeaderSkill.SafeGet(i, 0))) return true;
      return false;
    }

    /// <summary>
    /// 装備中のバフ効果の値を取得する
    /// </summary>
    /// <param name="aType">バフ/デバフの種類</param>
    /// <param name="aArgNo">指定省略時はargNo[0]固定(0～3で指定)</param>
    /// <returns>バフの値</returns>
    public float GetEffectValue(EffectAbilityType aType, int aArgNo = 0)
    {
      // The result sums three sources: transformation bonuses, equipped actions and active
      // conditions.
      float retVal = 0; //戻り値

      //変身中のボーナス（変身時発動系はOnEquipで処理）
      if (IsTransing && Girl != null && aArgNo == 0)
      {
        switch (aType)
        {
          // Each signed transformation stat is split by sign. For example, superTransHp = -20 adds
          // -20 to HpMaxMinus and 0 to HpMaxPlus, so a Plus type never picks up a negative value.
          case EffectAbilityType.HpMaxMinus: retVal += Girl.superTransHp < 0 ? Girl.superTransHp : 0; break;
          case EffectAbilityType.HpMaxPlus: retVal += Girl.superTransHp > 0 ? Girl.superTransHp : 0; break;
          case EffectAbilityType.MaMinus: retVal += Girl.superTransMa < 0 ? Girl.superTransMa : 0; break;
          case EffectAbilityType.MaPlus: retVal += Girl.superTransMa > 0 ? Girl.superTransMa : 0; break;
          case EffectAbilityType.MdMinus: retVal += Girl.superTransMd < 0 ? Girl.superTransMd : 0; break;
          case EffectAbilityType.MdPlus: retVal += Girl.superTransMd > 0 ? Girl.superTransMd : 0; break;
        }
      }

      // Adds the equipped value of each visited action and level for this type and argument.
      allActForeach((id, lv) => { retVal += GetEquipValue(id, lv, aType, aArgNo); }); //装備中の加算
      // Condition entries count only when they carry the requested type, and the requested
      // argument is read from each of them.
      retVal += GetValueInConditionList(ConditionList, aArgNo, (effSet) => { return effSet.HaveTargetType(aType); }); //効果中の加算

      return retVal;
    }
    public void GetAllEffectValue(EffectAbilityType aType, List<int> aList)
    {
      if (aList != null)
      {
        // Collects arguments 0 through 4. Within each argument, equipped values come before
        // condition values, so the list is grouped by argument number.
        for (int argNo = 0; argNo < 5; argNo++)
        {
          float val;

          allActForeach((id, lv) =>
          {
            val = GetEquipValue(id, lv, aType, argNo);
            // Zero values are skipped, and the others are truncated to int. A null list leaves the
            // method with nothing to do.
            if (val != 0) aList.Add((int)val);
          });

          foreach(EffectSet es in ConditionList)
          {
            if (es.HaveTargetType(aType))
            {
              val = es.sp.GetValue(argNo);
              if (val != 0) aList.Add((int)val);
            }
          }
        }
      }
    }
    /// <summary>
    /// ブーストの値を取得する
    /// （属性ブーストはこちらで、属性以外その他ブーストは外部で一つ一つ処理）
    /// </summary>
    /// <param name="aType">ブーストの種類（MagicPlus, MagicMinus等）</param>
    /// <param name="aAttr">魔法攻撃の属性</param>
    public float GetMagicPowerEffect(EffectAbilityType aType, MagickAttr aAttr)
    {
      float retVal = 0; //戻り値

      allActForeach((id, lv) =>
      {
        // Argument 0 is the attribute filter and argument 1 is a percentage. For example, arg1 =
        // 15 adds 0.15 to the result.
        int arg0 = (int)GetEquipValue(id, lv, aType);
        float arg1 = (float)GetEquipValue(id, lv, aType, 1);
        // An arg0 that is not a defined MagickAttr counts as "any attribute", so it boosts every
        // attack.
        if (!Enum.IsDefined(typeof(MagickAttr), arg0) || aAttr == (MagickAttr)arg0)
          retVal += arg1 / 100;
      });
      foreach(EffectSet es in ConditionList)
      {
        if (es.HaveTargetType(aType))
        {
          int arg0 = (int)es.sp.GetValue(0);
          float arg1 = es.sp.GetValue(1);
          if (!Enum.IsDefined(typeof(MagickAttr), arg0) || aAttr == (MagickAttr)arg0)
            retVal += arg1 / 100;
        }
      }

      return retVal;
    }
    public float GetAttrResistValue(EffectAbilityType aType, MagickAttr aAttr)
    {
      float retVal = 0; //戻り値

      // The attribute filter and the percent-to-rate conversion are shared by the equipped pass
      // and the condition pass, so both add to the same retVal.
      Action<int, float>
      checkFunc = (arg0, arg1) =>
      {
        if (!Enum.IsDefined(typeof(MagickAttr), arg0) || aAttr == (MagickAttr)arg0)
          retVal += arg1 / 100;
      };

      allActForeach((id, lv) =>
      {
        // Only slots whose action has this ability type are read.
        if (HaveAbility(id, aType))
        {
          int      arg0 = (int)GetEquipValue(id, lv, aType);
          float    arg1 = (float)GetEquipValue(id, lv, aType, 1);
          checkFunc(arg0, arg1);
        }
      });
      foreach(EffectSet es in ConditionList)
      {
        if (es.HaveTargetType(aType))
        {
          int   arg0 = (int)es.sp.GetValue(0);
          float arg1 = es.sp.GetValue(1);
          checkFunc(arg0, arg1);
        }
      }

      return retVal;
    }

    /// <summary>
    /// ダメージ倍率上昇/減少
    /// </summary>
    public float GetDmgRateEffectValue(EffectAbilityType aType, MagickAttr aAttr)
    {
      // Uses the same pattern as the resist lookup: rates from matching attributes are summed,
      // each as arg1 / 100.
      float retVal = 0; //戻り値

      allActForeach((id, lv) =>
      {
        if (HaveAbility(id, aType))
        {
          int   arg0 = (int)GetEquipValue(id, lv, aType);
          float arg1 = (float)GetEquipValue(id, lv, aType, 1);
          if (!Enum.IsDefined(typeof(MagickAttr), arg0) || aAttr == (MagickAttr)arg0)
            retVal += arg1 / 100;
        }
      });
      foreach(EffectSet es in ConditionList)
      {
        if (es.HaveTargetType(aType))
        {
          int   arg0 = (int)es.sp.GetValue(0);
          float arg1 = es.sp.GetValue(1);
          if (!Enum.IsDefined(typeof(MagickAttr), arg0) || aAttr == (MagickAttr)arg0)
            retVal += arg1 / 100;
        }
      }

      return retVal;
    }

    //反射処理で攻撃無効かのチェックと、連鎖/召喚IDを返す処理
    public float GetReflecValue(MagickAttr aAttr, out int aActID, out int aTargetEffID, out int aAttackerEffID)
    {
      // Reflection rates from every match are summed, but the IDs returned through the out
      // parameters come from the last match.
      float retVal = 0; //戻り値
      int actID = 0;
      int targetEffID = 0;
      int attackerEffID = 0;

      allActForeach((id, lv) =>
      {
        if (HaveAbility(id, EffectAbilityType.Reflec))
        {
          int arg0 = (int)GetEquipValue(id, lv, EffectAbilityType.Reflec);
          float arg1 = (float)GetEquipValue(id, lv, EffectAbilityType.Reflec, 1);
          int arg2 = (int)GetEquipValue(id, lv, EffectAbilityType.Reflec, 2);
          int arg3 = (int)GetEquipValue(id, lv, EffectAbilityType.Reflec, 3);
          // Arguments 2 and 3 are effect IDs for the target side and the attacker side. Each new
          // match overwrites the earlier ones.
          if (!Enum.IsDefined(typeof(MagickAttr), arg0) || aAttr == (MagickAttr)arg0)
          {
            retVal += arg1 / 100;
            actID = id;
            targetEffID = arg2;
            attackerEffID = arg3;
          }
        }
      });
      // Conditions are scanned after equipped slots, so a matching condition overrides the IDs
      // taken from equipment. When nothing matches, all outputs stay 0.
      foreach(EffectSet es in ConditionList)
      {
        if (es.HaveTargetType(EffectAbilityType.Reflec))
        {
          int arg0 = (int)es.sp.GetValue(0);
          float arg1 = es.sp.GetValue(1);
          int arg2 = (int)es.sp.GetValue(2);
          int arg3 = (int)es.sp.GetValue(3);
          if (!Enum.IsDefined(typeof(MagickAttr), arg0) || aAttr == (MagickAttr)arg0)
          {
            retVal += arg1 / 100;
            // For a condition, the action ID comes from the effect set rather than from a slot.
            actID = es.actionId;
            targetEffID = arg2;
            attackerEffID = arg3;
          }
        }
      }

      aActID = actID;
      aTargetEffID = targetEffID;
      aAttackerEffID = attackerEffID;

      return retVal;
    }

    //即時発動バフ（ダメージを与えた際に発動、チェックのみ）
    bool checkAtOnce(CBtlCharParam aActor, ParamAction aAction, EffectAbilityType aType, bool aIsResistCheck, CBtlCharParam aTarget, CheckAtOnceResult aResult)
    {
      // Only types classed as at-once effects are considered. Any other type returns false.
      if (ParamFunc.IsAtOnceEffectAbility(aType))
      {
        // An ability on the action always triggers. A special effect triggers only if the actor's
        // lottery on sp.rate succeeds, and because of the || that lottery is drawn only when there
        // is no ability.
        AbilityEffect  ability = aAction.FindAbility(aType);
        SpecialEffect  sp = aAction.FindSp(aType);
        if (ability != null
        || (sp != null && aActor.lottery(sp.rate)))
        {
          //被対象（sp.targetが"自分"なら自分、それ以外は被ダメージ対象）
          CBtlCharParam target = (sp != null && sp.target == EffectTarget.Me) ? this : aTarget;
          // When a resist check is requested, the chosen target can veto the effect through
          // canAddCondition, and false is returned even though the effect triggered.
          if (aIsResistCheck && !target.canAddCondition(aActor, aType)) return false;
          // aResult is optional. When it is given, the argument from sp is preferred over the
          // ability's argument.
          if (aResult != null)
          {
            aResult.target = target;
            aResult.arg = sp != null ? sp.arg : ability.arg;
          }
          return true;
        }
      }
      return false;
    }

    //[BuffFlg.EffectCounter]指定の条件に合致する時、該当する効果値（カウンター）を取得する
    List<EffectCounterValue> GetEffectCounterValue(ParamAction aAction)
    {
      // Returns an empty list when the EffectCounter flag is not set in Condition, or when nothing
      // matches.
      List<EffectCounterValue> list = new List<EffectCounterValue>();
      if ((Condition & BuffFlg.EffectCounter) != 0)
      {
        Action<int, int, int, int, int>
        checkFunc = (arg0, arg1, arg2, arg3, actId) => {
          // Argument 0 filters by the incoming action's attribute. Argument 1 filters by action
          // kind, as described below.
          if (!Enum.IsDefined(typeof(MagickAttr), arg0) || aAction.attr == (MagickAttr)arg0)
          {
            bool checkAct = true;
            // arg1 1 limits the counter to HP or MP attacks, 2 to normal attacks, and any other
            // value allows all actions.
            if (arg1 == 1)
              checkAct = (aAction.type == ActionType.HpAttack || aAction.type == ActionType.MpAttack);
            else if (arg1 == 2)
              checkAct = (aAction.cat == ActionCategory.NormalAttack);
            if (checkAct)
            {
              // actId names the action whose special effects become the counter's effects. An ID
              // not found in PARAM_ACTION adds nothing.
              ParamAction action = PARAM_ACTION.SafeGet(actId, null);
              if (action != null)
              {
                foreach(SpecialEffect sp in action.sp)
                {
                  // Nil entries and EffectCounter entries from that action are excluded from the
                  // counter's effects.
                  if (sp.type != EffectAbilityType.Nil && sp.type != EffectAbilityType.EffectCounter)
                    list.Add(new EffectCounterValue(){sp=sp, actId=action.id, targetEff=arg2, attackerEff=arg3});
                }
              }
            }
          }
        };
        allActForeach((id, lv) =>
        {
          if (HaveAbility(id, EffectAbilityType.EffectCounter))
          {
            int   arg0 = (int)GetEquipValue(id, lv, EffectAbilityType.EffectCounter);
            int   arg1 = (int)GetEquipValue(id, lv, EffectAbilityType.EffectCounter, 1);
            int   arg2 = (int)GetEquipValue(id, lv, EffectAbilityType.EffectCounter, 2);
            int   arg3 = (int)GetEquipValue(id, lv, EffectAbilityType.EffectCounter, 3);
            // For an equipped slot, the slot's own action ID is the counter action.
            checkFunc(arg0, arg1, arg2, arg3, id);
          }
        });
        foreach(EffectSet es in ConditionList)
        {
          if (es.HaveTargetType(EffectAbilityType.EffectCounter))
          {
            int   arg0 = (int)es.sp.GetValue(0);
            int   arg1 = (int)es.sp.GetValue(1);
            int   arg2 = (int)es.sp.GetValue(2);
            int   arg3 = (int)es.sp.GetValue(3);
            // For a condition, the action ID comes from the effect set.
            checkFunc(arg0, arg1, arg2, arg3, es.actionId);
          }
        }
      }
      return list;
    }

    float GetMaMdRate(EffectAbilityType aType)
    {
      // Returns 100 when nothing applies. Otherwise it returns argument 0 of the first entry whose
      // requirement is met, with equipped slots checked before conditions.
      float retVal = 100;
      // Any type other than MaRateIfEffect is checked against the MdRateIfEffect flag.
      BuffFlg buffFlg = aType == EffectAbilityType.MaRateIfEffect ? BuffFlg.MaRateIfEffect : BuffFlg.MdRateIfEffect;
      if ((Condition & buffFlg) != 0)
      {
        Func<int, int, int, int, bool>
        checkFunc = (arg0, arg1, arg2, arg3) => {
          Func<EffectAbilityType, bool> func = null;
          // Argument 1 chooses the requirement. 0 means any other effect type. -1 means any buff.
          // -2 means any debuff. 1 or more means the effect type whose number equals arg1, arg2 or
          // arg3. Other negative values match nothing.
          if (arg1 == 0)          func = (type) => { return type != aType; };
          else if (arg1 == -1)    func = (type) => { return ParamFunc.IsBufferEffectAbility(type);   };
          else if (arg1 == -2)    func = (type) => { return ParamFunc.IsDebufferEffectAbility(type); };
          else if (arg1 >= 1)     func = (type) => { return (int)type == arg1 || (int)type == arg2 || (int)type == arg3; };
          if (func != null)
          {
            foreach(EffectSet es in ConditionList)
            {
              // Nil entries and the two rate effects themselves are never counted as the required
              // effect. For example, arg0 = 150 with arg1 = -2 returns 150 when any debuff is
              // present.
              if (es.GetType() != EffectAbilityType.Nil && es.GetType() != EffectAbilityType.MaRateIfEffect && es.GetType() != EffectAbilityType.MdRateIfEffect && func(es.GetType()))
              {
                retVal = arg0;
                return true;
              }
            }
          }
          return false;
        };

        if (allActForeach((id, lv) =>
        {
          if (HaveAbility(id, aType))
          {
            int  arg0 = (int)GetEquipValue(id, lv, aType);
            int  arg1 = (int)GetEquipValue(id, lv, aType, 1);
            int  arg2 = (int)GetEquipValue(id, lv, aType, 2);
            int  arg3 = (int)GetEquipValue(id, lv, aType, 3);
            // Returning true ends allActForeach early, and the rate set in retVal is then
            // returned.
            if (checkFunc(arg0, arg1, arg2, arg3)) return true;
          }
          return false;
        })) return retVal;
        foreach(EffectSet es in ConditionList)
        {
          if (es.HaveTargetType(aType))
          {
            int arg0 = (int)es.sp.GetValue(0);
            int arg1 = (int)es.sp.GetValue(1);
            int arg2 = (int)es.sp.GetValue(2);
            int arg3 = (int)es.sp.GetValue(3);
            if (checkFunc(arg0, arg1, arg2, arg3)) return retVal;
          }
        }
      }
      return retVal;
    }
    int GetElementBonus(MagickAttr aAttr)
    {
      //バフ/デバフの値を取得
      int retVal = 0;
      // Returns 0 when the ElementBonus flag is not set in Condition.
      if ((Condition & BuffFlg.ElementBonus) != 0)
      {
        Func<int, float, int, bool>
        checkFunc = (arg0, arg1, arg2) => {
          // The first entry whose attribute matches ends the search, whether or not the lottery
          // succeeds. A failed lottery still returns 0, and later entries are not tried.
          if (!Enum.IsDefined(typeof(MagickAttr), arg0) || aAttr == (MagickAttr)arg0)
          {
            // Argument 1 is the chance passed to lottery2. Argument 2 is the bonus value returned
            // when the lottery succeeds.
            if (lottery2(arg1)) retVal = arg2;
            return true;
          }
          return false;
        };
        if (allActForeach((id, lv) =>
        {
          if (HaveAbility(id, EffectAbilityType.ElementBonus))
          {
            int   arg0 = (int)GetEquipValue(id, lv, EffectAbilityType.ElementBonus);
            float arg1 = (float)GetEquipValue(id, lv, EffectAbilityType.ElementBonus, 1);
            int   arg2 = (int)GetEquipValue(id, lv, EffectAbilityType.ElementBonus, 2);
            if (checkFunc(arg0, arg1, arg2)) return true;
          }
          return false;
        })) return retVal;
        foreach(EffectSet es in ConditionList)
        {
          if (es.HaveTargetType(EffectAbilityType.ElementBonus))
          {
            int   arg0 = (int)es.sp.GetValue(0);
            float arg1 = es.sp.GetValue(1);
            int   arg2 = (int)es.sp.GetValue(2);
            if (checkFunc(arg0, arg1, arg2)) return retVal;
          }
        }
      }
      return retVal;
    }

    //ダメージ値換算（Gold/Medal等の指定倍率に応じてダメージやcritDamage値を増減）
    float CalcDamageByVale(ParamAction aAction, float aDamage)
    {
      Func<int, int, float, float, float>
      func = (arg0, arg1, arg2, arg3) =>
      {
        double val = 0;
        // Argument 0 selects the source value: 0 mGp, 1 mMagicStone, 2 mMedal, 3 mMagicGirlNum, 4
        // mMagicNum. Any other value gives 0.
        switch (arg0)
        {
          case 0: val = mGp; break;
          case 1: val = mMagicStone; break;
          case 2: val = mMedal; break;
          case 3: val = mMagicGirlNum; break;
          case 4: val = mMagicNum; break;
        }
        // A positive arg1 keeps only the last arg1 decimal digits. For example, mGp = 123456 with
        // arg1 = 3 gives 456.
        if (arg1 > 0) val = val % System.Math.Pow(10, arg1);
        // The result is the source value times arg2 plus arg3 percent of the incoming damage. For
        // example, 456 × 2 + 1000 × 50 / 100 = 1412.
        return (float)(val * arg2 + aDamage * arg3 / 100);
      };

      // An ability on the action always applies and takes precedence over a special effect. A
      // special effect applies only if this character's lottery succeeds. When neither applies,
      // the damage is returned unchanged.
      AbilityEffect  ability = aAction.FindAbility(EffectAbilityType.DamageByVale);
      if (ability != null)
      {
        int   arg0 = (int)ability.GetValue(0);
        int   arg1 = (int)ability.GetValue(1);
        float arg2 = (float)ability.GetValue(2);
        float arg3 = (float)ability.GetValue(3);
        return func(arg0, arg1, arg2, arg3);
      }
      SpecialEffect  sp = aAction.FindSp(EffectAbilityType.DamageByVale);
      if (sp != null && lottery(sp.rate))
      {
        int   arg0 = (int)sp.GetValue(0);
        int   arg1 = (int)sp.GetValue(1);
        float arg2 = (float)sp.GetValue(2);
        float arg3 = (float)sp.GetValue(3);
        return func(arg0, arg1, arg2, arg3);
      }
      return aDamage;
    }

    //バフ消去無効（相手のバフにて）
    bool IsNoBuff2(CBtlCharParam aActor, EffectAbilityType aType)
    {
      // The first entry whose argument 0 equals the requested type decides the result, and that
      // result is the attacker's lottery2 on argument 1. Later entries are not checked, even if
      // that lottery fails.
      bool retVal = false;
      Func<int, float, bool>
      checkFunc = (arg0, arg1) => {
        if (arg0 == (int)aType)
        {
          // The chance is drawn on aActor, not on this character.
          if (aActor.lottery2(arg1)) retVal = true;
          return true;
        }
        return false;
      };
      if (allActForeach((id, lv) =>
      {
        if (HaveAbility(id, EffectAbilityType.NoBuff2))
        {
          int arg0 = (int)GetEquipValue(id, lv, EffectAbilityType.NoBuff2);
          float arg1 = (float)GetEquipValue(id, lv, EffectAbilityType.NoBuff2, 1);
          if (checkFunc(arg0, arg1)) return true;
        }
        return false;
      })) return retVal;
      foreach(EffectSet es in ConditionList)
      {
        if (es.HaveTargetType(EffectAbilityType.NoBuff2))
        {
          int   arg0 = (int)es.sp.GetValue(0);
          float arg1 = es.sp.GetValue(1);
          if (checkFunc(arg0, arg1)) return retVal;
        }
      }
      return retVal;
    }

    //ダメージ値換算（HPをダメージに換算）
    float CalcHpToDamage(ParamAction aAction, float aDamage, out int aUseHp)
    {
      // When no HpToDamage effect applies, no HP is used and the incoming damage is returned
      // unchanged.
      aUseHp = 0;
      float retVal = 0;
      Func<int, float, float, float, int>
      func = (arg0, arg1, arg2, arg3) =>
      {
        int val = 0;
        switch (arg0)
        {
          // Argument 0 chooses the HP base: 0 is current HP and 1 is max HP. Any other value gives
          // a base of 0.
          case 0: val = mHp; break;
          case 1: val = mHpMax; break;
        }
        // Argument 1 is the percentage of that HP to use, truncated to int. For example, mHp = 800
        // with arg1 = 25 uses 200.
        val = (int)(val * arg1 / 100);
        // Continuing the example with arg2 = 3, arg3 = 50 and damage 1000: 200 × 3 + 1000 × 50 /
        // 100 = 1100, and 200 is returned through aUseHp.
        retVal = val * arg2 + aDamage * arg3 / 100;
        return val;
      };

      AbilityEffect  ability = aAction.FindAbility(EffectAbilityType.HpToDamage);
      if (ability != null)
      {
        int   arg0 = (int)ability.GetValue(0);
        float arg1 = (float)ability.GetValue(1);
        float arg2 = (float)ability.GetValue(2);
        float arg3 = (float)ability.GetValue(3);
        aUseHp = func(arg0, arg1, arg2, arg3);
        return retVal;
      }
      SpecialEffect  sp = aAction.FindSp(EffectAbilityType.HpToDamage);
      if (sp != null && lottery(sp.rate))
      {
        int   arg0 = (int)sp.GetValue(0);
        float arg1 = (float)sp.GetValue(1);
        float arg2 = (float)sp.GetValue(2);
        float arg3 = (float)sp.GetValue(3);
        aUseHp = func(arg0, arg1, arg2, arg3);
        return retVal;
      }
      return aDamage;
    }

    //該当効果の更新（効果終了時は戦闘不能ダメージ）
    void OnDoomUpdate(EffectSet aEffSet)
    {
      // A negative turn count is treated as expiry.
      if (aEffSet.turn < 0)
      {
        ActResult ret = new ActResult();
        ret.actionID = aEffSet.actionId;
        ret.type = ActResult.EType.NormalDamage;
        // Queues a hit for twice max HP from this character to itself.
        ret.total = HpMax * 2;
        ret.isMyself = false;
        ret.isCrit = false;
        ret.fromNo = SerialNo;
        ret.toNo = SerialNo;
        HideDamageHpAry.Add(ret);
        // Invincibility and stone-skin HP are cleared here, so neither can absorb the queued hit.
        IsInvincible = false;
        mStoneSkinHp = 0;
        // Argument 2 is the effect played on expiry. Argument 1 is the effect played on each turn
        // that passes without expiry.
        Disp.PlayEffect((int)aEffSet.sp.GetValue(2));
      }
      else
      {
        Disp.PlayEffect((int)aEffSet.sp.GetValue(1));
      }
    }

    //属性攻撃と属性連鎖（乗算する倍率値）[BuffFlg.AttrChain]
    float GetAttrChain(ParamAction aAction)
    {
      // Only HP and MP attacks take part in the chain, and only while the AttrChain flag is set.
      if (aAction.type == ActionType.HpAttack || aAction.type == ActionType.MpAttack)
      {
        if ((Condition & BuffFlg.AttrChain) != 0)
        {
          // An attribute that is not a defined MagickAttr matches any attack. An attack with a
          // different attribute resets the chain rate to 0.
          if (!Enum.IsDefined(typeof(MagickAttr), mAttrChainAttr) || aAction.attr == mAttrChainAttr)
          {
            // Returns the rate from before this hit, then raises the stored rate for the next hit.
            // For example, with add 10 and max 30, successive hits return 0, 10, 20, 30, 30.
            float backup = mAttrChainRate;
            mAttrChainRate = System.Math.Min(mAttrChainRate + mAttrChainAdd, mAttrChainMax);
            return backup;
          }
          else
            mAttrChainRate = 0;
        }
      }
      return 0;
    }

    //挑発（攻撃するのに指定対象が居ればそのParam、無ければnull）[BuffFlg.TargetLock]
    public CBtlCharParam GetTargetLockParam()
    {
      // The first TargetLock condition decides the target, which is the actor who applied it.
      foreach(EffectSet es in ConditionList)
      {
        if (es.HaveTargetType(EffectAbilityType.TargetLock))
        {
          return mBattle.GetParam(es.actorNo);
        }
      }
      return null;
    }

    //全装備中から条件リストを取得。
    public BuffFlg GetAllEquipCondition(List<EffectAbilityType> aTypeList)
    {
      BuffFlg buff = BuffFlg.Nil;
      // The type list is cleared first, so it holds only the types gathered in this call.
      aTypeList.Clear();
      // Gathers the condition flags and types from each equipped action.
      allActForeach((id, lv) => buff |= GetEquipCondition(id, aTypeList));
      //変身ターン数
      int surplus = (int)GetEffectValue(EffectAbilityType.TransTurnUp);
      // Transformation turns are raised only when the bonus is positive. Otherwise TransTurnMax
      // keeps its current value.
      if (surplus > 0) TransTurnMax = TransTurnBase + surplus;
      //変身ゲージMAX
      TransGaugeMax = 100f;
      float aTurnDown = GetEffectValue(EffectAbilityType.TransGaugeMaxDown);
      if (aTurnDown > 0)
      {
        // The reduction is a percentage. For example, 25 gives 75, and 100 or more clamps to 0.
        TransGaugeMax = Math.Max(TransGaugeMax * (1 - aTurnDown / 100), 0);
      }
      return buff;
    }

    public float GetValueInConditionList(IEnumerable<EffectSet> aConditionList, int aArgNo, Predicate<EffectSet> aPred)
    {
      float retVal = 0; //戻り値
      foreach(EffectSet es in aConditionList)
        if (aPred(es)) retVal += es.sp.GetValue(aArgNo);
      return retVal;
    }

    //パッシブで使用しないタイプがあるか
    public bool IsSpEffective(SpecialEffect[] aSp)
    {
      bool canUseTarget = false;
      bool retVal = true;
      if (aSp != null)
      {
        foreach(SpecialEffect sp in aSp)
        {
          // First pass: the set is marked as not effective if any non-Nil, non-at-once effect
          // aimed at the target is already present in the condition list. Equipped effects are
          // ignored because aEnableEquip is false.
          if (sp.target == EffectTarget.Target && sp.type != EffectAbilityType.Nil && !ParamFunc.IsAtOnceEffectAbility(sp.type))
          {
            canUseTarget = true;
            if (GetEffectTargetTypeTurn(sp.type, 9, false) != 0)
            {
              retVal = false;
              break;
            }
          }
        }

        //スペルブレイク指定された場合、消去タイプ（消去と解除）がバフ/デバフ共に存在すれば有効
        if (!retVal || !canUseTarget)
        {
          retVal = false;
          foreach(SpecialEffect sp in aSp)
          {
            if (sp.target == EffectTarget.Target && (sp.type == EffectAbilityType.DeSpell || sp.type == EffectAbilityType.Clear))
            {
              int removeType = (int)sp.GetValue(0);
              Func<EffectAbilityType, bool> func = null;
              // A remove type of 0 or -1 means all of a class: DeSpell looks for buffs and Clear
              // looks for debuffs. Any other value is read as a specific effect type number.
              if (removeType == 0    || removeType == -1)
              {
                if (sp.type == EffectAbilityType.DeSpell)
                  func = ParamFunc.IsBufferEffectAbility;
                else
                  func = ParamFunc.IsDebufferEffectAbility;
              }
              else
              {
                func = (type) => { return (int)type == removeType; };
              }
              if (func != null)
              {
                // The set counts as effective as soon as MyConditionList holds one effect that can
                // be removed.
                foreach(EffectSet es in MyConditionList)
                {
                  if (func(es.GetType()))
                  {
                    retVal = true;
                    return retVal;
                  }
                }
              }
            }
          }
        }
      }
      return retVal;
    }
    public bool IsSpCondition(SpecialEffect[] aSp)
    {
      if (aSp != null)
      {
        foreach(SpecialEffect sp in aSp)
        {
          // True if any non-Nil type in the set is already active in the condition list. Equipped
          // effects are ignored.
          if (sp.type != EffectAbilityType.Nil && GetEffectTargetTypeTurn(sp.type, 9, false) != 0)
          {
            return true;
          }
        }
      }
      return false;
    }

    //指定のバフ/デバフを付与したターン数を取得
    public int GetEffectTargetTypeTurn(EffectAbilityType aType, int aMax = 9, bool aEnableEquip = true)
    {
      int turn = 0;
      // Returns 0 for Nil and for a type that is not present.
      if (aType == EffectAbilityType.Nil) return turn;
      //まず装備効果（付与済み効果を無効にする場合もある）
      if (aEnableEquip && mEquipEffectTargetTypeList.Contains(aType)) return -1;

      // Takes the largest remaining turn count plus one, so an effect with 0 turns left still
      // gives 1 and counts as present. For example, turns of 2 and 5 give 6.
      ConditionList.ForEach(effSet => { if (effSet.HaveTargetType(aType) && turn < effSet.turn + 1) turn = effSet.turn + 1; });

      // The result is capped at aMax, which is 9 by default.
      if (turn > aMax) turn = aMax;

      return turn;
    }
  } //class CBtlCharParam
} //class gameSystem
