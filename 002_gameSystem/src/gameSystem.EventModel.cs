/*
 * Maps event model names or numbers to resources: mdl_num_get tries event_chr_dat_tbl by name and
 * then accepts a non-negative integer, else -1; mdl_dat_name_get zero-pads the number to three
 * digits.
 */
using EasyJSONU;

//	イベント台本のモデル指定: 名前（event_chr_dat_tbl）か番号で指す。番号 n のモデルのデータは
//	cha/efeNNN、キャラ名はその末尾 efeNNN（エフェクトの実体名 efeNNN_n の頭と揃い、消す時に使う）
public partial class gameSystem
{
	//	見つからなければ -1
	private int mdl_num_get(string aName, bool aIsMake)
	{
		foreach (CHR_DAT_TBL t in event_chr_dat_tbl)
		{
			if (t.name == aName) return t.no;
		}
		int no;
		return (int.TryParse(aName, out no) && 0 <= no) ? no : -1;
	}

	private string mdl_dat_name_get(int aNo)
	{
		return string.Format("cha/efe{0:000}", aNo);
	}

	private string mdl_chr_name_get(string aDatName)
	{
		return aDatName.Substring(aDatName.LastIndexOf('/') + 1);
	}
}
