using System;

public partial class gameSystem
{
	//-------------------------------------------------------------------------
	//	カスタムワードWORK: one of the player's battle lines (WorkUser.customWords[iId])
	//-------------------------------------------------------------------------
	public class WorkCustomWords
	{
		// when a line is said; the value is its index in WorkUser.customWords
		public enum EZ_WORDS_TIMING : int
		{
			BTL_BEGIN	= 0,
			BTL_END		= 1,
			NORMAL_ATK	= 2,
			FIRE_ATK	= 3,
			WATER_ATK	= 4,
			WIND_ATK	= 5,
			LIGHT_ATK	= 6,
			DARK_ATK	= 7,
			DAMAGE		= 8,
			HEAL		= 9,
			DEAD		= 10,
			GREET		= 11,
		}

		public int iId;
		public string strWords;

		public WorkCustomWords(int aId, string aWords)
		{
			iId = aId;
			strWords = aWords;
		}
	}
}
