/*
 * Signs the player into PlayFab, then checks the title's required build and weapon data before
 * turning on saving and virtual currency. Start picks a path from PlayerPrefs: no stored secret
 * leads to username entry and RegisterNewUser, a secret without a username logs in by custom ID,
 * and a secret with a username logs in by username and password. Each success ends in
 * GetAccountInfo, which fills the static AccountInfo and calls the persistence manager. LoadGame
 * stores whether save data existed for LogIntoGame to read, so it must run first. Network failures
 * set noConnection, which MessageClicked acts on.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine.SceneManagement;
using System.Security.Cryptography;

[Serializable]
public class Friend
{
    public string name;
    public string playFabID;
}

[Serializable]
public class PlayerStatData
{
    public int Level;
    public int XP ;
    public int Kills ;
    public int HeadShot ;
    public int death; 
}

public class AuthManager : MonoBehaviour
{
    public enum PlatformType
    {
        Editor,
		Ios,
		Android,
        None
    };

    public delegate void LoadedMainMenu();
    /// <summary>
    /// Static event raised by OnLevelWasLoaded on a later return to the main menu scene; the null
    /// check there means having no subscribers is allowed.
    /// </summary>
    public static event LoadedMainMenu onLoadMainMenu;
    public string TitleId;
    public static string PlayFabId = string.Empty;
    /// <summary>
    /// Set by GetAccountInfo; when that call fails, a stub holding the PlayFab ID and an empty
    /// TitleInfo is put here, so reads of TitleInfo do not meet null.
    /// </summary>
    public static UserAccountInfo AccountInfo;
    public static bool isConnected = false;
    public static bool newPlayer = false;
    public static int serverVersion = 5;
    private static bool _isRegistered;
    private static string _CustomGuid = string.Empty;
    private static PlatformType platformType = PlatformType.None;
    /// <summary>
    /// Raised on a failed request with HTTP code 0, a ban or an outdated build; MessageClicked then
    /// sends the player to the main menu.
    /// </summary>
    public static bool noConnection = false;

    private string player_GUID = string.Empty;
    private string player_Username = string.Empty;
    private bool hasData;
    public static AuthManager Instance { get; private set; }

    private bool loadManually;
    public bool checkVersion;
    /// <summary>
    /// Set only when the server's GAMEVERSION exceeds serverVersion; MessageClicked then opens an
    /// external URL as well as leaving for the main menu.
    /// </summary>
    private static bool oldVersion = false;

    /// <summary>
    /// Without a TitleId the manager neither configures PlayFab nor sets Instance, so other code
    /// reading Instance gets null. The first one keeps its root (the multiplayer managers) alive
    /// across scene loads; a later copy destroys its GameObject.
    /// </summary>
    void Awake()
    {
        if (Instance) { DestroyImmediate(gameObject); return; }
        if (TitleId == null || TitleId.Equals(string.Empty)) 
        {
            return;
        }
        PlayFabSettings.TitleId = TitleId;
        Instance = this;
        DontDestroyOnLoad(transform.root.gameObject);
        _CustomGuid = 987654321.ToString();
    }

    void Start()
    {
        // The two keys decide the path: no Player_GUID means a first run and username entry,
        // Player_GUID alone means a custom ID login, and both mean a username and password login.
        // HandleRegisterLogin writes USERNAME, so accounts made here take the password path on
        // later launches.
        _isRegistered = PlayerPrefs.HasKey("Player_GUID");
        platformType = CheckPlatform();

        if (!_isRegistered) { MP_MenuManager.GetInstance().ChangeWindow(menuType.Username_Menu); } 
        else if (!PlayerPrefs.HasKey("USERNAME")) { GenericLoginPlayer(); } 
        else { PasswordLoginPlayer(); }

        loadManually = true;
    }

    private PlatformType CheckPlatform()
    {

		return PlatformType.Android;

    }

    public void LoadedResource() {
        MP_GamePlayer.GetInstance().LoadFriends();
        MP_GamePlayer.GetInstance().LoadStats();
    }

    public void LoadGame(bool hadSaveData)
    {
        hasData = hadSaveData;
        MP_ResourceManager.GetInstance().LoadData();
    }

    /// <summary>
    /// Marks the session connected and opens the main menu, then either restores the saved scene or
    /// initializes defaults by hasData, which stays false if LoadGame was never called. The version
    /// check comes last, so the main menu is already shown when an outdated build is reported.
    /// </summary>
    public void LogIntoGame() {
        isConnected = true;
        MP_MenuManager.GetInstance().ChangeWindow(menuType.Main_Menu);
        if (hasData)
        {
            MP_MainSceneManager.GetInstance().LoadScene();
        }
        else
        {
            MP_MainSceneManager.GetInstance().defaultInitialization();
        }
        PhotonConnection.GetInstance().setName(AccountInfo.TitleInfo.DisplayName);
        //server check
        GetServerVersion();
    }

    public void GetServerVersion( )
    {
        var request = new GetTitleDataRequest { Keys = new List<string> { "GAMEVERSION", "WeaponData" } };

        PlayFabClientAPI.GetTitleData(request, result => {

            foreach (var entry in result.Data)
            {
                if (entry.Key == "GAMEVERSION") {
                    // Convert.ToInt32 throws on text that is not an integer; with serverVersion 5,
                    // a stored value of 6 blocks play and a value of 5 or less lets it through.
                    int version = System.Convert.ToInt32(entry.Value);

                    if (serverVersion < version)
                    {
						noConnection = true;
						oldVersion = true;
                        MP_MenuManager.GetInstance().ShowMessage("Must update game to play!");
                        // This return leaves the whole callback, so entries not yet visited,
                        // possibly WeaponData, are skipped and saving and virtual currency are not
                        // enabled.
                        return;
                    }
                }

                else if (entry.Key == "WeaponData") {
                    weaponData titleWeaponData = JsonUtility.FromJson<weaponData>(entry.Value);
                    MP_WeaponInfoManager.GetInstance().LoadWeaponGameData(titleWeaponData.allWeaponData);
                }
            }
            MP_PersistanceManager.GetInstance().enableSave(true);
            MP_ResourceManager.GetInstance().EnableVirtualCurrency(true);
        }, (error) => {
            Debug.Log("Got error getting titleData:");
            Debug.Log(error.ErrorMessage);
            // HTTP code 0 is treated as no network at all; any other error is only logged, leaving
            // saving and currency not enabled by this call.
            if (error.HttpCode == 0) { 
                noConnection = true;
                MP_MenuManager.GetInstance().ShowMessage("No Connection!");
                return;
            }
        }, null);
      
    }

    public string getPlayFabID() {
        return PlayFabId;
    }

    /// <summary>
    /// Handler for the message dialog: an outdated build opens an external URL, and because that
    /// case also sets noConnection, the player is then sent to the main menu too.
    /// </summary>
    public void MessageClicked()
    {
		if (oldVersion) {
            Application.OpenURL("market://details?id=com.TorroBex.AfterUs");
		}

		if (noConnection) {
            GameSceneManager.GetInstance().GotoMainMenu();

		}
    }
    
    #region Register

    /// <summary>
    /// Creates a PlayFab account whose username and display name are the entered name and whose
    /// password is a random secret; the secret is saved as Player_GUID only after registration
    /// succeeds.
    /// </summary>
    public void RegisterNewUser(string userName) {
        MP_MenuManager.GetInstance().ChangeWindow(menuType.CreatingUser);

        string password = NewAccountSecret();
        if (platformType == PlatformType.Editor)
            password = _CustomGuid;

        var request = new RegisterPlayFabUserRequest { TitleId = PlayFabSettings.TitleId, Username = userName, Password = password, DisplayName = userName, RequireBothUsernameAndEmail = false };
        PlayFabClientAPI.RegisterPlayFabUser(request, (result) => {
            AccountInfo = new UserAccountInfo();
            PlayerPrefs.SetString("Player_GUID", password);
            player_GUID = password;
            HandleRegisterLogin(result.PlayFabId);
            MP_PersistanceManager.GetInstance().SavePlayerStats();
            newPlayer = true;
        }, (error) => {
            MP_MenuManager.GetInstance().ChangeWindow(menuType.Username_Menu);
            MP_MenuManager.GetInstance().showUserError();
            if (error.HttpCode == 0)
            {
                noConnection = true;
                MP_MenuManager.GetInstance().ShowMessage("No Connection!");
                return;
            }
        });
    }

    /// <summary>
    /// Links a custom ID to the account and, once linked, stores it as Player_GUID and continues as
    /// after registration; a link failure other than no connection clears Player_GUID so the next
    /// launch starts at username entry.
    /// </summary>
    private void RegisterSuccess(RegisterPlayFabUserResult registerResult)
    {
        string customId = (platformType == PlatformType.Editor) ? _CustomGuid : NewAccountSecret();

        var requestCustomID = new LinkCustomIDRequest { CustomId = customId };
        PlayFabClientAPI.LinkCustomID(requestCustomID, (result) => {
            PlayerPrefs.SetString("Player_GUID", customId);
            player_GUID = customId;
            HandleRegisterLogin(registerResult.PlayFabId);
            
        }, (errorLink) => {
            if (errorLink.HttpCode == 0)
            {
                noConnection = true;
                MP_MenuManager.GetInstance().ShowMessage("No Connection!");
                return;
            }
            PlayerPrefs.DeleteKey("Player_GUID");
            MP_MenuManager.GetInstance().ChangeWindow(menuType.Username_Menu);
        });
    }

    /// <summary>
    /// 24 random bytes become hex through BitConverter.ToString, which separates pairs with
    /// hyphens; removing them leaves 48 uppercase hex characters.
    /// </summary>
    private static string NewAccountSecret()
    {
        byte[] bytes = new byte[24];
        new RNGCryptoServiceProvider().GetBytes(bytes);
        return BitConverter.ToString(bytes).Replace("-", "");
    }

    /// <summary>
    /// Stores the PlayFab ID at once, then asks for account info; on success USERNAME and the
    /// UnlinkCustomID flag are saved, which sends later launches down the password path with no
    /// unlink attempt. On failure a stub is stored and GetUserData is not called.
    /// </summary>
    private void HandleRegisterLogin(string _PlayFabId) {
        PlayFabId = _PlayFabId;
        PlayFabClientAPI.GetAccountInfo(new GetAccountInfoRequest(), (accountInfoResult) => {
            AccountInfo = accountInfoResult.AccountInfo;
            PlayerPrefs.SetString("USERNAME", AccountInfo.Username);
            PlayerPrefs.SetInt("UnlinkCustomID", 1);
            MP_PersistanceManager.GetInstance().GetUserData();
        }, (accountInfoError) => {
            AccountInfo = new UserAccountInfo();
            AccountInfo.PlayFabId = _PlayFabId;
            AccountInfo.TitleInfo = new UserTitleInfo();
            if (accountInfoError.HttpCode == 0)
            {
                noConnection = true;
                MP_MenuManager.GetInstance().ShowMessage("No Connection!");
                return;
            }
        });
    }
    #endregion 

    #region Login
    /// <summary>
    /// Logs in with the stored secret as a custom ID; CreateAccount false means an unknown ID fails
    /// rather than making a new account.
    /// </summary>
    private void GenericLoginPlayer()
    {
        MP_MenuManager.GetInstance().ChangeWindow(menuType.Loading);
        player_GUID = PlayerPrefs.GetString("Player_GUID");
        var request = new LoginWithCustomIDRequest { TitleId = PlayFabSettings.TitleId, CustomId = player_GUID, CreateAccount = false};
        PlayFabClientAPI.LoginWithCustomID(request, (result) => {
            HandleLoginResult(result);
        }, (error) => {
            if (error.HttpCode == 0)
            {
                noConnection = true;
                MP_MenuManager.GetInstance().ShowMessage("No Connection!");
                return;
            }
            // HTTP 400 is taken as a rejected ID: the stored secret is deleted so the next start
            // goes to username entry, and that screen is shown now. Other codes leave the loading
            // screen up.
            if (error.HttpCode == 400)
            {
                PlayerPrefs.DeleteKey("Player_GUID");
                MP_MenuManager.GetInstance().ChangeWindow(menuType.Username_Menu);
            }
        });
    }
    private void PasswordLoginPlayer()
    {
        MP_MenuManager.GetInstance().ChangeWindow(menuType.Loading);
        player_GUID = PlayerPrefs.GetString("Player_GUID");

        var request = new LoginWithPlayFabRequest { TitleId = PlayFabSettings.TitleId, Password = player_GUID,  Username = PlayerPrefs.GetString("USERNAME") };
        PlayFabClientAPI.LoginWithPlayFab(request, (result) => {
            HandleLoginResult(result);
            // The flag is set by HandleRegisterLogin or by a successful unlink, so this request
            // keeps being sent on password logins until one unlink succeeds.
            if (!PlayerPrefs.HasKey("UnlinkCustomID"))
            {
                UnlinkCustomID();
            }

        }, (error) => {
            Debug.Log(error.ErrorMessage);
            if (error.HttpCode == 0)
            {
                noConnection = true;
                MP_MenuManager.GetInstance().ShowMessage("No Connection!");
                Debug.Log("ERROR: " + error.ErrorMessage);
                return;
            }
            // The PlayFab error codes (not the HTTP status): an unknown account, a wrong password
            // (1001, 1003) or bad parameters (1000) send the player back to username entry without
            // clearing stored credentials.
            if (error.Error == PlayFabErrorCode.AccountNotFound || error.Error == PlayFabErrorCode.InvalidUsernameOrPassword)
            {
                MP_MenuManager.GetInstance().ActiveUserNameInput();
                MP_MenuManager.GetInstance().ChangeWindow(menuType.Username_Menu);
                Debug.Log("ERROR: " + error.ErrorMessage);
            }
            else if (error.Error == PlayFabErrorCode.InvalidParams)
            {
                MP_MenuManager.GetInstance().ActiveUserNameInput();
                MP_MenuManager.GetInstance().ChangeWindow(menuType.Username_Menu);
                Debug.Log("ERROR: " + error.ErrorMessage);
                
            }
            else if (error.Error == PlayFabErrorCode.AccountBanned)
            {
                noConnection = true;
                MP_MenuManager.GetInstance().ShowMessage("Your account has been BANNED! Try again Later");
                Debug.Log("ERROR: " + error.ErrorMessage);
                return;
            }
        });
    }

    /// <summary>
    /// Removes the custom ID equal to the stored secret; only success sets the UnlinkCustomID flag,
    /// so a failed attempt is retried on the next password login.
    /// </summary>
    private void UnlinkCustomID() {
        if (!PlayerPrefs.HasKey("Player_GUID")) {
            return;
        }

        var requestCustomID = new UnlinkCustomIDRequest { CustomId = PlayerPrefs.GetString("Player_GUID") };
        PlayFabClientAPI.UnlinkCustomID(requestCustomID, (result) => {
            Debug.Log("Unliked!!");
            PlayerPrefs.SetInt("UnlinkCustomID",1);
        }, (errorLink) => {
		Debug.LogError(errorLink.ErrorMessage);
        });
    }

    /// <summary>
    /// Shared by both login paths: stores the PlayFab ID, fetches account info and on success hands
    /// over to the persistence manager; unlike HandleRegisterLogin, it writes nothing to
    /// PlayerPrefs.
    /// </summary>
    private void HandleLoginResult(LoginResult result)
    {
        PlayFabId = result.PlayFabId;
        PlayFabClientAPI.GetAccountInfo(new GetAccountInfoRequest(), (accountInfoResult) => {
            AccountInfo = accountInfoResult.AccountInfo;
            MP_PersistanceManager.GetInstance().GetUserData();
        }, (accountInfoError) => {
            AccountInfo = new UserAccountInfo();
            AccountInfo.PlayFabId = result.PlayFabId;
            AccountInfo.TitleInfo = new UserTitleInfo();
            if (accountInfoError.HttpCode == 0)
            {
                noConnection = true;
                MP_MenuManager.GetInstance().ShowMessage("No Connection!");
                return;
            }
        });
    }
    #endregion

    /// <summary>
    /// Unity calls this after each scene load; only the main menu scene is handled, and only once
    /// Start has set loadManually.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        //this function will run when its returned from the game
        if (SceneManager.GetActiveScene().name == "MP_Main_Menu")
        { 
            if(loadManually){

                MP_MenuManager.GetInstance().ChangeWindow(menuType.Loading);
                if (onLoadMainMenu != null)
                    onLoadMainMenu();
                MP_GamePlayer.GetInstance().UpdateGameStats();
                MP_GamePlayer.GetInstance().LoadFriends();
                QualitySettings.vSyncCount = 0;
                PhotonConnection.GetInstance().setName(AccountInfo.TitleInfo.DisplayName);
            }else{
                loadManually=true;
            }
        }
    }
}
