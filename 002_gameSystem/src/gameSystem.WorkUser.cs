using System;

public partial class gameSystem
{
	//-------------------------------------------------------------------------
	//	USERWORK: event points, raid clears and awakening
	//-------------------------------------------------------------------------
	public partial struct WorkUser
	{
		// points of event slot aNo
		public int EventPoint(int aNo)
		{
			return eventPointArray.SafeGet(aNo, 0);
		}

		// clears of raid slot aNo
		public int RaidClear(int aNo)
		{
			return raidClearArray.SafeGet(aNo, 0);
		}

		// whether the girl aId (before awakening) has ever been awakened
		public bool IsMagicGirlAwaked(int aId)
		{
			return 0 <= aId && aId < girlUnit.Length && girlUnit[aId].isAwake;
		}

		public void MagicGirlAwakedSet(int aId)
		{
			if (0 <= aId && aId < girlUnit.Length)
			{
				girlUnit[aId].isAwake = true;
			}
		}

		// whether girl aIndex is shown in her transformed picture
		public bool IsMagicGirlImageTrans(int aIndex)
		{
			return magicGirlList.IsAccess(aIndex) && magicGirlList[aIndex].isBupTrans;
		}

		// the items the server holds (item_list): every known item, 0 where it holds none
		public void ItemListSet(System.Collections.Generic.List<GSYS.CgiItem> aList)
		{
			itemList = new CKeyValueList<int, WorkItem>();
			foreach (int id in PARAM_ITEM.Keys) itemList[id] = new WorkItem();
			foreach (GSYS.CgiItem item in aList) if (IsItemID(item.id)) itemList[item.id].num = item.num;
		}

		// Awakens girl aIndex: pays the medals and items, and she becomes her awakeId.
		public bool MagicGirlAwake(int aIndex)
		{
			if (!IsCanMagicGirlAwake(aIndex) || !IsMagicGirlAwakeMedal(aIndex))
			{
				return false;
			}
			WorkMagicGirl girl = magicGirlList[aIndex];
			ParamMagicGirl before = PARAM_MAGICGIRL[girl.id];
			SetMedal(Medal - GetMagicGirlAwakeMedal(aIndex));
			_useMagicGirlAwakeItem(before);
			girl.beforeId = girl.id;
			girl.id = before.awakeId;
			girl.isUseDream = true;
			girl.level = Math.Min(Math.Max(girl.level, PARAM_MAGICGIRL[girl.id].levelMin), PARAM_MAGICGIRL[girl.id].levelMax);
			girl.AutoParamUp(girl.level);
			magicGirlList[aIndex] = girl;
			MagicGirlAwakedSet(girl.beforeId);
			MagicGirlMaxLevelUpdate(girl.id, girl.level);
			AddGirlCatalogue(PARAM_MAGICGIRL[girl.id].pictureBookNo);
			return true;
		}
	}
}
