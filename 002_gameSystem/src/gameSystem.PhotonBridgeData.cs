/*
 * Defines the serializable payloads of a co-op room: the quest-start record with four random seed
 * words, one girl's battle-ready stats and actions, the record for one room slot, and the sync
 * commands. A PhotonBridgeMagickGirlData is filled by calling Init first and then SetMagic,
 * SetAbility, SetSuper and SetLeaderHelper. Init resets the free magic and ability arrays, so
 * calling it after those setters wipes the slots they filled.
 */
using System;

public partial class gameSystem
{
	/// <summary>
	/// バトル開始情報: who opens the quest and the seed every member's battle draws from (sent as
	/// JSON to the room).
	/// </summary>
	[Serializable]
	public class PhotonBridgeBattleInitData
	{
		public int userId;
		public string userName;
		public int worldId;
		public int stageId;
		public int questId;
		public int usePoint;
		public uint __Rx;
		public uint __Ry;
		public uint __Rz;
		public uint __Rw;

		public void Init(int aUserId, string aUserName, int aWorldId, int aStageId, int aQuestId, int aUsePoint)
		{
			userId = aUserId;
			userName = aUserName;
			worldId = aWorldId;
			stageId = aStageId;
			questId = aQuestId;
			usePoint = aUsePoint;
			// Each seed() call draws again, so the four words are only different by chance.
			__Rx = seed();
			__Ry = seed();
			__Rz = seed();
			__Rw = seed();
		}

		static uint seed()
		{
			// With int bounds, Range leaves out its upper bound, so a seed lies between 1 and
			// int.MaxValue - 1 and is never zero.
			return (uint)UnityEngine.Random.Range(1, int.MaxValue);
		}
	}

	/// <summary>
	/// バトルに出る魔法少女: stats, actions and bonuses as the battle needs them (sent as JSON
	/// to the room in online play).
	/// </summary>
	[Serializable]
	public class PhotonBridgeMagickGirlData
	{
		public int girlId;
		public int rank;
		public int lv;
		public int hpMax;
		public int mpMax;
		public int ma;
		public int md;
		public int spd;
		public int gp;
		public int magicStone;
		public int medal;
		public int magicGirlNum;
		public int magicNum;
		public int actIDNormal;
		public int actIDNative;
		public int actIDSuper;
		public int actLvNormal;
		public int actLvNative;
		public int actLvSuper;
		public int[] actIDFree = new int[0];
		public int[] actLvFree = new int[0];
		public int[] actIDAbility = new int[0];
		public int[] actLvAbility = new int[0];
		public bool isLeader;
		public bool isHelper;
		public int dropCoinUp;
		public int dropExpUp;
		public int dropRateUp;
		public int dropNumUp;
		public int dropRareUp;
		public string[] customWord;

		/// <summary>
		/// aRank arrives as EMagicGirlRank but is stored as its integer value. gp, magicStone,
		/// medal, magicGirlNum and magicNum are not set here and keep whatever they held.
		/// </summary>
		public void Init(int aGirlId, EMagicGirlRank aRank, int aLv, int aHpMax, int aMpMax, int aMa, int aMd, int aSpd,
			int aActIDNormal, int aActIDNative, int aActLvNormal, int aActLvNative,
			int aDropCoinUp, int aDropExpUp, int aDropRateUp, int aDropNumUp, int aDropRareUp, string[] aCustomWord)
		{
			girlId = aGirlId;
			rank = (int)aRank;
			lv = aLv;
			hpMax = aHpMax;
			mpMax = aMpMax;
			ma = aMa;
			md = aMd;
			spd = aSpd;
			actIDNormal = aActIDNormal;
			actIDNative = aActIDNative;
			actLvNormal = aActLvNormal;
			actLvNative = aActLvNative;
			dropCoinUp = aDropCoinUp;
			dropExpUp = aDropExpUp;
			dropRateUp = aDropRateUp;
			dropNumUp = aDropNumUp;
			dropRareUp = aDropRareUp;
			customWord = aCustomWord;
			actIDFree = new int[0];
			actLvFree = new int[0];
			actIDAbility = new int[0];
			actLvAbility = new int[0];
		}

		/// <summary>
		/// Writes one id and level pair at slot aNo of two parallel arrays and grows both to aNo +
		/// 1 when they are too short. Array.Resize fills the new slots with 0, and a negative aNo
		/// is ignored. Example: empty arrays with aNo 2 become ids {0, 0, aId} and levels {0, 0,
		/// aLv}.
		/// </summary>
		static void put(ref int[] aIds, ref int[] aLvs, int aNo, int aId, int aLv)
		{
			if (aNo < 0) return;
			if (aIds.Length <= aNo)
			{
				Array.Resize(ref aIds, aNo + 1);
				Array.Resize(ref aLvs, aNo + 1);
			}
			aIds[aNo] = aId;
			aLvs[aNo] = aLv;
		}

		// 装備魔法（空き枠は ID 0 のまま）
		public void SetMagic(int aNo, int aId, int aLv) { put(ref actIDFree, ref actLvFree, aNo, aId, aLv); }
		/// <summary>
		/// Follows the same slot rule as SetMagic, but in the ability arrays.
		/// </summary>
		public void SetAbility(int aNo, int aId, int aLv) { put(ref actIDAbility, ref actLvAbility, aNo, aId, aLv); }

		public void SetSuper(int aId, int aLv)
		{
			actIDSuper = aId;
			actLvSuper = aLv;
		}

		public void SetLeaderHelper(bool aIsLeader, bool aIsHelper)
		{
			isLeader = aIsLeader;
			isHelper = aIsHelper;
		}

		public int GetResId()
		{
			// Falls back to girlId itself when PARAM_MAGICGIRL has no entry for it, just as
			// ParamMagicGirl.GetResId falls back to id when resId is 0.
			return PARAM_MAGICGIRL.IsAccess(girlId) ? PARAM_MAGICGIRL[girlId].GetResId() : girlId;
		}

		// ドロップ補正 "coin,exp,rate,num,rare"
		public string GetDropExt()
		{
			// Example: coin 10, exp 0, rate 5, num 0 and rare 1 give "10,0,5,0,1".
			return string.Format("{0},{1},{2},{3},{4}", dropCoinUp, dropExpUp, dropRateUp, dropNumUp, dropRareUp);
		}
	}

	// 部屋の参加者
	public class MultiUser
	{
	}

	/// <summary>
	/// 部屋の枠: the member in one slot of a co-op room (null name: empty).
	/// </summary>
	public struct MultiMember
	{
		public int userId;
		public string userName;
		public int girlId;
		public string girlName;
		public int lv;
		public EMagicGirlRank rank;
		public int superId;

		/// <summary>
		/// Because this is a struct, Set changes only the value it is called on: called on an array
		/// element it updates that slot, but called on a copy it leaves the original unchanged.
		/// </summary>
		public void Set(int aUserId, string aUserName, int aGirlId, string aGirlName, int aLv, EMagicGirlRank aRank, int aSuperId)
		{
			userId = aUserId;
			userName = aUserName;
			girlId = aGirlId;
			girlName = aGirlName;
			lv = aLv;
			rank = aRank;
			superId = aSuperId;
		}
	}

	// 部屋の同期コマンド
	public enum ESyncCmd
	{
		/// <summary>
		/// Nil is the default (0) value, so a command that was never set reads as Nil.
		/// </summary>
		Nil,
		BattleStart,	// 部屋がバトルを始めた
	}
}
