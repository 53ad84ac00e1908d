public partial class gameSystem
{
	private partial class CMagicGirlDetail
	{
		//	開き方: 自分の魔法少女 / 図鑑 / 他人の魔法少女
		public enum EZ_MODE
		{
			Normal,
			Catalogue,
			Others,
		}

		//	魔法の装備: していない / 装備画面 / 付ける魔法を選ぶ
		public enum EEquipPhase
		{
			None,
			Equip,
			SelectMagic,
		}

		//	詳細の表示面（切り替えボタンで替わる）
		private enum EDetail
		{
			Status,
			Profile,
		}

		//	ロック反転の通知
		private enum ENotice
		{
			Nil,
			Lock,
			Unlock,
		}

		public EEquipPhase EquipPhase
		{
			get { return _equipPhase; }
		}
	}
}
