using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the lobby's room list or friend list. A room row shows the room and joins it when
/// clicked; a friend row shows the friend's name and opens the friend's details when clicked.
/// A friend row only needs nameText and button.
/// </summary>
public class MP_RoomInfo : MonoBehaviour
{
    public Text nameText;
    public Text playersText;
    public Text mapText;
    public Text modeText;
    public Button button;

    // Map and mode come from the lobby-listed "LevelName" and "GameMode" that CreateRoom sets.
    public void GetInfo(RoomInfo room)
    {
        string roomName = room.name;
        nameText.text = roomName;
        playersText.text = room.playerCount + "/" + room.maxPlayers;
        mapText.text = (string)room.customProperties["LevelName"];
        modeText.text = ((GameMode)(int)room.customProperties["GameMode"]).ToString();
        button.onClick.AddListener(() =>
        {
            MP_MenuManager.GetInstance().blackFade();
            PhotonNetwork.JoinRoom(roomName);
        });
    }

    public void GetInfo(Friend friend)
    {
        nameText.text = friend.name;
        button.onClick.AddListener(() => PhotonConnection.GetInstance().showPlayerDetails(friend.name, friend.playFabID));
    }
}
