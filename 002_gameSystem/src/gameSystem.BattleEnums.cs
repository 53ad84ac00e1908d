public partial class gameSystem
{
	// バトルの状態
	public enum EBtlState
	{
		Nil,
		Run,		// 戦闘中
		Win,		// 勝利
		Lose,		// 敗北
	}

	// 属性の並び（MagickAttr から Nothing を除いたもの）
	public enum EMagicAttr
	{
		Fire,
		Water,
		Wind,
		Light,
		Dark,
		Max,
	}

	// 瀕死判定の対象（能力の引数0）
	public enum WeakenedType
	{
		HP,
		MP,
	}

	// オンラインの魔法少女の枠
	public enum EMagicGirlIndexOnline
	{
		Girl1,
		Girl2,
		Girl3,
		Girl4,
		MAXCNT,
	}
}
