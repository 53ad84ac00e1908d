public partial class gameSystem
{
	/// <summary>
	/// Sprite numbers drawn by the stage and quest lists, in the ranges mdSpriteEntry gives the sheets:
	/// menu/sys04 from 612, menu/sys06 from 642, menu/sys07 from 694.
	/// </summary>
	public enum EResSprite : int
	{
		MD4_STAMINA			= 612,
		RAID_POINT			= 613,
		ASP_MD6_MENU		= 642,
		ASP_ML7_KAKO_SER	= 694,
		ASP_ML7_KAKO_NON	= 695,
	}

	partial class CMenuWorld
	{
		/// <summary>
		/// What QuestSelectRun reports: nothing, a move of the list, or the event reward button.
		/// </summary>
		enum EQuestResult
		{
			Nil,
			Select,
			EventReward,
		}
	}
}
