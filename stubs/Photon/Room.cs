// Stand-in for Photon Unity Networking's Room, RoomOptions and PhotonPlayer, and the rooms' file
// store. Room is this program's copy of the room it is in, read again from the room's file each
// frame; the properties set here (a null value removes a key) are written to that file at once and
// reported through OnPhotonCustomRoomPropertiesChanged / OnPhotonPlayerPropertiesChanged.
// RoomStore keeps each room as a plain JSON file "NAME.room" in PhotonNetwork.roomsFolder: its
// name, master, the next player's ID, maxPlayers, open, visible, its properties, and its players
// with their IDs and properties. A change is made under the folder's lock file (".lock") and
// written whole through a file renamed into place, so a reader never sees half of it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using ExitGames.Client.Photon;

public class RoomOptions
{
	public byte maxPlayers;
	public bool isOpen = true;
	public bool isVisible = true;
	public Hashtable customRoomProperties;
}

public class Room
{
	public readonly string name;
	public int masterClientId;
	public readonly Hashtable customProperties = new Hashtable();
	public byte maxPlayers;
	public bool open;
	public bool visible;
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();

	internal Room(string roomName)
	{
		name = roomName;
	}

	public int playerCount
	{
		get { return players.Count; }
	}

	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		Merge(customProperties, propertiesToSet);
		RoomStore.Change(name, f => (f != null) ? f.SetProps(propertiesToSet) : null);
		PhotonNetwork.Send("OnPhotonCustomRoomPropertiesChanged", propertiesToSet);
	}

	// The room as its file holds it; report: what others changed is told as Photon tells it.
	internal void Load(RoomFile file, bool report)
	{
		masterClientId = file.master;
		maxPlayers = (byte)file.maxPlayers;
		open = file.open;
		visible = file.visible;
		Hashtable changed = Update(customProperties, file.props);
		if (report && changed.Count > 0) {
			PhotonNetwork.Send("OnPhotonCustomRoomPropertiesChanged", changed);
		}
		List<PhotonPlayer> was = players.ToList();
		players.Clear();
		foreach (PlayerFile p in file.players) {
			PhotonPlayer player = (p.id == PhotonNetwork.player.ID) ? PhotonNetwork.player : was.FirstOrDefault(w => w.ID == p.id) ?? new PhotonPlayer(p.id);
			players.Add(player);
			changed = Update(player.customProperties, p.props);
			if (report && changed.Count > 0) {
				PhotonNetwork.Send("OnPhotonPlayerPropertiesChanged", new object[] { player, changed });
			}
		}
	}

	// into made equal to values; what changed (a removed key as null).
	static Hashtable Update(Hashtable into, Dictionary<string, object> values)
	{
		Hashtable changed = new Hashtable();
		foreach (object key in into.Keys.Where(k => !values.ContainsKey(k.ToString())).ToList()) {
			changed[key] = null;
			into.Remove(key);
		}
		foreach (KeyValuePair<string, object> pair in values) {
			if (!Equals(into[pair.Key], pair.Value)) {
				changed[pair.Key] = into[pair.Key] = pair.Value;
			}
		}
		return changed;
	}

	internal static void Merge(Hashtable into, Hashtable values)
	{
		if (values == null) {
			return;
		}
		foreach (KeyValuePair<object, object> pair in values) {
			if (pair.Value == null) {
				into.Remove(pair.Key);
			} else {
				into[pair.Key] = pair.Value;
			}
		}
	}
}

public class PhotonPlayer
{
	public int ID { get; internal set; }
	public string name = string.Empty;
	public readonly Hashtable customProperties = new Hashtable();

	public PhotonPlayer(int id)
	{
		ID = id;
	}

	public bool isLocal
	{
		get { return this == PhotonNetwork.player; }
	}

	public bool isMasterClient
	{
		get { return PhotonNetwork.room != null && PhotonNetwork.room.masterClientId == ID; }
	}

	// Set before joining, they go into the room with the player.
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		Room.Merge(customProperties, propertiesToSet);
		if (PhotonNetwork.room != null) {
			RoomStore.Change(PhotonNetwork.room.name, f => (f != null) ? f.SetPlayerProps(ID, propertiesToSet) : null);
		}
		PhotonNetwork.Send("OnPhotonPlayerPropertiesChanged", new object[] { this, propertiesToSet });
	}
}

// A room's file.
internal class RoomFile
{
	public string name;
	public int master;
	public int next;
	public int maxPlayers;
	public bool open;
	public bool visible;
	public Dictionary<string, object> props = new Dictionary<string, object>();
	public List<PlayerFile> players = new List<PlayerFile>();

	internal static RoomFile Make(string name, RoomOptions options, Hashtable playerProps)
	{
		RoomFile f = new RoomFile { name = name, master = 1, next = 1, maxPlayers = options.maxPlayers, open = options.isOpen, visible = options.isVisible };
		f.SetProps(options.customRoomProperties);
		return f.Add(playerProps);
	}

	// Open, its master in it, a free place, and the properties and size asked for.
	internal bool Joinable(Hashtable expected, byte expectedMaxPlayers)
	{
		return open && players.Any(p => p.id == master) && (maxPlayers == 0 || players.Count < maxPlayers)
			&& (expectedMaxPlayers == 0 || maxPlayers == expectedMaxPlayers)
			&& (expected == null || expected.All(e => props.TryGetValue(e.Key.ToString(), out object v) && Equals(v, e.Value)));
	}

	internal RoomFile Add(Hashtable playerProps)
	{
		PlayerFile p = new PlayerFile { id = next++ };
		Set(p.props, playerProps);
		players.Add(p);
		return this;
	}

	internal RoomFile Remove(int id)
	{
		players.RemoveAll(p => p.id == id);
		return this;
	}

	internal RoomFile SetProps(Hashtable values)
	{
		Set(props, values);
		return this;
	}

	internal RoomFile SetPlayerProps(int id, Hashtable values)
	{
		PlayerFile p = players.FirstOrDefault(x => x.id == id);
		if (p == null) {
			return null;
		}
		Set(p.props, values);
		return this;
	}

	static void Set(Dictionary<string, object> into, Hashtable values)
	{
		if (values == null) {
			return;
		}
		foreach (KeyValuePair<object, object> pair in values) {
			if (pair.Value == null) {
				into.Remove(pair.Key.ToString());
			} else {
				into[pair.Key.ToString()] = pair.Value;
			}
		}
	}
}

internal class PlayerFile
{
	public int id;
	public Dictionary<string, object> props = new Dictionary<string, object>();
}

internal static class RoomStore
{
	static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true };

	static string PathOf(string name)
	{
		return Path.Combine(PhotonNetwork.roomsFolder, name + ".room");
	}

	// null when there is no such room.
	internal static RoomFile Read(string name)
	{
		string path = PathOf(name);
		return File.Exists(path) ? Parse(path) : null;
	}

	static RoomFile Parse(string path)
	{
		try {
			RoomFile f = JsonSerializer.Deserialize<RoomFile>(File.ReadAllText(path), json);
			Plain(f.props);
			f.players.ForEach(p => Plain(p.props));
			return f;
		} catch (FileNotFoundException) {
			return null;
		}
	}

	// The JSON values as Photon's types: int (or long, double), string, bool.
	static void Plain(Dictionary<string, object> values)
	{
		foreach (string key in values.Keys.ToList()) {
			JsonElement e = (JsonElement)values[key];
			values[key] = (e.ValueKind == JsonValueKind.String) ? e.GetString() : (e.ValueKind == JsonValueKind.True) ? true : (e.ValueKind == JsonValueKind.False) ? false
				: e.TryGetInt32(out int i) ? i : e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
		}
	}

	// Under the lock: the room's file (null: none) changed by change and written back; what change
	// returned (null: nothing written).
	internal static RoomFile Change(string name, Func<RoomFile, RoomFile> change)
	{
		using (Lock()) {
			return Write(change(Read(name)));
		}
	}

	// Under the lock: the first room (by name) that match takes, changed by change and written back.
	internal static RoomFile ChangeAny(Func<RoomFile, bool> match, Func<RoomFile, RoomFile> change)
	{
		using (Lock()) {
			RoomFile f = Directory.GetFiles(PhotonNetwork.roomsFolder, "*.room").OrderBy(p => p, StringComparer.Ordinal).Select(Parse).FirstOrDefault(x => x != null && match(x));
			return (f != null) ? Write(change(f)) : null;
		}
	}

	// A room nobody is in any more is removed.
	static RoomFile Write(RoomFile f)
	{
		if (f == null) {
			return null;
		}
		string path = PathOf(f.name);
		if (f.players.Count == 0) {
			File.Delete(path);
			return f;
		}
		string temp = path + "." + Environment.ProcessId;
		File.WriteAllText(temp, JsonSerializer.Serialize(f, json));
		File.Move(temp, path, true);
		return f;
	}

	static FileStream Lock()
	{
		Directory.CreateDirectory(PhotonNetwork.roomsFolder);
		for (int tries = 0; ; tries++) {
			try {
				return new FileStream(Path.Combine(PhotonNetwork.roomsFolder, ".lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
			} catch (IOException) when (tries < 5000) {
				Thread.Sleep(1);
			}
		}
	}
}
