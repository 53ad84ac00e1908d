/*
 * Wraps PUN for co-op battles with up to four players. The host creates a room named after its own
 * id and takes slot 0; a joiner enters a random matching room and takes its slot in OnJoinedRoom.
 * Each player publishes its slot data as player properties. Every frame photon_wait_ctrl rebuilds
 * the four slot arrays from the room's player list, reads the start mark, and leaves if the host
 * is gone. photon_leave_req tells a deliberate leave apart from a lost room, which photon_ctrl
 * reports.
 */
using System;
using UnityEngine;
using PHashtable = ExitGames.Client.Photon.Hashtable;

// GSYS's Photon glue: the co-op room (four slots, 0 the host), its players' data, leaving, and
// the Photon error message.
public partial class GSYS {

	public static int photon_game_phase_mode;
	public static int photon_game_phase_sub;
	public static int goHome_flg;
	/// <summary>
	/// Own player id while hosting, or the joiner's number until OnJoinedRoom replaces it with the
	/// real room name.
	/// </summary>
	public static string join_room_name = "0";
	/// <summary>
	/// Set from the server's "my_mid" in set_user_or_none; it names the host's room and is
	/// published as the slot id.
	/// </summary>
	public static string photon_my_id = "0";
	public static int[] photon_auto_chg = new int[4];
	static int[] photon_chr_join = new int[4];
	static string[] photon_chr_data = new string[4];
	static string[] photon_chr_id = new string[4];
	static string[] photon_user_name = new string[4];
	/// <summary>
	/// -1 while this player holds no slot; photon_ctrl reports nothing then.
	/// </summary>
	static int photon_my_slot = -1;
	/// <summary>
	/// 1 after a leave this player asked for, so a missing room is not reported as an error;
	/// photon_wait_ctrl clears it once it has emptied the slots.
	/// </summary>
	static int photon_leave_req;
	/// <summary>
	/// chk_game_status hands this value to the waiting screen.
	/// </summary>
	static int photon_game_status;			// 0 待機, 1 開始, -1 部屋が無くなった, -2 部屋に入れなかった
	/// <summary>
	/// Mode of the window opened by photon_err_msg; -1 once the window is closed or if none was
	/// opened.
	/// </summary>
	static int photon_err_mode = -1;
	/// <summary>
	/// Instance field: 1 if the game paused while in a room, checked on resume by photon_suspend.
	/// </summary>
	int photon_pause_flg;

	public static void set_phase_mode(int mode, int sub) {
		photon_game_phase_mode = mode;
		photon_game_phase_sub = sub;
	}

	static void photon_connect() {
		if (!PhotonNetwork.connected) {
			// The bundle version is passed as the game version, so only clients of the same
			// version meet.
			PhotonNetwork.ConnectUsingSettings(gameSystem.CurrentBundleVersion.version);
		}
	}

	static void photon_slot_clear() {
		for (int i = 0; i < 4; i++) {
			photon_chr_join[i] = 0;
			photon_chr_data[i] = null;
			photon_chr_id[i] = null;
			photon_user_name[i] = null;
			photon_auto_chg[i] = 0;
		}
		// This also resets the own slot, so photon_slot_set must run after a clear, not before.
		photon_my_slot = -1;
	}

	static void photon_slot_set(int slot, string data, string user_name) {
		photon_chr_join[slot] = 1;
		photon_chr_data[slot] = data;
		photon_chr_id[slot] = photon_my_id;
		photon_user_name[slot] = user_name;
		photon_my_slot = slot;
		// Published as this player's properties so every member's photon_wait_ctrl can read them;
		// the local arrays are filled at once as well.
		PhotonNetwork.player.SetCustomProperties(new PHashtable { { "data", data }, { "id", photon_my_id }, { "name", user_name } });	// 部屋の皆へ
	}

	// 待ちを終える: 部屋を出る。面子は残す (バトルの結果が送る; 次の募集・参加が空ける)
	public static void photon_wait_init() {
		if (PhotonNetwork.inRoom) {
			PhotonNetwork.LeaveRoom();
		}
		// With no slot, photon_ctrl stops watching, so this leave shows no error.
		photon_my_slot = -1;
		photon_leave_req = 0;
		photon_game_status = 0;
		goHome_flg = 0;
	}

	// 募集: 自分の番号の部屋を作り、枠 0 に入る
	public static void photon_game_start(int mode, string data, string initial, string quest_name, string user_name, int priority,
		string girl_name, int level, string pass, int helper_friend, int limit_rank) {
		photon_connect();
		PHashtable prop = new PHashtable { { "mode", mode }, { "initial", initial }, { "quest", quest_name }, { "user", user_name },
			{ "priority", priority }, { "girl", girl_name }, { "level", level }, { "pass", pass }, { "helper", helper_friend }, { "rank", limit_rank } };
		// The room takes this player's id as its name, so photon_my_id should already hold the
		// server's value.
		join_room_name = photon_my_id;
		PhotonNetwork.CreateRoom(join_room_name, new RoomOptions { maxPlayers = 4, customRoomProperties = prop });
		// Clear first, then fill slot 0, because the clear also resets the own slot.
		photon_slot_clear();
		photon_slot_set(0, data, user_name);
		photon_leave_req = 0;
		photon_game_status = 0;
	}

	// 参加: 合言葉 user_no の部屋 (0 なら合言葉の無い部屋) のどれかに入る。入れたら (OnJoinedRoom) 空いた枠に入る
	public static void join_room(int user_no) {
		photon_connect();
		join_room_name = user_no.ToString();
		if (!PhotonNetwork.inRoom) {
			// Matches rooms whose pass is the four-digit form (42 becomes "0042") or the empty
			// string for 0. If already in a room, no join is tried, but the slots below are still
			// cleared.
			PhotonNetwork.JoinRandomRoom(new PHashtable { { "pass", (user_no == 0) ? string.Empty : user_no.ToString("D4") } });
		}
		photon_slot_clear();
		photon_leave_req = 0;
		photon_game_status = 0;
	}

	// 部屋に入った: 部屋の番号はその部屋のもの (どれかに入ったときも)。参加なら部屋の中の順の枠に、今のパーティの先頭の子で
	void OnJoinedRoom() {
		join_room_name = PhotonNetwork.room.name;
		// The master client skips this, because photon_game_start already filled slot 0 for it.
		if (!PhotonNetwork.isMasterClient) {
			gameSystem g = Renvitor.Wk.game_system;
			int party = g._workUser.curParty;
			photon_slot_set(Array.IndexOf(PhotonNetwork.playerList, PhotonNetwork.player), gameSystem.JsonMapper2.ToJson(g.mdWorkMakeBattleMagicGirl(g._workUser.PartyMemberMagicGirlIndex(party, 0), 0,
				g._workUser.PartySuperMagicId(party), g._workUser.PartySuperMagicLevel(party))), g._workUser.name);
		}
	}

	// 入れなかった (番号の部屋が無い、募集している部屋が無い)
	void OnPhotonJoinRoomFailed() {
		photon_game_status = -2;
	}
	void OnPhotonRandomJoinFailed() {
		photon_game_status = -2;
	}

	// 募集した人がクエストに行く: 部屋に開始の印を置く (photon_wait_ctrl が皆で読む)
	public static void photon_game_go() {
		if (PhotonNetwork.inRoom) {
			// Kept on the room, so every member's photon_wait_ctrl sees it and sets status 1.
			PhotonNetwork.room.SetCustomProperties(new PHashtable { { "start", 1 } });
		}
	}

	public static void photon_room_leave_req() {
		// Set before leaving so that photon_ctrl treats the missing room as deliberate.
		photon_leave_req = 1;
		if (PhotonNetwork.inRoom) {
			PhotonNetwork.LeaveRoom();
		}
	}
	// mode 1 は接続も切る
	public void photon_room_leave(int mode) {
		photon_room_leave_req();
		if (mode == 1) {
			PhotonNetwork.Disconnect();
		}
	}
	public static int photon_leave_wait() {
		// 1 while still in the room; poll until this returns 0 after asking to leave.
		return PhotonNetwork.inRoom ? 1 : 0;
	}

	// 待機画面の毎フレーム: 部屋の面子を枠に (部屋に入った順)、開始の印を読み、抜けたら枠を空ける。
	// 部屋を作った人がいなくなったら部屋は無くなった (photon_ctrl が知らせる)
	public static void photon_wait_ctrl() {
		if (PhotonNetwork.inRoom) {
			PhotonPlayer[] list = PhotonNetwork.playerList;
			for (int i = 0; i < 4; i++) {
				// Slots past the player count read an empty table and so are marked free; with
				// three players, slots 0 to 2 follow the list and slot 3 is emptied.
				PHashtable p = (i < list.Length) ? list[i].customProperties : new PHashtable();
				photon_chr_join[i] = (p["data"] != null) ? 1 : 0;
				photon_chr_data[i] = p["data"] as string;
				photon_chr_id[i] = p["id"] as string;
				photon_user_name[i] = p["name"] as string;
				if (i < list.Length && list[i].isLocal) {
					// The own slot is worked out from the list every frame, so it follows changes
					// in order after others leave.
					photon_my_slot = i;
				}
			}
			// With no master client in the list the host has gone; this leave does not set
			// photon_leave_req, so photon_ctrl reports the lost room.
			if (!Array.Exists(list, p => p.isMasterClient)) {
				PhotonNetwork.LeaveRoom();
			} else if (PhotonNetwork.room.customProperties["start"] != null) {
				photon_game_status = 1;
			}
		} else if (photon_leave_req != 0) {
			// The slots are emptied only after a requested leave has finished.
			photon_slot_clear();
			photon_leave_req = 0;
		}
	}

	// 毎フレーム: 自分から抜けていないのに部屋が無くなったら知らせる。部屋の人数を返す
	public int photon_ctrl() {
		if (photon_my_slot < 0) {
			return 0;
		}
		if (!PhotonNetwork.inRoom) {
			// The status check makes the message appear once: the status becomes -1, and the next
			// frame skips this branch.
			if (photon_leave_req == 0 && photon_game_status >= 0) {
				photon_game_status = -1;
				photon_err_msg(Msg.MSG.disconnect_room, 0, 0, 32, 24, 24);
			}
			return 0;
		}
		return PhotonNetwork.room.playerCount;
	}

	public static int chk_game_status() { return photon_game_status; }

	public static int get_join_player_cnt() {
		int cnt = 0;
		for (int i = 0; i < 4; i++) {
			// Join flags are 0 or 1, so the sum is the number of filled slots, from 0 to 4.
			cnt += photon_chr_join[i];
		}
		return cnt;
	}
	public static int get_chr_join(int slot) { return photon_chr_join[slot]; }
	/// <summary>
	/// A slot with no data reads as an empty string, and a slot with no id reads as "0".
	/// </summary>
	public static string get_chr_data(int slot) { return photon_chr_data[slot] ?? string.Empty; }
	public static string get_chr_id(int slot) { return photon_chr_id[slot] ?? "0"; }
	public static string get_user_name(int slot) { return photon_user_name[slot] ?? string.Empty; }
	public static int chk_chr_my(int slot) { return (slot == photon_my_slot) ? 1 : 0; }

	// 枠 slot のキャラを自分が動かす (部屋の持ち主) なら 1
	public static int chk_my_orner_online(int slot, int kind) {
		// Returns 1 only for the host's own slot; a joiner gets 0 for every slot.
		return (PhotonNetwork.inRoom && PhotonNetwork.isMasterClient && photon_chr_join[slot] != 0 && photon_my_slot == slot) ? 1 : 0;
	}

	public static string get_online_mids() {
		string mids = string.Empty;
		for (int i = 0; i < 4; i++) {
			if (photon_chr_join[i] != 0) {
				// Ids of filled slots in slot order: filled slots 0 and 2 with ids 12 and 34 give
				// "12,34"; no filled slot gives an empty string.
				mids += (mids.Length > 0 ? "," : string.Empty) + photon_chr_id[i];
			}
		}
		return mids;
	}

	// コンティニュー: 離脱の印を消す
	public static void continue_init() {
		for (int i = 0; i < 4; i++) {
			// Only the auto-change marks are cleared; the slots and the room stay as they are.
			photon_auto_chg[i] = 0;
		}
	}

	public static bool photon_back_disable() {
		return PhotonNetwork.inRoom;
	}

	public void photon_pause() {
		// Remembers at pause whether a room was open, so photon_suspend can warn on resume.
		photon_pause_flg = PhotonNetwork.inRoom ? 1 : 0;
	}

	public void photon_end(int mode) {
		if (PhotonNetwork.connected) {
			PhotonNetwork.Disconnect();
		}
	}

	// 復帰: 部屋にいたまま止まったなら、切れたことを知らせて戻る
	public void photon_suspend() {
		// The flag is cleared first so the warning shows once per pause; goHome_flg = 1 is left
		// for the caller to act on.
		if (photon_pause_flg != 0) {
			photon_pause_flg = 0;
			photon_err_msg(Msg.MSG.disconnect_room_from_photon1, 0, 0, 32, 24, 24);
			goHome_flg = 1;
		}
	}

	// mode 0: 対戦, 2: ダウンロード
	public void photon_err_msg(string msg, int mode, int retry, int main_size, int ok_size, int ng_size) {
		if (error_window == null) {
			// The error window is created on first use and reused after that.
			error_window = new gameSystem.CErrorWindow();
		}
		// An empty second label is passed when retry is 0.
		error_window.OpenAsk(msg, "OK", (retry != 0) ? "再試行" : string.Empty, main_size, ok_size, ng_size);
		photon_err_mode = mode;
	}

	// 2: mode (99 ならどれでも) の知らせが出ている, 3: 出ていない
	public static int photon_err_msg_wait(int mode) {
		if (error_window == null || !error_window.IsActive()) {
			// A closed or missing window clears the stored mode, so the wait returns 3 once the
			// player dismisses it.
			photon_err_mode = -1;
		}
		if (photon_err_mode >= 0 && (mode == 99 || mode == photon_err_mode)) {
			return 2;
		}
		return 3;
	}
}
