/*
 * Sends requests to the game server through coroutines started on the GSYS instance set in Awake.
 * Each kind of request owns a CGI slot whose ret is 0 while in flight and holds the final result
 * afterwards. A success callback copies the answer into the static tables and counters here before
 * ret is set, so a screen that polls and sees a positive value finds the data ready. cgi_last and
 * CgiRet follow the most recently started request, and cgi_run_cnt counts requests still running.
 * Calls that pay or grant something change the local save only after the server accepts them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LitJson;
using UnityEngine;

// サーバー通信: 要求は base_url + "api/" + 名前 へ JSON を送り、答えの JSON の "result" が
// 1 以上 (無ければ 1) なら成功、負ならサーバーの断ったエラー番号。通信そのものの失敗は -1。
// 待ち関数は 0 (通信中) / 1 以上 (成功) / 負 (失敗) を返す。
public partial class GSYS {

	/// <summary>
	/// ret starts at 1 so a fresh slot counts as idle; cgi_url_req sets it to 0 and cgi_http sets
	/// the final result. data keeps the last answer, including one with a negative result.
	/// </summary>
	public class CGI {
		public int ret = 1;
		public JsonData data;
	}

	public static string base_url = string.Empty;		// 起動側が 127.0.0.1 のサーバーを入れる
	/// <summary>
	/// Set in Awake; every request starts its coroutine on this instance.
	/// </summary>
	static GSYS gsys_inst;
	/// <summary>
	/// Raised in cgi_url_req and lowered when cgi_http finishes.
	/// </summary>
	static int cgi_run_cnt = 0;
	/// <summary>
	/// The most recently started request; only its result is copied to CgiRet and cgi_get_flg.
	/// </summary>
	static CGI cgi_last = new CGI();
	public static int CgiRet = 1;
	public static int cgi_get_flg = 1;
	/// <summary>
	/// 1 while a save sent by www_save_req has not been answered.
	/// </summary>
	public static int www_save_load_ctrl_flg = 0;
	public static string API_KEY = "4f52ad4e420b5c22237555f9b6dc0508";

	/// <summary>
	/// A slot shared by several calls reports whichever call used it last: cgi_coin for paying and
	/// adding coins, cgi_stone for all stone payments, cgi_friend for the list and most friend
	/// requests, cgi_user for user info and search, and cgi_message for reading and writing.
	/// </summary>
	static CGI cgi_time = new CGI(), cgi_recover = new CGI(), cgi_coin = new CGI(), cgi_present_cnt = new CGI();
	static CGI cgi_present_list = new CGI(), cgi_wave = new CGI(), cgi_friend = new CGI(), cgi_user = new CGI();
	static CGI cgi_friend_inf = new CGI(), cgi_login = new CGI(), cgi_stone = new CGI(), cgi_name = new CGI();
	static CGI cgi_message = new CGI(), cgi_trans = new CGI(), cgi_gacha = new CGI(), cgi_gacha_draw = new CGI();
	static CGI cgi_banner = new CGI(), cgi_item = new CGI(), cgi_version = new CGI();
	/// <summary>
	/// The whole answer of the last version, world, stage or quest list request; each new one
	/// replaces the previous.
	/// </summary>
	static JsonData cgi_list_data;
	public static string cgi_ret_list = string.Empty;

	public static SERVER_TIME cgi_server_time = new SERVER_TIME();
	/// <summary>
	/// Filled by get_recover_sec; CZLocalNotification uses recover_stamina_sec as the wait until
	/// the next stamina point.
	/// </summary>
	public static int recover_stamina_sec, recover_raid_sec;
	public static USER_DETAIL cgi_user_detal;
	public static int cgi_PresentBox_cnt, cgi_Memories_cnt;
	public static List<PRESENT> cgi_present_list_tbl = new List<PRESENT>();
	public static WAVESET wave_set = new WAVESET();
	public static List<WPARAM> wave_param_tbl = new List<WPARAM>();
	public static List<WMODEL> wave_model_tbl = new List<WMODEL>();
	public static int cgi_friend_cnt, cgi_help_friend_cnt;
	public static List<FRIEND> cgi_help_friend_list = new List<FRIEND>();
	public static List<FRIENDINF> cgi_friend_info;
	public static int cgi_friend_info_cnt;
	public static List<DAYBONUS> cgi_day_bonus = new List<DAYBONUS>(), spc_cgi_day_bonus = new List<DAYBONUS>();
	public static int cgi_day_bonus_cnt, spc_cgi_day_bonus_cnt;
	public static REWARD cgi_reward_list = new REWARD();
	public static List<CharacterMessage> cgi_chr_message_list = new List<CharacterMessage>();
	public static string cgi_continue_code = string.Empty;
	public static List<GACHA> cgi_gacha_list = new List<GACHA>();
	public static List<gameSystem.ParamGacyaResult> cgi_gacha_result = new List<gameSystem.ParamGacyaResult>();
	public static List<gameSystem.ParamGacyaResult> cgi_gacha_bonus = new List<gameSystem.ParamGacyaResult>();
	public static List<BANNER> banner_tbl;
	public static List<CgiItem> cgi_item_list = new List<CgiItem>();
	public static List<KAKIN_ITEM> cgi_kakin_item = new List<KAKIN_ITEM>();
	public static int cgi_kakin_item_cnt;
	public static RESULT btl_result;

	private void Awake() {
		// Every request starts its coroutine here, so a GSYS must have woken before the first
		// request is sent.
		gsys_inst = this;
	}

	// url へ送る (post が null なら GET)。答えが成功なら done に渡してから結果を置く。
	static CGI cgi_url_req(CGI c, string url, JsonData post, Action<JsonData> done) {
		// 0 marks the slot busy until cgi_http finishes; the guarded getters refuse a second
		// request while it is 0.
		c.ret = 0;
		c.data = null;
		cgi_last = c;
		// Resetting these makes the global polls wait for this newest request.
		CgiRet = cgi_get_flg = 0;
		cgi_run_cnt++;
		gsys_inst.StartCoroutine(cgi_http(c, url, post, done));
		return c;
	}

	static CGI cgi_req(CGI c, string api, JsonData post, Action<JsonData> done = null) {
		// A null post becomes an empty object, so API calls always POST JSON; the api name "time"
		// goes to base_url + "api/time".
		return cgi_url_req(c, base_url + "api/" + api, post ?? prm(), done);
	}

	static IEnumerator cgi_http(CGI c, string url, JsonData post, Action<JsonData> done) {
		// With no body the request is a GET; the version files in GSYS.Download are fetched this
		// way.
		WWW www = (post == null) ? new WWW(url) : new WWW(url, Encoding.UTF8.GetBytes(post.ToJson()));
		while (!www.isDone) {
			yield return null;
		}
		int ret = -1;
		if (www.error == null) {
			JsonData d = JsonMapper.ToObject(www.text);
			// An answer without "result" counts as 1. With a negative result the answer is still
			// kept in c.data, but done is skipped, so the static tables keep their old values.
			ret = d.ContainsKey("result") ? (int)d["result"] : 1;
			c.data = d;
			if (ret > 0 && done != null) {
				// done runs before ret is set, so a poller that sees success already finds the
				// tables filled.
				done(d);
			}
		}
		c.ret = ret;
		// An older request that finishes after a newer one has started leaves CgiRet alone.
		if (c == cgi_last) {
			CgiRet = cgi_get_flg = ret;
		}
		cgi_run_cnt--;
		www.Dispose();
	}

	static JsonData prm(params object[] kv) {
		JsonData p = new JsonData();
		p.SetJsonType(JsonType.Object);
		// Arguments are key, value pairs, and a trailing key without a value is ignored:
		// prm("num", 5) gives {"num":5} and prm() gives {}.
		for (int i = 0; i + 1 < kv.Length; i += 2) {
			// JsonData values such as arrays are kept as they are; any other value is wrapped.
			p[(string)kv[i]] = (kv[i + 1] is JsonData) ? (JsonData)kv[i + 1] : new JsonData(kv[i + 1]);
		}
		return p;
	}

	static T to<T>(JsonData d) {
		// Converts by writing the node out as JSON text and reading it back through JsonMapper2.
		return gameSystem.JsonMapper2.ToObject<T>(d.ToJson());
	}

	static void set_user(JsonData d) {
		// An answer without "user" leaves the previous detail in place.
		if (d.ContainsKey("user")) {
			cgi_user_detal = to<USER_DETAIL>(d["user"]);
		}
	}

	//--------- 状態 ---------
	public static int cgi_end_chk() { return cgi_last.ret; }
	public static int www_cgi_ctrl() { return cgi_run_cnt; }

	//--------- 時刻・回復 ---------
	public static int get_server_time() {
		// -1 means a time request is still running and nothing was sent; 0 means a new request has
		// started.
		if (cgi_time.ret == 0) return -1;
		cgi_req(cgi_time, "time", null, d => { cgi_server_time = to<SERVER_TIME>(d["time"]); });
		return 0;
	}
	public static int server_time_wait() { return cgi_time.ret; }

	public static int get_recover_sec() {
		if (cgi_recover.ret == 0) return -1;
		cgi_req(cgi_recover, "recover_sec", null, d => {
			recover_stamina_sec = (int)d["stamina_sec"];
			recover_raid_sec = (int)d["raid_sec"];
		});
		return 0;
	}
	public static int get_recover_sec_wait() { return cgi_recover.ret; }

	//--------- コイン・ポイント・魔石 ---------
	// サーバーが払い・受け取りを認めたら、セーブの持つ分も変えて、この端末のセーブ (user.json) に書く
	static Action<JsonData> to_save(Action<gameSystem> change) {
		// change runs only on a successful answer, so the local coins, points and stones move only
		// after the server accepts. The answer's user detail is taken first, then the change is
		// applied, then the save is written.
		return d => { set_user(d); change(Renvitor.Wk.game_system); Renvitor.Wk.game_system.user_local_save(); };
	}
	// コインもセーブの持つ分 (_workUser.medal) から払い・受け取り、サーバーにも知らせる
	public static void use_coin(int coin) { cgi_req(cgi_coin, "use_coin", prm("num", coin), to_save(g => g._workUser.AddMedal(-coin))); }
	public static int use_coin_wait() { return cgi_coin.ret; }
	public static void add_coin(int coin) { cgi_req(cgi_coin, "add_coin", prm("num", coin), to_save(g => g._workUser.AddMedal(coin))); }
	// 成長ポイントはセーブの持つ分 (_workUser.exp) から払い、サーバーにも知らせる
	public static void use_gp(int gp) { cgi_req(new CGI(), "use_gp", prm("num", gp), to_save(g => g._workUser.AddExp(-gp))); }
	public static void add_gp(int gp) { cgi_req(new CGI(), "add_gp", prm("num", gp), to_save(g => g._workUser.AddExp(gp))); }
	// 魔法石もセーブの持つ分 (_workUser.magicStone) から払い、サーバーにも知らせる
	public static void maseki_use(int num) { cgi_req(cgi_stone, "use_stone", prm("num", num), to_save(g => g._workUser.AddMagicStone(-num))); }
	// 魔法石で残存魔力を回復：サーバーの残存魔力も満タンにする
	public static void recover_power(int num) { cgi_req(cgi_stone, "recover_power", prm("num", num), to_save(g => g._workUser.AddMagicStone(-num))); }
	// 魔法石でレイドポイントを全回復：サーバーのレイドポイントも
	public static void recover_raid(int num) { cgi_req(cgi_stone, "recover_raid", prm("num", num), to_save(g => g._workUser.AddMagicStone(-num))); }
	public static int recover_power_cgi_wait() { return cgi_stone.ret; }
	/// <summary>
	/// Reads the same slot as recover_power_cgi_wait, so it reports the last stone payment of any
	/// kind.
	/// </summary>
	public static int extend_box_wait() { return cgi_stone.ret; }

	// 買った魔法石は、サーバーが認めたらセーブの持つ分にも入る (kakin_stone_req が決めた数)
	public static void chk_kakin_ok_string(string receipt, int price) {
		// kakin_add_amount is read when the answer arrives, not when the call is made, so it must
		// still hold this purchase's amount then.
		cgi_req(new CGI(), "kakin", prm("receipt", receipt ?? string.Empty, "price", price), to_save(g => g._workUser.AddMagicStone(g.kakin_add_amount)));
	}

	//--------- セーブ ---------
	// The game's save: kept on this device (user.json, read back at start) and sent to the server.
	public static void www_save_req() {
		// The local save is written first, so it is kept even if sending fails.
		Renvitor.Wk.game_system.user_local_save();
		www_save_load_ctrl_flg = 1;
		string json = gameSystem.JsonMapper2.ToJson(Renvitor.Wk.game_system._workUser);
		cgi_req(new CGI(), "save", prm("data", json), null);
		// cgi_last is the request cgi_req has just made, so this watches the save itself.
		gsys_inst.StartCoroutine(www_save_end(cgi_last));
	}
	static IEnumerator www_save_end(CGI c) {
		while (c.ret == 0) {
			yield return null;
		}
		// Cleared on failure as well as success.
		www_save_load_ctrl_flg = 0;
	}
	public static void www_save_data(string data) { cgi_req(new CGI(), "save_data", prm("data", data), null); }

	//--------- ホーム・プレゼント ---------
	public static int get_present_cnt() {
		// Same guard as get_server_time: -1 while a count request is still running.
		if (cgi_present_cnt.ret == 0) return -1;
		cgi_req(cgi_present_cnt, "present_cnt", null, d => {
			cgi_PresentBox_cnt = (int)d["present_cnt"];
			cgi_Memories_cnt = (int)d["memories_cnt"];
		});
		return 0;
	}
	public static int get_present_cnt_wait() { return cgi_present_cnt.ret; }

	public static void get_present_list() {
		cgi_req(cgi_present_list, "present_list", null, d => { cgi_present_list_tbl = to<List<PRESENT>>(d["list"]); });
	}
	public static int present_list_get_wait() { return cgi_present_list.ret; }
	public static void get_present(int id) { cgi_req(new CGI(), "present_get", prm("id", id), set_user); }
	public static void del_present(int id) { cgi_req(new CGI(), "present_del", prm("id", id), null); }

	public static void chk_login_bonus() {
		cgi_req(cgi_login, "login_bonus", null, d => {
			cgi_day_bonus = to<List<DAYBONUS>>(d["day_bonus"]);
			spc_cgi_day_bonus = to<List<DAYBONUS>>(d["spc_day_bonus"]);
			cgi_day_bonus_cnt = cgi_day_bonus.Count;
			spc_cgi_day_bonus_cnt = spc_cgi_day_bonus.Count;
			// This also sets photon_my_id from "my_mid", which GSYS.Photon uses as the room name
			// and slot id.
			set_user_or_none(d);	// ログインで自分の mid と表示 ID を知る
			// Kept apart because cgi_user_detal switches to another player after a friend search.
			my_disp_id = cgi_user_detal.disp_id;
		});
	}
	public static int cgi_login_wait() { return cgi_login.ret; }

	// 月が変わって初めてのログインか (課金の月額を数え直す)
	public static bool is_monthly_login() {
		string last = PlayerPrefs.GetString("last_login", string.Empty);
		// Compares the stored year-month prefix with the current local month; a missing or short
		// value counts as a new month.
		return last.Length < 7 || last.Substring(0, 7) != DateTime.Now.ToString("yyyy-MM");
	}
	public static void save_last_login() {
		// Writes the full local date; is_monthly_login reads only its first seven characters.
		PlayerPrefs.SetString("last_login", DateTime.Now.ToString("yyyy-MM-dd"));
		PlayerPrefs.Save();
	}

	public static void event_reward(int id) {
		cgi_req(new CGI(), "event_reward", prm("id", id), d => { cgi_reward_list = to<REWARD>(d["reward"]); });
	}
	public static void memory_reward() {
		cgi_req(new CGI(), "memory_reward", null, d => { cgi_reward_list = to<REWARD>(d["reward"]); });
	}
	// イベント報酬: ポイント枠 point_no の point ポイントのセットを受け取る。サーバーが認めたらセーブにも (魔法・アイテムも)、そのセーブをサーバーへ
	public static void event_reward_get(int point_no, gameSystem.RewardDisp e) {
		cgi_req(new CGI(), "event_reward_get", prm("point_no", point_no, "point", e.point), to_save(g => { g._workUser.AddMedal(e.coin); g._workUser.AddExp(e.exp); g._workUser.AddMagicStone(e.magickStone);
			for (int i = 0; i < e.MagickCnt; i++) g._workUser.MagicAdd(e.magicArray[i].id, 0, DateTime.Now);
			for (int i = 0; i < e.ItemCnt; i++) g._workUser.ItemAdd(e.itemArray[i].id, e.itemArray[i].num);
			// This replaces cgi_last, so CgiRet afterwards follows the save request rather than
			// the reward request.
			www_save_req(); }));
	}
	public static void memory_get(int point) { cgi_req(new CGI(), "memory_get", prm("point", point), set_user); }

	public static void get_banner_code(int type) {
		cgi_req(cgi_banner, "banner_list", prm("type", type), d => { banner_tbl = to<List<BANNER>>(d["list"]); });
	}
	public static int banner_list_get_chk() { return cgi_banner.ret; }

	//--------- ワールド・ステージ・クエスト・ウェーブ ---------
	static void set_list(JsonData d) { cgi_list_data = d; }
	public static void http_world_list_get(int kind) { cgi_req(new CGI(), "world_list", prm("kind", kind), set_list); }
	public static void http_stage_list_get(int world_id) { cgi_req(new CGI(), "stage_list", prm("world_id", world_id), set_list); }
	public static void http_quest_list_get(int stage_id) { cgi_req(new CGI(), "quest_list", prm("stage_id", stage_id), set_list); }

	public static string cgi_list_get_string_nor() {
		// Empty string until a list answer has arrived.
		return (cgi_list_data == null) ? string.Empty : cgi_list_data.ToJson();
	}
	// 最後の一覧の答え: 行 (列名→値の Hashtable) か値 (文字列) の並び
	public static ArrayList cgi_get_list_array() {
		// Null when no list has arrived or the answer has no "list".
		if (cgi_list_data == null || !cgi_list_data.ContainsKey("list")) return null;
		ArrayList ret = new ArrayList();
		foreach (JsonData e in cgi_list_data["list"]) {
			if (e.IsObject) {
				Hashtable row = new Hashtable();
				foreach (string k in e.Keys) {
					// Strings are kept without quotes, and numbers, bools and nested values become
					// JSON text: {"id":3,"name":"A"} gives id "3" and name "A".
					row[k] = e[k].IsString ? (string)e[k] : e[k].ToJson();
				}
				ret.Add(row);
			} else {
				ret.Add(e.IsString ? (string)e : e.ToJson());
			}
		}
		return ret;
	}

	public static void get_wave_data(string wave_id, string stage_id, string quest_id, int multi, string ext1, string ext2, string ext3, string ext4, int smid) {
		cgi_req(cgi_wave, "wave", prm("wave_id", wave_id, "stage_id", stage_id, "quest_id", quest_id, "multi", multi,
			"ext1", ext1 ?? string.Empty, "ext2", ext2 ?? string.Empty, "ext3", ext3 ?? string.Empty, "ext4", ext4 ?? string.Empty, "smid", smid), d => {
			wave_set = to<WAVESET>(d["wave_set"]);
			wave_param_tbl = to<List<WPARAM>>(d["param"]);
			wave_model_tbl = to<List<WMODEL>>(d["model"]);
			// 続きから遊ぶときのために取っておく
			File.WriteAllText(Path.Combine(Application.persistentDataPath, "wave_saved.json"), d.ToJson());
			// The helper list written here is whatever the last friend_list_get fetched, of any
			// kind.
			File.WriteAllText(Path.Combine(Application.persistentDataPath, "friend_saved.json"), gameSystem.JsonMapper2.ToJson(cgi_help_friend_list));
		});
	}
	public static int wave_list_get_chk() { return cgi_wave.ret; }

	public static void get_wave_saved_data() {
		string path = Path.Combine(Application.persistentDataPath, "wave_saved.json");
		// Without a saved file the current wave tables stay as they are.
		if (File.Exists(path)) {
			JsonData d = JsonMapper.ToObject(File.ReadAllText(path));
			wave_set = to<WAVESET>(d["wave_set"]);
			wave_param_tbl = to<List<WPARAM>>(d["param"]);
			wave_model_tbl = to<List<WMODEL>>(d["model"]);
		}
	}
	public static void get_friend_saved_data() {
		string path = Path.Combine(Application.persistentDataPath, "friend_saved.json");
		if (File.Exists(path)) {
			cgi_help_friend_list = gameSystem.JsonMapper2.ToObject<List<FRIEND>>(File.ReadAllText(path));
			cgi_help_friend_cnt = cgi_help_friend_list.Count;
		}
	}

	public static void set_battle_result(int room_id, string mids, string ws0, string ws1, string ws2, string ws3, string ws4, int m0, int m1, int m2, int m3) {
		// Cleared first so a caller can tell when the answer has arrived; it stays null if the
		// request fails.
		btl_result = null;
		cgi_req(new CGI(), "battle_result", prm("room_id", room_id, "mids", mids ?? "0",
			"escape", new JsonData(ws0 + "," + ws1 + "," + ws2 + "," + ws3 + "," + ws4),
			"member", new JsonData(m0 + "," + m1 + "," + m2 + "," + m3)), d => {
			btl_result = to<RESULT>(d["btl_result"]);
			// 得たコインと成長ポイント、イベントポイントはセーブの持つ分にも入る
			to_save(g => { g._workUser.AddMedal(btl_result.money); g._workUser.AddExp(btl_result.growth_pt); g.mdWorkEventPointAdd(btl_result.event_drop.event_pt); })(d);
		});
	}

	//--------- フレンド・ユーザー ---------
	// kind 0: 承認待ち, 1: 申請中, 2: フレンド, 3: 助っ人
	public static void friend_list_get(int kind) {
		cgi_req(cgi_friend, "friend_list", prm("kind", kind), d => {
			cgi_help_friend_list = to<List<FRIEND>>(d["list"]);
			cgi_help_friend_cnt = cgi_help_friend_list.Count;
			// approval_cnt goes to cgi_friend_cnt, separate from the list's own count.
			cgi_friend_cnt = (int)d["approval_cnt"];
		});
	}
	public static int friend_cgi_wait() { return cgi_friend.ret; }
	/// <summary>
	/// Uses a new CGI, unlike the other friend calls, so friend_cgi_wait does not track it.
	/// </summary>
	public static void friend_add_quest(string mid) { cgi_req(new CGI(), "friend_request", prm("mid", mid), null); }
	public static void friend_add_code(string disp_id) { cgi_req(cgi_friend, "friend_request", prm("disp_id", disp_id), null); }
	public static void friend_add_del(string mid) { cgi_req(cgi_friend, "friend_del", prm("mid", mid), null); }
	public static void friend_add_apply(string mid, int mode) { cgi_req(cgi_friend, "friend_apply", prm("mid", mid, "mode", mode), null); }

	static void set_user_or_none(JsonData d) {
		// Unlike set_user, a missing "user" sets the detail to null, as after a search that finds
		// nobody.
		cgi_user_detal = d.ContainsKey("user") ? to<USER_DETAIL>(d["user"]) : null;
		// "my_mid" is read from every answer handled here.
		photon_my_id = d["my_mid"].ToString();
		if (d.ContainsKey("kakin_item")) {
			// The paid item list is replaced only when the answer carries one.
			cgi_kakin_item = to<List<KAKIN_ITEM>>(d["kakin_item"]);
			cgi_kakin_item_cnt = cgi_kakin_item.Count;
		}
	}
	// user_id が空なら自分
	public static void user_info(string user_id) { cgi_req(cgi_user, "user_info", prm("mid", user_id ?? string.Empty), set_user_or_none); }
	public static void search_friend(string disp_id) { cgi_req(cgi_user, "user_search", prm("disp_id", disp_id), set_user_or_none); }
	public static int user_chk_wait() { return cgi_user.ret; }
	// 自分の表示 ID (cgi_user_detal はフレンド検索のあと相手のもの)
	static string my_disp_id = string.Empty;
	public static string get_disp_id() { return my_disp_id; }

	public static void friend_info_get(int[] mids, int num) {
		JsonData list = new JsonData();
		list.SetJsonType(JsonType.Array);
		for (int i = 0; i < num; i++) {
			// Only the first num ids are sent, so num must not exceed mids.Length.
			list.Add(mids[i]);
		}
		cgi_req(cgi_friend_inf, "friend_info", prm("mids", list), d => {
			cgi_friend_info = to<List<FRIENDINF>>(d["list"]);
			cgi_friend_info_cnt = cgi_friend_info.Count;
		});
	}
	public static int friend_info_get_wait() { return cgi_friend_inf.ret; }

	public static void change_name(string name) { cgi_req(cgi_name, "change_name", prm("name", name), set_user); }
	public static int change_name_cgi_wait() { return cgi_name.ret; }

	/// <summary>
	/// Both reading and writing replace the message list with the list in the answer.
	/// </summary>
	static void set_message(JsonData d) { cgi_chr_message_list = to<List<CharacterMessage>>(d["list"]); }
	public static void get_message_list(int mid, int kind) { cgi_req(cgi_message, "message_list", prm("mid", mid, "kind", kind), set_message); }
	public static void set_message_list(int id, string words) { cgi_req(cgi_message, "message_set", prm("id", id, "words", words), set_message); }
	public static int message_cgi_wait() { return cgi_message.ret; }

	public static void continue_code_req() { cgi_req(cgi_trans, "continue_code", null, d => { cgi_continue_code = (string)d["code"]; }); }
	public static int trans_cgi_wait() { return cgi_trans.ret; }
	public static string get_continue_code() { return cgi_continue_code; }

	//--------- ガチャ ---------
	public static void gacha_list_get(bool is_tutorial) {
		cgi_req(cgi_gacha, "gacha_list", prm("tutorial", is_tutorial), d => { cgi_gacha_list = to<List<GACHA>>(d["list"]); });
	}
	public static int gacha_get_chk() { return cgi_gacha.ret; }
	// 引く: 答えの result (mode 1 魔法少女, 2 魔法) と bonus を並べる
	public static void gacha_req(int gacha_id, int num) {
		cgi_req(cgi_gacha_draw, "gacha", prm("id", gacha_id, "num", num), d => {
			cgi_gacha_result = to<List<gameSystem.ParamGacyaResult>>(d["list"]);
			cgi_gacha_bonus = to<List<gameSystem.ParamGacyaResult>>(d["bonus"]);
			// The answer's user detail, if present, replaces the stored one after the draw.
			set_user(d);
		});
	}
	public static int gacha_result_wait() { return cgi_gacha_draw.ret; }

	// 一度だけ描く読み込み表示の印を、このフレームの分だけ消す
	public static void PreClearSet() {
		one_anime_draw = 0;
		draw_girl_cnt_flg = 0;
	}

	//--------- 覚醒・アイテム ---------
	public static void CGIReqGirlAwake(int medal, int[] item_id, int[] item_num) {
		JsonData ids = new JsonData(), nums = new JsonData();
		ids.SetJsonType(JsonType.Array);
		nums.SetJsonType(JsonType.Array);
		for (int i = 0; i < item_id.Length; i++) {
			ids.Add(item_id[i]);
			// Item numbers shorter than the ids are padded with 0: ids {5,7} with nums {2} send
			// [5,7] and [2,0]. Extra numbers are ignored.
			nums.Add(i < item_num.Length ? item_num[i] : 0);
		}
		cgi_req(new CGI(), "girl_awake", prm("medal", medal, "item_id", ids, "item_num", nums), set_user);
	}
	public static void CGIReqItemList() {
		cgi_req(cgi_item, "item_list", null, d => {
			cgi_item_list = to<List<CgiItem>>(d["list"]);
			// The fetched list is also written into the save's items.
			Renvitor.Wk.game_system._workUser.ItemListSet(cgi_item_list);
		});
	}
	public static int CGIWaitItemList() { return cgi_item.ret; }
}
