// Stand-in for Photon Unity Networking's PhotonNetwork, for the programs on this machine. Connecting
// succeeds at once. The rooms are plain files in one folder that every program here uses
// (roomsFolder: the start's --rooms, by default "photon-rooms" in the system's temp folder), kept by
// RoomStore (Room.cs): a room made here can be joined by another program, by its name or at random
// (an open, visible room with a free place whose properties hold expectedCustomRoomProperties).
// A player's ID in a room is its actor number there (its maker's 1, then 2, 3...); the maker is the
// room's master. A room the master has left takes no one more, and it is gone when the last player
// leaves (a program that ends leaves its room). A failed join comes as Photon's
// OnPhotonJoinRoomFailed / OnPhotonRandomJoinFailed with its error code and message. While in a
// room, each frame reads its file: what the others changed (properties, players) comes as
// OnPhotonCustomRoomPropertiesChanged / OnPhotonPlayerPropertiesChanged, and a room that is gone or
// that no longer holds this player as OnLeftRoom. The callbacks (also OnConnectedToMaster,
// OnJoinedLobby, OnCreatedRoom, OnJoinedRoom, OnDisconnectedFromPhoton) reach every active
// MonoBehaviour that defines them on the next frame, as Photon's messages do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using UnityEngine;

public static class PhotonNetwork
{
	public static bool autoJoinLobby = true;
	public static string gameVersion;
	public static string roomsFolder = Path.Combine(Path.GetTempPath(), "photon-rooms");
	public static readonly PhotonPlayer player = new PhotonPlayer(-1);
	public static Room room { get; private set; }
	public static ClientState connectionStateDetailed { get; private set; } = ClientState.PeerCreated;

	static PhotonNetwork()
	{
		AppDomain.CurrentDomain.ProcessExit += (sender, e) => Leave();
	}

	public static bool connected
	{
		get { return connectionStateDetailed != ClientState.PeerCreated && connectionStateDetailed != ClientState.Disconnected; }
	}
	public static bool inRoom
	{
		get { return room != null; }
	}
	public static bool isMasterClient
	{
		get { return room != null && room.masterClientId == player.ID; }
	}
	// The room's players, by ID.
	public static PhotonPlayer[] playerList
	{
		get { return (room != null) ? room.players.ToArray() : new PhotonPlayer[0]; }
	}

	public static bool ConnectUsingSettings(string version)
	{
		if (connected) {
			return false;
		}
		gameVersion = version;
		connectionStateDetailed = ClientState.ConnectedToMaster;
		Send("OnConnectedToMaster", null);
		if (autoJoinLobby) {
			connectionStateDetailed = ClientState.JoinedLobby;
			Send("OnJoinedLobby", null);
		}
		return true;
	}

	public static void Disconnect()
	{
		if (!connected) {
			return;
		}
		Leave();
		connectionStateDetailed = ClientState.Disconnected;
		Send("OnDisconnectedFromPhoton", null);
	}

	// Photon's ErrorCode.GameIdAlreadyExists when a room of that name is there.
	public static bool CreateRoom(string roomName, RoomOptions roomOptions = null)
	{
		if (!connected || room != null) {
			return false;
		}
		RoomOptions options = roomOptions ?? new RoomOptions();
		string name = string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString("N") : roomName;
		RoomFile made = RoomStore.Change(name, f => (f != null) ? null : RoomFile.Make(name, options, player.customProperties));
		if (made == null) {
			Send("OnPhotonCreateRoomFailed", new object[] { (short)32766, "A game with the specified id already exist." });
			return true;
		}
		Enter(made, made.master, "OnCreatedRoom");
		return true;
	}

	// Photon's ErrorCode.GameDoesNotExist (no such room, or one that is closed or full).
	public static bool JoinRoom(string roomName)
	{
		if (!connected || room != null) {
			return false;
		}
		return Join(RoomStore.Change(roomName, f => (f != null && f.Joinable(null, 0)) ? f.Add(player.customProperties) : null),
			"OnPhotonJoinRoomFailed", 32758, "Game does not exist");
	}

	// Photon's ErrorCode.NoRandomMatchFound.
	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties = null, byte expectedMaxPlayers = 0)
	{
		if (!connected || room != null) {
			return false;
		}
		return Join(RoomStore.ChangeAny(f => f.visible && f.Joinable(expectedCustomRoomProperties, expectedMaxPlayers), f => f.Add(player.customProperties)),
			"OnPhotonRandomJoinFailed", 32760, "No match found");
	}

	// The operation is sent (true); a failure comes as the callback.
	private static bool Join(RoomFile joined, string failed, short code, string message)
	{
		if (joined == null) {
			Send(failed, new object[] { code, message });
		} else {
			Enter(joined, joined.next - 1, null);
		}
		return true;
	}

	private static void Enter(RoomFile file, int id, string created)
	{
		player.ID = id;
		room = new Room(file.name);
		room.Load(file, false);
		connectionStateDetailed = ClientState.Joined;
		if (created != null) {
			Send(created, null);
		}
		Send("OnJoinedRoom", null);
	}

	public static bool LeaveRoom()
	{
		if (room == null) {
			return false;
		}
		Leave();
		connectionStateDetailed = autoJoinLobby ? ClientState.JoinedLobby : ClientState.ConnectedToMaster;
		Send("OnLeftRoom", null);
		return true;
	}

	// This player out of its room's file (the master's leaving closes the room; the last one's ends it).
	private static void Leave()
	{
		if (room != null) {
			RoomStore.Change(room.name, f => (f != null) ? f.Remove(player.ID) : null);
			room = null;
		}
	}

	// Each frame in a room: its file as the others left it.
	private static void Poll()
	{
		if (room == null) {
			return;
		}
		RoomFile file = RoomStore.Read(room.name);
		if (file == null || !file.players.Any(p => p.id == player.ID)) {
			room = null;
			connectionStateDetailed = autoJoinLobby ? ClientState.JoinedLobby : ClientState.ConnectedToMaster;
			Send("OnLeftRoom", null);
			return;
		}
		room.Load(file, true);
	}

	private static readonly Queue<KeyValuePair<string, object>> pending = new Queue<KeyValuePair<string, object>>();
	private static PhotonHandler handler;

	internal static void Send(string callback, object value)
	{
		pending.Enqueue(new KeyValuePair<string, object>(callback, value));
		if (handler == null) {
			handler = new GameObject("PhotonMono").AddComponent<PhotonHandler>();
		}
	}

	internal static void Deliver()
	{
		Poll();
		for (int n = pending.Count; n > 0; n--) {
			KeyValuePair<string, object> message = pending.Dequeue();
			foreach (GameObject target in UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>().Select(b => b.gameObject).Distinct().ToArray()) {
				target.SendMessage(message.Key, message.Value, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}

// Delivers PhotonNetwork's callbacks each frame.
public class PhotonHandler : UnityEngine.MonoBehaviour
{
	void Update()
	{
		PhotonNetwork.Deliver();
	}
}

namespace ExitGames.Client.Photon.LoadBalancing
{
	public enum ClientState { PeerCreated, ConnectedToMaster, JoinedLobby, Joined, Disconnected }
}
