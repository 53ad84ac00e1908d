using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EasyJSONU;

public partial class gameSystem
{
	//-------------------------------------------------------------------------
	//	マスターデータ表
	//-------------------------------------------------------------------------
	public static Dictionary<int, ParamAction> PARAM_ACTION;
	public static Dictionary<int, ParamItem> PARAM_ITEM;
	public static Dictionary<int, ParamMagicGirl> PARAM_MAGICGIRL;
	public static Dictionary<int, ParamEnemy> PARAM_ENEMY;
	public static Dictionary<int, EnemySet> PARAM_ENEMY_SET;
	public static Dictionary<int, Dictionary<int, List<AIActionTbl>>> PARAM_AI_ACTION;
	public static Dictionary<int, List<AIConditionTbl>> PARAM_AI_CONDITION;
	public static Dictionary<int, ParamReward> PARAM_REWARD;
	public static Dictionary<int, ParamRaidRewardSet> PARAM_RAID_REWARD_SET;
	public static Dictionary<int, ParamQuest> PARAM_QUEST;
	public static Dictionary<int, ParamStage> PARAM_STAGE;
	public static Dictionary<int, ParamWorld> PARAM_WORLD;
	public static Dictionary<int, ParamShop> PARAM_SHOP;
	public static Dictionary<int, ParamSphereEff> PARAM_SPHERE_EFFECT;
	public static Dictionary<int, ParamMemorysRecord> PARAM_MEMORYS_RECORD;
	public static Dictionary<int, ParamBupGirl> PARAM_BUP_GIRL;
	public static Dictionary<int, ParamGacya> PARAM_GACYA;
	public static Dictionary<int, ParamTips> PARAM_TIPS;
	public static Dictionary<int, ParamL2D> PARAM_L2D;

	// server column name -> field path, for the lists the server sends
	public static Dictionary<string, ParamConvData> ParamEnemyNameConvDic;
	public static Dictionary<string, ParamConvData> StageNameConvDic;

	public static EffectAbilityTypeSetting[] EFE_ABI_TYPE_SETTING;

	public static string[] chr_name_tbl;
	public static string[] item_nam_tbl;
	public static string[] item_setumei_tbl;

	// tips shown while loading: the ids still to show, the next one, the ids shown, and timers
	public static List<int> TipsList;
	public static int TipsIndex;
	public static List<int> OldTipsList;
	public static float TipsCount;
	public static float TipsFontCount;

	// the last parameter load error, or null
	public string param_err;

	static bool ZeroIgnorePred(string aVal)
	{
		int no;
		return int.TryParse(aVal, out no) && no == 0;
	}

	// The text of a downloaded parameter sheet (download_file_csv_req stores <name>.csv there).
	public string get_csv_data(string aName)
	{
		return File.ReadAllText(Path.Combine(Application.persistentDataPath, aName + ".csv"));
	}

	// Puts the rows of a server list into aDic by id, over the rows it has (all cleared first if aIsClr).
	private void AddParameter<T>(ArrayList aList, bool aIsClr, Dictionary<int, T> aDic, Dictionary<string, ParamConvData> aConv) where T : new()
	{
		if (aIsClr)
		{
			aDic.Clear();
		}
		foreach (object item in aList)
		{
			IDictionary row = item as IDictionary;
			if (row == null)
			{
				continue;
			}
			object obj = ParseCsvBase.SetRow(new T(), row, aConv);
			int id = (int)typeof(T).GetField("id").GetValue(obj);
			T old;
			if (aDic.TryGetValue(id, out old))
			{
				obj = ParseCsvBase.SetRow(old, row, aConv);
			}
			aDic[id] = (T)obj;
		}
	}

	// Checks that the tables point at rows that exist; true (and param_err set) when one does not.
	public bool ParameterCheck()
	{
		var err = new System.Text.StringBuilder();
		foreach (var girl in PARAM_MAGICGIRL.Values)
		{
			if (girl.magic != 0 && !PARAM_ACTION.ContainsKey(girl.magic)) err.AppendLine("MagicGirlParam " + girl.id + ": magic " + girl.magic);
			if (girl.awakeId != 0 && !PARAM_MAGICGIRL.ContainsKey(girl.awakeId)) err.AppendLine("MagicGirlParam " + girl.id + ": awakeId " + girl.awakeId);
		}
		foreach (var world in PARAM_WORLD.Values)
		{
			foreach (int id in world.stageArray)
			{
				if (!PARAM_STAGE.ContainsKey(id)) err.AppendLine("WorldParam " + world.id + ": stage " + id);
			}
		}
		foreach (var stage in PARAM_STAGE.Values)
		{
			foreach (int id in stage.questArray)
			{
				if (!PARAM_QUEST.ContainsKey(id)) err.AppendLine("StageParam " + stage.id + ": quest " + id);
			}
		}
		foreach (var enemy in PARAM_ENEMY.Values)
		{
			foreach (int id in enemy.magicArray)
			{
				if (!PARAM_ACTION.ContainsKey(id)) err.AppendLine("EnemyParam " + enemy.id + ": magic " + id);
			}
		}
		if (err.Length == 0)
		{
			return false;
		}
		param_err = err.ToString();
		return true;
	}
}
