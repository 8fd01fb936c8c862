/*
 * Holds the player's gold and gem balances as ObscuredInt values. In Start it loads them from
 * PersistenceManager's save, or falls back to the inspector defaults when no save exists. Every
 * add, and every remove that goes through, raises the static OnRepresh event so listeners redraw,
 * then asks PersistenceManager to save; getData supplies the plain-int snapshot for that save.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class ResourceManager : MonoBehaviour {
    /// <summary>
    /// Set by the first Awake; GetInstance returns it and later copies destroy themselves.
    /// </summary>
    static private ResourceManager instance;
    public static float VERSION = 0.03f;

    public delegate void RepreshAction();
    public static event RepreshAction OnRepresh;

    public ObscuredInt Gold;
    public ObscuredInt Gem;
    public ObscuredInt defaultGold = 200;
    public ObscuredInt defaultGem = 200;
    private void Awake()
    {
        // First we check if there are any other instances conflicting
        if (instance != null)
        {
            // If that is the case, we destroy this one
            DestroyImmediate(gameObject);
            return;
        }

        // Assign the first and only instance to your static variable
        instance = this;
    }
    private void Start()
    {
        if (PersistenceManager.GetInstance().SaveGameExists())
        {
          
            Load(PersistenceManager.GetInstance().Load().resources);
        }
        else
        {
            Gold = defaultGold;
            Gem = defaultGem;
          
        }
    }
    private void Load(ResourceData _data)
    {
        Gold = _data.Gold;
        Gem = _data.Gem;
        // When the save carries a version other than VERSION and both balances are low, they are
        // replaced. For example, 5 gems and 40 gold become 120 gems and 5000 gold, while 5 gems
        // and 150 gold stay as loaded.
        if (PersistenceManager.GetInstance().Load().version != VERSION)
        {
            Debug.Log("OLD VERSION");
            if(Gem < 10 && Gold < 100)
            {
                Gem = 120;
                Gold = 5000;
                Debug.Log("Here");
            }
        }

    }

   
    public ResourceData getData()
    {
        // Casts the obscured values to plain ints for the save data.
        return new ResourceData { Gold = (int)Gold, Gem = (int)Gem };
    }
    void Save()
    {
        PersistenceManager.GetInstance().Save();
    }
    public int getGold()
    {
        return Gold;
    }
    public int getGem()
    {
        return Gem;
    }
    public void SendResourceData()
    {
        Analytics.CustomEvent("Resource Amount", new Dictionary<string, object>
        {
           { "Gold", Gold },
           { "Gem", Gem },
       });
    }
    public bool canBuyWithGem(int amount)
    {

        // The comparison is inclusive, so spending the whole balance is allowed.
        if (Gem >= amount)
        {
            return true;
        }
        return false;
    }
    public bool canBuyWithGold(int amount)
    {
        if (Gold >= amount)
        {

            return true;
        }
        return false;
    }
    public void addGold(int amount)
    {
        Gold += amount;
        if (OnRepresh != null)
        {
            OnRepresh();
        }
        Save();
    }
    public void addGem(int amount)
    {
        Gem += amount;
        if (OnRepresh != null)
        {
            OnRepresh();
        }
        Debug.Log(Gem + ":/ " + amount);
        Save();
      
    }

    public void removeGold(int amount)
    {
        // When gold is below the amount, nothing changes: no event and no save.
        if (Gold >= amount)
        {
            Gold -= amount;
            if (OnRepresh != null)
            {
                OnRepresh();
            }
            Save();
        }
    }
    public void removeGem(int amount)
    {
        if (Gem >= amount)
        {
            Gem -= amount;
            if (OnRepresh != null)
            {
                OnRepresh();
            }
            Save();
        }
    }
    public static ResourceManager GetInstance()
    {
        return instance;
    }
}
