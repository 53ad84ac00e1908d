/*
 * Answers questions about a status effect kind by looking up that kind's row in the shared
 * EFE_ABI_TYPE_SETTING table. Every query gives false, or BuffFlg.Nil, when the table is missing
 * or the kind has no row. It also holds two small helpers: a flat-plus-percent raise clamped to a
 * range, and a time-window check.
 */
using System;
using EasyJSONU;

public partial class gameSystem
{
	//-------------------------------------------------------------------------
	//	パラメータ共通処理 (status effect kinds come from EFE_ABI_TYPE_SETTING)
	//-------------------------------------------------------------------------
	public static class ParamFunc
	{
		/// <summary>
		/// Index 0 and numbers past the table's end both return null, so the table's first entry is
		/// never read.
		/// </summary>
		static EffectAbilityTypeSetting setting(EffectAbilityType aType)
		{
			int no = (int)aType;
			if (EFE_ABI_TYPE_SETTING != null && 0 < no && no < EFE_ABI_TYPE_SETTING.Length)
			{
				return EFE_ABI_TYPE_SETTING[no];
			}
			return null;
		}

		public static bool IsNoAddEffectAbility(EffectAbilityType aType)
		{
			var s = setting(aType);
			return s != null && s.isNoAdd;
		}

		public static bool IsAtOnceEffectAbility(EffectAbilityType aType)
		{
			var s = setting(aType);
			return s != null && s.isAtOnce;
		}

		public static bool IsOverlapEffectAbility(EffectAbilityType aType)
		{
			var s = setting(aType);
			return s != null && s.isOverlap;
		}

		public static BuffFlg EffectAbilityType2BuffFlg(EffectAbilityType aType)
		{
			var s = setting(aType);
			return s != null ? s.buffFlg : BuffFlg.Nil;
		}

		public static bool IsBufferEffectAbility(EffectAbilityType aType)
		{
			var s = setting(aType);
			// A setting of kind 2, or one that acts at once, counts as neither buff nor debuff.
			return s != null && s.kind != 2 && !s.isAtOnce && s.isBuffer;
		}

		public static bool IsDebufferEffectAbility(EffectAbilityType aType)
		{
			var s = setting(aType);
			// A debuff also needs the row's own type to equal aType, so a row stored under another
			// kind's number does not count.
			return s != null && s.kind != 2 && !s.isAtOnce && !s.isBuffer && s.type == aType;
		}

		// aValue raised by aAdd and by aAddPs percent of aValue, kept within aMin..aMax.
		public static int CalcValue(int aValue, int aAdd, int aAddPs, int aMin, int aMax)
		{
			// The percent part is taken in long and truncated. Example: aValue 250, aAdd 10 and
			// aAddPs 20 give 250 + 10 + 50 = 310 before the clamp.
			int val = aValue + aAdd + (int)((long)aValue * aAddPs / 100);
			return Math.Min(Math.Max(val, aMin), aMax);
		}

		// A trial is on from its start up to (not including) its end.
		public static bool IsActive(bool aIsTrial, DateTime aNow, DateTime aStart, DateTime aEnd)
		{
			return aIsTrial && aStart <= aNow && aNow < aEnd;
		}
	}
}
