/*
 * Holds the player's saved work data: owned magic-girl records, owned magic records, per-unit
 * progress, items, and the user record that gathers them all into lists and arrays. WorkMagicGirl
 * and WorkAction keep only ids and levels, and they look up their stats in the static tables
 * PARAM_MAGICGIRL and PARAM_ACTION. WorkUser gives index-based access over its lists. Because list
 * elements are structs, WorkUser changes a girl by copying the element out, calling its method,
 * and writing it back. A girl's free-magic slots and each party's member slots store 1-based list
 * positions, with 0 meaning an empty slot.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;


public partial class gameSystem
{
	//****************************************サブデータ構造体****************************************
	#region 魔法少女WORK
	//-------------------------------------------------------------------------
	//	魔法少女WORK
	//-------------------------------------------------------------------------
	public partial struct WorkMagicGirl
	{
		/// <summary>
		/// Starts a girl at the minimum level with no stat additions and all slots empty. The
		/// rarity switch has only a default case, so every rarity gets two free-magic slots.
		/// </summary>
		public WorkMagicGirl(int id, RareType rare, int publishNo, DateTime publishDate)
		{
			this.id = id;
			this.beforeId = 0;
			this.level = CGameSetting.LevelMin;
			this.hpAdd = 0;
			this.mpAdd = 0;
			this.maAdd = 0;
			this.mdAdd = 0;
			switch (rare)
			{
			default:
				this.freeMagicMax = 2;
				break;
			}
			// Each slot holds 0 when empty, or a 1-based index into WorkUser.magicList. The array
			// is sized to FreeMagicMax, while the usable count comes from GetFreeMagicMax.
			this.freeMagic = Enumerable.Repeat(0, CGameSetting.FreeMagicMax).ToArray();
			this.ability = Enumerable.Repeat(0, CGameSetting.AbilityMax).ToArray();
			this.isLock = false;
			this.isParty = false;
			this.publishNo = publishNo;
			this.publishDate = publishDate;
			this.isDisable = false;
				//ﾚﾍﾞﾙ
			this.attackLv = CGameSetting.LevelMin;
			this.magicLv = CGameSetting.LevelMin;
			this.superTransLv = CGameSetting.LevelMin;
			this.abilityLv = Enumerable.Repeat(CGameSetting.LevelMin, CGameSetting.AbilityMax).ToArray();
			this.sphereList = new List<int>();
				//覚醒
			this.isUseDream = false;
			this.autoUpHp = 0;
			this.autoUpMp = 0;
			this.isFreeMagicExt = false;	//＋１魔法
			this.isBupTrans = false;
		}

		/// <summary>
		/// The usable slot count is the base count plus one when the +1 magic flag is set. For
		/// example, a base of 2 gives 3.
		/// </summary>
		public int GetFreeMagicMax { get { return freeMagicMax + (isFreeMagicExt ? 1 : 0); } }

		//レベルアップ
		public int LevelUp(int aUp = 1)
		{
			// Returns -1 and changes nothing when the id is missing from the table. Otherwise it
			// adds aUp, clamps the result to the table's levelMin..levelMax and refreshes the
			// HP/MP bonuses. For example, level 48 with levelMax 50 and aUp 5 gives 50.
			if (!PARAM_MAGICGIRL.IsAccess(id))
			{
				return -1;
			}
			this.level += aUp;
			this.level = Mathf.Clamp(this.level, PARAM_MAGICGIRL[id].levelMin, PARAM_MAGICGIRL[id].levelMax);
			AutoParamUp(this.level);
			return this.level;
		}

		//上昇パラメータ設定
		public bool AutoParamUp(int iLevel)
		{
			if (!PARAM_MAGICGIRL.IsAccess(id))
			{
				return false;
			}
			// Both bonuses are computed from the level field, which LevelUp has already clamped.
			this.autoUpHp = GetAutoHp(this.level);
			this.autoUpMp = GetAutoMp(this.level);

			return true;
		}

		public int GetAutoHp(int iLevel)
		{
			int ret = -1;
			if (PARAM_MAGICGIRL.IsAccess(id))
			{
				int levelMax = PARAM_MAGICGIRL[id].levelMax;
				// The bonus scales linearly from 0 at level 1 to the full autoUpHpBase at
				// levelMax. For example, a base of 300 with levelMax 51 at level 26 gives
				// 300*25/50 = 150. Returns -1 when the id is missing.
				ret = Mathf.RoundToInt(PARAM_MAGICGIRL[id].autoUpHpBase * ((float)(iLevel - 1) / (float)(levelMax - 1)));
			}
			return ret;
		}

		public int GetAutoMp(int iLevel)
		{
			int ret = -1;
			if (PARAM_MAGICGIRL.IsAccess(id))
			{
				int levelMax = PARAM_MAGICGIRL[id].levelMax;
				// Uses the same linear scale as the HP bonus, applied to autoUpMpBase.
				ret = Mathf.RoundToInt(PARAM_MAGICGIRL[id].autoUpMpBase * ((float)(iLevel - 1) / (float)(levelMax - 1)));
			}
			return ret;
		}

		//ロック操作
		public bool FlipLock(bool bSe = true)
		{
			// Toggles the lock and returns the new state. When bSe is true it also plays a sound
			// through SndDrv. WorkUser.MagicGirlFlipLock passes false.
			this.isLock = (this.isLock ? false : true);
			if (bSe)
			{
				Velroren.SndDrv.se_req_num(308);
			}
			return this.isLock;
		}

		public void SetLock(bool isLock)
		{
			this.isLock = isLock;
		}

		//パーティ設定
		public void SetParty(bool isParty)
		{
			this.isParty = isParty;
		}
		
		//New/Copy時はレアリティからパラメータ設定
		public bool ResetParam(RareType rare, bool bRecalc = false)
		{
			// Returns false and changes nothing when the id is missing. It resets the level to the
			// table's levelMin, clears stat additions and abilities, refreshes the auto bonuses,
			// and resets the slot count and the extension flag. freeMagic, magicLv, lock and party
			// state are left as they are.
			if (!PARAM_MAGICGIRL.IsAccess(this.id))
			{
				return false;
			}
			
			this.level = PARAM_MAGICGIRL[this.id].levelMin;

			this.hpAdd = 0;
			this.mpAdd = 0;
			this.maAdd = 0;
			this.mdAdd = 0;
			if (bRecalc == false)
			{
				// With bRecalc true, the sphere list is kept.
				this.sphereList.Clear();
			}
			for (int i = 0; i < this.ability.Length; ++i)
			{
				this.ability[i] = 0;
			}

			// Runs after the level reset so the bonuses match levelMin.
			this.AutoParamUp(this.level);

			switch (rare)
			{
			default:
				this.freeMagicMax = 2;
				break;
			}

				
			this.isFreeMagicExt = false;
			return true;
		}
		
		/// <summary>
		/// Writes the id into the first slot holding 0 and returns true. It returns false when
		/// every slot is taken. It does not check for duplicates, and it leaves abilityLv for that
		/// slot unchanged.
		/// </summary>
		public bool AddAbility(int iAbilityId)
		{
			for (int i = 0; i < this.ability.Length; ++i)
			{
				if (this.ability[i] == 0)
				{
					this.ability[i] = iAbilityId;
					return true;
				}
			}
			return false;
		}
		
		//ドリーム開放
		public bool IsAwake { get { return this.isUseDream; } }

		//--------------------------------
		//	[魔法少女]パラメータ値取得
		//--------------------------------
		public int GetEquipAdd(EffectTarget2 aTarget, int aValue)
		{
			// Sums the bonuses for aTarget from three sources: the girl's native magic at magicLv,
			// each equipped free magic at that magic's own level, and each ability at its matching
			// abilityLv. addUp collects the values returned with the flag true, which WorkAction
			// names aIsPercent, and addUpPs collects those returned with it false.
			// ParamFunc.CalcValue then combines both with aValue, given 1 and GirlParamMax as its
			// last two arguments.
			int addUp = 0;
			int addUpPs = 0;

			if (PARAM_MAGICGIRL.IsAccess(this.id))
			{
				//魔法
				int id_m = PARAM_MAGICGIRL[this.id].magic;
				if (PARAM_ACTION.IsAccess(id_m))
				{
					addUp += PARAM_ACTION[id_m].GetEquipAdd(this.magicLv, aTarget, true);
					addUpPs += PARAM_ACTION[id_m].GetEquipAdd(this.magicLv, aTarget, false);
				}
			}

			//フリー魔法
			foreach (var wk in this.freeMagic)
			{
				// A slot value wk refers to magicList[wk - 1]. Zero and out-of-range values are
				// skipped. The list is read from the global user record, not from the record
				// holding this girl.
				if (0 < wk && wk <= Renvitor.Wk.game_system._workUser.magicList.Count)
				{
					addUp += Renvitor.Wk.game_system._workUser.magicList[wk - 1].GetEquipAdd(aTarget, true);
					addUpPs += Renvitor.Wk.game_system._workUser.magicList[wk - 1].GetEquipAdd(aTarget, false);
				}
			}

			//アビリティ
			for (int i = 0; i < this.ability.Length; ++i)
			{
				int id_a = this.ability[i];
				// abilityLv runs parallel to ability, and both are sized to AbilityMax. Slots
				// whose id is not in PARAM_ACTION add nothing.
				int lv_a = this.abilityLv[i];
				if (PARAM_ACTION.IsAccess(id_a))
				{
					addUp += PARAM_ACTION[id_a].GetEquipAdd(lv_a, aTarget, true);
					addUpPs += PARAM_ACTION[id_a].GetEquipAdd(lv_a, aTarget, false);
				}
			}

			return ParamFunc.CalcValue(aValue, addUp, addUpPs, 1, CGameSetting.GirlParamMax);
		}

		//パラメータ百分率＆定数値取得
		public float GetEquipVal(EffectAbilityType aTarget, int aArgNo)
		{
			// Walks the same three sources as GetEquipAdd, but adds up the raw float values for
			// aTarget and aArgNo with no combining or clamping.
			float val = 0f;

			//魔法
			if (PARAM_MAGICGIRL.IsAccess(this.id))
			{
				int id_m = PARAM_MAGICGIRL[this.id].magic;
				if (PARAM_ACTION.IsAccess(id_m))
				{
					val += PARAM_ACTION[id_m].GetEquipVal(this.magicLv, aTarget, aArgNo);
				}
			}

			//フリー魔法
			foreach (var wk in this.freeMagic)
			{
				if (0 < wk && wk <= Renvitor.Wk.game_system._workUser.magicList.Count)
				{
					val += Renvitor.Wk.game_system._workUser.magicList[wk - 1].GetEquipVal(aTarget, aArgNo);
				}
			}

			//アビリティ
			for (int i = 0; i < this.ability.Length; ++i)
			{
				int id_a = this.ability[i];
				int lv_a = this.abilityLv[i];
				if (PARAM_ACTION.IsAccess(id_a))
				{
					val += PARAM_ACTION[id_a].GetEquipVal(lv_a, aTarget, aArgNo);
				}
			}

			return val;
		}

		//native magic レベルアップ
		public int NativeMagicLevelUp(int aUp = 1)
		{
			// Returns -1 when the girl or her native magic is missing from the tables. The level
			// is capped only from above at the action's lvMax. For example, magicLv 9 with lvMax
			// 10 and aUp 3 gives 10. A negative aUp has no lower bound.
			if (!PARAM_MAGICGIRL.IsAccess(id))
			{
				return -1;
			}
			int id_m = PARAM_MAGICGIRL[id].magic;
			if (!PARAM_ACTION.IsAccess(id_m))
			{
				return -1;
			}
			
			magicLv += aUp;
			if (PARAM_ACTION[id_m].lvMax < magicLv)
			{
				magicLv = PARAM_ACTION[id_m].lvMax;
			}
			return magicLv;
		}
		/// <summary>
		/// True while magicLv is below the native magic's lvMax, and false when either table lookup
		/// fails.
		/// </summary>
		public bool IsNativeMagicLevelUp()
		{
			if (!PARAM_MAGICGIRL.IsAccess(id))
			{
				return false;
			}
			int id_m = PARAM_MAGICGIRL[id].magic;
			if (!PARAM_ACTION.IsAccess(id_m))
			{
				return false;
			}
			if (magicLv < PARAM_ACTION[id_m].lvMax)
			{
				return true;
			}
			return false;
		}
	}
	#endregion
	
	#region 魔法WORK
	//-------------------------------------------------------------------------
	//	魔法WORK
	//-------------------------------------------------------------------------
	public struct WorkAction
	{
		/// <summary>
		/// A new magic starts at MagicLevelMin with no exp, unlocked and unequipped.
		/// </summary>
		public WorkAction(int id, int publishNo, DateTime publishDate)
		{
			this.id = id;
			this.level = CGameSetting.MagicLevelMin;
			this.exp = 0;
			this.isLock = false;
			this.isEquip = false;
			this.publishNo = publishNo;
			this.publishDate = publishDate;
			this.isDisable = false;
		}
		/// <summary>
		/// id keys PARAM_ACTION, and level is this record's own level, which is used in its bonus
		/// lookups. When a girl's slot releases this magic, isEquip is cleared through
		/// MagicSetEquip.
		/// </summary>
		public int id;
		public int level;
		public int exp;
		public bool isLock;
		public bool isEquip;
		public long publishNo;
		public DateTime publishDate;
		public bool isDisable;

		//パラメータ百分率＆定数値取得
		public int GetEquipAdd(EffectTarget2 aTarget, bool aIsPercent)
		{
			// A missing id contributes 0, so a stale slot adds no bonus.
			if (PARAM_ACTION.IsAccess(this.id))
			{
				return PARAM_ACTION[this.id].GetEquipAdd(this.level, aTarget, aIsPercent);
			}
			return 0;
		}

		public float GetEquipVal(EffectAbilityType aTarget, int aArgNo)
		{
			if (PARAM_ACTION.IsAccess(id))
			{
				return PARAM_ACTION[id].GetEquipVal(level, aTarget, aArgNo);
			}
			return 0f;
		}

		//ロック操作
		public bool FlipLock(bool bSe = true)
		{
			this.isLock = (this.isLock ? false : true);
			if (bSe)
			{
				Velroren.SndDrv.se_req_num(308);
			}
			return this.isLock;
		}
		public void SetLock(bool isLock)
		{
			this.isLock = isLock;
		}
	};
	#endregion
	
	#region girlunit管理WORK
	//-------------------------------------------------------------------------
	//	girlunit管理WORK
	//-------------------------------------------------------------------------
	[Serializable]
	public struct WorkGirlUnit
	{
		/// <summary>
		/// One entry per girl id, storing that unit's highest level, its memory stones and whether
		/// it has awakened.
		/// </summary>
		public int id;
		public int levelMax;
		public int memoryStone;
		public bool isAwake;

		public void Init(int id)
		{
			this.id = id;
			this.levelMax = CGameSetting.LevelMin;
			this.memoryStone = 0;
			this.isAwake = false;
		}

	}
	#endregion
	
	#region アイテムWORK
	//-------------------------------------------------------------------------
	//	アイテム
	//-------------------------------------------------------------------------
	[Serializable]
	public class WorkItem
	{
		/// <summary>
		/// Being a class, a WorkItem held in itemList can be changed in place, unlike the struct
		/// records here.
		/// </summary>
		public int num;
	}
	#endregion

	#region USERWORK
	//-------------------------------------------------------------------------
	//	USERWORK
	//-------------------------------------------------------------------------
	[Serializable]
	public partial struct WorkUser
	{
		public int __saveVersion__;
		public string name;
		public int id;
		public int stamina;
		public int exp;
		public int gacyaPoint;
		public int magicStone;
		public int medal;
		public int magicGirlBox;
		/// <summary>
		/// A girl's position plus one is the number stored in party member slots.
		/// </summary>
		public List<WorkMagicGirl> magicGirlList;
		public int magicBox;
		/// <summary>
		/// A magic's position plus one is the number stored in girls' freeMagic slots.
		/// </summary>
		public List<WorkAction> magicList;
		public List<WorkAction> superMagicList;
		public int friendBox;
		public List<int> friendList;
		public List<int> yetFriendList;
		public WorkParty[] partyArray;
		public int girlGacyaTicket;
		public int magicGacyaTicket;
		public int staminaItem;
		public int raidStamina;
		public int[] raidClearArray;
		public int[] eventPointArray;
		public int[] evGacyaPtArray;
		public int curParty;
		public List<int> questClear;
		public string[] customWords;
		public List<int> girlGetList;
		public List<int> magickGetList;
		public List<int> enemyEncountList;
		public string takeOverCode;
		public DateTime takeOverDate;
		public string terminalId;
		public bool isPreEntry;
		public DateTime entryDate;
		public DateTime lastLoginDate;
		public int renLoginDays;
		public float[] volume;
		public int payingTotal;
		public int payingMonthly;
		public bool isSuspend;
		public WorkGirlUnit[] girlUnit;
		public List<int> usedSerial;
		public int dreamBookCnt;
		public List<int> questPlayed;
		public GameClearFlg clearFlg;
		public int mainParty;
		public List<int> stageAppear;
		public int curL2D;
		public List<int> l2DList;
		public CKeyValueList<int, WorkItem> itemList;

		public WorkUser(string name, int id)
		{
			// New records are stamped with save version 9.
			this.__saveVersion__ = 9;
			this.name = name;
			this.id = id;
			this.stamina = CGameSetting.StaminaDefault;
			this.exp = 0;
			this.gacyaPoint = 0;
			this.magicStone = 0;
			this.medal = 0;
			this.magicGirlBox = CGameSetting.MagicGirlBoxDefault;
			this.magicGirlList = new List<WorkMagicGirl>();
			this.magicBox = CGameSetting.MagicBoxDefault;
			this.magicList = new List<WorkAction>();
			this.superMagicList = new List<WorkAction>();
			this.friendBox = CGameSetting.FriendBoxDefault;
			this.friendList = new List<int>();
			this.yetFriendList = new List<int>();			
			// Init is called on each element in place, which works because array elements are
			// variables, not copies.
			this.partyArray = new WorkParty[CGameSetting.PartyMax];
			for (int i = 0; i < this.partyArray.Length; ++i)
			{
				this.partyArray[i].Init(0, 0, 0);
			}
			this.girlGacyaTicket = 0;
			this.magicGacyaTicket = 0;
			this.staminaItem = 0;
			this.raidStamina = 0;
			this.raidClearArray = Enumerable.Repeat(0, CGameSetting.RaidMax).ToArray();
			this.eventPointArray = Enumerable.Repeat(0, CGameSetting.EventPointMax).ToArray();
			this.evGacyaPtArray = Enumerable.Repeat(0, CGameSetting.EvGacyaPointMax).ToArray();
			this.curParty = 0;
			this.questClear = new List<int>();
			// Indices 0 through 11 are filled below, so KEY_DIR_0 must be at least 12.
			this.customWords = new string[KEY_DIR_0];
			this.customWords[0] = CGameSetting.Words_BtlBegin; 
			this.customWords[1] = CGameSetting.Words_BtlEnd; 
			this.customWords[2] = CGameSetting.Words_NormalAtk; 
			this.customWords[3] = CGameSetting.Words_FireAtk; 
			this.customWords[4] = CGameSetting.Words_WaterAtk; 
			this.customWords[5] = CGameSetting.Words_WindAtk; 
			this.customWords[6] = CGameSetting.Words_LightAtk; 
			this.customWords[7] = CGameSetting.Words_DarkAtk; 
			this.customWords[8] = CGameSetting.Words_Damage; 
			this.customWords[9] = CGameSetting.Words_Heal; 
			this.customWords[10] = CGameSetting.Words_Dead; 
			this.customWords[11] = CGameSetting.Words_Greet; 
			this.girlGetList = new List<int>();
			this.magickGetList = new List<int>();
			this.enemyEncountList = new List<int>();
			this.takeOverCode = "AAAA-BBBB-CCCC-DDDD";
			this.takeOverDate = DateTime.Now;
			this.terminalId = "123456789";
			this.isPreEntry = false;
			this.renLoginDays = 0;
			this.entryDate = DateTime.Now;
			this.lastLoginDate = DateTime.Now;
			this.volume = Enumerable.Repeat(1.0f, 3).ToArray();
			this.payingTotal = 0;
			this.payingMonthly = 0;
			this.isSuspend = false;
			//ゲストﾕﾆｯﾄ管理初期化
			this.girlUnit = new WorkGirlUnit[1000];
			for(int i = 0; i < this.girlUnit.Length; ++i)
			{
				this.girlUnit[i].Init(i);
			}
			this.usedSerial = new List<int>();
			this.dreamBookCnt = 0;
			this.questPlayed = new List<int>();
			this.clearFlg = GameClearFlg.Nil;
			this.mainParty = 0;
			this.stageAppear = new List<int>();
			//L2D表示管理
			this.curL2D = 1;
			// The collection starts with entry 1, which is also the current one. The L2D getters
			// rebuild this same default when the list is null.
			this.l2DList = new List<int> { 1 };
			this.itemList = new CKeyValueList<int, WorkItem>();
		}

		//--------------------------------
		//	[USERWORK]MagicGirlWork リスト複写取得
		//--------------------------------
		public List<WorkMagicGirl> CopyMagicGirlList()
		{
			// The copy is shallow: each WorkMagicGirl value is copied, but its freeMagic, ability,
			// abilityLv and sphereList references are still shared with the stored records.
			return new List<WorkMagicGirl>(this.magicGirlList);
		}

		//--------------------------------
		//	[USERWORK]MagicWork リスト複写取得
		//--------------------------------
		public List<WorkAction> CopyMagicList()
		{
			// WorkAction holds only value-type fields, so this copy is independent of the stored
			// list.
			return new List<WorkAction>(this.magicList);
		}

		//--------------------------------
		//	[USERWORK]itemList リスト複写取得
		//--------------------------------
		public CKeyValueList<int, WorkItem> CopyItemList()
		{
			return new CKeyValueList<int, WorkItem>(this.itemList);
		}

		//--------------------------------
		//	[USERWORK]Stamina ステータス設定
		//--------------------------------
		public int Stamina { get { return this.stamina; } }
		public void SetStamina(int value)
		{
			// Values outside 0 to StaminaMax are dropped without clamping, so an AddStamina
			// that would overflow leaves stamina unchanged.
			if (0 <= value && value <= CGameSetting.StaminaMax)
			{
				this.stamina = value;
			}
		}

		public void AddStamina(int value)
		{
			this.SetStamina(this.stamina + value);
		}

		public bool IsStaminaMax()
		{
			return (this.stamina == CGameSetting.StaminaMax);
		}

		//--------------------------------
		//	[USERWORK]RaidStamina ステータス設定
		//--------------------------------
		public int RaidStamina { get { return this.raidStamina; } }
		public void SetRaidStamina(int value)
		{
			// Follows the same rule as SetStamina: out-of-range values are ignored, and raid
			// stamina shares the StaminaMax cap.
			if (0 <= value && value <= CGameSetting.StaminaMax)
			{
				this.raidStamina = value;
			}
		}

		public void AddRaidStamina(int value)
		{
			this.SetRaidStamina(this.raidStamina + value);
		}

		public bool IsRaidStaminaMax()
		{
			return (this.raidStamina == CGameSetting.StaminaMax);
		}

		//--------------------------------
		//	[USERWORK]Exp ステータス設定
		//--------------------------------
		public int Exp { get { return this.exp; } }
		public void SetExp(int value)
		{
			// Negative values are ignored. So exp 5 followed by AddExp(-10) tries -5 and leaves
			// exp at 5 instead of 0.
			if (0 <= value)
			{
				this.exp = value;
			}
		}

		public void AddExp(int value)
		{
			this.SetExp(this.exp + value);
		}


		//--------------------------------
		//	[USERWORK]GacyaPoint ステータス設定
		//--------------------------------
		public int GacyaPoint { get { return this.gacyaPoint; } }
		public void SetGacyaPoint(int value)
		{
			if (0 <= value)
			{
				this.gacyaPoint = value;
			}
		}

		public void AddGacyaPoint(int value)
		{
			// Like the other Add methods, a result that would go negative is dropped silently, and
			// the caller gets no success flag.
			this.SetGacyaPoint(this.gacyaPoint + value);
		}

		//--------------------------------
		//	[USERWORK]MagicStone ステータス設定
		//--------------------------------
		public int MagicStone { get { return this.magicStone; } }
		public void SetMagicStone(int value)
		{
			if (0 <= value)
			{
				this.magicStone = value;
			}
		}

		public void AddMagicStone(int value)
		{
			// A spend larger than the balance is ignored, leaving magic stones unchanged.
			this.SetMagicStone(this.magicStone + value);
		}

		//--------------------------------
		//	[USERWORK]Medal ステータス設定
		//--------------------------------
		public int Medal { get { return this.medal; } }
		public void SetMedal(int value)
		{
			if (0 <= value)
			{
				this.medal = value;
			}
		}

		public void AddMedal(int value)
		{
			// Follows the same non-negative rule as the other currencies.
			this.SetMedal(this.medal + value);
		}

		//--------------------------------
		//	[USERWORK]GameClear 初回戦闘 
		//--------------------------------
		public bool IsPlayFirstBattle()
		{
			// Tests one bit of clearFlg. Other flags are unaffected.
			return ((this.clearFlg & GameClearFlg.TUTO_FIRST_USER_BATTLE) != 0);
		}

		public void PlayFirstBattle()
		{
			// Sets the bit and then requests a save through GSYS.www_save_req.
			this.clearFlg |= GameClearFlg.TUTO_FIRST_USER_BATTLE;
			GSYS.www_save_req();
		}

		//--------------------------------
		//	[USERWORK]itemList 取得
		//--------------------------------
		public CKeyValueList<int, WorkItem> GetItemList()
		{
			// Records whose itemList is null get an empty list on first access, and that list is
			// kept in the field.
			if (itemList == null)
			{
				itemList = new CKeyValueList<int, WorkItem>();
			}
			return itemList;
		}

		//--------------------------------
		//	[USERWORK]l2DList取得
		//--------------------------------
		public List<int> GetL2DList()
		{
			if (l2DList == null)
			{
				l2DList = new List<int> { 1 };
			}
			return l2DList;
		}

		//--------------------------------
		//	[USERWORK]l2図鑑追加
		//--------------------------------
		public bool AddL2D(int iId)
		{
			// Rejects duplicates. IsContainL2D also rebuilds a null list before the Add below uses
			// it.
			if (IsContainL2D(iId))
			{
				return false;
			}
			l2DList.Add(iId);	
			return true;
		}

		//--------------------------------
		//	[USERWORK]所持L2D数取得
		//--------------------------------
		public int GetL2DNum()
		{
			if (l2DList == null)
			{
				l2DList = new List<int> { 1 };
			}
			return l2DList.Count;
		}

		//--------------------------------
		//	[USERWORK]l2図鑑含有判定
		//--------------------------------
		public bool IsContainL2D(int iId)
		{
			if (l2DList == null)
			{
				l2DList = new List<int> { 1 };
			}
			return l2DList.Contains(iId);
		}
		//--------------------------------
		//	[USERWORK]MagicGirlWork 魔法少女ステータス設定
		//--------------------------------
		public int MagicGirlCnt { get { return this.magicGirlList.Count; } }
		/// <summary>
		/// Over only when the count exceeds the box size. Holding exactly magicGirlBox girls is not
		/// over.
		/// </summary>
		public bool IsMagicGirlOver { get { return (this.magicGirlBox < this.magicGirlList.Count); } }

		//魔法の少女追加
		//戻り値 魔法の少女リストのインデックス
		public int MagicGirlAdd(int aId, int publishNo, DateTime publishDate)
		{
			// Returns the new girl's list position, or -1 when the id is missing from the table.
			// The returned position is one less than the number a party slot would store for her.
			if (PARAM_MAGICGIRL.IsAccess(aId))
			{
				var magicGirl = default(WorkMagicGirl);
				gameSystem._createWorkMagicGirl(out magicGirl, aId, publishNo, publishDate);
				this.magicGirlList.Add(magicGirl);
				return (this.MagicGirlCnt - 1);
			}
			return -1;
		}

		//魔法の少女指定削除
		/*魔法の少女削除と同時に編成情報もずらす*/
		public bool MagicGirlRemoveAt(int aIndex)
		{
			// First releases the girl's free magic. It then fixes every party: slots equal to
			// aIndex + 1 become 0, and larger numbers drop by one. For example, removing index 2
			// clears slots holding 3 and turns 5 into 4. The list entry is removed last.
			if (aIndex < this.magicGirlList.Count)
			{
				// Free Magicは全て外す
				foreach (int i in this.magicGirlList[aIndex].freeMagic)
				{
					if (0 < i)
					{
						// Converts the 1-based slot value into a magicList index and clears that
						// magic's equip flag. The girl's own slots are not cleared because her
						// record is being discarded.
						this.MagicSetEquip(i - 1, false);
					}
				}

				// Party情報中の、削除する(aIndex + 1)は消す
				// 添え字(aIndex + 1)より大きい番号はインデックスをずらす
				for (int iParty = 0; iParty < this.partyArray.Length; ++iParty)
				{
					for (int iPartyMem = 0; iPartyMem < this.partyArray[iParty].member.Length; ++iPartyMem)
					{
						if (this.partyArray[iParty].member[iPartyMem] == aIndex + 1)
						{
							this.partyArray[iParty].member[iPartyMem] = 0;
						}
						else if (aIndex + 1 < this.partyArray[iParty].member[iPartyMem])
						{
							this.partyArray[iParty].member[iPartyMem]--;
						}
					}
				}

				// 魔法少女リストから削除
				this.magicGirlList.RemoveAt(aIndex);

				return true;
			}
			return false;
		}

		//--------------------------------
		//	[USERWORK]MagicGirlWork 魔法の少女全消去
		//--------------------------------
		public void MagicGirlClear()
		{
			// Removes from the last girl to the first, so each removal leaves the lower indices
			// valid. In the end every party slot is 0.
			for(int i=this.magicGirlList.Count-1; 0<=i; --i)
			{
				this.MagicGirlRemoveAt (i);
			}
		}

		//魔法の少女ID取得
		public int MagicGirlId(int aIndex)
		{
			// Returns 0 for an out-of-range index or an id missing from the table. MagicGirlAttr
			// and MagicGirlSaleExp treat 0 as missing.
			if (0 <= aIndex && aIndex < this.magicGirlList.Count)
			{
				var id = this.magicGirlList[aIndex].id;
				if (PARAM_MAGICGIRL.IsAccess(id))
				{
					return id;
				}
			}
			return 0;
		}

		//魔法の少女 覚醒前ID取得
		public int MagicGirlBeforeId(int aIndex)
		{
			if (0 <= aIndex && aIndex < this.magicGirlList.Count)
			{
				var id = this.magicGirlList[aIndex].beforeId;
				if (PARAM_MAGICGIRL.IsAccess(id))
				{
					return id;
				}
			}
			return 0;
		}

		public MagickAttr MagicGirlAttr(int aIndex)
		{
			int id = MagicGirlId(aIndex);
			if (id != 0)
			{
				return PARAM_MAGICGIRL[id].attr;
			}
			return MagickAttr.Nothing;
		}

		public int MagicGirlLevel(int aIndex)
		{
			if (0 <= aIndex && aIndex < this.magicGirlList.Count)
			{
				return this.magicGirlList[aIndex].level;
			}
			// An out-of-range index reports level 1.
			return 1;
		}

		public int MagicGirlLevelUp(int aIndex, int aUp)
		{
			if (0 <= aIndex && aIndex < this.magicGirlList.Count)
			{
				// The list indexer returns a copy of the struct, so the changed copy must be
				// written back. Without the write-back, the level change would be lost.
				var magicgirl = this.magicGirlList[aIndex];
				var value = magicgirl.LevelUp(aUp);
				this.magicGirlList[aIndex] = magicgirl;

				// Passes the girl's id and her new level on to MagicGirlMaxLevelUpdate.
				this.MagicGirlMaxLevelUpdate(this.MagicGirlId(aIndex), value);
				return value;
			}
			return 1;
		}

		//魔法の少女名称取得
		public string MagicGirlName(int aIndex)
		{
			if (0 <= aIndex && aIndex < this.magicGirlList.Count)
			{
				var id = this.magicGirlList[aIndex].id;
				if (PARAM_MAGICGIRL.IsAccess(id))
				{
					return PARAM_MAGICGIRL[id].name;
				}
			}
			// Returned for an out-of-range index or an unknown id.
			return "？？？？？";
		}

		//図鑑フラグ
		public bool IsMagicGirlNew(int aId)
		{
			// A girl counts as new when her pictureBookNo is not yet reported by IsGirlCatalogue.
			if (PARAM_MAGICGIRL.IsAccess(aId) 
				&& !IsGirlCatalogue(PARAM_MAGICGIRL[aId].pictureBookNo)
				)
			{
				return true;
			}
			return false;
		}

		//ロック取得
		public bool IsMagicGirlLock(int aIndex)
		{
			if (0 <= aIndex && aIndex < this.magicGirlList.Count)
			{
				return this.magicGirlList[aIndex].isLock;
			}
			return false;
		}

		public void MagicGirlFlipLock(int aIndex)
		{
			if (0 <= aIndex && aIndex < this.magicGirlList.Count)
			{
				var magicgirl = this.magicGirlList[aIndex];
				magicgirl.FlipLock(false);
				this.magicGirlList[aIndex] = magicgirl;
			}
		}

		public void MagicGirlSetLock(int aIndex, bool isLock)
		{
			if (0 <= aIndex && aIndex < this.magicGirlList.Count)
			{
				var magicgirl = this.magicGirlList[aIndex];
				magicgirl.SetLock(isLock);
				this.magicGirlList[aIndex] = magicgirl;
			}
		}

		//売却時に入手できる魔法の本の経験値量取得
		public int MagicGirlSaleExp(int aIndex)
		{
			int id = MagicGirlId(aIndex);
			if (PARAM_MAGICGIRL.IsAccess(id))
			{
				int price = PARAM_MAGICGIRL[id].sellPrice;
				// The amount is the table's sellPrice times the girl's level. For example, a price
				// of 100 at level 12 gives 1200.
				return price * this.magicGirlList[aIndex].level;
			}
			return 0;
		}


		//EX魔法フラグ
		public bool IsExtendMagic(int aIndex)
		{
			if (0 <= aIndex && aIndex < this.magicGirlList.Count)
			{
				return this.magicGirlList[aIndex].isFreeMagicExt;
			}
			return false;
		}

		//覚醒可能数
		public int GetAwakableNum()
		{
			int ret = 0;
			for (int i = 0; i < this.magicGirlList.Count; ++i)
			{
				// Counts the girls for which IsCanMagicGirlAwake is true.
				if (IsCanMagicGirlAwake(i))
				{
					ret++;
				}
			}
			return ret;
		}
		
		//自分自身の魔法レベル取得
		public int NativeMagicLevel(int aIndex)
		{
			if (0 <= aIndex && aIndex < this.magicGirlList.Count)
			{
				return this.magicGirlList[aIndex].magicLv;
			}
			return CGameSetting.LevelMin;
		}

		//自分自身の魔法レベルアップ
		public int NativeMagicLevelUp(int aIndex, int aUp = 1)
		{
			if (0 <= aIndex && aIndex < this.magicGirlList.Count)
			{
				var magicgirl = this.magicGirlList[aIndex];
				// Writes the copy back, then returns the stored magicLv, which is unchanged when
				// the level-up failed.
				magicgirl.NativeMagicLevelUp(aUp);
				this.magicGirlList[aIndex] = magicgirl;
				return this.magicGirlList[aIndex].magicLv;
			}
			return CGameSetting.MagicLevelMin;
		}
		public bool IsNativeMagicLevelUp(int aIndex)
		{
			if (0 <= aIndex && aIndex < this.magicGirlList.Count)
			{
				return this.magicGirlList[aIndex].IsNativeMagicLevelUp();
			}
			return false;
		}

		//フリー魔法の装備中の魔法のIndex取得
		public int FreeMagicIndex(int aIndex, int aNo)
		{
			// aNo is checked against the array length FreeMagicMax, not against the usable count.
			// The stored 1-based value becomes a 0-based magicList index, and -1 means an empty or
			// invalid slot.
			if (0 <= aIndex && aIndex < this.magicGirlList.Count && 0 <= aNo && aNo < CGameSetting.FreeMagicMax)
			{
				int magicnum = this.magicGirlList[aIndex].freeMagic[aNo];
				if (0 < magicnum && magicnum <= this.magicList.Count)
				{
					return magicnum - 1;
				}
			}
			return -1;
		}

		//フリー魔法の装備数取得
		public int FreeMagicMax(int aIndex)
		{
			if (0 <= aIndex && aIndex < this.magicGirlList.Count)
			{
				return this.magicGirlList[aIndex].GetFreeMagicMax;
			}
			return 1;
		}

		//フリー魔法の装備中の魔法のID取得
		public int FreeMagicId(int aIndex, int aNo)
		{
			// An empty slot passes -1 on to MagicId and MagicLevel.
			return this.MagicId(this.FreeMagicIndex(aIndex, aNo));
		}

		public int FreeMagicLevel(int aIndex, int aNo)
		{
			return this.MagicLevel(this.FreeMagicIndex(aIndex, aNo));
		}

		//フリー魔法の装備を強制的に付け外す
		public void ForceEquipMagicOn(int aGirlIdx, int aMagicIdx, int aEquipId)
		{
			// Releases whatever sits in the slot, then stores aMagicIdx + 1. No write-back is
			// needed because freeMagic is an array shared with the list's copy. This method sets
			// no isEquip flag on the new magic.
			if (this.magicGirlList.Count > 0)
			{
				this.ForceEquipMagicOff(aGirlIdx, aEquipId);
				this.magicGirlList[aGirlIdx].freeMagic[aEquipId] = (aMagicIdx + 1);
			}
		}

		public void ForceEquipMagicOff(int aGirlIdx, int aEquipId)
		{
			if (this.magicGirlList.Count > 0)
			{
				// Reads the slot's magic index, clears the slot, and clears that magic's equip
				// flag.
				if (this.magicGirlList[aGirlIdx].freeMagic[aEquipId] != 0)
				{
					int magicIdx = this.magicGirlList[aGirlIdx].freeMagic[aEquipId] - 1;
					this.magicGirlList[aGirlIdx].freeMagic[aEquipId] = 0;
					this.MagicSetEquip(magicIdx, false);
				}
			}
		}
		//フリー魔法を装備していたら、全てオフ
		public void ForceEquipMagicAllOff(int aGirlIdx)
		{
			// Loops over the whole slot array, including the +1 extension slot.
			if (this.magicGirlList.IsAccess(aGirlIdx))
			{
				for (int equipid=0; equipid<this.magicGirlList[aGirlIdx].freeMagic.GetCount(); ++equipid)
				{
					this.ForceEquipMagicOff(aGirlIdx, equipid);
				}
			}
		}

		//アビリティの装備中のアビリティのID取得
		public int AbilityId(int aIndex, int aNo)
		{
			if (0 <= aIndex && aIndex < this.magicGirlList.Count && 0 <= aNo && aNo < CGameSetting.AbilityMax)
			{
				// Returns the raw ability id, with 0 for an empty slot or an out-of-range index.
				return this.magicGirlList[aIndex].ability[aNo];
			}
			return 0;
		}

		public int AbilityLevel(int aIndex, int aNo)
		{
			if (0 <= aIndex && aIndex < this.magicGirlList.Count && 0 <= aNo && aNo < CGameSetting.AbilityMax)
			{
				return this.magicGirlList[aIndex].abilityLv[aNo];
			}
			// An out-of-range index or slot reports level 1.
			return 1;
		}
	}
	#endregion
}
