// Stand-in for bl_PhotonHelper: a PunBehaviour with the local player's name.
public class bl_PhotonHelper : Photon.PunBehaviour
{
    protected virtual void Awake()
    {
    }

    protected string LocalName
    {
        get { return PhotonNetwork.player.name; }
    }
}
