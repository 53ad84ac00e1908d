// Stand-in for Photon Unity Networking's PhotonNetwork, on this machine alone. Connecting and
// creating a room succeed at once, with the local player alone in the room and its master client.
// Joining a room (by name or at random) fails, as nobody else is there to have made one: Photon's
// OnPhotonJoinRoomFailed / OnPhotonRandomJoinFailed come with its error code and message. Only a
// test's own call (TestOnlyMakeRoom) makes a room as another player, which the next join enters. The
// callbacks (OnConnectedToMaster, OnJoinedLobby, OnCreatedRoom, OnJoinedRoom, OnLeftRoom,
// OnDisconnectedFromPhoton, OnPhotonJoinRoomFailed, OnPhotonRandomJoinFailed,
// OnPhotonCustomRoomPropertiesChanged, OnPhotonPlayerPropertiesChanged) reach every active
// MonoBehaviour that defines them on the next frame, as Photon's messages do.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using UnityEngine;

public static class PhotonNetwork
{
	public static bool autoJoinLobby = true;
	public static string gameVersion;
	public static readonly PhotonPlayer player = new PhotonPlayer(1);
	public static Room room { get; private set; }
	public static ClientState connectionStateDetailed { get; private set; } = ClientState.PeerCreated;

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
	public static PhotonPlayer[] playerList
	{
		get { return (room != null) ? new PhotonPlayer[] { player } : new PhotonPlayer[0]; }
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
		room = null;
		connectionStateDetailed = ClientState.Disconnected;
		Send("OnDisconnectedFromPhoton", null);
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions = null)
	{
		return Enter(roomName, roomOptions ?? new RoomOptions());
	}

	// Photon's ErrorCode.GameDoesNotExist.
	public static bool JoinRoom(string roomName)
	{
		return (otherRoom != null && otherRoom.name == roomName) ? Join() : Fail("OnPhotonJoinRoomFailed", 32758, "Game does not exist");
	}

	// Photon's ErrorCode.NoRandomMatchFound.
	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties = null, byte expectedMaxPlayers = 0)
	{
		return (otherRoom != null) ? Join() : Fail("OnPhotonRandomJoinFailed", 32760, "No match found");
	}

	// A test's own call: a room that another player (ID 2) has made, its master; the next join at
	// random, or by its name, enters it.
	private static Room otherRoom;
	public static void TestOnlyMakeRoom(string roomName)
	{
		otherRoom = new Room(roomName, new RoomOptions { maxPlayers = 4 }, new PhotonPlayer(2));
	}

	private static bool Join()
	{
		if (!connected || room != null) {
			return false;
		}
		room = otherRoom;
		otherRoom = null;
		room.Add(player);
		connectionStateDetailed = ClientState.Joined;
		Send("OnJoinedRoom", null);
		return true;
	}

	// The operation is sent (true) when connected and not in a room; its failure comes as the callback.
	private static bool Fail(string callback, short code, string message)
	{
		if (!connected || room != null) {
			return false;
		}
		Send(callback, new object[] { code, message });
		return true;
	}

	public static bool LeaveRoom()
	{
		if (room == null) {
			return false;
		}
		room = null;
		connectionStateDetailed = autoJoinLobby ? ClientState.JoinedLobby : ClientState.ConnectedToMaster;
		Send("OnLeftRoom", null);
		return true;
	}

	private static bool Enter(string roomName, RoomOptions options)
	{
		if (!connected || room != null) {
			return false;
		}
		room = new Room(string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString("N") : roomName, options, player);
		connectionStateDetailed = ClientState.Joined;
		Send("OnCreatedRoom", null);
		Send("OnJoinedRoom", null);
		return true;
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
