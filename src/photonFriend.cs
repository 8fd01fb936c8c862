/*
 * Pairs a playfabID string with a PhotonPlayer reference, holding nothing else.
 */
using UnityEngine;
using Photon;
public class photonFriend
{
    public string playfabID;
    public PhotonPlayer p_Player;
   
}
