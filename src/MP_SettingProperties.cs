/*
 * Sets up the in-match score display and per-player state when a scene loads while inside a Photon
 * room, then keeps the score texts current. Awake does nothing unless the client is connected and
 * in a room. Otherwise it reads the room's "GameMode" property, shows only that mode's panel and
 * picks the max score. The master client also resets the room's score properties and chooses the
 * next map, while other clients only mirror the max score locally. Every client then runs a
 * coroutine that zeroes its own player properties before enabling spawning. UpdateProperties
 * refreshes the visible scores from room and player properties each time it is called.
 */
using UnityEngine;
using System.Collections;
using ExitGames.Client.Photon;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine.UI;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Inspector-wired UI references for all three modes; only the panel for the room's mode is shown,
/// so every reference used by DisableAll must be assigned or it throws.
/// </summary>
[System.Serializable]
public class UI_
{
	[Header("Room")]    
    public GameObject TDMRoomScore;
    public Text TDM_winningGO;
    public Text team_1_Score_UI;
    public Text team_2_Score_UI;
    public Text TDM_maxScore;
    public GameObject TDM_SpawnGO;

    public GameObject FFARoomScore;
    public Text FFA_winningGO;
    public Text top_player_Score_UI;
    public Text player_Score_UI;
    public Text FFA_maxScore;
    public GameObject FFA_SpawnGO;

    public GameObject CoopRoomRoomScore;
    public Text coop_Player_Score_UI;   

    /// <summary>
    /// Hides the three mode panels and their score texts; the spawn, winning and max-score objects
    /// keep whatever state they had.
    /// </summary>
    public void DisableAll()
    {
        TDMRoomScore.SetActive (false);
        FFARoomScore.SetActive (false);
        CoopRoomRoomScore.SetActive (false);
        
        team_1_Score_UI.gameObject.SetActive (false);
        team_2_Score_UI.gameObject.SetActive (false);
        
        top_player_Score_UI.gameObject.SetActive (false);
        player_Score_UI.gameObject.SetActive (false);
        
        coop_Player_Score_UI.gameObject.SetActive (false);
    }
}

public class MP_SettingProperties : MonoBehaviour 
{
    [Header("Settings")]
    public GameMode m_GameMode = GameMode.FFA;
    public HashSet<GameObject> allMessageGO;

    /// <summary>
    /// Meaning depends on the mode: TDM holds the Delta and Recon team scores, FFA the top player's
    /// score and this player's kills, and Coop only uses Score_1 for this player's score.
    /// </summary>
    public int Score_1;
    public int Score_2;

    [Space(10)]
    [Header("UGUI")]
    public UI_ UI;

    float UpdatePing = 5f;  
    bool isFinish = false;
    public static MP_SettingProperties instance;

    /// <summary>
    /// Stays false until SetupPlayer has written all player properties, about 1.35 seconds after
    /// SetPropierties starts it.
    /// </summary>
    public bool canSpawn;

    void Awake()
    {
        if (PhotonNetwork.connected == false || PhotonNetwork.room == null)
        {
            return;
        }

        // GetRoomInfo must come first because SetPropierties branches on the m_GameMode it sets;
        // instance is assigned last, so ResetRoomScore only works after this whole setup ran.
        GetRoomInfo ();
        SetPropierties ();
        SetUpNextScene();
        instance = this;
    }

    void Start()
    {
        MP_SpawnPos.instance.disableAll ();
    }

    public void SetUpNextScene ()
    {        
		if (PhotonNetwork.isMasterClient)
		{ 
			// The index is the mode selected in the menu and held by PhotonConnection, not the
			// room's "GameMode" value.
			int gamemode = (int)PhotonConnection.GetInstance().currentMode;
			// Random.Range with int arguments excludes the upper bound, so mapIndex is always a valid
			// index; an empty allMaps list makes the next line throw.
			int mapIndex = UnityEngine.Random.Range(0, PhotonConnection.GetInstance().allGameMode[gamemode].allMaps.Count);
			string mapname = PhotonConnection.GetInstance().allGameMode[gamemode].allMaps[mapIndex];
	        Hashtable Prop = new Hashtable { { "NextScene",  mapname} };
	        PhotonNetwork.room.SetCustomProperties(Prop);
		}
    }
   
    /// <summary>
    /// Re-runs the master-side reset through the static instance, which is only set after a
    /// successful Awake.
    /// </summary>
    public static void ResetRoomScore()
    {
        instance.MS_SetupGameModeScore ();
    }

    void GetRoomInfo ()
    {
        // Unboxes the room property straight to int, so the room must carry a "GameMode" entry; a
        // value matching none of the three branches keeps the inspector default and leaves the
        // panels untouched.
        if ((int)PhotonNetwork.room.customProperties ["GameMode"] == (int)GameMode.FFA) 
        {
            m_GameMode = GameMode.FFA;
            UI.DisableAll ();
            UI.FFARoomScore.SetActive (true);
            
            UI.top_player_Score_UI.gameObject.SetActive (true);
            UI.player_Score_UI.gameObject.SetActive (true);
        }
        else if((int)PhotonNetwork.room.customProperties ["GameMode"] == (int)GameMode.TDM) 
        {
            m_GameMode = GameMode.TDM;
            UI.DisableAll ();
            UI.TDMRoomScore.SetActive (true);
            
            UI.team_1_Score_UI.gameObject.SetActive (true);
            UI.team_2_Score_UI.gameObject.SetActive (true);
        } 
        else if ((int)PhotonNetwork.room.customProperties ["GameMode"] == (int)GameMode.Coop) 
        {
            m_GameMode = GameMode.Coop;
            UI.DisableAll ();
            UI.CoopRoomRoomScore.SetActive (true);
            
            UI.coop_Player_Score_UI.gameObject.SetActive (true);
        }

        // Both managers receive the mode even when no branch matched.
        GameRoomManager.GetInstance().mode = m_GameMode;
        MP_GameManager.GetInstance().gameMode = m_GameMode;
    }

    /// <summary>
    /// Uses the room's maxPlayers: for example, 8 players gives 24 in FFA (3 each) and 40 in TDM (5
    /// each); Coop and any other mode get 0.
    /// </summary>
    int getRoomScore (GameMode mode, int _maxPlayer)
    {
        if (mode == GameMode.FFA) 
        {
            return PhotonNetwork.room.maxPlayers*3;
        }
        else
        {
            switch (mode)
            {
            case GameMode.TDM:
                    return PhotonNetwork.room.maxPlayers*5;
            }
        }    

        return 0;
    }

    /// <summary>
    /// Master-only reset: it publishes the active scene as "LevelName" and zeroes the room-level
    /// score properties for TDM or FFA before handing the max score to MP_GameManager.
    /// </summary>
    void MS_SetupGameModeScore ()
    {
        int maxScore = getRoomScore (m_GameMode, PhotonNetwork.room.maxPlayers);

        UI.TDM_maxScore.text = maxScore.ToString();

        Hashtable LevelName = new Hashtable();
        LevelName["LevelName"] = SceneManager.GetActiveScene().name;
        PhotonNetwork.room.SetCustomProperties(LevelName);

        switch (m_GameMode)
        {
        case GameMode.TDM:

            Hashtable Team1Score = new Hashtable { { "Team1Score",  0} };
            PhotonNetwork.room.SetCustomProperties(Team1Score);

            Hashtable Team2Score = new Hashtable { { "Team2Score",  0} };
            PhotonNetwork.room.SetCustomProperties(Team2Score);

            UI.TDM_maxScore.text = maxScore.ToString();

            MP_GameManager.GetInstance().setMaxScore(maxScore);
            break;
        
        case GameMode.FFA:

            Hashtable topplayerscore = new Hashtable { { "topPlayerScore",  0} };
            PhotonNetwork.room.SetCustomProperties(topplayerscore);

            UI.FFA_maxScore.text = maxScore.ToString();
            MP_GameManager.GetInstance().setMaxScore(maxScore);
            break;

        case GameMode.Coop:
            break;
        }
    }

    /// <summary>
    /// Non-master counterpart that touches no room properties and only sets the local labels and
    /// MP_GameManager's max score.
    /// </summary>
    void C_SetupGameModeScore ()
    {
        int maxScore = getRoomScore (m_GameMode, PhotonNetwork.room.maxPlayers);
        UI.TDM_maxScore.text = maxScore.ToString();
        
        switch (m_GameMode)
        {
        case GameMode.TDM:

            UI.TDM_maxScore.text = maxScore.ToString();
            
            MP_GameManager.GetInstance().setMaxScore(maxScore);
            break;
        
        case GameMode.FFA:
          
            UI.FFA_maxScore.text = maxScore.ToString();
            MP_GameManager.GetInstance().setMaxScore(maxScore);
            break;

        case GameMode.Coop:
            break;
        }
    }

    /// <summary>
    /// Writes each player property in its own call, with 0.3-second waits between them and 0.15
    /// seconds more before the PlayFab ID and level. The total is about 1.35 seconds before
    /// canSpawn and the spawn panel turn on. HP starts at 200.
    /// </summary>
    IEnumerator SetupPlayer ()
    {
        Hashtable Kills = new Hashtable { { "Kills",  0} };
        PhotonNetwork.player.SetCustomProperties(Kills);

        yield return new WaitForSeconds (0.3f);

        Hashtable Death = new Hashtable { { "Deaths",  0} };
        PhotonNetwork.player.SetCustomProperties(Death);

        yield return new WaitForSeconds (0.3f);

        Hashtable Score = new Hashtable { { "Score",  0} };
        PhotonNetwork.player.SetCustomProperties(Score);

        yield return new WaitForSeconds (0.3f);

        Hashtable Health = new Hashtable { { "PlayerHP",  200} };
        PhotonNetwork.player.SetCustomProperties(Health);

        yield return new WaitForSeconds (0.3f);
        
        yield return new WaitForSeconds (0.15f);

        PlayerProperties.SetPlayFabID (PhotonNetwork.player, AuthManager.AccountInfo.PlayFabId);

        PlayerProperties.SetPlayerLevel (PhotonNetwork.player, MP_GamePlayer.GetInstance().Level);

        canSpawn = true;

        switch (m_GameMode)
        {
            case GameMode.TDM:
                
                UI.TDM_SpawnGO.SetActive (true);

                break;
                         
            case GameMode.FFA:
                
                UI.FFA_SpawnGO.SetActive (true);
                
                break;            

            // Coop reuses the FFA spawn panel.
            case GameMode.Coop:
                
                UI.FFA_SpawnGO.SetActive (true);
                
                break;
        }
    }

    public void SetPropierties ()
    {
        if (PhotonNetwork.isMasterClient )
        {
            MS_SetupGameModeScore ();
        }
        else
        {
            C_SetupGameModeScore ();
        }

        // The spawn panel is hidden here and shown again only at the end of SetupPlayer.
        switch (m_GameMode)
        {
            case GameMode.TDM:
                
                UI.TDM_SpawnGO.SetActive (false);

                break;
            
            case GameMode.FFA:
                
                UI.FFA_SpawnGO.SetActive (false);
                
                break;            

            case GameMode.Coop:
                
                UI.FFA_SpawnGO.SetActive (false);
                
                break;
        }

        // Started by name, so it can be stopped with StopCoroutine("SetupPlayer").
        StartCoroutine ("SetupPlayer");
    }
    
    void TDMUpdate()
    {   
        if (PhotonNetwork.room != null)
        {            
            //Team1 Score
            int team_1 = PlayerProperties.GetRoomScore (PhotonNetwork.room, Team.Delta);
            // Team 1 on the UI is Delta and team 2 is Recon.
            int team_2 = PlayerProperties.GetRoomScore (PhotonNetwork.room, Team.Recon);

            Score_1 = team_1;
            Score_2 = team_2;

            UI.team_1_Score_UI.text = Score_1.ToString ();
            UI.team_2_Score_UI.text = Score_2.ToString ();

            // An empty winning-team string always yields a blank label. Otherwise the label
            // depends on whether it equals the local team's name: for example, "Delta" winning
            // shows "Winning!" to a Delta player and "Losing!" to a Recon player.
            if (PlayerProperties.GetWinningTeam(PhotonNetwork.room) == GameRoomManager.GetInstance().playerTeam.ToString ())
            {
                if (PlayerProperties.GetWinningTeam(PhotonNetwork.room) == string.Empty)
                {
                    UI.TDM_winningGO.text = string.Empty;
                }
                else
                {
                    UI.TDM_winningGO.text = "Winning!";
                }
            }
            else
            {
                if (PlayerProperties.GetWinningTeam(PhotonNetwork.room) !=  string.Empty)
                {
                    UI.TDM_winningGO.text = "Losing!";
                }
                else
                {
                    UI.TDM_winningGO.text = string.Empty;
                }
            }
        }
    }

    void FFAUpdate()
    {
        if (PhotonNetwork.room != null)
        {
            int topPlayerScore = PlayerProperties.GetTopPlayerScore (PhotonNetwork.room);
            // The second FFA number is this player's kills, not their score.
            int kills = PlayerProperties.GetKills (PhotonNetwork.player);
            Score_1 = topPlayerScore;
            Score_2 = kills;
            
            UI.top_player_Score_UI.text = Score_1.ToString ();
            UI.player_Score_UI.text = Score_2.ToString ();

            // Leadership is decided by comparing the room's top-player name with this player's
            // Photon name.
            if (PlayerProperties.GetTopPlayer (PhotonNetwork.room) == PhotonNetwork.player.name)
            {
                UI.FFA_winningGO.text = "Winning!";
            }
            else
            {
                if (PlayerProperties.GetTopPlayer (PhotonNetwork.room) != string.Empty)
                {
                    UI.FFA_winningGO.text = "Losing!";
                }
                else
                {
                    UI.FFA_winningGO.text = string.Empty;
                }
            }
        }
    }

    void COOPUpdate()
    {
        if (PhotonNetwork.room != null)
        {
            int score = PlayerProperties.GetPlayerScore (PhotonNetwork.player);
            Score_1 = score;

            UI.coop_Player_Score_UI.text = Score_1.ToString ();
        }
    }

    void QuickUpdate ()
    {
    }

    /// <summary>
    /// Nothing in this class calls it; the score texts change only when it is called.
    /// </summary>
    public void UpdateProperties ()
    {
        switch (m_GameMode)
        {
            case GameMode.TDM:
                
                TDMUpdate();

                break;
            
            case GameMode.FFA:
                
                FFAUpdate();
                
                break;            

            case GameMode.Coop:
                
                COOPUpdate();
                
                break;
        }
    }
}
