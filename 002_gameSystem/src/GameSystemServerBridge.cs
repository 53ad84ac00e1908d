/*
 * Static bridge between game screens and server or download calls. Most operations come as a Start
 * method and a Wait method: Start clears the stored error and issues the request, and the caller
 * polls Wait each frame until it returns true. Many Wait methods hand off to CgiWait with an
 * EError value, sometimes with a GSYS wait delegate. For time, recover time and the home present
 * count, a start call that returns -1 leaves a flag at 0, and the Wait method retries the request
 * instead of waiting. After completion, accessor methods read results from GSYS cgi_ fields. The
 * class also keeps the boot step and the loading-screen fade counters in static fields shared by
 * all callers.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public partial class gameSystem
{
	#region サーバー通信橋渡し
	public partial class CServerBridge
	{
		public CServerBridge() { }

		#region 命令セット
		///	命令発行
		///	命令待ち（命令の成否判定まで行う）
		///	命令エラーコードの取得

		/*	時刻取得
			体力回復完了までの時間の取得
			体力、コイン、速度などの操作
			データのセーブとロード
		*/
		public static void TimeGet()
		{
			ErrorClear();
			// nor_time_get becomes 0 when the request could not start (-1), so TimeGetWait
			// retries; 1 means it started.
			if (GSYS.get_server_time() == -1) {
				nor_time_get = 0;
			} else {
				nor_time_get = 1;
			}
		}
		public static bool TimeGetWait(out DateTime aTime)
		{
			// aTime defaults to the local clock and is replaced by server time only when the wait
			// succeeds.
			aTime = DateTime.Now;
			// While the start has not succeeded, the request is retried and false is returned, so
			// the caller keeps polling.
			if (nor_time_get == 0) {
				if (GSYS.get_server_time() == -1) {
					nor_time_get = 0;
				} else {
					nor_time_get = 1;
				}
				return false;
			} else if (CgiWait(GSYS.server_time_wait, EError.TimeGet) == true) {

				aTime = GSYS.cgi_server_time.now;
				return true;
			}

			return false;
		}

		/// <summary>
		/// True only while recover_time_get still holds its initial -1; RecoverTimeGet and
		/// RecoverTimeGetWait only ever store 0 or 1.
		/// </summary>
		public static bool IsRecoverFree { get { return recover_time_get == -1; } }
		public static void RecoverTimeGet()
		{
			ErrorClear();
			if (GSYS.get_recover_sec() == -1) {
				recover_time_get = 0;
			} else {
				recover_time_get = 1;
			}
		}
		public static bool RecoverTimeGetWait()
		{
			if (recover_time_get == 0) {
				if (GSYS.get_recover_sec() == -1) {
					recover_time_get = 0;
				} else {
					recover_time_get = 1;
				}
				return false;
			}
			return CgiWait(GSYS.get_recover_sec_wait, EError.RecoverTimeGet);
		}
		public static TimeSpan RecoverTime()
		{
			// The value is taken as seconds: 90 becomes a TimeSpan of 1 minute 30 seconds.
			return TimeSpan.FromSeconds(GSYS.recover_stamina_sec);
		}
		public static TimeSpan RaidRecoverTime()
		{
			return TimeSpan.FromSeconds(GSYS.recover_raid_sec);
		}

		public static void CoinUse(int aCoin)
		{
			ErrorClear();
			GSYS.use_coin(aCoin);
		}
		public static bool CoinUseWait()
		{
			return CgiWait(GSYS.use_coin_wait, EError.CoinUse);
		}

		public static void CoinAdd(int aCoin)
		{
			ErrorClear();
			GSYS.add_coin(aCoin);
		}
		public static bool CoinAddWait()
		{
			// Unlike CoinUseWait, no GSYS wait delegate is passed; only the error value goes to
			// CgiWait.
			return CgiWait(EError.CoinAdd);
		}

		public static void ExpUse(int aExp)
		{
			ErrorClear();
			GSYS.use_gp(aExp);
		}
		public static bool ExpUseWait()
		{
			return CgiWait(EError.ExpUse);
		}

		public static void ExpAdd(int aExp)
		{
			ErrorClear();
			GSYS.add_gp(aExp);
		}
		public static bool ExpAddWait()
		{
			return CgiWait(EError.ExpAdd);
		}

		public static void Save(bool aIsLocal = false)
		{
			GSYS.www_save_req();
		}
		public static void LoadStart(bool aIsLocal = false)
		{
			// The local flag is stored before the load is requested.
			_isLocalLoad = aIsLocal;
			g.user_local_load();
		}
		public static bool LoadWait()
		{
			return true;
		}
		#endregion	// 命令セット

		#region ブート時
		#region 最新でない場合
		public static void BootStart()
		{
			ErrorClear();
			// Resetting the step makes BootWait start at the version-info check.
			_bootStep = 0;
			//--バージョン情報取得
			g.version_info_get_req(0);
		}
		public static bool BootWait()
		{
			int i = 1;
			switch (_bootStep) {
			case 0:
				// Step 0: when version info finishes with 0, update info is requested, the CSV
				// wait is polled once and the step advances to 1. From then on, only the CSV wait
				// is polled.
				i = g.version_info_get_wait();
				if (i == 0) {
					//--バージョン情報更新
					g.version_info_get_req(1);
						i = g.version_csv_info_get_wait();
					_bootStep++;
				}
				break;
			case 1:
				i = g.version_csv_info_get_wait();
				break;
			}
			// Results: 0 means success, a negative value means failure, and a positive value means
			// still running.
			if (i == 0) {
				//--通信等正常終了
				return (true);
			} else if (i < 0) {
				//--通信等異常終了
				ErrorSet((_bootStep == 0) ? EError.VersionInfo : EError.VersionInfoEx);
				// Failure also returns true, so the return value alone does not tell success from
				// failure.
				return (true);
			}
			// 継続中
			return (false);
		}
		public static int BootDownload()
		{
			ErrorClear();
			// The file_update_download mode is 0 for the boot path, 1 for the update path and 2
			// for all data.
			int rc = g.file_update_download(0, 0);
			return (rc);
		}
		public static bool IsBootDownloading {
			get {
				// A nonzero result from file_update_wait means the download is still running.
				return (g.file_update_wait(0) != 0);
			}
		}
		public static int DownloadRemainFiles {
			get {
				int num = download_action_cnt_get();

				return num;
			}
    }
    public static long DownloadBytes
    {
      get
      {
        long bytes = GSYS.gsys_download_bytes_get();

        return bytes;
      }
    }


    #endregion
    #region 最新の場合
    public static int UpdateDownload()
		{
			ErrorClear();
			int rc = g.file_update_download(1, 0);
			return (rc);
		}
		public static bool IsUpdateDownloading {
			get {
				return (g.file_update_wait(1) != 0);
			}
		}
		public static int AllDataDownload()
		{
			ErrorClear();
			int rc = g.file_update_download(2, 0);
			return (rc);
		}
		public static bool AllDataDownloadWait()
		{
			// IsAllDataDownloading polls file_update_wait(1), the same mode IsUpdateDownloading
			// polls.
			return !IsAllDataDownloading;
		}

		public static bool IsAllDataDownloading {
			get {
				return (g.file_update_wait(1) != 0);
			}
		}

		#endregion
		#endregion // ブート時

		public static void HomeStart()
		{
			ErrorClear();
			// Same retry pattern as TimeGet: a -1 start leaves present_req_flg at 0 so HomeWait
			// requests again.
			if (GSYS.get_present_cnt() == -1) {
				present_req_flg = 0;
			} else {
				present_req_flg = 1;
			}
		}
		public static bool HomeWait()
		{
			if (present_req_flg == 0) {
				if (GSYS.get_present_cnt() == -1) {
					present_req_flg = 0;
				} else {
					present_req_flg = 1;
				}
				return false;
			}
			return CgiWait(GSYS.get_present_cnt_wait, EError.HomeGet);
		}
		public static int HomePresentCnt() { return (GSYS.cgi_PresentBox_cnt); }
		public static int HomeMemorysRecordCnt() { return (GSYS.cgi_Memories_cnt); }

		#region ロード
		public static void WaveStart(int waveID, int stageID, int aQuestId, int multi,
			string ext1, string ext2, string ext3, string ext4, int smid)
		{
			ErrorClear();
			// The numeric IDs are sent as strings.
			GSYS.get_wave_data(waveID.ToString(), stageID.ToString(), aQuestId.ToString(), multi, ext1, ext2, ext3, ext4, smid);
		}
		public static bool WaveWait()
		{
			return CgiWait(EError.WaveGet);
		}

		/// <summary>
		/// バトル用データダウンロード
		/// </summary>
		/// <param name="aIsOnline">マルチの場合true</param>
		public static void BattleStart(bool aIsOnline)
		{
			ErrorClear();
			// Mode 1 for online, 0 for offline; it is stored so IsBattleDownloading polls the same
			// mode.
			_battleMode = (aIsOnline ? 1 : 0);
			_battleDrawCnt = 0;
			g.battle_data_get(_battleMode);
		}
		public static bool IsBattleDownloading {
			get {
				int rc = g.battle_data_get_wait(_battleMode);

				return (rc != 0);
			}
		}
		public static void BattleDraw()
		{
			// ロードプログレスバーを表示
			int recv_num = -1, contents_length = -1;
			// The -1 starting values go in and are overwritten through the out parameters.
			g.get_download_info(recv_num, contents_length, out recv_num, out contents_length);
			// Progress is received over total: 512 of 2048 gives 0.25.
			float prog = recv_num / (float)contents_length;

			DrawLoadingOn();
			DrawLoading(prog, true, 0, -1, -1, 0, 0);
		}

		/// <summary>
		/// ワールド情報ダウンロード
		/// </summary>
		/// <param name="aIsOnline">マルチの場合True</param>
		public static void WorldStart(bool aIsOnline)
		{
			ErrorClear();

			// The world list is requested with 3 when online and 0 when offline.
			if (aIsOnline) {
				GSYS.http_world_list_get(3);
			} else {
				GSYS.http_world_list_get(0);
			}
		}
		public static bool WorldWait()
		{
			return CgiWait(EError.WorldGet);
		}
		public static void WorldSet(bool aIsClear)
		{
			// The Set methods read the most recent list; a null list leaves the parameters
			// untouched, otherwise aIsClear is passed on.
			ArrayList arrayList = GSYS.cgi_get_list_array();
			if (arrayList != null) {
				g.AddWorldParameter(arrayList, aIsClear);
			}
		}
		public static bool LeaveWait()
		{
			return (GSYS.photon_leave_wait() == 0);
		}

		public static void StageStart(int aWorldId)
		{
			ErrorClear();
			GSYS.http_stage_list_get(aWorldId);
		}
		public static bool StageWait()
		{
			return CgiWait(EError.StageGet);
		}
		public static void StageSet(bool aIsClear)
		{
			ArrayList arrayList = GSYS.cgi_get_list_array();
			if (arrayList != null) {
				g.AddStageParameter(arrayList, aIsClear);
			}
		}

		public static void QuestStart(int aStageId)
		{
			ErrorClear();
			GSYS.http_quest_list_get(aStageId);
		}
		public static bool QuestWait()
		{
			return CgiWait(EError.QuestGet);
		}
		public static void QuestSet(bool aIsClear)
		{
			ArrayList arrayList = GSYS.cgi_get_list_array();
		}
		#endregion
		#region フレンド通信
		public static bool FriendWait()
		{
			// These waits store the raw result in the public s_iServRet for callers to inspect,
			// and return true whenever it is nonzero.
			s_iServRet = GSYS.friend_cgi_wait();
			return (s_iServRet != 0);
		}
		public static bool FriendSearchWait()
		{
			s_iServRet = GSYS.user_chk_wait();
			return (s_iServRet != 0);
		}

		public static bool ShopUseStoneWait()
		{
			s_iServRet = GSYS.recover_power_cgi_wait();
			return (s_iServRet != 0);
		}

		public static bool ShopExtendBoxWait()
		{
			s_iServRet = GSYS.extend_box_wait();
			return (s_iServRet != 0);
		}

		public static bool ChangeNameWait()
		{
			s_iServRet = GSYS.change_name_cgi_wait();
			return (s_iServRet != 0);
		}

		public static bool ChangeWordsWait()
		{
			s_iServRet = GSYS.message_cgi_wait();
			return (s_iServRet != 0);
		}

		/// <summary>
		/// 引き継ぎコードを取得
		/// </summary>
		public static bool GetSuccessionCode()
		{
			s_iServRet = GSYS.trans_cgi_wait();
			return (s_iServRet != 0);
		}
		#endregion
		#region ヘルパ―
		// 通信
		public static void HelperStart()
		{
			ErrorClear();
			GSYS.friend_list_get(3);
		}
		public static bool HelperWait()
		{
			return CgiWait(GSYS.friend_cgi_wait, EError.HelperGet);
		}

		// データの取り出し
		public static int HelperCnt() { return (GSYS.cgi_help_friend_cnt); }
		public static int HelperGetUserId(int aIndex) {
			// The index is checked against the helper count; out of range returns defaults: id 0,
			// a dummy name, level 1, not a friend, an empty login string and the default greeting.
			if (0 <= aIndex && aIndex < GSYS.cgi_help_friend_cnt) {
				return (GSYS.cgi_help_friend_list[aIndex].mid);
			}
			return (0);
		}
		public static string HelperGetUserName(int aIndex) {
			if (0 <= aIndex && aIndex < GSYS.cgi_help_friend_cnt) {
				return (GSYS.cgi_help_friend_list[aIndex].name);
			}
			return (Msg.MSG.DUMMY_STRING_4);
		}
		public static int HelperGetMagicGirlId(int aIndex) {
			if (0 <= aIndex && aIndex < GSYS.cgi_help_friend_cnt) {
				return (GSYS.cgi_help_friend_list[aIndex].unit_id);
			}
			return (0);
		}
		public static int HelperGetLevel(int aIndex) {
			if (0 <= aIndex && aIndex < GSYS.cgi_help_friend_cnt) {
				return (GSYS.cgi_help_friend_list[aIndex].level);
			}
			return (1);
		}
		public static bool HelperGetIsFriend(int aIndex)
		{
			if (0 <= aIndex && aIndex < GSYS.cgi_help_friend_cnt) {
				return (GSYS.cgi_help_friend_list[aIndex].friend != 0);
			}
			return (false);
		}
		public static string HelperGetLastLogin(int aIndex)
		{
			if (0 <= aIndex && aIndex < GSYS.cgi_help_friend_cnt) {
				return (GSYS.cgi_help_friend_list[aIndex].GetPassedTime());
			}
			return (string.Empty);
		}
		public static string HelperGetMessage(int aIndex)
		{
			if (0 <= aIndex && aIndex < GSYS.cgi_help_friend_cnt) {
				return (GSYS.cgi_help_friend_list[aIndex].message);
			}
			return (CGameSetting.Words_Greet);
		}

		public static void HelperDetailStart(int aIndex)
		{
			ErrorClear();
			// The id comes from HelperGetUserId, so an out-of-range index sends "0".
			string user_id = HelperGetUserId(aIndex).ToString();
			GSYS.user_info(user_id);
		}
		public static bool HelperDetailWait()
		{
			return CgiWait(GSYS.user_chk_wait, EError.HelperDetailGet);
		}
		#endregion
		#region プレイヤーの詳細
		public static void UserDetailStart()
		{
			ErrorClear();
			string user_id = string.Empty;
			GSYS.user_info(user_id);
		}
		public static bool UserDetailWait()
		{
			s_iServRet = GSYS.user_chk_wait();
			return (s_iServRet != 0);
		}
		#endregion
		#region フレンドリクエストプレイヤー情報
		public static void FriendInfoStart(int[] aUserId)
		{
			ErrorClear();
			// The array length is sent as the count; a null aUserId throws before any request is
			// made.
			GSYS.friend_info_get(aUserId, aUserId.Length);
		}
		public static bool FriendInfoWait()
		{
			return CgiWait(GSYS.friend_info_get_wait, EError.FriendInfoGet);
		}
		public static bool FriendInfoIsFriend(int aIndex)
		{
			if (GSYS.cgi_friend_info != null && aIndex < GSYS.cgi_friend_info_cnt) {
				// The friend field value 2 means already a friend, 1 means requested, and
				// is_approval 0 means the request came from the other player.
				return (GSYS.cgi_friend_info[aIndex].friend == 2);
			}
			return (false);
		}
		public static bool FriendInfoIsRequested(int aIndex)
		{
			if (GSYS.cgi_friend_info != null && aIndex < GSYS.cgi_friend_info_cnt) {
				return (GSYS.cgi_friend_info[aIndex].friend == 1);
			}
			return (false);
		}
		public static bool FriendInfoIsRequestedFrom(int aIndex)
		{
			if (GSYS.cgi_friend_info != null && aIndex < GSYS.cgi_friend_info_cnt) {
				return (GSYS.cgi_friend_info[aIndex].is_approval == 0);
			}
			return (false);
		}
		public static string FriendInfoMessage(int aIndex)
		{
			if (GSYS.cgi_friend_info != null && aIndex < GSYS.cgi_friend_info_cnt) {
				return (GSYS.cgi_friend_info[aIndex].message);
			}
			return (string.Empty);
		}
		#endregion
		#region ログインボーナス
		public static void LoginBonusStart()
		{
			ErrorClear();
			GSYS.chk_login_bonus();
		}
		public static bool LoginBonusWait()
		{
			return CgiWait(GSYS.cgi_login_wait, EError.LoginBonusGet);
		}
		#endregion
		#region プレゼント
		public static void PresentStart()
		{
			ErrorClear();
			GSYS.get_present_list();
		}
		public static bool PresentWait()
		{
			return CgiWait(GSYS.present_list_get_wait, EError.PresentGet);
		}
		public static void PresentReceive(int aId)
		{
			GSYS.get_present(aId);
		}
		public static void PresentReceiveAll()
		{
			// -1 asks to receive every present at once.
			GSYS.get_present(-1);
		}
		public static bool PresentReceiveWait()
		{
			return CgiWait(EError.PresentReceive);
		}
		public static void PresentDelete(int aId)
		{
			GSYS.del_present(aId);
		}
		public static bool PresentDeleteWait()
		{
			return CgiWait(EError.PresentDelete);
		}
		#endregion
		#region 各方面報酬
		/// <summary>
		/// 各方面報酬取得通信開始
		/// </summary>
		public static void EventRewardStart(int aId)
		{
			ErrorClear();
			GSYS.event_reward(aId);
		}
		public static bool EventRewardWait()
		{
			return CgiWait(EError.EventRewardGet);
		}

		/// <summary>
		/// 受け取っていない各方面報酬のリストを作成する
		/// </summary>
		/// <param name="aPointNo">ポイント番号を返す</param>
		/// <param name="aCount">獲得可能なポイントを返す</param>
		public static List<RewardDisp>  EventRewardMakeList(out int aPointNo, out int aCount)
		{
			List<RewardDisp> rewards = new List<RewardDisp>();
			// The point number and count come straight from the current reward list.
			aPointNo = GSYS.cgi_reward_list.point;
			aCount = GSYS.cgi_reward_list.reward_cnt;

			for (int i = 0 ; i < GSYS.cgi_reward_list.reward_cnt ; i++) {
				RewardDisp reward = _reward2Disp(GSYS.cgi_reward_list.reward[i]);
				reward.isCanGet = false;
				// A reward is claimable when it has not been received and its point is at most the
				// user's event point: point 500 with 620 owned sets isCanGet.
				if (reward.isAcquired == false && reward.point <= g._workUser.EventPoint(aPointNo)) {
					reward.isCanGet = true;
				}
				rewards.Add(reward);
			}
			return (rewards);
		}

		/// <summary>
		/// 各方面報酬の値をゲーム内表示用に変換する
		/// </summary>
		private static RewardDisp _reward2Disp(GSYS.RELIST aReward)
		{
			RewardDisp reward = new RewardDisp();
			reward.isAcquired = (aReward.is_receive != 0);

			reward.point = aReward.point;						// ポイント
			reward.coin = aReward.money;						// コイン
			reward.exp = aReward.growth_pt;						// 成長ポイント
			reward.eventPoint = aReward.event_pt;				// イベントポイント
			reward.freeGachaPoint = aReward.gacha_pt;			// 無料ガチャポイント
			reward.magickStone = aReward.wallet;				// 魔法石
			reward.ether = aReward.ether;
			reward.girlGachaTicket = aReward.UnitTicket;		// 魔法少女ガチャ券
			reward.magickGachaTicket = aReward.MagicTicket;		// 魔法ガチャ券
			reward.dreamBook = aReward.dreamBook;				// ドリームブック
			// イベントガチャポイント
			reward.evGPoint = aReward.evGacyaPt;
			// The server type is 1-based and is stored 0-based: type 1 gives evGType 0. Type 0
			// gives -1, which is out of range, so no icon is made.
			reward.evGType = aReward.evGacyaPtType - 1;
			if (0 <= reward.evGType && reward.evGType < CGameSetting.EvGacyaPointMax) {
				string filename = Msg.MSG.COMMON_EVGACYA_BASE + (reward.evGType + 1).ToString() + ".png";
				// The icon name is a prefix plus the 1-based type plus ".png".
				filename = Msg.MSG.COMMON_EVGACYA_MASTER + (reward.evGType + 1).ToString() + ".png";
				reward.evGIcon = new CWebImage(filename, true);
			} else {
				reward.evGIcon = null;
			}

			//	魔法少女
			if (0 < aReward.reward_magic_girl_cnt) {
				// The girl, magic and item arrays stay unset when their count is zero.
				reward.girlArray = new RewardUnit[aReward.reward_magic_girl_cnt];
				for (int i = 0 ; i < aReward.reward_magic_girl_cnt ; i++) {
					reward.girlArray[i] = new RewardUnit(aReward.reward_magic_girl[i].unit_id, aReward.reward_magic_girl[i].rarity, 0);
				}
			}
			//	プログラム
			if (0 < aReward.reward_magic_cnt) {
				List<RewardUnit> list = new List<RewardUnit>();
				for (int i = 0 ; i < aReward.reward_magic_cnt ; i++) {
					list.Add(new RewardUnit(aReward.reward_magic[i].unit_id, aReward.reward_magic[i].rarity, 0));
				}
				reward.magicArray = list.ToArray();
			}
			//	アイテム
			if (0 < aReward.reward_item_cnt) {
				List<RewardUnit> list = new List<RewardUnit>();
				for (int i = 0 ; i < aReward.reward_item_cnt ; i++) {
					// Item quantity is raised to at least 1: a num of 0 is shown as 1.
					list.Add(new RewardUnit(aReward.reward_item[i].unit_id, aReward.reward_item[i].rarity, Math.Max(aReward.reward_item[i].num, 1)));
				}
				reward.itemArray = list.ToArray();
			}

			return (reward);
		}
		#endregion
		#region 思い出一覧
		/// <summary>
		/// 思い出一覧通信開始
		/// </summary>
		public static void MemorysRecordStart()
		{
			ErrorClear();
			GSYS.memory_reward();
		}

		/// <summary>
		/// 思い出一覧通信終了まち
		/// </summary>
		public static bool MemorysRecordWait()
		{
			return CgiWait(EError.MemorysRecordGet);
		}

		/// <summary>
		/// 交換できる報酬のリストを作成する
		/// </summary>
		/// <param name="aCount">獲得可能なポイントを返す</param>
		public static List<RewardDisp> MemorysRecordMakeList(out int aCount)
		{
			// The point number is discarded; the memories list is built from the same reward list.
			int nouse;
			return (EventRewardMakeList(out nouse, out aCount));
		}
		#endregion
		#region 思い出受け取り
		/// <summary>
		/// 思い出受け取り通信開始
		/// </summary>
		public static void MemorysRecordRecieve(int aPoint)
		{
			ErrorClear();
			GSYS.memory_get(aPoint);
		}

		/// <summary>
		/// 思い出受け取り通信終了まち
		/// </summary>
		public static bool MemorysRecordRecieveWait()
		{
			return CgiWait(EError.MemorysRecordRecieve);
		}
		#endregion

		#region 終了確認
		public static bool IsEndConnecting {
			// Connection counts as finished only when cgi_end_chk is 1 and last_draw_download_flg
			// is 0.
			get { return (GSYS.cgi_end_chk() == 1 && 0 == gameSystem.last_draw_download_flg); }
		}
		#endregion
		#region ロード画面制御
		public static void DrawLoadingInit()
		{
			_loadingDraw = 0;
		}

		public static void DrawLoadingOff()
		{
			// A nonzero _loadingDraw makes both DrawLoadingOff and DrawLoadingOn do nothing.
			if (_loadingDraw != 0) { return; }
			// Off counts _loading_out_wait down by one per call before clearing the fade object.
			// After On sets it to 10 during a boot download, ten Off calls pass before the overlay
			// is cleared.
			if(_loading_out_wait > 0) {
				_loading_out_wait -= 1;
			} else {
				_loading_fade_obj = 0;
			}
		}
		public static void DrawLoadingOn()
		{
			if (_loadingDraw != 0) { return; }
				_loading_fade_obj = 100;

			if(g.file_update_wait(0) != 0) {	
				_loading_out_wait = 10;
			}
		}
		public static int DrawLoading_fade(float aProgress, bool aIsFillBlack = false, int per_off = 0, int pxw = -1, int pyw = -1, int not_ptn_add = 0)
		{
			// The last argument is 1 only while the photon phase is below KEY_DIR_8 and the out
			// wait is still counting.
			if(GSYS.photon_game_phase_mode < KEY_DIR_8 && _loading_out_wait > 0) {
				return (DrawLoading(aProgress, aIsFillBlack, per_off, pxw, pyw, not_ptn_add, 1));
			}else{
				return (DrawLoading(aProgress, aIsFillBlack, per_off, pxw, pyw, not_ptn_add, 0));	
				
			}
		}
		#endregion

		#region 内部変数
		private static int _bootStep;
		/// <summary>
		/// Request flags: 0 means the start failed and is retried in Wait, 1 means the request is
		/// in progress.
		/// </summary>
		private static int nor_time_get = 0;
		public static int recover_time_get = -1;
		private static bool _isLocalLoad = false;
		public static int s_iServRet = 0;

		private static int present_req_flg = 0;

		private static int _battleMode = 0;                     // シングルorマルチ
		private static int _battleDrawCnt = 0;

		public static int _loadingDraw = 0;
		private static int _loadingCnt = 0;

		private static int _loading_out_wait = 0;
		private static int _loading_fade_obj = 0;

		private static int _loading_fade = 0;
		private static int _loading_fade_cnt = 0;

		private static EError _error = EError.Nil;
		private static gameSystem g => Renvitor.Wk.game_system;
		#endregion
	}
	#endregion // サーバー通信橋渡し
}
