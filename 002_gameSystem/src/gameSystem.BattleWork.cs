/*
 * Holds gameSystem's battle state: the quest being played, the battle and result objects, online
 * host-change and member-leave counters, enemy model tables, and camera and effect settings. It
 * bridges to the Photon room for the player's own index and the end-of-battle signal, clears 3D
 * object slots, and builds battle data for a party girl. Asset downloads are queued by
 * battle_data_get and polled through battle_data_get_wait. The quest can be stored as JSON in
 * persistentDataPath so a battle can be resumed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EasyJSONU;
using UnityEngine;

public partial class gameSystem
{
	//-------------------------------------------------------------------------
	//	バトルWORK
	//-------------------------------------------------------------------------
	private WorkQuest _battleWorkQuest;				// 出撃中のクエスト
	private CBattle mBattle;
	private CBtlResult mBtlResult;
	private int battle_cgi_wait;						// 結果送信 0:未 1:待ち 2:成功 3:失敗
	public static int battle_online_wait_cnt;
	public static int battle_multi_end_wait;
	public static int main_waveout_init_cnt;
	public static long game_sys_continue_wait;
	public static int draw_continue_wait;				// コンティニュー待ち表示の残りフレーム

	// オンライン: 部屋主の交代と抜けたメンバー（0:なし 1:検出 2:表示中 3:済）
	public static int online_change_main;
	public static int online_change_main_old;
	public static int online_change_main_req;
	public static int online_join_player_cnt;
	/// <summary>
	/// Four entries, one per slot in EMagicGirlIndexOnline.
	/// </summary>
	public static int[] online_join_player_hp = new int[4];
	public static int[] online_change_child = new int[4];
	public static DateTime[] online_change_child_time = new DateTime[4];

	// 敵モデル表
	public static Dictionary<int, EnemyModel> PARAM_ENEMY_MODEL = new Dictionary<int, EnemyModel>();
	public static Dictionary<string, ParamConvData> EnemyModelNameConvDic = new Dictionary<string, ParamConvData>();

	// 3Dカメラ（位置、回転、画角）と演出
	public Vector3 _cam;
	public Quaternion _rot = Quaternion.identity;
	public float field_of_view = 60.0f;
	public int req_efe_delay;							// カメラ演出の開始遅れ
	public int req_efe_idx;
	public bool cam_shake_flg;
	public int cam_shake_time;
	public int cam_shake_set_id = -1;
	public bool[] cam_flush_flg = new bool[3];
	public bool _disp_turn_flg;
	// カメラ種別ごとの x, y, z, 回転 x, y, z, 画角（どれもバトル開始時の既定）
	public float[,] btl_cam_dat = defaultCamDat();
	// バトルキャラのマテリアル表と、オブジェクトごとの3枠の番号
	public Material[] btcha_mtl_tbl = new Material[1];
	public int[] btl_chr_mat_idx = new int[158 * 3];

	static float[,] defaultCamDat()
	{
		var dat = new float[KEY_DIR_MAX, 7];
		for (int i = 0; i < KEY_DIR_MAX; i++)
		{
			dat[i, 6] = 60.0f;
		}
		return dat;
	}

	//-------------------------------------------------------------------------
	//	オンラインの橋渡し
	//-------------------------------------------------------------------------
	// 部屋の中の自分の番号（0..3）
	public int PhotonBridgeGetMyIdx()
	{
		for (int i = 0; i < (int)EMagicGirlIndexOnline.MAXCNT; i++)
		{
			if (GSYS.chk_chr_my(i) != 0)
			{
				return i;
			}
		}
		// With no slot matching, 0 is returned, the same as slot 0.
		return 0;
	}

	// バトル終了を部屋に知らせる（各端末がリザルトへ進む）
	public void PhotonBridgeGotoResult()
	{
		if (PhotonNetwork.room != null)
		{
			// The key carries this player's ID so each player's end is a separate room property;
			// outside a room nothing is sent.
			PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "btlresult" + PhotonNetwork.player.ID, 1 } });
		}
	}

	// オブジェクト枠の3Dモデルを子ごと消す（読み込み済みの印も外す）
	public void deleteGameObjectRec(int aIdx)
	{
		if (aIdx < 0 || aIdx >= GSYS.cobj_data_obj.Length)
		{
			return;
		}
		if (GSYS.cobj_data_obj[aIdx] != null)
		{
			// The slot is set to null at once, so later checks see it as empty even before Unity
			// finishes the destroy.
			UnityEngine.Object.Destroy(GSYS.cobj_data_obj[aIdx]);
			GSYS.cobj_data_obj[aIdx] = null;
		}
		// The flag array is checked against its own length.
		if (aIdx < cobj_data_del_flg.Length)
		{
			cobj_data_del_flg[aIdx] = false;
		}
	}

	//-------------------------------------------------------------------------
	//	出撃データ
	//-------------------------------------------------------------------------
	// パーティの魔法少女をバトル用に
	public PhotonBridgeMagickGirlData mdWorkMakeBattleMagicGirl(int aGirlIndex, int aMemberIdx, int aSuperId, int aSuperLv)
	{
		// An index outside the user's girl list gives null; otherwise the girl's id is passed on
		// with the other arguments.
		if (0 <= aGirlIndex && aGirlIndex < _workUser.MagicGirlCnt)
		{
			return mdWorkMakeBattleMagicGirlTuto(aGirlIndex, aMemberIdx, _workUser.magicGirlList[aGirlIndex].id, aSuperId, aSuperLv);
		}
		return null;
	}

	// バトルに要る絵と音を落とす（魔法少女、変身、敵、ステージ）
	public void battle_data_get(int aMode)
	{
		var quest = _battleWorkQuest;
		if (quest == null)
		{
			return;
		}
		foreach (var girl in quest.magicGirlList)
		{
			// Each asset kind is requested by its id plus a fixed offset; requests are only queued
			// here, enemies without a model are skipped, and with no quest nothing is requested.
			download_file_req(girl.GetResId() + 1000, 0);
			download_file_req(girl.GetResId() + 5000, 99);
		}
		foreach (var wave in quest.waveArray)
		{
			foreach (var enemy in wave.enemyArray)
			{
				if (enemy.model != null) download_file_req(enemy.model.modelNo + 3000, 0);
			}
		}
		download_file_req(quest.paramQuest.stageModelNo + 9500, 0);
	}

	// 0: 終わった
	public int battle_data_get_wait(int aMode)
	{
		// Passes on GSYS's download check, which battle callers poll until it returns 0.
		return GSYS.gsys_now_download_chk();
	}

	//-------------------------------------------------------------------------
	//	途中セーブ（バトル再開用）
	//-------------------------------------------------------------------------
	static string battleQuestPath()
	{
		return Path.Combine(Application.persistentDataPath, "battle_quest.json");
	}

	public void mdBattleQuestSave(WorkQuest aWorkQuest)
	{
		// WriteAllText replaces any earlier save of a battle quest.
		File.WriteAllText(battleQuestPath(), JsonMapper2.ToJson(aWorkQuest));
	}

	// 保存がない、読めない時は null
	public WorkQuest mdBattleQuestLoad()
	{
		string path = battleQuestPath();
		if (!File.Exists(path))
		{
			return null;
		}
		try
		{
			// Any read or parse error is handled like a missing save and gives null.
			return JsonMapper2.ToObject<WorkQuest>(File.ReadAllText(path));
		}
		catch (Exception)
		{
			return null;
		}
	}

	public void mdBattleQuestSaveClr()
	{
		string path = battleQuestPath();
		// Deleting only when the file exists means clearing is harmless when no save is present.
		if (File.Exists(path))
		{
			File.Delete(path);
		}
	}
}
