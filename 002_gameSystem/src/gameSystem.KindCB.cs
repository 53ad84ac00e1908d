public partial class gameSystem
{
	// バトルの定型文の種類: index into the battle words (WorkUser.customWords has the same order)
	public enum KindCB
	{
		Init,
		Clear,
		NormalAtk,
		FireAtk,
		WaterAtk,
		WindAtk,
		LightAtk,
		DarkAtk,
		Damage,
		Heal,
		Dead,
	}

	// バトルのデバッグ表示フラグ
	[System.Flags]
	public enum DispFlg
	{
		Map = 1,
		Player = 2,
		Enemy = 4,
		Menyu = 8,
	}

	// Action ids that stand for a selector command rather than a row of PARAM_ACTION (kept
	// negative so PARAM_ACTION.IsAccess rejects them).
	public enum EAction
	{
		Nil = -1,
		Escape = -2,
		Continue = -3,
		PreMotion = -4,
		Element = -5,
		TurnUpdate = -6,
		Cancel = -7,
	}

	// CriticalMark: sprite number (menu/sys01); CommonMedal*: CBtlEffect ids of the medal drop.
	public enum EffectPartsId
	{
		CriticalMark = 350,
		CommonMedal = 361,
		CommonMedalSilver = 362,
		CommonMedalGold = 363,
	}
}
