/*
 * Menu-side singleton that drives the Photon lobby. It asks PlayFab for a Photon custom-auth token
 * and connects to a chosen region. It lets the player cycle the game mode, map and max players
 * kept per entry of allGameMode. It creates, randomly joins or pages through rooms filtered by the
 * "GameMode" room property. It also looks up friends through PlayFab and Photon's friend finder.
 * After any room join, it waits for PhotonNetwork.room, pauses the message queue and loads the
 * scene the room names. The parameterless On... methods are Photon callbacks invoked by name; the
 * failure callbacks report through MP_MenuManager. currentMode is also read by
 * MP_SettingProperties to pick the next map.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using PlayFab;
using PlayFab.ClientModels;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class PhotonConnection : Photon.MonoBehaviour
{
    MP_CharacterManager characterManager;
    MP_WeaponInfoManager weaponManager;
    
    /// <summary>
    /// The first instance to awake keeps this slot; later copies destroy their own GameObject.
    /// </summary>
    static PhotonConnection instance = null;

    [Header("Photon")]
    public string AppVersion = "1.0";

    public float UpdateServerListEach = 2f;

    string playerName;
    string hostName;	    
   
    /// <summary>
    /// Set only by isOnline when a friend's room is joinable; JoinFriendsGame reads it, so it needs
    /// an earlier positive isOnline.
    /// </summary>
    RoomInfo _friendsRoom;
    
    public string selectedFriendID;

    /// <summary>
    /// Index into allGameMode, not a GameMode value; the mode, map and player pickers all work on
    /// this entry.
    /// </summary>
    public int currentMode = 0;

    [Header("Helper")]
    LobbyHelper l_Helper;

    string currentMapName;
    
	public bool ShowPhotonStatus;

    [Header("Game")]
    public GameMode currentGameMode = GameMode.TDM;
    public List<GameModeUI> allGameMode;
    int range;
    /// <summary>
    /// Snapshot of the current mode's rooms taken by GetServerList; paging reads only this snapshot
    /// until GetServerList runs again.
    /// </summary>
    RoomInfo[] modeRooms;
    /// <summary>
    /// Zero-based page index; maxListAmount is rooms per page and must be above zero for the
    /// page-count division, and maxIndex is the page count.
    /// </summary>
    public int currentIndex;
    public int maxListAmount;
    public int maxIndex;
    /// <summary>
    /// Set when a PlayFab request fails and cleared on joining the lobby; while set,
    /// OnConnectionFail shows no extra "Lost Connection!" message.
    /// </summary>
    bool hasDisconnected = false;

    void Awake()
    {        
        if (instance) { DestroyImmediate(gameObject); return; }
        instance = this;
    }

    void Start()
    {
        // The subscription re-runs LoadedMainMenu on each main-menu load, and the direct call
        // covers the first one; autoJoinLobby makes a successful connection lead on to
        // OnJoinedLobby.
        AuthManager.onLoadMainMenu += LoadedMainMenu;
        PhotonNetwork.autoJoinLobby = true;
        
        LoadedMainMenu();
    }
    
    void LoadedMainMenu()
    {
        // The helper is fetched again before setUpHost writes the current picks into it.
        l_Helper = LobbyHelper.GetInstance();
        setUpHost ();
    }

    void loadMain()
    {
    }
   
    public void Disconect ()
    {
        if (PhotonNetwork.connected)
        {
            PhotonNetwork.Disconnect();
        }
    }
    //================================================GET INFO START
    public void ConnectToPhotonCloud (int id)
    {
        if (PhotonNetwork.connected)
        {
            PhotonNetwork.Disconnect();
        }
    
        // The int Random.Range excludes 999, so the suffix is 10 to 998; for example, a display
        // name "Ace" becomes "Ace42".
        hostName = AuthManager.AccountInfo.TitleInfo.DisplayName + Random.Range (10,999);
        l_Helper.RoomNameField.text = hostName;

        MP_MenuManager.GetInstance().ChangeWindow(menuType.Net_Connecting);

        var cloudToken = new GetPhotonAuthenticationTokenRequest();
		cloudToken.PhotonApplicationId = "YOUR_PHOTON_APP_ID".Trim();

        // The connection only starts inside the success callback, once the token is known.
        PlayFabClientAPI.GetPhotonAuthenticationToken(cloudToken, result =>
        {
            ConnectCloud(id, result.PhotonCustomAuthenticationToken);

        }, error =>
        {
            MP_MenuManager.GetInstance().ShowMessage("Could Not Connect, Try again!");
            MP_MenuManager.GetInstance().ChangeWindow(menuType.Main_Menu);
            hasDisconnected = true;
            
        }, null);
    }

    /// <summary>
    /// Authenticates with the PlayFab ID as user and the PlayFab-issued token. Ids 0 to 4 pick us,
    /// jp, au, eu and asia. Any other id, or an empty AppID, starts no connection and leaves the
    /// connecting window shown.
    /// </summary>
    public void ConnectCloud (int id, string token)
    {
		PhotonNetwork.AuthValues = new AuthenticationValues();
		PhotonNetwork.AuthValues.AuthType = CustomAuthenticationType.Custom;	
		PhotonNetwork.AuthValues.AddAuthParameter("username", AuthManager.AccountInfo.PlayFabId); 
		PhotonNetwork.AuthValues.AddAuthParameter("token", token);
		
		PhotonNetwork.AuthValues.UserId = AuthManager.AccountInfo.PlayFabId;
		PhotonNetwork.AuthValues.Token = token;
		PhotonNetwork.player.name = AuthManager.AccountInfo.TitleInfo.DisplayName;
        if(PhotonNetwork.PhotonServerSettings.AppID != string.Empty)
        {
            switch (id)
            {
            case 0:
                PhotonNetwork.ConnectToRegion(CloudRegionCode.us, AppVersion);
                break;
                
            case 1:
                PhotonNetwork.ConnectToRegion(CloudRegionCode.jp, AppVersion);
                break;

            case 2:
                PhotonNetwork.ConnectToRegion(CloudRegionCode.au, AppVersion);
                break;

            case 3:
                PhotonNetwork.ConnectToRegion(CloudRegionCode.eu, AppVersion);
                break;

            case 4:
                PhotonNetwork.ConnectToRegion(CloudRegionCode.asia, AppVersion);
                break;
            }
        }
    }

    public void setName(string _name)
    {
        l_Helper.PlayerNameText.text = _name;
    }
    //================================================GET INFO END

    public void SetGameMode()
    {
        // Unavailable modes are ignored; otherwise the chosen entry's GameMode becomes the filter
        // for room lists, stats and random joins.
        if (!allGameMode[currentMode].avaliable)
        {
            return;
        }

        currentGameMode = allGameMode[currentMode].mode;

        MP_MenuManager.GetInstance().ChangeWindow(menuType.Net_MainMenu);
		UpdateRoomStats ();
    }

    public void RandomGame()
    {               
        Hashtable roomProperties = new Hashtable();
        roomProperties["GameMode"] = (int)currentGameMode;
        // Matches only rooms whose "GameMode" equals the current mode; 0 means any room size.
        PhotonNetwork.JoinRandomRoom(roomProperties, 0);
        
        MP_MenuManager.GetInstance().blackFade ();
    }

    public void ShowServerList()
    {
        MP_MenuManager.GetInstance().ChangeWindow(menuType.Net_ServerList);
        GetServerList ();      
    }

    public void GetServerList ()
    {
        // Only the rooms of the current mode are paged, so every page but the last is full.
        modeRooms = System.Array.FindAll(PhotonNetwork.GetRoomList(), r => (int)r.customProperties["GameMode"] == (int)currentGameMode);
        currentIndex = 0;
        // Ceiling division: 11 rooms at 5 per page give (11+4)/5 = 3 pages, and no rooms give 0.
        maxIndex = (modeRooms.Length + maxListAmount - 1)/maxListAmount; 

        showServerList ();
        l_Helper.showIndexSwitcher(maxIndex > 1);
        l_Helper.setServerIndex (currentIndex+1, maxIndex);
    }

    void showServerList ()
    {
        List <RoomInfo> newRoomList = new List <RoomInfo>();
        
        if (modeRooms.Length > 0)
        {  
            // For page index 2 of 11 rooms at 5 per page, start is 10 and end is min(15, 11) = 11,
            // so one room is shown.
            int start = currentIndex* (maxListAmount);
            int end = Mathf.Min(((currentIndex+1)* (maxListAmount)), modeRooms.Length);
            
            for (int i = start; i < end; i++)
            {
                newRoomList.Add (modeRooms[i]);
            }
        }

        l_Helper.DisplayServerList (newRoomList);   
    }

    public void switchServerIndex (bool plus)
    {
        if (plus)
        {
            currentIndex++;
            // Wraps both ways: with 3 pages, stepping forward from 2 goes to 0 and stepping back
            // from 0 goes to 2.
            if (currentIndex == maxIndex)
            {
                currentIndex = 0;
            }
        }
        else
        {
            currentIndex--;  
            if (currentIndex < 0)
            {
                currentIndex = maxIndex-1; 
            }
        }  
        
        showServerList ();  
        l_Helper.setServerIndex (currentIndex+1, maxIndex);
    }

    void setUpHost ()
    {
        // Map and player-count choices are stored on each mode entry, so switching modes restores
        // that mode's earlier picks.
        string currentMap = allGameMode[currentMode].allMaps[allGameMode[currentMode].currentMap];

        l_Helper.MaxPlayerText.text = allGameMode[currentMode].maxPlayers[allGameMode[currentMode].playersAmount] + " Players";
        l_Helper.setMode ((int)allGameMode[currentMode].mode, allGameMode[currentMode].name);
        l_Helper.setMap (currentMap);
    }

    public void ChangeMap (bool plus)
    {    
        if (plus)
        {    
            // Wraps at the list ends: with 3 maps, 2 goes to 0 and 0 goes to 2.
            allGameMode[currentMode].currentMap++;  
            if (allGameMode[currentMode].currentMap == allGameMode[currentMode].allMaps.Count)
            {
                allGameMode[currentMode].currentMap  = 0;
            }
        }
        else
        {
            allGameMode[currentMode].currentMap--;            
            if (allGameMode[currentMode].currentMap < 0)
            {
                allGameMode[currentMode].currentMap = allGameMode[currentMode].allMaps.Count-1;
            }
        }  

        string currentMap = allGameMode[currentMode].allMaps[allGameMode[currentMode].currentMap];
        l_Helper.setMap (currentMap);
    }

    public void ChangeMaxPlayer (bool plus)
    {
        if (plus)
        {
            // playersAmount indexes the maxPlayers array and wraps; with {4, 8, 12}, stepping up
            // from index 2 returns to 0 and shows "4 Players".
            if (allGameMode[currentMode].playersAmount < allGameMode[currentMode].maxPlayers.Length)
            {
                allGameMode[currentMode].playersAmount++;
                if (allGameMode[currentMode].playersAmount > allGameMode[currentMode].maxPlayers.Length-1)
                {
                    allGameMode[currentMode].playersAmount = 0;
                }
            }
        }
        else
        {
            if (allGameMode[currentMode].playersAmount < allGameMode[currentMode].maxPlayers.Length)
            {
                allGameMode[currentMode].playersAmount--;                
                if (allGameMode[currentMode].playersAmount < 0)
                {
                    allGameMode[currentMode].playersAmount = allGameMode[currentMode].maxPlayers.Length-1;
                }
            }
        }

        l_Helper.MaxPlayerText.text = allGameMode[currentMode].maxPlayers[allGameMode[currentMode].playersAmount] + " Players";
    }

    public void ChangeRoomName (string roomName)
    {
        // Overrides the generated name; CreateRoom uses hostName as the room name.
        hostName = roomName;
    }

    public void CreateRoom ()
    {
        Hashtable roomProperties = new Hashtable();
        roomProperties["GameMode"] = (int)currentGameMode;
        roomProperties["LevelName"] = allGameMode[currentMode].allMaps[allGameMode[currentMode].currentMap];
        
        // Both keys are exposed to the lobby so GetRoomList entries carry "GameMode" for
        // filtering, as the list, stats and friend checks need.
        string[] roomPropsInLobby = { "GameMode", "LevelName" };
        PhotonNetwork.CreateRoom(hostName, new RoomOptions()
                                 { customRoomProperties = roomProperties, maxPlayers = (byte) allGameMode[currentMode].maxPlayers[allGameMode[currentMode].playersAmount],  isOpen = true, isVisible = true, cleanupCacheOnLeave = true, customRoomPropertiesForLobby = roomPropsInLobby }, null);
        
        MP_MenuManager.GetInstance().blackFade ();
    }

    IEnumerator MoveToGameScene()
    {
        // Polls once per frame until Photon has set the room.
        while (PhotonNetwork.room == null)
        {
            yield return null;
        }

        // Stops dispatching incoming network messages while the game level loads; the scene comes
        // from the room through PlayerProperties.GetSceneName.
        PhotonNetwork.isMessageQueueRunning = false;
        GameSceneManager.GetInstance().LoadGameLevel (PlayerProperties.GetSceneName (PhotonNetwork.room));
    }

    public bool ChangeMode (bool plus)
    {        
        if (plus)
        {    
            // Wraps like the other pickers; the returned availability lets the caller react to a
            // mode SetGameMode would ignore.
            if (currentMode < allGameMode.Count)
            {
                    currentMode++;
                if (currentMode > allGameMode.Count - 1)
                {
                    currentMode = 0;
                }
            }
        }
        else
        {
            if (currentMode < allGameMode.Count)
            {
                    currentMode--;
                if (currentMode < 0)
                {
                    currentMode = allGameMode.Count - 1;
                }
            }
        }  
        
        l_Helper.setMode ((int)allGameMode[currentMode].mode, allGameMode[currentMode].name);
            
        return allGameMode[currentMode].avaliable;
    }

    public void showPlayerDetails (string playername, string playerID)
    {	
        List<string> keys = new List<string>();
        keys.Add("PlayerStatData");
        selectedFriendID = playerID;
        l_Helper.LoadingFriendData();
        // Refreshes Photon's friend list first, because isOnline in the callback reads
        // PhotonNetwork.Friends.
        GetFriendList_Photon ();
        var user = new GetUserDataRequest()
        {
            PlayFabId = playerID,
            Keys = keys
        };
        PlayFabClientAPI.GetUserData(user, result =>
        {
            // A friend who never saved stats is shown as a new player (level 1, nothing counted).
            UserDataRecord record;
            PlayerStatData playerStat = result.Data.TryGetValue("PlayerStatData", out record) ? JsonUtility.FromJson<PlayerStatData>(record.Value) : new PlayerStatData { Level = 1 };
            l_Helper.showPlayerDetails (playerStat, playername, playerID, isOnline (playerID));
        }, error =>
        {
            MP_MenuManager.GetInstance().ShowMessage("Lost Connection Try again!");
            MP_MenuManager.GetInstance().ChangeWindow(menuType.Main_Menu);
            hasDisconnected = true;
        }, null);
    }

    public void ShowFriendList ()
    {        
        MP_MenuManager.GetInstance().ChangeWindow(menuType.Net_friends);
        GetFriendList ();
    }

    public void RefreshFriendList ()
    {
        GetFriendList ();
        GetFriendList_Photon ();
    }

    public void GetFriendList_Photon ()
    {
        string [] allfriends = MP_GamePlayer.GetInstance().getFriends ();

        // FindFriends is only called with a non-empty list; results land in PhotonNetwork.Friends.
        if (allfriends.Length > 0)
        {
            PhotonNetwork.FindFriends (allfriends);
        } 
    }

    void GetFriendList ()
    {
        List<Friend> friends = MP_GamePlayer.GetInstance().playerFriends;
        l_Helper.DisplayFriendList (friends);
    }

    /// <summary>
    /// True only when the named friend is online in a listed room of the current mode that still
    /// has a free slot; that room is remembered for JoinFriendsGame.
    /// </summary>
    bool isOnline (string name)
    {
        List<FriendInfo> friendList = PhotonNetwork.Friends;
        RoomInfo[] rooms = PhotonNetwork.GetRoomList();

        for (int i = 0; i < friendList.Count; i++)
        {
            if (friendList[i].Name == name)
            {
                if (friendList[i].IsOnline)
                {
                    for (int j = 0; j < rooms.Length; j++)
                    {
                        if (friendList[i].Room == rooms[j].name)
                        {
                            if ((int)rooms[j].customProperties["GameMode"]== (int)currentGameMode)
                            {
                                if (rooms[j].playerCount < rooms[j].maxPlayers)
                                {
                                    _friendsRoom = rooms[j];
                                    return true;
                                }                            
                            }
                        }
                    }
                }
            }
        }

        return false;
    }

    public void JoinFriendsGame ()
    {
        PhotonNetwork.JoinRoom (_friendsRoom.name);
    }

    void cleanUpPlayer ()
    {
        Hashtable playerProperties = new Hashtable();
        playerProperties["Team"] = (string.Empty);
        PhotonNetwork.player.SetCustomProperties(playerProperties);
    }

    void OnJoinedLobby()
    {   
        hasDisconnected = false;
        MP_MenuManager.GetInstance().ChangeWindow(menuType.Net_GameChoice);
        GetFriendList_Photon();
    }
    
    /// <summary>
    /// Runs after both CreateRoom and any join, so every entry path loads the game scene.
    /// </summary>
    public void OnJoinedRoom()
	{ 
        MP_MenuManager.GetInstance().blackFade ();
        StartCoroutine(MoveToGameScene());
	}

	void OnLeftRoom()
	{
    }

    void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        MP_MenuManager.GetInstance().ShowMessage("Could Not Connect, Try again!");
        MP_MenuManager.GetInstance().ChangeWindow(menuType.Main_Menu);
    }

    void OnMasterClientSwitched(PhotonPlayer newMasterClient)
	{   
	}
    
    void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
        MP_MenuManager.GetInstance().ShowMessage("Could Not Connect, Try again!");
        MP_MenuManager.GetInstance().ChangeWindow(menuType.Main_Menu);
        // Removes the fade that CreateRoom started.
        MP_MenuManager.GetInstance().removeBlackFade ();
    }

    void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        // The first element is the error code: 32765 is reported as a full game and any other code
        // as a missing one.
        string errorID = ( codeAndMsg[0]).ToString();

        if (errorID == "32765")
        {
            MP_MenuManager.GetInstance().ShowMessage("Game is full!");
        }
        else
        {
            MP_MenuManager.GetInstance().ShowMessage("Game does not exist");
        }

        MP_MenuManager.GetInstance().removeBlackFade ();
    }

	void OnCreatedRoom()
	{
	}

    void OnLeftLobby()
    {
    }

    void OnConnectionFail(DisconnectCause cause)
    {
        if (!hasDisconnected)
        {
            MP_MenuManager.GetInstance().ShowMessage("Lost Connection!");
            MP_MenuManager.GetInstance().ChangeWindow(menuType.Main_Menu);  
        }
    }

    void OnDisconnectedFromPhoton()
    {
    }

	/// <summary>
	/// Counts only rooms of the current mode; for example, two such rooms with 3 and 5 players show
	/// 2 rooms and 8 players.
	/// </summary>
	void OnReceivedRoomListUpdate()
	{   
        int rooms = 0;
        int players = 0;
        
        RoomInfo[] allRooms = PhotonNetwork.GetRoomList();
        
        if (allRooms.Length > 0)
        {
            for (int i = 0; i < allRooms.Length; i++)
            {
				if ((int)allRooms[i].customProperties["GameMode"] == (int)currentGameMode)
                {
                    rooms++;
                    players += allRooms[i].playerCount;
                }
            }
        }

        l_Helper.setServerInfo (players, rooms);
    }

    /// <summary>
    /// Same count as the room-list callback, run on demand when the mode changes.
    /// </summary>
    void UpdateRoomStats ()
    {
        int rooms = 0;
        int players = 0;
        
        RoomInfo[] allRooms = PhotonNetwork.GetRoomList();
        
        if (allRooms.Length > 0)
        {
            for (int i = 0; i < allRooms.Length; i++)
            {
                if ((int)allRooms[i].customProperties["GameMode"] == (int)currentGameMode)
                {
                    rooms++;
                    players += allRooms[i].playerCount;
                }
            }
        }
        
        l_Helper.setServerInfo (players, rooms);
    }
    
    void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
	{   
	}

    /// <summary>
    /// No open room matched the mode filter; the fade is removed and the player stays in the menu.
    /// </summary>
    void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        MP_MenuManager.GetInstance().ShowMessage("No game found!");
        MP_MenuManager.GetInstance().removeBlackFade ();
    }

    void OnConnectedToMaster()
	{
	}
    
    void OnPhotonMaxCccuReached()
    {
        MP_MenuManager.GetInstance().ShowMessage("Server Full!");
        MP_MenuManager.GetInstance().ChangeWindow(menuType.Main_Menu);
    }

    void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps) 
    {
    }
    
    void OnUpdatedFriendList()
    {
    }

    /// <summary>
    /// Returns null until Awake has run.
    /// </summary>
    public static PhotonConnection GetInstance()
    {
        return instance;
    }
}
