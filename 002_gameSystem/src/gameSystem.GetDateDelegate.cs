public partial class gameSystem
{
	//	日付の取得が済んだ時に呼ぶ処理
	public delegate void GetDateDelegate();
}
