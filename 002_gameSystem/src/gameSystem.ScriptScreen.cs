/*
 * Runs story-only quests through the script screen, shows the earlier script lines in a scroll
 * list, and answers world, stage and quest questions from PARAM_WORLD, PARAM_STAGE and PARAM_QUEST
 * together with the user's clear record. md_adv_quest_ctrl is polled until it returns true. Its
 * phase 0 either starts the quest's opening script or clears the quest at once, and its phase 1
 * drives the script to its end and then records the clear unless the script was broken off. A
 * clear also adds to raid-clear counts or memory books, depending on the stage's scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//	スクリプト画面（412～414）、ADVクエスト（411）、ワールドの状態、スタミナタイマー
public partial class gameSystem
{
	private static string call_event_id;
	private static int return_event_phase;
	private static Action<int> scr_cb;
	private static int scr_cb_para;
	private int _scriptPhase;
	private bool _scriptIsBreak;
	private CScrollList m_LogList;
	private int m_iLogNum;
	private int[] m_aiMsgIndex;
	private int m_iWinCount;
	private int _advQuestPhase;
	private MdTapTbl[] _md_script_skip_tap = {
		new MdTapTbl(1002, 0, 22, 10, ETapNew.Diamond, ETapNewState.Positive, "スキップ", null, 18, 0, -1)
	};
	private MdTapTbl[] _md_script_log_tap = {
		new MdTapTbl(860, 0, 23, 11, ETapNew.Diamond, ETapNewState.Positive, "ログを表示", null, 18, 0, -1)
	};
	//	[0] はい（13、ダウンロード中は押せない） [1] いいえ（12）
	private MdTapTbl[] _md_script_yesno_tap = {
		new MdTapTbl(CLayoutSetting.DialogYesX, CLayoutSetting.DialogBtnY, 25, 13, ETapNew.Square, ETapNewState.Positive, Msg.MSG.dialog_ok, null, 22, 0, -1),
		new MdTapTbl(CLayoutSetting.DialogNoX, CLayoutSetting.DialogBtnY, 24, 12, ETapNew.Square, ETapNewState.Negative, Msg.MSG.dialog_cancel, null, 22, 0, -1)
	};

	private void md_script_init(GameLib app, string scr_id)
	{
		md_script_init(app, scr_id, null, 0);
	}

	//	これまでのセリフの一覧を出す
	private void StartLogList()
	{
		// A null message list gives an empty log rather than an error, and each row maps in order
		// onto one entry of m_MsgList.
		int cnt = (m_MsgList != null) ? m_MsgList.Count : 0;
		m_aiMsgIndex = new int[cnt];
		for (int i = 0; i < cnt; i++) m_aiMsgIndex[i] = i;
		m_iLogNum = cnt;
		m_LogList.Init(96, 64, 944, 392, 944, 96, cnt, KEY_DIR_10, _drawLogList, false);
		m_LogList.SetScrollBar(true, 1048, 392, false);
	}
	private void _drawLogList(int aIdx, int aX, int aY, bool aIsSelect)
	{
		// Ignores rows that the scroll list asks for beyond the index table.
		if (m_aiMsgIndex == null || aIdx < 0 || aIdx >= m_aiMsgIndex.Length) return;
		int i = m_aiMsgIndex[aIdx];
		mdStringSize(KEY_DIR_8);
		mdStringColor(unchecked((int)0xffcfcfcf));
		// A message with no matching name entry is drawn without a name line.
		if (m_NameList != null && i < m_NameList.Count) mdStringDraw(m_NameList[i], aX, aY, 0);
		mdStringSize(KEY_DIR_10);
		mdStringColor(-1);
		mdStringDraw(m_MsgList[i], aX + KEY_DIR_8, aY + KEY_DIR_20, 0);
	}

	//	ストーリーだけのクエスト：開始スクリプトを流してクリアにする
	private bool md_adv_quest_ctrl()
	{
		GameLib app = gameLibWork;
		switch (_advQuestPhase)
		{
		case 0:
			{
				// A null id means the quest has no opening script, so the quest is cleared at once
				// and nothing is shown.
				string id = mdBattleStartScriptId();
				if (id == null)
				{
					mdWorkQuestClear(_mdBtlRet.worldId, _mdBtlRet.stageId, _mdBtlRet.questId, _mdBtlRet.girlId);
					return true;
				}
				md_script_init(app, id, null, 0);
				_advQuestPhase = 1;
			}
			break;
		case 1:
			if (md_script_ctrl(app))
			{
				md_script_exit(app);
				// The phase is reset before returning, so the next story quest starts again at
				// phase 0.
				_advQuestPhase = 0;
				// When _scriptIsBreak is set, the quest stays uncleared and nothing is saved, yet
				// the method still returns true to end the quest.
				if (!_scriptIsBreak)
				{
					mdWorkQuestClear(_mdBtlRet.worldId, _mdBtlRet.stageId, _mdBtlRet.questId, _mdBtlRet.girlId);
					CServerBridge.Save(false);
				}
				return true;
			}
			break;
		}
		return false;
	}

	//---------------------------------------------------------------
	//	ワールド
	//---------------------------------------------------------------
	public static Dictionary<string, ParamConvData> WorldNameConvDic;

	/// <summary>
	/// Character and main worlds are decided by the world type alone. For other worlds, the stage's
	/// event type picks raid, point or plain event, and an unknown world or stage id gives Error.
	/// </summary>
	private EStageScene mdWorkGetStageScene(int aWorldId, int aStageId)
	{
		if (!ArrayExtension.IsAccess(PARAM_WORLD, aWorldId) || !ArrayExtension.IsAccess(PARAM_STAGE, aStageId)) return EStageScene.Error;
		if (PARAM_WORLD[aWorldId].type == WorldType.Chr) return EStageScene.ChrStory;
		if (PARAM_WORLD[aWorldId].type == WorldType.Main) return EStageScene.MainStory;
		switch (PARAM_STAGE[aStageId].eventType)
		{
		case StageEvent.Raid: return EStageScene.EventRaid;
		case StageEvent.Point: return EStageScene.EventPoint;
		}
		return EStageScene.Event;
	}

	/// <summary>
	/// A world is open when it is released itself or when any of its stages is open, and a stage in
	/// turn looks at its quests, so one opened quest opens both its stage and its world.
	/// </summary>
	public bool mdWorkIsOpenWorld(int aWorldId)
	{
		if (!ArrayExtension.IsAccess(PARAM_WORLD, aWorldId)) return false;
		ParamWorld w = PARAM_WORLD[aWorldId];
		if (w.isRelease) return true;
		foreach (int stage in w.stageArray) if (mdWorkIsOpenStage(stage)) return true;
		return false;
	}
	public bool mdWorkIsOpenStage(int aStageId)
	{
		if (!ArrayExtension.IsAccess(PARAM_STAGE, aStageId)) return false;
		ParamStage s = PARAM_STAGE[aStageId];
		if (s.isRelease) return true;
		foreach (int quest in s.questArray) if (mdWorkIsOpenQuest(quest)) return true;
		return false;
	}
	//	最初から開いているか、前のクエストをクリアしていれば開く
	public bool mdWorkIsOpenQuest(int aQuestId)
	{
		// Checks every quest whose nextId points here, so a quest with several predecessors opens
		// as soon as any one of them is cleared.
		if (!ArrayExtension.IsAccess(PARAM_QUEST, aQuestId)) return false;
		if (PARAM_QUEST[aQuestId].isRelease || _workUser.IsQuestClear(aQuestId)) return true;
		foreach (ParamQuest q in PARAM_QUEST.Values)
		{
			if (q.nextId == aQuestId && _workUser.IsQuestClear(q.id)) return true;
		}
		return false;
	}

	//	クエストをクリアにする。初めてなら true
	private bool mdWorkQuestClear(int aWorldId, int aStageId, int aQuestId, int aGirlId)
	{
		if (!ArrayExtension.IsAccess(PARAM_QUEST, aQuestId)) return false;
		bool first = _workUser.QuestClear(aQuestId);
		switch (mdWorkGetStageScene(aWorldId, aStageId))
		{
		case EStageScene.EventRaid:		// レイドの勝ちを、ステージのイベント枠に数える
			// usePoint stores the slot plus 1, so 0 becomes -1 and is skipped. Example: usePoint 3
			// increments raidClearArray[2].
			int no = PARAM_STAGE[aStageId].usePoint - 1;
			if (0 <= no && no < _workUser.raidClearArray.Length) _workUser.raidClearArray[no]++;
			break;
		case EStageScene.ChrStory:		// キャラクターストーリーを初めて読み終えた: その子 (世界の ID が魔法少女の ID) の思い出が一冊
			if (first) _workUser.MemoryBookRead(aWorldId);
			break;
		}
		return first;
	}

	//	勝ったクエストのイベントポイントを、そのステージのイベント枠 (usePoint - 1) に
	public void mdWorkEventPointAdd(int aPoint)
	{
		// An unknown stage gives -1, and the range check below ignores it along with any slot past
		// the end of eventPointArray.
		int no = ArrayExtension.IsAccess(PARAM_STAGE, _mdBtlRet.stageId) ? PARAM_STAGE[_mdBtlRet.stageId].usePoint - 1 : -1;
		if (0 <= no && no < _workUser.eventPointArray.Length) _workUser.eventPointArray[no] += aPoint;
	}

	//	残り時間を一フレーム分減らす（0 は期限なし）
	public TimeSpan mdRemainTimeUpdate(TimeSpan aRemain)
	{
		// Zero or a negative span means no limit and is returned unchanged.
		if (aRemain <= TimeSpan.Zero) return aRemain;
		TimeSpan t = aRemain - TimeSpan.FromSeconds(Time.deltaTime);
		// A running timer that would reach zero is held at one tick instead, so it never turns
		// into the zero that means no limit. Example: 0.5 s left with a 0.7 s frame gives 1 tick.
		return (t > TimeSpan.Zero) ? t : TimeSpan.FromTicks(1);
	}
	public string mdRemainTimeString(TimeSpan aRemain)
	{
		// Shows only the largest whole unit, truncated: 1 day 23 hours reads as 1 day, 59 min 59 s
		// reads as 59 minutes, and the one-tick remainder reads as 0 minutes.
		if (aRemain.TotalDays >= 1) return string.Format("{0}日", (int)aRemain.TotalDays);
		if (aRemain.TotalHours >= 1) return string.Format("{0}時間", (int)aRemain.TotalHours);
		return string.Format("{0}分", Math.Max((int)aRemain.TotalMinutes, 0));
	}

	//---------------------------------------------------------------
	//	スタミナタイマー
	//---------------------------------------------------------------
	private CTimer _staminaTimer;
	private CTimer _raidStaminaTimer;
	private bool _isTimerInit;
	private EZ_TIMER_SEQ m_eStep;
	private DateTime m_LastCheckTime;
	private static int DZ_JUST_CHECK_TIME;
	private static int DZ_LAST_CHECK_TIME;
	private static int mdTimeUpdate_free;
}
