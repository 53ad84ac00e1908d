public partial class gameSystem
{
	// The version of the data this build reads ("1.0.0": the download folders end in _1.0/).
	public class CurrentBundleVersion
	{
		public static string version = "1.0.0";
	}
}
