using System;
using Elements;

public partial class gameSystem
{
	//-------------------------------------------------------------------------
	//	技・魔法パラメータ (ActionParam): attacks, magic, element spells, abilities
	//	Level values go in a straight line from the lv 1 value to the lvMax value.
	//-------------------------------------------------------------------------
	public class ParamAction
	{
		public int id;
		public string name = "";
		public string desc = "";
		public ActionCategory cat;
		public ActionType type;
		public MagickAttr attr;
		public ActionRange range;
		public RareType rare;
		public FreeMagickType freeMagickType;
		public int mp;						// mp cost
		public int lvMax = 1;
		public float powerMin;				// power at lv 1
		public float powerMax;				// power at lvMax
		public float criticalMin;			// critical rate (%) at lv 1
		public float criticalMax;
		public float resultMin;				// the result is kept within these
		public float resultMax = 999999f;
		public int attackEffID;
		public int targetEffID;
		public int esFire;					// elements an element spell needs
		public int esWater;
		public int esWind;
		public int esLight;
		public int esDark;
		public int pictureBookNo;
		public int composeExp;
		public int sellPrice;				// per level
		public int evoId;					// what it evolves into (0: none)
		public int material1;				// evolution materials
		public int material2;
		public int material3;
		public int material4;
		public int material5;
		public int useActID;
		public EffectTarget2 equipTarget;	// stat raised while equipped
		public bool equipIsPercent;
		public int equipMin;				// the raise at lv 1
		public int equipMax;				// the raise at lvMax
		public bool isCancel;				// its wind-up can be broken (enemy actions)
		public CancelPattern cancelPattern;
		public int[] cancelArg = new int[0];
		public float cancelRigidSec;		// how long the breaker stands stiff
		public int cancelEffID;
		public SpecialEffect[] sp = new SpecialEffect[0];
		public AbilityEffect[] ability = new AbilityEffect[0];

		float lvRate(int aLv)
		{
			if (lvMax <= 1)
			{
				return 0f;
			}
			return Math.Min(Math.Max((float)(aLv - 1) / (lvMax - 1), 0f), 1f);
		}

		public float Power(int aLv)
		{
			return powerMin + (powerMax - powerMin) * lvRate(aLv);
		}

		public float CriticalRate(int aLv)
		{
			return criticalMin + (criticalMax - criticalMin) * lvRate(aLv);
		}

		public bool IsFriendRange()
		{
			return range == ActionRange.SingleFriend || range == ActionRange.RandomFriend || range == ActionRange.AllFriend || range == ActionRange.Self;
		}

		public bool IsHealType()
		{
			return type == ActionType.HpHeal || type == ActionType.MpHeal || type == ActionType.Buff;
		}

		// its attribute hits aAttr strongly / weakly
		public bool IsAttrGood(MagickAttr aAttr)
		{
			return CAttr.Judgment(attr, aAttr) == CAttr.JudgResult.Good;
		}

		public bool IsAttrBad(MagickAttr aAttr)
		{
			return CAttr.Judgment(attr, aAttr) == CAttr.JudgResult.Bad;
		}

		public bool IsRare()
		{
			return rare >= RareType.SR;
		}

		public AbilityEffect FindAbility(EffectAbilityType aType)
		{
			foreach (var abi in ability)
			{
				if (abi != null && abi.type == aType) return abi;
			}
			return null;
		}

		public SpecialEffect FindSp(EffectAbilityType aType)
		{
			foreach (var s in sp)
			{
				if (s != null && s.type == aType) return s;
			}
			return null;
		}

		// The stat raise this gives while equipped at level aLv, flat (aIsAdd) or percent.
		public int GetEquipAdd(int aLv, EffectTarget2 aTarget, bool aIsAdd = true)
		{
			if (equipTarget == EffectTarget2.Nil || equipTarget != aTarget || equipIsPercent == aIsAdd)
			{
				return 0;
			}
			return (int)Math.Round(equipMin + (equipMax - equipMin) * lvRate(aLv));
		}

		// The aArgNo value of its ability of type aType (0 without one).
		public float GetEquipVal(int aLv, EffectAbilityType aType, int aArgNo)
		{
			AbilityEffect abi = FindAbility(aType);
			return (abi != null) ? abi.GetValue(aArgNo) : 0f;
		}
	}
}
