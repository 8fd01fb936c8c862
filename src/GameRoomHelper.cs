/*
 * Drives the in-room UI from pre-placed row objects and Photon player data. Join lists, the TDM
 * and FFA scoreboards and the friend-request list each hide all their rows first, then fill rows
 * in order from a player list. ChangeWindow switches top-level panels and ChangeGameplayWindow
 * switches the gameplay panels. The scoreboard and game-over methods rely on ChangeGameplayWindow,
 * and the game-over methods reuse the scoreboard fill before reparenting a scoreboard object under
 * a holder. The friend-request methods read GameRoomManager's request collection and turn player
 * control off and back on around their panels, while other methods set HUD health and ammo text
 * and show a timed kill popup.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.Analytics;
public class GameRoomHelper : MonoBehaviour
{

    /// <summary>
    /// Used only as the argument of the AdvancedInspector.Tab attributes, which group the
    /// serialized fields into inspector tabs; it is private and read nowhere else in this class.
    /// </summary>
    enum GameRoomTab
    {
        Faction,
        ListBoard,
        MenuUI,
        Dead,
        GameOver,
    }

    //Team Delta and Recon UI Buttons
    [HeaderAttribute("Faction List")]
    [AdvancedInspector.Tab(GameRoomTab.Faction)]
    public List<GameObject> DeltaPlayerList = new List<GameObject>();
    [AdvancedInspector.Tab(GameRoomTab.Faction)]
    public List<GameObject> ReconPlayerList = new List<GameObject>();
    /// <summary>
    /// Rows for the team-less join list: DisplayJoinList shows player i in row i, so this list
    /// needs at least as many entries as there are players passed in.
    /// </summary>
    [AdvancedInspector.Tab(GameRoomTab.Faction)]
    public List<GameObject> _PlayerList = new List<GameObject>();

    [HeaderAttribute("TDM Score Board List")]
    [AdvancedInspector.Tab(GameRoomTab.ListBoard)]
    public Transform sc_DeltaHolder;
    [AdvancedInspector.Tab(GameRoomTab.ListBoard)]
    public Transform sc_ReconHolder;
    /// <summary>
    /// getListTDm fills this from the first six children of sc_DeltaHolder, and Show_TDM_Scoreboard
    /// needs at least one row for each Delta player.
    /// </summary>
    [AdvancedInspector.Tab(GameRoomTab.ListBoard)]
    public List<ScoreboardPlayer_UI> sc_DeltaPlayerList = new List<ScoreboardPlayer_UI>();
    [AdvancedInspector.Tab(GameRoomTab.ListBoard)]
    public List<ScoreboardPlayer_UI> sc_ReconPlayerList = new List<ScoreboardPlayer_UI>();

    //Free For All Score Board 
    [HeaderAttribute("FFA Score Board List")]
    [AdvancedInspector.Tab(GameRoomTab.ListBoard)]
    [Space(15)]
    public Transform ffa_playerHolder;
    [AdvancedInspector.Tab(GameRoomTab.ListBoard)]
    public List<ScoreboardPlayer_UI> all_FFA_PlayerList = new List<ScoreboardPlayer_UI>();


    [AdvancedInspector.Tab(GameRoomTab.ListBoard)]
    [Space(15)]
    [HeaderAttribute("Friend Request List")]
    public Transform friend_playerHolder;
    [AdvancedInspector.Tab(GameRoomTab.ListBoard)]
    public List<ScoreboardPlayer_UI> all_FriendRequest = new List<ScoreboardPlayer_UI>();


    //Menu UI Component
    [HeaderAttribute("Menu UI")]
    [AdvancedInspector.Tab(GameRoomTab.MenuUI)]
    public List<GameMenu> mpMenusUI = new List<GameMenu>();
    [AdvancedInspector.Tab(GameRoomTab.MenuUI)]
    public List<GameplayMenu> gamePlayMenuUI = new List<GameplayMenu>();
    [AdvancedInspector.Tab(GameRoomTab.MenuUI)]
    public UnityEngine.UI.InputField inputField;
    [AdvancedInspector.Tab(GameRoomTab.MenuUI)]
    public UnityEngine.UI.Text addFriendName;
    [AdvancedInspector.Tab(GameRoomTab.MenuUI)]
    public GameObject msgButton;
    [AdvancedInspector.Tab(GameRoomTab.MenuUI)]
    public GameObject tutorialGO;

    [Space(5)]
    [HeaderAttribute("Player UI")]

    [AdvancedInspector.Tab(GameRoomTab.MenuUI)]
    public UnityEngine.UI.Text playerHealth;
    [AdvancedInspector.Tab(GameRoomTab.MenuUI)]
    public UnityEngine.UI.Text ammoCount;
    [AdvancedInspector.Tab(GameRoomTab.MenuUI)]
    public UnityEngine.UI.Text maxAmmo;
    [AdvancedInspector.Tab(GameRoomTab.MenuUI)]
    public List<GameObject> weaponImage;


    //KillList
    [HideInInspector]
    public List<PhotonPlayer> m_playerlist = new List<PhotonPlayer>();

    /// <summary>
    /// Fills the Delta and Recon name rows separately, each with its own counter. For example,
    /// players [Delta A, Recon B, Delta C] put A and C in Delta rows 0 and 1 and B in Recon row 0.
    /// </summary>
    public void DisplayJoinPlayerList(List<PhotonPlayer> players)
    {
        int _delta = 0;
        int _recon = 0;
        // Hides all rows first so rows from an earlier, larger roster do not stay visible.
        clearPlayerList();
        for (int i = 0; i < players.Count; i++)
        {
            Team playerTeam = PlayerProperties.GetPlayerTeam(players[i]);
            // A player whose team is neither Delta nor Recon gets no row. Each team list needs at
            // least as many entries as that team has players, or indexing throws.
            if (playerTeam == Team.Delta)
            {
                DeltaPlayerList[_delta].SetActive(true);
                DeltaPlayerList[_delta].GetComponent<UnityEngine.UI.Text>().text = players[i].name;
                _delta++;
            }

            if (playerTeam == Team.Recon)
            {
                ReconPlayerList[_recon].SetActive(true);
                ReconPlayerList[_recon].GetComponent<UnityEngine.UI.Text>().text = players[i].name;
                _recon++;
            }
        }
    }

    public void DisplayJoinList(List<PhotonPlayer> allPlayers)
    {
        // Resets every row before the fill, so only the first allPlayers.Count rows end up
        // visible.
        _clearPlayerList();
        for (int i = 0; i < allPlayers.Count; i++)
        {
            _PlayerList[i].SetActive(true);
            _PlayerList[i].GetComponent<UnityEngine.UI.Text>().text = allPlayers[i].name;
        }
    }
    /// <summary>
    /// Loops a fixed six times, so both DeltaPlayerList and ReconPlayerList must hold at least six
    /// entries.
    /// </summary>
    void clearPlayerList()
    {
        for (int i = 0; i < 6; i++)
        {
            DeltaPlayerList[i].SetActive(false);
            ReconPlayerList[i].SetActive(false);
        }
    }
    void _clearPlayerList()
    {
        for (int i = 0; i < _PlayerList.Count; i++)
        {
            _PlayerList[i].SetActive(false);
        }
    }


    /// <summary>
    /// Compares enum names as strings, so menuType must match a GameMenuType member name exactly,
    /// including case. Every other panel is turned off, and no panel opens if nothing matches.
    /// </summary>
    public void ChangeWindow(string menuType)
    {
        for (int i = 0; i < mpMenusUI.Count; i++)
        {
            if (mpMenusUI[i]._menuType.ToString() == menuType)
            {
                mpMenusUI[i].go.SetActive(true);
            }
            else
            {
                mpMenusUI[i].go.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Works like the string overload but compares enum values, and also opens the gameplay
    /// sub-panel when the GamePlay menu is chosen.
    /// </summary>
    public void ChangeWindow(GameMenuType mType)
    {
        for (int i = 0; i < mpMenusUI.Count; i++)
        {
            if (mpMenusUI[i]._menuType == mType)
            {
                mpMenusUI[i].go.SetActive(true);
                if (mType == GameMenuType.GamePlay)
                {
                    // Opens the plain GamePlay sub-panel (together with any AlwaysOpen panels)
                    // each time the top-level gameplay menu is shown.
                    ChangeGameplayWindow(GamePlayMenuType.GamePlay);
                }
            }
            else
            {
                mpMenusUI[i].go.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Every matching entry is switched on: the requested panel and the AlwaysOpen ones.
    /// </summary>
    public void ChangeGameplayWindow(GamePlayMenuType mType)
    {
        // Holds the index of the last entry that matched. It stays -1 only when no entry matches
        // mType and no entry is AlwaysOpen.
        int open = -1;
        for (int i = 0; i < gamePlayMenuUI.Count; i++)
        {
            if (gamePlayMenuUI[i]._menuType == mType ||
                gamePlayMenuUI[i]._menuType == GamePlayMenuType.AlwaysOpen)
            {
                open = i;
                SetObjectAtive(gamePlayMenuUI[i].go, true);
            }
            else
            {
                SetObjectAtive(gamePlayMenuUI[i].go, false);
            }
        }

        // Turns the last matched entry's objects back on. This matters when a later non-matching
        // entry shares a GameObject with it and switched that object off during the loop. Because
        // AlwaysOpen entries count as matches, the error below is logged only when no AlwaysOpen
        // entry exists either.
        if (open != -1)
        {
            SetObjectAtive(gamePlayMenuUI[open].go, true);
        }
        else
        {
            Debug.LogError("Menu Does not exist");
        }
    }
    /// <summary>
    /// Sets the active state of every object in one panel's list, so a panel made of several
    /// objects opens and closes as a unit.
    /// </summary>
    void SetObjectAtive(List<GameObject> panelObjects, bool open)
    {
        for (int j = 0; j < panelObjects.Count; j++)
        {
            panelObjects[j].SetActive(open);
        }
    }

    public void showTutorial(bool val)
    {
        tutorialGO.SetActive(val);
    }


    /// <summary>
    /// Gives control back to the player, then closes the scoreboards through GameRoomManager and
    /// returns to the GamePlay panel.
    /// </summary>
    public void CloseScoreboard()
    {
        GameRoomManager.GetInstance().EnablePlayerControl(true);
        GameRoomManager.GetInstance().CloseScoreBoard();// hide scoreboards
        ChangeGameplayWindow(GamePlayMenuType.GamePlay);
    }

    /// <summary>
    /// Fills the TDM scoreboard rows with name, level, kills, deaths, score and ID, with a separate
    /// counter for each team like DisplayJoinPlayerList. Passing false refreshes the rows without
    /// changing the visible panel.
    /// </summary>
    public void Show_TDM_Scoreboard(List<PhotonPlayer> players, bool openScoreBoard)
    {
        int _delta = 0;
        int _recon = 0;
        // Hides every row first, so players who have left no longer show.
        clear_TDM_ScoreList();
        if (openScoreBoard)
        {
            ChangeGameplayWindow(GamePlayMenuType.TDM_ScoreBoard);
        }

        // Read once before the loop. It is compared with each Photon name so the local player's
        // own row never offers the add-friend button.
        string ownerDisplayName = AuthManager.AccountInfo.TitleInfo.DisplayName;
        for (int i = 0; i < players.Count; i++)
        {
            Team playerTeam = PlayerProperties.GetPlayerTeam(players[i]);
            if (playerTeam == Team.Delta)
            {
                sc_DeltaPlayerList[_delta].GetObject().SetActive(true);
                sc_DeltaPlayerList[_delta].playerName.text = players[i].name;
                sc_DeltaPlayerList[_delta].lvl.text = PlayerProperties.GetPlayerLevel(players[i]).ToString();
                sc_DeltaPlayerList[_delta].kills.text = PlayerProperties.GetKills(players[i]).ToString();
                sc_DeltaPlayerList[_delta].death.text = PlayerProperties.GetDeaths(players[i]).ToString();
                sc_DeltaPlayerList[_delta].score.text = PlayerProperties.GetPlayerScore(players[i]).ToString();
                sc_DeltaPlayerList[_delta].setID(PlayerProperties.GetPlayFabID(players[i]));
                // The add button shows only for players who are not already friends (checked by
                // name) and who are not the local player.
                sc_DeltaPlayerList[_delta].ShowAddButton(MP_GamePlayer.GetInstance().isFriend(players[i].name) == false 
                    && ownerDisplayName != players[i].name);
                _delta++;
            }

            if (playerTeam == Team.Recon)
            {
                sc_ReconPlayerList[_recon].GetObject().SetActive(true);
                sc_ReconPlayerList[_recon].playerName.text = players[i].name;
                sc_ReconPlayerList[_recon].lvl.text = PlayerProperties.GetPlayerLevel(players[i]).ToString();
                sc_ReconPlayerList[_recon].kills.text = PlayerProperties.GetKills(players[i]).ToString();
                sc_ReconPlayerList[_recon].death.text = PlayerProperties.GetDeaths(players[i]).ToString();
                sc_ReconPlayerList[_recon].score.text = PlayerProperties.GetPlayerScore(players[i]).ToString();
                sc_ReconPlayerList[_recon].setID(PlayerProperties.GetPlayFabID(players[i]));
                sc_ReconPlayerList[_recon].ShowAddButton(MP_GamePlayer.GetInstance().isFriend(players[i].name) == false 
                    && ownerDisplayName != players[i].name);
                _recon++;
            }
        }
    }

    /// <summary>
    /// Uses the same per-row fill as the TDM board but without team grouping: player i goes to row
    /// i, so all_FFA_PlayerList needs at least players.Count rows.
    /// </summary>
    public void Show_FFA_Scoreboard(List<PhotonPlayer> players, bool openScoreBoard)
    {
        clear_FFA_ScoreList();
        if (openScoreBoard)
        {
            ChangeGameplayWindow(GamePlayMenuType.FFA_ScoreBoard);
        }

        string ownerDisplayName = AuthManager.AccountInfo.TitleInfo.DisplayName;
        for (int i = 0; i < players.Count; i++)
        {
            all_FFA_PlayerList[i].GetObject().SetActive(true);
            all_FFA_PlayerList[i].playerName.text = players[i].name;
            all_FFA_PlayerList[i].lvl.text = PlayerProperties.GetPlayerLevel(players[i]).ToString();
            all_FFA_PlayerList[i].kills.text = PlayerProperties.GetKills(players[i]).ToString();
            all_FFA_PlayerList[i].death.text = PlayerProperties.GetDeaths(players[i]).ToString();
            all_FFA_PlayerList[i].score.text = PlayerProperties.GetPlayerScore(players[i]).ToString();
            all_FFA_PlayerList[i].setID(PlayerProperties.GetPlayFabID(players[i]));
            all_FFA_PlayerList[i].ShowAddButton(MP_GamePlayer.GetInstance().isFriend(players[i].name) == false 
                && ownerDisplayName != players[i].name);
        }
    }

    /// <summary>
    /// Adds the ScoreboardPlayer_UI of each child of ffa_playerHolder to the FFA row list. It
    /// appends without clearing, so running it twice doubles the entries.
    /// </summary>
    [AdvancedInspector.Tab(GameRoomTab.ListBoard)]
    [AdvancedInspector.Inspect]
    void getListFFA()
    {
        for (int i = 0; i < ffa_playerHolder.childCount; i++)
        {
            all_FFA_PlayerList.Add(ffa_playerHolder.GetChild(i).GetComponent<ScoreboardPlayer_UI>());
        }
    }

    /// <summary>
    /// Appends the FFA rows from ffa_playerHolder, then the first six children of each team holder.
    /// Each team holder must have at least six children, and repeated runs append duplicates.
    /// </summary>
    [AdvancedInspector.Tab(GameRoomTab.ListBoard)]
    [AdvancedInspector.Inspect]
    void getListTDm()
    {

        for (int i = 0; i < ffa_playerHolder.childCount; i++)
        {
            all_FFA_PlayerList.Add(ffa_playerHolder.GetChild(i).GetComponent<ScoreboardPlayer_UI>());
        }

        for (int i = 0; i < 6; i++)
        {
            sc_DeltaPlayerList.Add(sc_DeltaHolder.GetChild(i).GetComponent<ScoreboardPlayer_UI>());
            sc_ReconPlayerList.Add(sc_ReconHolder.GetChild(i).GetComponent<ScoreboardPlayer_UI>());
        }
    }

    /// <summary>
    /// Uses the Delta count as the bound for both lists, so sc_ReconPlayerList must be at least as
    /// long as sc_DeltaPlayerList.
    /// </summary>
    void clear_TDM_ScoreList()
    {
        for (int i = 0; i < sc_DeltaPlayerList.Count; i++)
        {
            sc_DeltaPlayerList[i].GetObject().SetActive(false);
            sc_ReconPlayerList[i].GetObject().SetActive(false);
        }
    }

    void clear_FFA_ScoreList()
    {
        for (int i = 0; i < all_FFA_PlayerList.Count; i++)
        {
            all_FFA_PlayerList[i].GetObject().SetActive(false);
        }
    }

    void clear_FriendRequest_List()
    {
        for (int i = 0; i < all_FriendRequest.Count; i++)
        {
            all_FriendRequest[i].GetObject().SetActive(false);
        }
    }

    public void showGameOver_ScoreBoard_TDM()
    {
    }

    [HeaderAttribute("Team Death Match")]
    [AdvancedInspector.Tab(GameRoomTab.GameOver)]
    public GameObject TDM_Scoreboard;
    [AdvancedInspector.Tab(GameRoomTab.GameOver)]
    public Transform TDM_ScoreHolder;
    [AdvancedInspector.Tab(GameRoomTab.GameOver)]
    public UnityEngine.UI.Text TDM_gameOverStatus;

    /// <summary>
    /// Fills the TDM rows without switching gameplay panels, sets the result text, switches the
    /// top-level window, then moves the TDM scoreboard under the game-over holder.
    /// </summary>
    public void GameOver_TDM(List<PhotonPlayer> players, bool won)
    {
        Show_TDM_Scoreboard(players, false);
        if (won)
        {
            TDM_gameOverStatus.text = "Victory!";
        }
        else
        {
            TDM_gameOverStatus.text = "Defeat!";
        }

        //Show the TDM scoreboard UI
        ChangeWindow(GameMenuType.GameOver_FFA);
        TDM_Scoreboard.SetActive(true);
        // SetParent without a second argument keeps world position, rotation and scale, which
        // changes the local scale, so the next line resets it to 1.
        TDM_Scoreboard.transform.SetParent(TDM_ScoreHolder);
        TDM_Scoreboard.transform.localScale = new Vector3(1, 1, 1);
    }

   
    [AdvancedInspector.Spacing(3)]
    [HeaderAttribute("Free For All")]
    [AdvancedInspector.Tab(GameRoomTab.GameOver)]
    public GameObject FFA_Scoreboard;
    [AdvancedInspector.Tab(GameRoomTab.GameOver)]
    public Transform FFA_ScoreHolder;
    [AdvancedInspector.Tab(GameRoomTab.GameOver)]
    public UnityEngine.UI.Text FFA_gameOverStatus;

    /// <summary>
    /// Same flow as GameOver_TDM for the FFA board, plus a fixed local y offset after reparenting.
    /// </summary>
    public void GameOver_FFA(List<PhotonPlayer> players, bool won)
    {
        Show_FFA_Scoreboard(players, false);
        if (won)
        {
            FFA_gameOverStatus.text = "Victory!";
        }
        else
        {
            FFA_gameOverStatus.text = "Defeat!";
        }

        //Show the FFA scoreboard UI
        ChangeWindow(GameMenuType.GameOver_FFA);
        FFA_Scoreboard.SetActive(true);
        //Set it as a child object of ScoreHolder
        FFA_Scoreboard.transform.SetParent(FFA_ScoreHolder);
        RectTransform rectTransform = FFA_Scoreboard.GetComponent<RectTransform>();
        // Only y is forced, to -55 in the holder's local space; x and z keep the values left by
        // SetParent.
        rectTransform.localPosition = new Vector3(rectTransform.localPosition.x, -55, rectTransform.localPosition.z);
        FFA_Scoreboard.transform.localScale = new Vector3(1, 1, 1);
    }


    /* Player UI Stats Management */
    public void updateHealth(int amount)
    {
        // Shows half the raw value with integer division, floored at zero. For example, 75 shows
        // 37, and -10 becomes -5 and then shows 0.
        playerHealth.text = Mathf.Max(0, amount / 2).ToString();
    }

    /// <summary>
    /// Sets both ammo numbers. updateCurrentAmmo below changes only the current count and leaves
    /// the maximum text unchanged.
    /// </summary>
    public void updateAmmoCount(int cur, int max)
    {
        ammoCount.text = cur.ToString();
        maxAmmo.text = max.ToString();
    }

    public void updateCurrentAmmo(int cur)
    {
        ammoCount.text = cur.ToString();
    }

    [HeaderAttribute("Player Dead UI")]
    [AdvancedInspector.Tab(GameRoomTab.Dead)]
    public UnityEngine.UI.Text killerName;
    [AdvancedInspector.Tab(GameRoomTab.Dead)]
    public UnityEngine.UI.Text killerWeapon;
    [AdvancedInspector.Tab(GameRoomTab.Dead)]
    public UnityEngine.UI.Text killerLevel;
    [AdvancedInspector.Tab(GameRoomTab.Dead)]
    public UnityEngine.UI.Image killerLevelImage;
    [AdvancedInspector.Tab(GameRoomTab.Dead)]
    public List<Sprite> playerLevelSprite;

    // kill Score UI
    [Space(5)]
    [HeaderAttribute("Kill UI")]
    [AdvancedInspector.Tab(GameRoomTab.Dead)]
    public GameObject killUI_GO;
    [AdvancedInspector.Tab(GameRoomTab.Dead)]
    public GameObject headShotUI_GO;
    [AdvancedInspector.Tab(GameRoomTab.Dead)]
    public UnityEngine.UI.Text KillScore;

    public void showKillUI(int _killScore, bool _headshot)
    {
        // Hides both popups first so the headshot badge from an earlier kill does not carry over.
        killUI_GO.SetActive(false);
        headShotUI_GO.SetActive(false);
        // Cancels any pending hide so each new kill restarts the timer. For example, kills at 0 s
        // and 1.5 s keep the popup up until 3.5 s, not 2 s. Invoke looks the method up by its
        // string name, so renaming disableKillUI breaks the timer.
        CancelInvoke("disableKillUI");
        KillScore.text = "+" + _killScore.ToString();
        headShotUI_GO.SetActive(_headshot);
        killUI_GO.SetActive(true);
        // Hides the popup after 2 s.
        Invoke("disableKillUI", 2f);
    }

    void disableKillUI()
    {
        killUI_GO.SetActive(false);
        headShotUI_GO.SetActive(false);
    }

    /// <summary>
    /// Rebuilds the request rows from GameRoomManager's friendRequest values, in that collection's
    /// enumeration order. all_FriendRequest must have at least as many rows as there are pending
    /// requests.
    /// </summary>
    void UpdateFriendRequest()
    {
        clear_FriendRequest_List();
        List<PhotonPlayer> frequests = GameRoomManager.GetInstance().friendRequest.Values.ToList();
        for (int i = 0; i < frequests.Count; i++)
        {
            all_FriendRequest[i].GetObject().SetActive(true);
            all_FriendRequest[i].playerName.text = frequests[i].name;
            // The level is always shown as 1 here and is not read from player properties.
            all_FriendRequest[i].lvl.text = "1";
            all_FriendRequest[i].setID(PlayerProperties.GetPlayFabID(frequests[i]));
        }
    }

    #region FriendList
    public void showMsgButton()
    {
        msgButton.SetActive(true);
    }

    public void showFriendRequest()
    {
        // Freezes player control before filling the rows and opening the panel. closeFriendRequest
        // reverses this.
        GameRoomManager.GetInstance().EnablePlayerControl(false);
        UpdateFriendRequest();
        ChangeGameplayWindow(GamePlayMenuType.FriendRequest);
    }

    public void closeFriendRequest()
    {
        GameRoomManager.GetInstance().EnablePlayerControl(true);
        ChangeGameplayWindow(GamePlayMenuType.GamePlay);
        // Hides the message button only when no requests remain, so it stays visible while any are
        // pending.
        if (GameRoomManager.GetInstance().friendRequest.Count < 1)
        {
            msgButton.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the selected name and opens the Friends panel. closePlayerScreen goes back to the
    /// scoreboard afterwards.
    /// </summary>
    public void ShowPlayerScreen(string playerName)
    {
        addFriendName.text = playerName;
        ChangeGameplayWindow(GamePlayMenuType.Friends);
    }

    public void closePlayerScreen()
    {
        // Returns to the scoreboard that matches the current mode. Any mode other than TDM or FFA
        // leaves the panels as they are.
        switch (MP_GameManager.GetInstance().gameMode)
        {
            case GameMode.TDM:
                ChangeGameplayWindow(GamePlayMenuType.TDM_ScoreBoard);
                break;
            case GameMode.FFA:
                ChangeGameplayWindow(GamePlayMenuType.FFA_ScoreBoard);
                break;
        }
    }
    #endregion
}
