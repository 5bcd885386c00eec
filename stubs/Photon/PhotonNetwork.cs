// Stand-in for Photon PUN classic's PhotonNetwork: offline mode in-process, and an in-process lobby for online calls (rooms made here, no other players).
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

public enum PhotonTargets { All, Others, MasterClient, OthersBuffered }
public enum PhotonLogLevel { ErrorsOnly, Full }
public enum PeerState { Disconnected, Connecting, ConnectedToMaster, JoinedLobby, Joining, Joined, Leaving, Disconnecting }
public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting }
public enum DisconnectCause { }
public enum LobbyType { Default }
public enum ViewSynchronization { Off }

public class ServerSettings
{
	public ConnectionProtocol Protocol = ConnectionProtocol.Udp;
}

public class NetworkingPeer
{
	public bool TrafficStatsEnabled;
	public TrafficStats TrafficStatsIncoming = new TrafficStats();
	public TrafficStats TrafficStatsOutgoing = new TrafficStats();
	public int SentCountAllowance = 5;
	public PeerState State { get { return PhotonNetwork.connectionStateDetailed; } }
	public PeerState PeerState { get { return State; } }
	public void TrafficStatsReset() { TrafficStatsIncoming = new TrafficStats(); TrafficStatsOutgoing = new TrafficStats(); }
}

public static class PhotonNetwork
{
	const int MaxViewIds = 1000;

	public static NetworkingPeer networkingPeer = new NetworkingPeer();
	public static ServerSettings PhotonServerSettings = new ServerSettings();
	public static PhotonLogLevel logLevel;
	public static bool automaticallySyncScene, CrcCheckEnabled;
	public static bool autoJoinLobby = true, isMessageQueueRunning = true;
	public static int QuickResends;
	public static TypedLobby lobby = new TypedLobby();

	static bool s_offline;
	static PeerState s_state;
	static Room s_room;
	static PhotonPlayer s_player = new PhotonPlayer(-1);
	static List<Room> s_lobbyRooms = new List<Room>();        // the in-process lobby: every room made online in this process
	internal static Dictionary<int, PhotonView> Views = new Dictionary<int, PhotonView>();
	static Dictionary<int, GameObject> s_instantiated = new Dictionary<int, GameObject>();
	static int s_lastInstantiationId, s_generation;
	static List<Action> s_pending = new List<Action>();       // online answers, delivered in a later frame
	static PhotonHandler s_handler;

	// Forgets all state (EngineHost.Reset).
	internal static void Reset()
	{
		s_offline = false; s_state = PeerState.Disconnected; s_room = null; s_player = new PhotonPlayer(-1);
		s_lobbyRooms.Clear(); Views.Clear(); s_instantiated.Clear(); s_pending.Clear(); s_handler = null;
		s_lastInstantiationId = 0; s_generation++;
		lobby = new TypedLobby(); autoJoinLobby = true; isMessageQueueRunning = true;
	}

	public static bool offlineMode
	{
		get { return s_offline; }
		set {
			if (value == s_offline) return;
			if (value && connected) { Debug.LogError("Can't start OFFLINE mode while connected!"); return; }
			bool dropping = s_state == PeerState.Connecting || s_state == PeerState.Disconnecting;
			s_generation++;
			s_pending.Clear();
			s_offline = value;
			s_room = null;
			s_state = PeerState.Disconnected;
			s_player.ID = value ? 1 : -1;
			if (value) SendMonoMessage("OnConnectedToMaster");
			// A connection still going or closing ends as a disconnect, reported a frame later.
			if (dropping) Later(() => SendMonoMessage("OnDisconnectedFromPhoton"));
		}
	}

	public static bool connected
	{
		get { return s_offline || (s_state != PeerState.Disconnected && s_state != PeerState.Connecting && s_state != PeerState.Disconnecting); }
	}
	public static bool connecting { get { return !s_offline && s_state == PeerState.Connecting; } }
	public static bool inRoom { get { return s_room != null; } }
	public static PeerState connectionStateDetailed
	{
		get { return s_offline ? (s_room != null ? PeerState.Joined : PeerState.ConnectedToMaster) : s_state; }
	}
	public static ConnectionState connectionState
	{
		get {
			if (s_offline) return ConnectionState.Connected;
			if (s_state == PeerState.Disconnected) return ConnectionState.Disconnected;
			if (s_state == PeerState.Connecting) return ConnectionState.Connecting;
			return s_state == PeerState.Disconnecting ? ConnectionState.Disconnecting : ConnectionState.Connected;
		}
	}

	public static Room room { get { return s_room; } }
	public static PhotonPlayer player { get { return s_player; } }
	// Alone in every room, the local player is its master.
	public static bool isMasterClient { get { return s_offline || s_room != null; } }
	public static bool isNonMasterClientInRoom { get { return !isMasterClient && s_room != null; } }
	public static PhotonPlayer masterClient { get { return isMasterClient ? s_player : null; } }
	public static PhotonPlayer[] playerList { get { return isMasterClient ? new PhotonPlayer[] { s_player } : new PhotonPlayer[0]; } }
	public static string playerName { get { return s_player.name; } set { s_player.name = value; } }
	internal static PhotonPlayer FindPlayer(int id) { return isMasterClient && id == s_player.ID ? s_player : null; }

	public static int GetPing() { return 0; }
	public static bool SwitchToProtocol(ConnectionProtocol protocol) { PhotonServerSettings.Protocol = protocol; return true; }

	// ---- connection (in-process lobby) -----------------------------------------------------------------

	public static bool ConnectUsingSettings(string gameVersion) { return Connect(); }
	public static bool ConnectToMaster(string masterServerAddress, int port, string appID, string gameVersion) { return Connect(); }

	static bool Connect()
	{
		if (s_offline) { offlineMode = false; Debug.LogWarning("ConnectUsingSettings() disabled the offline mode. No longer offline."); }
		if (s_state != PeerState.Disconnected) { Debug.LogWarning("Connect() failed. Can only connect while in state 'Disconnected'. Current state: " + s_state); return false; }
		s_state = PeerState.Connecting;
		Later(() => { SendMonoMessage("OnConnectedToPhoton"); ToMaster(); });
		return true;
	}

	static void ToMaster()
	{
		s_state = PeerState.ConnectedToMaster;
		if (!autoJoinLobby) { SendMonoMessage("OnConnectedToMaster"); return; }
		s_state = PeerState.JoinedLobby;
		SendMonoMessage("OnJoinedLobby");
		SendMonoMessage("OnReceivedRoomListUpdate");
	}

	static void BackToMaster() { s_state = autoJoinLobby ? PeerState.JoinedLobby : PeerState.ConnectedToMaster; }

	public static void Disconnect()
	{
		if (s_offline) {
			offlineMode = false;
			SendMonoMessage("OnDisconnectedFromPhoton");
			return;
		}
		if (s_state == PeerState.Disconnected) return;
		s_generation++;
		s_pending.Clear();
		s_state = PeerState.Disconnecting;
		Later(() => {
			LeaveCurrentRoom();
			s_state = PeerState.Disconnected;
			SendMonoMessage("OnDisconnectedFromPhoton");
		});
	}

	static bool OnMaster()
	{
		if (s_offline) return s_room == null || Fail("In offline mode you still have to leave a room to enter another.");
		return s_state == PeerState.ConnectedToMaster || s_state == PeerState.JoinedLobby || Fail("Client is not on Master Server or not yet ready to call operations.");
	}
	static bool Fail(string why) { Debug.LogError(why); return false; }

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (!OnMaster()) return false;
		RoomOptions options = roomOptions ?? new RoomOptions();
		// A lobby without a name is the one this client is in (the server's rule when no lobby is sent).
		Room made = new Room(string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName, options,
			typedLobby == null || string.IsNullOrEmpty(typedLobby.name) ? lobby.name : typedLobby.name);
		if (s_offline) { Enter(made, true); return true; }
		s_state = PeerState.Joining;
		Later(() => {
			if (s_lobbyRooms.Exists(r => r.name == made.name)) {
				BackToMaster();
				SendMonoMessage("OnPhotonCreateRoomFailed", new object[] { (short)32766, "A game with the specified id already exist." });
				return;
			}
			s_lobbyRooms.Add(made);
			Enter(made, true);
		});
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (!OnMaster()) return false;
		if (s_offline) { Enter(new Room(roomName, new RoomOptions(), lobby.name), true); return true; }
		s_state = PeerState.Joining;
		Later(() => {
			Room found = s_lobbyRooms.Find(r => r.name == roomName);
			if (found == null || !found.open || (found.maxPlayers > 0 && found.playerCount >= found.maxPlayers)) {
				BackToMaster();
				SendMonoMessage("OnPhotonJoinRoomFailed", new object[] { (short)32758, "Game does not exist" });
				return;
			}
			Enter(found, false);
		});
		return true;
	}

	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
	{
		if (!OnMaster()) return false;
		if (s_offline) { Enter(new Room("offline room", new RoomOptions(), lobby.name), true); return true; }
		s_state = PeerState.Joining;
		Later(() => {
			Room found = s_lobbyRooms.Find(r => r.lobbyName == lobby.name && r.open && r.visible
				&& (r.maxPlayers == 0 || r.playerCount < r.maxPlayers) && (expectedMaxPlayers == 0 || r.maxPlayers == expectedMaxPlayers)
				&& Matches(r.customProperties, expectedCustomRoomProperties));
			if (found == null) {
				BackToMaster();
				SendMonoMessage("OnPhotonRandomJoinFailed", new object[] { (short)32760, "No match found" });
				return;
			}
			Enter(found, false);
		});
		return true;
	}

	static bool Matches(Hashtable props, Hashtable expected)
	{
		if (expected != null) foreach (KeyValuePair<object, object> p in expected) if (!Equals(props[p.Key], p.Value)) return false;
		return true;
	}

	static void Enter(Room r, bool created)
	{
		s_room = r;
		r.playerCount = 1;
		s_player.ID = ++r.lastActor;
		s_state = PeerState.Joined;
		if (created) SendMonoMessage("OnCreatedRoom");
		SendMonoMessage("OnJoinedRoom");
	}

	static void LeaveCurrentRoom()
	{
		if (s_room != null) s_room.playerCount = 0;
		s_room = null;
		if (!s_offline) s_player.ID = -1;
	}

	public static bool LeaveRoom()
	{
		if (s_offline) {
			s_room = null;
			SendMonoMessage("OnLeftRoom");
			return true;
		}
		if (s_room == null) return Fail("PhotonNetwork.LeaveRoom() failed: not in a room.");
		s_state = PeerState.Leaving;
		Later(() => {
			LeaveCurrentRoom();
			SendMonoMessage("OnLeftRoom");
			ToMaster();
		});
		return true;
	}

	// Lobby listing: visible rooms of the current lobby, each with only the properties it lists for the lobby.
	public static RoomInfo[] GetRoomList()
	{
		if (!connected || s_offline) return new RoomInfo[0];
		List<RoomInfo> list = new List<RoomInfo>();
		foreach (Room r in s_lobbyRooms) if (r.visible && r.lobbyName == lobby.name) list.Add(r.Listing());
		return list.ToArray();
	}

	// ---- callbacks ---------------------------------------------------------------------------------

	// As PUN: the message goes by name to every MonoBehaviour of every active GameObject.
	internal static void SendMonoMessage(string method, params object[] parameters)
	{
		object arg = parameters == null || parameters.Length == 0 ? null : parameters.Length == 1 ? parameters[0] : parameters;
		HashSet<GameObject> targets = new HashSet<GameObject>();
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.MonoBehaviour)))
			targets.Add(((Component)o).gameObject);
		foreach (GameObject go in targets)
			if (go != null) go.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
	}

	static void Later(Action action)
	{
		int generation = s_generation;
		s_pending.Add(() => { if (generation == s_generation) action(); });
		if (s_handler == null) {
			GameObject go = new GameObject("PhotonMono");
			UnityEngine.Object.DontDestroyOnLoad(go);
			s_handler = go.AddComponent<PhotonHandler>();
		}
	}

	// While the message queue is stopped, answers wait (as PUN holds incoming messages).
	internal static void RunPending()
	{
		if (!isMessageQueueRunning) return;
		Action[] due = s_pending.ToArray();
		s_pending.Clear();
		foreach (Action a in due) a();
	}

	// ---- instantiation -----------------------------------------------------------------------------

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		return Spawn(prefabName, position, rotation, s_player.ID);
	}

	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
	{
		if (!isMasterClient) { Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client is not the MasterClient in this room."); return null; }
		return Spawn(prefabName, position, rotation, 0);
	}

	static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, int ownerId)
	{
		if (!connected) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be connected (or in offline mode)."); return null; }
		GameObject prefab = Resources.Load(prefabName, typeof(GameObject)) as GameObject;
		if (prefab == null) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder."); return null; }
		if (prefab.GetComponent<PhotonView>() == null) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Prefab has no PhotonView component."); return null; }
		PhotonView[] views = prefab.GetComponentsInChildren<PhotonView>(true);
		int instantiationId = ++s_lastInstantiationId;
		// The ids go on the prefab's views while it is copied, so the copies wake up with them.
		foreach (PhotonView v in views) { v.instantiationId = instantiationId; v.viewID = AllocateViewID(ownerId); }
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
		foreach (PhotonView v in views) { v.instantiationId = 0; v.viewID = 0; }
		s_instantiated[instantiationId] = go;
		go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(), SendMessageOptions.DontRequireReceiver);
		return go;
	}

	static int AllocateViewID(int ownerId)
	{
		for (int sub = 1; sub < MaxViewIds; sub++) {
			int id = ownerId * MaxViewIds + sub;
			PhotonView v;
			if (!Views.TryGetValue(id, out v) || v == null) { Views[id] = null; return id; }
		}
		throw new InvalidOperationException("No view ids left for owner " + ownerId);
	}

	internal static void Register(PhotonView view)
	{
		PhotonView listed;
		if (Views.TryGetValue(view.viewID, out listed) && listed != null && !ReferenceEquals(listed, view))
			Debug.LogError("PhotonView ID duplicate found: " + view.viewID + ". New: " + view + " old: " + listed + ".");
		Views[view.viewID] = view;
	}

	internal static void Unregister(PhotonView view)
	{
		PhotonView listed;
		if (Views.TryGetValue(view.viewID, out listed) && ReferenceEquals(listed, view)) Views.Remove(view.viewID);
	}

	public static void Destroy(PhotonView targetView)
	{
		if (targetView != null) Destroy(targetView.gameObject);
	}

	// Outside a room the object goes locally; in a room only what this client owns and made through Instantiate.
	public static void Destroy(GameObject targetGo)
	{
		if (targetGo == null) return;
		PhotonView[] views = targetGo.GetComponentsInChildren<PhotonView>(true);
		if (views.Length == 0) { Debug.LogError("Failed to 'network-remove' GameObject because has no PhotonView components: " + targetGo); return; }
		if (inRoom && !views[0].isMine) { Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor masterClient: " + views[0]); return; }
		if (inRoom && views[0].instantiationId < 1) { Debug.LogError("Failed to 'network-remove' GameObject because it is missing a valid InstantiationId on view: " + views[0]); return; }
		s_instantiated.Remove(views[0].instantiationId);
		Remove(targetGo);
	}

	static void Remove(GameObject go)
	{
		foreach (PhotonView v in go.GetComponentsInChildren<PhotonView>(true)) Unregister(v);
		UnityEngine.Object.Destroy(go);
	}

	public static void DestroyAll()
	{
		if (!isMasterClient) { Debug.LogError("Couldn't call DestroyAll() as only the master client is allowed to call this."); return; }
		foreach (GameObject go in new List<GameObject>(s_instantiated.Values)) if (go != null) Remove(go);
		s_instantiated.Clear();
	}
}

// PUN's per-frame pump: hands the lobby stand-in's answers to the game one frame after the call.
internal class PhotonHandler : UnityEngine.MonoBehaviour
{
	void Update() { PhotonNetwork.RunPending(); }
}
