public partial class gameSystem
{
	private partial class CBtlResult
	{
		// 報酬の種類（_getReward の aMode）
		private enum _LIST_MODE
		{
			First,		// 初回報酬
			Extra,		// 追加報酬
			Event,		// イベント報酬
		}
	}
}
