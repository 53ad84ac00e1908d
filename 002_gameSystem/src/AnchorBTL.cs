//	バトルUI画像（menu/sprite1）の切り出し番号
public static class AnchorBTL
{
	/// <summary>
	/// Cut index into the sliced battle sheet; any new value must still name an existing cut of
	/// that sheet.
	/// </summary>
	public const int ATK_BTL_BACK = 14;		// 攻撃コマンドボタンの背景
}
