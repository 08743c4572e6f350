// Stand-in for Photon's cloud (the servers PUN classic connects to): a small relay on loopback TCP.
// It keeps rooms (name, custom properties, the keys listed in the lobby, max players, open, visible,
// players), players (id, name, custom properties), the master client (first in; the next on leave),
// and per room the buffered instantiations and RPCs that late joiners get replayed. It relays what
// clients send to the targets and pushes room lists to clients outside rooms. Started by a client
// that finds none at PHOTON_SERVER (default 127.0.0.1:5055), or by a host/test with Start(port).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// Holds every room, peer and buffered event in static lists guarded by one lock. An accept thread
/// makes a peer for each connection, and a thread per peer reads its frames: pings are answered
/// outside the lock, and every other op goes to Handle inside it. Handlers change room state and
/// relay the result to players in the room. Joining, leaving or changing room properties also
/// pushes a fresh room list to greeted peers of that version that are outside rooms. When a peer's
/// stream ends or fails, the peer is dropped and leaves its room, and a second Start throws.
/// </summary>
public static class PhotonServer
{
    sealed class Peer
    {
        public PhotonSocket socket;
        public string name = "";
        public string version = "";
        public bool hello;
        public ServerRoom room;
        public int actorId = -1;
        public Dictionary<object, byte[]> props = new Dictionary<object, byte[]>();
    }

    sealed class Buffered
    {
        public bool isInstantiation;
        public int senderId;
        public int viewId;          // RPC: the view it runs on
        public int[] viewIds;       // instantiation: the views it makes
        public bool isScene;
        public byte[] frame;
    }

    sealed class ServerRoom
    {
        public string name;
        public string version;
        public bool visible;
        public bool open;
        public int maxPlayers;
        public Dictionary<object, byte[]> props = new Dictionary<object, byte[]>();
        public List<object> lobbyKeys = new List<object>();
        public List<Peer> players = new List<Peer>();   // in join order
        public int masterId;
        public int nextActorId = 1;
        public List<Buffered> buffer = new List<Buffered>();
    }

    static readonly object gate = new object();
    static TcpListener listener;
    static readonly List<Peer> peers = new List<Peer>();
    static readonly List<ServerRoom> rooms = new List<ServerRoom>();
    static int port;

    // Starts listening on 127.0.0.1:port (0 picks a free port); returns the port. Throws a
    // SocketException when the port is taken.
    public static int Start(int port)
    {
        return Start(IPAddress.Loopback, port);
    }

    public static int Start(IPAddress address, int listenPort)
    {
        lock (gate)
        {
            if (listener != null)
            {
                throw new InvalidOperationException("PhotonServer is already running on port " + port);
            }
            TcpListener l = new TcpListener(address, listenPort);
            l.Start();
            listener = l;
            port = ((IPEndPoint)l.LocalEndpoint).Port;
            Thread t = new Thread(() => AcceptLoop(l));
            t.IsBackground = true;
            t.Name = "PhotonServer accept";
            t.Start();
            return port;
        }
    }

    static void AcceptLoop(TcpListener l)
    {
        while (true)
        {
            TcpClient c;
            try
            {
                c = l.AcceptTcpClient();
            }
            catch (Exception)
            {
                return;
            }
            Peer peer = new Peer();
            peer.socket = new PhotonSocket(c, true);
            lock (gate)
            {
                if (listener != l)
                {
                    peer.socket.Close();
                    return;
                }
                peers.Add(peer);
            }
            Thread t = new Thread(() => ReadLoop(peer));
            t.IsBackground = true;
            t.Name = "PhotonServer peer";
            t.Start();
        }
    }

    static void ReadLoop(Peer peer)
    {
        try
        {
            while (true)
            {
                byte[] body = PhotonWire.ReadFrame(peer.socket.stream);
                if (body == null)
                {
                    break;
                }
                BinaryReader r = new BinaryReader(new MemoryStream(body));
                byte op = r.ReadByte();
                if (op == PhotonOp.Ping)
                {
                    long ticks = r.ReadInt64();
                    PhotonMessage pong = new PhotonMessage(PhotonOp.Pong);
                    pong.w.Write(ticks);
                    peer.socket.Send(pong.ToFrame());
                    continue;
                }
                lock (gate)
                {
                    if (!peers.Contains(peer))
                    {
                        break;
                    }
                    Handle(peer, op, r);
                }
            }
        }
        catch (Exception)
        {
        }
        lock (gate)
        {
            if (peers.Remove(peer))
            {
                if (peer.room != null)
                {
                    LeaveRoom(peer);
                }
            }
        }
        peer.socket.Close();
    }

    // ---- ops (all under gate) ----

    static void Handle(Peer peer, byte op, BinaryReader r)
    {
        switch (op)
        {
            case PhotonOp.Hello:
                peer.name = r.ReadString();
                peer.version = r.ReadString();
                peer.hello = true;
                peer.socket.Send(new PhotonMessage(PhotonOp.Welcome).ToFrame());
                peer.socket.Send(RoomListFrame(peer.version));
                break;
            case PhotonOp.SetName:
                peer.name = r.ReadString();
                if (peer.room != null)
                {
                    PhotonMessage m = new PhotonMessage(PhotonOp.PlayerName);
                    m.w.Write(peer.actorId);
                    m.w.Write(peer.name);
                    SendToRoom(peer.room, m.ToFrame(), peer);
                }
                break;
            case PhotonOp.CreateRoom:
                CreateRoom(peer, r);
                break;
            case PhotonOp.JoinRoom:
                JoinRoom(peer, r.ReadString());
                break;
            case PhotonOp.LeaveRoom:
                if (peer.room != null)
                {
                    LeaveRoom(peer);
                }
                peer.socket.Send(RoomListFrame(peer.version));
                break;
            case PhotonOp.SetRoomProps:
            {
                List<KeyValuePair<object, byte[]>> changes = ReadProps(r);
                if (peer.room == null)
                {
                    break;
                }
                Merge(peer.room.props, changes);
                PhotonMessage m = new PhotonMessage(PhotonOp.RoomProps);
                WriteProps(m.w, changes);
                SendToRoom(peer.room, m.ToFrame(), peer);
                PushRoomLists(peer.room.version);
                break;
            }
            case PhotonOp.SetPlayerProps:
            {
                int id = r.ReadInt32();
                List<KeyValuePair<object, byte[]>> changes = ReadProps(r);
                if (peer.room == null)
                {
                    Merge(peer.props, changes);
                    break;
                }
                Peer target = peer.room.players.Find(p => p.actorId == id);
                if (target == null)
                {
                    break;
                }
                Merge(target.props, changes);
                PhotonMessage m = new PhotonMessage(PhotonOp.PlayerProps);
                m.w.Write(id);
                WriteProps(m.w, changes);
                SendToRoom(peer.room, m.ToFrame(), peer);
                break;
            }
            case PhotonOp.Rpc:
                Rpc(peer, r);
                break;
            case PhotonOp.Instantiate:
                Instantiate(peer, r);
                break;
            case PhotonOp.Destroy:
            {
                int[] ids = (int[])PhotonWire.ReadValue(r, null);
                if (peer.room == null)
                {
                    break;
                }
                HashSet<int> set = new HashSet<int>(ids);
                peer.room.buffer.RemoveAll(b => b.isInstantiation ? Overlaps(b.viewIds, set) : set.Contains(b.viewId));
                PhotonMessage m = new PhotonMessage(PhotonOp.DestroyEvent);
                m.Value(ids);
                SendToRoom(peer.room, m.ToFrame(), peer);
                break;
            }
            case PhotonOp.DestroyPlayerObjects:
            {
                int id = r.ReadInt32();
                if (peer.room == null)
                {
                    break;
                }
                RemovePlayerBuffer(peer.room, id);
                PhotonMessage m = new PhotonMessage(PhotonOp.DestroyPlayerObjectsEvent);
                m.w.Write(id);
                SendToRoom(peer.room, m.ToFrame(), peer);
                break;
            }
            case PhotonOp.RemoveRpcsOfView:
            {
                int viewId = r.ReadInt32();
                if (peer.room != null)
                {
                    peer.room.buffer.RemoveAll(b => !b.isInstantiation && b.viewId == viewId);
                }
                break;
            }
            case PhotonOp.RemoveRpcsOfPlayer:
            {
                int id = r.ReadInt32();
                if (peer.room != null)
                {
                    peer.room.buffer.RemoveAll(b => !b.isInstantiation && b.senderId == id);
                }
                break;
            }
            case PhotonOp.Serialize:
            {
                int viewId = r.ReadInt32();
                double time = r.ReadDouble();
                byte[] values = PhotonWire.ReadRawValue(r);
                if (peer.room == null)
                {
                    break;
                }
                // Updates go down the target peers' TCP streams, so each one arrives in order and
                // none is dropped, unlike Photon, where such sends can go unreliably over UDP and
                // be lost.
                PhotonMessage m = new PhotonMessage(PhotonOp.SerializeEvent);
                m.w.Write(peer.actorId);
                m.w.Write(viewId);
                m.w.Write(time);
                m.w.Write(values);
                SendToRoom(peer.room, m.ToFrame(), peer);
                break;
            }
        }
    }

    static void CreateRoom(Peer peer, BinaryReader r)
    {
        string name = r.ReadString();
        bool visible = r.ReadBoolean();
        bool open = r.ReadBoolean();
        int maxPlayers = r.ReadInt32();
        List<KeyValuePair<object, byte[]>> props = ReadProps(r);
        string[] lobbyKeys = (string[])PhotonWire.ReadValue(r, null);
        if (peer.room != null)
        {
            Fail(peer, PhotonOp.CreateFailed, "already in room " + peer.room.name);
            return;
        }
        if (FindRoom(name, peer.version) != null)
        {
            Fail(peer, PhotonOp.CreateFailed, "a game with the name " + name + " already exists");
            return;
        }
        ServerRoom room = new ServerRoom();
        room.name = name;
        room.version = peer.version;
        room.visible = visible;
        room.open = open;
        room.maxPlayers = maxPlayers;
        Merge(room.props, props);
        if (lobbyKeys != null)
        {
            room.lobbyKeys.AddRange(lobbyKeys);
        }
        rooms.Add(room);
        Enter(peer, room, true);
    }

    static void JoinRoom(Peer peer, string name)
    {
        ServerRoom room = FindRoom(name, peer.version);
        if (peer.room != null)
        {
            Fail(peer, PhotonOp.JoinFailed, "already in room " + peer.room.name);
        }
        else if (room == null)
        {
            Fail(peer, PhotonOp.JoinFailed, "game " + name + " does not exist");
        }
        else if (!room.open)
        {
            Fail(peer, PhotonOp.JoinFailed, "game " + name + " is closed");
        }
        else if (room.maxPlayers > 0 && room.players.Count >= room.maxPlayers)
        {
            Fail(peer, PhotonOp.JoinFailed, "game " + name + " is full");
        }
        else
        {
            Enter(peer, room, false);
        }
    }

    /// <summary>
    /// Failures reach the client as an op code plus a text message only, whereas Photon's servers
    /// answer a failed create or join with a numeric error code alongside any message.
    /// </summary>
    static void Fail(Peer peer, byte op, string message)
    {
        PhotonMessage m = new PhotonMessage(op);
        m.w.Write(message);
        peer.socket.Send(m.ToFrame());
    }

    static void Enter(Peer peer, ServerRoom room, bool created)
    {
        peer.room = room;
        peer.actorId = room.nextActorId++;
        room.players.Add(peer);
        if (room.players.Count == 1)
        {
            room.masterId = peer.actorId;
        }

        PhotonMessage joined = new PhotonMessage(PhotonOp.Joined);
        joined.w.Write(created);
        joined.w.Write(peer.actorId);
        joined.w.Write(room.name);
        joined.w.Write(room.maxPlayers);
        joined.w.Write(room.open);
        joined.w.Write(room.visible);
        joined.w.Write(room.masterId);
        joined.w.Write(room.players.Count);
        foreach (Peer p in room.players)
        {
            joined.w.Write(p.actorId);
            joined.w.Write(p.name);
        }
        WriteProps(joined.w, new List<KeyValuePair<object, byte[]>>(room.props));
        foreach (Peer p in room.players)
        {
            WriteProps(joined.w, new List<KeyValuePair<object, byte[]>>(p.props));
        }
        peer.socket.Send(joined.ToFrame());

        // Late joiners get the buffered instantiations first, then the buffered RPCs.
        foreach (Buffered b in room.buffer)
        {
            if (b.isInstantiation)
            {
                peer.socket.Send(b.frame);
            }
        }
        foreach (Buffered b in room.buffer)
        {
            if (!b.isInstantiation)
            {
                peer.socket.Send(b.frame);
            }
        }

        PhotonMessage m = new PhotonMessage(PhotonOp.PlayerJoined);
        m.w.Write(peer.actorId);
        m.w.Write(peer.name);
        WriteProps(m.w, new List<KeyValuePair<object, byte[]>>(peer.props));
        SendToRoom(room, m.ToFrame(), peer);
        PushRoomLists(room.version);
    }

    static void LeaveRoom(Peer peer)
    {
        ServerRoom room = peer.room;
        int id = peer.actorId;
        room.players.Remove(peer);
        peer.room = null;
        peer.actorId = -1;
        if (room.players.Count == 0)
        {
            rooms.Remove(room);
        }
        else
        {
            // As Photon does for a leaving player: their instantiations and RPCs leave the buffer.
            RemovePlayerBuffer(room, id);
            if (room.masterId == id)
            {
                room.masterId = room.players[0].actorId;
            }
            PhotonMessage m = new PhotonMessage(PhotonOp.PlayerLeft);
            m.w.Write(id);
            m.w.Write(room.masterId);
            SendToRoom(room, m.ToFrame(), null);
        }
        PushRoomLists(room.version);
    }

    static void RemovePlayerBuffer(ServerRoom room, int playerId)
    {
        HashSet<int> views = new HashSet<int>();
        foreach (Buffered b in room.buffer)
        {
            if (b.isInstantiation && !b.isScene && b.senderId == playerId)
            {
                views.UnionWith(b.viewIds);
            }
        }
        room.buffer.RemoveAll(b => b.isInstantiation
            ? (!b.isScene && b.senderId == playerId)
            : (b.senderId == playerId || views.Contains(b.viewId)));
    }

    static void Rpc(Peer peer, BinaryReader r)
    {
        int viewId = r.ReadInt32();
        string method = r.ReadString();
        byte mode = r.ReadByte();
        int targetId = r.ReadInt32();
        bool buffered = r.ReadBoolean();
        double time = r.ReadDouble();
        byte[] args = PhotonWire.ReadRawValue(r);
        ServerRoom room = peer.room;
        if (room == null)
        {
            return;
        }
        PhotonMessage m = new PhotonMessage(PhotonOp.RpcEvent);
        m.w.Write(peer.actorId);
        m.w.Write(viewId);
        m.w.Write(method);
        m.w.Write(time);
        m.w.Write(args);
        byte[] frame = m.ToFrame();
        if (mode == PhotonOp.ToOthers)
        {
            SendToRoom(room, frame, peer);
        }
        else
        {
            int to = mode == PhotonOp.ToMaster ? room.masterId : targetId;
            Peer target = room.players.Find(p => p.actorId == to);
            if (target != null)
            {
                target.socket.Send(frame);
            }
        }
        if (buffered)
        {
            Buffered b = new Buffered();
            b.senderId = peer.actorId;
            b.viewId = viewId;
            b.frame = frame;
            room.buffer.Add(b);
        }
    }

    static void Instantiate(Peer peer, BinaryReader r)
    {
        string prefab = r.ReadString();
        byte[] position = PhotonWire.ReadRawValue(r);
        byte[] rotation = PhotonWire.ReadRawValue(r);
        int group = r.ReadInt32();
        int[] ids = (int[])PhotonWire.ReadValue(r, null);
        byte[] data = PhotonWire.ReadRawValue(r);
        bool isScene = r.ReadBoolean();
        double time = r.ReadDouble();
        ServerRoom room = peer.room;
        if (room == null)
        {
            return;
        }
        PhotonMessage m = new PhotonMessage(PhotonOp.InstantiateEvent);
        m.w.Write(peer.actorId);
        m.w.Write(prefab);
        m.w.Write(position);
        m.w.Write(rotation);
        m.w.Write(group);
        m.Value(ids);
        m.w.Write(data);
        m.w.Write(isScene);
        m.w.Write(time);
        byte[] frame = m.ToFrame();
        SendToRoom(room, frame, peer);
        Buffered b = new Buffered();
        b.isInstantiation = true;
        b.senderId = peer.actorId;
        b.viewIds = ids;
        b.isScene = isScene;
        b.frame = frame;
        room.buffer.Add(b);
    }

    // ---- helpers ----

    static bool Overlaps(int[] ids, HashSet<int> set)
    {
        foreach (int id in ids)
        {
            if (set.Contains(id))
            {
                return true;
            }
        }
        return false;
    }

    static ServerRoom FindRoom(string name, string version)
    {
        return rooms.Find(x => x.name == name && x.version == version);
    }

    static void SendToRoom(ServerRoom room, byte[] frame, Peer except)
    {
        foreach (Peer p in room.players)
        {
            if (p != except)
            {
                p.socket.Send(frame);
            }
        }
    }

    static List<KeyValuePair<object, byte[]>> ReadProps(BinaryReader r)
    {
        List<KeyValuePair<object, byte[]>> list = new List<KeyValuePair<object, byte[]>>();
        byte tag = r.ReadByte();
        if (tag == 0)
        {
            return list;
        }
        int count = r.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            object key = PhotonWire.ReadValue(r, null);
            byte[] value = PhotonWire.ReadRawValue(r);
            list.Add(new KeyValuePair<object, byte[]>(key, value));
        }
        return list;
    }

    // Writes a Hashtable value (tag 8) from keys and already-encoded values.
    static void WriteProps(BinaryWriter w, List<KeyValuePair<object, byte[]>> props)
    {
        w.Write((byte)8);
        w.Write(props.Count);
        foreach (KeyValuePair<object, byte[]> e in props)
        {
            PhotonWire.WriteValue(w, e.Key);
            w.Write(e.Value);
        }
    }

    static readonly byte[] encodedNull = { 0 };

    static void Merge(Dictionary<object, byte[]> into, List<KeyValuePair<object, byte[]>> changes)
    {
        foreach (KeyValuePair<object, byte[]> e in changes)
        {
            if (e.Key == null)
            {
                continue;
            }
            if (e.Value.Length == 1 && e.Value[0] == encodedNull[0])
            {
                into.Remove(e.Key);
            }
            else
            {
                into[e.Key] = e.Value;
            }
        }
    }

    static byte[] RoomListFrame(string version)
    {
        List<ServerRoom> listed = rooms.FindAll(x => x.visible && x.version == version && x.players.Count > 0);
        PhotonMessage m = new PhotonMessage(PhotonOp.RoomList);
        m.w.Write(listed.Count);
        foreach (ServerRoom room in listed)
        {
            m.w.Write(room.name);
            m.w.Write(room.players.Count);
            m.w.Write(room.maxPlayers);
            m.w.Write(room.open);
            List<KeyValuePair<object, byte[]>> shown = new List<KeyValuePair<object, byte[]>>();
            foreach (object key in room.lobbyKeys)
            {
                byte[] value;
                if (room.props.TryGetValue(key, out value))
                {
                    shown.Add(new KeyValuePair<object, byte[]>(key, value));
                }
            }
            WriteProps(m.w, shown);
        }
        return m.ToFrame();
    }

    static void PushRoomLists(string version)
    {
        byte[] frame = null;
        foreach (Peer p in peers)
        {
            // Any peer that has sent its hello and is outside a room gets the list here, whereas
            // Photon sends room lists only to clients that have joined a lobby.
            if (p.hello && p.room == null && p.version == version)
            {
                if (frame == null)
                {
                    frame = RoomListFrame(version);
                }
                p.socket.Send(frame);
            }
        }
    }
}
