/*
 * Drives the menu scene end to end: each test boots a fresh game through the harness, calls the
 * same handlers the menu's buttons would, then checks the live managers, the on-screen labels and
 * the data written to the save. Boot must run first in every test, because all the accessors below
 * resolve singletons that only exist once the start scene has run. Restart and GiftDue rebuild the
 * game from whatever was last saved, so any change meant to survive them has to be saved first.
 * Saved reads that save back, so comparing it with the live values shows whether a change was
 * actually written, not just applied in memory.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Single player: the manager root and the main menu as the start scene (example/StartScene) joins them.
public class MenuTests : GameTest
{
    /// <summary>
    /// These are properties rather than fields, so every access looks the instance up again; after
    /// a scene load or a Restart they follow the current objects instead of holding old ones.
    /// </summary>
    static MenuManagerUI UI { get { return MenuManagerUI.Instance; } }
    static MenuManager Menu { get { return UI.menuManager; } }
    static CharacterManager Chars { get { return CharacterManager.GetInstance(); } }
    static ResourceManager Wallet { get { return ResourceManager.GetInstance(); } }
    /// <summary>
    /// The purchase component lives two levels above the gold view, so it is reached through the
    /// view's grandparent rather than through a field on the menu.
    /// </summary>
    static Menu_UI_IAP Shop { get { return UI.goldViewGO.transform.parent.parent.GetComponent<Menu_UI_IAP>(); } }
    static MenuAnimator Views { get { return UI.GetComponent<MenuAnimator>(); } }

    // A new start of the game: no store answer yet, the start scene loaded, past the menu's delayed refreshes.
    static void Boot()
    {
        // A static field outlives a single test in the same process, so it is cleared here to keep
        // one test's store state from leaking into the next.
        PurchaseManager.m_StoreController = null;
        StartScene.Start();
        Engine.Run(1f);
    }

    // Quits and starts again on the same data folder.
    static void Restart()
    {
        Engine.Reset();
        Boot();
    }

    static SaveGameData Saved()
    {
        // Returns what the persistence layer reads back, not the in-memory managers, so an
        // assertion on it fails if a change was made but never saved.
        return PersistenceManager.GetInstance().Load();
    }

    // Makes the saved gift timer done (with `count` gifts already given) and starts again, which fires it.
    static void GiftDue(int count)
    {
        GamePlayerData data = GamePlayerManager.GetInstance().getData();
        data.giftActivity = new Activity(60, DateTime.Now.AddHours(-1));
        data.giftCount = count;
        // Saving before the restart matters: the restart rebuilds player data from the save, so an
        // unsaved timer or count would be lost and no gift would fire.
        PersistenceManager.GetInstance().Save();
        Restart();
    }

    // A drag that lets go a little off item `index`; the carousel then eases onto the nearest item.
    static void ScrollTo(SelectionManager carousel, int index)
    {
        carousel.StartDrag();
        // Items sit 300 units apart, so item n is centred at x = -300 * n; the +20 leaves the
        // panel slightly off centre so the snap is really exercised. For index 1 the drag ends at
        // -280 and the carousel must settle at -300.
        carousel.m_ScrollPanel.anchoredPosition = new Vector2(20 - 300 * index, 0);
        carousel.EndDrag();
        // One second gives the easing time to finish before the caller reads the selection name or
        // buttons.
        Engine.Run(1f);
    }

    static GameObject Body(string name)
    {
        // If no entry has that name, Find gives null and reading characterGO throws, so a misspelt
        // name fails the test loudly rather than passing quietly.
        return Menu.allCharacters.Find(c => c.characterName == name).characterGO;
    }

    static GameObject Gun(string name)
    {
        return Menu.allWeapons.Find(w => w.weaponName == name).weaponGO;
    }

    static int Owned()
    {
        // A fresh game owns exactly one character, so each purchase, gift or random unlock should
        // raise this by one; for example, a gem purchase followed by a random unlock gives 3.
        return Chars.allCharacters.FindAll(c => c.unlockState).Count;
    }

    static string Shown(GameObject models)
    {
        // Random unlocks and character gifts choose their character at run time, so tests read the
        // chosen name from the panel's label and then check that character's lock state.
        return models.GetComponent<CharacterModelUI>().characterName.text;
    }

    /// <summary>
    /// A first boot must write the default wallet, loadout, gift timer and sound settings to the
    /// save, and reloading the menu scene must keep the same persistent root and managers.
    /// </summary>
    [Fact]
    public void StartUpSavesTheDefaultsAndTheRootOutlivesASceneLoad()
    {
        Boot();

        SaveGameData save = Saved();
        Assert.Equal(200, save.resources.Gold);
        Assert.Equal(200, save.resources.Gem);
        Assert.Equal("Joe", save.charactersData.currentCharacter);
        Assert.Equal(new[] { "M4", "Pistol" }, save.charactersData.currentWeapon);
        // The first gift timer lies between four hours inclusive and five hours exclusive, that is
        // 14400 to 17999 seconds.
        Assert.InRange(save.playerData.giftActivity.DurationInSeconds, 4 * 3600, 5 * 3600 - 1);
        Assert.Equal(0, save.playerData.giftCount);
        Assert.True(save.soundData.musicOn && save.soundData.soundOn);
        Assert.Equal("200", UI.goldTexts[0].text);
        Assert.Equal("200", UI.gemTexts[0].text);
        Assert.False(UI.BestDayGO.activeSelf);

        // The root and the character manager are captured before the reload so their identity can
        // be compared afterwards.
        GameObject root = GameSceneManager.GetInstance().gameObject;
        CharacterManager chars = Chars;
        SceneManager.LoadScene("Main Menu");
        Engine.Run(0.5f);
        Assert.True(root != null);
        Assert.Same(chars, Chars);
        // Exactly one manager must remain, so the reloaded scene's copy has to give way to the
        // surviving root.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<GameSceneManager>());
        Assert.Equal("Joe", UI.characterName.text);
        Assert.Empty(Exceptions);
    }

    /// <summary>
    /// A finished timer must show the gold gift, pay it, save it, raise the gift count and start a
    /// longer timer.
    /// </summary>
    [Fact]
    public void ADoneTimerOpensTheGoldGiftAndStartsTheNext()
    {
        Boot();
        GiftDue(0);

        Assert.True(UI.giftGO.activeSelf);
        Assert.True(UI.goldGiftGO.activeSelf);
        Assert.False(UI.characterGiftGO.activeSelf);
        // The amount is random, so it is read from the label and the wallet is checked against 200
        // plus that amount; a 450 gift, for example, must give 650 gold.
        int gift = int.Parse(UI._giftGoldText.text);
        Assert.InRange(gift, 400, 599);
        Assert.Equal(200 + gift, Wallet.getGold());
        Assert.Equal((200 + gift).ToString(), UI.goldTexts[0].text);
        Assert.InRange(int.Parse(UI._giftHour.text), 4, 6);
        SaveGameData save = Saved();
        Assert.Equal(200 + gift, save.resources.Gold);
        Assert.Equal(1, save.playerData.giftCount);
        // The next timer is longer than the first: five hours inclusive to seven hours exclusive.
        Assert.InRange(save.playerData.giftActivity.DurationInSeconds, 5 * 3600, 7 * 3600 - 1);
        Assert.Empty(Exceptions);
    }

    /// <summary>
    /// The preview must show the current character with its primary in the right hand and its
    /// secondary on the right-leg holster, and only the equipped weapons may be active.
    /// </summary>
    [Fact]
    public void ThePreviewHoldsThePrimaryHolstersTheSecondaryTurnsAndIsTinted()
    {
        Boot();

        Assert.True(Body("Joe").activeSelf);
        Assert.False(Body("Sara").activeSelf);
        Assert.Equal("Character_RightHand", Menu.WeaponHolder[0].parent.name);
        Assert.True(Menu.WeaponHolder[0].IsChildOf(Body("Joe").transform));
        Assert.Same(Menu.HolsterPoint[1], Menu.WeaponHolder[1].parent);
        Assert.Equal("Character_RightLeg", Menu.HolsterPoint[1].parent.name);
        Assert.True(Gun("M4").activeSelf && Gun("Pistol").activeSelf);
        Assert.False(Gun("AK47").activeSelf || Gun("Deagle").activeSelf);
        // The animator controller is chosen by the primary weapon's name, and the hand IK aims at
        // that weapon's own grip object.
        Assert.Equal("M4", Body("Joe").GetComponent<Animator>().runtimeAnimatorController.name);
        Assert.Same(Gun("M4").GetComponent<WeaponHelper>().handPosition, Body("Joe").GetComponent<AnimationIK>().rightHandPos);
        Assert.Equal("M4", UI.weaponNames[0].text);
        Assert.Equal("Pistol", UI.weaponNames[1].text);

        // One step of full rightward input on the rotate pad must leave a yaw of 355, which is 5
        // degrees below 360 after wrap-around; the check allows two decimal places of error.
        TouchControlsKit.TCKInput.SetAxis("RotatePad", new Vector2(1, 0));
        Engine.Step();
        Assert.Equal(355f, Menu.playerTransform.eulerAngles.y, 2);

        // The saved camera effect (5 by default) picks the lookup texture.
        Assert.Equal(5, UI.effectDropDown.value);
        Assert.True(Menu._effect.enabled);
        Assert.Same(Menu.allTex[5], Menu._effect.LookupTexture);
        Assert.Empty(Exceptions);
    }

    /// <summary>
    /// Opening a carousel hides the environment; after a snap, the name, stats, price and lock
    /// state must all follow the centred item, and closing brings the environment back.
    /// </summary>
    [Fact]
    public void TheCarouselsSnapAndShowNameStatsLockAndPrice()
    {
        Boot();
        SelectionManager characters = UI.characterSelectionManager;
        UI.OpenCharacterMenu();
        Engine.Run(0.5f);
        Assert.True(Views.characterViewGO.activeSelf);
        Assert.False(UI.environmentGO.activeSelf);
        Assert.Equal("Joe", characters.m_SelectionNameText.text);

        ScrollTo(characters, 1);
        Assert.Equal(-300f, characters.m_ScrollPanel.anchoredPosition.x, 0);
        Assert.Equal("Sara", characters.m_SelectionNameText.text);
        // Sara starts locked, so the second button is shown instead of the first, the lock icon is
        // on and her materials use the grey shader; the owned Joe shows no lock.
        Assert.False(characters.selectButton[0].activeSelf);
        Assert.True(characters.selectButton[1].activeSelf);
        Assert.True(characters.m_Characters[1].lockSpriteGO.activeSelf);
        Assert.Same(characters.greyShader, characters.m_Characters[1].allMaterial[0].shader);
        Assert.False(characters.m_Characters[0].lockSpriteGO.activeSelf);

        UI.CloseCharacterMenu(true);
        Engine.Run(0.5f);
        Assert.False(Views.characterViewGO.activeSelf);
        SelectionManager weapons = UI.weaponSelectionManager;
        UI.OpenWeaponMenu(0);
        // The stat bar is filled by OpenWeaponMenu itself, before any frame runs, so it is
        // asserted ahead of the transition.
        Assert.Equal(40f, weapons.damageStat.value);
        Engine.Run(0.5f);
        Assert.True(Views.primaryWeaponViewGO.activeSelf);
        Assert.Equal("M4", weapons.m_SelectionNameText.text);

        ScrollTo(weapons, 1);
        Assert.Equal("AK47", weapons.m_SelectionNameText.text);
        // Scrolling to AK47 must show its price of 300, its upgrade price of 150 and a damage of
        // 55.
        Assert.Equal("300", weapons.cost.text);
        Assert.Equal("150", weapons.upgradeCost.text);
        Assert.Equal(55f, weapons.damageStat.value);
        Assert.True(weapons.selectButton[1].activeSelf);
        UI.CloseWeaponMenu();
        Engine.Run(0.5f);
        Assert.False(Views.primaryWeaponViewGO.activeSelf);
        Assert.True(UI.environmentGO.activeSelf);
        Assert.Empty(Exceptions);
    }

    /// <summary>
    /// Items are unlocked straight on the manager, without touching the wallet, so the select
    /// handlers can be tested on owned items without buying them.
    /// </summary>
    [Fact]
    public void SelectingOwnedItemsChangesTheLoadoutThePreviewAndTheSave()
    {
        Boot();
        Chars.UnlockCharacter("Sara");
        Chars.getWeapon("AK47").unlockState = true;
        Chars.getWeapon("Deagle").unlockState = true;

        UI.OpenCharacterMenu();
        Engine.Run(0.5f);
        ScrollTo(UI.characterSelectionManager, 1);
        UI.SelectCurrentCharacter();
        Engine.Run(0.5f);
        Assert.Equal("Sara", Chars.currentCharacter);
        Assert.True(Body("Sara").activeSelf);
        Assert.False(Body("Joe").activeSelf);
        Assert.True(Menu.WeaponHolder[0].IsChildOf(Body("Sara").transform));
        Assert.Equal("Sara", UI.characterName.text);
        Assert.False(Views.characterViewGO.activeSelf);

        UI.OpenWeaponMenu(0);
        Engine.Run(0.5f);
        ScrollTo(UI.weaponSelectionManager, 1);
        UI.SelectCurrentWeapon();
        // The primary choice is saved at once, so the save is read before the secondary menu is
        // opened.
        Assert.Equal("AK47", Saved().charactersData.currentWeapon[0]);
        UI.OpenWeaponMenu(1);
        Engine.Run(0.5f);
        ScrollTo(UI.secondaryWeaponSelectionManager, 1);
        UI.SelectSecondaryWeapon();
        Assert.Equal("AK47", Chars.getCurrentWeapon(0));
        Assert.Equal("Deagle", Chars.getCurrentWeapon(1));
        Assert.True(Gun("AK47").activeSelf && Gun("Deagle").activeSelf);
        Assert.False(Gun("M4").activeSelf || Gun("Pistol").activeSelf);
        Assert.Equal("AK47", Body("Sara").GetComponent<Animator>().runtimeAnimatorController.name);
        Assert.Equal("AK47", UI.weaponNames[0].text);
        Assert.Equal("Deagle", UI.weaponNames[1].text);
        // The older label set (MenuManager._UI) names the character and the equipped primary.
        MenuUI labels = Menu._UI = UI.gameObject.AddComponent<MenuUI>();
        labels.characterName = StartScene.Label("Name", labels.transform);
        labels.weaponName = StartScene.Label("Weapon", labels.transform);
        labels.rephreshName();
        Assert.Equal("Sara", labels.characterName.text);
        Assert.Equal("AK47", labels.weaponName.text);

        SaveGameData save = Saved();
        Assert.Equal("Sara", save.charactersData.currentCharacter);
        Assert.Equal(new[] { "AK47", "Deagle" }, save.charactersData.currentWeapon);
        Assert.Empty(Exceptions);
    }

    /// <summary>
    /// Sara costs 50 gems, so 200 drops to 150, and the purchase also makes her the current
    /// character.
    /// </summary>
    [Fact]
    public void CharactersAreBoughtWithGemsOrAtRandomWithGold()
    {
        Boot();
        UI.OpenCharacterMenu();
        Engine.Run(0.5f);
        ScrollTo(UI.characterSelectionManager, 1);
        UI.UnlockCurrentCharacter();
        Assert.Equal(150, Wallet.getGem());
        Assert.Equal("150", UI.gemTexts[0].text);
        Assert.True(Chars.getCharacter("Sara").unlockState);
        Assert.Equal("Sara", Chars.currentCharacter);
        Assert.False(UI.characterSelectionManager.m_Characters[1].lockSpriteGO.activeSelf);

        // 200 + 900 = 1100 gold; the random unlock takes 1000 of it, which leaves 100.
        Wallet.addGold(900);
        Assert.True(UI.unlockCharacterGO.activeSelf);
        UI.OpenUnlockPanel();
        UI.UnlockRandomCharacter();
        Assert.Equal(100, Wallet.getGold());
        Assert.Equal(3, Owned());
        string won = Shown(UI.characterUnlockPanelGO);
        // Joe and Sara are already owned, so the random pick can only be one of the two still
        // locked.
        Assert.Contains(won, new[] { "Max", "Zed" });
        Assert.True(Chars.getCharacter(won).unlockState);
        Assert.True(UI.characterUnlockPanelGO.activeSelf);
        Assert.False(UI.unlockCharacterGO.activeSelf);

        SaveGameData save = Saved();
        Assert.Equal(100, save.resources.Gold);
        Assert.Equal(150, save.resources.Gem);
        Assert.Equal(3, save.charactersData.characterData.FindAll(c => c.unlockState).Count);
        Assert.Empty(Exceptions);
    }

    /// <summary>
    /// Buying also equips: AK47 takes 300 of 500 gold, leaving 200, and Deagle takes the remaining
    /// 200, leaving 0; both the wallet and the save must show this.
    /// </summary>
    [Fact]
    public void WeaponsAreBoughtWithGold()
    {
        Boot();
        Wallet.addGold(300);
        UI.OpenWeaponMenu(0);
        Engine.Run(0.5f);
        ScrollTo(UI.weaponSelectionManager, 1);
        UI.UnlockCurrentWeapon();
        Assert.Equal(200, Wallet.getGold());
        Assert.True(Chars.getWeapon("AK47").unlockState);
        Assert.Equal("AK47", Chars.getCurrentWeapon(0));
        Assert.True(Gun("AK47").activeSelf);

        UI.OpenWeaponMenu(1);
        Engine.Run(0.5f);
        ScrollTo(UI.secondaryWeaponSelectionManager, 1);
        UI.UnlockCurrentSecondaryWeapon();
        Assert.Equal(0, Wallet.getGold());
        Assert.Equal("0", UI.goldTexts[0].text);
        Assert.Equal("Deagle", Chars.getCurrentWeapon(1));
        Assert.Equal("Deagle", UI.weaponNames[1].text);

        SaveGameData save = Saved();
        Assert.Equal(0, save.resources.Gold);
        Assert.True(save.charactersData.weaponData.Find(w => w.name == "Deagle").unlockState);
        Assert.Equal(new[] { "AK47", "Deagle" }, save.charactersData.currentWeapon);
        Assert.Empty(Exceptions);
    }

    /// <summary>
    /// Wallet changes update their labels and the save straight away, with no explicit Save call.
    /// </summary>
    [Fact]
    public void TheWalletRefreshesItsLabelsSavesAndExchangesGemsForGold()
    {
        Boot();
        Wallet.addGold(50);
        Assert.Equal("250", UI.goldTexts[0].text);
        Wallet.removeGem(20);
        Assert.Equal("180", UI.gemTexts[0].text);
        Assert.Equal(250, Saved().resources.Gold);
        Assert.Equal(180, Saved().resources.Gem);

        GraphicRaycaster input = Shop.GetComponent<GraphicRaycaster>();
        UI.OpenGoldPanel(true);
        Assert.True(UI.goldViewGO.activeSelf && input.enabled);
        // With 180 gems and 250 gold, the pack passed as 50 costs 50 gems and brings gold to 1000,
        // a gain of 750; the confirm panel closes and the save follows.
        Shop.BuyGod(50);
        Assert.True(Shop.IAPGO.activeSelf && Shop.panels[0].activeSelf);
        Shop.buyCurrent();
        Assert.Equal(1000, Wallet.getGold());
        Assert.Equal(130, Wallet.getGem());
        Assert.Equal("1000", UI.goldTexts[0].text);
        Assert.False(Shop.IAPGO.activeSelf);
        Assert.Equal(1000, Saved().resources.Gold);

        // A closed shop takes no clicks.
        UI.OpenGoldPanel(false);
        Assert.False(input.enabled);
        UI.OpenGemPanel(true);
        UI.OpenGemPanel(false);
        Assert.False(UI.gemViewGO.activeSelf);
        Assert.False(input.enabled);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void APaidGemPackCreditsItsGems()
    {
        Boot();
        UI.OpenGemPanel(true);
        // Opening the gem panel is what initialises the store, so hasInit is checked before any
        // purchase is attempted.
        Assert.True(Get<bool>(Shop, "hasInit"));
        Shop.BuyGem(275);
        Assert.True(Shop.panels[0].activeSelf);
        // Only a purchase marked as paid is credited; the gems arrive one step after buyCurrent,
        // so the wallet is checked after that step: 200 + 275 = 475.
        UnityPurchasing.MarkNextPurchasePaid("gem_275");
        Shop.buyCurrent();
        Assert.False(Shop.IAPGO.activeSelf);
        Engine.Step();
        Assert.Equal(475, Wallet.getGem());
        Assert.Equal("475", UI.gemTexts[0].text);
        Assert.Equal(475, Saved().resources.Gem);
        Assert.Empty(Exceptions);
    }

    /// <summary>
    /// A finished ad pays its reward one step later.
    /// </summary>
    [Fact]
    public void RewardedAdsPayTheirRewards()
    {
        Boot();
        GiftDue(0);
        int gift = int.Parse(UI._giftGoldText.text);

        // Doubling the gift pays the gift amount a second time and hides its video button.
        UI.ShowRewardedAd((int)RewardType.doubeGiftGold);
        Engine.Step();
        Assert.Equal(200 + 2 * gift, Wallet.getGold());
        Assert.Equal((2 * gift).ToString(), UI._giftGoldText.text);
        Assert.False(UI.goldVideoGO.activeSelf);

        // The character ad unlocks one more character, raising ownership from one to two.
        UI.ShowRewardedAd((int)RewardType.giftCharacter);
        Engine.Step();
        Assert.Equal(2, Owned());
        Assert.True(UI.characterGiftGO.activeSelf);
        Assert.True(Chars.getCharacter(Shown(UI.characterGiftGO)).unlockState);
        Assert.False(UI.characterVideoGO.activeSelf);

        UI.ShowRewardedAd((int)RewardType.gold);
        Engine.Step();
        UI.ShowRewardedAd((int)RewardType.gem);
        Engine.Step();
        // The gold ad adds 50 and the gem ad adds 2: gold is 200 + 2 * gift + 50, and gems are 200
        // + 2 = 202.
        Assert.Equal(250 + 2 * gift, Wallet.getGold());
        Assert.Equal(202, Wallet.getGem());
        Assert.Equal(202, Saved().resources.Gem);
        Assert.Empty(Exceptions);
    }

    /// <summary>
    /// Toggles, the effect choice and the best day must all take effect at once and survive a
    /// restart.
    /// </summary>
    [Fact]
    public void SettingsToggleSoundAndMusicSetTheEffectAndShowTheBestDay()
    {
        Boot();
        // The best day is saved explicitly so the restart further on can show it.
        GamePlayerManager.GetInstance().setDaysLast(7);
        PersistenceManager.GetInstance().Save();
        UI.OpenSettingsMenu(true);
        Assert.True(UI.settingsViewGO.activeSelf);
        Assert.Equal("ON", UI.musicText.text);
        UI.ToggleMusic();
        UI.ToggleSound();
        Assert.Equal("OFF", UI.musicText.text);
        Assert.Equal("OFF", UI.soundText.text);
        Assert.True(Menu._audioSource.mute);
        Assert.True(SoundManager.GetInstance().uiSouce.mute);

        // Effect 2 selects the second lookup texture and is stored in the player data, while
        // effect 0 turns the camera effect off entirely.
        UI.effectDropDown.value = 2;
        UI.UpdateEffectChange();
        Assert.Same(Menu.allTex[2], Menu._effect.LookupTexture);
        Assert.Equal(2, GamePlayerManager.GetInstance().getData().cameraEffect);
        UI.effectDropDown.value = 0;
        UI.UpdateEffectChange();
        Assert.False(Menu._effect.enabled);

        Restart();
        Assert.True(UI.BestDayGO.activeSelf);
        Assert.Equal("7", UI.bestDay.text);
        Assert.Equal("OFF", UI.musicText.text);
        Assert.Equal("OFF", UI.soundText.text);
        Assert.True(Menu._audioSource.mute);
        Assert.Empty(Exceptions);
    }

    /// <summary>
    /// Each purchase here is short of funds, so it must change nothing, play the error clip and
    /// show the carousel's panel.
    /// </summary>
    [Fact]
    public void ShortFundsBuyNothingAndOpenTheShop()
    {
        Boot();
        // This leaves 40 gems, below Sara's 50, and 100 gold, below both Deagle's 200 and the
        // random unlock's 1000.
        Wallet.removeGem(160);
        Wallet.removeGold(100);
        UI.OpenCharacterMenu();
        Engine.Run(0.5f);
        ScrollTo(UI.characterSelectionManager, 1);
        UI.UnlockCurrentCharacter();
        Assert.False(Chars.getCharacter("Sara").unlockState);
        Assert.Equal(40, Wallet.getGem());
        Assert.True(UI.characterSelectionManager.panelGO.activeSelf);
        Assert.Same(SoundManager.GetInstance().errorClip, SoundManager.GetInstance().uiSouce.clip);
        UI.CloseCharacterMenu(false);
        Engine.Run(0.5f);

        UI.OpenWeaponMenu(1);
        Engine.Run(0.5f);
        ScrollTo(UI.secondaryWeaponSelectionManager, 1);
        UI.UnlockCurrentSecondaryWeapon();
        Assert.False(Chars.getWeapon("Deagle").unlockState);
        Assert.Equal("Pistol", Chars.getCurrentWeapon(1));
        Assert.True(UI.secondaryWeaponSelectionManager.panelGO.activeSelf);

        UI.UnlockRandomCharacter();
        Assert.Equal(1, Owned());
        Assert.True(UI.gotoStoreGo.activeSelf);
        Assert.False(UI.unlockCharacterGO.activeSelf);

        // The gem exchange needs 50 gems but only 40 are left, so the shop shows its second panel
        // and neither the wallet nor the save changes.
        Shop.BuyGod(50);
        Shop.buyCurrent();
        Assert.True(Shop.panels[1].activeSelf);
        Assert.Equal(100, Wallet.getGold());
        Assert.Equal(40, Wallet.getGem());
        Assert.Equal(100, Saved().resources.Gold);
        Assert.Empty(Exceptions);
    }

    /// <summary>
    /// The purchase is never marked as paid, so even after half a second no gems arrive, yet the
    /// confirm panel still closes.
    /// </summary>
    [Fact]
    public void AnUnpaidGemPackCreditsNothing()
    {
        Boot();
        Shop.BuyGem(50);
        Shop.buyCurrent();
        Engine.Run(0.5f);
        Assert.Equal(200, Wallet.getGem());
        Assert.Equal("200", UI.gemTexts[0].text);
        Assert.Equal(200, Saved().resources.Gem);
        Assert.False(Shop.IAPGO.activeSelf);
    }

    /// <summary>
    /// Everything changed here is saved explicitly before the restart, so every value must come
    /// back from the save: gold 200 + 1300 = 1500 and gems 200 - 50 = 150.
    /// </summary>
    [Fact]
    public void ASecondStartRestoresTheSavedGame()
    {
        Boot();
        Wallet.addGold(1300);
        Wallet.removeGem(50);
        Chars.UnlockCharacterAndSet("Max");
        Chars.UnlockWeaponAndSet("Sniper");
        SoundManager.GetInstance().ToggleMusic();
        GamePlayerManager.GetInstance().setDaysLast(3);
        PersistenceManager.GetInstance().Save();

        Restart();
        Assert.Equal(1500, Wallet.getGold());
        Assert.Equal(150, Wallet.getGem());
        Assert.Equal("1500", UI.goldTexts[0].text);
        Assert.Equal("150", UI.gemTexts[0].text);
        Assert.True(Chars.getCharacter("Max").unlockState);
        Assert.False(Chars.getCharacter("Sara").unlockState);
        Assert.True(Chars.getWeapon("Sniper").unlockState);
        Assert.Equal("Max", Chars.currentCharacter);
        Assert.Equal("Sniper", Chars.getCurrentWeapon(0));
        // Setting a new primary leaves the secondary slot alone.
        Assert.Equal("Pistol", Chars.getCurrentWeapon(1));
        Assert.True(Body("Max").activeSelf && Gun("Sniper").activeSelf);
        Assert.Equal("Max", UI.characterName.text);
        Assert.Equal("Sniper", UI.weaponNames[0].text);
        Assert.False(SoundManager.GetInstance().getMusicOn());
        Assert.True(SoundManager.GetInstance().getSoundOn());
        Assert.Equal("OFF", UI.musicText.text);
        Assert.Equal("3", UI.bestDay.text);
        Assert.Empty(Exceptions);
    }

    /// <summary>
    /// A restart straight after boot finds the first timer still running, so no gift appears and no
    /// gold is paid.
    /// </summary>
    [Fact]
    public void GiftsComeOnlyWhenDueAndEveryFifthIsACharacter()
    {
        Boot();
        Restart();
        Assert.False(UI.giftGO.activeSelf);
        Assert.Equal(200, Wallet.getGold());

        // Four gifts already given makes this the fifth, which is a character instead of gold; the
        // count then goes back to 0 and a five-to-seven-hour timer starts.
        GiftDue(4);
        Assert.True(UI.giftGO.activeSelf);
        Assert.True(UI.characterGiftGO.activeSelf);
        Assert.False(UI.goldGiftGO.activeSelf);
        Assert.Equal(200, Wallet.getGold());
        Assert.Equal(2, Owned());
        Assert.True(Chars.getCharacter(Shown(UI.characterGiftGO)).unlockState);
        SaveGameData save = Saved();
        Assert.Equal(0, save.playerData.giftCount);
        Assert.InRange(save.playerData.giftActivity.DurationInSeconds, 5 * 3600, 7 * 3600 - 1);

        // With every character owned, the fifth gift is gold.
        foreach (Character c in Chars.allCharacters)
        {
            Chars.UnlockCharacter(c.name);
        }
        GiftDue(4);
        Assert.True(UI.goldGiftGO.activeSelf);
        // The fallback gold gift uses the usual 400 to 599 range, so the wallet ends between 600
        // and 799.
        Assert.InRange(Wallet.getGold(), 600, 799);
        Assert.Equal(0, Saved().playerData.giftCount);
        Assert.Empty(Exceptions);
    }

    /// <summary>
    /// Both cases pay nothing: an ad that is ready but skipped, and an ad that is not ready even
    /// though its result would be finished.
    /// </summary>
    [Theory]
    [InlineData(true, ShowResult.Skipped)]
    [InlineData(false, ShowResult.Finished)]
    public void AnAdNotWatchedToTheEndPaysNothing(bool ready, ShowResult result)
    {
        Boot();
        Advertisement.HostReady = ready;
        Advertisement.HostResult = result;
        UI.ShowRewardedAd((int)RewardType.gold);
        UI.ShowRewardedAd((int)RewardType.gem);
        Engine.Run(0.5f);
        Assert.Equal(200, Wallet.getGold());
        Assert.Equal(200, Wallet.getGem());
    }
}
