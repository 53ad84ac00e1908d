public partial class gameSystem
{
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
