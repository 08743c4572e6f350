// Stand-in for PUN classic's PhotonNetwork: connects to the relay (PhotonServer, setting
// PHOTON_SERVER, default 127.0.0.1:5055, started in-process when none answers), lists, creates,
// joins and leaves rooms, keeps room and player properties, instantiates and destroys networked
// prefabs (view ids ownerId*1000+n, made on every client, buffered for late joiners), runs RPCs and
// OnPhotonSerializeView updates. Incoming messages are handled on the game's frame loop
// (Engine.FrameStarting) and held while isMessageQueueRunning is false. Callbacks go to every
// active MonoBehaviour through Engine.Broadcast.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class PhotonNetwork
{
    public const string DefaultServerAddress = "127.0.0.1:5055";

    // OnPhotonSerializeView updates a second (of simulated time).
    public static int sendRateOnSerialize = 10;

    internal static readonly PhotonPlayer NoPlayer = new PhotonPlayer(false, int.MinValue, "");

    static ConnectionState state = ConnectionState.Disconnected;
    static PhotonConnection connection;
    static string gameVersion = "";
    static PhotonPlayer localPlayer = new PhotonPlayer(true, -1, "");
    static Room currentRoom;
    static int masterId;
    static readonly SortedDictionary<int, PhotonPlayer> players = new SortedDictionary<int, PhotonPlayer>();
    static RoomInfo[] roomList = new RoomInfo[0];
    static bool messageQueueRunning = true;
    static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
    static readonly List<PhotonView> unassignedViews = new List<PhotonView>();
    static bool sceneIdsDirty;
    static int lastViewSubId;
    static int lastSceneSubId = 1000;
    static float lastSerializeTime = -1f;
    static readonly Queue<Action> localEvents = new Queue<Action>();
    static readonly Dictionary<string, MethodInfo[]> rpcMethodCache = new Dictionary<string, MethodInfo[]>();
    static readonly Dictionary<Type, MethodInfo> serializeMethodCache = new Dictionary<Type, MethodInfo>();

    static PhotonNetwork()
    {
        Engine.Resetting += OnReset;
    }

    // ---- connection ----

    public static ConnectionState connectionState
    {
        get { return state; }
    }

    public static bool connected
    {
        get { return state == ConnectionState.Connected; }
    }

    // Connects to the relay at PHOTON_SERVER (host:port, default 127.0.0.1:5055); when none answers
    // on a loopback address, starts one in this process and connects to it. Players only meet
    // players of the same version.
    public static void ConnectUsingSettings(string gameVersion)
    {
        if (connection != null)
        {
            Debug.LogWarning("ConnectUsingSettings: already connected or connecting (" + state + ")");
            return;
        }
        Subscribe();
        PhotonNetwork.gameVersion = gameVersion ?? "";
        state = ConnectionState.Connecting;
        // PUN itself takes the server address and app id from its PhotonServerSettings asset; this
        // stub reads the PHOTON_SERVER environment variable instead, and nothing here uses an app
        // id.
        string setting = Environment.GetEnvironmentVariable("PHOTON_SERVER");
        if (string.IsNullOrEmpty(setting))
        {
            setting = DefaultServerAddress;
        }
        string host;
        int port;
        if (!ParseAddress(setting, out host, out port))
        {
            Debug.LogError("PHOTON_SERVER: can't read the address '" + setting + "' (host:port)");
            FailToConnect();
            return;
        }
        IPAddress address = Resolve(host);
        TcpClient client = address != null ? TryConnect(address, port) : null;
        if (client == null && address != null && IPAddress.IsLoopback(address))
        {
            try
            {
                PhotonServer.Start(address, port);
                Debug.Log("Started a Photon relay in this process on " + address + ":" + port);
            }
            catch (SocketException)
            {
                // another process just took the port: connect to it
            }
            catch (InvalidOperationException)
            {
                // ours already runs
            }
            for (int attempt = 0; attempt < 10 && client == null; attempt++)
            {
                client = TryConnect(address, port);
                if (client == null)
                {
                    Thread.Sleep(50);
                }
            }
        }
        if (client == null)
        {
            Debug.LogWarning("Failed to connect to the Photon relay at " + setting);
            FailToConnect();
            return;
        }
        connection = new PhotonConnection(client);
        PhotonMessage hello = new PhotonMessage(PhotonOp.Hello);
        hello.w.Write(localPlayer.name);
        hello.w.Write(PhotonNetwork.gameVersion);
        connection.Send(hello.ToFrame());
        awaitingReply = true;
    }

    static void FailToConnect()
    {
        state = ConnectionState.Disconnected;
        localEvents.Enqueue(() => Broadcast("OnFailedToConnectToPhoton"));
    }

    static bool ParseAddress(string setting, out string host, out int port)
    {
        host = setting.Trim();
        port = 5055;
        int colon = host.LastIndexOf(':');
        if (colon >= 0)
        {
            if (!int.TryParse(host.Substring(colon + 1), out port))
            {
                return false;
            }
            host = host.Substring(0, colon);
        }
        return host.Length > 0;
    }

    static IPAddress Resolve(string host)
    {
        IPAddress address;
        if (IPAddress.TryParse(host, out address))
        {
            return address;
        }
        try
        {
            foreach (IPAddress a in Dns.GetHostAddresses(host))
            {
                if (a.AddressFamily == AddressFamily.InterNetwork)
                {
                    return a;
                }
            }
        }
        catch (Exception)
        {
        }
        return null;
    }

    static TcpClient TryConnect(IPAddress address, int port)
    {
        TcpClient client = new TcpClient(address.AddressFamily);
        try
        {
            if (!client.ConnectAsync(address, port).Wait(2000))
            {
                client.Close();
                return null;
            }
            return client;
        }
        catch (Exception)
        {
            client.Close();
            return null;
        }
    }

    // Leaves the room (if any) and closes the connection; OnDisconnectedFromPhoton follows on the
    // next frame.
    public static void Disconnect()
    {
        if (connection == null)
        {
            return;
        }
        state = ConnectionState.Disconnecting;
        connection.Close();
        connection = null;
        LeftRoomCleanup();
        localEvents.Enqueue(() =>
        {
            if (connection == null)
            {
                state = ConnectionState.Disconnected;
            }
            Broadcast("OnDisconnectedFromPhoton");
        });
    }

    // Round trip to the relay in milliseconds, measured now.
    public static int GetPing()
    {
        // PUN's GetPing returns the round-trip time the peer last measured, at once. Here each
        // call sends a fresh ping and blocks the caller for up to a second, and it gives 1000 when
        // no answer comes in time.
        return connection != null ? connection.Ping() : 0;
    }

    // While false, incoming messages wait (used while a level loads).
    public static bool isMessageQueueRunning
    {
        get { return messageQueueRunning; }
        set { messageQueueRunning = value; }
    }

    // ---- players ----

    public static string playerName
    {
        get { return localPlayer.name; }
        set
        {
            string name = value ?? "";
            if (name == localPlayer.name)
            {
                return;
            }
            localPlayer.SetNameLocally(name);
            if (connection != null)
            {
                PhotonMessage m = new PhotonMessage(PhotonOp.SetName);
                m.w.Write(name);
                connection.Send(m.ToFrame());
            }
        }
    }

    public static PhotonPlayer player
    {
        get { return localPlayer; }
    }

    // Every player in the room, this one included, by id.
    public static PhotonPlayer[] playerList
    {
        get
        {
            if (currentRoom == null)
            {
                return new PhotonPlayer[] { localPlayer };
            }
            return new List<PhotonPlayer>(players.Values).ToArray();
        }
    }

    public static PhotonPlayer masterClient
    {
        get
        {
            if (currentRoom == null)
            {
                return null;
            }
            PhotonPlayer p;
            return players.TryGetValue(masterId, out p) ? p : null;
        }
    }

    public static bool isMasterClient
    {
        get { return currentRoom != null && localPlayer.ID == masterId; }
    }

    // ---- rooms ----

    public static Room room
    {
        get { return currentRoom; }
    }

    // The visible rooms of this version as last listed by the relay.
    public static RoomInfo[] GetRoomList()
    {
        return (RoomInfo[])roomList.Clone();
    }

    public static void CreateRoom(string roomName)
    {
        CreateRoom(roomName, true, true, 0, null, null);
    }

    public static void CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers)
    {
        CreateRoom(roomName, isVisible, isOpen, maxPlayers, null, null);
    }

    // Creates and joins a room (OnCreatedRoom, OnJoinedRoom); a name in use gives
    // OnPhotonCreateGameFailed. propsToListInLobby names the properties shown in room lists.
    public static void CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers, Hashtable customRoomProperties, string[] propsToListInLobby)
    {
        if (!connected || currentRoom != null)
        {
            Debug.LogError("CreateRoom: " + (currentRoom != null ? "already in a room" : "not connected (" + state + ")"));
            return;
        }
        if (string.IsNullOrEmpty(roomName))
        {
            roomName = Guid.NewGuid().ToString();
        }
        PhotonMessage m = new PhotonMessage(PhotonOp.CreateRoom);
        m.w.Write(roomName);
        m.w.Write(isVisible);
        m.w.Write(isOpen);
        m.w.Write(maxPlayers);
        if (!TryWrite(m, customRoomProperties ?? new Hashtable(), "CreateRoom"))
        {
            return;
        }
        m.Value(propsToListInLobby);
        connection.Send(m.ToFrame());
        awaitingReply = true;
    }

    // Joins a room by name (OnJoinedRoom); a full, closed or missing room gives
    // OnPhotonJoinRoomFailed.
    public static void JoinRoom(string roomName)
    {
        if (!connected || currentRoom != null)
        {
            Debug.LogError("JoinRoom: " + (currentRoom != null ? "already in a room" : "not connected (" + state + ")"));
            return;
        }
        PhotonMessage m = new PhotonMessage(PhotonOp.JoinRoom);
        m.w.Write(roomName ?? "");
        connection.Send(m.ToFrame());
        awaitingReply = true;
    }

    // Leaves the room: the networked objects here are removed, OnLeftRoom follows on the next frame.
    public static void LeaveRoom()
    {
        if (currentRoom == null)
        {
            Debug.LogWarning("LeaveRoom: not in a room");
            return;
        }
        if (connection != null)
        {
            connection.Send(new PhotonMessage(PhotonOp.LeaveRoom).ToFrame());
        }
        LeftRoomCleanup();
        localEvents.Enqueue(() => Broadcast("OnLeftRoom"));
    }

    static void LeftRoomCleanup()
    {
        if (currentRoom == null)
        {
            return;
        }
        foreach (PhotonView v in LiveViews())
        {
            if (v.instantiationId != 0 && v.viewID.ID == v.instantiationId)
            {
                DestroyLocally(v.gameObject);
            }
        }
        currentRoom = null;
        players.Clear();
        masterId = 0;
        localPlayer.SetId(-1);
    }

    // ---- instantiation ----

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        return Instantiate(prefabName, position, rotation, group, null);
    }

    // Makes the prefab (Resources.Load(prefabName)) here and on every other client, owned by this
    // player; late joiners get it too.
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
    {
        return NetworkInstantiate(prefabName, position, rotation, group, data, false);
    }

    // Like Instantiate, for the master client: the object belongs to the room (owner null, controlled
    // by whoever is master) and stays when its maker leaves.
    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
    {
        if (currentRoom != null && !isMasterClient)
        {
            Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Only the master client can instantiate scene objects");
            return null;
        }
        return NetworkInstantiate(prefabName, position, rotation, group, data, true);
    }

    static GameObject NetworkInstantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data, bool isScene)
    {
        if (currentRoom == null || connection == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionState: " + state);
            return null;
        }
        GameObject prefab = Resources.Load(prefabName) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder");
            return null;
        }
        Component[] prefabViews = prefab.GetComponentsInChildren(typeof(PhotonView), true);
        if (prefabViews.Length == 0)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Prefab must have a PhotonView component");
            return null;
        }
        int[] ids = new int[prefabViews.Length];
        for (int i = 0; i < ids.Length; i++)
        {
            ids[i] = AllocateViewId(isScene);
            if (ids[i] == 0)
            {
                Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". No free view ids left");
                return null;
            }
        }
        double time = PhotonWire.Now();
        PhotonMessage m = new PhotonMessage(PhotonOp.Instantiate);
        m.w.Write(prefabName);
        m.Value(position);
        m.Value(rotation);
        m.w.Write(group);
        m.Value(ids);
        if (!TryWrite(m, data, "Instantiate " + prefabName))
        {
            return null;
        }
        m.w.Write(isScene);
        m.w.Write(time);
        GameObject made = MakeInstance(prefab, prefabViews, ids, isScene ? null : localPlayer, position, rotation, group, data);
        connection.Send(m.ToFrame());
        return made;
    }

    static GameObject MakeInstance(GameObject prefab, Component[] prefabViews, int[] ids, PhotonPlayer owner, Vector3 position, Quaternion rotation, int group, object[] data)
    {
        // The clone copies the prefab's fields, so the ids are on its views before any Awake runs.
        PhotonViewID[] savedIds = new PhotonViewID[prefabViews.Length];
        for (int i = 0; i < prefabViews.Length; i++)
        {
            PhotonView v = (PhotonView)prefabViews[i];
            savedIds[i] = v.rawViewID;
            v.SetViewIdQuietly(new PhotonViewID(ids[i], owner));
            v.instantiationId = ids[0];
            v.group = group;
            v.instantiationData = data;
        }
        GameObject made;
        try
        {
            made = UnityEngine.Object.Instantiate(prefab, position, rotation) as GameObject;
        }
        finally
        {
            for (int i = 0; i < prefabViews.Length; i++)
            {
                PhotonView v = (PhotonView)prefabViews[i];
                v.SetViewIdQuietly(savedIds[i]);
                v.instantiationId = 0;
                v.group = 0;
                v.instantiationData = null;
            }
        }
        if (made != null)
        {
            foreach (Component c in made.GetComponentsInChildren(typeof(PhotonView), true))
            {
                RegisterView((PhotonView)c);
            }
        }
        return made;
    }

    static int AllocateViewId(bool isScene)
    {
        for (int attempt = 0; attempt < 999; attempt++)
        {
            int id;
            if (isScene)
            {
                lastSceneSubId--;
                if (lastSceneSubId < 1)
                {
                    lastSceneSubId = 999;
                }
                id = lastSceneSubId;
            }
            else
            {
                lastViewSubId++;
                if (lastViewSubId > 999)
                {
                    lastViewSubId = 1;
                }
                id = localPlayer.ID * 1000 + lastViewSubId;
            }
            if (!IdInUse(id))
            {
                return id;
            }
        }
        return 0;
    }

    // ---- destruction ----

    // Removes the networked object here and on every client, with its buffered instantiation and
    // RPCs. Only its owner or the master client may.
    public static void Destroy(GameObject targetGo)
    {
        if (targetGo == null)
        {
            return;
        }
        Component[] found = targetGo.GetComponentsInChildren(typeof(PhotonView), true);
        if (found.Length == 0)
        {
            Debug.LogError("Failed to network-Destroy GameObject " + targetGo.name + ": it has no PhotonView");
            return;
        }
        if (currentRoom == null || connection == null)
        {
            DestroyLocally(targetGo);
            return;
        }
        PhotonView main = (PhotonView)found[0];
        if (!main.isMine && !isMasterClient)
        {
            Debug.LogError("Failed to network-Destroy GameObject " + targetGo.name + " (" + main.viewID + "): this client is neither its owner nor the master client");
            return;
        }
        List<int> ids = new List<int>();
        foreach (Component c in found)
        {
            int id = ((PhotonView)c).viewID.ID;
            if (id != 0)
            {
                ids.Add(id);
            }
        }
        PhotonMessage m = new PhotonMessage(PhotonOp.Destroy);
        m.Value(ids.ToArray());
        connection.Send(m.ToFrame());
        DestroyLocally(targetGo);
    }

    // Removes every object the player instantiated, here and on every client, with the player's
    // buffered instantiations and RPCs. The local player, or any player for the master client.
    public static void DestroyPlayerObjects(PhotonPlayer targetPlayer)
    {
        if (targetPlayer == null)
        {
            return;
        }
        if (currentRoom == null || connection == null)
        {
            DestroyObjectsOf(targetPlayer.ID);
            return;
        }
        if (!targetPlayer.isLocal && !isMasterClient)
        {
            Debug.LogError("DestroyPlayerObjects: only the master client may destroy the objects of " + targetPlayer);
            return;
        }
        PhotonMessage m = new PhotonMessage(PhotonOp.DestroyPlayerObjects);
        m.w.Write(targetPlayer.ID);
        connection.Send(m.ToFrame());
        DestroyObjectsOf(targetPlayer.ID);
    }

    static void DestroyObjectsOf(int playerId)
    {
        foreach (PhotonView v in LiveViews())
        {
            PhotonViewID id = v.rawViewID;
            if (v.instantiationId != 0 && id != null && id.ID == v.instantiationId && id.owner != null && id.owner.ID == playerId)
            {
                DestroyLocally(v.gameObject);
            }
        }
    }

    static void DestroyLocally(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        foreach (Component c in go.GetComponentsInChildren(typeof(PhotonView), true))
        {
            PhotonView v = (PhotonView)c;
            UnregisterView(v);
        }
        UnityEngine.Object.Destroy(go);
    }

    // Removes the view's buffered RPCs from the relay (late joiners won't get them).
    public static void RemoveRPCs(PhotonView targetPhotonView)
    {
        if (targetPhotonView == null || currentRoom == null || connection == null)
        {
            return;
        }
        PhotonMessage m = new PhotonMessage(PhotonOp.RemoveRpcsOfView);
        m.w.Write(targetPhotonView.viewID.ID);
        connection.Send(m.ToFrame());
    }

    // Removes the buffered RPCs this player sent.
    public static void RemoveRPCs()
    {
        if (currentRoom == null || connection == null)
        {
            return;
        }
        PhotonMessage m = new PhotonMessage(PhotonOp.RemoveRpcsOfPlayer);
        m.w.Write(localPlayer.ID);
        connection.Send(m.ToFrame());
    }

    // ---- RPCs ----

    internal static void SendRpc(PhotonView view, string methodName, PhotonTargets target, PhotonPlayer targetPlayer, object[] parameters)
    {
        if (view == null)
        {
            Debug.LogError("RPC " + methodName + ": the PhotonView is gone");
            return;
        }
        if (parameters == null)
        {
            parameters = new object[0];
        }
        if (currentRoom == null || connection == null)
        {
            Debug.LogError("RPC " + methodName + " dropped: the client is not in a room (" + state + ")");
            return;
        }
        if (targetPlayer == NoPlayer)
        {
            Debug.LogError("RPC " + methodName + " dropped: the target player is null");
            return;
        }
        int viewId = view.viewID.ID;
        if (viewId == 0)
        {
            AssignSceneViewIDs();
            viewId = view.viewID.ID;
        }
        if (viewId == 0)
        {
            Debug.LogError("RPC " + methodName + " dropped: " + view + " has no view id");
            return;
        }
        byte[] args;
        try
        {
            args = PhotonWire.Encode(parameters);
        }
        catch (NotSupportedException e)
        {
            Debug.LogError("RPC " + methodName + " dropped: " + e.Message);
            return;
        }
        double time = PhotonWire.Now();
        bool runHere = false;
        byte mode = PhotonOp.ToOthers;
        int to = 0;
        bool send = true;
        bool buffered = false;
        if (targetPlayer != null)
        {
            if (targetPlayer.isLocal)
            {
                runHere = true;
                send = false;
            }
            else
            {
                mode = PhotonOp.ToPlayer;
                to = targetPlayer.ID;
            }
        }
        else
        {
            switch (target)
            {
                case PhotonTargets.All:
                    runHere = true;
                    break;
                case PhotonTargets.Others:
                    break;
                case PhotonTargets.MasterClient:
                    if (isMasterClient)
                    {
                        runHere = true;
                        send = false;
                    }
                    else
                    {
                        mode = PhotonOp.ToMaster;
                    }
                    break;
                case PhotonTargets.AllBuffered:
                    runHere = true;
                    buffered = true;
                    break;
                case PhotonTargets.OthersBuffered:
                    buffered = true;
                    break;
            }
        }
        if (send)
        {
            PhotonMessage m = new PhotonMessage(PhotonOp.Rpc);
            m.w.Write(viewId);
            m.w.Write(methodName);
            m.w.Write(mode);
            m.w.Write(to);
            m.w.Write(buffered);
            m.w.Write(time);
            m.w.Write(args);
            connection.Send(m.ToFrame());
        }
        if (runHere)
        {
            ExecuteRpc(view, methodName, parameters, localPlayer, time);
        }
    }

    static void ExecuteRpc(PhotonView view, string methodName, object[] args, PhotonPlayer sender, double time)
    {
        if (view == null)
        {
            return;
        }
        if (args == null)
        {
            args = new object[0];
        }
        PhotonMessageInfo info = new PhotonMessageInfo(sender, time, view);
        bool found = false;
        bool named = false;
        foreach (Component c in view.gameObject.GetComponents(typeof(MonoBehaviour)))
        {
            MonoBehaviour behaviour = c as MonoBehaviour;
            if (behaviour == null)
            {
                continue;
            }
            foreach (MethodInfo method in RpcMethods(behaviour.GetType(), methodName))
            {
                named = true;
                object[] callArgs = MatchArguments(method, args, info);
                if (callArgs == null)
                {
                    continue;
                }
                found = true;
                try
                {
                    object result = method.Invoke(behaviour, callArgs);
                    IEnumerator routine = result as IEnumerator;
                    if (routine != null)
                    {
                        behaviour.StartCoroutine(routine);
                    }
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
                break;
            }
        }
        if (!found)
        {
            List<string> types = new List<string>();
            foreach (object a in args)
            {
                types.Add(a == null ? "null" : a.GetType().Name);
            }
            Debug.LogError("PhotonView with ID " + view.viewID.ID + " on " + view.gameObject.name + (named
                ? " has no [RPC] method " + methodName + " that takes (" + string.Join(", ", types) + ")"
                : " has no method \"" + methodName + "\" marked with the [RPC] attribute"));
        }
    }

    static MethodInfo[] RpcMethods(Type type, string name)
    {
        string key = type.AssemblyQualifiedName + "." + name;
        MethodInfo[] methods;
        if (rpcMethodCache.TryGetValue(key, out methods))
        {
            return methods;
        }
        List<MethodInfo> list = new List<MethodInfo>();
        HashSet<MethodInfo> seen = new HashSet<MethodInfo>();
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (m.Name != name || !Attribute.IsDefined(m, typeof(RPC), true))
                {
                    continue;
                }
                if (seen.Add(m.GetBaseDefinition()))
                {
                    list.Add(m);
                }
            }
        }
        methods = list.ToArray();
        rpcMethodCache[key] = methods;
        return methods;
    }

    static object[] MatchArguments(MethodInfo method, object[] args, PhotonMessageInfo info)
    {
        ParameterInfo[] ps = method.GetParameters();
        bool wantsInfo = ps.Length > 0 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo);
        int count = wantsInfo ? ps.Length - 1 : ps.Length;
        if (count != args.Length)
        {
            return null;
        }
        object[] call = new object[ps.Length];
        for (int i = 0; i < count; i++)
        {
            object value;
            if (!Fit(args[i], ps[i].ParameterType, out value))
            {
                return null;
            }
            call[i] = value;
        }
        if (wantsInfo)
        {
            call[count] = info;
        }
        return call;
    }

    static bool Fit(object arg, Type type, out object value)
    {
        value = arg;
        if (arg == null)
        {
            return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
        }
        if (type.IsInstanceOfType(arg))
        {
            return true;
        }
        // numbers cross between int, float and the like, as the sender's compiler may have picked
        if (IsNumber(arg.GetType()) && IsNumber(type))
        {
            // PUN matches RPC parameter types without converting them, so an int argument does not
            // reach a float parameter there. This stub converts between the numeric types that
            // IsNumber lists, so an int 3 sent to a float parameter arrives as 3f.
            value = Convert.ChangeType(arg, type);
            return true;
        }
        return false;
    }

    static bool IsNumber(Type t)
    {
        return t == typeof(int) || t == typeof(float) || t == typeof(double) || t == typeof(long)
            || t == typeof(short) || t == typeof(byte);
    }

    // ---- OnPhotonSerializeView ----

    static void SerializeTick()
    {
        float now = Time.time;
        float interval = 1f / Mathf.Max(1, sendRateOnSerialize);
        if (lastSerializeTime >= 0f && now >= lastSerializeTime && now - lastSerializeTime < interval - 0.0001f)
        {
            return;
        }
        lastSerializeTime = now;
        double time = PhotonWire.Now();
        foreach (PhotonView v in LiveViews())
        {
            // Only Off is told apart here. Any other synchronization setting sends its whole
            // stream on every tick, while PUN's ReliableDeltaCompressed and UnreliableOnChange
            // modes leave out data that did not change.
            if (v.observed == null || v.synchronization == ViewSynchronization.Off || !v.gameObject.activeInHierarchy || !v.isMine)
            {
                continue;
            }
            PhotonStream stream = new PhotonStream(true, null);
            if (!RunSerialize(v, stream, localPlayer, time))
            {
                continue;
            }
            if (stream.Count == 0)
            {
                continue;
            }
            PhotonMessage m = new PhotonMessage(PhotonOp.Serialize);
            m.w.Write(v.viewID.ID);
            m.w.Write(time);
            if (!TryWrite(m, stream.ToArray(), "OnPhotonSerializeView of " + v))
            {
                continue;
            }
            connection.Send(m.ToFrame());
        }
    }

    static bool RunSerialize(PhotonView view, PhotonStream stream, PhotonPlayer sender, double time)
    {
        Component observed = view.observed;
        if (observed == null)
        {
            return false;
        }
        Transform t = observed as Transform;
        if (t != null)
        {
            if (stream.isWriting)
            {
                // PUN's PhotonView uses its onSerializeTransformOption to choose which of
                // position, rotation and scale an observed Transform sends, with position and
                // rotation by default. This stub always sends and applies all three.
                stream.SendNext(t.localPosition);
                stream.SendNext(t.localRotation);
                stream.SendNext(t.localScale);
            }
            else
            {
                t.localPosition = (Vector3)stream.ReceiveNext();
                t.localRotation = (Quaternion)stream.ReceiveNext();
                t.localScale = (Vector3)stream.ReceiveNext();
            }
            return true;
        }
        MethodInfo method = SerializeMethod(observed.GetType());
        if (method == null)
        {
            return false;
        }
        try
        {
            method.Invoke(observed, new object[] { stream, new PhotonMessageInfo(sender, time, view) });
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException ?? e);
            return false;
        }
        return true;
    }

    static MethodInfo SerializeMethod(Type type)
    {
        MethodInfo method;
        if (serializeMethodCache.TryGetValue(type, out method))
        {
            return method;
        }
        Type[] signature = { typeof(PhotonStream), typeof(PhotonMessageInfo) };
        for (Type t = type; t != null && method == null; t = t.BaseType)
        {
            method = t.GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, signature, null);
        }
        serializeMethodCache[type] = method;
        return method;
    }

    // ---- properties ----

    internal static void MergeProperties(Hashtable into, Hashtable changes)
    {
        foreach (DictionaryEntry e in changes)
        {
            if (e.Value == null)
            {
                into.Remove(e.Key);
            }
            else
            {
                into[e.Key] = e.Value;
            }
        }
    }

    internal static void SendRoomProperties(Room target, Hashtable changes)
    {
        if (target != currentRoom || connection == null)
        {
            return;
        }
        PhotonMessage m = new PhotonMessage(PhotonOp.SetRoomProps);
        if (TryWrite(m, changes, "Room.SetCustomProperties"))
        {
            connection.Send(m.ToFrame());
        }
    }

    internal static void SendPlayerProperties(PhotonPlayer target, Hashtable changes)
    {
        if (connection == null || (currentRoom == null && !target.isLocal))
        {
            return;
        }
        PhotonMessage m = new PhotonMessage(PhotonOp.SetPlayerProps);
        m.w.Write(target.ID);
        if (TryWrite(m, changes, "PhotonPlayer.SetCustomProperties"))
        {
            connection.Send(m.ToFrame());
        }
    }

    static bool TryWrite(PhotonMessage m, object value, string what)
    {
        try
        {
            m.Value(value);
            return true;
        }
        catch (NotSupportedException e)
        {
            Debug.LogError(what + ": " + e.Message);
            return false;
        }
    }

    // ---- views ----

    internal static void ViewAwake(PhotonView view)
    {
        PhotonViewID id = view.rawViewID;
        if (id == null || id.ID == 0)
        {
            AddUnassigned(view);
            return;
        }
        PhotonView other;
        if (views.TryGetValue(id.ID, out other) && other != null && other != view && view.instantiationId == 0)
        {
            // a plain copy of a scene view: it gets an id of its own
            view.SetViewIdQuietly(null);
            AddUnassigned(view);
            return;
        }
        RegisterView(view);
    }

    static void AddUnassigned(PhotonView view)
    {
        if (!unassignedViews.Contains(view))
        {
            unassignedViews.Add(view);
        }
        sceneIdsDirty = true;
    }

    internal static void ViewDestroyed(PhotonView view)
    {
        UnregisterView(view);
        unassignedViews.Remove(view);
    }

    internal static void ViewIdChanged(PhotonView view, PhotonViewID old)
    {
        if (old != null)
        {
            PhotonView mapped;
            if (views.TryGetValue(old.ID, out mapped) && ReferenceEquals(mapped, view))
            {
                views.Remove(old.ID);
            }
        }
        PhotonViewID id = view.rawViewID;
        if (id != null && id.ID != 0)
        {
            unassignedViews.Remove(view);
            RegisterView(view);
        }
    }

    static void RegisterView(PhotonView view)
    {
        PhotonViewID id = view.rawViewID;
        if (id == null || id.ID == 0)
        {
            return;
        }
        PhotonView other;
        if (views.TryGetValue(id.ID, out other) && other != null && !ReferenceEquals(other, view))
        {
            Debug.LogWarning("PhotonView id " + id.ID + " was used by " + other + "; now " + view.gameObject.name + " has it");
        }
        views[id.ID] = view;
    }

    static void UnregisterView(PhotonView view)
    {
        PhotonViewID id = view.rawViewID;
        PhotonView mapped;
        if (id != null && views.TryGetValue(id.ID, out mapped) && ReferenceEquals(mapped, view))
        {
            views.Remove(id.ID);
        }
    }

    static bool IdInUse(int id)
    {
        PhotonView v;
        if (views.TryGetValue(id, out v))
        {
            if (v != null)
            {
                return true;
            }
            views.Remove(id);
        }
        return false;
    }

    internal static PhotonView FindView(int id)
    {
        if (IdInUse(id))
        {
            return views[id];
        }
        if (unassignedViews.Count > 0)
        {
            AssignSceneViewIDs();
            if (IdInUse(id))
            {
                return views[id];
            }
        }
        return null;
    }

    static List<PhotonView> LiveViews()
    {
        List<PhotonView> live = new List<PhotonView>();
        List<int> dead = null;
        foreach (KeyValuePair<int, PhotonView> e in views)
        {
            if (e.Value != null)
            {
                live.Add(e.Value);
            }
            else
            {
                (dead ?? (dead = new List<int>())).Add(e.Key);
            }
        }
        if (dead != null)
        {
            foreach (int id in dead)
            {
                views.Remove(id);
            }
        }
        return live;
    }

    // Gives each scene view that has no id yet the lowest free id, in the order the views woke up:
    // every client that builds the same level gets the same ids. Views of prefabs (assets) wait.
    internal static void AssignSceneViewIDs()
    {
        // PUN keeps the ids of scene views as they were set in the editor and saved with the
        // scene. Here those views get their ids only at run time, so a scene view has id 0 until
        // this runs, either from the frame loop or lazily through FindView and SendRpc.
        sceneIdsDirty = false;
        if (unassignedViews.Count == 0)
        {
            return;
        }
        HashSet<GameObject> scene = new HashSet<GameObject>(Engine.Objects);
        List<PhotonView> waiting = new List<PhotonView>();
        int next = 1;
        foreach (PhotonView v in unassignedViews.ToArray())
        {
            if (v == null)
            {
                continue;
            }
            PhotonViewID current = v.rawViewID;
            if (current != null && current.ID != 0)
            {
                continue;
            }
            if (!scene.Contains(v.gameObject))
            {
                waiting.Add(v);
                continue;
            }
            while (IdInUse(next))
            {
                next++;
            }
            v.SetViewIdQuietly(new PhotonViewID(next, null));
            RegisterView(v);
        }
        unassignedViews.Clear();
        unassignedViews.AddRange(waiting);
    }

    // ---- the frame loop ----

    static void Subscribe()
    {
        Engine.Resetting -= OnReset;
        Engine.Resetting += OnReset;
        Engine.FrameStarting -= OnFrameStarting;
        Engine.FrameStarting += OnFrameStarting;
    }

    // Set while the relay's answer to a connect, create or join is due. It comes over loopback within
    // milliseconds, but simulated frames may run faster than that, so a frame waits for it a little.
    static bool awaitingReply;

    static void OnFrameStarting()
    {
        // PUN never waits inside a frame. This loop can hold a frame for about two seconds, 2000
        // sleeps of 1 ms, while a reply is due and nothing has arrived yet.
        for (int i = 0; awaitingReply && connection != null && connection.incoming.IsEmpty && i < 2000; i++)
        {
            Thread.Sleep(1);
        }
        if (sceneIdsDirty)
        {
            AssignSceneViewIDs();
        }
        while (localEvents.Count > 0)
        {
            Action a = localEvents.Dequeue();
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
        byte[] body;
        while (connection != null && messageQueueRunning && connection.incoming.TryDequeue(out body))
        {
            if (body == PhotonConnection.Lost)
            {
                ConnectionLost();
                break;
            }
            try
            {
                Handle(body);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
        if (connection != null && currentRoom != null && messageQueueRunning)
        {
            SerializeTick();
        }
    }

    static void ConnectionLost()
    {
        Debug.LogWarning("The connection to the Photon relay was lost");
        connection.Close();
        connection = null;
        LeftRoomCleanup();
        state = ConnectionState.Disconnected;
        Broadcast("OnDisconnectedFromPhoton");
    }

    static void OnReset()
    {
        if (connection != null)
        {
            connection.Close();
        }
        connection = null;
        state = ConnectionState.Disconnected;
        gameVersion = "";
        localPlayer = new PhotonPlayer(true, -1, "");
        currentRoom = null;
        masterId = 0;
        players.Clear();
        roomList = new RoomInfo[0];
        messageQueueRunning = true;
        views.Clear();
        unassignedViews.Clear();
        sceneIdsDirty = false;
        lastViewSubId = 0;
        lastSceneSubId = 1000;
        lastSerializeTime = -1f;
        localEvents.Clear();
        sendRateOnSerialize = 10;
    }

    static void Broadcast(string method, params object[] args)
    {
        Engine.Broadcast(method, args);
    }

    static PhotonPlayer ResolvePlayer(int id)
    {
        PhotonPlayer p;
        if (players.TryGetValue(id, out p))
        {
            return p;
        }
        if (id == localPlayer.ID)
        {
            return localPlayer;
        }
        return new PhotonPlayer(false, id, "");
    }

    // ---- incoming messages ----

    static void Handle(byte[] body)
    {
        BinaryReader r = new BinaryReader(new MemoryStream(body));
        byte op = r.ReadByte();
        switch (op)
        {
            case PhotonOp.Welcome:
                awaitingReply = false;
                state = ConnectionState.Connected;
                if (localPlayer.customProperties.Count > 0)
                {
                    SendPlayerProperties(localPlayer, new Hashtable(localPlayer.customProperties));
                }
                Broadcast("OnConnectedToPhoton");
                break;
            case PhotonOp.RoomList:
            {
                int count = r.ReadInt32();
                RoomInfo[] list = new RoomInfo[count];
                for (int i = 0; i < count; i++)
                {
                    string name = r.ReadString();
                    int playerCount = r.ReadInt32();
                    int maxPlayers = r.ReadInt32();
                    bool open = r.ReadBoolean();
                    Hashtable props = (Hashtable)PhotonWire.ReadValue(r, ResolvePlayer);
                    list[i] = new RoomInfo(name, playerCount, maxPlayers, open, true, props);
                }
                roomList = list;
                break;
            }
            case PhotonOp.Joined:
                awaitingReply = false;
                Joined(r);
                break;
            case PhotonOp.CreateFailed:
                awaitingReply = false;
                Debug.LogWarning("CreateRoom failed: " + r.ReadString());
                Broadcast("OnPhotonCreateGameFailed");
                break;
            case PhotonOp.JoinFailed:
                awaitingReply = false;
                Debug.LogWarning("JoinRoom failed: " + r.ReadString());
                Broadcast("OnPhotonJoinRoomFailed");
                break;
            case PhotonOp.PlayerJoined:
            {
                int id = r.ReadInt32();
                string name = r.ReadString();
                Hashtable props = (Hashtable)PhotonWire.ReadValue(r, ResolvePlayer);
                if (currentRoom == null)
                {
                    break;
                }
                PhotonPlayer p = new PhotonPlayer(false, id, name);
                MergeProperties(p.customProperties, props);
                players[id] = p;
                Broadcast("OnPhotonPlayerConnected", p);
                break;
            }
            case PhotonOp.PlayerLeft:
            {
                int id = r.ReadInt32();
                int newMaster = r.ReadInt32();
                if (currentRoom == null)
                {
                    break;
                }
                PhotonPlayer p = ResolvePlayer(id);
                DestroyObjectsOf(id);
                players.Remove(id);
                if (newMaster != masterId)
                {
                    masterId = newMaster;
                    Broadcast("OnMasterClientSwitched", masterClient);
                }
                Broadcast("OnPhotonPlayerDisconnected", p);
                break;
            }
            case PhotonOp.PlayerName:
            {
                int id = r.ReadInt32();
                string name = r.ReadString();
                PhotonPlayer p;
                if (currentRoom != null && players.TryGetValue(id, out p) && !p.isLocal)
                {
                    p.SetNameLocally(name);
                }
                break;
            }
            case PhotonOp.RoomProps:
            {
                Hashtable changes = (Hashtable)PhotonWire.ReadValue(r, ResolvePlayer);
                if (currentRoom != null)
                {
                    MergeProperties(currentRoom.customProperties, changes);
                }
                break;
            }
            case PhotonOp.PlayerProps:
            {
                int id = r.ReadInt32();
                Hashtable changes = (Hashtable)PhotonWire.ReadValue(r, ResolvePlayer);
                PhotonPlayer p;
                if (currentRoom != null && players.TryGetValue(id, out p))
                {
                    MergeProperties(p.customProperties, changes);
                }
                break;
            }
            case PhotonOp.RpcEvent:
            {
                int senderId = r.ReadInt32();
                int viewId = r.ReadInt32();
                string method = r.ReadString();
                double time = r.ReadDouble();
                if (currentRoom == null)
                {
                    break;
                }
                object[] args = (object[])PhotonWire.ReadValue(r, ResolvePlayer);
                PhotonView view = FindView(viewId);
                if (view == null)
                {
                    Debug.LogWarning("Received RPC \"" + method + "\" for view ID " + viewId + " but this PhotonView does not exist");
                    break;
                }
                ExecuteRpc(view, method, args, ResolvePlayer(senderId), time);
                break;
            }
            case PhotonOp.InstantiateEvent:
                RemoteInstantiate(r);
                break;
            case PhotonOp.DestroyEvent:
            {
                int[] ids = (int[])PhotonWire.ReadValue(r, ResolvePlayer);
                if (currentRoom == null)
                {
                    break;
                }
                foreach (int id in ids)
                {
                    PhotonView v = FindView(id);
                    if (v != null)
                    {
                        DestroyLocally(v.gameObject);
                    }
                }
                break;
            }
            case PhotonOp.DestroyPlayerObjectsEvent:
            {
                int id = r.ReadInt32();
                if (currentRoom != null)
                {
                    DestroyObjectsOf(id);
                }
                break;
            }
            case PhotonOp.SerializeEvent:
            {
                int senderId = r.ReadInt32();
                int viewId = r.ReadInt32();
                double time = r.ReadDouble();
                if (currentRoom == null)
                {
                    break;
                }
                object[] values = (object[])PhotonWire.ReadValue(r, ResolvePlayer);
                PhotonView view = FindView(viewId);
                if (view == null || view.observed == null)
                {
                    break;
                }
                RunSerialize(view, new PhotonStream(false, values), ResolvePlayer(senderId), time);
                break;
            }
        }
    }

    static void Joined(BinaryReader r)
    {
        bool created = r.ReadBoolean();
        int myId = r.ReadInt32();
        string name = r.ReadString();
        int maxPlayers = r.ReadInt32();
        bool open = r.ReadBoolean();
        bool visible = r.ReadBoolean();
        int master = r.ReadInt32();
        int count = r.ReadInt32();
        localPlayer.SetId(myId);
        players.Clear();
        players[myId] = localPlayer;
        lastViewSubId = 0;
        int[] ids = new int[count];
        for (int i = 0; i < count; i++)
        {
            ids[i] = r.ReadInt32();
            string playerName = r.ReadString();
            if (ids[i] != myId)
            {
                players[ids[i]] = new PhotonPlayer(false, ids[i], playerName);
            }
        }
        // properties may name players, so they come once every player is known
        Hashtable props = (Hashtable)PhotonWire.ReadValue(r, ResolvePlayer);
        for (int i = 0; i < count; i++)
        {
            Hashtable playerProps = (Hashtable)PhotonWire.ReadValue(r, ResolvePlayer);
            if (ids[i] != myId)
            {
                MergeProperties(players[ids[i]].customProperties, playerProps);
            }
        }
        masterId = master;
        currentRoom = new Room(name, maxPlayers, open, visible, props);
        if (created)
        {
            Broadcast("OnCreatedRoom");
        }
        Broadcast("OnJoinedRoom");
    }

    static void RemoteInstantiate(BinaryReader r)
    {
        int ownerId = r.ReadInt32();
        string prefabName = r.ReadString();
        Vector3 position = (Vector3)PhotonWire.ReadValue(r, ResolvePlayer);
        Quaternion rotation = (Quaternion)PhotonWire.ReadValue(r, ResolvePlayer);
        int group = r.ReadInt32();
        int[] ids = (int[])PhotonWire.ReadValue(r, ResolvePlayer);
        object[] data = (object[])PhotonWire.ReadValue(r, ResolvePlayer);
        bool isScene = r.ReadBoolean();
        r.ReadDouble();
        if (currentRoom == null)
        {
            return;
        }
        if (ids.Length > 0 && IdInUse(ids[0]))
        {
            Debug.LogWarning("Instantiation of " + prefabName + " ignored: view id " + ids[0] + " is in use here");
            return;
        }
        GameObject prefab = Resources.Load(prefabName) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder");
            return;
        }
        Component[] prefabViews = prefab.GetComponentsInChildren(typeof(PhotonView), true);
        if (prefabViews.Length != ids.Length)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". It has " + prefabViews.Length + " PhotonViews here and " + ids.Length + " on the sender");
            return;
        }
        MakeInstance(prefab, prefabViews, ids, isScene ? null : ResolvePlayer(ownerId), position, rotation, group, data);
    }
}
