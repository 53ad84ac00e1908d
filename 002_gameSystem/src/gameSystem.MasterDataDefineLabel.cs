public partial class gameSystem
{
	//-------------------------------------------------------------------------
	//	マスターデータ定義ラベル
	//-------------------------------------------------------------------------
	public class MasterDataDefineLabel
	{
		public const int UNIT_RARITY_ALL3 = 38;		// sprite area of the full-size girl picture (patterns from 1218)
	}
}
