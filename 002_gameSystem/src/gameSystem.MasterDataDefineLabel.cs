public partial class gameSystem
{
	//-------------------------------------------------------------------------
	//	マスターデータ定義ラベル
	//-------------------------------------------------------------------------
	public class MasterDataDefineLabel
	{
		public const int UNIT_RARITY_ALL3 = 38;		// sprite area of the full-size girl picture (patterns from 1218)
	}

	// The version of the data this build reads ("1.0.0": the download folders end in _1.0/).
	public class CurrentBundleVersion
	{
		public static string version = "1.0.0";
	}

	// Bundle names and file names, for the battle's loaders.
	public class MotherCardLoader
	{
		public static string getBundleName(int aNo)
		{
			return gameSystem.getBundleName(aNo);
		}

		public static string get_file_name(string aPath)
		{
			return gameSystem.get_file_name(aPath);
		}
	}
}
