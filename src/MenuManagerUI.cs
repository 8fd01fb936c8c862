/*
 * Drives the main menu screen. It opens and closes the character, weapon, settings, shop, unlock
 * and gift panels, and it shows gold, gem, best-day and audio values. It turns button presses into
 * selections and purchases through CharacterManager and ResourceManager. While a character or
 * weapon view is open, Update polls the selection managers every frame and stores the item under
 * the cursor in selectedCharacter, selectedWeapon or secondarySelectedWeapon; the public Select
 * and Unlock handlers then act on those stored names. Currency labels follow ResourceManager
 * through its static OnRepresh event, which Start subscribes to and OnDestroy removes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using AdvancedInspector;
public class MenuManagerUI : MonoBehaviour {

    [Tab(TabEnum.First)]
    public GameObject settingsViewGO;
    [Tab(TabEnum.First)]
    public GameObject gemViewGO;
    [Tab(TabEnum.First)]
    public GameObject goldViewGO;
    [Tab(TabEnum.First)]
    public GameObject inappInfoGO;
    [Tab(TabEnum.First)]
    public GameObject gotoStoreGo;
    [Tab(TabEnum.First)]
    public GameObject unlockCharacterGO;

    [Tab(TabEnum.First)]
    public GameObject BestDayGO;

    [Tab(TabEnum.Second)]
    public SelectionManager characterSelectionManager;
    [Tab(TabEnum.Second)]
    public SelectionManager weaponSelectionManager;
    [Tab(TabEnum.Second)]
    public SelectionManager secondaryWeaponSelectionManager;

    [Tab(TabEnum.Third)]

    public MenuManager menuManager;
    [Tab(TabEnum.Third)]
    public GameObject UnlockPanelGO;

    [Tab(TabEnum.Third)]
    public GameObject characterUnlockPanelGO;
    [Tab(TabEnum.Third)]
    public GameObject animationUnlockPanelGO;
  
    [Tab(TabEnum.Third)]
    public GameObject giftGO;
    [Tab(TabEnum.Third)]
    public GameObject characterGiftGO;
    [Tab(TabEnum.Third)]
    public GameObject goldGiftGO;

    [Tab(TabEnum.Four)]
    public Text[] weaponNames;
    [Tab(TabEnum.Four)]
    public Text characterName;
    [Tab(TabEnum.Four)]
    public Text[] goldTexts;
    [Tab(TabEnum.Four)]
    public Text[] gemTexts;

    [Tab(TabEnum.Four)]
    public Text soundText;
    [Tab(TabEnum.Four)]
    public Text musicText;

    [Tab(TabEnum.Four)]
    public Text bestDay;


    [Tab(TabEnum.Five)]
    public Text _giftGoldText;
    [Tab(TabEnum.Five)]
    public Text _nextGiftTime, _giftHour, _giftMinute;
    [Tab(TabEnum.Five)]
    public GameObject environmentGO;

    [Tab(TabEnum.Five)]
    public Dropdown effectDropDown;

    [Tab(TabEnum.Five)]
    public GameObject doubleGO;

    [Tab(TabEnum.Five)]
    public GameObject characterVideoGO;
    [Tab(TabEnum.Five)]
    public GameObject goldVideoGO;

    /// <summary>
    /// Set in Awake, so a later MenuManagerUI replaces the reference held here.
    /// </summary>
    [HideInInspector]
    public static MenuManagerUI Instance;
    MenuAnimator _animator;
    string selectedCharacter = string.Empty;
    string selectedWeapon = string.Empty;
    string secondarySelectedWeapon = string.Empty;
    /// <summary>
    /// Holds the RewardType value passed to ShowRewardedAd until HandleShowResult reads it inside
    /// the ad callback.
    /// </summary>
    int rewardType;
    /// <summary>
    /// Gold granted by the last gold gift in OpenGiftPanel; the double-gift ad reward adds this
    /// same amount a second time.
    /// </summary>
    int goldGiftRewardAmount;
    /// <summary>
    /// characterViewOpen and weaponViewOpen keep the two selection views from being open together,
    /// and primaryOpen tells Update and OpenWeaponMenu which weapon slot the weapon view is
    /// showing.
    /// </summary>
    bool characterViewOpen, weaponViewOpen, primaryOpen;
    void Awake()
    {
        Instance = this;
    }
    // Use this for initialization
    void Start () {
        // MenuAnimator must sit on the same GameObject, because every open and close call goes
        // through this reference.
        _animator = GetComponent<MenuAnimator>();
        // SECONDARY_WEAPON_MENU is the one UpdateShader case that refreshes all three selection
        // managers, so the whole selection state is set up once at start.
        UpdateShader((int)UI_TYPE.SECONDARY_WEAPON_MENU);
        // Subscribe before the first refresh so that no currency change after this point is
        // missed.
        ResourceManager.OnRepresh += RepreshFromResource;
        RepreshFromResource();
        // ResourceManager and SoundManager load their saved values in their own Start, and Unity
        // does not order Start calls across objects. ResourceManager's load also does not raise
        // OnRepresh. These delayed calls read the values again after those loads, and
        // RepreshFromResource runs both immediately and 0.1 seconds later for that reason.
        Invoke("RephreshAudioUI", .5f);
        Invoke("UpdateDay", .5f);
        Invoke("RepreshFromResource", .1f);
    }
    void UpdateDay()
    {
        // A best day of zero or less hides the whole best-day block rather than showing 0.
        if (GamePlayerManager.GetInstance().getData().bestDay > 0)
        {
            BestDayGO.SetActive(true);
            bestDay.text = GamePlayerManager.GetInstance().getData().bestDay.ToString();
        }
        else
        {
            BestDayGO.SetActive(false);
        }
        // Restores the saved camera effect into the dropdown and applies it, the same two steps
        // UpdateEffectChange takes when the player changes it.
        effectDropDown.value = GamePlayerManager.GetInstance().getData().cameraEffect;
        menuManager.setEffect(effectDropDown.value);
    }
    private void UpdateUnlock()
    {
        // The 1000 gold threshold matches the price UnlockRandomCharacter charges, so the button
        // shows only when a character is left to unlock and the player can afford it.
        unlockCharacterGO.SetActive(CharacterManager.GetInstance().canUnlockCharacter() && !(ResourceManager.GetInstance().getGold() < 1000));
    }
    void OnDestroy()
    {
        // OnRepresh is static, so without this the event would keep calling this method on a
        // destroyed menu.
        ResourceManager.OnRepresh -= RepreshFromResource;
    }
    /// <summary>
    /// The UI_TYPE value picks which selection managers redraw their locked and unlocked state.
    /// SECONDARY_WEAPON_MENU redraws all three, PRIMARY_WEAPON_MENU redraws both weapon lists,
    /// SWITCH_PRIMARY and SWITCH_SECONDARY redraw one weapon list each, and CHARACTER_MENU redraws
    /// only the characters. Other values do nothing.
    /// </summary>
    private void UpdateShader(int _type)
    {
        if(_type == (int)UI_TYPE.SECONDARY_WEAPON_MENU)
        {
            characterSelectionManager.UpdateSelectionState(CharacterManager.GetInstance().getAllCharacterState());
            weaponSelectionManager.UpdateSelectionState(CharacterManager.GetInstance().getAllWeaponState());
            secondaryWeaponSelectionManager.UpdateSelectionState(CharacterManager.GetInstance().getAllWeaponState());
        }
        else if (_type == (int)UI_TYPE.PRIMARY_WEAPON_MENU)
        {
            weaponSelectionManager.UpdateSelectionState(CharacterManager.GetInstance().getAllWeaponState());
            secondaryWeaponSelectionManager.UpdateSelectionState(CharacterManager.GetInstance().getAllWeaponState());
        }
        else if (_type == (int)UI_TYPE.SWITCH_SECONDARY)
        {
            secondaryWeaponSelectionManager.UpdateSelectionState(CharacterManager.GetInstance().getAllWeaponState());
        }
        else if (_type == (int)UI_TYPE.SWITCH_PRIMARY)
        {
            weaponSelectionManager.UpdateSelectionState(CharacterManager.GetInstance().getAllWeaponState());
        }
        else if (_type == (int)UI_TYPE.CHARACTER_MENU)
        {
            characterSelectionManager.UpdateSelectionState(CharacterManager.GetInstance().getAllCharacterState());
        }       
    }
    public void OpenCharacterMenu()
    {
        // The character view cannot open on top of the weapon view.
        if(weaponViewOpen)
        {
            return;
        }
        // The 3D environment stays hidden while the menu is open; each close method turns it back
        // on.
        environmentGO.SetActive(false);
        SoundManager.PlayUISound(UISoundTab.ButtonClick);
        _animator.OpenCharacterMenu((int)UI_TYPE.CHARACTER_MENU, -1);
        // Scroll to the character in use before redrawing states, so the view opens on the current
        // choice.
        characterSelectionManager.PositionOn(CharacterManager.GetInstance().currentCharacter);
        characterSelectionManager.UpdateSelectionState(CharacterManager.GetInstance().getAllCharacterState());
        characterViewOpen = true;
    }
    /// <summary>
    /// useSound is false when closing follows a selection or purchase, because those paths already
    /// play the Success sound.
    /// </summary>
    public void CloseCharacterMenu(bool useSound)
    {
        if(useSound)
        {
            SoundManager.PlayUISound(UISoundTab.ClosePanel);
        }
        environmentGO.SetActive(true);
        _animator.CloseCharacterMenu((int)UI_TYPE.CHARACTER_MENU);
        characterViewOpen = false;
    }
    public void OpenWeaponMenu(int wep)
    {
        if(characterViewOpen)
        {
            return;
        }
        // Tapping the slot that is already shown does nothing. For example, with the primary list
        // open, asking for primaryWeaponName returns here, while asking for secondaryWeaponName
        // goes on and switches lists.
        if(weaponViewOpen)
        {
            if(wep == (int)WeaponName.primaryWeaponName && primaryOpen || wep == (int)WeaponName.secondaryWeaponName && !primaryOpen)
            {
                return;
            }
        }
        SoundManager.PlayUISound(UISoundTab.ButtonClick);
        environmentGO.SetActive(false);
        // When the weapon view is already open, QuickWeaponOpen swaps slots in place; otherwise
        // the full open animation runs.
        if (weaponViewOpen)
        {
            _animator.QuickWeaponOpen(wep);
        }
        else
        {
            _animator.OpenCharacterMenu((int)UI_TYPE.WEAPON_MENU, wep);
        }       
        // Update reads primaryOpen from the next frame on to decide which list to poll.
        primaryOpen = wep == (int)WeaponName.primaryWeaponName;
        if (wep == (int)WeaponName.primaryWeaponName)
        {         
            weaponSelectionManager.PositionOn(CharacterManager.GetInstance().getCurrentWeapon(wep));
            weaponSelectionManager.UpdateSelectionState(CharacterManager.GetInstance().getAllWeaponState());
            weaponSelectionManager.setName(CharacterManager.GetInstance().getCurrentWeapon((int)WeaponName.primaryWeaponName));
            primaryOpen = true;
        }
        else
        {           
                secondaryWeaponSelectionManager.PositionOn(CharacterManager.GetInstance().getCurrentWeapon(wep));
                secondaryWeaponSelectionManager.UpdateSelectionState(CharacterManager.GetInstance().getAllWeaponState());
                secondaryWeaponSelectionManager.setName(CharacterManager.GetInstance().getCurrentWeapon((int)WeaponName.secondaryWeaponName));
                primaryOpen = false;
        }
        weaponViewOpen = true;

    }
    public void CloseWeaponMenu()
    {
        SoundManager.PlayUISound(UISoundTab.ClosePanel);
        _animator.CloseCharacterMenu((int)UI_TYPE.WEAPON_MENU);
        weaponViewOpen = false;
        environmentGO.SetActive(true);
    }
    public void OpenSettingsMenu(bool open)
    {
        if(open)
        {
            environmentGO.SetActive(false);
            settingsViewGO.SetActive(true);
            SoundManager.PlayUISound(UISoundTab.ButtonClick);
        }
        else
        {
            environmentGO.SetActive(true);
            settingsViewGO.SetActive(false);
            SoundManager.PlayUISound(UISoundTab.ClosePanel);
        }
    }
    public void OpenGoldPanel(bool open)
    {
        // The Menu_UI_IAP component two levels above goldViewGO is told first, on both open and
        // close.
        goldViewGO.transform.parent.parent.GetComponent<Menu_UI_IAP>().OpenGold(open);
        if (open)
        {
            environmentGO.SetActive(false);
            goldViewGO.SetActive(true);
            // The in-app info panel is hidden on open and left as it is on close.
            inappInfoGO.SetActive(false);
            SoundManager.PlayUISound(UISoundTab.ButtonClick);
        }
        else
        {
            environmentGO.SetActive(true);
            goldViewGO.SetActive(false);
            SoundManager.PlayUISound(UISoundTab.ClosePanel);
        }
        // Hides the "go to store" prompt that UnlockRandomCharacter shows when gold runs short,
        // whichever way the panel is toggled.
        gotoStoreGo.SetActive(false);
    }
    public void OpenGemPanel(bool open)
    {
        gemViewGO.transform.parent.parent.GetComponent<Menu_UI_IAP>().OpenGem(open);
        if (open)
        {
            environmentGO.SetActive(false);
            gemViewGO.SetActive(true);
            inappInfoGO.SetActive(false);
            SoundManager.PlayUISound(UISoundTab.ButtonClick);
        }
        else
        {
            environmentGO.SetActive(true);
            gemViewGO.SetActive(false);
            SoundManager.PlayUISound(UISoundTab.ClosePanel);
        }
        gotoStoreGo.SetActive(false);
    }
    private void setCharacter(string name)
    {
        // A locked character is ignored and the menu stays open; the unlock path is
        // UnlockCurrentCharacter.
        if (CharacterManager.GetInstance().getCharacter(name).unlockState)
        {
            CharacterManager.GetInstance().SetCharacter(name);
            CloseCharacterMenu(false);
        }
    }
    private void unlockCharacter(string name)
    {
        // Character unlocks cost 50 gems; the caller UnlockCurrentCharacter makes the same check
        // first to choose the sound.
        if (ResourceManager.GetInstance().canBuyWithGem(50))
        {
            ResourceManager.GetInstance().removeGem(50);
            CharacterManager.GetInstance().UnlockCharacterAndSet(name);            
            CloseCharacterMenu(false);
            // Only the character list needs redrawing after a character unlock.
            UpdateShader((int)UI_TYPE.CHARACTER_MENU);
        }
    }
    private void setWeapon(string name, int type)
    {
        if (CharacterManager.GetInstance().getWeapon(name).unlockState)
        {
            // Any type other than secondaryWeaponName is handled as the primary slot.
            if (type == (int)WeaponName.secondaryWeaponName)
            {
                CharacterManager.GetInstance().SetSecondaryWeapon(name);
                secondaryWeaponSelectionManager.closePanel(false);
            }
            else 
            {
                CharacterManager.GetInstance().SetWeapon(name);
                weaponSelectionManager.closePanel(false);
            }

        }
    }
    private void unlockWeapon(string name, int type)
    {
        // Weapon unlocks cost the full weapon cost in gold, read from CharacterManager.
        int amount = CharacterManager.GetInstance().getWeapon(name).cost;
        if (ResourceManager.GetInstance().canBuyWithGold(amount))
        {
            if (type == (int)WeaponName.secondaryWeaponName)
            {               
                CharacterManager.GetInstance().UnlockSecondaryWeaponAndSet(name);             
                secondaryWeaponSelectionManager.closePanel(false);
                UpdateShader((int)UI_TYPE.SWITCH_SECONDARY);
            }
            else
            {
                CharacterManager.GetInstance().UnlockWeaponAndSet(name);               
                weaponSelectionManager.closePanel(false);
                UpdateShader((int)UI_TYPE.SWITCH_PRIMARY);
            }
            // Gold is taken after the weapon is unlocked and set; removeGold raises OnRepresh,
            // which redraws the currency labels and the unlock button.
            ResourceManager.GetInstance().removeGold(amount);
        }
    }

    private void upgradeWeapon(string name, int type)
    {
        // Costs half the weapon cost with integer division, so a cost of 301 charges 150 gold.
        int amount = CharacterManager.GetInstance().getWeapon(name).cost / 2;
        if(type == (int)WeaponName.secondaryWeaponName)
        {
            secondaryWeaponSelectionManager.closePanel(false);
            UpdateShader((int)UI_TYPE.SWITCH_SECONDARY);
        }
        else
        {           
            weaponSelectionManager.closePanel(false);
            UpdateShader((int)UI_TYPE.SWITCH_PRIMARY);
        }
        // removeGold leaves the balance untouched when gold is below the amount, while the panel
        // has already closed above.
        ResourceManager.GetInstance().removeGold(amount);
    }
    // Character Selection
    public void SelectCurrentCharacter()
    {
        SoundManager.PlayUISound(UISoundTab.Success);
        // Acts on the name Update last read from the character selection manager.
        setCharacter(selectedCharacter);
    }
    public void UnlockCurrentCharacter()
    {
        // When gems fall short, the error sound plays and the selection manager's gold panel type
        // opens instead of the unlock.
        if (ResourceManager.GetInstance().canBuyWithGem(50))
        {

            SoundManager.PlayUISound(UISoundTab.Success);
            unlockCharacter(selectedCharacter);
        }
        else
        {
            SoundManager.PlayUISound(UISoundTab.Error);
            characterSelectionManager.OpenPanel((int)PanelOpenType.gold, false);
        }
    }
    public void SelectCurrentWeapon()
    {
        SoundManager.PlayUISound(UISoundTab.Success);
        setWeapon(selectedWeapon, (int)WeaponName.primaryWeaponName);
    }
    public void SelectSecondaryWeapon()
    {
        SoundManager.PlayUISound(UISoundTab.Success);
        setWeapon(secondarySelectedWeapon, (int)WeaponName.secondaryWeaponName);
    }
    public void UnlockCurrentWeapon()
    {
        // The price is read here to choose between the success path and the shop prompt;
        // unlockWeapon reads it again before charging.
        int amount = CharacterManager.GetInstance().getWeapon(selectedWeapon).cost;
        if (ResourceManager.GetInstance().canBuyWithGold(amount))
        {       
            SoundManager.PlayUISound(UISoundTab.Success);
            unlockWeapon(selectedWeapon, (int)WeaponName.primaryWeaponName);
        }
        else
        {
            SoundManager.PlayUISound(UISoundTab.Error);
            weaponSelectionManager.OpenPanel((int)PanelOpenType.gold, false);
        }
    }
    public void UnlockCurrentSecondaryWeapon()
    {
        int amount = CharacterManager.GetInstance().getWeapon(secondarySelectedWeapon).cost;
        if(ResourceManager.GetInstance().canBuyWithGold(amount))
        {
            SoundManager.PlayUISound(UISoundTab.Success);
            unlockWeapon(secondarySelectedWeapon, (int)WeaponName.secondaryWeaponName);
        }
        else
        {
            SoundManager.PlayUISound(UISoundTab.Error);
            secondaryWeaponSelectionManager.OpenPanel((int)PanelOpenType.gold, false);
        }       
    }
    public void UpdateEffectChange()
    {
        // Stores the choice in the player data field that UpdateDay reads, then applies it to the
        // menu.
        GamePlayerManager.GetInstance().getData().cameraEffect = effectDropDown.value;
        menuManager.setEffect(effectDropDown.value);
    }
    //UI
    public void SetUIName(UIName _index, string name)
    {
        switch(_index)
        {
            case UIName.characterName:
                {
                    characterName.text = name;
                    break;
                }
            case UIName.PrimaryWeapon:
                {
                    // weaponNames is indexed by the WeaponName value, so the array needs a slot at
                    // both the primary and secondary indices.
                    weaponNames[(int)WeaponName.primaryWeaponName].text = name;
                    break;
                }
            case UIName.SecondaryWeapon:
                {
                    weaponNames[(int)WeaponName.secondaryWeaponName].text = name;
                    break;
                }
        }
    }
    //Shop function
    void RepreshFromResource()
    {
        // Every gold label and every gem label gets the same value, read once per refresh.
        int gold = ResourceManager.GetInstance().getGold();
        int gem = ResourceManager.GetInstance().getGem();
        for (int i = 0; i < goldTexts.Length; i++)
        {
            goldTexts[i].text = gold.ToString();
        }
        for (int i = 0; i < gemTexts.Length; i++)
        {
            gemTexts[i].text = gem.ToString();
        }
        // The unlock button depends on the gold balance, so it is checked again on every currency
        // change.
        UpdateUnlock();
    }
    //Settings function
    public void ToggleMusic()
    {
        SoundManager.GetInstance().ToggleMusic();
        // The label is read back after the toggle, so it shows the new state.
        musicText.text = (SoundManager.GetInstance().getMusicOn()) ? "ON" : "OFF";
    }
    public void ToggleSound()
    {
        SoundManager.GetInstance().ToggleSound();
        soundText.text = (SoundManager.GetInstance().getSoundOn()) ? "ON" : "OFF";
    }
    void RephreshAudioUI()
    {
        musicText.text = (SoundManager.GetInstance().getMusicOn()) ? "ON" : "OFF";
        soundText.text = (SoundManager.GetInstance().getSoundOn()) ? "ON" : "OFF";
    }
    public void OpenUnlockPanel()
    {
        SoundManager.PlayUISound(UISoundTab.ButtonClick);
        // The unlock panel opens on its animation sub-panel; the character sub-panel replaces it
        // only after a purchase succeeds.
        UnlockPanelGO.SetActive(true);
        characterUnlockPanelGO.SetActive(false);
        animationUnlockPanelGO.SetActive(true);
        gotoStoreGo.SetActive(false);
    }
    public void CloseUnlockPanel()
    {
        SoundManager.PlayUISound(UISoundTab.ClosePanel);
        UnlockPanelGO.SetActive(false);
        gotoStoreGo.SetActive(false);
    }
    public void UnlockRandomCharacter()
    {
        if(ResourceManager.GetInstance().canBuyWithGold(1000))
        {
            string character = CharacterManager.GetInstance().unlockRandomCharacter();
            // An empty name means no character was unlocked, so no gold is taken and the panel
            // stays on the animation view.
            if (string.IsNullOrEmpty(character))
            {
                return;
            }
            ResourceManager.GetInstance().removeGold(1000);
            UpdateShader((int)UI_TYPE.CHARACTER_MENU);
            characterUnlockPanelGO.SetActive(true);
            animationUnlockPanelGO.SetActive(false);
            characterUnlockPanelGO.GetComponent<CharacterModelUI>().SetCharacter(character);
            SoundManager.PlayUISound(UISoundTab.Success);
        }
        else
        {
            SoundManager.PlayUISound(UISoundTab.Error);
            // With less than 1000 gold, the "go to store" prompt appears; opening the gold or gem
            // panel hides it again.
            gotoStoreGo.SetActive(true);
        }       
    }
    //raward
    
    public void ShowRewardedAd(int _rewardType)
    {
        // Stored before the readiness check, because the ad result arrives later in
        // HandleShowResult.
        rewardType = _rewardType;
        // When the "rewardedVideo" placement is not ready, nothing is shown and no callback runs,
        // so no reward is given.
        if (Advertisement.IsReady("rewardedVideo"))
        {

            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                // OpenGiftPanel already added the gift gold once, so adding it again doubles the
                // gift. A 450 gold gift adds another 450 here, and the label shows 900.
                if (rewardType == (int)RewardType.doubeGiftGold)
                {
                    ResourceManager.GetInstance().addGold(goldGiftRewardAmount);
                    _giftGoldText.text = (goldGiftRewardAmount * 2).ToString();
                    goldVideoGO.SetActive(false);
                }
                else if (rewardType == (int)RewardType.giftCharacter)
                {
                    // The ad unlocks a further random character. When none is left, the method
                    // returns and the panels stay unchanged.
                    string character = CharacterManager.GetInstance().unlockRandomCharacter();
                    if (string.IsNullOrEmpty(character))
                    {
                        return;
                    }
                    UpdateShader((int)UI_TYPE.CHARACTER_MENU);
                    characterGiftGO.SetActive(true);
                    goldGiftGO.SetActive(false);
                    characterGiftGO.GetComponent<CharacterModelUI>().SetCharacter(character);
                    // Hides the character video button so the same reward cannot be asked for
                    // again from this panel.
                    characterVideoGO.SetActive(false);
                }
                else if (rewardType == (int)RewardType.gold)
                {
                    // The plain gold and gem ad rewards are fixed at 50 gold and 2 gems.
                    ResourceManager.GetInstance().addGold(50);         
                }
                else if (rewardType == (int)RewardType.gem)
                {
                    ResourceManager.GetInstance().addGem(2);   
                }

                break;
            // Skipped and failed ads grant nothing; they are only logged.
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
    public void CloseGiftPanel()
    {
        giftGO.SetActive(false);
        SoundManager.PlayUISound(UISoundTab.ButtonClick);
    }
    public void OpenGiftPanel(bool character, System.TimeSpan _time)
    {
        giftGO.SetActive(true);
        // Uses the Hours and Minutes parts of the span, not totals, so 1 day 2 hours 5 minutes
        // shows 2 and 5.
        _giftHour.text = _time.Hours.ToString();
        _giftMinute.text = _time.Minutes.ToString();
        if (character)
        {          
            // The character is unlocked as soon as the gift panel opens. When none is left, the
            // method returns with giftGO active but the sub-panels unchanged.
            string _character = CharacterManager.GetInstance().unlockRandomCharacter();
            if (string.IsNullOrEmpty(_character))
            {
                return;
            }
            UpdateShader((int)UI_TYPE.CHARACTER_MENU);
            characterGiftGO.SetActive(true);
            goldGiftGO.SetActive(false);
            characterGiftGO.GetComponent<CharacterModelUI>().SetCharacter(_character);
            // When no further character can be unlocked, the video button that would unlock
            // another one is hidden.
            if (!CharacterManager.GetInstance().canUnlockCharacter())
            {
                characterVideoGO.SetActive(false);
            }
        }
        else
        {
            characterGiftGO.SetActive(false);
            goldGiftGO.SetActive(true);
            // The integer Random.Range excludes the upper bound, so the gift is 400 to 599 gold,
            // added at once.
            goldGiftRewardAmount = UnityEngine.Random.Range(400, 600);
            _giftGoldText.text = goldGiftRewardAmount.ToString();
            ResourceManager.GetInstance().addGold(goldGiftRewardAmount); 
        }
    }
    public void Update()
    {
        // Polled every frame so the action button always matches the locked or unlocked state of
        // the item under the cursor.
        if(characterViewOpen)
        {
            selectedCharacter = characterSelectionManager.getCurrentCharacter((int) CharacterType.Character );
            bool state = CharacterManager.GetInstance().getCharacter(selectedCharacter).unlockState;
            characterSelectionManager.SetButtonState(state);
        }
        if(weaponViewOpen)
        {
            if(primaryOpen)
            {
                selectedWeapon = weaponSelectionManager.getCurrentCharacter((int)CharacterType.primaryWeapon);
                bool state = CharacterManager.GetInstance().getWeapon(selectedWeapon).unlockState;
                weaponSelectionManager.SetButtonState(state);
                // Only the weapon list whose slot is shown is polled, as chosen by primaryOpen.
                weaponSelectionManager.RephressUIState(selectedWeapon);
            }
            else
            {
                secondarySelectedWeapon = secondaryWeaponSelectionManager.getCurrentCharacter((int)CharacterType.secondaryWeapon);
                bool state = CharacterManager.GetInstance().getWeapon(secondarySelectedWeapon).unlockState;
                secondaryWeaponSelectionManager.SetButtonState(state);
                secondaryWeaponSelectionManager.RephressUIState(secondarySelectedWeapon);
            }
        }
    }
}
