public partial class gameSystem
{
	//-------------------------------------------------------------------------
	//	属性相性: fire beats wind, wind beats water, water beats fire; light and
	//	dark beat each other; no attribute is neither strong nor weak.
	//-------------------------------------------------------------------------
	public static class CAttr
	{
		public enum JudgResult
		{
			None,	// 等倍
			Good,	// 有利
			Bad,	// 不利
		}

		// the attribute each one beats (index: MagickAttr)
		static readonly MagickAttr[] strong = { MagickAttr.Nothing, MagickAttr.Wind, MagickAttr.Fire, MagickAttr.Water, MagickAttr.Dark, MagickAttr.Light };

		static MagickAttr beats(MagickAttr aAttr)
		{
			int i = (int)aAttr;
			return (0 <= i && i < strong.Length) ? strong[i] : MagickAttr.Nothing;
		}

		// the attack attribute aAtk against the target attribute aDef
		public static JudgResult Judgment(MagickAttr aAtk, MagickAttr aDef)
		{
			if (aAtk == MagickAttr.Nothing || aDef == MagickAttr.Nothing) return JudgResult.None;
			if (beats(aAtk) == aDef) return JudgResult.Good;
			if (beats(aDef) == aAtk) return JudgResult.Bad;
			return JudgResult.None;
		}

		// aIsAttack: the attribute aAttr hits strongly; else the one that hits aAttr strongly
		public static MagickAttr GetGood(MagickAttr aAttr, bool aIsAttack)
		{
			return find(aAttr, aIsAttack, JudgResult.Good);
		}

		// aIsAttack: the attribute aAttr hits weakly; else the one that hits aAttr weakly
		public static MagickAttr GetBad(MagickAttr aAttr, bool aIsAttack)
		{
			return find(aAttr, aIsAttack, JudgResult.Bad);
		}

		static MagickAttr find(MagickAttr aAttr, bool aIsAttack, JudgResult aRes)
		{
			for (var a = MagickAttr.Fire; a <= MagickAttr.Dark; a++)
			{
				if ((aIsAttack ? Judgment(aAttr, a) : Judgment(a, aAttr)) == aRes) return a;
			}
			return MagickAttr.Nothing;
		}
	}
}
