/*
 * Holds the player's gem and gold balances and keeps them in step with the PlayFab
 * virtual-currency store. LoadData fetches the server balances. The OnLoad methods then compare
 * each balance with any value left in PlayerPrefs and send the difference to the server. Every add
 * or remove writes the expected balance locally first, and the server's reply then overwrites it
 * and may clear the stored key. Listeners subscribe to UpdateCurrency to redraw after a balance
 * changes.
 */
using UnityEngine;
using PlayFab;

/// <summary>
/// These codes serve both as PlayFab currency identifiers and as PlayerPrefs keys.
/// </summary>
public class VirtualCurrency{

    public static string GEM ="GM";
    public static string Gold ="CO";
}
public class MP_ResourceManager : MonoBehaviour {

    public delegate void UpdateVirtualCurrency();
    public static event UpdateVirtualCurrency UpdateCurrency;
    public int Gem;
    public int Gold;
    /// <summary>
    /// Stays false until EnableVirtualCurrency(true) is called. While it is false, both canBuy
    /// checks refuse every purchase.
    /// </summary>
    bool virtualCurrencyEnabled = false;
    static MP_ResourceManager  instance;

    void Awake()
    {
        if (instance)
        {
            Destroy(this.gameObject);
        }else{
            instance = this;
        }
    }

    public void LoadData(){
        PlayFab.ClientModels.GetUserInventoryRequest request = new PlayFab.ClientModels.GetUserInventoryRequest();

        // Both currency codes must be present in the result, because the dictionary is read by
        // indexer. LoadedResource is called on AuthManager only after both balances are handled.
        PlayFabClientAPI.GetUserInventory(request,  (PlayFab.ClientModels.GetUserInventoryResult result) => {
            updateGoldOnLoad(result.VirtualCurrency[VirtualCurrency.Gold]); updateGemOnLoad(result.VirtualCurrency[VirtualCurrency.GEM]); 
            AuthManager.Instance.LoadedResource();
        }, (PlayFabError error) => {
            // An HTTP code of 0 counts as no connection; any other error is left without action.
            if (error.HttpCode == 0)
            {
                AuthManager.noConnection = true;
                MP_MenuManager.GetInstance().ShowMessage("No Connection!");
            }
            
        });
    }

    public void EnableVirtualCurrency(bool enable)
    {
        this.virtualCurrencyEnabled = enable;
    }
    

    public void updateGemOnLoad(int amount)
    {
        Gem = amount;

        // A stored key is a balance the server has not yet confirmed. For example, a server
        // balance of 50 and a stored 30 subtracts 20, leaving Gem at 30.
        if (PlayerPrefs.HasKey(VirtualCurrency.GEM))
        {

            int value = PlayerPrefs.GetInt(VirtualCurrency.GEM);
            // Gem holds the server's balance, so moving it by the difference leaves the pending
            // local value both here and on the server.
            if(value < amount)
            {
                removeVirtualCurrency(VirtualCurrency.GEM, amount - value, true);
            }
            else if(value > amount)
            {
                addVirtualCurrency(VirtualCurrency.GEM, value - amount, true);
            }
        }

        if (UpdateCurrency != null)
        {
            UpdateCurrency();
        }
    }
    public void updateGoldOnLoad(int amount)
    {
        Gold = amount;

        if (PlayerPrefs.HasKey(VirtualCurrency.Gold))
        {
            int value = PlayerPrefs.GetInt(VirtualCurrency.Gold);
            // As for gems: Gold holds the server's balance and moves by the difference.
            if(value < amount)
            {
                removeVirtualCurrency(VirtualCurrency.Gold, amount - value, true);

            }else if(value > amount)
            {
                addVirtualCurrency(VirtualCurrency.Gold, value - amount, true);
            }
        }

        if (UpdateCurrency != null)
        {
            UpdateCurrency();
        }
    }

    public void updateGem(int amount){
        Gem = amount;

        if (UpdateCurrency != null)
        {
            UpdateCurrency();
        }
    }
    public void updateGold(int amount){
        Gold = amount;

        if (UpdateCurrency != null)
        {
            UpdateCurrency();
        }
    }
    /// <summary>
    /// Both conditions must hold. For example, with Gem at 100 an amount of 100 passes and 101
    /// fails.
    /// </summary>
    public bool canBuyWithGem(int amount){
        return Gem >= amount && virtualCurrencyEnabled;

    }
    public bool canBuyWithGold(int amount){
        return Gold >= amount && virtualCurrencyEnabled;

    }

    /// <summary>
    /// The local balance and PlayerPrefs are updated before the request goes out, so the display
    /// changes at once. The server's Balance replaces the local value later in HandleCurrency. A
    /// failed request leaves the stored key behind, and the next load reconciles it.
    /// </summary>
    public void removeVirtualCurrency(string currency, int _amount, bool updatePref){

        PlayFab.ClientModels.SubtractUserVirtualCurrencyRequest request = new PlayFab.ClientModels.SubtractUserVirtualCurrencyRequest
        {
            VirtualCurrency = currency,
            Amount = _amount
        };
        int value = 0;
        value = currency == VirtualCurrency.GEM?  Gem - _amount : Gold - _amount; 

        PlayerPrefs.SetInt(currency, value);
        if (currency == VirtualCurrency.GEM)
        {
            updateGem(value);
        }else{
            updateGold(value);
        }
        PlayFabClientAPI.SubtractUserVirtualCurrency(request, (PlayFab.ClientModels.ModifyUserVirtualCurrencyResult  result) => {
            HandleCurrency(currency, result.Balance, updatePref);
            
        }, (PlayFabError error) => {

        });
    }
    
    /// <summary>
    /// Follows the same order as removal, but the field is set directly. UpdateCurrency is
    /// therefore raised only once the server reply reaches HandleCurrency.
    /// </summary>
    public void addVirtualCurrency(string currency, int _amount, bool updatePref){

        PlayFab.ClientModels.AddUserVirtualCurrencyRequest request = new PlayFab.ClientModels.AddUserVirtualCurrencyRequest()
        {
            VirtualCurrency = currency,
            Amount = _amount
        };

        int value = 0;
        value = currency == VirtualCurrency.GEM?  Gem + _amount : Gold + _amount; 

        PlayerPrefs.SetInt(currency, value);
        if (currency == VirtualCurrency.GEM)
        {
            Gem =  value;
        }else{
            Gold =  value;

        }

        PlayFabClientAPI.AddUserVirtualCurrency(request, (PlayFab.ClientModels.ModifyUserVirtualCurrencyResult result) => {
            HandleCurrency(currency, result.Balance, updatePref);
        }, (PlayFabError error) => {
        });
    }


    /// <summary>
    /// The server balance overrides whatever was set locally. With updatePref true the pending key
    /// is deleted, so the next load has nothing to reconcile. With updatePref false, the key
    /// written by add or remove stays.
    /// </summary>
    void HandleCurrency(string currency, int amount, bool updatePref){
        if (currency == VirtualCurrency.GEM)
        {
            updateGem(amount);
        }else if (currency == VirtualCurrency.Gold)
        {
            updateGold(amount);
        }

        if (updatePref)
        {
            if (PlayerPrefs.HasKey(currency))
            {
                PlayerPrefs.DeleteKey(currency);
            }
        }
    }
    public static MP_ResourceManager GetInstance()
    {
        return instance;
    }
}
