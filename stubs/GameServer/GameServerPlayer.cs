// Stand-in for the game's server: the one player's state, kept across runs in player.json in the
// folder the start gives (Load, Save), and the answers to the game's calls. The lists and the
// banners come from the shipped CSV data (data/csv/<newest version>/); the helpers are the magic
// girls of MagicGirlParam. A call it refuses answers a negative "result": -2 not enough (coins,
// points, stones, items, level), -3 unknown product or receipt, -4 no such entry, -5 already
// done, -6 bad input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;

public class GameServerPlayer
{
	// One CSV sheet: header and rows; a column named twice ("a[]") holds an array.
	public class Sheet
	{
		public string[] head = new string[0];
		public List<string[]> rows = new List<string[]>();

		public Sheet(string path)
		{
			if (!File.Exists(path)) {
				return;
			}
			string[] lines = File.ReadAllLines(path).Where(l => l.Trim().Length > 0).ToArray();
			if (lines.Length == 0) {
				return;
			}
			head = lines[0].Split(',');
			for (int i = 1; i < lines.Length; i++) {
				rows.Add(lines[i].Split(','));
			}
		}
		public string Get(string[] row, string col)
		{
			int i = Array.IndexOf(head, col);
			return (i >= 0 && i < row.Length) ? row[i] : string.Empty;
		}
		public int Int(string[] row, string col)
		{
			int v;
			return int.TryParse(Get(row, col), out v) ? v : 0;
		}
		public List<string> All(string[] row, string col)
		{
			List<string> ret = new List<string>();
			for (int i = 0; i < head.Length && i < row.Length; i++) {
				if (head[i] == col) {
					ret.Add(row[i]);
				}
			}
			return ret;
		}
		public string[] Find(string col, int value)
		{
			return rows.FirstOrDefault(r => Int(r, col) == value);
		}
	}

	public class Friend
	{
		public int mid, unit_id, level, status;		// status 0 none, 1 asked by me, 2 friend, 3 asking me
		public string name, disp_id;
	}

	public class Girl
	{
		public int id, level;
	}

	public class Present
	{
		public int id, type, unit_id, num;
		public DateTime send_date;
		public string message;
	}

	// The PresentType numbers the game uses for reward kinds, by name.
	static readonly string[] rewardTypes = { "Nil", "Coin", "Exp", "MagicStone", "Ether", "FreeGachaPoint", "GirlGachaTicket",
		"MagicGachaTicket", "EventPoint", "DreamBook", "_Reseved_10_", "MagicGirl", "Magic", "SuperMagic", "EvGacyaPt", "Item", "Live2D" };

	public const int StaminaSec = 300, RaidSec = 300, ActionMax = 100;
	public int action_pt = ActionMax;	// stamina: a quest's cost is spent when its waves are asked for
	public int raid_pt;		// raid stamina: a raid stage's quest spends its raidStamina instead
	public int stage_id;	// the stage of the last waves asked for
	public int mid = 100001, level = 1, money, growth_pt, gacha_pt, wallet_charge, wallet_free, ether, quest_id;
	public int room_id;		// the room of the last battle_result (0 for a battle alone)
	public string url = string.Empty;	// this server's base URL (banner images are fetched from it)
	public string nickname = string.Empty, save_data = string.Empty, save_key = string.Empty, continue_code = string.Empty;
	public readonly Dictionary<int, int> items = new Dictionary<int, int>();
	public readonly Dictionary<int, int> others = new Dictionary<int, int>();	// tickets, points, ... by PresentType
	public readonly Dictionary<int, int> event_pt = new Dictionary<int, int>();	// event points by event slot (a stage's usePoint - 1)
	public readonly Dictionary<int, int> ev_gacha_pt = new Dictionary<int, int>();	// event gacha points by event id (1-based)
	public readonly List<Girl> girls = new List<Girl>();		// as the game's last save sent them
	public readonly List<int> magics = new List<int>();
	public readonly List<Present> presents = new List<Present>();
	public readonly List<Friend> friends = new List<Friend>();
	public readonly string[] words = new string[12];
	public readonly HashSet<string> received = new HashSet<string>();
	public readonly HashSet<int> cleared = new HashSet<int>();	// the quests won (a quest's first win gives its first-clear reward)
	public DateTime last_login = DateTime.MinValue;
	public int login_days;
	readonly DateTime epoch = DateTime.Now;
	public Random rnd = new Random();	// seeded by the clock, as a running server's; a test may set its own
	int present_id;
	readonly Dictionary<string, Sheet> sheets = new Dictionary<string, Sheet>();
	readonly string csvDir, file;

	// dataDir: the shipped data; playerDir: where player.json is kept (none there: a new player).
	public GameServerPlayer(string dataDir, string playerDir)
	{
		file = Path.Combine(playerDir, "player.json");
		string root = Path.Combine(dataDir, "csv");
		csvDir = Directory.Exists(root) ? Directory.GetDirectories(root).OrderBy(d => d, StringComparer.Ordinal).LastOrDefault() ?? root : root;
		for (int i = 0; i < words.Length; i++) {
			words[i] = string.Empty;
		}
		Sheet girls = S("MagicGirlParam");
		foreach (string[] r in girls.rows) {
			Friend f = new Friend { mid = 200000 + girls.Int(r, "id"), unit_id = girls.Int(r, "id"), level = girls.Int(r, "levelMin"), name = girls.Get(r, "name") };
			f.disp_id = f.mid.ToString("D9");
			friends.Add(f);
		}
		Load();
	}

	static JsonData Map(Dictionary<int, int> m)
	{
		JsonData d = Obj();
		foreach (KeyValuePair<int, int> p in m) {
			d[p.Key.ToString()] = p.Value;
		}
		return d;
	}

	// Writes the player to player.json (after each call).
	public void Save()
	{
		JsonData d = Obj(), g = Arr(), m = Arr(), pr = Arr(), w = Arr(), rc = Arr(), fr = Obj(), cl = Arr();
		d["mid"] = mid; d["level"] = level; d["nickname"] = nickname; d["money"] = money; d["growth_pt"] = growth_pt;
		d["gacha_pt"] = gacha_pt; d["wallet_charge"] = wallet_charge; d["wallet_free"] = wallet_free; d["ether"] = ether; d["action_pt"] = action_pt;
		d["raid_pt"] = raid_pt; d["event_pt"] = Map(event_pt);
		d["items"] = Map(items); d["others"] = Map(others); d["ev_gacha_pt"] = Map(ev_gacha_pt);
		foreach (Girl x in girls) {
			JsonData e = Obj();
			e["id"] = x.id; e["level"] = x.level;
			g.Add(e);
		}
		d["girls"] = g;
		foreach (int x in magics) m.Add(x);
		d["magics"] = m;
		foreach (Present p in presents) {
			JsonData e = Obj();
			e["id"] = p.id; e["type"] = p.type; e["unit_id"] = p.unit_id; e["num"] = p.num; e["send_date"] = Date(p.send_date); e["message"] = p.message;
			pr.Add(e);
		}
		d["presents"] = pr;
		d["present_id"] = present_id;
		foreach (Friend f in friends.Where(f => f.status != 0)) fr[f.mid.ToString()] = f.status;
		d["friends"] = fr;
		foreach (string x in words) w.Add(x);
		d["words"] = w;
		foreach (string x in received) rc.Add(x);
		d["received"] = rc;
		foreach (int x in cleared) cl.Add(x);
		d["cleared"] = cl;
		d["last_login"] = Date(last_login); d["login_days"] = login_days; d["continue_code"] = continue_code;
		JsonWriter jw = new JsonWriter { PrettyPrint = true };
		d.ToJson(jw);
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllText(file, jw.ToString());
	}

	void Load()
	{
		if (!File.Exists(file)) {
			return;
		}
		JsonData d = JsonMapper.ToObject(File.ReadAllText(file));
		mid = I(d, "mid"); level = I(d, "level"); nickname = Str(d, "nickname"); money = I(d, "money"); growth_pt = I(d, "growth_pt");
		gacha_pt = I(d, "gacha_pt"); wallet_charge = I(d, "wallet_charge"); wallet_free = I(d, "wallet_free"); ether = I(d, "ether"); action_pt = I(d, "action_pt");
		raid_pt = I(d, "raid_pt");
		if (d.ContainsKey("event_pt")) foreach (string k in d["event_pt"].Keys) event_pt[int.Parse(k)] = I(d["event_pt"], k);
		foreach (string k in d["items"].Keys) items[int.Parse(k)] = I(d["items"], k);
		foreach (string k in d["others"].Keys) others[int.Parse(k)] = I(d["others"], k);
		foreach (string k in d.ContainsKey("ev_gacha_pt") ? d["ev_gacha_pt"].Keys : new string[0]) ev_gacha_pt[int.Parse(k)] = I(d["ev_gacha_pt"], k);
		foreach (JsonData e in d["girls"]) girls.Add(new Girl { id = I(e, "id"), level = I(e, "level") });
		foreach (JsonData e in d["magics"]) magics.Add((int)e);
		foreach (JsonData e in d["presents"]) {
			presents.Add(new Present { id = I(e, "id"), type = I(e, "type"), unit_id = I(e, "unit_id"), num = I(e, "num"), send_date = DateTime.Parse(Str(e, "send_date")), message = Str(e, "message") });
		}
		present_id = I(d, "present_id");
		foreach (Friend f in friends) f.status = I(d["friends"], f.mid.ToString());
		for (int i = 0; i < words.Length && i < d["words"].Count; i++) words[i] = (string)d["words"][i];
		foreach (JsonData e in d["received"]) received.Add((string)e);
		if (d.ContainsKey("cleared")) foreach (JsonData e in d["cleared"]) cleared.Add((int)e);
		last_login = DateTime.Parse(Str(d, "last_login")); login_days = I(d, "login_days"); continue_code = Str(d, "continue_code");
	}

	Sheet S(string name)
	{
		Sheet s;
		if (!sheets.TryGetValue(name, out s)) {
			s = sheets[name] = new Sheet(Path.Combine(csvDir, name + ".csv"));
		}
		return s;
	}

	static JsonData Obj()
	{
		JsonData d = new JsonData();
		d.SetJsonType(JsonType.Object);
		return d;
	}
	static JsonData Arr()
	{
		JsonData d = new JsonData();
		d.SetJsonType(JsonType.Array);
		return d;
	}
	static JsonData Ok()
	{
		JsonData d = Obj();
		d["result"] = 1;
		return d;
	}
	static JsonData Err(int code)
	{
		JsonData d = Obj();
		d["result"] = code;
		return d;
	}
	static int I(JsonData req, string key)
	{
		if (!req.ContainsKey(key)) return 0;
		JsonData v = req[key];
		int n;
		return v.IsInt ? (int)v : v.IsString && int.TryParse((string)v, out n) ? n : 0;
	}
	static string Str(JsonData req, string key)
	{
		return req.ContainsKey(key) && req[key].IsString ? (string)req[key] : string.Empty;
	}
	static string Date(DateTime t) { return t.ToString("yyyy-MM-ddTHH:mm:ss"); }

	public JsonData User()
	{
		JsonData u = Obj();
		u["mid"] = mid; u["disp_id"] = mid.ToString("D9"); u["nickname"] = nickname; u["level"] = level;
		u["action_pt"] = action_pt; u["action_max"] = ActionMax; u["money"] = money; u["gacha_pt"] = gacha_pt;
		u["growth_pt"] = growth_pt; u["wallet_charge"] = wallet_charge; u["wallet_free"] = wallet_free;
		u["friend_cnt"] = friends.Count(f => f.status == 2); u["friend_max"] = friends.Count;
		return u;
	}
	JsonData WithUser()
	{
		JsonData d = Ok();
		d["user"] = User();
		return d;
	}
	static JsonData UserOf(Friend f)
	{
		JsonData u = Obj();
		u["mid"] = f.mid; u["disp_id"] = f.disp_id; u["nickname"] = f.name; u["level"] = f.level;
		return u;
	}

	// A reward row (type, rewardId, num) given to the player.
	void Give(Sheet s, string[] r)
	{
		Give(Array.IndexOf(rewardTypes, s.Get(r, "type")), s.Int(r, "rewardId"), s.Int(r, "num"));
	}
	void Give(int type, int id, int num)
	{
		switch (type) {
		case 1: money += num; break;
		case 2: growth_pt += num; break;
		case 3: wallet_free += num; break;
		case 4: ether += num; break;
		case 5: gacha_pt += num; break;
		case 8: event_pt[id - 1] = (event_pt.ContainsKey(id - 1) ? event_pt[id - 1] : 0) + num; break;	// the event slot id names, from 1
		case 14: ev_gacha_pt[id] = (ev_gacha_pt.ContainsKey(id) ? ev_gacha_pt[id] : 0) + num; break;
		case 11: for (int i = 0; i < num; i++) girls.Add(new Girl { id = id, level = 1 }); break;
		case 12: for (int i = 0; i < num; i++) magics.Add(id); break;
		case 15: items[id] = (items.ContainsKey(id) ? items[id] : 0) + num; break;
		default: others[type] = (others.ContainsKey(type) ? others[type] : 0) + num; break;
		}
	}

	bool UseStone(int num)
	{
		if (num < 0 || wallet_free + wallet_charge < num) {
			return false;
		}
		int free = Math.Min(wallet_free, num);
		wallet_free -= free;
		wallet_charge -= num - free;
		return true;
	}

	// A row of the sheet as the game's list reply: scalar columns by name (renamed by conv),
	// the array column arr as arr_name + "_1", "_2", ...
	static JsonData Row(Sheet s, string[] r, Dictionary<string, string> conv, string arr, string arrName)
	{
		JsonData d = Obj();
		int n = 0;
		for (int i = 0; i < s.head.Length && i < r.Length; i++) {
			string c = s.head[i];
			if (c == arr) {
				if (r[i].Length > 0) d[arrName + "_" + (++n)] = r[i];
			} else if (!c.EndsWith("[]") && !c.StartsWith("#")) {
				d[conv.ContainsKey(c) ? conv[c] : c] = r[i];
			}
		}
		return d;
	}
	static readonly Dictionary<string, string> listConv = new Dictionary<string, string> {
		{ "isRelease", "is_release" }, { "type", "world_type" }, { "thumbNo", "thumb_no" } };

	JsonData List(IEnumerable<JsonData> rows)
	{
		JsonData d = Ok();
		JsonData list = Arr();
		foreach (JsonData r in rows) {
			list.Add(r);
		}
		d["list"] = list;
		return d;
	}

	JsonData Reward(int id, string sheet, string pointCol)
	{
		Sheet s = S(sheet);
		JsonData reward = Obj(), list = Arr();
		reward["id"] = id;
		reward["point"] = 0;
		foreach (string[] r in s.rows) {
			JsonData re = Obj();
			re["point"] = s.Int(r, pointCol);
			re["is_receive"] = received.Contains(sheet + s.Get(r, "id")) ? 1 : 0;
			AddReward(re, s, r);
			list.Add(re);
		}
		return RewardAnswer(reward, list);
	}

	// The answer of a reward list: its lines under "reward".
	static JsonData RewardAnswer(JsonData reward, JsonData list)
	{
		reward["reward"] = list;
		reward["reward_cnt"] = list.Count;
		JsonData d = Ok();
		d["reward"] = reward;
		return d;
	}

	// One reward (a row of a reward sheet: its type, rewardId and num) into a reward line, beside those
	// already there; lists: the keys of its girls, magics and items (a battle's drop names them drop_unit, ...).
	static void AddReward(JsonData re, Sheet s, string[] r, string[] lists = null)
	{
		int type = Array.IndexOf(rewardTypes, s.Get(r, "type")), rewardId = s.Int(r, "rewardId"), num = s.Int(r, "num");
		lists = lists ?? new[] { "reward_magic_girl", "reward_magic", "reward_item" };
		string field = type == 1 ? "money" : type == 2 ? "growth_pt" : type == 3 ? "wallet" : type == 4 ? "ether" : type == 5 ? "gacha_pt"
			: type == 6 ? "UnitTicket" : type == 7 ? "MagicTicket" : type == 8 ? "event_pt" : type == 9 ? "dreamBook" : null;
		if (field != null) {
			re[field] = I(re, field) + num;
		} else if (type == 14) {
			re["evGacyaPtType"] = rewardId; re["evGacyaPt"] = I(re, "evGacyaPt") + num;
		} else {
			string key = type == 11 ? lists[0] : type == 12 ? lists[1] : lists[2];
			if (!re.ContainsKey(key)) re[key] = Arr();
			JsonData u = Obj();
			u["unit_id"] = rewardId; u["rarity"] = 0; u["num"] = num;
			re[key].Add(u);
			re[key + "_cnt"] = re[key].Count;
		}
	}

	// The event slot of a stage (its usePoint - 1); -1 for a stage of no event.
	int EventSlot(int stage)
	{
		Sheet st = S("StageParam");
		string[] r = st.Find("id", stage);
		return r == null ? -1 : st.Int(r, "usePoint") - 1;
	}

	// The reward sets of RaidRewardSetParam (the points each needs, its RewardParam rows); id: the
	// stage asked about, whose event slot the answer's point names.
	JsonData EventReward(int id)
	{
		Sheet s = S("RaidRewardSetParam"), rw = S("RewardParam");
		JsonData reward = Obj(), list = Arr();
		reward["id"] = id;
		reward["point"] = Math.Max(EventSlot(id), 0);
		foreach (string[] r in s.rows) {
			JsonData re = Obj();
			re["point"] = s.Int(r, "point");
			re["is_receive"] = received.Contains("RaidRewardSetParam" + s.Get(r, "id")) ? 1 : 0;
			foreach (string rid in s.All(r, "rewardArray[]")) {
				string[] x = rw.Find("id", int.TryParse(rid, out int n) ? n : 0);
				if (x != null) AddReward(re, rw, x);
			}
			list.Add(re);
		}
		return RewardAnswer(reward, list);
	}

	// The game's call NAME with its JSON body; null for a name it does not know.
	public JsonData Handle(string name, JsonData req)
	{
		DateTime now = DateTime.Now;
		int num = I(req, "num");
		JsonData d;
		switch (name) {
		case "time":
			d = Ok();
			JsonData t = Obj();
			t["epoch"] = (int)(now.ToUniversalTime() - new DateTime(1970, 1, 1)).TotalSeconds;
			t["now"] = Date(now);
			t["week"] = (int)now.DayOfWeek;
			d["time"] = t;
			return d;
		case "recover_sec":
			d = Ok();
			int past = (int)(now - epoch).TotalSeconds;
			d["stamina_sec"] = StaminaSec - past % StaminaSec;
			d["raid_sec"] = RaidSec - past % RaidSec;
			return d;
		case "use_coin":
			if (num < 0 || money < num) return Err(-2);
			money -= num;
			return WithUser();
		case "add_coin":
			money += num;
			return WithUser();
		case "use_gp":
			if (num < 0 || growth_pt < num) return Err(-2);
			growth_pt -= num;
			return WithUser();
		case "add_gp":
			growth_pt += num;
			return WithUser();
		case "use_stone":
			return UseStone(num) ? WithUser() : Err(-2);
		case "recover_power":	// stamina bought with stones: full again
			if (!UseStone(num)) return Err(-2);
			action_pt = ActionMax;
			return WithUser();
		case "recover_raid":	// raid stamina bought with stones: full again
			if (!UseStone(num)) return Err(-2);
			raid_pt = ActionMax;
			return WithUser();
		case "kakin": {
				Sheet shop = S("ShopParam");
				string[] row = shop.Find("price", I(req, "price"));
				if (row == null || Str(req, "receipt").Length == 0) return Err(-3);
				wallet_charge += shop.Int(row, "amount");
				return WithUser();
			}
		case "save": {
				// The game's save: its girls (with their levels) and magics are the player's.
				save_data = Str(req, "data");
				JsonData u = JsonMapper.ToObject(save_data);
				girls.Clear();
				foreach (JsonData e in u["magicGirlList"]) girls.Add(new Girl { id = I(e, "id"), level = I(e, "level") });
				magics.Clear();
				foreach (JsonData e in u["magicList"]) magics.Add(I(e, "id"));
				return Ok();
			}
		case "save_data":
			save_key = Str(req, "data");
			return Ok();
		case "present_cnt":
			d = Ok();
			d["present_cnt"] = presents.Count;
			d["memories_cnt"] = S("MemorysRecordParam").rows.Count(r => !received.Contains("MemorysRecordParam" + r[0]));
			return d;
		case "present_list":
			return List(presents.Select(p => {
				JsonData e = Obj();
				e["id"] = p.id; e["type"] = p.type; e["unit_id"] = p.unit_id; e["num"] = p.num;
				if (p.type == 14) {
					e["evGacyaPtType"] = p.unit_id; e["evGacyaPt"] = p.num;	// the event id (1-based) and the points
				}
				e["send_date"] = Date(p.send_date); e["limit_date"] = Date(p.send_date.AddDays(30)); e["message"] = p.message;
				return e;
			}));
		case "present_get": {
				int id = I(req, "id");
				List<Present> got = presents.Where(p => id == -1 || p.id == id).ToList();
				if (got.Count == 0) return Err(-4);
				foreach (Present p in got) {
					Give(p.type, p.unit_id, p.num);
					presents.Remove(p);
				}
				return WithUser();
			}
		case "present_del":
			return presents.RemoveAll(p => p.id == I(req, "id")) > 0 ? Ok() : Err(-4);
		case "login_bonus": {
				Sheet s = S("LoginBonus");
				// The calendar comes only with the day's first call, today's day marked 2.
				bool first = last_login.Date != now.Date && s.rows.Count > 0;
				if (first) {
					last_login = now;
					login_days = login_days % s.rows.Count + 1;
					string[] r = s.Find("days", login_days);
					presents.Add(new Present { id = ++present_id, type = s.Int(r, "type"), unit_id = s.Int(r, "unit_id"), num = s.Int(r, "num"), send_date = now, message = "ログインボーナス" });
				}
				d = Ok();
				JsonData list = Arr();
				foreach (string[] r in first ? s.rows : new List<string[]>()) {
					JsonData e = Obj();
					e["type"] = s.Int(r, "type"); e["unit_id"] = s.Int(r, "unit_id"); e["num"] = s.Int(r, "num");
					e["days"] = s.Int(r, "days"); e["is_receive"] = s.Int(r, "days") < login_days ? 1 : s.Int(r, "days") == login_days ? 2 : 0;
					list.Add(e);
				}
				d["day_bonus"] = list;
				d["spc_day_bonus"] = Arr();
				d["user"] = User(); d["my_mid"] = mid;
				return d;
			}
		case "event_reward":
			return EventReward(I(req, "id"));
		case "event_reward_get": {
				// The set of that many points, once, when the slot's event points reach them.
				Sheet s = S("RaidRewardSetParam"), rw = S("RewardParam");
				int slot = I(req, "point_no");
				string[] r = s.rows.FirstOrDefault(x => s.Int(x, "point") == I(req, "point") && !received.Contains("RaidRewardSetParam" + x[0]));
				if (r == null) return Err(-4);
				if ((event_pt.ContainsKey(slot) ? event_pt[slot] : 0) < s.Int(r, "point")) return Err(-2);
				received.Add("RaidRewardSetParam" + r[0]);
				foreach (string rid in s.All(r, "rewardArray[]")) {
					string[] x = rw.Find("id", int.TryParse(rid, out num) ? num : 0);
					if (x != null) Give(rw, x);
				}
				return WithUser();
			}
		case "memory_reward":
			return Reward(0, "MemorysRecordParam", "bookNo");
		case "memory_get": {
				Sheet s = S("MemorysRecordParam");
				string[] r = s.rows.FirstOrDefault(x => s.Int(x, "bookNo") == I(req, "point") && !received.Contains("MemorysRecordParam" + x[0]));
				if (r == null) return Err(-4);
				received.Add("MemorysRecordParam" + r[0]);
				Give(s, r);
				return WithUser();
			}
		case "banner_list": {
				// The banners of BannerParam (GSYS.BANNER's fields); their images and pages are on this server.
				Sheet b = S("BannerParam");
				return List(b.rows.Select(r => {
					JsonData e = Obj();
					e["id"] = b.Int(r, "id"); e["title"] = b.Get(r, "title"); e["banner_url"] = url + b.Get(r, "banner_url");
					e["show_flg"] = b.Int(r, "show_flg"); e["jmp_url"] = b.Get(r, "jmp_url").Length > 0 ? url + b.Get(r, "jmp_url") : string.Empty;
					e["pri"] = b.Int(r, "pri"); e["start_time"] = b.Get(r, "start_time"); e["end_time"] = b.Get(r, "end_time");
					e["type"] = b.Int(r, "type"); e["world_id"] = b.Int(r, "world_id"); e["stage_id"] = b.Int(r, "stage_id"); e["quest_id"] = b.Int(r, "quest_id");
					return e;
				}));
			}
		case "world_list": {
				Sheet w = S("WorldParam"), st = S("StageParam");
				bool multi = I(req, "kind") == 3;
				return List(w.rows.Where(r => !multi || w.All(r, "stageArray[]").Any(id => { string[] sr = st.Find("id", int.TryParse(id, out int n) ? n : 0); return sr != null && st.Int(sr, "isSolo") == 0; }))
					.Select(r => Row(w, r, listConv, "stageArray[]", "stage_id")));
			}
		case "stage_list": {
				Sheet w = S("WorldParam"), st = S("StageParam");
				string[] wr = w.Find("id", I(req, "world_id"));
				if (wr == null) return Err(-4);
				List<string> ids = w.All(wr, "stageArray[]");
				return List(st.rows.Where(r => ids.Contains(st.Get(r, "id"))).Select(r => Row(st, r, listConv, null, null)));
			}
		case "quest_list": {
				Sheet st = S("StageParam"), q = S("QuestParam");
				string[] sr = st.Find("id", I(req, "stage_id"));
				if (sr == null) return Err(-4);
				List<string> ids = st.All(sr, "questArray[]");
				return List(q.rows.Where(r => ids.Contains(q.Get(r, "id"))).Select(r => Row(q, r, listConv, null, null)));
			}
		case "wave": {
				Sheet q = S("QuestParam"), es = S("EnemySet");
				string[] qr = q.Find("id", I(req, "quest_id"));
				if (qr == null) return Err(-4);
				quest_id = I(req, "quest_id");
				stage_id = I(req, "stage_id");
				// The game checks and spends its own stamina on a sortie; the opening's battle asks with no helper (-1) and costs none.
				// A raid stage's quest spends raid stamina (its raidStamina) instead.
				Sheet st = S("StageParam");
				string[] sr = st.Find("id", stage_id);
				if (sr != null && st.Get(sr, "eventType") == "Raid") raid_pt = Math.Max(0, raid_pt - q.Int(qr, "raidStamina"));
				else if (I(req, "smid") >= 0) action_pt = Math.Max(0, action_pt - q.Int(qr, "stamina"));
				JsonData waves = Arr();
				foreach (string sid in q.All(qr, "enemySetArray[]").Take(Math.Max(q.Int(qr, "waveNum"), 1))) {
					string[] er = es.Find("id", int.TryParse(sid, out num) ? num : 0);
					if (er == null) continue;
					JsonData wave = Obj(), enes = Arr();
					List<string> param = es.All(er, "paramId[]");
					for (int i = 0; i < param.Count; i++) {
						if (param[i].Length == 0) continue;
						JsonData e = Obj();
						e["paramId"] = int.Parse(param[i]);
						foreach (string c in new[] { "modelId", "level", "aiActionNo", "aiConditionNo", "isBoss" }) {
							List<string> v = es.All(er, c + "[]");
							int n;
							e[c] = (i < v.Count && int.TryParse(v[i], out n)) ? n : 0;
						}
						enes.Add(e);
					}
					wave["enemy_num"] = enes.Count;
					wave["enemy_set_id"] = es.Int(er, "id");
					wave["ene_tbl"] = enes;
					waves.Add(wave);
				}
				JsonData set = Obj();
				set["battle_id"] = quest_id.ToString();
				set["wave_num"] = waves.Count;
				set["wave_tbl"] = waves;
				d = Ok();
				d["wave_set"] = set;
				d["param"] = Arr();
				d["model"] = Arr();
				return d;
			}
		case "battle_result": {
				// Coins and growth points by the levels of the quest's enemies.
				Sheet q = S("QuestParam"), es = S("EnemySet");
				string[] qr = q.Find("id", quest_id);
				if (qr == null) return Err(-4);
				room_id = I(req, "room_id");
				int lv = q.All(qr, "enemySetArray[]").Select(id => es.Find("id", int.TryParse(id, out num) ? num : 0))
					.Where(r => r != null).Sum(r => es.All(r, "level[]").Sum(x => int.TryParse(x, out num) ? num : 0));
				money += lv * 10;
				growth_pt += lv * 5;
				JsonData res = Obj();
				res["money"] = lv * 10;
				res["growth_pt"] = lv * 5;
				// An event stage's quest also gives event points, as many as its coins, into the stage's event slot.
				int slot = EventSlot(stage_id);
				if (slot >= 0) {
					event_pt[slot] = (event_pt.ContainsKey(slot) ? event_pt[slot] : 0) + lv * 10;
					JsonData ev = Obj();
					ev["event_pt"] = lv * 10;
					res["event_drop"] = ev;
				}
				// The quest's first win gives its first-clear reward (QuestParam's #firstReward, a RewardParam row), here too.
				Sheet rw = S("RewardParam");
				string[] fr = rw.Find("id", q.Int(qr, "#firstReward"));
				if (cleared.Add(quest_id) && fr != null) {
					JsonData first = Obj();
					AddReward(first, rw, fr, new[] { "drop_unit", "drop_magic", "drop_item" });
					Give(rw, fr);
					res["first_drop"] = first;
				}
				d = WithUser();
				d["btl_result"] = res;
				return d;
			}
		case "friend_list": {
				int kind = I(req, "kind");
				int status = kind == 0 ? 3 : kind == 1 ? 1 : 2;
				// A row's status as the game reads it: an approval not yet answered is 0.
				d = List(friends.Where(f => kind == 3 || f.status == status).Select(f => {
					JsonData e = Obj();
					e["mid"] = f.mid; e["unit_id"] = f.unit_id; e["name"] = f.name; e["level"] = f.level;
					e["date"] = Date(now); e["status"] = f.status == 3 ? 0 : f.status; e["friend"] = f.status == 2 ? 1 : 0; e["message"] = string.Empty;
					return e;
				}));
				d["approval_cnt"] = friends.Count(f => f.status == 3);
				return d;
			}
		case "friend_request": {
				Friend f = friends.FirstOrDefault(x => x.mid == I(req, "mid") || x.disp_id == Str(req, "disp_id"));
				if (f == null) return Err(-4);
				if (f.status != 0) return Err(-5);
				f.status = 1;
				return Ok();
			}
		case "friend_del": {
				Friend f = friends.FirstOrDefault(x => x.mid == I(req, "mid") && x.status != 0);
				if (f == null) return Err(-4);
				f.status = 0;
				return Ok();
			}
		case "friend_apply": {
				Friend f = friends.FirstOrDefault(x => x.mid == I(req, "mid") && x.status == 3);
				if (f == null) return Err(-4);
				f.status = I(req, "mode") == 1 ? 2 : 0;
				return Ok();
			}
		case "friend_info":
			return List(req["mids"].Cast<JsonData>().Select(m => friends.FirstOrDefault(f => f.mid == (int)m)).Where(f => f != null).Select(f => {
				JsonData e = Obj();
				e["mid"] = f.mid; e["friend"] = f.status == 2 ? 2 : f.status == 1 ? 1 : 0; e["is_approval"] = f.status == 3 ? 0 : 1; e["message"] = string.Empty;
				return e;
			}));
		case "user_info":
		case "user_search": {
				string key = (name == "user_info") ? Str(req, "mid") : Str(req, "disp_id");
				Friend f = friends.FirstOrDefault(x => (name == "user_info" ? x.mid.ToString() : x.disp_id) == key);
				bool me = (name == "user_info") ? (key.Length == 0 || key == mid.ToString()) : key == mid.ToString("D9");
				if (name == "user_info" && !me && f == null) return Err(-4);
				d = Ok();
				if (me || f != null) {
					d["user"] = me ? User() : UserOf(f);
				}
				d["my_mid"] = mid;
				JsonData kakin = Arr();
				Sheet shop = S("ShopParam");
				foreach (string[] r in shop.rows) {
					JsonData e = Obj();
					e["item_id"] = shop.Get(r, "productId"); e["setumei"] = shop.Get(r, "name"); e["price"] = shop.Int(r, "price");
					e["nonfree_maseki"] = shop.Int(r, "amount"); e["free_maseki"] = 0; e["mode"] = 0;
					kakin.Add(e);
				}
				d["kakin_item"] = kakin;
				return d;
			}
		case "change_name":
			if (Str(req, "name").Length == 0) return Err(-6);
			nickname = Str(req, "name");
			return WithUser();
		case "message_set": {
				int id = I(req, "id");
				if (id < 1 || id > words.Length) return Err(-6);
				words[id - 1] = Str(req, "words");
				goto case "message_list";
			}
		case "message_list":
			return List(words.Select((w, i) => { JsonData e = Obj(); e["id"] = i + 1; e["words"] = w; return e; }));
		case "continue_code":
			if (continue_code.Length == 0) {
				const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
				continue_code = new string(Enumerable.Range(0, 10).Select(i => chars[rnd.Next(chars.Length)]).ToArray());
			}
			d = Ok();
			d["code"] = continue_code;
			return d;
		case "gacha_list": {
				Sheet g = S("GacyaParam");
				bool tutorial = req.ContainsKey("tutorial") && (bool)req["tutorial"];
				// A new player's list is the tutorial gacha alone (its draw costs nothing, one at a time); the others otherwise.
				return List(g.rows.Where(r => (g.Int(r, "tutorial") == 1) == tutorial).Select(r => {
					JsonData e = Obj();
					e["id"] = g.Int(r, "id"); e["name"] = g.Get(r, "name"); e["start_time"] = "2000-01-01T00:00:00"; e["end_time"] = "2099-12-31T23:59:59";
					e["image_url"] = url + "banner/gacha_" + g.Get(r, "id") + ".png"; e["setumei_url"] = string.Empty; e["is_set"] = tutorial ? 0 : 1; e["set_num"] = 10; e["is_ticket"] = 0;
					e["wallet_type"] = g.Int(r, "wallet_type"); e["event_id"] = g.Int(r, "event_id"); e["pay_wallet"] = g.Int(r, "price"); e["set_pay_wallet"] = g.Int(r, "price") * 10; e["is_countdown"] = 0;
					return e;
				}));
			}
		case "gacha": {
				Sheet g = S("GacyaParam");
				string[] r = g.Find("id", I(req, "id"));
				if (r == null || num < 1) return Err(-4);
				// The draws' price from the wallet of the gacha's wallet_type (as gacha_list tells it):
				// 0 free stones then paid ones, 1 gacha points, 2 paid stones, 3 free stones, 4 the event gacha points of its event_id.
				int cost = g.Int(r, "price") * num;
				switch (g.Int(r, "wallet_type")) {
				case 0: if (!UseStone(cost)) return Err(-2); break;
				case 1: if (gacha_pt < cost) return Err(-2); gacha_pt -= cost; break;
				case 2: if (wallet_charge < cost) return Err(-2); wallet_charge -= cost; break;
				case 3: if (wallet_free < cost) return Err(-2); wallet_free -= cost; break;
				case 4: int ev = g.Int(r, "event_id"); if (!ev_gacha_pt.ContainsKey(ev) || ev_gacha_pt[ev] < cost) return Err(-2); ev_gacha_pt[ev] -= cost; break;
				}
				List<string> ids = g.All(r, "itemArray[]"), rates = g.All(r, "rateArray[]");
				int[] w = rates.Select(x => int.TryParse(x, out int v) ? v : 0).ToArray();
				JsonData list = Arr();
				for (int n = 0; n < num; n++) {
					int pick = rnd.Next(Math.Max(w.Sum(), 1)), i = 0;
					while (i < w.Length - 1 && pick >= w[i]) {
						pick -= w[i++];
					}
					JsonData e = Obj();
					e["id"] = int.Parse(ids[i]);
					e["mode"] = g.Get(r, "type") == "MagicGirl" ? 1 : 2;
					list.Add(e);
				}
				d = WithUser();
				d["list"] = list;
				d["bonus"] = Arr();
				return d;
			}
		case "girl_awake": {
				// The girl awakened is one of the player's at her top level whose awakening takes these items.
				JsonData ids = req["item_id"], nums = req["item_num"];
				Sheet mg = S("MagicGirlParam");
				Girl girl = girls.FirstOrDefault(x => {
					string[] gr = mg.Find("id", x.id);
					return gr != null && mg.Int(gr, "awakeId") != 0 && x.level >= mg.Int(gr, "levelMax")
						&& mg.All(gr, "awakeItemId[]").Where(v => v.Length > 0).SequenceEqual(ids.Cast<JsonData>().Select(v => v.ToString()));
				});
				int medal = I(req, "medal");
				if (girl == null || medal < 0 || money < medal) return Err(-2);
				for (int i = 0; i < ids.Count; i++) {
					if (!items.ContainsKey((int)ids[i]) || items[(int)ids[i]] < (int)nums[i]) return Err(-2);
				}
				for (int i = 0; i < ids.Count; i++) {
					items[(int)ids[i]] -= (int)nums[i];
				}
				money -= medal;
				girl.id = mg.Int(mg.Find("id", girl.id), "awakeId");
				return WithUser();
			}
		case "item_list":
			return List(items.Select(p => { JsonData e = Obj(); e["id"] = p.Key; e["num"] = p.Value; return e; }));
		}
		return null;
	}
}
