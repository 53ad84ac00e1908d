using System;

public partial class gameSystem
{
	//-------------------------------------------------------------------------
	//	スフィア効果 (SphereEffectList): what a sphere of the board gives
	//-------------------------------------------------------------------------
	public class ParamSphereEff
	{
		public int id;
		public string abst_1 = "";			// short text, two lines
		public string abst_2 = "";
		public string detail_1 = "";		// long text, two lines
		public string detail_2 = "";
	}
}
