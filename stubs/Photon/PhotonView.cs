// Stand-in for Photon PUN classic: PhotonView, RPC targets, serialization streams and Photon's MonoBehaviour bases.
using System.Collections.Generic;
using UnityEngine;

public class PhotonView : UnityEngine.MonoBehaviour
{
    // Scene views keep the id the scene gives them (or get one on Awake); instantiated views get ownerId * 1000 + n.
    public int viewID;
    public int ownerId;
    public object[] instantiationData;
    public ViewSynchronization synchronization;
    public List<Component> ObservedComponents = new List<Component>();
    // The player whose process this copy stands in (null: this process), and the resource it was made from.
    public PhotonPlayer client;
    public string prefabName;

    internal PhotonPlayer Client
    {
        get { return client ?? PhotonNetwork.player; }
    }

    public PhotonPlayer owner
    {
        get { return PhotonPlayer.Find(ownerId); }
    }

    public bool isMine
    {
        get { return ownerId == 0 ? Client == PhotonNetwork.masterClient : ownerId == Client.ID; }
    }

    void Awake()
    {
        PhotonServer.Register(this);
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonServer.Rpc(this, Client, methodName, target, parameters);
    }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        PhotonServer.Rpc(this, Client, methodName, targetPlayer, parameters);
    }
}

public class PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    public readonly double timestamp;
    public readonly PhotonView photonView;

    public PhotonMessageInfo(PhotonPlayer player, double timestamp, PhotonView view)
    {
        sender = player;
        this.timestamp = timestamp;
        photonView = view;
    }
}

public class PhotonStream
{
    readonly List<object> data;
    int next;

    public PhotonStream(bool write, List<object> data)
    {
        isWriting = write;
        this.data = data;
    }

    public bool isWriting { get; private set; }

    public void SendNext(object obj)
    {
        data.Add(obj);
    }

    public object ReceiveNext()
    {
        return data[next++];
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView
        {
            get { return GetComponent<PhotonView>(); }
        }
    }

    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
        {
        }

        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
        {
        }

        public virtual void OnReceivedRoomListUpdate()
        {
        }
    }
}
