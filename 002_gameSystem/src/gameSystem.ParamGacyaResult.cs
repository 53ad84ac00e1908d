using System;

public partial class gameSystem
{
	//-------------------------------------------------------------------------
	//	ガチャ結果 (one thing drawn)
	//-------------------------------------------------------------------------
	public class ParamGacyaResult
	{
		public int id;
		public int mode;					// 1: girl, 2: magic, 3: item, 18..47: rewards
		public int idx;						// its index in the player's list
		public bool new_flg;
		public bool lock_flg;
		public string name = "";
		public string zoku = "";			// attribute name
		public string mag_name = "";		// the girl's magic
		public string setumei = "";
		public int mp;
		public RareType rareType;
	}
}
