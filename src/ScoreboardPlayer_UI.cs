/*
 * One scoreboard row, holding the player ID stored by setID. Its buttons pass that ID to
 * GameRoomManager to add or decline the player. Adding also sends the displayed name to
 * MP_GamePlayer as a new friend, and either action hides the row.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreboardPlayer_UI : MonoBehaviour {

    public Text lvl;
    public Text playerName;
    public Text score;
    public Text kills;
    public Text death;
    public GameObject addButton;

    public string PlayerID;

    private GameObject _gameObject;

    public void setID(string _playerID)
    {
        PlayerID = _playerID;
    }

    public void Decline()
    {
        GameRoomManager.GetInstance().DeclinedPlayer(PlayerID);
        gameObject.SetActive(false);
    }

    public void AddPlayer()
    {
        // The friend request uses the displayed name text, while GameRoomManager receives the
        // stored ID.
        MP_GamePlayer.GetInstance().addFriend(playerName.text);
        GameRoomManager.GetInstance().AddedPlayer(PlayerID);
        gameObject.SetActive(false);
    }

    public void ShowAddButton(bool val)
    {
        addButton.SetActive(val);
    }

    public void showAddScreen()
    {
        GameRoomManager.GetInstance().showAddScreen(playerName.text, PlayerID);
    }

    public GameObject GetObject()
    {
        // The gameObject reference is looked up once and reused on later calls.
        if (_gameObject == null)
        {
            _gameObject = gameObject;
        }
        return _gameObject;
    }
}
