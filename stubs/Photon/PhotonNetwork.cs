// Stand-in for Photon PUN classic's PhotonNetwork, with the Photon cloud server played in process: the server's
// answers come a frame later (EngineLoop.FrameUpdate) and its callbacks go by name to every active script.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using UnityEngine;

public static class PhotonNetwork
{
    public delegate void EventCallback(byte eventCode, object content, int senderId);
    /// <summary>
    /// Never raised in this stub, because no other client sends events. In PUN it receives the
    /// events raised by other players.
    /// </summary>
    public static EventCallback OnEventCall;

    internal static readonly List<Room> serverRooms = new List<Room>();
    internal static readonly List<PhotonView> views = new List<PhotonView>();
    internal static readonly HashSet<int> allocated = new HashSet<int>();
    static readonly List<Action> answers = new List<Action>();
    static readonly List<(int viewId, string method, object[] args)> buffered = new List<(int, string, object[])>();
    static readonly List<GameObject> instantiated = new List<GameObject>();
    static readonly Dictionary<int, int> lastSubId = new Dictionary<int, int>();
    static readonly Dictionary<(Type, string), MethodInfo[]> rpcMethods = new Dictionary<(Type, string), MethodInfo[]>();
    static bool offline, inLobby;
    static int session;
    static double serializeTimer;

    public static PhotonPlayer player { get; private set; }
    public static Room room { get; private set; }
    public static bool connected { get; private set; }
    public static ClientState connectionStateDetailed { get; private set; }

    static PhotonNetwork()
    {
        Clear();
        EngineLoop.Resetting += Clear;
        EngineLoop.FrameUpdate += Frame;
    }

    static void Clear()
    {
        session++;
        serverRooms.Clear();
        views.Clear();
        allocated.Clear();
        answers.Clear();
        buffered.Clear();
        instantiated.Clear();
        lastSubId.Clear();
        offline = inLobby = connected = false;
        OnEventCall = null;
        player = new PhotonPlayer(true, -1, "");
        room = null;
        connectionStateDetailed = ClientState.PeerCreated;
    }

    public static string playerName { get => player.NickName; set => player.NickName = value; }
    /// <summary>
    /// PUN gives the Photon server's time, which the room's clients share. Here it is this
    /// process's unscaled clock.
    /// </summary>
    public static double time => Time.unscaledExact;
    public static bool isMasterClient => offline || room != null && room.masterId == player.ID;
    public static PhotonPlayer masterClient => room == null ? (offline ? player : null) : PhotonPlayer.Find(room.masterId);
    public static PhotonPlayer[] playerList => room == null ? new[] { player } : room.players.OrderBy(p => p.ID).ToArray();
    public static int countOfPlayersInRooms => serverRooms.Sum(r => r.PlayerCount);
    public static RoomInfo[] GetRoomList() => inLobby ? serverRooms.ToArray() : new RoomInfo[0];

    // Offline: connected at once to a private server whose rooms are listed nowhere.
    public static bool offlineMode
    {
        get => offline;
        set
        {
            if (value == offline) return;
            if (value && connected) { Debug.LogError("Can't start offline mode while connected"); return; }
            if (room != null) LeaveNow();
            offline = connected = value;
            connectionStateDetailed = value ? ClientState.ConnectedToMaster : ClientState.Disconnected;
            if (value) Answer(() => Callback("OnConnectedToMaster"));
        }
    }

    // ---- the server's answers ----

    internal static void Answer(Action answer)
    {
        int s = session;
        answers.Add(() => { if (s == session) answer(); });
    }

    internal static void Callback(string name, object arg = null) => EngineLoop.Broadcast(name, arg);

    static ClientState Idle => inLobby ? ClientState.JoinedLobby : ClientState.ConnectedToMaster;

    static void Frame()
    {
        var batch = answers.ToArray();
        answers.Clear();
        foreach (var a in batch) a();
        if (room == null) return;
        serializeTimer += Time.unscaledDeltaTime;
        if (serializeTimer < 0.1 - 1e-4) return;
        serializeTimer = 0;
        Serialize();
    }

    // ---- connection, lobby and rooms (autoJoinLobby is off: connecting answers OnConnectedToMaster) ----

    public static bool ConnectUsingSettings(string gameVersion)
    {
        // The game version is ignored here. PUN uses it to keep clients of different versions
        // apart.
        if (connected || connectionStateDetailed == ClientState.ConnectingToMasterserver) return false;
        connectionStateDetailed = ClientState.ConnectingToMasterserver;
        Answer(ToMaster);
        return true;
    }

    static void ToMaster()
    {
        connected = true;
        connectionStateDetailed = ClientState.ConnectedToMaster;
        Callback("OnConnectedToMaster");
    }

    public static void Disconnect()
    {
        if (!connected && connectionStateDetailed != ClientState.ConnectingToMasterserver) return;
        session++;
        bool wasInRoom = room != null;
        if (wasInRoom) LeaveNow();
        connected = offline = inLobby = false;
        connectionStateDetailed = ClientState.Disconnected;
        Answer(() =>
        {
            if (wasInRoom) Callback("OnLeftRoom");
            Callback("OnDisconnectedFromPhoton");
        });
    }

    public static bool JoinLobby()
    {
        if (!connected || offline || room != null) return false;
        Answer(() =>
        {
            inLobby = true;
            connectionStateDetailed = ClientState.JoinedLobby;
            Callback("OnJoinedLobby");
            Callback("OnReceivedRoomListUpdate");
        });
        return true;
    }

    /// <summary>
    /// typedLobby is ignored here and in JoinOrCreateRoom, so all rooms share one list.
    /// </summary>
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) =>
        RequestRoom(() =>
        {
            if (!offline && serverRooms.Any(r => r.Name == roomName))
                Fail("OnPhotonCreateRoomFailed", 32766, "A game with the specified id already exist.");
            else Create(roomName, roomOptions);
        });

    public static bool JoinRoom(string roomName) =>
        RequestRoom(() =>
        {
            if (offline) Create(roomName, null);
            else Join(serverRooms.FirstOrDefault(r => r.Name == roomName));
        });

    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) =>
        RequestRoom(() =>
        {
            Room existing = offline ? null : serverRooms.FirstOrDefault(r => r.Name == roomName);
            if (existing != null) Join(existing);
            else Create(roomName, roomOptions);
        });

    public static bool JoinRandomRoom() =>
        RequestRoom(() =>
        {
            Room open = serverRooms.FirstOrDefault(r => r.IsOpen && !r.IsFull);
            if (offline) Create(null, null);
            else if (open == null) Fail("OnPhotonRandomJoinFailed", 32760, "No match found");
            else Enter(open, false);
        });

    static bool RequestRoom(Action answer)
    {
        if (!connected || room != null) return false;
        connectionStateDetailed = ClientState.Joining;
        Answer(answer);
        return true;
    }

    static void Fail(string callback, short code, string message)
    {
        connectionStateDetailed = Idle;
        Callback(callback, new object[] { code, message });
    }

    static void Create(string name, RoomOptions options)
    {
        var r = new Room(name ?? Guid.NewGuid().ToString(), options);
        if (!offline) serverRooms.Add(r);
        Enter(r, true);
    }

    static void Join(Room r)
    {
        if (r == null) Fail("OnPhotonJoinRoomFailed", 32758, "Game does not exist");
        else if (!r.IsOpen) Fail("OnPhotonJoinRoomFailed", 32764, "Game closed");
        else if (r.IsFull) Fail("OnPhotonJoinRoomFailed", 32765, "Game full");
        else Enter(r, false);
    }

    static void Enter(Room r, bool created)
    {
        r.Add(player);
        room = r;
        inLobby = false;
        serializeTimer = 0;
        connectionStateDetailed = ClientState.Joined;
        if (created) Callback("OnCreatedRoom");
        Callback("OnJoinedRoom");
    }

    public static bool LeaveRoom(bool becomeInactive = true)
    {
        // becomeInactive is ignored, so the player always leaves for good. PUN can keep the player
        // inactive for a later rejoin when the room allows it.
        if (room == null) return false;
        connectionStateDetailed = ClientState.Leaving;
        Answer(() =>
        {
            if (room == null) return;
            LeaveNow();
            Callback("OnLeftRoom");
            if (offline) return;
            connectionStateDetailed = ClientState.ConnectingToMasterserver;
            Answer(ToMaster);
        });
        return true;
    }

    static void LeaveNow()
    {
        room.players.Remove(player);
        if (room.players.Count == 0) serverRooms.Remove(room);
        else if (room.masterId == player.ID) room.masterId = room.players.Min(p => p.ID);
        room = null;
        player.ID = -1;
        connectionStateDetailed = ClientState.ConnectedToMaster;
        foreach (var g in instantiated) UnityEngine.Object.Destroy(g);
        instantiated.Clear();
        buffered.Clear();
        allocated.Clear();
        lastSubId.Clear();
    }

    public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
    {
        if (!isMasterClient || room == null || !room.players.Contains(masterClientPlayer)) return false;
        Answer(() =>
        {
            if (room == null || !room.players.Contains(masterClientPlayer)) return;
            room.masterId = masterClientPlayer.ID;
            Callback("OnMasterClientSwitched", masterClientPlayer);
        });
        return true;
    }

    /// <summary>
    /// Only loads the scene. PUN also holds incoming messages during the load and, with
    /// automaticallySyncScene, makes the other clients follow.
    /// </summary>
    public static void LoadLevel(string levelName) => UnityEngine.SceneManagement.SceneManager.LoadScene(levelName);

    // src passes null options: the default receivers are the other players, so nothing runs here.
    public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
    {
        if (room == null) { Debug.LogWarning("RaiseEvent outside a room: not sent"); return false; }
        return true;
    }

    // ---- network objects ----

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data = null) =>
        Spawn(prefabName, position, rotation, player.ID);

    /// <summary>
    /// group and data are dropped here and in Instantiate. PUN would hand data to the new views as
    /// instantiationData and send the object to the other clients.
    /// </summary>
    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        if (!isMasterClient) { Debug.LogError("Only the master client can instantiate scene object " + prefabName); return null; }
        return Spawn(prefabName, position, rotation, 0);
    }

    static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, int owner)
    {
        if (room == null) { Debug.LogError("Can't instantiate " + prefabName + " outside a room"); return null; }
        GameObject prefab = Resources.Load<GameObject>(prefabName);
        PhotonView[] prefabViews = prefab.GetComponentsInChildren<PhotonView>(true);
        int[] ids = prefabViews.Select(v => v.viewIdField).ToArray();
        foreach (var v in prefabViews) v.viewIdField = NewViewId(owner);
        GameObject go = UnityEngine.Object.Instantiate(prefab, position, rotation);
        for (int i = 0; i < prefabViews.Length; i++) prefabViews[i].viewIdField = ids[i];
        // A prefab without a PhotonView gets one here. PUN instead logs an error and instantiates
        // nothing.
        if (prefabViews.Length == 0) go.AddComponent<PhotonView>().viewID = NewViewId(owner);
        instantiated.Add(go);
        return go;
    }

    public static int AllocateViewID() => NewViewId(player.ID);

    static int NewViewId(int owner)
    {
        lastSubId.TryGetValue(owner, out int n);
        while (true)
        {
            n = n % 999 + 1;
            int id = owner * 1000 + n;
            if (!views.Any(v => v.viewID == id) && allocated.Add(id))
            {
                lastSubId[owner] = n;
                return id;
            }
        }
    }

    public static void Destroy(GameObject targetGo)
    {
        PhotonView[] own = targetGo.GetComponentsInChildren<PhotonView>(true);
        if (own.Length == 0) { Debug.LogError("Can't network-destroy " + targetGo.name + ": it has no PhotonView"); return; }
        if (!own[0].isMine && !isMasterClient) { Debug.LogError("Can't network-destroy " + targetGo.name + ": neither owner nor master"); return; }
        buffered.RemoveAll(b => own.Any(v => v.viewID == b.viewId));
        instantiated.Remove(targetGo);
        UnityEngine.Object.Destroy(targetGo);
    }

    public static void DestroyAll()
    {
        if (!isMasterClient) { Debug.LogError("Only the master client can DestroyAll"); return; }
        foreach (var g in instantiated) UnityEngine.Object.Destroy(g);
        instantiated.Clear();
        buffered.Clear();
    }

    // ---- RPCs and serialization ----

    internal static void Rpc(PhotonView view, string method, bool here, bool buffer, object[] args)
    {
        if (room == null) { Debug.LogWarning("RPC " + method + " outside a room: not sent"); return; }
        // Buffered calls are kept only in this process and replayed when a view takes the id.
        // PUN's server replays them to players who join later.
        if (buffer) buffered.Add((view.viewID, method, args));
        if (here) Execute(view, method, args);
    }

    internal static void Replay(PhotonView view)
    {
        foreach (var b in buffered.Where(b => b.viewId == view.viewID).ToArray()) Execute(view, b.method, b.args);
    }

    static void Execute(PhotonView view, string method, object[] args)
    {
        var info = new PhotonMessageInfo(player, view);
        bool found = false;
        foreach (var mb in view.GetComponents<MonoBehaviour>())
        {
            if (mb == null) continue;
            MethodInfo m = RpcMethods(mb.GetType(), method).FirstOrDefault(x => Fits(x.GetParameters(), args));
            if (m == null) continue;
            found = true;
            object[] call = m.GetParameters().Length == args.Length ? args : args.Append(info).ToArray();
            try
            {
                if (m.Invoke(mb, call) is IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (Exception e) { EngineLoop.Report(e); }
        }
        if (!found) Debug.LogError("PhotonView " + view.viewID + " has no [PunRPC] method " + method + " for these arguments");
    }

    static MethodInfo[] RpcMethods(Type type, string name)
    {
        if (rpcMethods.TryGetValue((type, name), out var found)) return found;
        var list = new List<MethodInfo>();
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Where(m => m.Name == name && m.IsDefined(typeof(PunRPC), true)));
        return rpcMethods[(type, name)] = list.ToArray();
    }

    static bool Fits(ParameterInfo[] ps, object[] args)
    {
        int n = ps.Length > 0 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo) ? ps.Length - 1 : ps.Length;
        if (n != args.Length) return false;
        for (int i = 0; i < n; i++)
            if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i])) return false;
        return true;
    }

    // Each view this client owns: OnPhotonSerializeView of every script on its object that declares it.
    static void Serialize()
    {
        foreach (var view in views.ToArray())
        {
            if (view == null || !view.isMine || !view.gameObject.activeInHierarchy) continue;
            // PUN calls only the view's observed components and sends what they write to the other
            // clients. Here the stream is dropped once written.
            var stream = new PhotonStream(true);
            var info = new PhotonMessageInfo(player, view);
            foreach (var mb in view.GetComponents<MonoBehaviour>())
            {
                MethodInfo m = mb.GetType().GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                    null, new[] { typeof(PhotonStream), typeof(PhotonMessageInfo) }, null);
                if (m == null) continue;
                try { m.Invoke(mb, new object[] { stream, info }); }
                catch (Exception e) { EngineLoop.Report(e); }
            }
        }
    }
}

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

public enum ClientState { PeerCreated, ConnectingToMasterserver, ConnectedToMaster, JoinedLobby, Joining, Joined, Leaving, Disconnected }

public enum DisconnectCause { ExceptionOnConnect, Exception, DisconnectByServerTimeout, DisconnectByClientTimeout }

public class RaiseEventOptions { }

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public class RoomOptions
{
    public byte MaxPlayers;
    public string[] CustomRoomPropertiesForLobby;
    public Hashtable CustomRoomProperties;
}
