using UnityEngine;

public partial class gameSystem
{
	//	開発用の記録と切り替え
	public static class MdDebug
	{
		//	true: パラメータ表を Resources の Parameter/ から読む（開発中の表の編集用）
		public static bool CsvEdit = false;

		public static bool IsCsvEdit()
		{
			return CsvEdit;
		}

		public static void Log(string aText)
		{
			Debug.Log("[MdDebug] " + aText);
		}
	}
}
