/*
 * Finds a connected Photon player by ID with a linear scan of PhotonNetwork.playerList. It returns
 * the first match, or null when no player has that ID.
 */
using UnityEngine;

/// <summary>
/// Photon Network Helper Functions
/// </summary>
public static class PhotonHelper
{
    public static PhotonPlayer GetPlayer(int ID)
    {
        PhotonPlayer p = null;

        for(int i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            if(PhotonNetwork.playerList[i].ID == ID)
            {
                p = PhotonNetwork.playerList[i];
                break;
            }
        }

        return p;
    }

}
