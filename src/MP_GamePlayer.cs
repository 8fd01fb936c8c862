/*
 * Holds the signed-in player's stored statistics, friends list and camera preferences, and keeps
 * per-match deltas until they are uploaded to PlayFab. LoadStats overwrites the fields from the
 * service. If the service has none, it zeroes them and creates them there. Either way it then
 * saves locally and continues login. Uploads build StatisticUpdate lists from stored totals plus
 * deltas, and on success Handle_Stats copies the values that were sent back into the fields.
 * Level, the next-level threshold and progress are all derived from player_Xp, while camera
 * settings live in PlayerPrefs and are read in Start.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using PlayFab.ClientModels;
using PlayFab;
using AdvancedInspector;

public class MP_GamePlayer : MonoBehaviour
{
    [GroupAttribute("Player Info")]
    public int player_Xp;
    [GroupAttribute("Player Info")]
    public int player_Kills;
    [GroupAttribute("Player Info")]
    public int player_Deaths;
    [GroupAttribute("Player Info")]
    public int player_HeadShot;
    [GroupAttribute("Player Info")]
    public List<Friend> playerFriends;
    [GroupAttribute("Test", 2)]
    public int level;
    [GroupAttribute("Test")]
    public string playerName;
    [GroupAttribute("Test")]
    public bool showNextLevelXP;
    [GroupAttribute("Test")]
    public int xpToAdd;
    [GroupAttribute("Player Settings")]
    public float camSensitivity = 1;
    [GroupAttribute("Player Settings")]
    public int cameraEffectIndex;

    /// <summary>
    /// These names are the keys sent to and requested from the service, and the switches in
    /// Handle_Stats_Load and Handle_Stats match results against them, so any rename must happen in
    /// all places at once.
    /// </summary>
    const string XP_name = "XP";
    const string KILL_name = "KILLCOUNT";
    const string DEATH_name = "DEATHCOUNT";
    const string HEADSHOT_name = "HEADSHOTCOUNT";

    /// <summary>
    /// Per-match deltas that are added on top of the stored totals when UpdateGameStats uploads.
    /// Nothing in an upload resets them, so clearUpStat has to run before the next match or the
    /// same deltas are counted again.
    /// </summary>
    private int killsUP = 0;
    private int headShotUP = 0;
    private int deathsUP = 0;
    private int coinsUP = 0;
    private int xpUp = 0;

    public delegate void UpdateStats();
    /// <summary>
    /// Raised once for every statistic processed rather than once per batch, so a listener can run
    /// while only some fields hold new values.
    /// </summary>
    public static event UpdateStats UpdateStat;

    /// <summary>
    /// Set by the first Awake; later copies destroy their own GameObject, so GetInstance always
    /// returns that first component.
    /// </summary>
    private static MP_GamePlayer instance;

    public virtual int Level
    {
        // Computed on each read from player_Xp, so it can never fall out of step with the
        // experience total.
        get { return GetLevelForExperience(player_Xp); }
    }

    public static MP_GamePlayer GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        // Unity's bool conversion is false for a destroyed object as well as for null, so a
        // destroyed earlier instance lets the new one take over.
        if (instance)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
        }
    }

    // Use this for initialization
    void Start()
    {
        LoadSensitivity();
        LoadCameraEffect();
    }

    // Update is called once per frame
    void Update()
    {
        // Copies the computed level into an inspector-visible field every frame; showNextLevelXP
        // works as a one-shot inspector switch that logs the threshold and clears itself.
        level = Level;


        if (showNextLevelXP)
        {
            Debug.Log(XpRequiredForNextLevel());
            showNextLevelXP = false;
        }

    }

    #region XP_SYSTEM
    /*
    * Gets the player level for given amount of xp
    */

    public virtual int GetLevelForExperience(int xp)
    {
        // Inverse of the threshold formula, floor((1 + sqrt(xp/125 + 1)) / 2): 0 xp gives
        // sqrt(1)=1 and level 1, 1000 xp gives sqrt(9)=3 and level 2, and 3000 xp gives sqrt(25)=5
        // and level 3.
        return Mathf.FloorToInt((1 + Mathf.Sqrt(xp / 125f + 1)) / 2);
    }

    /*
   * Compute the amount of possible combinations of two given numbers
   * Will be used to get the xp required for the next level
   */

    protected virtual int Combinations(int n, int m)
    {
        // Builds n choose m as a running float product and truncates at the end: for n=3, m=2 it
        // is 3/1 * 2/2 = 3, and for n=1 the second factor is 0, giving 0.
        var result = 1f;

        for (var i = 0; i < m; i++)
        {
            result *= (n - i) / (i + 1f);
        }

        return (int)result;
    }
    /*
   *Gets the xp required for the next level
   */

    public virtual int XpRequiredForNextLevel()
    {
        // Returns the cumulative experience at which the next level begins, 1000 * L(L+1)/2: at
        // level 2 that is 1000 * (2 + 1) = 3000, exactly where GetLevelForExperience first returns
        // 3.
        return 1000 * (Level + Combinations(Level, 2));
    }

    /*
   *Gets the xp required for the next level
   */

    public virtual int XpRequiredForNextLevel(int _Level)
    {
        // Same formula for any given level rather than the player's own; the friends-list progress
        // overload uses it.
        return 1000 * (_Level + Combinations(_Level, 2));
    }

    /*
    * Add some xp to the player
    */
    List<StatisticUpdate> getXpStat(int amount)
    {
        List<StatisticUpdate> stat = new List<StatisticUpdate>();

        int xpvalue = 0;

        // Sends the absolute new total rather than the increment: with player_Xp 900 and amount
        // 200 the value is 1100, which Handle_Stats then writes into player_Xp.
        xpvalue = amount + player_Xp;


        StatisticUpdate xpStat = new StatisticUpdate { StatisticName = XP_name, Value = xpvalue };

        stat.Add(xpStat);

        return stat;
    }
    public void UpdateXP(int amount)
    {
        // The callback captures this same list, so on success the fields take exactly the values
        // that were sent; on failure they stay unchanged.
        List<StatisticUpdate> stats = getXpStat(amount);

        UpdatePlayerStatisticsRequest request = new UpdatePlayerStatisticsRequest { Statistics = stats };

        PlayFabClientAPI.UpdatePlayerStatistics(request,
        (result) =>
        {
            Handle_Stats(result, stats);

            MP_PersistanceManager.GetInstance().SavePlayerStats();
        },
      (error) =>
      {
          Debug.Log(error.ErrorMessage);

          // An HTTP code of 0 is treated as no response at all, so the shared no-connection flag
          // is set and the menu shows a message.
          if (error.HttpCode == 0)
          {   
              AuthManager.noConnection = true;
              MP_MenuManager.GetInstance().ShowMessage("No Connection!");
          }
      });
    }

    /// <summary>
    /// Names requested by LoadStats; their order doesn't matter because the results are matched by
    /// name.
    /// </summary>
    public List<string> getStatString()
    {
        List<string> stat = new List<string>();

        stat.Add(XP_name);
        stat.Add(KILL_name);
        stat.Add(DEATH_name);
        stat.Add(HEADSHOT_name);

        return stat;
    }

    //used to get Stat data (values dont matter)
    public List<StatisticUpdate> getStatList(bool zeroed)
    {

        List<StatisticUpdate> stat = new List<StatisticUpdate>();

        int xpvalue = 0;

        // Each entry is stored total plus match delta, or 0 when zeroed: with 40 stored kills and
        // killsUP 3 the kill value is 43. The experience from upGameXP reaches the service through
        // this list.
        xpvalue = xpUp + player_Xp;


        StatisticUpdate xpStat = new StatisticUpdate { StatisticName = XP_name, Value = (zeroed) ? 0 : xpvalue };

        stat.Add(xpStat);

        int killValue = 0;

        killValue = killsUP + player_Kills;

        StatisticUpdate killStat = new StatisticUpdate { StatisticName = KILL_name, Value = (zeroed) ? 0 : killValue };

        stat.Add(killStat);

        int deathValue = 0;

        deathValue = deathsUP + player_Deaths;

        StatisticUpdate deathStat = new StatisticUpdate { StatisticName = DEATH_name, Value = (zeroed) ? 0 : deathValue };

        stat.Add(deathStat);

        int headValue = 0;

        headValue = headShotUP + player_HeadShot;

        StatisticUpdate headShotStat = new StatisticUpdate { StatisticName = HEADSHOT_name, Value = (zeroed) ? 0 : headValue };

        stat.Add(headShotStat);

        return stat;
    }

    public void UpdateGameStats()
    {   
        List<StatisticUpdate> stats = getStatList(false);

        // The gold credit from coinsUP is issued before, and separately from, the statistics
        // request, and nothing in that request's error branch reverses it.
        MP_ResourceManager.GetInstance().addVirtualCurrency(VirtualCurrency.Gold, coinsUP, true);

        UpdatePlayerStatisticsRequest request = new UpdatePlayerStatisticsRequest { Statistics = stats };

        PlayFabClientAPI.UpdatePlayerStatistics(request,
           (result) =>
           {
               MP_MenuManager.GetInstance().ChangeWindow(menuType.Main_Menu);
               // The totals are applied before the info panel opens, the scene loads and the local
               // save runs.
               Handle_Stats(result, stats);
               MP_MenuManager.GetInstance().gameInfoPanel.ShowInfoPanel();

               MP_MainSceneManager.GetInstance().LoadScene();

               MP_PersistanceManager.GetInstance().SavePlayerStats();
           },
         (error) =>
         {
             Debug.Log(error.ErrorMessage);

             if (error.HttpCode == 0)
             {
                 AuthManager.noConnection = true;
                 MP_MenuManager.GetInstance().ShowMessage("No Connection!");
             }
         });
    }

    public void LoadStats()
    {
        List<string> stats = getStatString();

        GetPlayerStatisticsRequest request = new GetPlayerStatisticsRequest { StatisticNames = stats };

        PlayFabClientAPI.GetPlayerStatistics(request,
         (result) =>
         {
             Handle_Stats_Load(result);
         },
       (error) =>
       {
           Debug.Log(error.ErrorMessage);

           if (error.HttpCode == 0)
           {   
               AuthManager.noConnection = true;
               MP_MenuManager.GetInstance().ShowMessage("No Connection!");
           }
       });
    }

    void Handle_Stats_Load(GetPlayerStatisticsResult result)
    {
        // An empty result means the player has no statistics yet. The fields are zeroed locally
        // and InitializeStats creates all four at 0 on the service; that call isn't awaited.
        if (result.Statistics.Count > 0)
        {
            for (int i = 0; i < result.Statistics.Count; i++)
            {
                switch (result.Statistics[i].StatisticName)
                {
                    case XP_name:
                        // Names not listed in the switch are ignored, and any of the four names
                        // missing from the result leave their field at its previous value.
                        player_Xp = result.Statistics[i].Value;
                        break;

                    case KILL_name:
                        player_Kills = result.Statistics[i].Value;
                        break;

                    case DEATH_name:
                        player_Deaths = result.Statistics[i].Value;
                        break;

                    case HEADSHOT_name:
                        player_HeadShot = result.Statistics[i].Value;
                        break;
                }

                if (UpdateStat != null)
                {
                    UpdateStat();
                }
            }
        }
        else
        {
            player_Xp = 0;
            player_Kills = 0;
            player_Deaths = 0;
            player_HeadShot = 0;
            InitializeStats();
            Debug.Log("No Stat");
        }

        // Runs after either branch, so login continues only after a successful fetch; the error
        // branch of LoadStats never reaches LogIntoGame.
        MP_PersistanceManager.GetInstance().SavePlayerStats();

        AuthManager.Instance.LogIntoGame();
    }

    public void InitializeStats()
    {
        // All four statistics are sent as 0, and on success Handle_Stats writes those zeros back
        // into the fields.
        List<StatisticUpdate> stats = getStatList(true);

        UpdatePlayerStatisticsRequest request = new UpdatePlayerStatisticsRequest { Statistics = stats };

        PlayFabClientAPI.UpdatePlayerStatistics(request,
         (result) =>
         {
             Handle_Stats(result, stats);
         },
       (error) =>
       {
           Debug.Log(error.ErrorMessage);

           if (error.HttpCode == 0)
           {   
               AuthManager.noConnection = true;
               MP_MenuManager.GetInstance().ShowMessage("No Connection!");
           }
       });
    }

    void Handle_Stats(UpdatePlayerStatisticsResult result, List<StatisticUpdate> stats)
    {
        // Values come from the list that was sent, not from the result; the result is only checked
        // for being non-null.
        if (result != null && stats.Count > 0)
        {
            for (int i = 0; i < stats.Count; i++)
            {
                switch (stats[i].StatisticName)
                {
                    case XP_name:
                        player_Xp = stats[i].Value;
                        break;

                    case KILL_name:
                        player_Kills = stats[i].Value;
                        break;

                    case DEATH_name:
                        player_Deaths = stats[i].Value;
                        break;

                    case HEADSHOT_name:
                        player_HeadShot = stats[i].Value;
                        break;
                }

                if (UpdateStat != null)
                {
                    UpdateStat();
                }
            }
        }
    }
    #endregion

    #region FRIEND_SYSTEM

    /*
    * Load up local user friends
    */

    public void LoadFriends()
    {
        // Asks only for the game's own friends list, without Facebook or Steam friends.
        GetFriendsListRequest request = new GetFriendsListRequest { IncludeFacebookFriends = false, IncludeSteamFriends = false };
        PlayFabClientAPI.GetFriendsList(request,
        (result) =>
        {
            HandleFriends(result);
        },
       (error) =>
       {
           Debug.Log(error.ErrorMessage);

           if (error.HttpCode == 0)
           {   
               AuthManager.noConnection = true;
               MP_MenuManager.GetInstance().ShowMessage("No Connection!");
           }
       });

    }

    /*
    * Add a friend to this local user
    */

    public void addFriend(string userName)
    {
        AddFriendRequest request = new AddFriendRequest { FriendTitleDisplayName = userName };

        PlayFabClientAPI.AddFriend(request,
            (result) =>
            {
                // The request names the friend by display name and the result carries no id: the
                // service's list gives it.
                LoadFriends();
            },
      (error) =>
      {
          // Reloads on failure as well, so the local list is rebuilt from whatever the service now
          // holds.
          LoadFriends();
          Debug.Log(error.ErrorMessage);
      });
    }

    /*
    * Removes a friend from this local user's friends list
    */

    public void removeFriend(string userID)
    {
        RemoveFriendRequest request = new RemoveFriendRequest { FriendPlayFabId = userID };

        int index = -1;

        // The local entry is removed before the service answers. If the same id appears twice,
        // only the last match is removed. A failed request reloads the list from the service.
        for (int i = 0; i < playerFriends.Count; i++)
        {
            if (playerFriends[i].playFabID == request.FriendPlayFabId)
            {
                index = i;
            }
        }

        if (index != -1)
        {
            playerFriends.RemoveAt(index);
        }

        PlayFabClientAPI.RemoveFriend(request,
            (result) =>
            {
            },
        (error) =>
        {
            LoadFriends();
            Debug.Log(error.ErrorMessage);
        });
    }

    /*
    * Check if there is any current friend on the system
     with this name. Will be used before committing an add request
     */

    public bool isFriend(string playername)
    {

        for (int i = 0; i < playerFriends.Count; i++)
        {
            // Matches on display name with an exact, case-sensitive comparison, not on PlayFab id.
            if (playerFriends[i].name == playername)
            {
                return true;
            }
        }

        return false;
    }

    /*
   *   Gets all the friend ids of this user, for loading their saved content.
   */

    public string[] getFriends()
    {
        // The ids come out in the same order as playerFriends, and an empty list gives an empty
        // array.
        string[] friendIds = new string[playerFriends.Count];

        for (int i = 0; i < playerFriends.Count; i++)
        {
            friendIds[i] = playerFriends[i].playFabID;
        }

        return friendIds;
    }

    /*
    * Assign this user's friends to the local friend list and update
    * display.
    */

    void HandleFriends(GetFriendsListResult result)
    {
        // Rebuilt from scratch on every load, so friends removed on the service disappear locally
        // too.
        if (playerFriends == null)
        {
            playerFriends = new List<Friend>();
        }

        playerFriends.Clear();

        for (int i = 0; i < result.Friends.Count; i++)
        {
            Friend playerFriend = new Friend();
            playerFriend.name = result.Friends[i].TitleDisplayName;
            playerFriend.playFabID = result.Friends[i].FriendPlayFabId;

            playerFriends.Add(playerFriend);
        }
    }

    #endregion

    //used by main menu
    #region GAME_RELATED 
    public PlayerStatData getPlayerStatData()
    {
        // Takes a snapshot of the current totals; match deltas aren't included until an upload has
        // succeeded.
        return new PlayerStatData
        {
            death = player_Deaths,
            HeadShot = player_HeadShot,
            Kills = player_Kills,
            XP = player_Xp,
            Level = Level
        };
    }
    #endregion

    /*
    * Handle all the temp game stats. This includes, kills, headshot, deaths and gold. Used during game play.
      Update of XP might be included here but I left it out to have more flixaibilty over in game rewards.
    */

    public void clearUpStat()
    {
        // Resets every per-match delta, including coins and experience.
        killsUP = 0;
        headShotUP = 0;
        deathsUP = 0;
        coinsUP = 0;
        xpUp = 0;
    }

    public void upGameXP(int amount)
    {
        xpUp += amount;
        // One coin for every full 10 experience, using integer division: 25 gives 2 coins and 9
        // gives none.
        coinsUP += (amount / 10);
    }

    public void UpdateGameStats(int index, int amount)
    {
        // Index 0 is kills (5 coins each), 1 is headshots (6 coins each) and 2 is deaths (no
        // coins); any other index changes nothing. A headshot here doesn't also count as a kill.
        switch (index)
        {
            case 0:
                killsUP += amount;
                coinsUP += amount * 5;
                break;
            case 1:
                headShotUP += amount;
                coinsUP += amount * 6;
                break;
            case 2:
                deathsUP += amount;
                break;
            default:
                break;
        }
    }

    public int getStats(int index)
    {
        // Uses the same indices as the update method, plus 3 for the coins earned so far; unknown
        // indices return 0.
        switch (index)
        {
            case 0:
                return killsUP;
            case 1:
                return headShotUP;
            case 2:
                return deathsUP;
            case 3:
                return coinsUP;
            default:
                return 0;
        }
    }

    public int getUpXP()
    {
        return xpUp;
    }

    #region Camera_Settings

    public void setCamSensitivity(float amount)
    {
        camSensitivity = amount;
        // Saved to PlayerPrefs at once; LoadSensitivity reads the value back in Start and falls
        // back to 1 when the key is missing.
        PlayerPrefs.SetFloat("CAMSENSITIVITY", amount);
    }

    void LoadSensitivity()
    {
        if (PlayerPrefs.HasKey("CAMSENSITIVITY"))
        {
            camSensitivity = PlayerPrefs.GetFloat("CAMSENSITIVITY");
        }
        else
        {
            camSensitivity = 1;
        }
    }


    public void setCameraEffect(int _index)
    {
        cameraEffectIndex = _index;
        PlayerPrefs.SetInt("CAMERAEFFECT", _index);
    }

    void LoadCameraEffect()
    {
        if (PlayerPrefs.HasKey("CAMERAEFFECT"))
        {
            cameraEffectIndex = PlayerPrefs.GetInt("CAMERAEFFECT");
        }
        else
        {
            // Effect 2 is the default when no choice has been saved.
            cameraEffectIndex = 2;
        }
    }

    #endregion
    //used by label
    public float getProgress()
    {
        // Divides total experience by the cumulative threshold, so it isn't progress within the
        // current level: 2000 xp at level 2 gives 2000 / 3000 ≈ 0.67, and just reaching level 2 at
        // 1000 xp already shows 0.33.
        return (float)player_Xp / XpRequiredForNextLevel();
    }

    // used by friends list system
    public float getProgress(int xp, int level)
    {
        // Same ratio for another player's experience and level.
        return (float)xp / XpRequiredForNextLevel(level);
    }

    //Testing method
    [InspectAttribute]
    void AddXP()
    {

    }
}
