/*
 * Collects what one battle gave. WorkReward turns a server drop record into a flat list of (kind,
 * id, inc) entries and keeps running totals of event gacha points by point type. WorkBattleReward
 * holds three WorkReward lists, coin and exp totals, and separate girl, magic and item drop lists
 * that carry rarity. Callers fill it through the Add methods and read it back by index through the
 * count properties and the Get wrappers.
 */
using System;
using System.Collections.Generic;

public partial class gameSystem
{
	//-------------------------------------------------------------------------
	//	報酬WORK: the rewards of one kind (first clear, clear or event), one entry each.
	//	An entry's id is the amount for currencies, else the girl, magic, item or
	//	Live2D id; its inc is the item count, or the point type of event gacha points.
	//-------------------------------------------------------------------------
	public class WorkReward
	{
		public struct Entry
		{
			public EWorkReward kind;
			public int id;
			public int inc;
		}

		public List<Entry> list = new List<Entry>();
		/// <summary>
		/// Indexed by point type - 1 and summed over every Add, so two drops of type 2 worth 30 and
		/// 20 leave evGacyaPt[1] at 50.
		/// </summary>
		public int[] evGacyaPt = new int[CGameSetting.EvGacyaPointMax];

		public int Count { get { return list.Count; } }

		void add(EWorkReward aKind, int aId, int aInc)
		{
			list.Add(new Entry { kind = aKind, id = aId, inc = aInc });
		}

		public void Add(GSYS.DROPITEM aDrop)
		{
			// A null drop adds no entries.
			if (aDrop == null)
			{
				return;
			}
			// Only positive amounts make an entry. The amount goes in id, and inc is -1 because a
			// currency has no count.
			if (0 < aDrop.wallet) add(EWorkReward.MagicStone, aDrop.wallet, -1);
			if (0 < aDrop.ether) add(EWorkReward.Ether, aDrop.ether, -1);
			if (0 < aDrop.UnitTicket) add(EWorkReward.GirlGacyaTicket, aDrop.UnitTicket, -1);
			if (0 < aDrop.MagicTicket) add(EWorkReward.MagicGacyaTicket, aDrop.MagicTicket, -1);
			if (0 < aDrop.gacha_pt) add(EWorkReward.FreeGacyaPoint, aDrop.gacha_pt, -1);
			if (0 < aDrop.event_pt) add(EWorkReward.EventPoint, aDrop.event_pt, -1);
			if (0 < aDrop.dreamBook) add(EWorkReward.DreamBook, aDrop.dreamBook, -1);
			// The type must lie between 1 and the array length. For example, type 3 worth 40 adds
			// an entry with inc 2 and adds 40 to evGacyaPt[2]. Type 0, or a type above the length,
			// is dropped completely.
			if (0 < aDrop.evGacyaPt && 0 < aDrop.evGacyaPtType && aDrop.evGacyaPtType <= evGacyaPt.Length)
			{
				add(EWorkReward.EvGacyaPoint, aDrop.evGacyaPt, aDrop.evGacyaPtType - 1);
				evGacyaPt[aDrop.evGacyaPtType - 1] += aDrop.evGacyaPt;
			}
			if (0 < aDrop.live2d) add(EWorkReward.Live2D, aDrop.live2d, -1);
			// Entries come in a fixed order: currencies in the sequence above, then girls, magic
			// and items in the order the server lists them.
			for (int i = 0; i < aDrop.drop_unit_cnt; i++) add(EWorkReward.MagicGirl, aDrop.drop_unit[i].unit_id, -1);
			for (int i = 0; i < aDrop.drop_magic_cnt; i++) add(EWorkReward.Magic, aDrop.drop_magic[i].unit_id, -1);
			// Only items carry a count, which goes in inc.
			for (int i = 0; i < aDrop.drop_item_cnt; i++) add(EWorkReward.Item, aDrop.drop_item[i].unit_id, aDrop.drop_item[i].num);
		}

		/// <summary>
		/// For an index out of range, returns Nil with id 0 and inc -1. This is the same inc that
		/// currency, girl and magic entries carry.
		/// </summary>
		public EWorkReward Get(int aIndex, out int aId, out int aInc)
		{
			if (0 <= aIndex && aIndex < list.Count)
			{
				aId = list[aIndex].id;
				aInc = list[aIndex].inc;
				return list[aIndex].kind;
			}
			aId = 0;
			aInc = -1;
			return EWorkReward.Nil;
		}
	}

	//-------------------------------------------------------------------------
	//	戦闘報酬WORK: what one battle gave
	//-------------------------------------------------------------------------
	public class WorkBattleReward
	{
		struct Drop
		{
			public int id;
			public int rarity;
			public int num;
		}

		public int Coin;
		public int Exp;
		/// <summary>
		/// The public fields and the First/Extra/Event properties return the same objects, so
		/// adding through either one changes both.
		/// </summary>
		public WorkReward first = new WorkReward();
		public WorkReward extra = new WorkReward();
		public WorkReward event_ = new WorkReward();
		List<Drop> dropGirl = new List<Drop>();
		List<Drop> dropMagic = new List<Drop>();
		List<Drop> dropItem = new List<Drop>();

		public WorkReward First { get { return first; } }
		public WorkReward Extra { get { return extra; } }
		public WorkReward Event { get { return event_; } }
		public int FirstCnt { get { return first.Count; } }
		public int ExtraCnt { get { return extra.Count; } }
		public int EventCnt { get { return event_.Count; } }
		public int DropGirlCnt { get { return dropGirl.Count; } }
		public int DropMagicCnt { get { return dropMagic.Count; } }
		public int DropItemCnt { get { return dropItem.Count; } }

		public void AddCoin(int aValue) { Coin += aValue; }
		public void AddExp(int aValue) { Exp += aValue; }
		public void AddFirst(GSYS.DROPITEM aDrop) { first.Add(aDrop); }
		public void AddExtra(GSYS.DROPITEM aDrop) { extra.Add(aDrop); }
		public void AddEvent(GSYS.DROPITEM aDrop) { event_.Add(aDrop); }
		/// <summary>
		/// Girl and magic drops always get num 1. Only items take a count from the caller.
		/// </summary>
		public void AddDropGirl(int aId, int aRarity) { dropGirl.Add(new Drop { id = aId, rarity = aRarity, num = 1 }); }
		public void AddDropMagic(int aId, int aRarity) { dropMagic.Add(new Drop { id = aId, rarity = aRarity, num = 1 }); }
		public void AddDropItem(int aId, int aRarity, int aNum) { dropItem.Add(new Drop { id = aId, rarity = aRarity, num = aNum }); }

		public int DropGirlId(int aIndex) { return dropGirl.SafeGet(aIndex).id; }
		public int DropGirlRarity(int aIndex) { return dropGirl.SafeGet(aIndex).rarity; }
		public int DropMagicId(int aIndex) { return dropMagic.SafeGet(aIndex).id; }
		public int DropMagicRarity(int aIndex) { return dropMagic.SafeGet(aIndex).rarity; }
		public int DropItemId(int aIndex) { return dropItem.SafeGet(aIndex).id; }
		public int DropItemRarity(int aIndex) { return dropItem.SafeGet(aIndex).rarity; }
		public int DropItemNum(int aIndex) { return dropItem.SafeGet(aIndex).num; }

		public EWorkReward FirstGet(int aIndex, out int aId, out int aInc) { return first.Get(aIndex, out aId, out aInc); }
		public EWorkReward ExtraGet(int aIndex, out int aId, out int aInc) { return extra.Get(aIndex, out aId, out aInc); }
		public EWorkReward EventGet(int aIndex, out int aId, out int aInc) { return event_.Get(aIndex, out aId, out aInc); }
		/// <summary>
		/// Reads whichever WorkReward it is given, such as First, Extra or Event.
		/// </summary>
		public EWorkReward RewardGet(WorkReward aWork, int aIndex, out int aId, out int aInc) { return aWork.Get(aIndex, out aId, out aInc); }
	}
}
