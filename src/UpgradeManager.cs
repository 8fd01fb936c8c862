/*
 * Runs the upgrade menu that pauses play. Opening enables input, shows the root, selects tab 0 and
 * sets Time.timeScale to 0; OpenPanel switches tabs by index into allPanels and refreshes the
 * primary, secondary or shop panel for indexes 1, 2 and 3. Purchases spend EXP through _gmPlayer
 * or gems through ResourceManager, then redraw the affected panel; failures play the error sound
 * and an "Error" trigger, and gem failures also show gemStoreGO. SetPlayer has to run before the
 * menu opens, because almost every method reads _gmPlayer. Closing restores time and reports
 * whether a stat was upgraded.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using AdvancedInspector;

public class UpgradeManager : MonoBehaviour {

    #region Player Tab
    /// <summary>
    /// Each Text on this tab is written by InitializePlayerText from _gmPlayer; totalLvlPoint_Text
    /// shows the level points left to spend through UpgradePlayer.
    /// </summary>
    [Tab(TabEnum.First)]
    public Text healtLvl_Text;
                [Tab(TabEnum.First)]
                public Text hpRegenLvl_Text;
                [Tab(TabEnum.First)]
                public Text staminaLvl_Text;
                [Tab(TabEnum.First)]
                public Text staminaRegenLvl_Text;
                [Tab(TabEnum.First)]
                public Text damageLvl_Text;

                [Tab(TabEnum.First)]
                public Text totalLvlPoint_Text;

                /// <summary>
                /// Refreshed by InitGem from ResourceManager's Gem count after every tab switch,
                /// panel refresh and shop purchase.
                /// </summary>
                [Tab(TabEnum.First)]
                public Text gemAmount;

                /// <summary>
                /// fontError fires when UpgradePlayer finds no point to spend, gemError on a gem
                /// shortfall and EXPError on an EXP shortfall; each gets the "Error" trigger, so
                /// its controller needs a trigger of that name.
                /// </summary>
                [Tab(TabEnum.First)]
                public Animator fontError;
                [Tab(TabEnum.First)]
                public Animator gemError;
                [Tab(TabEnum.First)]
                public Animator EXPError;

    #endregion

    #region EXP Tab

    /// <summary>
    /// OpenPanel shows exactly one entry by index and hides the rest; index 0 is shown when the
    /// menu opens.
    /// </summary>
    [Tab(TabEnum.Second)]
    public List<GameObject> allPanels;

    /// <summary>
    /// Root of the menu, shown by OpenUpgradeManager and hidden by CloseUpgradeManager.
    /// </summary>
    [Tab(TabEnum.Second)]
    public GameObject panelHolder;
    /// <summary>
    /// Shared by the primary, secondary and shop panels; each of their refresh methods rewrites it
    /// with the player's current EXP.
    /// </summary>
    [Tab(TabEnum.Second)]
    public Text expText;

    /// <summary>
    /// Turned off and straight back on in each OpenPanel call, so whatever it does on enable starts
    /// again on every tab change.
    /// </summary>
    [Tab(TabEnum.Second)]
    public GameObject fadePanel;

    #endregion

    #region P_Tab

    /// <summary>
    /// The three p_ lists are indexed by attachmentType values 0–4 in InitiliazePrimaryPanel, so
    /// each needs at least five entries.
    /// </summary>
    [Tab(TabEnum.Third)]
    public List <GameObject> p_WeaponTabs;              //the tab for each weapon attachments
    [Tab(TabEnum.Third)]
    public List <GameObject> p_Selected;                //if weapon is beign used
    [Tab(TabEnum.Third)]
    public List <GameObject> p_WeaponTabsButton;        //if weapon is not beign used, and is not yet bought

        #endregion

    #region S_Tab

        /// <summary>
        /// Same layout as the p_ lists, for the weapon in selectedWeapon slot 1;
        /// InitiliazeSecondaryPanel reads indexes 0–4.
        /// </summary>
        [Tab(TabEnum.Four)]
        public List<GameObject> s_WeaponTabs;              //the tab for each weapon attachments
        [Tab(TabEnum.Four)]
        public List<GameObject> s_Selected;                //if weapon is beign used
        [Tab(TabEnum.Four)]
        public List<GameObject> s_WeaponTabsButton;        //if weapon is not beign used, and is not yet bought

        #endregion

    #region shop tab

        /// <summary>
        /// Indexed in step with the list from neededInShop, so it needs at least as many entries as
        /// that list.
        /// </summary>
        [Tab(TabEnum.Five)]
        public List<GameObject> shopTabs;
        [Tab(TabEnum.Five)]
        public List<GameObject> shopTabsButtons;
        /// <summary>
        /// InitializeShop shows viewPortGO when at least one item is needed and allGoodGO when none
        /// is, turning the other one off each time.
        /// </summary>
        [Tab(TabEnum.Five)]
        public GameObject viewPortGO, allGoodGO;
        /// <summary>
        /// Prompt that appears after a failed gem purchase; a real tab switch in OpenPanel and
        /// GotoGemStore hide it again.
        /// </summary>
        [Tab(TabEnum.Five)]
        public GameObject gemStoreGO;
        [Tab(TabEnum.Five)]
        public Menu_UI_IAP _iap;
        	
        #endregion

    
        /// <summary>
        /// Any inspector value is replaced in Awake by the GraphicRaycaster on this object; it
        /// stays disabled while the menu is closed, so the menu's UI gets no clicks then.
        /// </summary>
        [Tab(TabEnum.Five)]
        public UnityEngine.UI.GraphicRaycaster rayCaster;

        /// <summary>
        /// Set by SetPlayer and read by the level, EXP, attachment and shop methods.
        /// </summary>
        private GamePlayer _gmPlayer;
        /// <summary>
        /// Written in Awake; with more than one UpgradeManager, the last one to wake is what
        /// GetInstance returns.
        /// </summary>
        private static UpgradeManager _instance;
        private bool upgraded;

        void Awake()
        {
            _instance = this;
            // GetComponent gives null when this GameObject has no GraphicRaycaster, and the next
            // line would then throw.
            rayCaster = GetComponent<UnityEngine.UI.GraphicRaycaster>();
            rayCaster.enabled = false;
        }

        public void SetPlayer(GamePlayer _pl)
        {
            _gmPlayer = _pl;
        }

        #region overall

        /// <summary>
        /// -1 means no tab is shown; CloseUpgradeManager sets it back so the next OpenPanel(0) gets
        /// past the same-tab check.
        /// </summary>
        private int currentTab = -1;

        public void OpenPanel(int index)
        {
            // Clicking the tab already shown does nothing: no sound, no refresh, and the gem
            // prompt stays as it is.
            if (currentTab == index)
                return;
            SoundManager.PlayUISound(UISoundTab.TabClick);
            gemStoreGO.SetActive(false);

            fadePanel.SetActive(false);
            fadePanel.SetActive(true);

            // The refresh runs before the panel is shown, so it appears with current data; index 0
            // is not refreshed here because OpenUpgradeManager calls InitializePlayerText right
            // after.
            if (index == 1)
                InitiliazePrimaryPanel();
            else if (index == 2)
                InitiliazeSecondaryPanel();
            else if (index == 3)
                InitializeShop();

            // index has to lie within allPanels; otherwise the indexer below throws after every
            // panel has already been hidden.
            for (int i = 0; i < allPanels.Count; i++)
            {
                allPanels[i].SetActive(false);
            }

            allPanels[index].SetActive(true);
            currentTab = index;

            InitGem();

        }

        #endregion

        #region player tab

        /// <summary>
        /// Reads every stat level and the remaining level points from _gmPlayer; called on open and
        /// after each stat upgrade.
        /// </summary>
        void InitializePlayerText()
        {
            healtLvl_Text.text = _gmPlayer.GetHealthPointLevel().ToString();
            hpRegenLvl_Text.text = _gmPlayer.GetHealthRegenerationLevel().ToString();
            staminaLvl_Text.text = _gmPlayer.getStaminaLevel().ToString();
            staminaRegenLvl_Text.text = _gmPlayer.getStaminaRegenerationLevel().ToString();
            damageLvl_Text.text = _gmPlayer.GetDamageLevel().ToString();
            totalLvlPoint_Text.text = _gmPlayer.getPlayerLevelPoint().ToString();
        }

        /// <summary>
        /// Spends one level point per click: the gate refuses when canUpgrade is false, otherwise
        /// the chosen stat is raised (1 health up to 5 damage), the point is removed and the texts
        /// are redrawn.
        /// </summary>
        public void UpgradePlayer(int index)
        {
            if (!_gmPlayer.canUpgrade())
            {
                // No sound plays on this path, unlike the purchase failures.
                fontError.SetTrigger("Error");
                return;
            }
            switch (index)
            {
                case 1:
                    _gmPlayer.upgradeHealth();
                    break;

                case 2:
                    _gmPlayer.upgradeHealthRegenration();
                    break;

                case 3:
                    _gmPlayer.UgradeMaxStamina();
                    break;

                case 4:
                    _gmPlayer.UgradeStaminaRegeneration();
                    break;

                case 5:
                    _gmPlayer.UpgradeDamage();
                    break;
            }
            
            // Set here so that CloseUpgradeManager can report the upgrade to _gmPlayer.
            upgraded = true;
            _gmPlayer.RemovePlayerLevelPoint();
            InitializePlayerText();
        }

        #endregion

        #region P_Attachments

        

        /// <summary>
        /// EXP price per primary attachment index: 0 costs 850, 2 costs 1000, and 1, 3 and 4 cost
        /// 650. RemoveEXP runs only after canBuyWithEXP accepts the same amount, so for index 1 the
        /// 650 is taken only when that check passes. An index outside 0–4 matches no case and
        /// reaches the error branch.
        /// </summary>
        public void Buy_P_Attachment(int index )
        {
            bool buy = false;
            switch (index)
            {
                case 0:
                    if (_gmPlayer.canBuyWithEXP(850))
                    {
                        _gmPlayer.RemoveEXP(850);
                        buy = true;
                    }
                    break;
                case 1:
                    if (_gmPlayer.canBuyWithEXP(650))
                    {
                        _gmPlayer.RemoveEXP(650);
                        buy = true;
                    }
                    break;
                case 2:
                    if (_gmPlayer.canBuyWithEXP(1000))
                    {
                        _gmPlayer.RemoveEXP(1000);
                        buy = true;
                    }
                    break;
                case 3:
                    if (_gmPlayer.canBuyWithEXP(650))
                    {
                        _gmPlayer.RemoveEXP(650);
                        buy = true;
                    }
                    break;
                case 4:
                    if (_gmPlayer.canBuyWithEXP(650))
                    {
                        _gmPlayer.RemoveEXP(650);
                        buy = true;
                    }
                    break;
            }

            // On success the attachment is equipped and the panel redrawn, which also refreshes
            // the EXP text and the gem count.
            if (buy)
            {
                SoundManager.PlayUISound(UISoundTab.Success);
                _gmPlayer.SetPrimaryAttachment(index);
                InitiliazePrimaryPanel();
            }
            else
            {
                SoundManager.PlayUISound(UISoundTab.Error);
                EXPError.SetTrigger("Error");
            }
        }

        /// <summary>
        /// Gem route for the same attachments: every index costs a flat 10 gems through
        /// ResourceManager. The attachment is set before the gems are removed, and a shortfall also
        /// shows the gem-store prompt.
        /// </summary>
        public void Buy_Gem_P_Attachment(int index)
        {
            if (ResourceManager.GetInstance().canBuyWithGem(10))
            {
                _gmPlayer.SetPrimaryAttachment(index);
                ResourceManager.GetInstance().removeGem(10);
                InitiliazePrimaryPanel();
                SoundManager.PlayUISound(UISoundTab.Success);
            }
            else
            {
                SoundManager.PlayUISound(UISoundTab.Error);
                gemError.SetTrigger("Error");
                gemStoreGO.SetActive(true);
            }
        }

        /// <summary>
        /// Draws the primary tab for the weapon in selectedWeapon slot 0. Each attachment type that
        /// weapon supports gets its tab shown with either the buy button or the selected marker;
        /// unsupported types hide the whole tab and leave its children as they were.
        /// </summary>
        public void InitiliazePrimaryPanel()
        {
            expText.text = _gmPlayer.getPlayerEXP().ToString();

            for (int i = 0; i < 5; i++)              //go throught all the attachments available
            {
                // The int-to-enum cast relies on attachment types 0–4 lining up with the list
                // indexes.
                attachmentType type = (attachmentType)i;
                if (CharacterManager.GetInstance().hasAttachment(type, CharacterManager.GetInstance().selectedWeapon[0].weaponName))
                {
                    bool inUse = _gmPlayer.p_usesAttachment(i);                            // is the attachment beign used by specific weaposn

                    p_WeaponTabs[i].SetActive(true);                                       //activate  tab
                    p_WeaponTabsButton[i].SetActive(!inUse);                               // activate buy button opposite to the state of the attachment
                    p_Selected[i].SetActive(inUse);                                      //activate if accessory is beigin used
                }
                else
                {
                    p_WeaponTabs[i].SetActive(false);                    //deactivate the tab if weapon does not have specific attachment
                }
            }
            InitGem();
        }
        #endregion

        #region S_Attachments
        /*You have couple index of the weapon buyable in the store */
        public void Buy_S_Attachment(int index)
        {
            // Secondary prices: index 0 costs 500 EXP and indexes 1–4 cost 400 each; any other
            // index leaves buy false and reaches the error branch.
            bool buy = false;
            switch (index)
            {
                case 0:
                    if (_gmPlayer.canBuyWithEXP(500))
                    {
                        _gmPlayer.RemoveEXP(500);
                        buy = true;
                    }
                    break;

                case 1:
                    if (_gmPlayer.canBuyWithEXP(400))
                    {
                        _gmPlayer.RemoveEXP(400);
                        buy = true;
                    }
                    break;
                case 2:
                    if (_gmPlayer.canBuyWithEXP(400))
                    {
                        _gmPlayer.RemoveEXP(400);
                        buy = true;
                    }
                    break;
                case 3:
                    if (_gmPlayer.canBuyWithEXP(400))
                    {
                        _gmPlayer.RemoveEXP(400);
                        buy = true;
                    }
                    break;
                case 4:
                    if (_gmPlayer.canBuyWithEXP(400))
                    {
                        _gmPlayer.RemoveEXP(400);
                        buy = true;
                    }
                    break;
            }

            //If you have enough credit buy theweapon, else give error

            if (buy)
            {
                SoundManager.PlayUISound(UISoundTab.Success);
                _gmPlayer.SetSecondaryAttachment(index);
                InitiliazeSecondaryPanel();
            }
            else
            {
                SoundManager.PlayUISound(UISoundTab.Error);
                EXPError.SetTrigger("Error");
            }
        }


        /// <summary>
        /// Same flat 10-gem price and order as the primary gem purchase, applied to the secondary
        /// weapon's attachment.
        /// </summary>
        public void Buy_Gem_S_Attachment(int index)
        {
            if (ResourceManager.GetInstance().canBuyWithGem(10))
            {
                _gmPlayer.SetSecondaryAttachment(index);
                ResourceManager.GetInstance().removeGem(10);
                InitiliazeSecondaryPanel();
                SoundManager.PlayUISound(UISoundTab.Success);

            }
            else
            {
                SoundManager.PlayUISound(UISoundTab.Error);
                gemStoreGO.SetActive(true);
                gemError.SetTrigger("Error");
            }
        }

        /// <summary>
        /// Mirrors InitiliazePrimaryPanel using selectedWeapon slot 1, s_usesAttachment and the s_
        /// lists.
        /// </summary>
        public void InitiliazeSecondaryPanel()
        {
            expText.text = _gmPlayer.getPlayerEXP().ToString();

            for (int i = 0; i < 5; i++)
            {
                attachmentType type = (attachmentType)i;
                /* Like primary     */
                if (CharacterManager.GetInstance().hasAttachment(type, CharacterManager.GetInstance().selectedWeapon[1].weaponName))
                {
                    bool inUse = _gmPlayer.s_usesAttachment(i);

                    s_WeaponTabs[i].SetActive(true);
                    s_WeaponTabsButton[i].SetActive(!inUse);
                    s_Selected[i].SetActive(inUse);
                }
                else
                {
                    s_WeaponTabs[i].SetActive(false);
                }
            }
            InitGem();
        }
        #endregion

        #region Store
        /// <summary>
        /// Chooses between the item list and the nothing-needed view from _gmPlayer.neededInShop(),
        /// then shows only the item tabs still needed.
        /// </summary>
        public void InitializeShop()
        {
            expText.text = _gmPlayer.getPlayerEXP().ToString();

            List <bool> neededInShop = _gmPlayer.neededInShop();
            //initialize to zero                                        
            int timesFalse = 0;
            // Counts the items not needed. [false, true, false] gives 2, not 3, so the viewport
            // opens with only tab 1 shown; [false, false] gives 2 of 2 and switches to allGoodGO.
            // An empty list gives 0 of 0 and also counts as nothing needed.
            for (int i = 0; i < neededInShop.Count; i++)
            {
                if (!neededInShop[i])
                    timesFalse++;
            }

            //if there no needed store index in store tabs shall not be show
            if (timesFalse == neededInShop.Count)
            {
                for (int i = 0; i < neededInShop.Count; i++)
                {
                    shopTabs[i].SetActive(false);
                }

                viewPortGO.SetActive(false);
                allGoodGO.SetActive(true);
            }
            else    //else set active needed store panel
            {
                viewPortGO.SetActive(true);
                allGoodGO.SetActive(false);
                for (int i = 0; i < neededInShop.Count; i++)
                {
                    // Each tab follows its own flag, so an item that is no longer needed
                    // disappears on the next refresh.
                    shopTabs[i].SetActive(neededInShop[i]);
                }
            }
            InitGem();
        }
        #region buy_EXP
        /*Buy item with exp point from ingame*/
        public void Buy_EXP_FromShop(int index)
        {
            // EXP prices: 0 full health for 1500, 1 full stamina for 100, 2 weapon ammo for 400, 3
            // grenade 0 for 960, 4 grenade 1 for 850. Failures play the error sound and EXPError
            // but never show the gem prompt.
            switch (index)
            {
                case 0:
                    if(_gmPlayer.canBuyWithEXP(1500))
                    {
                        _gmPlayer.RemoveEXP(1500);
                        _gmPlayer.setHealthToMaximum();
                        SoundManager.PlayUISound(UISoundTab.Success);
                    }
                    else
                    {
                        SoundManager.PlayUISound(UISoundTab.Error);
                        EXPError.SetTrigger("Error");
                    }
                    break;
                case 1:
                    if (_gmPlayer.canBuyWithEXP(100))
                    {
                        _gmPlayer.RemoveEXP(100);
                        _gmPlayer.setStaminaToMaximum();
                        SoundManager.PlayUISound(UISoundTab.Success);
                    }
                    else
                    {
                        SoundManager.PlayUISound(UISoundTab.Error);
                        EXPError.SetTrigger("Error");
                    }
                    break;
                case 2:
                    if (_gmPlayer.canBuyWithEXP(400))
                    {
                        _gmPlayer.RemoveEXP(400);
                        _gmPlayer.GiveWeaponsAmmo();
                        SoundManager.PlayUISound(UISoundTab.Success);
                    }
                    else
                    {
                        SoundManager.PlayUISound(UISoundTab.Error);
                        EXPError.SetTrigger("Error");
                    }
                    break;
                case 3:
                    if (_gmPlayer.canBuyWithEXP(960))
                    {
                        _gmPlayer.RemoveEXP(960);
                        _gmPlayer.GiveGrenade(0);
                        SoundManager.PlayUISound(UISoundTab.Success);
                    }
                    else
                    {
                        SoundManager.PlayUISound(UISoundTab.Error);
                        EXPError.SetTrigger("Error");
                    }
                    break;
                case 4:
                    if (_gmPlayer.canBuyWithEXP(850))
                    {
                        _gmPlayer.RemoveEXP(850);
                        _gmPlayer.GiveGrenade(1);
                        SoundManager.PlayUISound(UISoundTab.Success);
                    }
                    else
                    {
                        SoundManager.PlayUISound(UISoundTab.Error);
                        EXPError.SetTrigger("Error");
                    }
                    break;
            }
            // Runs after every call, whether it succeeded, failed or matched no index, so the tab
            // list and EXP text show the state after the purchase.
            InitializeShop();
        }
        #endregion

        /// <summary>
        /// Gem prices for the same five items: 100, 10, 10, 55 and 55. A shortfall also shows
        /// gemStoreGO, from which GotoGemStore leads to the IAP panel.
        /// </summary>
        public void Buy_GEM_FromShop(int index)
        {
            switch (index)
            {
                case 0:
                    if(ResourceManager.GetInstance().canBuyWithGem(100))
                    {
                        ResourceManager.GetInstance().removeGem(100);
                        _gmPlayer.setHealthToMaximum();
                        SoundManager.PlayUISound(UISoundTab.Success);
                    }
                    else
                    {
                        SoundManager.PlayUISound(UISoundTab.Error);
                        gemError.SetTrigger("Error");
                        gemStoreGO.SetActive(true);
                    }
                    break;
                case 1:
                    if (ResourceManager.GetInstance().canBuyWithGem(10))
                    {
                        ResourceManager.GetInstance().removeGem(10);
                        _gmPlayer.setStaminaToMaximum();
                        SoundManager.PlayUISound(UISoundTab.Success);
                    }
                    else
                    {
                        SoundManager.PlayUISound(UISoundTab.Error);
                        gemError.SetTrigger("Error");
                        gemStoreGO.SetActive(true);
                    }
                    break;
                case 2:
                    if (ResourceManager.GetInstance().canBuyWithGem(10))
                    {
                        ResourceManager.GetInstance().removeGem(10);
                       _gmPlayer.GiveWeaponsAmmo();
                       SoundManager.PlayUISound(UISoundTab.Success);
                    }
                    else
                    {
                        SoundManager.PlayUISound(UISoundTab.Error);
                        gemError.SetTrigger("Error");
                        gemStoreGO.SetActive(true);
                    }
                    break;
                case 3:
                    if (ResourceManager.GetInstance().canBuyWithGem(55))
                    {
                        ResourceManager.GetInstance().removeGem(55);
                        _gmPlayer.GiveGrenade(0);
                        SoundManager.PlayUISound(UISoundTab.Success);
                    }
                    else
                    {
                        gemError.SetTrigger("Error");
                        gemStoreGO.SetActive(true);
                        SoundManager.PlayUISound(UISoundTab.Error);
                    }
                    break;
                case 4:
                    if (ResourceManager.GetInstance().canBuyWithGem(55))
                    {
                        ResourceManager.GetInstance().removeGem(55);
                        _gmPlayer.GiveGrenade(1);
                        SoundManager.PlayUISound(UISoundTab.Success);
                    }
                    else
                    {
                        SoundManager.PlayUISound(UISoundTab.Error);
                        gemError.SetTrigger("Error");
                        gemStoreGO.SetActive(true);
                    }
                    break;
            }
            InitializeShop();
        }
        #endregion

        /// <summary>
        /// The prompt is hidden before the IAP panel opens, so it is not still showing when the
        /// player comes back.
        /// </summary>
        public void GotoGemStore()
        {
            gemStoreGO.SetActive(false);
            _iap.OpenIAP_Panel();
        }

        private void InitGem()
        {
            // Reads the current gem balance; the refresh methods call this after each purchase, so
            // the number follows spending.
            gemAmount.text = ResourceManager.GetInstance().Gem.ToString();
        }

        /// <summary>
        /// Order on open: input on, root shown, upgrade flag cleared, tab 0 shown, stats drawn,
        /// then Time.timeScale 0 pauses time-scaled gameplay while the menu is up.
        /// </summary>
        public void OpenUpgradeManager()
        {
            rayCaster.enabled = true;
            panelHolder.SetActive(true);
            // A stat upgrade made on any tab while the menu is open is reported when it closes.
            upgraded = false;
            OpenPanel(0);
            InitializePlayerText();
            Time.timeScale = 0;
            SoundManager.PlayUISound(UISoundTab.ButtonClick);
        }

        /// <summary>
        /// Resetting currentTab lets the next OpenPanel(0) run; timeScale goes back to 1 whatever
        /// it was before the menu opened.
        /// </summary>
        public void CloseUpgradeManager()
        {
            rayCaster.enabled = false;
            currentTab = -1;
            Time.timeScale = 1;
            panelHolder.SetActive(false);
            // Tells the player whether a stat upgrade happened since the menu opened.
            _gmPlayer.UpgradePanaleClose(upgraded);
            SoundManager.PlayUISound(UISoundTab.ButtonClick);
        }

        /// <summary>
        /// Returns null until an UpgradeManager has run Awake.
        /// </summary>
        public static UpgradeManager GetInstance()
        {
            return _instance;
        }
    }
