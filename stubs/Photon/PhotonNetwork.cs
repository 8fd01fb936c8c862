// Stand-in for Photon PUN classic: PhotonNetwork, the client API, talking to the in-process server (PhotonServer).
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonNetwork
{
    static bool messageQueueRunning = true;

    static PhotonNetwork()
    {
        PhotonServer.Touch();
    }

    public static bool autoJoinLobby = true;
    public static AuthenticationValues AuthValues;
    public static ServerSettings PhotonServerSettings = new ServerSettings();
    public static PhotonPlayer player { get; internal set; } = new PhotonPlayer(-1, "");
    public static bool connected { get; internal set; }
    public static bool insideLobby { get; internal set; }
    public static Room room { get; internal set; }
    public static List<FriendInfo> Friends { get; internal set; }

    public static PhotonPlayer[] playerList
    {
        get { return room == null ? new PhotonPlayer[0] : room.players.OrderBy(p => p.ID).ToArray(); }
    }

    public static PhotonPlayer masterClient
    {
        get { return room == null ? null : room.players.FirstOrDefault(p => p.ID == room.masterId); }
    }

    public static bool isMasterClient
    {
        get { return room != null && room.masterId == player.ID; }
    }

    public static double time
    {
        // Unity's unscaled local time here; PUN's PhotonNetwork.time is the server's clock, kept
        // in step across clients.
        get { return Time.unscaledTime; }
    }

    // While false, what the server sends (callbacks, serialization) is held, as PUN holds its queue.
    public static bool isMessageQueueRunning
    {
        get { return messageQueueRunning; }
        set
        {
            messageQueueRunning = value;
            PhotonServer.Schedule();
        }
    }

    /// <summary>
    /// region and gameVersion are ignored here, whereas PUN connects to that region's server and
    /// keeps clients of different game versions apart.
    /// </summary>
    public static bool ConnectToRegion(CloudRegionCode region, string gameVersion)
    {
        PhotonServer.Later(PhotonServer.Connect);
        return true;
    }

    public static void Disconnect()
    {
        if (connected)
        {
            PhotonServer.Disconnect(null);
        }
    }

    public static RoomInfo[] GetRoomList()
    {
        return insideLobby ? PhotonServer.rooms.Where(r => r.visible).Select(r => r.Listing()).ToArray() : new RoomInfo[0];
    }

    /// <summary>
    /// typedLobby is ignored here; PUN creates the room in that lobby.
    /// </summary>
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!PhotonServer.Ready("CreateRoom"))
        {
            return false;
        }
        PhotonServer.Later(() =>
        {
            string name = roomName ?? System.Guid.NewGuid().ToString();
            if (PhotonServer.rooms.Any(r => r.name == name))
            {
                PhotonServer.Broadcast("OnPhotonCreateRoomFailed", new object[] { (short)32766, "A game with the specified id already exist." });
                return;
            }
            var o = roomOptions ?? new RoomOptions();
            var r = PhotonServer.NewRoom(name, o.maxPlayers, o.customRoomProperties, o.customRoomPropertiesForLobby);
            r.open = o.isOpen;
            r.visible = o.isVisible;
            PhotonServer.Enter(r, true);
        });
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (!PhotonServer.Ready("JoinRoom"))
        {
            return false;
        }
        PhotonServer.Later(() =>
        {
            var r = PhotonServer.rooms.FirstOrDefault(x => x.name == roomName);
            if (r == null || !r.open || PhotonServer.Full(r))
            {
                PhotonServer.Broadcast("OnPhotonJoinRoomFailed", r == null ? new object[] { (short)32758, "Game does not exist" }
                    : !r.open ? new object[] { (short)32764, "Game closed" } : new object[] { (short)32765, "Game full" });
                return;
            }
            PhotonServer.Enter(r, false);
        });
        return true;
    }

    // Matches open, visible, not full rooms whose lobby-listed properties equal every expected one.
    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
    {
        if (!PhotonServer.Ready("JoinRandomRoom"))
        {
            return false;
        }
        PhotonServer.Later(() =>
        {
            var r = PhotonServer.rooms.FirstOrDefault(x => x.open && x.visible && !PhotonServer.Full(x)
                && (expectedMaxPlayers == 0 || x.maxPlayers == expectedMaxPlayers)
                && (expectedCustomRoomProperties == null || expectedCustomRoomProperties.All(kv =>
                    x.propertiesListedInLobby.Contains(kv.Key as string) && Equals(x.customProperties[kv.Key], kv.Value))));
            if (r == null)
            {
                PhotonServer.Broadcast("OnPhotonRandomJoinFailed", new object[] { (short)32760, "No match found" });
                return;
            }
            PhotonServer.Enter(r, false);
        });
        return true;
    }

    // Friends are looked up by user id (FriendInfo.Name); the answer comes with OnUpdatedFriendList.
    public static bool FindFriends(string[] friendsToFind)
    {
        PhotonServer.Later(() =>
        {
            Friends = friendsToFind.Select(PhotonServer.Friend).ToList();
            PhotonServer.Broadcast("OnUpdatedFriendList");
        });
        return true;
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data = null)
    {
        if (room == null)
        {
            Debug.LogError("PhotonNetwork.Instantiate: not in a room");
            return null;
        }
        // group is ignored here; in PUN it sets the interest group the object's updates go to.
        return PhotonServer.Spawn(prefabName, position, rotation, player.ID, null, data, null);
    }

    // Destroys the object here and every other copy of it in this process.
    public static void Destroy(GameObject targetGo)
    {
        if (targetGo == null)
        {
            Debug.LogError("Failed to 'network-remove' GameObject because it's null.");
            return;
        }
        var view = targetGo.GetComponent<PhotonView>();
        if (view != null)
        {
            // No ownership check here: PUN refuses to network-destroy an object unless the caller
            // owns it or is the master client.
            PhotonServer.DestroyWhere(v => v.viewID == view.viewID);
        }
        Object.Destroy(targetGo);
    }
}
