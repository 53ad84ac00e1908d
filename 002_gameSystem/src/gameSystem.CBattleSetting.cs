public partial class gameSystem
{
	public partial class CBattleSetting
	{
		public enum EMagicGirlID
		{
			MG_1,
			MG_2,
			MG_3,
			MG_4,
			/// <summary>
			/// MG_MAX is 4, the count of entries before it, so it can size per-girl arrays;
			/// ENEMY_MAX does the same for enemies.
			/// </summary>
			MG_MAX,
		}

		public enum EEnemyIndex
		{
			ENEMY_1,
			ENEMY_2,
			ENEMY_3,
			ENEMY_4,
			ENEMY_MAX,
		}

		// BtlSet の表で置き換わる（ClrStaticAry の後に読み込む）
		public static float[] CHAIN_RATE = { 1.0f, 1.1f, 1.2f, 1.3f, 1.5f };	// スーパーチェイン数ごとの威力倍率
		public static float[] TRANS_GAUGE_UP = { 1.0f, 2.0f };					// 元素1個の変身ゲージ増加（他属性, 自属性）
		public static float[] MA_ES_RATE = { 1.0f };							// 属性魔法の魔力倍率
	}
}
