using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builders of the multiplayer match: the managers kept from the menus, a room joined on the Photon
/// stand-in, the map scene (match managers, UI, spawn groups) and the networked player "MP_Player"
/// with its fighter and guns as resources.
/// </summary>
public abstract class MatchScene : GameTest
{
    // Spawn groups check the Default layer only: players (capsules) and hit boxes are on layers of their own.
    protected const int PlayerLayer = 8, HitBoxLayer = 9;
    protected GameRoomManager Room;
    protected GameRoomHelper Ui;
    protected MP_GameManager GM;
    protected MP_SettingProperties Settings;
    protected MP_KillFeed Feed;
    protected MP_SceneHelper Hud;
    // The spawn groups: everyone's, Delta's, Recon's blocked one and Recon's free one.
    protected readonly List<Transform> Groups = new List<Transform>();

    protected static PhotonPlayer Me
    {
        get { return PhotonNetwork.player; }
    }

    /// <summary>
    /// Ann creates a room of `mode` (so she is its master) where one remote player per team given
    /// (Bob, Cid, Dan) already is; the map loads and the match sets her up until she may spawn.
    /// </summary>
    protected PhotonPlayer[] Join(GameMode mode, params Team[] others)
    {
        AuthManager.AccountInfo = new UserAccountInfo { PlayFabId = "PF-Ann", TitleInfo = new UserTitleInfo { DisplayName = "Ann" } };
        Me.name = "Ann";
        Managers();
        PhotonNetwork.ConnectToRegion(CloudRegionCode.eu, "1.0");
        Engine.Step();
        PhotonNetwork.CreateRoom("Room", new RoomOptions { maxPlayers = 10, customRoomProperties = new Hashtable { { "GameMode", (int)mode } } }, null);
        Engine.Step();
        var players = others.Select((t, i) => PhotonServer.AddPlayer(new[] { "Bob", "Cid", "Dan" }[i], null, new Hashtable
        {
            { "Team", t.ToString() }, { "PlayerHP", 200 }, { "charName", "Soldier" }, { "weapon", new[] { "AK", "Pistol" } },
            { "weapon_01", new int[0] }, { "weapon_02", new int[0] }, { "weaponIdex", 0 }
        })).ToArray();
        PlayerPrefab();
        Engine.RegisterScene("Map", Map);
        Engine.RegisterScene("Loading", null);
        SceneManager.LoadScene("Map");
        Engine.Run(1.5f);
        return players;
    }

    // Ann's spawn button; the weapon switch lock of her first gun is over when this returns.
    protected MP_WeaponManager Spawn()
    {
        Room.SpawnPlayer();
        Engine.Run(1.3f);
        return GM.OurPlayer.GetComponentInChildren<MP_WeaponManager>();
    }

    // The player object of a remote player, as this process holds it, `z` ahead of the middle group.
    protected static GameObject Remote(PhotonPlayer owner, float z)
    {
        var go = PhotonServer.Instantiate(owner, "MP_Player", new Vector3(0, 0, z), Quaternion.identity);
        Engine.Step();
        return go;
    }

    protected static T Body<T>(GameObject player) where T : Component
    {
        return player.transform.Find("Player").GetComponent<T>();
    }

    // Ann holds the shoot button for `seconds`.
    protected void Fire(float seconds)
    {
        Hud.EnableShoot();
        Engine.Run(seconds);
        Hud.DisableShoot();
    }

    protected GameObject Panel(GameMenuType type)
    {
        return Ui.mpMenusUI.First(m => m._menuType == type).go;
    }

    protected GameObject Gameplay(GamePlayMenuType type)
    {
        return Ui.gamePlayMenuUI.First(m => m._menuType == type).go[0];
    }

    // The managers' root (GameSceneManager keeps it), with the loadout Ann chose in the menu.
    static void Managers()
    {
        GameObject root = null;
        Engine.Build(() =>
        {
            root = new GameObject("Managers");
            root.AddComponent<GameSceneManager>().scenes = new[]
            {
                new SceneName { Level = SceneType.Loading, levelName = "Loading" }, new SceneName { Level = SceneType.MP_MainMenu, levelName = "MP_Main_Menu" }
            };
            root.AddComponent<SoundManager>();
            root.AddComponent<MP_GamePlayer>();
            root.AddComponent<MP_CharacterManager>().selectedCharacter.characterName = "Soldier";
            var weapons = root.AddComponent<MP_WeaponInfoManager>();
            weapons.selectedWeapon = new WeaponSceneInfo { primaryWeapon = "AK", secondaryWeapon = "Pistol" };
            foreach (string name in new[] { "AK", "Pistol" })
            {
                weapons.allWeapon.Add(new MP_Weapon { weaponName = name, wepAttachment = new List<MP_WeaponAttachment>() });
                // minSpread -5 cancels the crosshair's +5: the shots go straight.
                weapons.allWeaponData.Add(new MP_WeaponData { weaponName = name, weaponInfo = new MP_WeaponInfo { DamageAmount = 100, roundPerClip = 10, range = 100, mobility = 1, minSpread = -5, maxSpread = 10 } });
            }
        });
        // PhotonConnection comes from the menu, where its Start and callbacks drive the lobby; the match
        // only reads its map list, so here it sits on an inactive object.
        var photon = new GameObject("Photon");
        photon.transform.SetParent(root.transform);
        photon.AddComponent<PhotonConnection>().allGameMode = new List<GameModeUI> { new GameModeUI { allMaps = new List<string> { "Map2" } } };
        photon.SetActive(false);
    }

    void Map()
    {
        var floor = new GameObject("Floor").AddComponent<BoxCollider>();
        floor.size = new Vector3(200, 1, 200);
        floor.transform.position = new Vector3(0, -0.5f, 0);
        new GameObject("Roof").AddComponent<BoxCollider>().transform.position = new Vector3(10, 5, -20);
        var spawn = new GameObject("Spawn").AddComponent<MP_SpawnPos>();
        spawn.allSpawnPoints.Add(Group(0, 0));
        spawn.DeltaSpawnPoint.Add(Group(0, 20));
        spawn.ReconSpawnPoint.Add(Group(10, -20));
        spawn.ReconSpawnPoint.Add(Group(0, -20));
        new GameObject("Crosshair").AddComponent<CrosshairController>();
        Hud = Fill(new GameObject("Hud").AddComponent<MP_SceneHelper>());
        var roomCamera = new GameObject("RoomCamera");
        roomCamera.tag = "MainCamera";

        Ui = Fill(new GameObject("Ui").AddComponent<GameRoomHelper>());
        Ui.DeltaPlayerList = Names();
        Ui.ReconPlayerList = Names();
        Ui._PlayerList = Names();
        var row = Engine.Prefab("Row");
        Fill(row.AddComponent<ScoreboardPlayer_UI>(), row.transform);
        Ui.sc_DeltaPlayerList = Rows(row);
        Ui.sc_ReconPlayerList = Rows(row);
        Ui.all_FFA_PlayerList = Rows(row);
        Ui.mpMenusUI = Enum.GetValues(typeof(GameMenuType)).Cast<GameMenuType>().Select(t => new GameMenu { _menuType = t, go = new GameObject(t.ToString()) }).ToList();
        Ui.gamePlayMenuUI = Enum.GetValues(typeof(GamePlayMenuType)).Cast<GamePlayMenuType>()
            .Select(t => new GameplayMenu { _menuType = t, go = new List<GameObject> { Hidden(t.ToString()) } }).ToList();
        Ui.playerLevelSprite.Add(null);

        var match = new GameObject("Match");
        match.AddComponent<PhotonView>();
        GM = match.AddComponent<MP_GameManager>();
        GM.PlayerGO = (GameObject)Resources.Load("MP_Player");
        GM.m_RoomCamera = roomCamera.AddComponent<Camera>();
        Room = match.AddComponent<GameRoomManager>();
        Room.gm_Helper = Ui;
        Room.GM = GM;
        Settings = match.AddComponent<MP_SettingProperties>();
        Fill(Settings.UI);
        Feed = match.AddComponent<MP_KillFeed>();
        Feed.killFeedUI = Lines();
        Feed.chatFeedUI = Lines();
    }

    MP_SpawnPoint Group(float x, float z)
    {
        var g = new GameObject("Group").AddComponent<MP_SpawnPoint>();
        g.transform.position = new Vector3(x, 0, z);
        g.allPoints.Add(g.transform);
        g.checkLayer = 1;
        Groups.Add(g.transform);
        return g;
    }

    static GameObject Hidden(string name)
    {
        var g = new GameObject(name);
        g.SetActive(false);
        return g;
    }

    static List<GameObject> Names()
    {
        return Enumerable.Range(0, 6).Select(i => new GameObject("Name", typeof(Text))).ToList();
    }

    static List<ScoreboardPlayer_UI> Rows(GameObject row)
    {
        return Enumerable.Range(0, 4).Select(i => Object.Instantiate(row).GetComponent<ScoreboardPlayer_UI>()).ToList();
    }

    // The kill or chat feed: each line's parent fades through its CanvasGroup.
    static List<KillFeed_UI> Lines()
    {
        return Enumerable.Range(0, 5).Select(i =>
        {
            var line = Child(new GameObject("Feed", typeof(CanvasGroup)), "Line").AddComponent<KillFeed_UI>();
            line._text = line.gameObject.AddComponent<Text>();
            return line;
        }).ToList();
    }

    // Gives each unset UI reference of `o` (GameObject, Transform, Text, Image, InputField, Slider,
    // Toggle) an object of its own, as the scene's UI holds them.
    protected static T Fill<T>(T o, Transform parent = null)
    {
        foreach (FieldInfo f in o.GetType().GetFields())
        {
            Type t = f.FieldType;
            if (f.GetValue(o) as Object == null && (t == typeof(GameObject) || t == typeof(Transform) || typeof(Graphic).IsAssignableFrom(t) || typeof(UnityEngine.UI.Selectable).IsAssignableFrom(t)))
            {
                var g = new GameObject(f.Name, typeof(RectTransform));
                g.transform.SetParent(parent, false);
                f.SetValue(o, t == typeof(GameObject) ? g : t == typeof(Transform) ? g.transform : (object)g.AddComponent(t));
            }
        }
        return o;
    }

    static GameObject Child(GameObject parent, string name, float y = 0)
    {
        var g = StartScene.Go(name, parent.transform);
        g.transform.localPosition = new Vector3(0, y, 0);
        return g;
    }

    /// <summary>
    /// "MP_Player": the root holds the character system and the weapon holder (two holsters); its child
    /// "Player" on the player layer holds the controller scripts, the camera (1.4 up, where a shot
    /// starts), the fighter's holder and the head and body hit boxes. The fighter "Soldier" (spine
    /// 1.2 up at its scale, head 1.9 up) and the guns AK and Pistol (burst fire) are resources too.
    /// </summary>
    static void PlayerPrefab()
    {
        var bullet = Engine.Prefab("Bullet");
        bullet.AddComponent<Projectile>();
        var spark = Engine.Prefab("Spark");
        var grenade = Engine.Prefab("Grenade");
        grenade.AddComponent<Rigidbody>();
        grenade.AddComponent<Grenade>();
        Gun<MP_Gun_Physical>("AK", bullet, spark);
        Gun<MP_Gun_BurstFire>("Pistol", bullet, spark);

        var model = Engine.Prefab("Soldier");
        model.AddComponent<Animator>();
        model.AddComponent<AnimationIK>();
        Child(model, "Character_Spine", 2.5f);
        Child(model, "Character_Head", 4f);
        foreach (string bone in new[] { "Character_Neck", "Character_RightUpLeg", "Character_RightHand", "Character_LeftHand" })
        {
            Child(model, bone);
        }
        Engine.RegisterResource("MP_Characters/Soldier", model);

        var p = Engine.Prefab("MP_Player");
        p.AddComponent<PhotonView>();
        var system = p.AddComponent<MP_CharacterSystem>();
        system.wepHolder = p.AddComponent<MP_WeaponHolder>();
        system.wepHolder.holsters = new[] { Child(p, "Back").transform, Child(p, "Hip").transform };
        var body = Child(p, "Player");
        body.layer = PlayerLayer;
        var view = body.AddComponent<PhotonView>();
        body.AddComponent<CharacterController>().center = Vector3.up;
        body.AddComponent<CharacterMotor>().maxSpeed = 8;
        var names = Fill(body.AddComponent<MP_DrawName>(), body.transform);
        names.textGO.AddComponent<TextMesh>();
        names.textGO.AddComponent<MeshRenderer>();
        names.downArrowGO.AddComponent<SpriteRenderer>();
        body.AddComponent<MP_CharacterAnimator>().boneSegments = new[] { new BoneSegment() };
        var move = body.AddComponent<MP_MovementController>();
        var weapons = body.AddComponent<MP_WeaponManager>();
        weapons._source = body.AddComponent<AudioSource>();
        weapons.allGrenade = new List<GrenadeInfo> { new GrenadeInfo { interval = 1, _grenadeGO = grenade }, new GrenadeInfo { interval = 1, _grenadeGO = grenade } };
        var damage = body.AddComponent<MP_DamageManager>();
        damage.healthGO = Child(body, "Vignette");
        damage.healthGO.AddComponent<MeshRenderer>();
        damage.damageIndicatorTexture = new Texture2D(8, 8);
        var net = body.AddComponent<MP_NetworkPlayer>();
        // The prefab switches position and rotation synchronisation on.
        Set(net, "m_PositionModel", new PhotonTransformViewPositionModel { SynchronizeEnabled = true });
        Set(net, "m_RotationModel", new PhotonTransformViewRotationModel { SynchronizeEnabled = true });
        view.ObservedComponents.Add(net);

        var cam = Child(body, "Camera", 1.4f);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<ThirdPersonCamera.CameraController>();
        cam.AddComponent<Colorful.LookupFilter3D>();
        cam.AddComponent<MP_CameraController>();
        var camera = cam.AddComponent<CameraManager>();
        camera.isMultiplayer = true;
        camera.mp_WeaponManager = weapons;
        camera.camPoint = Child(cam, "Point").transform;
        camera.touchSensitivity = Vector2.one;
        camera.allTex = new List<Texture2D> { null, null, null };
        move.cam = cam.transform;
        weapons._cam = camera;
        system.camManager = camera;
        system.playerTransform = body.transform;
        system.characterTransformHolder = Child(body, "Model").transform;
        foreach (MP_HitType part in new[] { MP_HitType.HEAD, MP_HitType.BODY })
        {
            var box = Child(body, part.ToString());
            box.layer = HitBoxLayer;
            box.AddComponent<BoxCollider>();
            box.AddComponent<MP_HitBox>().bodyPart = part;
            var hitBox = box.AddComponent<HitBox>();
            hitBox.mp_HitType = part;
            system.allHitbox.Add(hitBox);
        }
        Engine.RegisterResource("MP_Player", p);
    }

    static void Gun<T>(string name, GameObject bullet, GameObject spark) where T : MP_Gun_Physical
    {
        var g = Engine.Prefab(name);
        var gun = g.AddComponent<T>();
        g.AddComponent<WeaponHelper>();
        g.AddComponent<WepAttachmentComponent>();
        gun.hitLayers = ~(1 << PlayerLayer);
        gun.fireWithCase = false;
        gun.reloadTime = 1;
        gun._MuzzleFlash = g.AddComponent<GunScript>();
        gun._MuzzleFlash.flash = Child(g, "Flash");
        gun.muzzlePoint = g.transform;
        gun.projectile = bullet;
        gun.bloodHitParticle = gun.defaultHitParticle = spark;
        Engine.RegisterResource("MP_Weapons/" + name, g);
    }
}
