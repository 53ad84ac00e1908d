// Stand-in for Photon Unity Networking's Room, RoomOptions and PhotonPlayer: the room this machine
// is in and its players (the local one, and the maker of a room a test made). Properties set are
// kept here and reported through OnPhotonCustomRoomPropertiesChanged /
// OnPhotonPlayerPropertiesChanged; a null value removes a key.
using System.Collections.Generic;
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
	public readonly int masterClientId;
	public readonly Hashtable customProperties = new Hashtable();
	public byte maxPlayers;
	public bool open;
	public bool visible;
	private readonly List<PhotonPlayer> players = new List<PhotonPlayer>();

	internal Room(string roomName, RoomOptions options, PhotonPlayer master)
	{
		name = roomName;
		masterClientId = master.ID;
		maxPlayers = options.maxPlayers;
		open = options.isOpen;
		visible = options.isVisible;
		Merge(customProperties, options.customRoomProperties);
		players.Add(master);
	}

	public int playerCount
	{
		get { return players.Count; }
	}

	internal void Add(PhotonPlayer player)
	{
		players.Add(player);
	}

	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		Merge(customProperties, propertiesToSet);
		PhotonNetwork.Send("OnPhotonCustomRoomPropertiesChanged", propertiesToSet);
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
	public readonly int ID;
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

	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		Room.Merge(customProperties, propertiesToSet);
		PhotonNetwork.Send("OnPhotonPlayerPropertiesChanged", new object[] { this, propertiesToSet });
	}
}
