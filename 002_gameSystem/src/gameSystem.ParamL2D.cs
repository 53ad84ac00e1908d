/*
 * Holds the data row for one Live2D portrait: its model name, its file and picture numbers, its
 * texts, and a trial window whose start and end dates fit ParamFunc.IsActive.
 */
using System;

public partial class gameSystem
{
	//-------------------------------------------------------------------------
	//	Live2D 立ち絵 (L2DParam)
	//-------------------------------------------------------------------------
	public class ParamL2D
	{
		public int id;
		public string name = "";
		public string modelName = "";
		public int fileNo;
		public int pictIndex;
		public string desc = "";
		public string trialDesc = "";
		public bool isTrial;
		public DateTime trialStartDate;
		public DateTime trialEndDate;
	}
}
