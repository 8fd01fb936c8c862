// The host's handle on the in-process Photon server (tests, the example set it up): NOT part of PUN.
// Holds the rooms, remote players (data only), view copies and the queue of what the server sends back.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;
using Object = UnityEngine.Object;

public static class PhotonServer
{
    const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    const float SendInterval = 0.1f; // PUN's default of 10 serializations a second

    internal static readonly List<Room> rooms = new List<Room>();
    static readonly List<PhotonView> views = new List<PhotonView>();
    static readonly List<GameObject> spawned = new List<GameObject>();
    static readonly List<Action> pending = new List<Action>();
    static bool scheduled, online = true;
    static int nextSceneView, nextSubId;
    static float sendClock;

    // Checks a login's custom authentication values; null lets every login in.
    public static Func<AuthenticationValues, bool> Authenticate;
    // Every RPC sent in this process: (view id, method, PhotonTargets or PhotonPlayer, arguments).
    public static readonly List<(int viewID, string method, object target, object[] args)> Rpcs = new List<(int, string, object, object[])>();

    static PhotonServer()
    {
        Engine.Resetting += Reset;
        Engine.FrameUpdate += SendSerialization;
    }

    internal static void Touch()
    {
    }

    // Offline: connecting fails with OnFailedToConnectToPhoton; going offline while connected drops the connection.
    public static bool Online
    {
        get { return online; }
        set
        {
            online = value;
            if (!value)
            {
                Drop(DisconnectCause.DisconnectByClientTimeout);
            }
        }
    }

    // A room of remote players; every property given is listed in the lobby.
    public static Room AddRoom(string name, int maxPlayers, Hashtable properties, params string[] playerNames)
    {
        var r = NewRoom(name, maxPlayers, properties, properties == null ? null : properties.Keys.Select(k => k as string).ToArray());
        foreach (var n in playerNames)
        {
            AddPlayer(n, r);
        }
        return r;
    }

    // A remote player (data only) joining `room`, by default the local player's room.
    public static PhotonPlayer AddPlayer(string name, Room room = null, Hashtable properties = null, string userId = null)
    {
        var r = room ?? PhotonNetwork.room;
        var p = new PhotonPlayer(r.nextActor++, name) { UserId = userId };
        if (properties != null)
        {
            p.customProperties.Merge(properties);
        }
        r.players.Add(p);
        if (!r.players.Any(x => x.ID == r.masterId))
        {
            r.masterId = p.ID;
        }
        if (r == PhotonNetwork.room)
        {
            Later(() => Broadcast("OnPhotonPlayerConnected", p));
        }
        else
        {
            RoomListChanged();
        }
        return p;
    }

    // A remote player leaves: its objects go, the lowest id left becomes master if it was master.
    public static void RemovePlayer(PhotonPlayer player)
    {
        var r = rooms.First(x => x.players.Contains(player));
        bool wasMaster = r.masterId == player.ID;
        r.players.Remove(player);
        if (r.players.Count == 0)
        {
            rooms.Remove(r);
        }
        else if (wasMaster)
        {
            r.masterId = r.players.Min(x => x.ID);
        }
        if (r != PhotonNetwork.room)
        {
            RoomListChanged();
            return;
        }
        DestroyWhere(v => v.ownerId == player.ID || v.client == player);
        Later(() => Broadcast("OnPhotonPlayerDisconnected", player));
        if (wasMaster)
        {
            var m = PhotonNetwork.masterClient;
            Later(() => Broadcast("OnMasterClientSwitched", m));
        }
    }

    // The connection is lost: OnConnectionFail(cause) and OnDisconnectedFromPhoton follow.
    public static void Drop(DisconnectCause cause = DisconnectCause.DisconnectByServerTimeout)
    {
        if (PhotonNetwork.connected)
        {
            Disconnect(cause);
        }
    }

    // A networked object owned by `owner` (a remote player), as this process sees it.
    public static GameObject Instantiate(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation, object[] data = null)
    {
        return Spawn(prefabName, position, rotation, owner.ID, null, data, null);
    }

    // Another copy of a networked object (same view ids), as the process of `client` sees it.
    public static GameObject Copy(GameObject networked, PhotonPlayer client)
    {
        var vs = networked.GetComponentsInChildren<PhotonView>(true);
        return Spawn(vs[0].prefabName, networked.transform.position, networked.transform.rotation, vs[0].ownerId, client, vs[0].instantiationData, vs.Select(v => v.viewID).ToArray());
    }

    // An RPC sent by a remote player on `view`.
    public static void RPC(PhotonPlayer sender, PhotonView view, string methodName, PhotonTargets target, params object[] parameters)
    {
        Rpc(view, sender, methodName, target, parameters);
    }

    public static void RPC(PhotonPlayer sender, PhotonView view, string methodName, PhotonPlayer target, params object[] parameters)
    {
        Rpc(view, sender, methodName, target, parameters);
    }

    public static void Reset()
    {
        rooms.Clear();
        views.Clear();
        spawned.Clear();
        pending.Clear();
        Rpcs.Clear();
        scheduled = false;
        online = true;
        nextSceneView = nextSubId = 0;
        sendClock = 0;
        Authenticate = null;
        PhotonNetwork.player = new PhotonPlayer(-1, "");
        PhotonNetwork.connected = PhotonNetwork.insideLobby = false;
        PhotonNetwork.room = null;
        PhotonNetwork.Friends = null;
        PhotonNetwork.AuthValues = null;
        PhotonNetwork.autoJoinLobby = true;
        PhotonNetwork.PhotonServerSettings = new ServerSettings();
        PhotonNetwork.isMessageQueueRunning = true;
    }

    // ---- the server side of PhotonNetwork ----

    // What the server sends arrives on the next frame, and is held while the message queue is paused.
    internal static void Later(Action action)
    {
        pending.Add(action);
        Schedule();
    }

    internal static void Schedule()
    {
        if (!scheduled && pending.Count > 0 && PhotonNetwork.isMessageQueueRunning)
        {
            scheduled = true;
            Engine.NextFrame(Flush);
        }
    }

    static void Flush()
    {
        scheduled = false;
        var batch = pending.ToList();
        pending.Clear();
        for (int i = 0; i < batch.Count; i++)
        {
            if (!PhotonNetwork.isMessageQueueRunning)
            {
                pending.InsertRange(0, batch.Skip(i));
                return;
            }
            batch[i]();
        }
    }

    internal static void Connect()
    {
        if (PhotonNetwork.connected)
        {
            return;
        }
        if (!online)
        {
            Broadcast("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
            return;
        }
        if (Authenticate != null && !Authenticate(PhotonNetwork.AuthValues))
        {
            Broadcast("OnCustomAuthenticationFailed", "Custom authentication failed");
            Broadcast("OnDisconnectedFromPhoton");
            return;
        }
        PhotonNetwork.connected = true;
        PhotonNetwork.player.UserId = PhotonNetwork.AuthValues == null ? null : PhotonNetwork.AuthValues.UserId;
        Broadcast("OnConnectedToPhoton");
        if (PhotonNetwork.autoJoinLobby)
        {
            PhotonNetwork.insideLobby = true;
            Broadcast("OnJoinedLobby");
            Broadcast("OnReceivedRoomListUpdate");
        }
        else
        {
            Broadcast("OnConnectedToMaster");
        }
    }

    // Leaves the room (its networked objects are destroyed here) and the server.
    internal static void Disconnect(DisconnectCause? cause)
    {
        var r = PhotonNetwork.room;
        if (r != null)
        {
            DestroyWhere(v => true);
            r.players.Remove(PhotonNetwork.player);
            if (r.players.Count == 0)
            {
                rooms.Remove(r);
            }
            else if (r.masterId == PhotonNetwork.player.ID)
            {
                r.masterId = r.players.Min(x => x.ID);
            }
            PhotonNetwork.room = null;
            PhotonNetwork.player.ID = -1;
        }
        PhotonNetwork.connected = PhotonNetwork.insideLobby = false;
        Later(() =>
        {
            if (cause != null)
            {
                Broadcast("OnConnectionFail", cause.Value);
            }
            Broadcast("OnDisconnectedFromPhoton");
        });
    }

    internal static bool Ready(string operation)
    {
        if (!PhotonNetwork.connected || PhotonNetwork.room != null)
        {
            Debug.LogError("PhotonNetwork." + operation + ": only when connected and not in a room");
        }
        return PhotonNetwork.connected && PhotonNetwork.room == null;
    }

    internal static Room NewRoom(string name, int maxPlayers, Hashtable properties, string[] listedInLobby)
    {
        var r = new Room { name = name, maxPlayers = maxPlayers, open = true, visible = true };
        r.customProperties = properties == null ? new Hashtable() : properties.Copy();
        r.propertiesListedInLobby = listedInLobby ?? new string[0];
        rooms.Add(r);
        RoomListChanged();
        return r;
    }

    internal static bool Full(Room r)
    {
        return r.maxPlayers > 0 && r.players.Count >= r.maxPlayers;
    }

    internal static void Enter(Room r, bool created)
    {
        var me = PhotonNetwork.player;
        PhotonNetwork.insideLobby = false;
        me.ID = r.nextActor++;
        r.players.Add(me);
        if (!r.players.Any(x => x.ID == r.masterId))
        {
            r.masterId = me.ID;
        }
        PhotonNetwork.room = r;
        if (created)
        {
            Broadcast("OnCreatedRoom");
        }
        Broadcast("OnJoinedRoom");
    }

    internal static void RoomListChanged()
    {
        Later(() =>
        {
            if (PhotonNetwork.insideLobby)
            {
                Broadcast("OnReceivedRoomListUpdate");
            }
        });
    }

    internal static FriendInfo Friend(string userId)
    {
        // IsOnline is true only while that user is in a room here; PUN also reports as online a
        // friend who is connected but in no room.
        var r = rooms.FirstOrDefault(x => x.players.Any(p => p.UserId == userId && p != PhotonNetwork.player));
        return r != null ? new FriendInfo { Name = userId, IsOnline = true, Room = r.name } : new FriendInfo { Name = userId };
    }

    // ---- views, instantiation, RPCs, serialization ----

    internal static void Register(PhotonView view)
    {
        // Views with id 0 get 1, 2, 3 and so on in the order they register, whereas in PUN a scene
        // view's id is fixed in the editor.
        if (view.viewID == 0)
        {
            view.viewID = ++nextSceneView;
        }
        views.RemoveAll(v => v == null);
        if (!views.Contains(view))
        {
            views.Add(view);
        }
    }

    // The view fields are set on the prefab first, so the clone's Awake already sees owner and id (as PUN does).
    internal static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, int ownerId, PhotonPlayer client, object[] data, int[] ids)
    {
        var prefab = Resources.Load(prefabName) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("PhotonNetwork.Instantiate: no resource named " + prefabName);
            return null;
        }
        var pv = prefab.GetComponentsInChildren<PhotonView>(true);
        ids = ids ?? pv.Select(v => ownerId * 1000 + ++nextSubId).ToArray();
        Mark(pv, ids, ownerId, client, data, prefabName);
        GameObject go;
        try
        {
            go = Object.Instantiate(prefab, position, rotation);
        }
        finally
        {
            Mark(pv, new int[pv.Length], 0, null, null, null);
        }
        foreach (var v in Mark(go.GetComponentsInChildren<PhotonView>(true), ids, ownerId, client, data, prefabName))
        {
            Register(v);
        }
        spawned.Add(go);
        return go;
    }

    static PhotonView[] Mark(PhotonView[] vs, int[] ids, int ownerId, PhotonPlayer client, object[] data, string prefabName)
    {
        for (int i = 0; i < vs.Length; i++)
        {
            vs[i].viewID = ids[i];
            vs[i].ownerId = ownerId;
            vs[i].client = client;
            vs[i].instantiationData = data;
            vs[i].prefabName = prefabName;
        }
        return vs;
    }

    internal static void DestroyWhere(Func<PhotonView, bool> match)
    {
        for (int i = spawned.Count - 1; i >= 0; i--)
        {
            var v = spawned[i] == null ? null : spawned[i].GetComponent<PhotonView>();
            if (spawned[i] == null || v != null && match(v))
            {
                if (spawned[i] != null)
                {
                    Object.Destroy(spawned[i]);
                }
                spawned.RemoveAt(i);
            }
        }
    }

    // Runs the [PunRPC] method on the copies of the view that the target names; `sender` is the calling process's player.
    internal static void Rpc(PhotonView view, PhotonPlayer sender, string method, object target, object[] args)
    {
        Rpcs.Add((view.viewID, method, target, args));
        if (PhotonNetwork.room == null)
        {
            Debug.LogError("PhotonView.RPC " + method + ": only in a room");
            return;
        }
        Register(view);
        var master = PhotonNetwork.masterClient;
        // Copies run at once, during the call, even while the message queue is paused; PUN
        // delivers RPCs from other clients later over the network and holds them while
        // isMessageQueueRunning is false.
        foreach (var copy in views.Where(v => v != null && v.viewID == view.viewID).ToArray())
        {
            var c = copy.Client;
            var t = target is PhotonTargets ? (PhotonTargets)target : PhotonTargets.All;
            // Buffered targets act like their plain forms and nothing is kept for players or
            // copies that appear later, unlike PUN, which stores buffered RPCs on the server for
            // late joiners; AllViaServer and any target not matched here reach every copy.
            bool hit = target is PhotonPlayer ? c == target
                : t == PhotonTargets.Others || t == PhotonTargets.OthersBuffered ? c != sender
                : t != PhotonTargets.MasterClient || c == master;
            if (hit)
            {
                Invoke(copy, sender, method, args);
            }
        }
    }

    static void Invoke(PhotonView copy, PhotonPlayer sender, string method, object[] args)
    {
        var info = new PhotonMessageInfo(sender, PhotonNetwork.time, copy);
        bool found = false;
        foreach (var mb in copy.GetComponents<MonoBehaviour>())
        {
            var m = Find(mb.GetType(), method, true, ps => ps.Length == args.Length
                || ps.Length == args.Length + 1 && ps[args.Length].ParameterType == typeof(PhotonMessageInfo));
            if (m != null)
            {
                found = true;
                Call(m, mb, m.GetParameters().Length == args.Length ? args : args.Concat(new object[] { info }).ToArray());
            }
        }
        if (!found)
        {
            Debug.LogError("PhotonView with ID " + copy.viewID + " has no method \"" + method + "\" marked with [PunRPC] taking " + args.Length + " argument(s)");
        }
    }

    // The owner's copy writes, every other copy of that view id in this process reads the same data.
    static void SendSerialization()
    {
        if (PhotonNetwork.room == null || !PhotonNetwork.isMessageQueueRunning)
        {
            return;
        }
        sendClock += Time.unscaledDeltaTime;
        if (sendClock < SendInterval)
        {
            return;
        }
        // Every owned view is sent each interval, even when its data has not changed; PUN's
        // delta-compressed mode sends nothing for unchanged data.
        sendClock = 0;
        var all = views.Where(v => v != null).ToArray();
        foreach (var w in all)
        {
            if (w == null || !w.isMine || w.synchronization == ViewSynchronization.Off || !w.gameObject.activeInHierarchy)
            {
                continue;
            }
            var data = new List<object>();
            Serialize(w, new PhotonStream(true, data));
            if (data.Count == 0)
            {
                continue;
            }
            foreach (var r in all)
            {
                if (r != w && r != null && r.viewID == w.viewID && r.gameObject.activeInHierarchy)
                {
                    Serialize(r, new PhotonStream(false, data));
                }
            }
        }
    }

    static void Serialize(PhotonView view, PhotonStream stream)
    {
        var info = new PhotonMessageInfo(view.owner ?? PhotonNetwork.masterClient, PhotonNetwork.time, view);
        foreach (var c in view.ObservedComponents)
        {
            var own = c == null ? null : c.transform.IsChildOf(view.transform) ? c : view.GetComponent(c.GetType());
            var m = own == null ? null : Find(own.GetType(), "OnPhotonSerializeView", false, ps => ps.Length == 2);
            if (m != null)
            {
                Call(m, own, new object[] { stream, info });
            }
        }
    }

    // ---- PUN's callbacks: to every MonoBehaviour of the active objects, by name, with or without the argument ----

    internal static void Broadcast(string method)
    {
        Send(method, false, null);
    }

    internal static void Broadcast(string method, object arg)
    {
        Send(method, true, arg);
    }

    static void Send(string method, bool hasArg, object arg)
    {
        foreach (var mb in Object.FindObjectsOfType<MonoBehaviour>())
        {
            if (mb == null || !mb.gameObject.activeInHierarchy)
            {
                continue;
            }
            var m = Find(mb.GetType(), method, false, ps => ps.Length == 0 || hasArg && ps.Length == 1);
            if (m != null)
            {
                Call(m, mb, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
        }
    }

    // The most derived method of that name, private or public, declared on the class or a base.
    static MethodInfo Find(Type type, string name, bool rpc, Func<ParameterInfo[], bool> fits)
    {
        for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (var m in t.GetMethods(Declared))
            {
                if (m.Name == name && (!rpc || m.IsDefined(typeof(PunRPC), true)) && fits(m.GetParameters()))
                {
                    return m;
                }
            }
        }
        return null;
    }

    // As in Unity, an exception in the called method is logged and the rest carry on.
    static void Call(MethodInfo m, object target, object[] args)
    {
        try
        {
            m.Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException);
        }
    }
}
