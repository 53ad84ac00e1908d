using System;

public partial class gameSystem
	{
	//---------------------------------------------------------------------------
	// 傾きセンサーの値
	//---------------------------------------------------------------------------
	public class KATAMUKI
		{
		public Single	x;
		public Single	y;
		public Single	z;
		public Int32	init_wait;		// frames that still take the baseline
		}	// class KATAMUKI
	}
