// Stand-in for Photon PUN classic: players, rooms, options, friends, authentication and enums (global types).
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;

public enum PhotonTargets { All, Others, MasterClient, OthersBuffered }

public enum DisconnectCause { ExceptionOnConnect, DisconnectByServerTimeout, DisconnectByClientTimeout }

public enum CloudRegionCode { eu, us, asia, jp, au }

public enum CustomAuthenticationType { Custom, None }

public enum ViewSynchronization { Off, Unreliable }

public class PunRPC : System.Attribute
{
}

public class ServerSettings
{
    /// <summary>
    /// AppID is a fixed value in this stub. In Photon, ServerSettings is a settings asset whose
    /// AppID comes from the project's configuration.
    /// </summary>
    public string AppID = "in-process";
}

public class TypedLobby
{
}

public class AuthenticationValues
{
    public CustomAuthenticationType AuthType = CustomAuthenticationType.None;
    public string AuthGetParameters = string.Empty;
    public string UserId;
    public string Token;

    public void AddAuthParameter(string key, string value)
    {
        AuthGetParameters += (AuthGetParameters.Length > 0 ? "&" : "") + System.Uri.EscapeDataString(key) + "=" + System.Uri.EscapeDataString(value ?? "");
    }
}

public class FriendInfo
{
    public string Name;
    public bool IsOnline;
    public string Room = string.Empty;
}

public class RoomOptions
{
    public Hashtable customRoomProperties;
    public byte maxPlayers;
    public bool isOpen = true;
    public bool isVisible = true;
    public bool cleanupCacheOnLeave = true;
    public string[] customRoomPropertiesForLobby;
}

public class PhotonPlayer
{
    public int ID { get; internal set; }
    public string name;
    public string UserId;
    public Hashtable customProperties { get; internal set; }

    internal PhotonPlayer(int id, string name)
    {
        ID = id;
        this.name = name;
        customProperties = new Hashtable();
    }

    // The local copy changes at once; OnPhotonPlayerPropertiesChanged follows on the next frame.
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        customProperties.Merge(propertiesToSet);
        var room = PhotonNetwork.room;
        if (room != null && room.players.Contains(this))
        {
            var changed = propertiesToSet.Copy();
            PhotonServer.Later(() => PhotonServer.Broadcast("OnPhotonPlayerPropertiesChanged", new object[] { this, changed }));
        }
    }

    public static PhotonPlayer Find(int ID)
    {
        return PhotonNetwork.playerList.FirstOrDefault(p => p.ID == ID);
    }

    public override string ToString()
    {
        return "#" + ID + " '" + name + "'";
    }
}

public class RoomInfo
{
    public string name { get; internal set; }
    public int maxPlayers { get; internal set; }
    public bool open { get; internal set; }
    public bool visible { get; internal set; }
    public Hashtable customProperties { get; internal set; }
    internal int count;

    public virtual int playerCount
    {
        get { return count; }
    }
}

public class Room : RoomInfo
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal int masterId;
    internal int nextActor = 1;
    public string[] propertiesListedInLobby { get; internal set; }

    public override int playerCount
    {
        get { return players.Count; }
    }

    // The local copy changes at once; OnPhotonCustomRoomPropertiesChanged follows on the next frame.
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        customProperties.Merge(propertiesToSet);
        if (this == PhotonNetwork.room)
        {
            var changed = propertiesToSet.Copy();
            PhotonServer.Later(() => PhotonServer.Broadcast("OnPhotonCustomRoomPropertiesChanged", changed));
        }
        else
        {
            PhotonServer.RoomListChanged();
        }
    }

    // What the lobby lists: a snapshot with only the lobby-listed properties.
    internal RoomInfo Listing()
    {
        var h = new Hashtable();
        foreach (var key in propertiesListedInLobby)
        {
            if (customProperties.ContainsKey(key))
            {
                h.Add(key, customProperties[key]);
            }
        }
        return new RoomInfo { name = name, maxPlayers = maxPlayers, open = open, visible = visible, customProperties = h, count = players.Count };
    }
}
