using System;

public partial class gameSystem
{
	//-------------------------------------------------------------------------
	//	ワールド・ステージ・クエスト (WorldParam, StageParam, QuestParam)
	//	A row with no endDate has no end.
	//-------------------------------------------------------------------------
	static bool isInTime(DateTime aStart, DateTime aEnd, DateTime aNow)
	{
		return aStart <= aNow && (aEnd == default(DateTime) || aNow < aEnd);
	}

	public class ParamWorld
	{
		public int id;
		public string name = "";
		public bool isRelease;
		public WorldType type;
		public DateTime startDate;
		public DateTime endDate;
		public int thumbNo;
		public int pictNo;
		public int order;
		public int dispPrio;
		public int[] stageArray = new int[0];

		public bool IsStartEndTime(DateTime aNow)
		{
			return isInTime(startDate, endDate, aNow);
		}

		public bool IsActive()
		{
			return isRelease && IsStartEndTime(DateTime.Now);
		}
	}

	public class ParamStage
	{
		public int id;
		public string name = "";
		public bool isRelease;
		public StageEvent eventType;
		public bool isSolo = true;
		public int iconX;					// place on the world map
		public int iconY;
		public int usePoint;				// its event's slot + 1 (event points, raid clears); 0: none
		public DateTime startDate;
		public DateTime endDate;
		public int order;
		public int dispPrio;
		public int[] questArray = new int[0];

		public bool IsStartEndTime(DateTime aNow)
		{
			return isInTime(startDate, endDate, aNow);
		}

		public bool IsActive()
		{
			return isRelease && IsStartEndTime(DateTime.Now);
		}
	}

	public class ParamQuest
	{
		public int id;
		public string name = "";
		public bool isRelease;
		public QuestLevel level;
		public int order;
		public int dispPrio;
		public int openLv;					// the girl's level it needs (character stories)
		public int chrStoryLv;
		public int raidLimitLv;
		public int stamina;
		public int raidStamina;
		public MagickAttr attr1;			// attributes of its enemies, for the list
		public MagickAttr attr2;
		public int waveNum;					// 0: a story with no battle
		public int[] enemySetArray = new int[0];	// its waves when the server sends none
		public int nextId;
		public string startScriptId = "0";	// event scripts before and after ("0": none)
		public string endScriptId = "0";
		public int bgmId;
		public int changeBgmId;
		public int stageModelNo;
		public int elementMax;
		public bool isHideAction;
		public bool isWaitDisable;
		public DateTime startDate;
		public DateTime endDate;

		public bool IsActive()
		{
			return isRelease && isInTime(startDate, endDate, DateTime.Now);
		}

		public bool IsBattle()
		{
			return waveNum > 0;
		}
	}

	//-------------------------------------------------------------------------
	//	一覧表示用: one line of the world, stage or quest list
	//-------------------------------------------------------------------------
	public struct WorldList
	{
		public int id;
		public string name;
		public int order;
		public int dispPrio;

		public WorldList(int aId)
		{
			ParamWorld p = PARAM_WORLD[aId];
			id = aId;
			name = p.name;
			order = p.order;
			dispPrio = p.dispPrio;
		}
	}

	public struct StageList
	{
		public int id;
		public string name;
		public int order;
		public int dispPrio;
		public TimeSpan remainTime;			// until the stage ends (zero: no end)

		public StageList(int aId)
		{
			ParamStage p = PARAM_STAGE[aId];
			id = aId;
			name = p.name;
			order = p.order;
			dispPrio = p.dispPrio;
			remainTime = (p.endDate == default(DateTime)) ? TimeSpan.Zero : p.endDate - DateTime.Now;
		}
	}

	public struct QuestList
	{
		public int id;
		public string name;
		public int order;
		public int dispPrio;
		public int openLv;
		public int stamina;
		public int raidStamina;
		public MagickAttr attr1;
		public MagickAttr attr2;

		public QuestList(int aId)
		{
			ParamQuest p = PARAM_QUEST[aId];
			id = aId;
			name = p.name;
			order = p.order;
			dispPrio = p.dispPrio;
			openLv = p.openLv;
			stamina = p.stamina;
			raidStamina = p.raidStamina;
			attr1 = p.attr1;
			attr2 = p.attr2;
		}
	}
}
