public partial class gameSystem
{
	private partial class CEnemyDetail
	{
		// 図鑑で表示中の敵モデル
		private CSpriteStudio m_EnemyModel;
	}
}
