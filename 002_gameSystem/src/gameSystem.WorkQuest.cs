/*
 * MakeData builds one quest's play state. It looks up the world, stage and quest, keeps the four
 * seed words, and registers any enemy parameter and model rows it is given. It then builds the
 * waves from the server's list, or from the quest's enemy sets when that list is null. It also
 * resets the wave, save flag and retry count, so a newly made quest cannot be resumed. IsCanResume
 * checks the saved fields against the current user and the wave count. WorkWave labels itself by
 * whether it holds a boss. WorkEnemyDetail copies one server enemy record.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public partial class gameSystem
{
	//-------------------------------------------------------------------------
	//	クエストWORK: one quest being played, its waves and party; kept in the save
	//	so an interrupted battle can resume
	//-------------------------------------------------------------------------
	public class WorkQuest
	{
		public ParamWorld paramWorld;
		public ParamStage paramStage;
		public ParamQuest paramQuest;
		public int usePoint;
		public uint __Rx;					// the battle's random seed
		public uint __Ry;
		public uint __Rz;
		public uint __Rw;
		public WorkWave[] waveArray = new WorkWave[0];
		public List<PhotonBridgeMagickGirlData> magicGirlList = new List<PhotonBridgeMagickGirlData>();
		public WorkFriend helper;
		public CBtlToResultArg resultArg = new CBtlToResultArg();
		// the battle's save
		public bool isSaveDataEnable;
		public int saveDataVer;
		public int userId;
		public int wave;
		public int playerSerialNo;
		public int retryCnt;
		public List<int> dropCnt = new List<int> { 0, 0, 0 };
		public List<CBtlCharParamSave> paramSave = new List<CBtlCharParamSave>();

		// aWaveList: the waves the server sent (null: the quest's enemy sets); aParamList and
		// aModelList: the enemy parameters and models they use, rows of server columns.
		public void MakeData(int aWorldId, int aStageId, int aQuestId, int aUsePoint, uint aRx, uint aRy, uint aRz, uint aRw, GSYS.WAVE[] aWaveList, ArrayList aParamList, ArrayList aModelList)
		{
			paramWorld = PARAM_WORLD[aWorldId];
			paramStage = PARAM_STAGE[aStageId];
			paramQuest = PARAM_QUEST[aQuestId];
			usePoint = aUsePoint;
			__Rx = aRx;
			__Ry = aRy;
			__Rz = aRz;
			__Rw = aRw;
			gameSystem g = Renvitor.Wk.game_system;
			// Runs before the waves are built, because WorkEnemyDetail looks up enemy params and
			// models as it is constructed.
			if (aParamList != null)
			{
				g.AddParamEnemyParameter(aParamList, false);
			}
			if (aModelList != null)
			{
				g.AddEnemyModelParameter(aModelList, false);
			}
			var waves = new List<WorkWave>();
			if (aWaveList != null)
			{
				foreach (GSYS.WAVE w in aWaveList)
				{
					// Null or empty waves are skipped, so waveArray can be shorter than aWaveList.
					// For example, three waves with enemy_num 0 in the middle one give two waves.
					if (w == null || w.enemy_num <= 0)
					{
						continue;
					}
					var enemies = new List<WorkEnemyDetail>();
					// Bounded by both enemy_num and the table length, and null slots are skipped.
					// With enemy_num 5 and a 3-long table, at most 3 enemies are added.
					for (int i = 0; i < w.enemy_num && i < w.ene_tbl.Length; i++)
					{
						if (w.ene_tbl[i] != null)
						{
							enemies.Add(new WorkEnemyDetail(w.ene_tbl[i]));
						}
					}
					waves.Add(new WorkWave(enemies.ToArray()));
				}
			}
			else
			{
				// A set id missing from PARAM_ENEMY_SET is skipped, so that wave is dropped rather
				// than left empty.
				foreach (int setId in paramQuest.enemySetArray)
				{
					EnemySet set;
					if (!PARAM_ENEMY_SET.TryGetValue(setId, out set))
					{
						continue;
					}
					var enemies = new List<WorkEnemyDetail>();
					for (int i = 0; i < set.paramId.Length; i++)
					{
						// Position, isHide and the drop fields are not filled, so they keep WENE's
						// default values.
						var ene = new GSYS.WENE();
						ene.paramId = set.paramId[i];
						ene.modelId = set.modelId.SafeGet(i, set.paramId[i]);
						ene.level = set.level.SafeGet(i, 1);
						ene.aiActionNo = set.aiActionNo.SafeGet(i, 0);
						ene.aiConditionNo = set.aiConditionNo.SafeGet(i, 0);
						ene.isBoss = set.isBoss.SafeGet(i, 0);
						enemies.Add(new WorkEnemyDetail(ene));
					}
					waves.Add(new WorkWave(enemies.ToArray()));
				}
			}
			// The wave is reset to the first. isSaveDataEnable is cleared, so IsCanResume stays
			// false until a battle save sets it again.
			waveArray = waves.ToArray();
			wave = 0;
			isSaveDataEnable = false;
			retryCnt = 0;
		}

		public void MagicGirlClear()
		{
			magicGirlList.Clear();
		}

		public void MagicGirlAdd(PhotonBridgeMagickGirlData aGirl)
		{
			magicGirlList.Add(aGirl);
		}

		// A saved battle of this player, of this save format, still in its waves.
		public bool IsCanResume()
		{
			// Only save format 3 is accepted. The wave must still be inside the array: with 3
			// waves, wave 2 can resume but wave 3 cannot.
			return isSaveDataEnable && saveDataVer == 3
				&& userId == Renvitor.Wk.game_system._workUser.id
				&& paramQuest != null && wave < waveArray.GetCount();
		}
	}

	//-------------------------------------------------------------------------
	//	ウェーブWORK
	//-------------------------------------------------------------------------
	public class WorkWave
	{
		public WorkEnemyDetail[] enemyArray = new WorkEnemyDetail[0];
		public int bgmId;					// below 2: the quest's
		public EncntText text;

		public WorkWave()
		{
		}

		/// <summary>
		/// The label is Zako unless any enemy has a non-zero isBoss. The loop does not stop at the
		/// first boss, but the result is the same.
		/// </summary>
		public WorkWave(WorkEnemyDetail[] aEnemies)
		{
			enemyArray = aEnemies;
			text = EncntText.Zako;
			foreach (var e in aEnemies)
			{
				if (e.isBoss != 0)
				{
					text = EncntText.Boss;
				}
			}
		}
	}

	//-------------------------------------------------------------------------
	//	敵WORK: one enemy of a wave
	//-------------------------------------------------------------------------
	public class WorkEnemyDetail
	{
		public ParamEnemy param;
		public EnemyModel model;
		public int level;
		public int x;
		public int y;
		public int aiActionNo;
		public int aiConditionNo;
		public int isBoss;
		public int isHide;
		public int[] drop = new int[0];

		public WorkEnemyDetail()
		{
		}

		public WorkEnemyDetail(GSYS.WENE aEne)
		{
			param = PARAM_ENEMY.SafeGet(aEne.paramId);
			model = PARAM_ENEMY_MODEL.SafeGet(aEne.modelId);
			level = aEne.level;
			x = aEne.x;
			y = aEne.y;
			aiActionNo = aEne.aiActionNo;
			aiConditionNo = aEne.aiConditionNo;
			isBoss = aEne.isBoss;
			isHide = aEne.isHide;
			int[] all = { aEne.drop0, aEne.drop1, aEne.drop2, aEne.drop3, aEne.drop4, aEne.drop5, aEne.drop6, aEne.drop7, aEne.drop8, aEne.drop9 };
			// The drop count is clamped to the range 0..10. A drop_cnt of -1 gives no drops, 12
			// gives all ten, and 4 keeps drop0 through drop3.
			drop = new int[Math.Min(Math.Max(aEne.drop_cnt, 0), all.Length)];
			Array.Copy(all, drop, drop.Length);
		}
	}
}
