/*
 * Drives the multiplayer menu end to end through Engine, PlayFabServer and PhotonServer. Each test
 * seeds accounts, wallets, rooms or title data and opens the menu through MpMenuScene. It then
 * calls the public methods the menu's buttons would call and advances simulated time with
 * Engine.Run or Step so asynchronous callbacks land. Finally it checks the shown window, label
 * texts, cloud data and balances. The helpers share the S field, which Launch and Relaunch
 * replace. Most tests end by asserting that Exceptions is empty, so an error raised anywhere in
 * the flow fails them.
 */
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The multiplayer menu on the PlayFab and Photon stand-ins: sign-in, windows and settings, loadout
/// and cloud save, purchases, lobby, rooms, friends and the return from a match; then the rules they rest on.
/// </summary>
public class MpMenuTests : GameTest
{
    /// <summary>
    /// Rebound by Launch and Relaunch, and read again from MpMenuScene.Current after a scene
    /// reload.
    /// </summary>
    MpMenuScene S;

    MpMenuScene Launch(int gold)
    {
        MpMenuScene.Setup(gold);
        return S = MpMenuScene.Open();
    }

    // A later start of the app: same device (PlayerPrefs) and the same accounts on the service.
    void Relaunch()
    {
        // Accounts and DataPath are saved before Engine.Reset and put back after it. The second
        // start then finds the same service accounts and the same device data. Launch(0) only sets
        // the default gold, while the kept accounts carry their own balances.
        var accounts = PlayFabServer.Accounts.ToList();
        string path = Engine.DataPath;
        Engine.Reset();
        Engine.DataPath = path;
        PlayFabServer.Accounts.AddRange(accounts);
        Launch(0);
    }

    // Photon accepts only the token PlayFab gave this player.
    void Connect()
    {
        // TryGetValue fails for a token PlayFab never issued, and the id check rejects a token
        // presented by another user.
        PhotonServer.Authenticate = v => PlayFabServer.PhotonTokens.TryGetValue(v.Token, out string id) && id == v.UserId;
        S.Lobby.ConnectToPhotonCloud(0);
        // Simulated time so the connection callbacks reach the lobby before the test looks at the
        // window.
        Engine.Run(0.2f);
    }

    // Opens a carousel ("CHA", "SWEP" or the primary sub-selector "Rifles") and drags item `index` to the centre.
    void Browse(string selector, MP_SelectionManager carousel, int index)
    {
        if (selector == "Rifles")
        {
            // Primary weapons have no direct selector: PWEP is opened first, then its Rifles
            // sub-selector.
            S.Selection.Open_Main_Selector("PWEP");
            S.Selection.Set_PrimaryWeapon_AtiveSelector(selector);
        }
        else
        {
            S.Selection.Open_Main_Selector(selector);
        }
        // One frame so the opened selector is active before the drag.
        Engine.Step();
        carousel.m_ScrollPanel.anchoredPosition = new Vector2(-200 * index, 0);
        // A short run lets the carousel's update see which item is centred and update the
        // selection and labels.
        Engine.Run(0.05f);
    }

    (string, string, string) Shown()
    {
        var p = S.Preview;
        // Each holder's first child must be the clone of the prefab its label names, so labels and
        // spawned models agree.
        Assert.Equal(p.characterName.text + "(Clone)", p.characterHolder.GetChild(0).name);
        Assert.Equal(p.weaponNames[0].text + "(Clone)", p.weaponHand.GetChild(0).name);
        Assert.Equal(p.weaponNames[1].text + "(Clone)", p.legHolster.GetChild(0).name);
        return (p.characterName.text, p.weaponNames[0].text, p.weaponNames[1].text);
    }

    string[] Rows(Transform panel)
    {
        // Row names in child order, which is the order the lobby created them.
        return Enumerable.Range(0, panel.childCount).Select(i => panel.GetChild(i).GetComponent<MP_RoomInfo>().nameText.text).ToArray();
    }

    [Fact]
    public void NewPlayerRegistersByName_ThenReturnsByPassword_WithProfileWalletStatsAndFriends()
    {
        Launch(1500);
        // No stored account, so the game starts at name entry.
        Assert.Equal(menuType.Username_Menu, S.Window);
        // A taken name is refused and the same field takes another one.
        PlayFabServer.AddAccount("Tobias", "pw-tobias-1", "Tobias");
        InputField field = S.Menu.errorObject.userName;
        field.text = "Tobias";
        S.Preview.EnterName(field);
        Engine.Run(0.5f);
        // A refusal keeps the name window with the error shown, and the field stays editable and
        // focused.
        Assert.Equal((menuType.Username_Menu, true, true, true), (S.Window, S.Menu.errorObject.registerError.activeSelf, field.interactable, field.isFocused));
        field.text = "Rookie";
        S.Preview.EnterName(field);
        Engine.Run(0.5f);
        // Single also checks that exactly one account with the new name was created.
        var me = PlayFabServer.Accounts.Single(a => a.Username == "Rookie");
        Assert.Equal(menuType.Main_Menu, S.Window);
        Assert.Equal(("Rookie", "1500"), (S.Lobby.PlayerNameText.text, S.Helper.goldTexts[0].text));
        // The new account's password becomes the device's Player_GUID, and its name is stored as
        // USERNAME.
        Assert.Equal((me.Password, "Rookie"), (PlayerPrefs.GetString("Player_GUID"), PlayerPrefs.GetString("USERNAME")));
        Assert.Equal(0, me.Statistics["XP"]);
        Assert.Equal(("Soldier", "AK47", "Pistol"), Shown());

        var buddy = PlayFabServer.AddAccount("Buddy", "pw-buddy-1", "Buddy");
        // Changed on the service between runs, so the second start must load them from there;
        // 30000 XP shows as level "8".
        me.Statistics["XP"] = 30000;
        me.Statistics["KILLCOUNT"] = 12;
        me.Currency["CO"] = 2200;
        me.Friends.Add(buddy.PlayFabId);
        Relaunch();
        var player = MP_GamePlayer.GetInstance();
        Assert.Equal(menuType.Main_Menu, S.Window);
        Assert.Equal((me.PlayFabId, "Rookie"), (AuthManager.PlayFabId, S.Lobby.PlayerNameText.text));
        Assert.Equal((30000, 12, "8", "2200"), (player.player_Xp, player.player_Kills, S.Helper.levelText[0].text, S.Helper.goldTexts[0].text));
        // A friend added on the service appears in the player's friend list after loading.
        Assert.Equal(buddy.PlayFabId, player.playerFriends.Single().playFabID);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void WindowsMessagesFades_WalletAndLevelLabels_CameraSettingsKept()
    {
        // 35 gems, so the gem label can be told apart from the default of 20.
        MpMenuScene.Setup(1500, 35);
        MpMenuScene.Returning().Statistics["XP"] = 30000;
        S = MpMenuScene.Open();
        var h = S.Helper;
        Assert.Equal(("1500", "35", "30000", "8"), (h.goldTexts[0].text, h.gemTexts[0].text, h.xpText[0].text, h.levelText[0].text));
        // At 30000 XP the first medal image uses the third medal sprite.
        Assert.Same(h.allMedalsSprites[2], h.allMedals[0].sprite);

        // Hidden first, so the next check shows that ChangeWindow turns the fade on.
        S.Menu.allFade.fade.SetActive(false);
        S.Menu.ChangeWindow("Net_friends");
        Assert.Equal(menuType.Net_friends, S.Window);
        Assert.True(S.Menu.allFade.fade.activeSelf);
        S.Menu.blackFade();
        Assert.True(S.Menu.allFade.blackFade.activeSelf);
        S.Menu.removeBlackFade();
        Assert.False(S.Menu.allFade.blackFade.activeSelf);
        S.Menu.ShowMessage("Hello");
        Assert.Equal((true, "Hello"), (h.messagePanelGO.activeSelf, h.messageText.text));
        S.Menu.RemoveMessage();
        Assert.False(h.messagePanelGO.activeSelf);

        // A social link tries the native app: with none, the app keeps its focus and the web page opens.
        S.Menu.SendMessage("OnApplicationFocus", true);
        S.Menu.OpenFacebookPage();
        Engine.Run(1.1f);
        Assert.Equal("http://www.facebook.com/ExampleStudio", Application.lastOpenedURL);
        S.Menu.OpenTwitterPage();
        // Losing focus after the call counts as the native app having opened, so the app link
        // stays the last URL opened.
        S.Menu.SendMessage("OnApplicationFocus", false);
        Engine.Run(1.1f);
        Assert.Equal("twitter:///user?screen_name=ExampleStudio", Application.lastOpenedURL);

        S.Menu.OpenSettings(true);
        // Defaults on first open: sensitivity 1, effect index 2, sound and music ON.
        Assert.Equal((true, 1f, 2, "ON", "ON"), (S.Menu.settingsGameobject.activeSelf, h.cam_Slider.value, h.cam_Effect.value, h.SoundText.text, h.MusicText.text));
        h.cam_Slider.value = 0.25f;
        h.setCameraSensitivity();
        h.cam_Effect.value = 1;
        h.setCameraEffect();
        Assert.Equal("0.25", h.sensitivityText.text);
        Relaunch();
        // The chosen sensitivity and effect come back after a restart.
        Assert.Equal((0.25f, 1), (MP_GamePlayer.GetInstance().camSensitivity, MP_GamePlayer.GetInstance().cameraEffectIndex));
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void BrowseAndSelectFighterAndWeapons_PreviewShowsThem_CloudSaveHoldsAndRestoresThem()
    {
        MpMenuScene.Setup(1500);
        var me = MpMenuScene.Returning();
        S = MpMenuScene.Open();
        Assert.Equal(("Soldier", "AK47", "Pistol"), Shown());
        // Browsing alone sets selectedCharacter; SelectCharacter confirms it. Ranger is owned, so
        // the first select button shows.
        Browse("CHA", S.Fighters, 1);
        Assert.Equal(("Ranger", "Ranger"), (S.Menu.selectedCharacter, S.Fighters.m_SelectionNameText.text));
        Assert.True(S.Fighters.selectButton[0].activeSelf);
        // Two seconds let the centred item grow to a scale between 1.9 and 2.
        Engine.Run(2f);
        Assert.InRange(S.Fighters.m_Characters[1].transform.localScale.x, 1.9f, 2f);
        S.Menu.SelectCharacter();
        Browse("Rifles", S.Primaries, 1);
        S.Menu.SelectPrimaryWeapon();
        Browse("SWEP", S.Secondaries, 1);
        S.Menu.SelectSecondaryWeapon();
        Engine.Run(2f);
        Assert.Equal(("Ranger", "Uzi", "Deagle"), Shown());
        // After these choices the previewed fighter's Animator uses the secondary controller.
        Assert.Same(S.Preview._secondaryRuntimeAnimator, S.Preview.characterHolder.GetComponentInChildren<Animator>().runtimeAnimatorController);

        // The cloud save is the JSON under the Data key.
        var save = JsonUtility.FromJson<MP_SaveData>(me.GetData("Data"));
        Assert.Equal(("Ranger", "Uzi", "Deagle"), (save.characterInfo.characterName, save.weaponInfo.primaryWeapon, save.weaponInfo.secondaryWeapon));
        // All 3 fighters and 5 weapons are saved, with AK47 keeping its 3 attachments.
        Assert.Equal((3, 5, 3), (save.characterData.Count, save.weaponData.Count, save.weaponData[0].wepAttachment.Count));
        Relaunch();
        // The restart restores the loadout from the cloud save.
        Assert.Equal(("Ranger", "Uzi", "Deagle"), Shown());
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void BuyFighterWeaponAndAttachment_EquipIt_WalletAndSaveStayRight()
    {
        MpMenuScene.Setup(2500);
        var me = MpMenuScene.Returning();
        S = MpMenuScene.Open();
        // Ghost is locked, so the second select button, not the first, is shown.
        Browse("CHA", S.Fighters, 2);
        Assert.True(S.Fighters.selectButton[1].activeSelf);
        S.Selection.OpenBuyPanel(0);
        S.Selection.Buy();
        Browse("Rifles", S.Primaries, 2);
        // The cost label shows the title data price, 800.
        Assert.Equal("800", S.Primaries.costText.text);
        S.Selection.OpenBuyPanel(1);
        S.Selection.Buy();
        // Selecting a locked attachment opens the buy panel. After UnlockAttachment the same
        // SelectOrBuy equips it.
        S.Menu.ShowUpgrade(0);
        S.Menu.SelectOrBuy((int)MP_attachmentType.Grip);
        Assert.True(S.Selection.selectorPanelOption.buyAttachmentPanel.activeSelf);
        S.Menu.UnlockAttachment();
        S.Menu.SelectOrBuy((int)MP_attachmentType.Grip);
        Engine.Run(2f);

        var weapons = MP_WeaponInfoManager.GetInstance();
        Assert.Equal(("Ghost", "M4"), (MP_CharacterManager.GetInstance().selectedCharacter.characterName, weapons.selectedWeapon.primaryWeapon));
        Assert.Equal(("Ghost", "M4"), (S.Preview.characterName.text, S.Preview.weaponNames[0].text));
        Assert.True(weapons.getAttachment("M4", MP_attachmentType.Grip).isSelected);
        Assert.True(S.Preview.weaponHand.GetChild(0).GetComponent<WepAttachmentComponent>().grip.EnableGO[0].activeSelf);
        Assert.Equal("1", S.Selection.selectorAttachment.selectedAmount.text);
        // 350 is left on the service and in the resource manager and label, and no CO key is left
        // in PlayerPrefs.
        Assert.Equal((350, 350, "350", false), (me.Currency["CO"], MP_ResourceManager.GetInstance().Gold, S.Helper.goldTexts[0].text, PlayerPrefs.HasKey("CO")));
        var save = JsonUtility.FromJson<MP_SaveData>(me.GetData("Data"));
        Assert.True(save.characterData.Single(c => c.name == "Ghost").isUnlocked);
        // Grip is attachment index 0, per MpMenuScene.Weapon.
        Assert.True(save.weaponData.Single(w => w.weaponName == "M4").wepAttachment[0].unlocked);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void ConnectWithThePlayFabToken_ReachTheLobby_ChooseAMode_SeeItsRoomsAndPlayers()
    {
        MpMenuScene.Setup(1500);
        // One TDM room with two players and one FFA room with three.
        PhotonServer.AddRoom("tdm", 8, MpMenuScene.Room(GameMode.TDM, "Houses"), "Ann", "Bob");
        PhotonServer.AddRoom("ffa", 8, MpMenuScene.Room(GameMode.FFA, "Houses"), "Cid", "Dan", "Eve");
        MpMenuScene.Returning();
        S = MpMenuScene.Open();
        Connect();
        Assert.Equal(menuType.Net_GameChoice, S.Window);
        // The suggested room name starts with the player's name.
        Assert.StartsWith("Veteran", S.Lobby.RoomNameField.text);
        // The counts cover only the current mode: TDM has 2 players in 1 room. After switching to
        // FFA, 3 players in 1 room.
        Assert.Equal(("Veteran", "2", "1"), (PhotonNetwork.player.name, S.Lobby.playerAmount.text, S.Lobby.roomAmount.text));
        // ChangeMode only steps the choice and SetGameMode commits it. A second step from FFA
        // reaches Coop, which shows the unavailable flag.
        S.Lobby.ChangeMode(true);
        Assert.Equal(("Free For All", false), (S.Lobby.gameMode.text, S.Lobby.modeAvaliabe.activeSelf));
        S.Lobby.SetGameMode();
        Assert.Equal(menuType.Net_MainMenu, S.Window);
        Assert.Equal(("3", "1"), (S.Lobby.playerAmount.text, S.Lobby.roomAmount.text));
        S.Lobby.ChangeMode(true);
        Assert.True(S.Lobby.modeAvaliabe.activeSelf);
        Assert.Empty(Exceptions);
    }

    [Theory]
    [InlineData("random", "tdm1", "Down Town")]
    [InlineData("host", "My room", "Houses")]
    [InlineData("list", "tdm2", "Houses")]
    public void JoinRandom_HostOrPickFromTheList_LoadsTheRoomsMap(string way, string room, string map)
    {
        MpMenuScene.Setup(1500);
        MpMenuScene.Returning();
        PhotonServer.AddRoom("ffa1", 8, MpMenuScene.Room(GameMode.FFA, "Houses"), "Ann");
        PhotonServer.AddRoom("tdm1", 8, MpMenuScene.Room(GameMode.TDM, "Down Town"), "Bob");
        PhotonServer.AddRoom("tdm2", 8, MpMenuScene.Room(GameMode.TDM, "Houses"), "Cid");
        S = MpMenuScene.Open();
        Connect();
        if (way == "random")
        {
            // Random join lands in tdm1, the Down Town room.
            S.Lobby.joinRandomGame();
        }
        else if (way == "host")
        {
            // The map steps from Down Town to Houses and the player limit from 4 to 8.
            S.Lobby.ChangeMap(true);
            S.Lobby.ChangeMaxPlayer(true);
            S.Lobby.ChangeRoomName(room);
            Assert.Equal(("Houses", "8 Players"), (S.Lobby.MapNameText.text, S.Lobby.MaxPlayerText.text));
            S.Lobby.CreateRoom();
        }
        else
        {
            S.Lobby.ShowServerList();
            // The list shows only TDM rooms, so row 1 is tdm2.
            S.Lobby.RoomListPanel.GetChild(1).GetComponent<MP_RoomInfo>().button.onClick.Invoke();
        }
        // Long enough to pass through Loading into the map scene.
        Engine.Run(2.5f);
        Assert.Equal((room, map, map), (PhotonNetwork.room.name, GameSceneManager.GetInstance().currentLevelToLoad, SceneManager.GetActiveScene().name));
        // All three ways end in a TDM room (mode 0) for 8 players.
        Assert.Equal((0, map, 8), ((int)PhotonNetwork.room.customProperties["GameMode"], (string)PhotonNetwork.room.customProperties["LevelName"], PhotonNetwork.room.maxPlayers));
        // AuthManager still exists after the scene change.
        Assert.NotNull(AuthManager.Instance);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void FriendList_DetailsWithPublicStats_JoinTheFriendsGame_Delete()
    {
        MpMenuScene.Setup(1500);
        var me = MpMenuScene.Returning();
        var buddy = PlayFabServer.AddAccount("Buddy", "pw-buddy-1", "Buddy");
        var stats = new PlayerStatData { Level = 2, XP = 2600, Kills = 10, HeadShot = 3, death = 4 };
        // Public permission makes the stats readable by other players.
        buddy.Data["PlayerStatData"] = new UserDataRecord { Value = JsonUtility.ToJson(stats), Permission = UserDataPermission.Public };
        me.Friends.Add(buddy.PlayFabId);
        // Buddy is in a room, so the details show Online with a join button.
        PhotonServer.AddPlayer("Buddy", PhotonServer.AddRoom("Buddy's game", 8, MpMenuScene.Room(GameMode.TDM, "Houses")), null, buddy.PlayFabId);
        S = MpMenuScene.Open();
        Connect();
        S.Lobby.showFriendList();
        Assert.Equal(menuType.Net_friends, S.Window);
        Assert.Equal(new[] { "Buddy" }, Rows(S.Lobby.playerListPanel));
        S.Lobby.playerListPanel.GetChild(0).GetComponent<MP_RoomInfo>().button.onClick.Invoke();
        Engine.Run(0.1f);
        var panel = S.Lobby.friendPanel;
        Assert.True(S.Lobby.friendDetailGO.activeSelf);
        // The deaths field shows kills per death: 10 / 4 = "2.5".
        Assert.Equal(("Buddy", buddy.PlayFabId, "2", "10", "2.5"), (panel.userName.text, panel.playFabID.text, panel.LevelText.text, panel.KillText.text, panel.DeathsText.text));
        Assert.Equal(("Online", true), (panel.onlineStatus.text, panel.joinButton.activeSelf));

        // The step lets the delete's callback rebuild the list, which is now empty.
        S.Lobby.DeleteFriend();
        Engine.Step();
        Assert.Empty(me.Friends);
        Assert.Equal((true, 0), (S.Lobby.noFriendGO.activeSelf, S.Lobby.playerListPanel.childCount));
        // Joining still works after the delete, using the friend's room found when the details
        // were opened.
        S.Lobby.JoinFriendsGame();
        Engine.Run(0.1f);
        Assert.Equal("Buddy's game", PhotonNetwork.room.name);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void BackFromAMatch_CoinsAndXpAddedShownAndUploaded_AdDoublesCoins_ProfileShown()
    {
        MpMenuScene.Setup(100);
        var me = MpMenuScene.Returning();
        me.Statistics["XP"] = 1000;
        MpMenuScene.Open();
        var player = MP_GamePlayer.GetInstance();
        // The first argument picks the counter: 0 kills, 1 headshots, 2 deaths, as the +3, +1 and
        // +2 labels show.
        player.UpdateGameStats(0, 3);
        player.UpdateGameStats(1, 1);
        player.UpdateGameStats(2, 2);
        player.upGameXP(400);
        // The menu is reloaded as after a match; the run covers the Loading scene.
        GameSceneManager.GetInstance().LoadGameLevel(SceneType.MP_MainMenu);
        Engine.Run(2.5f);
        S = MpMenuScene.Current;
        var info = S.Menu.gameInfoPanel;
        Assert.Equal((MpMenuScene.Name, menuType.Main_Menu), (SceneManager.GetActiveScene().name, S.Window));
        // XP reads 1000 + 400 = 1400.
        Assert.Equal(("+3", "+1", "+2", "+61", "+400", "1400"), (info.KillText.text, info.HeadShotText.text, info.DeathsText.text, info.CoinsText.text, info.upXP.text, info.currentXP.text));
        // The coins earned raise the balance from 100 to 161.
        Assert.Equal((161, "161"), (me.Currency["CO"], S.Helper.goldTexts[0].text));
        Assert.Equal((1400, 3, 1, 2), (me.Statistics["XP"], me.Statistics["KILLCOUNT"], me.Statistics["HEADSHOTCOUNT"], me.Statistics["DEATHCOUNT"]));
        // The public PlayerStatData record carries the new XP too.
        Assert.Equal(1400, JsonUtility.FromJson<PlayerStatData>(me.GetData("PlayerStatData")).XP);
        Assert.Equal(("Soldier", "AK47", "Pistol"), Shown());

        info.DoubleCoin();
        Engine.Run(0.1f);
        // The finished ad pays another 61: 161 + 61 = 222, the label shows "+122", and the button
        // hides so it can be used only once.
        Assert.Equal((222, "+122", false), (me.Currency["CO"], info.CoinsText.text, info.doubleCoinGO.activeSelf));
        // A skipped XP ad pays nothing, nor does the panel's own ad when it opens again.
        Advertisement.HostResult = ShowResult.Skipped;
        info.DoubleXP();
        Engine.Run(0.1f);
        Advertisement.HostResult = ShowResult.Finished;
        info.ShowInfoPanel();
        Engine.Run(0.1f);
        // Neither the skipped ad nor reopening the panel changed coins or XP.
        Assert.Equal((222, 1400), (me.Currency["CO"], me.Statistics["XP"]));
        info.ShowPlayerInfoPanel();
        Assert.Equal((true, "Veteran", me.PlayFabId), (info.holder.activeSelf, info.userName.text, info.playFabID.text));
        Assert.Empty(Exceptions);
    }

    [Theory]
    [InlineData("wrong password", null)]
    [InlineData("unknown device id", null)]
    [InlineData("offline", "No Connection!")]
    [InlineData("banned", "Your account has been BANNED! Try again Later")]
    [InlineData("outdated", "Must update game to play!")]
    public void SignInFailures_GoBackToNameEntry_OrTellTheCause(string failure, string message)
    {
        MpMenuScene.Setup(1500);
        // For the unknown-device case no USERNAME is stored, so only the custom-id route is left.
        var me = MpMenuScene.Returning("Veteran", failure != "unknown device id");
        PlayFabServer.Online = failure != "offline";
        me.Banned = failure == "banned";
        if (failure == "wrong password")
        {
            // Player_GUID no longer matches the account password.
            PlayerPrefs.SetString("Player_GUID", "another-secret");
        }
        else if (failure == "unknown device id")
        {
            // The stored id no longer matches the account's custom id.
            me.CustomId = "another-device";
        }
        else if (failure == "outdated")
        {
            PlayFabServer.TitleData["GAMEVERSION"] = "6";
        }
        S = MpMenuScene.Open();
        if (message == null)
        {
            Assert.Equal(menuType.Username_Menu, S.Window);
            // The field is focused and Player_GUID kept only for a wrong password; an unknown
            // device id clears Player_GUID.
            Assert.Equal(failure != "unknown device id", S.Menu.errorObject.userName.isFocused);
            Assert.Equal(failure != "unknown device id", PlayerPrefs.HasKey("Player_GUID"));
        }
        else
        {
            Assert.Equal((true, message), (S.Helper.messagePanelGO.activeSelf, S.Helper.messageText.text));
            Assert.True(AuthManager.noConnection);
        }
        // In every failure even a zero-cost gold purchase is refused.
        Assert.False(MP_ResourceManager.GetInstance().canBuyWithGold(0));
    }

    [Fact]
    public void ReturningPlayer_WithOnlyTheStoredId_LogsInByCustomId()
    {
        MpMenuScene.Setup(1500);
        var me = MpMenuScene.Returning("Veteran", false);
        S = MpMenuScene.Open();
        // Sign-in by custom id alone still loads the account's id and name.
        Assert.Equal((menuType.Main_Menu, me.PlayFabId, "Veteran"), (S.Window, AuthManager.PlayFabId, S.Lobby.PlayerNameText.text));
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void Purchases_WithShortFunds_AreRefused_AndAtMostTwoAttachmentsAreEquipped()
    {
        MpMenuScene.Setup(1349);
        var me = MpMenuScene.Returning();
        S = MpMenuScene.Open();
        var weapons = MP_WeaponInfoManager.GetInstance();
        var iap = S.Selection.selectorPanelOption.IAPPanel;
        // Opens the primary's upgrade panel, picks the attachment type and buys it.
        void Unlock(MP_attachmentType type)
        {
            S.Menu.ShowUpgrade(0);
            S.Menu.SelectOrBuy((int)type);
            S.Menu.UnlockAttachment();
        }
        // A refused purchase opens the IAP panel instead; it is closed so the next step starts
        // clean.
        void Refused()
        {
            Assert.True(iap.activeSelf);
            S.Selection.CloseIAPWindow();
        }
        Browse("Rifles", S.Primaries, 0);
        Unlock(MP_attachmentType.Grip);
        Browse("CHA", S.Fighters, 2);
        S.Selection.OpenBuyPanel(0);
        S.Selection.Buy();
        Refused();
        Browse("Rifles", S.Primaries, 0);
        Unlock(MP_attachmentType.Scope);
        Unlock(MP_attachmentType.ExtendedMag);
        Browse("Rifles", S.Primaries, 2);
        S.Selection.OpenBuyPanel(1);
        S.Selection.Buy();
        Refused();
        Browse("Rifles", S.Primaries, 1);
        Unlock(MP_attachmentType.Grip);
        Refused();
        Engine.Run(0.1f);
        // 1349 − 299 = 1050 went on the three AK47 attachments; the fighter, the M4 and the Uzi
        // grip were all refused.
        Assert.Equal((299, 299), (me.Currency["CO"], MP_ResourceManager.GetInstance().Gold));
        Assert.False(MP_CharacterManager.GetInstance().isUnlocked("Ghost") || weapons.isUnlocked("M4") || weapons.hasUnlockedAttachment("Uzi", MP_attachmentType.Grip));

        Browse("Rifles", S.Primaries, 0);
        S.Menu.ShowUpgrade(0);
        for (int i = 0; i < 3; i++)
        {
            // Types 0, 1 and 2 in turn: only the first two stay selected.
            S.Menu.SelectOrBuy(i);
        }
        Assert.Equal((2, "2"), (weapons.getSelectedAttachmentAmount("AK47"), S.Selection.selectorAttachment.selectedAmount.text));
        Assert.False(weapons.getAttachment("AK47", MP_attachmentType.ExtendedMag).isSelected);
        // Pistol has no attachments, so none can be selected.
        Assert.False(weapons.canSelectAttachment("Pistol", MP_attachmentType.Grip));
        Assert.Empty(Exceptions);
    }

    // The local balance left by a purchase or reward the service has not confirmed (PlayerPrefs): the load moves the
    // service's balance to it; while the service cannot be reached it stays pending, right, on the device.
    [Theory]
    [InlineData(1500, 50)]
    [InlineData(400, 5)]
    public void PendingLocalBalance_StaysRightOffline_AndReachesTheServiceOnTheNextLoad(int gold, int gems)
    {
        MpMenuScene.Setup(1000, 20);
        var me = MpMenuScene.Returning();
        // A balance waiting on the device, different from the service's 1000 and 20.
        PlayerPrefs.SetInt(VirtualCurrency.Gold, gold);
        PlayerPrefs.SetInt(VirtualCurrency.GEM, gems);
        MP_ResourceManager.UpdateVirtualCurrency cut = null;
        // Takes the service offline on the first currency update and then unsubscribes itself, so
        // the load cannot push the pending balance.
        cut = () =>
        {
            PlayFabServer.Online = false;
            MP_ResourceManager.UpdateCurrency -= cut;
        };
        MP_ResourceManager.UpdateCurrency += cut;
        MpMenuScene.Open();
        // Offline, the game keeps the local balance and the PlayerPrefs keys, and the service
        // keeps 1000 and 20.
        Assert.Equal((gold, gems), (MP_ResourceManager.GetInstance().Gold, MP_ResourceManager.GetInstance().Gem));
        Assert.Equal((gold, gems), (PlayerPrefs.GetInt(VirtualCurrency.Gold), PlayerPrefs.GetInt(VirtualCurrency.GEM)));
        Assert.Equal((1000, 20), (me.Currency["CO"], me.Currency["GM"]));

        Relaunch();
        // Online at the next start, the pending balance reaches the service even when it is lower,
        // as in the 400 case.
        Assert.Equal((gold, gems), (me.Currency["CO"], me.Currency["GM"]));
        Assert.Equal((gold, gems, gold.ToString()), (MP_ResourceManager.GetInstance().Gold, MP_ResourceManager.GetInstance().Gem, S.Helper.goldTexts[0].text));
        // Once delivered, the pending keys are removed.
        Assert.False(PlayerPrefs.HasKey(VirtualCurrency.Gold) || PlayerPrefs.HasKey(VirtualCurrency.GEM));
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void ServerList_ShowsOnlyTheChosenModesRooms_InFullPages()
    {
        MpMenuScene.Setup(1500);
        MpMenuScene.Returning();
        foreach (string name in new[] { "t1", "f1", "t2", "f2", "t3" })
        {
            // The names alternate modes: three TDM rooms (t1, t2, t3) and two FFA rooms (f1, f2).
            PhotonServer.AddRoom(name, 8, MpMenuScene.Room(name[0] == 't' ? GameMode.TDM : GameMode.FFA, "Houses"), "Ann");
        }
        S = MpMenuScene.Open();
        Connect();
        S.Lobby.ShowServerList();
        var row = S.Lobby.RoomListPanel.GetChild(0).GetComponent<MP_RoomInfo>();
        // A row shows players as count/limit, the map and the mode name.
        Assert.Equal(("1/8", "Houses", "TDM"), (row.playersText.text, row.mapText.text, row.modeText.text));
        Assert.Equal(new[] { "t1", "t2" }, Rows(S.Lobby.RoomListPanel));
        // Three TDM rooms at two per page give two pages, so the page switch shows.
        Assert.Equal(("1", "2", true), (S.Lobby.currentServerIndex.text, S.Lobby.maxServerIndex.text, S.Lobby.serverIndexSwitchGO.activeSelf));
        S.Lobby.switchServerIndex(true);
        Engine.Step();
        Assert.Equal(new[] { "t3" }, Rows(S.Lobby.RoomListPanel));
        Assert.Equal("2", S.Lobby.currentServerIndex.text);

        S.Lobby.ChangeMode(true);
        S.Lobby.SetGameMode();
        S.Lobby.ShowServerList();
        Engine.Step();
        // The two FFA rooms fit on one page, so the switch hides.
        Assert.Equal(new[] { "f1", "f2" }, Rows(S.Lobby.RoomListPanel));
        Assert.Equal(("1", false), (S.Lobby.maxServerIndex.text, S.Lobby.serverIndexSwitchGO.activeSelf));
    }

    // A friend with no deaths shows kills as the ratio; one who never saved stats shows as a new player.
    [Fact]
    public void FriendDetails_WithNoDeaths_OrNoSavedStats_AreShown()
    {
        MpMenuScene.Setup(1500);
        var me = MpMenuScene.Returning();
        var ace = PlayFabServer.AddAccount("Ace", "pw-ace-1", "Ace");
        var stats = new PlayerStatData { Level = 2, XP = 2600, Kills = 7 };
        ace.Data["PlayerStatData"] = new UserDataRecord { Value = JsonUtility.ToJson(stats), Permission = UserDataPermission.Public };
        var newbie = PlayFabServer.AddAccount("Newbie", "pw-newbie-1", "Newbie");
        me.Friends.AddRange(new[] { ace.PlayFabId, newbie.PlayFabId });
        S = MpMenuScene.Open();
        Connect();
        S.Lobby.showFriendList();
        var panel = S.Lobby.friendPanel;
        // Ace has no deaths, so kills show as the ratio, 7. Newbie never saved stats and shows as
        // level 1 with zeros.
        foreach (var (row, shown) in new[] { (0, ("Ace", "2", "7", "7")), (1, ("Newbie", "1", "0", "0")) })
        {
            S.Lobby.playerListPanel.GetChild(row).GetComponent<MP_RoomInfo>().button.onClick.Invoke();
            Engine.Run(0.1f);
            Assert.True(S.Lobby.friendDetailGO.activeSelf);
            Assert.Equal(shown, (panel.userName.text, panel.LevelText.text, panel.KillText.text, panel.DeathsText.text));
        }
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void FriendRequests_FromTheScoreboard_AcceptAddsTheFriendById_DeclineDropsIt_ARepeatIsKept()
    {
        MpMenuScene.Setup(1500);
        MpMenuScene.Returning();
        var rival = PlayFabServer.AddAccount("Rival", "pw-rival-1", "Rival");
        var match = PhotonServer.AddRoom("match", 8, MpMenuScene.Room(GameMode.TDM, "Houses"));
        var rivalPlayer = PhotonServer.AddPlayer("Rival", match, null, rival.PlayFabId);
        var other = PhotonServer.AddPlayer("Other", match, null, "other-id");
        S = MpMenuScene.Open();
        Connect();
        // "match" is the only room, so the random join enters it.
        S.Lobby.joinRandomGame();
        Engine.Run(2.5f);
        GameRoomManager room = null;
        ScoreboardPlayer_UI accept = null, decline = null;
        Engine.Build(() =>
        {
            var go = new GameObject("Room", typeof(PhotonView));
            room = go.AddComponent<GameRoomManager>();
            room.enabled = false; // its Start joins a team: the match's part
            room.gm_Helper = go.AddComponent<GameRoomHelper>();
            room.gm_Helper.tutorialGO = new GameObject("Tutorial");
            room.gm_Helper.msgButton = new GameObject("Message Button");
            accept = new GameObject("Request 1").AddComponent<ScoreboardPlayer_UI>();
            accept.playerName = accept.gameObject.AddComponent<Text>();
            decline = new GameObject("Request 2").AddComponent<ScoreboardPlayer_UI>();
        });
        room.gm_Helper.msgButton.SetActive(false);
        // Sent twice by Rival and once by Other; only two requests remain, so the repeat adds no
        // second entry.
        PhotonServer.RPC(rivalPlayer, room.photonView, "AddMe", PhotonNetwork.player, "Rival", rival.PlayFabId, rivalPlayer.ID);
        PhotonServer.RPC(rivalPlayer, room.photonView, "AddMe", PhotonNetwork.player, "Rival", rival.PlayFabId, rivalPlayer.ID);
        PhotonServer.RPC(other, room.photonView, "AddMe", PhotonNetwork.player, "Other", "other-id", other.ID);
        Assert.Equal(2, room.friendRequest.Count);
        // A pending request shows the message button.
        Assert.True(room.gm_Helper.msgButton.activeSelf);

        accept.playerName.text = "Rival";
        accept.setID(rival.PlayFabId);
        // Accepting uses the id set with setID and the name from the row's text.
        accept.AddPlayer();
        decline.setID("other-id");
        decline.Decline();
        Engine.Run(0.1f);
        Assert.Empty(room.friendRequest);
        // Both rows hide once handled.
        Assert.False(accept.gameObject.activeSelf || decline.gameObject.activeSelf);
        Assert.Equal(("Rival", rival.PlayFabId), (MP_GamePlayer.GetInstance().playerFriends.Single().name, MP_GamePlayer.GetInstance().playerFriends.Single().playFabID));
        // Accepting sends AddMeBack to the Rival's player.
        Assert.Contains(PhotonServer.Rpcs, r => r.method == "AddMeBack" && r.target == rivalPlayer);
        Assert.Empty(Exceptions);
    }

    // The connect's error paths: Photon cannot be reached, or the connection drops in the lobby; either way the
    // player is told and sent back to the main window.
    [Fact]
    public void PhotonUnreachableOrDropped_TellsThePlayer_AndGoesBackToTheMainWindow()
    {
        MpMenuScene.Setup(1500);
        MpMenuScene.Returning();
        S = MpMenuScene.Open();
        PhotonServer.Online = false;
        Connect();
        // Unreachable: the player stays on the main window, told to retry, and is not connected.
        Assert.Equal((menuType.Main_Menu, "Could Not Connect, Try again!", false), (S.Window, S.Helper.messageText.text, PhotonNetwork.connected));
        PhotonServer.Online = true;
        Connect();
        Assert.Equal(menuType.Net_GameChoice, S.Window);
        // Dropping an established connection returns the player to the main window with a message.
        PhotonServer.Drop();
        Engine.Step();
        Assert.Equal((menuType.Main_Menu, "Lost Connection!", true), (S.Window, S.Helper.messageText.text, S.Helper.messagePanelGO.activeSelf));
        Assert.Empty(Exceptions);
    }
}
