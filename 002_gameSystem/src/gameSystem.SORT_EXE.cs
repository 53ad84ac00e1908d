public partial class gameSystem
{
	//	sort_exe_proc で並べ替える一項目
	public class SORT_EXE
	{
		public int val;
	}
}
