/*
 * Holds enums and nested helper types of CBtlCharParam. Resist.Get maps an effect ability type to
 * its stored resistance value. The boost classes gain a rate from a special effect and report it
 * for matching actions or attributes. Their shared TurnUpdate counts turns and signals when the
 * effect has expired.
 */
using UnityEngine;
using System;
using System.Linq;

public partial class gameSystem
{
	//********************************************************************
	// キャラパラ管理クラス
	//********************************************************************
	public partial class CBtlCharParam : CBtlBase
	{
		public enum EType
		{
			Player,		// PC
			Enemy,		// 敵
		};

		public enum EMessage
		{
			Nil,		// なし
		};

		public enum EGaugeState
		{
			/// <summary>
			/// Now is -1, so Before starts at 0, followed by StartLine 1, SelectLine 2,
			/// ExecLineExec 3 and Dead 4.
			/// </summary>
			Now = -1,
			Before,
			StartLine,
			SelectLine,
			ExecLineExec,
			Dead,
		};

		public partial class Resist
		{
			/// <summary>
			/// Each listed ability type returns its matching field; any other type falls through to
			/// 0.
			/// </summary>
			public float Get(EffectAbilityType aType)
			{
				switch(aType)
				{
					case EffectAbilityType.HpPoison: return hpPoison;
					case EffectAbilityType.MaMinus: return maMinus;
					case EffectAbilityType.MdMinus: return mdMinus;
					case EffectAbilityType.CritMinus: return critMinus;
					case EffectAbilityType.CritDmgMinus: return critDmgMinus;
					case EffectAbilityType.DeCritPlus: return deCritPlus;
					case EffectAbilityType.Chinmoku: return chinmoku;
					case EffectAbilityType.Suimin: return suimin;
					case EffectAbilityType.Touketu: return touketu;
					case EffectAbilityType.Konran: return konran;
					case EffectAbilityType.NoHitDamage: return noHitDamage;
					case EffectAbilityType.AttrChange: return attrChange;
					case EffectAbilityType.DeDmgRatePlus: return deDmgRatePlus;
					case EffectAbilityType.DmgRateMinus: return dmgRateMinus;
					case EffectAbilityType.DeHealRateMinus: return deHealRateMinus;
					case EffectAbilityType.HealRateMinus: return healRateMinus;
					case EffectAbilityType.DeSpell: return deSpell;
					case EffectAbilityType.Absorption: return absorption;
					case EffectAbilityType.NegativeHeal: return negativeHeal;
					case EffectAbilityType.SlowCast: return slowCast;
					case EffectAbilityType.Mahi: return mahi;
					case EffectAbilityType.Konran2: return konran2;
					case EffectAbilityType.MpCostPlus: return mpCostPlus;
					case EffectAbilityType.Doom: return doom;
					case EffectAbilityType.Death: return death;
					case EffectAbilityType.Charm: return charm;
				}

				return 0f;
			}
		}
		
		[System.Serializable]
		public class StatisticsInfo
		{
			public int TurnHealHp;
			public int TurnHealMp;
			public int TotalDamage;
			public int TotalHeal;
			public int DeTotalDamage;
			public int DeTotalHeal;
		}
#pragma warning disable 660,661
		[System.Serializable]
		public class BoostBase
		{
			public bool isActive;
			public float rate;
			public CBtlCharParam.EffectSet effSet;

			public virtual void AddRate(CBtlCharParam.EffectSet aEffSet){}
			/// <summary>
			/// The base class never boosts: it reports rate 0 and returns false, meaning it does
			/// not apply.
			/// </summary>
			public virtual bool GetRate(CBtlCharParam aActor, MagickAttr aAttr, int aActionID, out float aRate)
			{
				aRate = 0;
				return false;
			}
			public virtual void OnDamage(MagickAttr aAttr) {}
			/// <summary>
			/// Adds one to the effect set's turn count on each call and returns true once the count
			/// reaches sp.turn, e.g. sp.turn 3 returns true on the third call; a sp.turn of 0 or
			/// less never expires, and a null effSet returns false.
			/// </summary>
			public virtual bool TurnUpdate()
			{
				if(effSet != null)
				{
					effSet.turn ++;
					if(effSet.sp.turn > 0 && effSet.turn >= effSet.sp.turn)
					{
						return true;
					}
				}
				return false;
			}
		}

		[System.Serializable]
		public class Boost : BoostBase
		{
			/// <summary>
			/// The first call adopts the effect set, and later calls with the same actionId stack
			/// onto it. A call with a different actionId is ignored while one is held. GetValue(1)
			/// is the increment and GetValue(2) is the cap, e.g. add 0.1 and cap 0.25 give 0.1,
			/// 0.2, 0.25, 0.25.
			/// </summary>
			public override void AddRate(CBtlCharParam.EffectSet aEffSet)
			{
				if(effSet != null)
				{
					if(effSet.actionId != aEffSet.actionId)
					{
						return;
					}
				}
				else
				{
					isActive  = true;
					rate      = 0;
					effSet    = aEffSet;
					// effSet refers to the same object the caller passed, so resetting turn here
					// also changes the caller's effect set.
					effSet.turn = 0;
				}

				float mAdd = effSet.sp.GetValue(1);
				float mMax = effSet.sp.GetValue(2);

				rate = Math.Min(rate + mAdd, mMax);
			}

			public override bool GetRate(CBtlCharParam aActor, MagickAttr aAttr, int aActionID, out float aRate)
			{
				aRate = 0;
				if(effSet != null)
				{
					// GetValue(0) picks the match rule: -1 matches only the same action ID; any
					// other value matches the attribute with that number.
					int mId = (int) effSet.sp.GetValue(0);
					if(mId == -1)
					{
						if(effSet.actionId == aActionID)
						{
							aRate = rate;
							return true;
						}
					}
					else
					{
						// A value that is not a defined MagickAttr matches every attribute.
						bool mAttr = !Enum.IsDefined(typeof(MagickAttr), mId) || (int) aAttr == mId;
						if(mAttr)
						{
							aRate = rate;
							return true;
						}
					}
				}
				return false;
			}
		}

		[System.Serializable]
		public class BoostByDamage : BoostBase
		{
			public override void AddRate(CBtlCharParam.EffectSet aEffSet)
			{
				// Only the first effect set is taken. The rate starts at 0 and grows only through
				// OnDamage.
				if(effSet != null)
					return;

				isActive  = true;
				rate      = 0;
				effSet    = aEffSet;
				effSet.turn = 0;
			}

			/// <summary>
			/// Each matching hit adds GetValue(1) to the rate, capped at GetValue(2). Hits match by
			/// the same GetValue(0) attribute rule that Boost uses.
			/// </summary>
			public override void OnDamage(MagickAttr aAttr)
			{
				if(effSet != null)
				{
					int mId = (int)effSet.sp.GetValue(0);
					bool mAttr = !Enum.IsDefined(typeof(MagickAttr), mId) || (int)aAttr == mId;
					if(mAttr)
					{
						float mAdd = effSet.sp.GetValue(1);
						float mMax = effSet.sp.GetValue(2);

						rate = Math.Min(rate + mAdd, mMax);
					}
				}
			}

			public override bool GetRate(CBtlCharParam aActor, MagickAttr aAttr, int aActionID, out float aRate)
			{
				aRate = 0;
				if(effSet != null)
				{
					// GetValue(3) is a command number; the boost applies when the actor's Selector
					// maps it to the queried action ID, so aActor must be non-null.
					int mCmdNo = (int) effSet.sp.GetValue(3);
					if(aActor.Selector.GetActID(mCmdNo) == aActionID)
					{
						aRate = rate;
						return true;
					}
				}
				return false;
			}
		}
#pragma warning restore 660,661

		private class CheckAtOnceResult
		{
			public CBtlCharParam target;
			public float[] arg;
		}

		private class EffectCounterValue
		{
			public SpecialEffect sp;
			public int actId;
			public int targetEff;
			public int attackerEff;
		}
	}
}
