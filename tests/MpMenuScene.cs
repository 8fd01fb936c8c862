/*
 * Builds a repeatable multiplayer menu world for the tests and gives them handles to its objects.
 * Setup clears the AuthManager statics, seeds the PlayFabServer wallet and title data, and
 * registers with Engine the start-up root, the menu and Loading scene builders, and the fighter
 * and weapon prefabs. Open then loads the menu scene, whose registered builder runs the private
 * constructor. The constructor creates every manager, menu, lobby, preview and selection object
 * and fills their public fields through the reflective Ui filler. Setup must come before Open, and
 * Returning before Open when a stored account is wanted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PlayFab;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// The multiplayer menu scene ("MP_Main_Menu") for MpMenuTests: the MP manager root (AuthManager first) and the
/// menu objects with the fields their code reads, the start-up root, the loading scene, the fighter and weapon
/// prefabs, and the PlayFab title data. Each load of the menu scene builds a new instance in Current.
/// </summary>
public class MpMenuScene
{
    /// <summary>
    /// Used both as the key for Engine.RegisterScene and as the level name in the GameSceneManager
    /// scene list, so SceneManager.LoadScene and SceneType.MP_MainMenu resolve to the same builder.
    /// </summary>
    public const string Name = "MP_Main_Menu";
    /// <summary>
    /// The same value is the account password and the Player_GUID written to PlayerPrefs by
    /// Returning. The sign-in failure test changes one side to break the match.
    /// </summary>
    public const string Password = "secret-guid-1";
    /// <summary>
    /// Replaced by the registered builder on every load of the menu scene. After a scene change,
    /// tests must read it again rather than keep the old instance, as the back-from-a-match test
    /// does.
    /// </summary>
    public static MpMenuScene Current;

    public MP_MenuManager Menu;
    public MP_MenuHelper Helper;
    public LobbyHelper Lobby;
    public MP_MainSceneManager Preview;
    public SelectionUIManager Selection;
    /// <summary>
    /// Carousels created by the constructor; Primaries and Secondaries are
    /// MP_WeaponSelectionManager instances held through their base type.
    /// </summary>
    public MP_SelectionManager Fighters, Primaries, Secondaries;

    // Fresh statics, the start-up root, the scenes and resources, the title data (M4's price comes from it: 800).
    public static void Setup(int gold, int gems = 20)
    {
        // Static fields keep their values between tests in one process, so each Setup clears the
        // connection and new-player flags before the sign-in runs again.
        AuthManager.noConnection = AuthManager.isConnected = AuthManager.newPlayer = false;
        // These two statics are private, so they are reached by reflection; null is passed as the
        // target because the fields are static.
        typeof(AuthManager).GetField("oldVersion", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        typeof(AuthManager).GetField("onLoadMainMenu", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        // CO and GM are the currency codes the wallet assertions read back, as in
        // me.Currency["CO"].
        PlayFabServer.Currencies["CO"] = gold;
        PlayFabServer.Currencies["GM"] = gems;
        // The sign-in failure test raises this to "6" to get the update message.
        PlayFabServer.TitleData["GAMEVERSION"] = "5";
        // Price list published as title data: M4 costs 800 and the other four cost 500. The buy
        // test expects the M4 cost label to read "800" from this list, not the 5000 the
        // constructor puts on MP_WeaponInfoManager.allWeaponData.
        var prices = new weaponData { allWeaponData = new[] { "AK47", "Uzi", "M4", "Pistol", "Deagle" }.Select(w => WeaponData(w, w == "M4" ? 800 : 500)).ToList() };
        PlayFabServer.TitleData["WeaponData"] = JsonUtility.ToJson(prices);
        // The start-up root carries the scene list GameSceneManager resolves SceneType values
        // against, and a SoundManager given its own AudioSource.
        Engine.Build(() =>
        {
            var root = new GameObject("Managers");
            root.AddComponent<GameSceneManager>().scenes = new[] { Scene(SceneType.MainMenu, "Main Menu"), Scene(SceneType.MP_MainMenu, Name), Scene(SceneType.Loading, "Loading") };
            root.AddComponent<SoundManager>().uiSouce = root.AddComponent<AudioSource>();
        });
        // A builder is registered instead of objects being built now, so each LoadScene(Name)
        // creates a fresh set of menu objects and a new Current.
        Engine.RegisterScene(Name, () => Current = new MpMenuScene());
        // The Loading scene gets a LevelLoader with two load images, a bar, a fade object and an
        // AudioSource. Tests that move to a map or back to the menu pass through it.
        Engine.RegisterScene("Loading", () =>
        {
            var loader = new GameObject("Loader").AddComponent<LevelLoader>();
            Ui(loader, "loadImages*2", "loadingBar", "fadeGO");
            loader._audioSource = loader.gameObject.AddComponent<AudioSource>();
        });
        // Each fighter prefab has an Animator, AnimationIK and a hips child holding a right hand
        // and a right leg. It is registered under MP_Characters/ plus its name. Shown() relies on
        // the preview instance being named after the prefab with "(Clone)" appended.
        foreach (string f in new[] { "Soldier", "Ranger", "Ghost" })
        {
            var p = Engine.Prefab(f);
            p.AddComponent<Animator>();
            p.AddComponent<AnimationIK>();
            var hips = Child(p, "Character_Hips");
            Child(hips, "Character_RightHand");
            Child(hips, "Character_RightLeg");
            Engine.RegisterResource("MP_Characters/" + f, p);
        }
        // Each weapon prefab has a WeaponHelper with IK and a hand point, plus a
        // WepAttachmentComponent whose grip and scope each enable one child. The buy test checks
        // that the grip child turns on in the preview.
        foreach (string w in new[] { "AK47", "Uzi", "M4", "Pistol", "Deagle" })
        {
            var p = Engine.Prefab(w);
            var helper = p.AddComponent<WeaponHelper>();
            helper.useIK = true;
            helper.handPosition = Child(p, "Hand").transform;
            var att = p.AddComponent<WepAttachmentComponent>();
            att.grip.EnableGO.Add(Child(p, "Grip"));
            att.scope.EnableGO.Add(Child(p, "Scope"));
            Engine.RegisterResource("Weapons/" + w, p);
        }
    }

    // Loads the menu scene (the first load, as from the start-up menu) and lets every Start run.
    public static MpMenuScene Open()
    {
        // Step runs the registered builder and the new objects' Awake. Run(0.5f) then advances
        // simulated time so Start and the sign-in callbacks complete before Current, set by the
        // builder, is returned.
        SceneManager.LoadScene(Name);
        Engine.Step();
        Engine.Run(0.5f);
        return Current;
    }

    // A returning player's account and the credentials the game keeps for it.
    public static PlayFabAccount Returning(string name = "Veteran", bool storeUsername = true)
    {
        // When storeUsername is false, Password goes in as the fourth argument instead of null,
        // and no USERNAME is written. The game then has only Player_GUID to sign in with, the case
        // the custom-id test covers.
        var a = PlayFabServer.AddAccount(name, Password, name, storeUsername ? null : Password);
        // The wrong-password case overwrites this key with a different value after Returning.
        PlayerPrefs.SetString("Player_GUID", Password);
        if (storeUsername)
        {
            PlayerPrefs.SetString("USERNAME", name);
            // USERNAME and UnlinkCustomID are written together, and only when storeUsername is
            // true.
            PlayerPrefs.SetInt("UnlinkCustomID", 1);
        }
        return a;
    }

    /// <summary>
    /// Room custom properties as the lobby reads them. The mode is stored as an int, so the join
    /// test expects 0 for its TDM rooms.
    /// </summary>
    public static Hashtable Room(GameMode mode, string map)
    {
        return new Hashtable { { "GameMode", (int)mode }, { "LevelName", map } };
    }

    public menuType Window
    {
        // Single throws unless exactly one window object is active, so every read of Window also
        // asserts that only one window is shown.
        get { return Menu.mpMenusUI.Single(m => m.go.activeSelf)._menuType; }
    }

    MpMenuScene()
    {
        var mp = new GameObject("MP Managers");
        mp.AddComponent<AuthManager>().TitleId = "AFTERUS";
        var connection = mp.AddComponent<PhotonConnection>();
        // Two rooms per server-list page. In the server-list test, three TDM rooms fill two pages
        // (t1, t2, then t3), and two FFA rooms fit on one page.
        connection.maxListAmount = 2;
        // Modes in the order ChangeMode(true) steps through them: TDM with two maps, FFA with one,
        // and Coop marked unavailable, so stepping twice from TDM shows the unavailable flag.
        connection.allGameMode = new List<GameModeUI> { Mode("Team Deathmatch", GameMode.TDM, true, "Down Town", "Houses"), Mode("Free For All", GameMode.FFA, true, "Houses"), Mode("Coop", GameMode.Coop, false, "Houses") };
        mp.AddComponent<MP_GamePlayer>();
        mp.AddComponent<MP_PersistanceManager>();
        mp.AddComponent<MP_ResourceManager>();
        var chars = mp.AddComponent<MP_CharacterManager>();
        // Soldier and Ranger start unlocked and Ghost is locked, which is why Ghost is the fighter
        // the purchase tests buy.
        chars.allCharacters = new List<MP_Character> { new MP_Character { name = "Soldier", isUnlocked = true }, new MP_Character { name = "Ranger", isUnlocked = true }, new MP_Character { name = "Ghost" } };
        chars.defaultCharacter.characterName = "Soldier";
        var weapons = mp.AddComponent<MP_WeaponInfoManager>();
        // Attachment counts per weapon: AK47 3, Uzi 1, M4 3 (locked), Pistol and Deagle none.
        // Weapon() gives them the first attachment types in enum order.
        weapons.allWeapon = new List<MP_Weapon> { Weapon("AK47", true, 3), Weapon("Uzi", true, 1), Weapon("M4", false, 3), Weapon("Pistol", true, 0), Weapon("Deagle", true, 0) };
        // Every entry gets cost 5000 here, while the purchase tests expect the prices from the
        // title data built in Setup.
        weapons.allWeaponData = weapons.allWeapon.Select(w => WeaponData(w.weaponName, 5000)).ToList();
        weapons.defaultWeapon = new WeaponSceneInfo { primaryWeapon = "AK47", secondaryWeapon = "Pistol" };

        var ui = new GameObject("Menu");
        Menu = ui.AddComponent<MP_MenuManager>();
        Helper = ui.AddComponent<MP_MenuHelper>();
        // One child per menuType value, named after the enum member. ChangeWindow("Net_friends")
        // and the Window property therefore map names to objects directly.
        Menu.mpMenusUI = Enum.GetValues(typeof(menuType)).Cast<menuType>().Select(t => new menu { _menuType = t, go = Child(ui, t.ToString()) }).ToList();
        Ui(Menu, "settingsGameobject");
        // allFade and errorObject are not components, so the three-argument Ui form creates their
        // objects under the menu's own GameObject.
        Ui(Menu.allFade, ui, "fade", "blackFade");
        Ui(Menu.errorObject, ui, "registerError", "userName");
        Menu.gameInfoPanel = InfoPanel(ui);
        // Three medal sprites: at 30000 XP the wallet test expects allMedals[0] to show the third
        // one.
        Ui(Helper, "gemTexts", "goldTexts", "xpText", "levelText", "xpSlider", "allMedalsSprites*3", "allMedals", "cam_Slider", "cam_Effect", "SoundText", "MusicText", "sensitivityText", "messageText", "messagePanelGO");
        // Three camera effects, so the settings test can read the default index 2 and then choose
        // index 1.
        Helper.cam_Effect.AddOptions(new List<string> { "None", "Warm", "Cold" });

        Lobby = new GameObject("Lobby").AddComponent<LobbyHelper>();
        Ui(Lobby, "PlayerNameText", "RoomNameField", "MaxPlayerText", "gameMode", "gameModeMenuText", "modeImageHolder", "ModeImages*3", "MapImage", "MapNameText",
            "serverIndexSwitchGO", "currentServerIndex", "maxServerIndex", "playerAmount", "roomAmount", "modeAvaliabe", "RoomListPanel", "friendDetailGO", "noFriendGO", "loadingFriendDetailGO", "playerListPanel");
        // Map names match those given to the modes, each with a sprite so the lobby can show its
        // image.
        Lobby.allMaps = new List<MapUI> { new MapUI { name = "Down Town", mapImage = new Sprite() }, new MapUI { name = "Houses", mapImage = new Sprite() } };
        // Room rows and friend rows share MP_RoomInfo; friend rows get only the name text and the
        // button.
        Lobby.RoomInfoPrefab = Row("Room Row", "nameText", "playersText", "mapText", "modeText", "button");
        Lobby.playerInfoPrefab = Row("Friend Row", "nameText", "button");
        Lobby.friendPanel = InfoPanel(Lobby.gameObject);

        Preview = new GameObject("Preview").AddComponent<MP_MainSceneManager>();
        Ui(Preview, "legHolster", "weaponHand", "characterHolder", "characterName", "weaponNames*2");
        // Two distinct controllers, so the browse test can tell by reference which one ends up on
        // the previewed fighter.
        Preview._currentRuntimeAnimator = new RuntimeAnimatorController();
        Preview._secondaryRuntimeAnimator = new RuntimeAnimatorController();

        Selection = new GameObject("Selection").AddComponent<SelectionUIManager>();
        Ui(Selection, "navigationGO*2", "holder", "statsGO", "mobility", "damageStat", "rangeStat", "accuracyStat", "fireRateStat");
        Ui(Selection.selectorPanelOption, Selection.gameObject, "panelHolder", "buyPanel", "upgradePanel", "buyAttachmentPanel", "IAPPanel");
        // Each attachment array has five entries, the same length as the allAttachmentGO list on
        // every carousel item.
        Ui(Selection.selectorAttachment, Selection.gameObject, "attachmentPanel", "attachmentsGO*5", "attachmentsLockedGO*5", "attachmentsUnlockGO*5", "attachmentsSelected*5",
            "attachmentNames*5", "attachmentDescriptions*5", "attachmentName", "attachmentDescription", "selectedAmount");
        // The first arguments (CHA, Rifles, SWEP) become the child names and the selector names
        // the tests pass to Browse.
        Fighters = Carousel<MP_SelectionManager>("CHA", "Soldier", "Ranger", "Ghost");
        Primaries = Carousel<MP_WeaponSelectionManager>("Rifles", "AK47", "Uzi", "M4");
        Secondaries = Carousel<MP_WeaponSelectionManager>("SWEP", "Pistol", "Deagle");
        Fighters.updateSliders = false;
        // PWEP has no carousel of its own: its object is an empty child, and the primary carousel
        // lives in p_Wep_selectorGO, reached through Set_PrimaryWeapon_AtiveSelector as Browse
        // does.
        var pwep = new SelectorGO { name = "PWEP", go = Child(Selection.gameObject, "PWEP"), openEvent = new UnityEngine.Events.UnityEvent() };
        // Each selector's open event is bound to its carousel's positioning method, so opening a
        // selector runs that method on the carousel.
        Selection.mainSelectors = new List<SelectorGO> { Selector(Fighters, Fighters.PositionOnCharacter), pwep, Selector(Secondaries, Secondaries.PositionOnSecondaryWeapon) };
        Selection.p_Wep_selectorGO = new List<SelectorGO> { Selector(Primaries, Primaries.PositionOnPrimaryWeapon) };
    }

    static SceneName Scene(SceneType type, string name)
    {
        return new SceneName { Level = type, levelName = name };
    }

    static GameModeUI Mode(string name, GameMode mode, bool available, params string[] maps)
    {
        // Every mode offers 4 or 8 players. The host case steps forward once from 4 and expects "8
        // Players".
        return new GameModeUI { name = name, mode = mode, avaliable = available, allMaps = maps.ToList(), maxPlayers = new[] { 4, 8 } };
    }

    static MP_Weapon Weapon(string name, bool unlocked, int attachments)
    {
        // The attachment type is cast from the index 0..n-1, so the first attachment of any weapon
        // is type 0. The buy test reads Grip back as wepAttachment[0].
        var list = Enumerable.Range(0, attachments).Select(i => new MP_WeaponAttachment { attachmentType = (MP_attachmentType)i }).ToList();
        return new MP_Weapon { weaponName = name, unlocked = unlocked, wepAttachment = list };
    }

    static MP_WeaponData WeaponData(string name, int cost)
    {
        // weaponInfo is set to a new object, so it is never null in this data.
        return new MP_WeaponData { weaponName = name, weaponCost = cost, weaponInfo = new MP_WeaponInfo() };
    }

    static GameInformationPanel InfoPanel(GameObject parent)
    {
        // The same panel layout serves as the menu's game-info panel and the lobby's friend panel.
        var panel = Child(parent, "Info Panel").AddComponent<GameInformationPanel>();
        Ui(panel, "Medals*3", "medalImage", "xpSlider", "LevelText", "currentXP", "MaxXP", "KillText", "HeadShotText", "DeathsText", "CoinsText", "upXP",
            "userName", "playFabID", "holder", "joinButton", "doubleXpGO", "doubleCoinGO", "onlineStatus");
        return panel;
    }

    static GameObject Row(string name, params string[] fields)
    {
        // A prefab rather than a scene object, for the lobby to copy once per room or friend row.
        var row = Engine.Prefab(name);
        Ui(row.AddComponent<MP_RoomInfo>(), fields);
        return row;
    }

    // A carousel on its selector object: items 200 apart on a scroll panel, the centre at 0.
    T Carousel<T>(string name, params string[] items) where T : MP_SelectionManager
    {
        // The carousel component is added to a child of the selection object named by the selector
        // name.
        var c = Child(Selection.gameObject, name).AddComponent<T>();
        Ui(c, "m_SelectionNameText", "costText", "selectButton*3");
        c.m_Center = (RectTransform)new GameObject("Center", typeof(RectTransform)).transform;
        // worldPositionStays false keeps the new RectTransforms at their local defaults under the
        // carousel.
        c.m_Center.SetParent(c.transform, false);
        c.m_ScrollPanel = (RectTransform)new GameObject("Panel", typeof(RectTransform)).transform;
        c.m_ScrollPanel.SetParent(c.transform, false);
        c.m_Characters = items.Select((n, i) =>
        {
            var item = new GameObject(n, typeof(RectTransform));
            item.transform.SetParent(c.m_ScrollPanel, false);
            ((RectTransform)item.transform).anchoredPosition = new Vector2(200 * i, 0);
            // Five null slots, one per attachment position, since the array holds only nulls.
            item.AddComponent<SelectableAttachmentGO>().allAttachmentGO = new List<GameObject>(new GameObject[5]);
            var s = item.AddComponent<MP_Selectable>();
            s.selectionName = n;
            return s;
        }).ToArray();
        return c;
    }

    static SelectorGO Selector(MP_SelectionManager c, UnityEngine.Events.UnityAction onOpen)
    {
        // The selector's name is the carousel object's name, so opening "CHA" finds the fighter
        // carousel.
        var s = new SelectorGO { name = c.name, go = c.gameObject, selectionM = c, hasStats = true, openEvent = new UnityEngine.Events.UnityEvent() };
        s.openEvent.AddListener(onOpen);
        return s;
    }

    static GameObject Child(GameObject parent, string name)
    {
        return StartScene.Go(name, parent.transform);
    }

    static void Ui(Component c, params string[] fields)
    {
        // A component's fields are filled with objects created under its own GameObject.
        Ui(c, c.gameObject, fields);
    }

    // Fills each named field with new objects under `parent`: a GameObject, Transform, Sprite, string or UI
    // component, or a list/array of them ("name*n" for n entries).
    static void Ui(object target, GameObject parent, params string[] fields)
    {
        foreach (string spec in fields)
        {
            // "loadImages*2" splits into the field name and a count of 2; without a star the count
            // is 1.
            string[] parts = spec.Split('*');
            int n = parts.Length > 1 ? int.Parse(parts[1]) : 1;
            // GetField(name) finds only public fields.
            FieldInfo f = target.GetType().GetField(parts[0]);
            Type t = f.FieldType;
            // The element type is the array element type, the first generic argument for a list,
            // or the field type itself.
            Type e = t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : t;
            // Each item is named after the field plus its index, e.g. loadImages0 and loadImages1,
            // and for a single field userName0.
            var items = Enumerable.Range(0, n).Select(i => Make(e, parts[0] + i, parent)).ToArray();
            if (t.IsArray)
            {
                // A typed array is created and filled with Array.Copy, because the object[] of
                // items cannot be assigned to a field such as Sprite[].
                var a = Array.CreateInstance(e, n);
                Array.Copy(items, a, n);
                f.SetValue(target, a);
            }
            else if (t.IsGenericType)
            {
                // Activator builds an empty instance of the field's own list type, which is filled
                // through IList.
                var list = (IList)Activator.CreateInstance(t);
                foreach (object o in items)
                {
                    list.Add(o);
                }
                f.SetValue(target, list);
            }
            else
            {
                f.SetValue(target, items[0]);
            }
        }
    }

    static object Make(Type t, string name, GameObject parent)
    {
        if (t == typeof(string))
        {
            // A string field receives its generated name as its value.
            return name;
        }
        if (t == typeof(Sprite))
        {
            // Sprites are created on their own, with no GameObject.
            return new Sprite { name = name };
        }
        var g = Child(parent, name);
        // Anything else gets a new child: the child itself for GameObject, its transform for
        // Transform, or a new component of the field's type (Text, Slider, Dropdown and so on).
        return t == typeof(GameObject) ? g : t == typeof(Transform) ? g.transform : (object)g.AddComponent(t);
    }
}
