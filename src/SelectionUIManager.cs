/*
 * Runs a singleton menu that opens one named main selector at a time and manages the
 * primary-weapon sub-selectors, the two navigation objects, the stats sliders and the buy,
 * attachment and IAP panels. Open_Main_Selector switches views by name and resets currIndex to -1.
 * Set_PrimaryWeapon_AtiveSelector opens a sub-selector, records it in currOpen and currIndex, and
 * hides the "PWEP" main selector. Queries that take "PWEP" are routed to the sub-selector in
 * currOpen, and UpdateSelectorUI uses currIndex to choose between a sub-selector and "SWEP".
 * OpenBuyPanel stores an index that Buy later uses, and ClosePanel clears it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class SelectionUIManager : MonoBehaviour
{
    
    public List<SelectorGO> mainSelectors;
    public List<SelectorGO> p_Wep_selectorGO;
    public List<GameObject> navigationGO;
    public SelectorPanelOption selectorPanelOption;
    public SelectorAttachment selectorAttachment;
    public GameObject holder;
    public GameObject statsGO;
    
    public Slider mobility;
    public Slider damageStat;
    public Slider rangeStat;
    public Slider accuracyStat;
    public Slider fireRateStat;


    //instances
    private static SelectionUIManager instance;//private attr  

    /// <summary>
    /// Holds the name of the sub-selector last opened by Set_PrimaryWeapon_AtiveSelector;
    /// getSelectedCharacter and setButtonState look it up when given "PWEP".
    /// </summary>
    private string currOpen;

    /// <summary>
    /// Holds -1 after a main selector opens, so UpdateSelectorUI falls back to "SWEP"; it starts at
    /// 0 before anything has been opened.
    /// </summary>
    private int currIndex;//keep track of index
    /// <summary>
    /// Remains -1 while no buy panel is open, and Buy ignores that value.
    /// </summary>
    private int panelIndex = -1;
    private void Awake()
    {
        Initialize();
    }
    /// <summary>
    /// Sets the static instance and hides the holder, all selectors, panels and stats.
    /// CloseIAPWindow calls ClosePanel again, so panelIndex ends at -1.
    /// </summary>
    public void Initialize()
    {
        instance = this;
        holder.SetActive(false);
        Deactivate_All_PrimaryWeapon__Selector();
        Deactive_All_Main_Selector();
        ClosePanel();
        CloseIAPWindow();
        statsGO.SetActive(false);

    }
    /// <summary>
    /// Hides only the holder, unlike Exit, which also fades, resets the view, closes panels and
    /// hides stats.
    /// </summary>
    [AdvancedInspector.Inspect()]

    void DisbaleAll()
    {
        holder.SetActive(false);
    }
    /// <summary>
    /// processUI(-1, true) passes -1 straight through, because only index 1 is remapped.
    /// </summary>
    public void Exit()
    {

        
        MP_MenuManager.GetInstance().Fade();
        holder.SetActive(false);
        processUI(-1, true);
        ClosePanel();
        statsGO.SetActive(false);
    }
    /// <summary>
    /// Shows the selector whose name matches and hides any other selector still flagged active. If
    /// no name matches, the holder is still shown and the view is not changed. For example, a match
    /// at index 2 opens view 2, while a match at index 1 opens view -1.
    /// </summary>
    public void Open_Main_Selector(string _name)
    {
        holder.SetActive(true);
        CloseIAPWindow();
        MP_MenuManager.GetInstance().Fade();
        for (int a = 0; a < mainSelectors.Count; a++)
        {
            if (mainSelectors[a].name == _name)
            {
                currIndex = -1;
                // "PWEP" skips its own open event, because each primary-weapon sub-selector
                // invokes its own event when opened.
                if (mainSelectors[a].name != "PWEP")
                {
                    mainSelectors[a].openEvent.Invoke();
                }
               
                Deactivate_All_PrimaryWeapon__Selector();
                processNavigation(mainSelectors[a].navOption);
                processUI(a, true);
                mainSelectors[a].active = true;
                mainSelectors[a].go.SetActive(true);
                statsGO.SetActive(mainSelectors[a].hasStats);

            }
            else
            {
                // Only selectors flagged active are hidden, so the flag must stay in step with the
                // GameObject's state.
                if (mainSelectors[a].active)
                {
                    mainSelectors[a].active = false;
                    mainSelectors[a].go.SetActive(false);
                }

            }
        }
    }
    void Deactive_All_Main_Selector()
    {
        for(int a = 0;a < mainSelectors.Count; a++)
        {
            mainSelectors[a].active = false;
            mainSelectors[a].go.SetActive(false);
        }
            Deactivate_All_PrimaryWeapon__Selector();
    }
    /// <summary>
    /// Returns the first selector with that name, or null. Callers here use the result without a
    /// null check, so "PWEP" and "SWEP" must be present in mainSelectors.
    /// </summary>
    SelectorGO get_Main_Selector(string _name)
    {
        for (int a = 0; a < mainSelectors.Count; a++)
        {
            if (mainSelectors[a].name ==_name)
            {
                return mainSelectors[a];
            }
        }
        return null;
    }
    

    public void processNavigation(SelectorGO.NavigationOption nav)
    {
        SetNav((int)nav);
    }
    /// <summary>
    /// Only index 1 with mainSelector true is remapped, to -1. So the main selector at position 1 opens with
    /// view -1, while its sub-selectors pass (1, false) and open view 1.
    /// </summary>
    void processUI(int index,bool mainSelector)
    {
        if(index == 1 && mainSelector)
        {
            MP_MenuManager.GetInstance().OpenSelectorView(-1);
        }
        else
        {
            MP_MenuManager.GetInstance().OpenSelectorView(index);
        }
    }

    /// <summary>
    /// Maps 0 to neither object, 1 to the first only, 2 to the second only and 3 to both; any other
    /// value leaves both unchanged. navigationGO needs at least two entries.
    /// </summary>
    void SetNav(int index)
    {
        
        if (index == 1)
        {

            navigationGO[0].SetActive(true);
            navigationGO[1].SetActive(false);
        }
        else if (index == 2)
        {

            navigationGO[0].SetActive(false);
            navigationGO[1].SetActive(true);
        }
        else if (index == 3)
        {

            navigationGO[0].SetActive(true);
            navigationGO[1].SetActive(true);
        }
        else if (index == 0)
        {

            navigationGO[0].SetActive(false);
            navigationGO[1].SetActive(false);

        }
    }
    public void PrimaryWeapon_Back()
    {
        Deactivate_All_PrimaryWeapon__Selector();
        Open_Main_Selector("PWEP");
    }

    /// <summary>
    /// Shows the sub-selector whose name matches, hides the rest and records the match's name and
    /// index. It then opens view 1, because processUI remaps 1 only when mainSelector is true.
    /// </summary>
    public void Set_PrimaryWeapon_AtiveSelector(string selectorName)
    {
        
        MP_MenuManager.GetInstance().Fade();
        for (int a = 0; a < p_Wep_selectorGO.Count; a++)
        {

            if (p_Wep_selectorGO[a].name == selectorName)
            {
                p_Wep_selectorGO[a].go.SetActive(true);
                p_Wep_selectorGO[a].active = true;
                p_Wep_selectorGO[a].openEvent.Invoke();
                currOpen = p_Wep_selectorGO[a].name;
                statsGO.SetActive(p_Wep_selectorGO[a].hasStats);
                currIndex = a;
            }
            else
            {
                p_Wep_selectorGO[a].go.SetActive(false);
                p_Wep_selectorGO[a].active = false;
            }
        }
        processUI(1, false);
        processNavigation(SelectorGO.NavigationOption.Both);
        // Only the GameObject is hidden and the "PWEP" active flag stays set, so the next
        // Open_Main_Selector call with another name still runs its hide branch for it.
        if (get_Main_Selector("PWEP").go.activeInHierarchy)
        {
            get_Main_Selector("PWEP").go.SetActive(false);
           
        }
        
    }
    void Deactivate_All_PrimaryWeapon__Selector()
    {
        for (int a = 0; a < p_Wep_selectorGO.Count; a++)
        {
            
            p_Wep_selectorGO[a].go.SetActive(false);
            p_Wep_selectorGO[a].active = false;

        }
    }
    SelectorGO getPrimarySelector(string _name)
    {
        for (int a = 0; a < p_Wep_selectorGO.Count; a++)
        {
            if (p_Wep_selectorGO[a].name == _name)
            {
                return p_Wep_selectorGO[a];
            }
        }
        return null;
    }
    /// <summary>
    /// Refreshes every primary-weapon sub-selector plus the "SWEP" main selector.
    /// </summary>
    public void UpdateWeaponState()
    {
        for (int a = 0; a < p_Wep_selectorGO.Count; a++)
        {
                p_Wep_selectorGO[a].selectionM.UpdateWeaponState();
        }
        get_Main_Selector("SWEP").selectionM.UpdateWeaponState();
    }
    public string getSelectedCharacter(string navOption)
    {
        if (navOption == "PWEP")
        {
            return getPrimarySelector(currOpen).selectionM.getCurrentCharacter();
        }
        else
        {

            return get_Main_Selector(navOption).selectionM.getCurrentCharacter();
        }
    }
    /// <summary>
    /// For "PWEP" the cost is always written. For other selectors a cost of zero or less leaves the
    /// previously shown cost in place.
    /// </summary>
    public void setButtonState(string navOption, bool unlocked, bool Selected, int cost)
    {
        if (navOption == "PWEP")
        {
            MP_SelectionManager sM = getPrimarySelector(currOpen).selectionM;
            sM.SetButtonState(unlocked,Selected);
            sM.setCost(cost);
        }
        else
        {


            MP_SelectionManager sM = get_Main_Selector(navOption).selectionM;
            sM.SetButtonState(unlocked,Selected);
            if (cost > 0) sM.setCost(cost);
        }
    }


    /// <summary>
    /// Copies the weapon's stats into the sliders; a Slider clamps each value to its own min and
    /// max range.
    /// </summary>
    public void updateStats(string wepName)
    {
        MP_WeaponInfo info = MP_WeaponInfoManager.GetInstance().getWeaponInfo(wepName);
        mobility.value = info.mobility;
        damageStat.value = info.infoDamageAmount;
        rangeStat.value = info.range;
        accuracyStat.value = info.infoAccuracy;
        fireRateStat.value = info.fireRate;
    }

    #region Panel Functions
    /// <summary>
    /// The index picks the purchase that Buy performs.
    /// </summary>
    public void OpenBuyPanel(int index)
    {
        closeAllPanels();
        selectorPanelOption.IAPPanel.SetActive(false);
        selectorPanelOption.panelHolder.SetActive(true);
        selectorPanelOption.buyPanel.SetActive(true);
        panelIndex = index;

    }
    public void ClosePanel()
    {
        selectorPanelOption.panelHolder.SetActive(false);
        closeAllPanels();
        panelIndex = -1;

    }
    /// <summary>
    /// Hides only the buy panel; panelHolder stays visible and panelIndex is kept.
    /// </summary>
    public void CloseBuyPanel()
    {

        selectorPanelOption.buyPanel.SetActive(false);
    }
    void closeAllPanels()
    {
        selectorPanelOption.buyAttachmentPanel.SetActive(false);
        selectorPanelOption.buyPanel.SetActive(false);
        selectorPanelOption.upgradePanel.SetActive(false);
        selectorPanelOption.IAPPanel.SetActive(false);
    }
    /// <summary>
    /// Index 0 buys a character, while indexes 1 and 2 buy weapons 0 and 1 (panelIndex minus one).
    /// Other values, including -1 after ClosePanel, do nothing.
    /// </summary>
    public void Buy()
    {
        switch (panelIndex)
        {
            case 0:
                MP_MenuManager.GetInstance().BuyCharacter();
                break;
            case 1:
                MP_MenuManager.GetInstance().BuyWeapon(panelIndex - 1);
                break;
            case 2:
                MP_MenuManager.GetInstance().BuyWeapon(panelIndex - 1);
                break;
            default:
                break;
        }
    }

    #endregion
    #region Attachment Functions
    /// <summary>
    /// index must be valid for both attachmentNames and attachmentDescriptions.
    /// </summary>
    public void OpenUnlockAttachment(int index)
    {
        closeAllPanels();
        selectorPanelOption.IAPPanel.SetActive(false);
        selectorPanelOption.panelHolder.SetActive(true);
        selectorPanelOption.buyAttachmentPanel.SetActive(true);

        selectorAttachment.attachmentName.text= selectorAttachment.attachmentNames[index];
        selectorAttachment.attachmentDescription.text = selectorAttachment.attachmentDescriptions[index];
    }
    public void CloseUnlockAttachmentPanel()
    {
        selectorPanelOption.panelHolder.SetActive(false);
        selectorPanelOption.buyAttachmentPanel.SetActive(false);
        closeAllPanels();
    }

    public void closeUnlockBuy()
    {
        selectorPanelOption.buyAttachmentPanel.SetActive(false);
    }
    public void closeAttachment()
    {
        closeAllPanels();
        selectorPanelOption.panelHolder.SetActive(false);
        selectorAttachment.attachmentPanel.SetActive(false);
    }
    /// <summary>
    /// Refreshes the attachments of the open primary-weapon sub-selector, or those of "SWEP" when a
    /// main selector was opened last.
    /// </summary>
    public void UpdateSelectorUI()
    {
         

        if(currIndex != -1)
        {
            p_Wep_selectorGO[currIndex].selectionM.UpdateAttachments();
        }
        else
        {
            get_Main_Selector("SWEP").selectionM.UpdateAttachments();
        }
    }
    /// <summary>
    /// Loops over attachmentsGO, so attachInfo and the locked, unlocked and selected lists need at
    /// least that many entries at matching indexes. Entries without an attachment are hidden, and
    /// the lock, unlock and selected markers show the state of the others.
    /// </summary>
    public void UpdateAttachment(string weaponName)
    {
        selectorAttachment.attachmentPanel.SetActive(true);

        MP_Weapon weapon = MP_WeaponInfoManager.GetInstance().getWeapon(weaponName);
        List<MP_WeaponAttachmentInfo> attachInfo = MP_WeaponInfoManager.GetInstance().getAttachmentInfo(weaponName);
        //now check for owned stats
        selectorAttachment.selectedAmount.text = MP_WeaponInfoManager.GetInstance().getSelectedAttachmentAmount(weaponName).ToString();

        for (int a = 0;a < selectorAttachment.attachmentsGO.Count; a++)
        {

            if (attachInfo[a].hasAttachment)
            {
                bool selected = attachInfo[a].selected;
                bool unlocked = attachInfo[a].unlocked;
                // Activates the entry only when it is inactive in the hierarchy; otherwise it is
                // left as it is.
                if(!selectorAttachment.attachmentsGO[a].activeInHierarchy)
                    selectorAttachment.attachmentsGO[a].SetActive(true);
                selectorAttachment.attachmentsLockedGO[a].SetActive(!unlocked);
                selectorAttachment.attachmentsUnlockGO[a].SetActive(unlocked);
                selectorAttachment.attachmentsSelected[a].SetActive(selected);
            }
            else
            {
                selectorAttachment.attachmentsGO[a].SetActive(false);
            }
        }
    }
    #endregion
    #region IAP Functions
    public void OpenIAPWindow()
    {
        selectorPanelOption.IAPPanel.SetActive(true);

        
    }
    /// <summary>
    /// Also calls ClosePanel, which hides panelHolder and resets panelIndex.
    /// </summary>
    public void CloseIAPWindow()
    {
        selectorPanelOption.IAPPanel.SetActive(false);
        ClosePanel();
    }
    /// <summary>
    /// Switches the menu to the gold IAP window, then closes the local IAP and buy panels.
    /// </summary>
    public void OpenIAP()
    {

        MP_MenuManager.GetInstance().ChangeWindow(menuType.GoldIAP);
        CloseIAPWindow();
    }
    #endregion
    #region Instances
    /// <summary>
    /// Returns the object on which Initialize last ran, or null if none has run.
    /// </summary>
    public static SelectionUIManager GetInstance()
    {//Instance Get
        return instance;
    }
    #endregion
}
