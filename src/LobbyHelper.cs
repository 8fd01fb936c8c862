/*
 * Lobby screen glue between UGUI controls and the Photon connection logic. Button handlers forward
 * to the PhotonConnection, MP_GamePlayer or MP_MenuManager singletons. Display methods write
 * values they are passed into texts and images, and rebuild the friend and room lists from
 * prefabs. The friend area has three panels that are switched so that only one is visible at a
 * time. Other scripts reach this component through the static instance that Awake sets.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using AdvancedInspector;

public class LobbyHelper : MonoBehaviour
{
    /// <summary>
    /// Keys for the AdvancedInspector Tab attributes, which group the fields below into Main,
    /// Friends and Maps tabs in the inspector.
    /// </summary>
    private enum LHelper
    {
        Main,
        Friends,
        Maps
    }

    [Tab(LHelper.Main)]
    public List<menu> mpMenusUI = new List<menu>();

    [Tab(LHelper.Main), UnityEngine.Header("Refrences")]
    public InputField PlayerNameField;

    [Tab(LHelper.Main)]
    public InputField RoomNameField;

    [Tab(LHelper.Main)]
    public Text PhotonStatusText;

    [Tab(LHelper.Main)]
    public Text PlayerNameText;

    [Tab(LHelper.Main)]
    public Text MaxPlayerText;

    [Tab(LHelper.Main)]
    public Text gameMode;

    [Tab(LHelper.Main)]
    public Text gameModeMenuText;

    [Tab(LHelper.Main)]
    public Image modeImageHolder;

    [Tab(LHelper.Main)]
    public GameObject serverIndexSwitchGO;

    [Tab(LHelper.Main)]
    public Text currentServerIndex;

    [Tab(LHelper.Main)]
    public Text maxServerIndex;

    [Tab(LHelper.Main)]
    public Text playerAmount;

    [Tab(LHelper.Main)]
    public Text roomAmount;


    [Tab(LHelper.Main)]
    public GameObject modeAvaliabe;


    [Tab(LHelper.Main), UnityEngine.Space(5), UnityEngine.Header("UGUI")]
    public GameObject RoomInfoPrefab;

    [Tab(LHelper.Main)]
    public Transform RoomListPanel;


    [Tab(LHelper.Main)]
    public List<Sprite> ModeImages;


    [Tab(LHelper.Main)]
    public CanvasGroup CanvasGroupRoot;


    [Tab(LHelper.Maps)]
    public List<MapUI> allMaps;


    [Tab(LHelper.Maps)]
    public Image MapImage;


    [Tab(LHelper.Maps)]
    public Text MapNameText;


    [Tab(LHelper.Friends)]
    public GameObject friendDetailGO;

    [Tab(LHelper.Friends)]
    public GameObject noFriendGO;

    [Tab(LHelper.Friends)]
    public GameObject loadingFriendDetailGO;


    [Tab(LHelper.Friends)]
    public GameObject playerInfoPrefab;

    [Tab(LHelper.Friends)]
    public Transform playerListPanel;

    [Tab(LHelper.Friends)]
    public GameInformationPanel friendPanel;

    /// <summary>
    /// Assigned in Awake, so GetInstance returns null before then; if several LobbyHelpers wake,
    /// the last one wins.
    /// </summary>
    private static LobbyHelper instance = null;

    [Tab(LHelper.Main), UnityEngine.Space(5), UnityEngine.Header("Effects")]
    private float alpha = 2.0f;

    /// <summary>
    /// Rows instantiated by the last DisplayServerList and DisplayFriendList calls, kept so that
    /// the next call can destroy them before building new rows.
    /// </summary>
    private List<GameObject> CacheRoomList = new List<GameObject>();
    private List<GameObject> CachePlayerList = new List<GameObject>();

    void Awake()
    {
        instance = this;
    }

    public void DeleteFriend()
    {
        // Removes the friend whose ID is currently selected on PhotonConnection, then asks for a
        // fresh friend list.
        MP_GamePlayer.GetInstance().removeFriend(PhotonConnection.GetInstance().selectedFriendID);
        RephressFriendList();
    }

    public void RephressFriendList()
    {
        PhotonConnection.GetInstance().RefreshFriendList();
    }

    public void JoinFriendsGame()
    {
        PhotonConnection.GetInstance().JoinFriendsGame();
    }

    public void showFriendList()
    {
        PhotonConnection.GetInstance().ShowFriendList();
    }

    public void joinRandomGame()
    {
        PhotonConnection.GetInstance().RandomGame();
    }

    public void CreateRoom()
    {
        PhotonConnection.GetInstance().CreateRoom();
    }

    public void GetServerList()
    {
        PhotonConnection.GetInstance().GetServerList();
    }

    public void ShowServerList()
    {
        PhotonConnection.GetInstance().ShowServerList();
    }

    public void ShowCreateServer()
    {
        MP_MenuManager.GetInstance().ChangeWindow(menuType.Net_CreateServer);
    }

    public void switchServerIndex(bool plus)
    {
        PhotonConnection.GetInstance().switchServerIndex(plus);
    }

    public void showIndexSwitcher(bool show)
    {
        serverIndexSwitchGO.SetActive(show);
    }

    public void setServerInfo(int playerCount, int serversCount)
    {
        playerAmount.text = playerCount.ToString();
        roomAmount.text = serversCount.ToString();
    }

    public void setServerIndex(int curr, int Max)
    {
        currentServerIndex.text = curr.ToString();
        maxServerIndex.text = Max.ToString();
    }

    public void ChangeMode(bool plus)
    {
        // The "mode not available" marker is shown exactly when PhotonConnection.ChangeMode
        // returns false.
        modeAvaliabe.SetActive(!PhotonConnection.GetInstance().ChangeMode(plus));
    }

    public void ChangeMap(bool plus)
    {
        PhotonConnection.GetInstance().ChangeMap(plus);
    }

    public void ChangeRoomName(string roomName)
    {
        PhotonConnection.GetInstance().ChangeRoomName(roomName);
    }

    public void ChangeMaxPlayer(bool plus)
    {
        PhotonConnection.GetInstance().ChangeMaxPlayer(plus);
    }

    public void SetGameMode()
    {
        PhotonConnection.GetInstance().SetGameMode();
    }

    public void ConnectToPhotonCloud(int id)
    {
        PhotonConnection.GetInstance().ConnectToPhotonCloud(id);
    }

    public void LoadingFriendData()
    {
        // Of the three friend panels, only the loading indicator stays on.
        noFriendGO.SetActive(false);
        friendDetailGO.SetActive(false);
        loadingFriendDetailGO.SetActive(true);
    }

    public void showPlayerDetails(PlayerStatData _data, string playerName, string playerID, bool Online)
    {
        noFriendGO.SetActive(false);
        friendDetailGO.SetActive(true);
        loadingFriendDetailGO.SetActive(false);
        friendPanel.ShowInfoPanel(_data, playerName, playerID, Online);
    }

    public void DisplayFriendList(List<Friend> playerFriends)
    {
        // Hide all three panels first; the empty case below turns the "no friends" panel back on.
        noFriendGO.SetActive(false);
        friendDetailGO.SetActive(false);
        loadingFriendDetailGO.SetActive(false);

        if (CachePlayerList.Count > 0)
        {
            foreach (var row in CachePlayerList)
            {
                // Destroy takes effect at the end of the frame, so old rows may still exist during
                // this frame.
                Destroy(row);
            }
            CachePlayerList.Clear();
        }

        // Zero friends shows the "no friends" panel and builds no rows; a null list would throw on
        // Count.
        if (playerFriends.Count < 1)
        {
            noFriendGO.SetActive(true);
            return;
        }

        for (int i = 0; i < playerFriends.Count; i++)
        {
            // One row per friend, in list order. For example, 3 friends give 3 rows under
            // playerListPanel.
            GameObject friendRow = Instantiate(playerInfoPrefab);
            CachePlayerList.Add(friendRow);
            friendRow.GetComponent<MP_RoomInfo>().GetInfo(playerFriends[i]);
            // Passing false keeps the prefab's local layout values instead of its world position.
            friendRow.transform.SetParent(playerListPanel, false);
        }
    }

    /// <summary>
    /// Same rebuild as DisplayFriendList, but an empty room list just leaves the panel empty, with
    /// no placeholder.
    /// </summary>
    public void DisplayServerList(List<RoomInfo> rooms)
    {
        if (CacheRoomList.Count > 0)
        {
            foreach (var row in CacheRoomList)
            {
                Destroy(row);
            }
            CacheRoomList.Clear();
        }

        if (rooms.Count < 1)
        {
            return;
        }

        for (int i = 0; i < rooms.Count; i++)
        {
            GameObject roomRow = Instantiate(RoomInfoPrefab);
            CacheRoomList.Add(roomRow);
            roomRow.GetComponent<MP_RoomInfo>().GetInfo(rooms[i]);
            roomRow.transform.SetParent(RoomListPanel, false);
        }
    }

    public void setMode(int index, string _modename)
    {
        gameMode.text = _modename;
        // index must be within ModeImages. For example, index 2 needs at least 3 sprites, or this
        // throws.
        modeImageHolder.sprite = ModeImages[index];

        gameModeMenuText.text = _modename;
    }

    public void setMap(string MapName)
    {
        // Linear search by exact name. The first MapUI whose name equals MapName sets the image
        // and text.
        for (int i = 0; i < allMaps.Count; i++)
        {
            if (allMaps[i].name == MapName)
            {
                MapImage.sprite = allMaps[i].mapImage;

                MapNameText.text = MapName;
                return;
            }
        }

        // When no map matches, an error is logged and the current image and name are left
        // unchanged.
        Debug.LogError("Map Does not Exist Man");
    }

    public static LobbyHelper GetInstance()
    {
        return instance;
    }
}
