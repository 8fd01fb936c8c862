/*
 * Drives the main menu: it switches panels behind a fade, shows messages, opens social pages, and
 * runs the character, weapon and attachment shop. OpenSelectorView picks which selector is open.
 * Update then polls SelectionUIManager every frame for the focused item, records its name, and
 * sets the select and buy buttons from unlock state, selection state and cost. The select and buy
 * handlers act on those recorded names, and the attachment handlers act on selectedWeapon, which
 * ShowUpgrade sets. Purchases check and deduct gold through MP_ResourceManager before unlocking,
 * and open the in-app purchase window when gold is short.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

[Serializable]
public class menuOption
{
    public menuType _menuType;
    public GameObject holder;

    /// <summary>
    /// Gives the enum name as the option's text form.
    /// </summary>
    public override string ToString()
    {
        return _menuType.ToString();
    }
}

[Serializable]
public class ErrorGameObject
{
    /// <summary>
    /// Shown by showUserError, which also re-enables the name input below.
    /// </summary>
    public GameObject registerError;
    public InputField userName;
}

[Serializable]
public class FadeUI
{
    public GameObject fade;
    public GameObject blackFade;
}

public class MP_MenuManager : MonoBehaviour {

    #region Fields
    private PhotonConnection p_Connector;
    private MP_MainSceneManager sceneManager;
    private MP_SelectionManager weaponSelector;
    private MP_SelectionManager mp_selector;
    private static MP_MenuManager instance;
    /// <summary>
    /// True while the app is paused or unfocused; the social-page coroutines read it to tell
    /// whether a native app opened.
    /// </summary>
    private bool mIsAppLeft = false;
    #endregion

    #region Variables
    [Header("General Menu Var")]
    public GameObject fade;
    public FadeUI allFade;
    public ErrorGameObject errorObject;
    public GameObject settingsGameobject;
    public GameInformationPanel gameInfoPanel;

    [Tooltip("MenuOPtion")]
    public List<menu> mpMenusUI = new List<menu>();

    //---------[BUY]-------------- //
    public UnityEvent characterBuyEvent;
    public UnityEvent weaponBuyEvent;

    //--------[SELECT]------------ //
    public bool characterOpen;
    public bool s_weaponOpen;
    public bool p_weaponOpen;

    /// <summary>
    /// Names of the items under focus, refreshed every frame by Update while their selector is
    /// open; the buy and select handlers act on these names.
    /// </summary>
    public string selectedCharacter;
    public string selectedPrimaryWep;
    public string selectedSecondaryWep;
    /// <summary>
    /// Weapon whose attachments are being edited, set by ShowUpgrade.
    /// </summary>
    public string selectedWeapon;
    /// <summary>
    /// Attachment type remembered by showUnlockAttachment for a later UnlockAttachment call.
    /// </summary>
    private MP_attachmentType selectedATT;

    //---[MISC.]--//
    private MP_MenuHelper m_Helper;
    #endregion
    //-------------------------------------------------------------------------------------------------------------------

    #region MonoBehaviours
    void Awake()
    {
        // Cached in Awake; MP_MenuHelper must sit on the same GameObject for messages and settings
        // to work.
        p_Connector = PhotonConnection.GetInstance();
        m_Helper = GetComponent<MP_MenuHelper>();
        instance = this;
    }

    void Update()
    {
        #region Character and Weapon Selector
        // The branches are exclusive and checked in this order, and OpenSelectorView keeps at most
        // one flag true. Characters pass a cost of -1 to the button state, while weapons pass
        // their gold cost.
        if (characterOpen)
        {
            selectedCharacter = SelectionUIManager.GetInstance().getSelectedCharacter("CHA");
            bool isSelected = MP_CharacterManager.GetInstance().isSelected(selectedCharacter);
            bool isUnlocked = MP_CharacterManager.GetInstance().getCharacter(selectedCharacter).isUnlocked;
            SelectionUIManager.GetInstance().setButtonState("CHA", isUnlocked, isSelected, -1);
        }

        else if (p_weaponOpen)
        {
            selectedPrimaryWep = SelectionUIManager.GetInstance().getSelectedCharacter("PWEP");
            bool isSelected = MP_WeaponInfoManager.GetInstance().isSelectedPrimary(selectedPrimaryWep);
            bool isUnlocked = MP_WeaponInfoManager.GetInstance().isUnlocked(selectedPrimaryWep);
            int wepCost = MP_WeaponInfoManager.GetInstance().getWeaponCost(selectedPrimaryWep);
            SelectionUIManager.GetInstance().setButtonState("PWEP", isUnlocked, isSelected, wepCost);
        }

        else if (s_weaponOpen)
        {
            selectedSecondaryWep = SelectionUIManager.GetInstance().getSelectedCharacter("SWEP");
            bool isSelected = MP_WeaponInfoManager.GetInstance().isSelectedSecondary(selectedSecondaryWep);
            bool isUnlocked = MP_WeaponInfoManager.GetInstance().isUnlocked(selectedSecondaryWep);
            int wepCost = MP_WeaponInfoManager.GetInstance().getWeaponCost(selectedSecondaryWep);
            SelectionUIManager.GetInstance().setButtonState("SWEP", isUnlocked, isSelected, wepCost);
        }
        #endregion
    }

    void OnApplicationPause(bool inIsPause)
    {
        // Pause and focus write the same flag, so either pausing or losing focus counts as leaving
        // the app.
        mIsAppLeft = inIsPause;
    }

    void OnApplicationFocus(bool hasFocus)
    {
        mIsAppLeft = !hasFocus;
    }
    #endregion

    #region Menu Navigation
    public void showUserError()
    {
        errorObject.registerError.SetActive(true);
        ActiveUserNameInput();
    }

    public void ActiveUserNameInput()
    {
        errorObject.userName.interactable = true;
        errorObject.userName.ActivateInputField();
    }

    public void ChangeWindow(string menuType)
    {
        Fade();
        // Activates every menu whose type matches and deactivates all others, so a name with no
        // match hides every menu. This overload compares the text against the enum's name.
        for (int i = 0; i < mpMenusUI.Count; ++i)
        {
            if (mpMenusUI[i]._menuType.ToString() == menuType)
            {
                mpMenusUI[i].go.SetActive(true);
                continue;
            }
            mpMenusUI[i].go.SetActive(false);
        }
    }


    public void ChangeWindow(menuType mType)
    {
        Fade();
        for (int i = 0; i < mpMenusUI.Count; ++i)
        {
            if (mpMenusUI[i]._menuType == mType)
            {
                mpMenusUI[i].go.SetActive(true);
                continue;
            }
            mpMenusUI[i].go.SetActive(false);
        }
    }

    public void ShowMessage(string message)
    {
        m_Helper.messageText.text = message;
        m_Helper.messagePanelGO.SetActive(true);
    }

    public void RemoveMessage()
    {
        m_Helper.messagePanelGO.SetActive(false);
        // Closing the message also notifies AuthManager.
        AuthManager.Instance.MessageClicked();
    }

    public void Fade()
    {
        // Turning the fade object off and then on re-runs its enable callbacks, so the fade
        // replays even when it was already active.
        allFade.fade.SetActive(false);
        allFade.fade.SetActive(true);
    }

    public void blackFade()
    {
        allFade.blackFade.SetActive(true);
    }

    public void removeBlackFade()
    {
        allFade.blackFade.SetActive(false);
    }

    public void OpenSelectorView(int index)
    {
        // All flags are cleared first, so index 0, 1 or 2 opens exactly one selector and any other
        // index closes them all.
        characterOpen = false;
        p_weaponOpen = false;
        s_weaponOpen = false;

        switch(index)
        {
            case 0:
                characterOpen = true;
                break;
            case 1:
                p_weaponOpen = true;
                break;
            case 2:
                s_weaponOpen = true;
                break;
        }
    }

    public void OpenFacebookPage()
    {
        // The coroutine is started by its name string, so this string must match the method name.
        StartCoroutine("OpenFacebook");
    }

    public void OpenTwitterPage()
    {
        StartCoroutine("OpenTwitter");
    }

    public void OpenYoutubePage()
    {
        Application.OpenURL("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID?&ab_channel=ExampleStudio");
    }

    IEnumerator OpenFacebook()
    {
        // Tries the native app link first and waits one second. If the app lost focus meanwhile,
        // the link is taken as opened and only the flag is reset; otherwise the web page is
        // opened.
        Application.OpenURL("fb://profile/000000000000000");
        yield return new WaitForSeconds(1.0f);
        if (mIsAppLeft == true)
        {
            mIsAppLeft = false;
        }
        else
        {
            Application.OpenURL("http://www.facebook.com/ExampleStudio");
        }
    }

    IEnumerator OpenTwitter()
    {
        // Same app-link-then-web fallback as OpenFacebook.
        Application.OpenURL("twitter:///user?screen_name=ExampleStudio");
        yield return new WaitForSeconds(1.0f);
        if (mIsAppLeft == true)
        {
            mIsAppLeft = false;
        }
        else
        {
            Application.OpenURL("http://www.twitter.com/ExampleStudio");
        }
    }

    #endregion
    //-------------------------------------------------------------------------------------------------------------
    #region Weapon and Character Handlers
    public void SelectCharacter()
    {
        // Locked characters are ignored, and the selector stays open in that case.
        if (MP_CharacterManager.GetInstance().getCharacter(selectedCharacter).isUnlocked)
        {
            MP_CharacterManager.GetInstance().setCharacter(selectedCharacter);
            SelectionUIManager.GetInstance().Exit();
        }
    }

    public void BuyCharacter()
    {
        // Characters cost a fixed 1000 gold. On success, gold is deducted before the unlock,
        // listeners are invoked, and the character is selected. When gold is short, the buy panel
        // closes and the in-app purchase window opens.
        if (MP_ResourceManager.GetInstance().canBuyWithGold(1000) == true)
        {
            MP_ResourceManager.GetInstance().removeVirtualCurrency(VirtualCurrency.Gold, 1000, true);
            MP_CharacterManager.GetInstance().unlockCharacter(selectedCharacter);
            characterBuyEvent.Invoke();
            SelectCharacter();
            SelectionUIManager.GetInstance().Exit();
        }
        else
        {
            SelectionUIManager.GetInstance().CloseBuyPanel();
            SelectionUIManager.GetInstance().OpenIAPWindow();
        }
    }


    public void SelectPrimaryWeapon()
    {
        if (MP_WeaponInfoManager.GetInstance().getWeapon(selectedPrimaryWep).unlocked)
        {
            MP_WeaponInfoManager.GetInstance().setPrimaryWeapon(selectedPrimaryWep);
        }
    }

    public void SelectSecondaryWeapon()
    {
        if (MP_WeaponInfoManager.GetInstance().getWeapon(selectedSecondaryWep).unlocked)
        {
            MP_WeaponInfoManager.GetInstance().setSecondaryWeapon(selectedSecondaryWep);
        }
    }

    public void BuyWeapon(int index)
    {
        // Index 0 buys selectedPrimaryWep and any other value buys selectedSecondaryWep, each at
        // its listed cost. The buy panel is closed whether or not the purchase succeeds.
        if(index == 0)
        {
            int priceAmount = MP_WeaponInfoManager.GetInstance().getWeaponCost(selectedPrimaryWep);
            if (MP_ResourceManager.GetInstance().canBuyWithGold(priceAmount) == true)
            {
                MP_ResourceManager.GetInstance().removeVirtualCurrency(VirtualCurrency.Gold, priceAmount, true);
                MP_WeaponInfoManager.GetInstance().unlockWeapon(selectedPrimaryWep);
                SelectPrimaryWeapon();
                weaponBuyEvent.Invoke();
                SelectionUIManager.GetInstance().ClosePanel();
            }

            else
            {
                SelectionUIManager.GetInstance().OpenIAPWindow();
                Debug.Log("Not enough Gold");
            }
            SelectionUIManager.GetInstance().CloseBuyPanel();
        }

        else
        {
            int priceAmount = MP_WeaponInfoManager.GetInstance().getWeaponCost(selectedSecondaryWep);
            if (MP_ResourceManager.GetInstance().canBuyWithGold(priceAmount) == true)
            {
                MP_ResourceManager.GetInstance().removeVirtualCurrency(VirtualCurrency.Gold, priceAmount, true);
                MP_WeaponInfoManager.GetInstance().unlockWeapon(selectedSecondaryWep);
                SelectSecondaryWeapon();
                weaponBuyEvent.Invoke();
                SelectionUIManager.GetInstance().ClosePanel();

            }
            else
            {
                SelectionUIManager.GetInstance().OpenIAPWindow();
                Debug.Log("Not enough Gold");
            }
            SelectionUIManager.GetInstance().CloseBuyPanel();
        }
    }

    public void SelectOrBuy(int _index)
    {
        #region HACK
        // The button index is cast to the attachment type, so button order must match the enum
        // values. An unlocked attachment toggles its selection and refreshes the gun and the
        // selector UI; a locked one opens the unlock panel.
        MP_attachmentType _attType = (MP_attachmentType)_index;
        if (MP_WeaponInfoManager.GetInstance().hasUnlockedAttachment(selectedWeapon,_attType))
        {
            MP_WeaponInfoManager.GetInstance().SelectOrDeselect(selectedWeapon, _attType);

            //Update Gun
            SelectionUIManager.GetInstance().UpdateAttachment(selectedWeapon);
            //Update UI
            SelectionUIManager.GetInstance().UpdateSelectorUI();
        }
        else
        {
            showUnlockAttachment(_attType);                       
        }
        #endregion
    }

    public void UnlockAttachment()
    {
        //get and check gold value
        if (MP_ResourceManager.GetInstance().canBuyWithGold(350) == true)
        {
            //removegold
            MP_ResourceManager.GetInstance().removeVirtualCurrency(VirtualCurrency.Gold, 350,true);
            // Fixed price of 350 gold. The type unlocked is whatever showUnlockAttachment last
            // stored in selectedATT.
            MP_WeaponInfoManager.GetInstance().unlockAttachment(selectedWeapon, selectedATT);
            //update UI
            SelectionUIManager.GetInstance().UpdateAttachment(selectedWeapon);
            //close panel
            SelectionUIManager.GetInstance().CloseUnlockAttachmentPanel();
        }

        else
        {
            Debug.Log("Not enough Money");
            SelectionUIManager.GetInstance().OpenIAPWindow();
            // When gold is short, the purchase window opens and the unlock prompt closes.
            SelectionUIManager.GetInstance().closeUnlockBuy();
        }      
    }

    public void showUnlockAttachment(MP_attachmentType attType)
    {
        selectedATT = attType;
        SelectionUIManager.GetInstance().OpenUnlockAttachment((int)attType);
    }

    public void CloseAttachmentPanel()
    {
        SelectionUIManager.GetInstance().CloseUnlockAttachmentPanel();
    }

    public void ShowUpgrade(int _index)
    {
        if (_index == 0)
        {
            // Index 0 edits the primary weapon and any other value the secondary. The choice is
            // stored in selectedWeapon for SelectOrBuy and UnlockAttachment.
            SelectionUIManager.GetInstance().UpdateAttachment(selectedPrimaryWep);
            selectedWeapon = selectedPrimaryWep;
        }

        else
        {
            SelectionUIManager.GetInstance().UpdateAttachment(selectedSecondaryWep);
            selectedWeapon = selectedSecondaryWep;
        }
    }

    public void closeUpgrade()
    {
        SelectionUIManager.GetInstance().closeAttachment();
    }
    #endregion
    //-------------------------------------------------------------------------------------------------------------
    public void ToggleSoundMusic()
    {
        // Only refreshes the panel's text and controls from the stored settings.
        m_Helper.Set_SettingsVal();
    }

    public void OpenSettings(bool open)
    {
        settingsGameobject.SetActive(open);
        m_Helper.Set_SettingsVal();
    }

    public static MP_MenuManager GetInstance()
    {
        return instance;
    }
}
