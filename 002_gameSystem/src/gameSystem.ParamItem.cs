using System;

public partial class gameSystem
{
	//-------------------------------------------------------------------------
	//	アイテム (MateriaParam)
	//-------------------------------------------------------------------------
	public class ParamItem
	{
		public int id;
		public string name = "";
		public string desc = "";
		public int icon;
		public RareType rare;
		public MagickAttr attr;
	}

	//-------------------------------------------------------------------------
	//	ショップ (ShopParam): a pack of magic stones
	//-------------------------------------------------------------------------
	public class ParamShop
	{
		public int id;
		public string name = "";
		public string productId = "";		// the store's product id
		public int amount;					// stones it gives
		public int price;
	}

	//-------------------------------------------------------------------------
	//	報酬 (RewardParam, RaidRewardSetParam, MemorysRecordParam)
	//-------------------------------------------------------------------------
	public class ParamReward
	{
		public int id;
		public RewardType type;
		public int rewardId;				// girl, magic or item id for those types
		public int num;
	}

	public class ParamRaidRewardSet
	{
		public int id;
		public int point;					// points needed
		public int[] rewardArray = new int[0];	// ParamReward ids
	}

	public class ParamMemorysRecord
	{
		public int id;
		public int girlId;
		public int bookNo;
		public MemRecReward type;
		public int rewardId;
		public int num;
	}
}
