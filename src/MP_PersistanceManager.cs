/*
 * A singleton that saves the player's characters and weapons as one JSON string under the PlayFab
 * user-data key Dataname, and writes stats under a separate public key. Save waits before writing:
 * the first call schedules DoSave 1.5 seconds later, and further calls are ignored until it runs.
 * Nothing is saved until enableSave(true). GetUserData fetches the key, and Load passes the data
 * to the weapon and character managers, then tells AuthManager whether saved data was found.
 */
using System.Collections.Generic;
using UnityEngine;
using PlayFab.ClientModels;
using PlayFab;

public class MP_PersistanceManager : MonoBehaviour {

    public string Dataname = "Data";
    Dictionary<string, string> _data;

    MP_SaveData ServerData;

    private static MP_PersistanceManager instance;
    protected bool willSave;

    private bool canSave;

    /// <summary>
    /// A second instance destroys its whole GameObject, so the first one stays the only instance.
    /// </summary>
    void Awake()
    {
        if (instance)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;

            canSave = false;
        }
    }

    public void enableSave(bool enable)
    {
        canSave = enable;
    }

    public virtual bool SaveGameExists()
    {
        return (ServerData != null);
    }

    public virtual void Save()
    {
        // Three Save calls within 1.5 seconds produce one upload, and that upload holds the state
        // as it is when DoSave runs.
        if (!canSave || willSave)
            return;

        willSave = true;
        Invoke("DoSave", 1.5f);
    }

    void DoSave()
    {
        Dictionary<string, string> listData = new Dictionary<string, string>();

         string saveData = getStringData();

        listData.Add(Dataname, saveData);

        UpdateUserDataRequest request = new UpdateUserDataRequest
        {
            Data = listData,
            Permission = UserDataPermission.Private
        };

        PlayFabClientAPI.UpdateUserData(request, result =>
        {
            return;
        }, error =>
        {
            return;
        });
        // The flag is cleared once the request has been sent, not when the reply comes back.
        // Results and errors are ignored.
        willSave = false;
    }

    public string getStringData()
    {
        MP_SaveData saveData = new MP_SaveData
        {
            characterData = MP_CharacterManager.GetInstance().getCharacterData(),
            characterInfo = MP_CharacterManager.GetInstance().getSelectedCharacter(),
            weaponData = MP_WeaponInfoManager.GetInstance().getWeaponData(),
            weaponInfo = MP_WeaponInfoManager.GetInstance().getSelectedWeapon()
        };

        return JsonUtility.ToJson(saveData);
    }

    public virtual void Load(GetUserDataResult dataResult)
    {
        // With no data, ServerData stays null, so SaveGameExists returns false.
        if (dataResult.Data == null || dataResult.Data.Count == 0)
        {
            AuthManager.Instance.LoadGame(false);
            return;
        }

        // The request asks only for Dataname, so data that is not empty is expected to hold that
        // key.
        ServerData = JsonUtility.FromJson<MP_SaveData>(dataResult.Data[Dataname].Value);

        // Weapons load before characters, and LoadGame(true) runs only after both have loaded.
        MP_WeaponInfoManager.GetInstance().LoadWeaponData(ServerData.weaponData , ServerData.weaponInfo);
        MP_CharacterManager.GetInstance().LoadCharacterData(ServerData.characterData, ServerData.characterInfo);

        AuthManager.Instance.LoadGame(true);
    }

    public void GetUserData()
    {
        List<string> dataKey = new List<string>();
        dataKey.Add(Dataname);
        GetUserDataRequest request = new GetUserDataRequest
        {
            PlayFabId = AuthManager.Instance.getPlayFabID(),
            Keys = dataKey
        };

        PlayFabClientAPI.GetUserData(request, result =>
        {
            Load(result);
        }, error =>
         {
             // An HTTP code of 0 means no response arrived, which is treated as no connection;
             // other errors are ignored.
             if(error.HttpCode == 0)
             {
                 AuthManager.noConnection = true;
                 MP_MenuManager.GetInstance().ShowMessage("No Connection!");

             }
             
         });
    }

    public void SavePlayerStats()
    {
        PlayerStatData statData = MP_GamePlayer.GetInstance().getPlayerStatData();
        string data = JsonUtility.ToJson(statData);

        Dictionary<string, string> listData = new Dictionary<string, string>();

        listData.Add("PlayerStatData", data);

        UpdateUserDataRequest request = new UpdateUserDataRequest
        {
            Data = listData,
            Permission = UserDataPermission.Public
        };

        PlayFabClientAPI.UpdateUserData(request, result =>
        {
            return;
        }, error =>
        {
            if (error.HttpCode == 0)
            {
                AuthManager.noConnection = true;
                MP_MenuManager.GetInstance().ShowMessage("No Connection!");
            }
        });
    }

    public static MP_PersistanceManager GetInstance()
    {
        return instance;
    }

}
