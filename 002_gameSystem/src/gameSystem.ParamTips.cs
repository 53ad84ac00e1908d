using System;

public partial class gameSystem
{
	//-------------------------------------------------------------------------
	//	ヒント (TipsParam): a line shown while loading
	//-------------------------------------------------------------------------
	public class ParamTips
	{
		public int id;
		public string text = "";
	}
}
