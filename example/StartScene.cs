// The first scene, "Main Menu": the persistent manager root and the single-player menu, from the game's classes.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class StartScene
{
    /// <summary>
    /// Order and spelling matter: each name becomes a preview body, a carousel item and an entry in
    /// both Models panels, always in this order, and Root leaves only "Joe" unlocked.
    /// </summary>
    public static readonly string[] Characters = { "Joe", "Sara", "Max", "Zed" };
    // Cost 0: owned at first. damage: the menu's bar (infoDamageAmount); the gun's is 3 times it.
    public static readonly (string name, bool primary, int cost, int damage)[] Weapons =
    {
        ("M4", true, 0, 40), ("AK47", true, 300, 55), ("Sniper", true, 1500, 90), ("Pistol", false, 0, 25), ("Deagle", false, 200, 45)
    };

    // Loads the scene and steps the frame that builds it (Start runs on the next Step).
    public static void Start()
    {
        // Register runs before LoadScene, so the builder for "Main Menu" is registered before that
        // scene is requested.
        Register();
        SceneManager.LoadScene("Main Menu");
        Engine.Step();
    }

    public static void Register()
    {
        // The lambda builds the managers first and the menu second, so the managers exist by the
        // time the menu's objects are created.
        Engine.RegisterScene("Main Menu", () => { BuildRoot(); BuildMenu(); });
    }

    /// <summary>
    /// root is assigned inside the lambda, so this returns null unless Engine.Build runs that
    /// lambda before it returns; BuildMenu works the same way.
    /// </summary>
    public static GameObject BuildRoot()
    {
        GameObject root = null;
        Engine.Build(() => root = Root());
        return root;
    }

    public static GameObject BuildMenu()
    {
        GameObject canvas = null;
        Engine.Build(() => canvas = Menu());
        return canvas;
    }

    /// <summary>
    /// Every manager goes on the one "Managers" object, and the character manager's lists are
    /// filled from Characters and Weapons, so they match what Menu builds from the same arrays.
    /// </summary>
    static GameObject Root()
    {
        var root = new GameObject("Managers");
        // Each SceneType is paired with the scene name that GameSceneManager holds for it.
        root.AddComponent<GameSceneManager>().scenes = new[]
        {
            new SceneName { Level = SceneType.MainMenu, levelName = "Main Menu" },
            new SceneName { Level = SceneType.MP_MainMenu, levelName = "MP_Main_Menu" },
            new SceneName { Level = SceneType.Loading, levelName = "Loading" }
        };
        root.AddComponent<XmlPersistenceManager>();
        root.AddComponent<ResourceManager>();
        var sound = root.AddComponent<SoundManager>();
        sound.uiSouce = root.AddComponent<AudioSource>();
        // GetFields returns only public fields, so each public AudioClip field of SoundManager
        // gets a clip named after the field: 4410 samples on one channel at 44100 Hz, that is 0.1
        // seconds; fields of other types are left alone.
        foreach (var clip in typeof(SoundManager).GetFields())
            if (clip.FieldType == typeof(AudioClip))
                clip.SetValue(sound, AudioClip.Create(clip.Name, 4410, 1, 44100, false));
        root.AddComponent<GamePlayerManager>();
        var chars = root.AddComponent<CharacterManager>();
        // Slot 0 is the primary and slot 1 the secondary, matching the two weapons that cost 0;
        // selectedWeapon has one empty WeaponClass per slot.
        chars.defaultWeapon = new List<string> { "M4", "Pistol" };
        chars.selectedWeapon = new List<WeaponClass> { new WeaponClass(), new WeaponClass() };
        foreach (string c in Characters)
            chars.allCharacters.Add(new Character { name = c, unlockState = c == "Joe" });
        foreach (var w in Weapons)
        {
            // For the AK47 this gives infoDamageAmount 55 and DamageAmount 165; range 60, accuracy
            // 70 and fire rate 50 are the same for every weapon.
            var info = new WeaponInfo { infoDamageAmount = w.damage, DamageAmount = 3 * w.damage, range = 60, infoAccuracy = 70, fireRate = 50 };
            // unlockState follows cost, so only M4 and Pistol start owned; attachments starts as
            // an empty list, not null.
            chars.allWeapons.Add(new Weapon { name = w.name, cost = w.cost, unlockState = w.cost == 0, weaponInfo = info, attachments = new List<WeaponAttachment>() });
        }
        // PurchaseManager's Start then begins Unity IAP initialisation with this component as the
        // listener.
        root.AddComponent<PurchaseManager>();
        return root;
    }

    /// <summary>
    /// Builds two separate roots, the tagged preview object and the canvas, links MenuManager and
    /// MenuManagerUI both ways, and returns only the canvas.
    /// </summary>
    static GameObject Menu()
    {
        // The preview: characters with the bones SetMenuCharacter looks for, weapon holders, holster points.
        var preview = new GameObject("MenuManager") { tag = "MenuManager" };
        var menu = preview.AddComponent<MenuManager>();
        menu._audioSource = preview.AddComponent<AudioSource>();
        menu.playerTransform = Go("Player", preview.transform).transform;
        foreach (string c in Characters)
        {
            // Under each body: Character_Spine1 with Character_RightHand inside it, and
            // Character_RightLeg directly below the body.
            GameObject body = Go(c, menu.playerTransform);
            body.AddComponent<Animator>();
            body.AddComponent<AnimationIK>();
            Go("Character_RightHand", Go("Character_Spine1", body.transform).transform);
            Go("Character_RightLeg", body.transform);
            menu.allCharacters.Add(new menuCharacter { characterName = c, characterGO = body });
        }
        // Index 0 of HolsterPoint, WeaponHolder and holsterOffset is for primary weapons and index
        // 1 for secondary ones, as the loop below places the guns.
        for (int i = 0; i < 2; i++)
        {
            menu.HolsterPoint.Add(Go("Holster" + i, preview.transform).transform);
            menu.WeaponHolder.Add(Go("WeaponHolder" + i, preview.transform).transform);
            menu.holsterOffset.Add(new Vector3(0, .1f, 0));
        }
        foreach (var w in Weapons)
        {
            // Primary weapons (M4, AK47, Sniper) go under WeaponHolder0, the others (Pistol,
            // Deagle) under WeaponHolder1.
            GameObject gun = Go(w.name, menu.WeaponHolder[w.primary ? 0 : 1]);
            var helper = gun.AddComponent<WeaponHelper>();
            helper.useIK = true;
            helper.handPosition = Go("Hand", gun.transform).transform;
            menu.allWeapons.Add(new menuWeapon { weaponName = w.name, weaponGO = gun, animControl = new RuntimeAnimatorController { name = w.name } });
        }
        menu._effect = preview.AddComponent<Colorful.LookupFilter3D>();
        // Six textures, as many as the options the effect dropdown gets below.
        for (int i = 0; i < 6; i++)
            menu.allTex.Add(new Texture2D(16, 16) { name = "Lookup" + i });
        var canvas = new GameObject("Canvas");
        Transform t = canvas.transform;
        var ui = canvas.AddComponent<MenuManagerUI>();
        var anim = canvas.AddComponent<MenuAnimator>();
        menu.uiManager = ui; ui.menuManager = menu;
        anim.fade_AnimatorGO = Go("Fade", t);
        anim.fade_AnimatorGO.AddComponent<Animator>();
        anim.mainViewGO = Go("MainView", t);
        Transform main = anim.mainViewGO.transform;
        ui.characterName = Label("Character", main);
        ui.weaponNames = new[] { Label("Primary", main), Label("Secondary", main) };
        ui.goldTexts = new[] { Label("Gold", main) }; ui.gemTexts = new[] { Label("Gems", main) };
        ui.BestDayGO = Go("BestDay", main);
        ui.bestDay = Label("Days", ui.BestDayGO.transform);
        ui.unlockCharacterGO = Go("UnlockRandom", main);
        ui.environmentGO = Go("Environment", t);
        // Passing false creates the object inactive, so the store, in-app info, settings and
        // selection views start hidden while MainView shows.
        ui.gotoStoreGo = Go("GotoStore", t, false); ui.inappInfoGO = Go("InAppInfo", t, false);
        ui.settingsViewGO = Go("Settings", t, false);
        Transform settings = ui.settingsViewGO.transform;
        ui.musicText = Label("Music", settings); ui.soundText = Label("Sound", settings);
        ui.effectDropDown = Go("Effect", settings).AddComponent<Dropdown>();
        ui.effectDropDown.AddOptions(new List<string> { "Off", "Warm", "Cold", "Sepia", "Night", "Vivid" });
        anim.characterViewGO = Go("CharacterView", t, false);
        anim.primaryWeaponViewGO = Go("PrimaryView", t, false);
        anim.secondWeaponViewGO = Go("SecondaryView", t, false);
        // The primary and secondary name lists repeat the primary flags in Weapons by hand, so a
        // weapon added there must be added to the right list here too.
        ui.characterSelectionManager = Carousel(anim.characterViewGO.transform, true, Characters);
        ui.weaponSelectionManager = Carousel(anim.primaryWeaponViewGO.transform, false, new[] { "M4", "AK47", "Sniper" });
        ui.secondaryWeaponSelectionManager = Carousel(anim.secondWeaponViewGO.transform, false, new[] { "Pistol", "Deagle" });
        ui.UnlockPanelGO = Go("UnlockPanel", t, false);
        ui.characterUnlockPanelGO = Models("UnlockedCharacter", ui.UnlockPanelGO.transform);
        ui.animationUnlockPanelGO = Go("UnlockAnimation", ui.UnlockPanelGO.transform);
        ui.giftGO = Go("Gift", t, false);
        Transform gift = ui.giftGO.transform;
        ui.characterGiftGO = Models("GiftCharacter", gift);
        ui.goldGiftGO = Go("GiftGold", gift);
        ui._giftGoldText = Label("GiftGoldAmount", ui.goldGiftGO.transform);
        ui._giftHour = Label("NextGiftHours", gift); ui._giftMinute = Label("NextGiftMinutes", gift);
        ui.goldVideoGO = Go("DoubleGoldVideo", gift); ui.characterVideoGO = Go("CharacterVideo", gift);

        GameObject shop = Go("Shop", t);
        shop.AddComponent<GraphicRaycaster>();
        var iap = shop.AddComponent<Menu_UI_IAP>();
        iap.isMultiplayer = false;
        Transform views = Go("Views", shop.transform).transform;
        ui.goldViewGO = Go("GoldView", views, false); ui.gemViewGO = Go("GemView", views, false);
        Transform gems = ui.gemViewGO.transform;
        // The label names are the same strings as PurchaseManager's product ids.
        iap.gem50 = Label("gem_50", gems); iap.gem275 = Label("gem_275", gems); iap.gem600 = Label("gem_600", gems);
        iap.gem1875 = Label("gems_1875", gems); iap.gem6300 = Label("gems_6300", gems);
        iap.IAPGO = Go("Confirm", shop.transform, false);
        iap.panels = new[] { Go("AreYouSure", iap.IAPGO.transform), Go("NotEnoughGems", iap.IAPGO.transform) };
        return canvas;
    }

    // Items 300 apart on a scroll panel, a centre marker, buttons, the not-enough-gold panel, stats.
    static SelectionManager Carousel(Transform parent, bool isCharacter, string[] names)
    {
        // Named after the parent, for example "CharacterViewCarousel".
        GameObject go = Go(parent.name + "Carousel", parent);
        Transform t = go.transform;
        go.AddComponent<Canvas>();
        var s = go.AddComponent<SelectionManager>();
        s.isCharacter = isCharacter;
        s.defaultShader = new Shader(); s.greyShader = new Shader();
        s.m_SelectionNameText = Label("Name", t);
        s.m_Center = Go("Center", t).AddComponent<RectTransform>();
        s.m_ScrollPanel = Go("Scroll", t).AddComponent<RectTransform>();
        // m_Characters holds the items of weapon carousels too; its length is the number of names
        // given.
        s.m_Characters = new Selectable[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            RectTransform item = Go(names[i], s.m_ScrollPanel).AddComponent<RectTransform>();
            // Items sit 300 apart from x = 0, so the third name is placed at x = 600 on the scroll
            // panel.
            item.anchoredPosition = new Vector2(300 * i, 0);
            Selectable sel = s.m_Characters[i] = item.gameObject.AddComponent<Selectable>();
            sel.selectionName = names[i];
            sel.allMaterial.Add(new Material(s.defaultShader));
            sel.lockSpriteGO = Go("Lock", item);
        }
        s.selectButton = new[] { Go("Select", t), Go("Buy", t) };
        s.panelGO = Go("Panel", t, false);
        Go("Motion", Go("Frame", s.panelGO.transform).transform).AddComponent<EMOpenCloseMotion>();
        s.allPanel = new[] { Go("NotEnoughGold", s.panelGO.transform), null, null, null };
        s.cost = Label("Cost", t); s.upgradeCost = Label("UpgradeCost", t);
        s.damageStat = Stat("Damage", t); s.rangeStat = Stat("Range", t);
        s.accuracyStat = Stat("Accuracy", t); s.fireRateStat = Stat("FireRate", t);
        return s;
    }

    // The character shown by the gift and random-unlock panels.
    static GameObject Models(string name, Transform parent)
    {
        // The panel and each character child under it start inactive.
        GameObject go = Go(name, parent, false);
        var models = go.AddComponent<CharacterModelUI>();
        models.characterName = Label("Name", go.transform);
        foreach (string c in Characters)
            models.allCharacters.Add(new menuCharacter { characterName = c, characterGO = Go(c, go.transform, false) });
        return go;
    }

    static Slider Stat(string name, Transform parent)
    {
        Slider slider = Go(name, parent).AddComponent<Slider>();
        // minValue keeps its default of 0, so each stat slider spans 0 to 100.
        slider.maxValue = 100;
        return slider;
    }

    public static Text Label(string name, Transform parent)
    {
        return Go(name, parent).AddComponent<Text>();
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps the new object's local transform at its
    /// default under the parent; a null parent leaves it at the scene root.
    /// </summary>
    public static GameObject Go(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }
}
