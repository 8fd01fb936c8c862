// Builders of a single-player day: the level scene (HUD, menus, spawning), the GamePlayer prefab that
// CharacterManager.LoadPlayer instantiates and the pooled zombie prefab, with only the fields the game reads.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class DayScene
{
    /// <summary>
    /// Scene name that DayTests registers with BuildLevel and loads. BuildLoading gives its second
    /// load image the same name, and the loading test expects that image (index 1) to be the one
    /// shown.
    /// </summary>
    public const string Level = "Houses";
    /// <summary>
    /// HitLayer holds the zombie hit boxes and is the only layer in the guns' hitLayers mask.
    /// WallLayer is the only layer in SpawnManager.searchLayer, and ZombieLayer is set on the
    /// zombie root.
    /// </summary>
    public const int HitLayer = 8, ZombieLayer = 10, WallLayer = 9;

    // Level data a test may change before the level is built.
    public static List<LevelSpawnInfo> Days;
    /// <summary>
    /// The one zombie class given spawnWave 1; the other three classes get 99.
    /// </summary>
    public static ZombieClass Class;
    /// <summary>
    /// How far behind the origin, along -z, the Near spawner sits; with the default of 30 it is at
    /// z = -30.
    /// </summary>
    public static float SpawnDistance;

    /// <summary>
    /// Set by BuildLevel and ZombiePrefab so tests can reach the built objects. Because they are
    /// static, they always point at the most recently built level.
    /// </summary>
    public static SpawnManager Spawns;
    public static SpawnTrigger Near;
    public static Spawnner NearPoint;
    public static UpgradeManager Upgrades;
    public static PlayerDeadPanel Dead;
    public static ResultPanel Result;
    public static TutorialManager Tutorial;
    public static GameObject Crosshair;
    public static AudioClip[] ZombieClips;

    /// <summary>
    /// The DayTests constructor calls this, so every test starts from two days: day 1 spawns 2
    /// walkers and day 2 spawns 3, each with base health 100 and damage 30.
    /// </summary>
    public static void Defaults()
    {
        Days = new List<LevelSpawnInfo> { Day(1, 2, 100, 30), Day(2, 3, 100, 30) };
        Class = ZombieClass.Walker;
        SpawnDistance = 30;
    }

    /// <summary>
    /// All four class weights are equal (10); the class that actually spawns is chosen by spawnWave
    /// in BuildLevel.
    /// </summary>
    public static LevelSpawnInfo Day(int day, int amount, int health, int damage)
    {
        return new LevelSpawnInfo { day = day, amountToSpawn = amount, baseHealth = health, baseDamage = damage, walkerWeight = 10, joggerWeight = 10, runnerWeight = 10, sprinterWeight = 10 };
    }

    // The manager root's play data: the player prefab, guns that fire, attachments on the primaries.
    public static void Configure(GameObject root)
    {
        // Works on the manager root that StartScene keeps across scenes, so it must run before the
        // level loads for the level's player to be built from this prefab.
        CharacterManager chars = root.GetComponent<CharacterManager>();
        chars.GamePlayer = PlayerPrefab();
        foreach (Weapon w in chars.allWeapons)
        {
            WeaponInfo i = w.weaponInfo;
            // A weapon listed as primary in StartScene.Weapons gets 30 rounds per clip and any
            // other gets 12; the tests expect 30 for the M4 and 12 for the pistol.
            i.roundPerClip = System.Array.Exists(StartScene.Weapons, x => x.name == w.name && x.primary) ? 30 : 12;
            i.range = 110;
            i.minSpread = 2;
            i.maxSpread = 4;
            i.spreadIncreaseSpead = 4;
            i.spreadDecreaseSpeed = 8;
            i.kickAmount = 1;
            // Five attachments, one for each attachmentType value from 0 to 4, matching the five
            // attachment flags PlayerPrefab gives each slot.
            for (int a = 0; a < 5; a++)
            {
                w.attachments.Add(new WeaponAttachment { attachment = (attachmentType)a });
            }
        }
    }

    // The loading scene: LevelLoader loads GameSceneManager.currentLevelToLoad, with art per level.
    public static void BuildLoading()
    {
        Engine.Build(() =>
        {
            LevelLoader loader = Go("LevelLoader", null).AddComponent<LevelLoader>();
            // Order matters: Down Town is index 0 and Houses is index 1.
            loader.loadImages = new[] { Go("Down Town", loader.transform, false), Go("Houses", loader.transform, false) };
            loader.loadingBar = Go("LoadingBar", loader.transform).AddComponent<Slider>();
            // The loading test expects the bar to read 90 of this 100 at the moment the level
            // scene becomes active.
            loader.loadingBar.maxValue = 100;
            loader.fadeGO = Go("Fade", loader.transform, false);
            loader._audioSource = loader.gameObject.AddComponent<AudioSource>();
        });
    }

    public static void BuildLevel()
    {
        Engine.Build(() =>
        {
            GameObject level = Go("Level", null);
            // A 2000 x 1 x 2000 box; the next line moves it down by half its height, so its top
            // lies at y = 0.
            Go("Ground", level.transform).AddComponent<BoxCollider>().size = new Vector3(2000, 1, 2000);
            level.transform.GetChild(0).position = new Vector3(0, -0.5f, 0);
            // The Near zone is centred on the origin, where the player spawns, so the player
            // starts inside it. Far sits 500 m away on x, with its spawner at its own centre.
            Near = Zone("Near", level.transform, Vector3.zero, new Vector3(0, 0, -SpawnDistance));
            SpawnTrigger far = Zone("Far", level.transform, new Vector3(500, 0, 0), new Vector3(500, 0, 0));
            NearPoint = Near.transformPoints[0].GetComponent<Spawnner>();

            GameObject enemies = Go("Enemies", null);
            Spawns = enemies.AddComponent<SpawnManager>();
            SpawnPool pool = enemies.AddComponent<SpawnPool>();
            Spawns.spawn = true;
            Spawns.triggers.Add(Near);
            Spawns.triggers.Add(far);
            Spawns.enemyHolder = Go("Active", enemies.transform);
            // Only walls count for the spawn manager's search: 1 << 9 = 512.
            Spawns.searchLayer = 1 << WallLayer;
            // One-second waits keep spawning quick in test time; the spawn test sees one zombie
            // after 1.5 s and two after 3.5 s.
            Spawns.spawnWaitTime = 1;
            Spawns.spawnSwitchTime = 1;
            Spawns.respawnCheckTime = 1;
            Spawns.levelSpawnableInfo = Days;
            // The infos are listed in ZombieClass order, so index i is cast to the matching class.
            // With Class = Sprinter, only index 3 gets wave 1.
            SpawnTypeInfo[] infos = { Spawns.walkerInfo, Spawns.joggerInfo, Spawns.runnerInfo, Spawns.sprinterInfo };
            for (int i = 0; i < 4; i++)
            {
                infos[i].zomClass = (ZombieClass)i;
                infos[i].spawnWave = (ZombieClass)i == Class ? 1 : 99;
            }
            // A single prefab, pooled four times. The pool holder sits 100 m below ground, and
            // free zombies are kept under that same holder.
            pool.allZombiePrefab.Add(ZombiePrefab());
            pool.zombiePoolAmount = 4;
            pool.zombieAmount = 1;
            pool.zombieHolder = Go("Pool", enemies.transform).transform;
            pool.zombieHolder.position = new Vector3(0, -100, 0);
            pool.availableHolder = pool.zombieHolder;

            GameObject hud = Go("HUD", null);
            Transform t = hud.transform;
            SceneHelper h = hud.AddComponent<SceneHelper>();
            h.currentHealthText = Label("Health", t);
            h.maxHealthText = Label("MaxHealth", t);
            h.currentEXPText = Label("EXP", t);
            h.currentLvlPointText = Label("LevelPoints", t);
            h.currentLevel = Label("Level", t);
            h.xpGainText = Label("XPGain", t);
            h.xpHeadShotGO = Go("HeadShot", t, false);
            h.currentAmmo = Label("Ammo", t);
            h.MaxAmmo = Label("Reserve", t);
            h.musicText = Label("Music", t);
            h.soundText = Label("Sound", t);
            // Index 0 serves the primary gun or regular grenade and index 1 the secondary gun or
            // sound grenade. Going by the buy-ammo test, BuyAmmo0 is the EXP offer and BuyAmmo1
            // the gold offer.
            for (int i = 0; i < 2; i++)
            {
                h.grenadeAmount.Add(Label("Grenades" + i, t));
                h.ammoIcon.Add(Go("AmmoIcon" + i, t));
                h.ammoHolderIndex.Add(Go("BuyAmmo" + i, t, false));
            }
            h.goldTexts.Add(Label("Gold", t));
            h.gemTexts.Add(Label("Gems", t));
            h.currentEnergySlider = Go("Energy", t).AddComponent<Slider>();
            h.currentHealthSlider = Go("HealthBar", t).AddComponent<Slider>();
            h.currentXPSlider = Go("XPBar", t).AddComponent<Slider>();
            h.camSensitivitySlider = Go("Sensitivity", t).AddComponent<Slider>();
            // Range for camera sensitivity; ResetSlider brings it back to 1, and the pause test
            // sets 2.5.
            h.camSensitivitySlider.minValue = 0.5f;
            h.camSensitivitySlider.maxValue = 3;
            h.camEffect = Go("Effect", t).AddComponent<Slider>();
            h.pauseGO = Go("Pause", t, false);
            h.levelUpGO = Go("LevelUp", t, false);
            h.ammoHolder = Go("AmmoHolder", t);
            h.reloadHolder = Go("Reloading", t, false);
            h.outOfAmmoHolder = Go("OutOfAmmo", t, false);
            h.HealthGO = Go("Blood", t, false).AddComponent<Image>();
            h.loadFadeGO = Go("Fade", t, false);
            h.enemyHolderGO = enemies;
            h.levelHolderGO = level;
            h.spawnManager = Spawns;
            // The day banner hangs on the spawn manager, and its DayNumber label is the first
            // entry of daysTexts.
            Spawns.DayGO = Go("Day", t, false);
            Spawns.DayGO.AddComponent<Animator>();
            Spawns.daysTexts.Add(Label("DayNumber", Spawns.DayGO.transform));
            // One player spawn at the level origin, inside the Near zone.
            h.allSpawnPos.Add(Go("PlayerSpawn", level.transform).transform);

            // This crosshair object is also the tutorial's crosshairCanvas, so it is hidden while
            // the tutorial is up and shown again when it closes.
            Crosshair = Go("Crosshair", t);
            Crosshair.AddComponent<CrosshairController>();
            Tutorial = Go("Tutorial", t).AddComponent<TutorialManager>();
            // Panel order is Move, then Shoot; each showPanel call steps one panel on.
            Tutorial._panels.Add(Go("Move", Tutorial.transform, false));
            Tutorial._panels.Add(Go("Shoot", Tutorial.transform, false));
            Tutorial.crosshairCanvas = Crosshair;
            Tutorial.levelUpGO = Go("UpgradeHint", Tutorial.transform, false);
            h._tutManager = Tutorial;

            Upgrades = Go("Upgrades", t).AddComponent<UpgradeManager>();
            Upgrades.gameObject.AddComponent<GraphicRaycaster>();
            Transform u = Upgrades.transform;
            Upgrades.healtLvl_Text = Label("HealthLvl", u);
            Upgrades.hpRegenLvl_Text = Label("RegenLvl", u);
            Upgrades.staminaLvl_Text = Label("StaminaLvl", u);
            Upgrades.staminaRegenLvl_Text = Label("StaminaRegenLvl", u);
            Upgrades.damageLvl_Text = Label("DamageLvl", u);
            Upgrades.totalLvlPoint_Text = Label("Points", u);
            Upgrades.gemAmount = Label("Gems", u);
            Upgrades.expText = Label("EXP", u);
            // One Animator stands for all three error displays, so an Error flag set through any
            // of them reads back through the others.
            Upgrades.fontError = u.gameObject.AddComponent<Animator>();
            Upgrades.gemError = Upgrades.EXPError = Upgrades.fontError;
            Upgrades.panelHolder = Go("Panels", u, false);
            Upgrades.fadePanel = Go("Fade", u);
            Upgrades.viewPortGO = Go("Shop", u);
            Upgrades.allGoodGO = Go("AllGood", u, false);
            Upgrades.gemStoreGO = Go("GemStore", u, false);
            // Four upgrade tabs (only while i is below 4), but five entries in each weapon
            // attachment list and in the supply shop.
            for (int i = 0; i < 5; i++)
            {
                if (i < 4)
                {
                    Upgrades.allPanels.Add(Go("Tab" + i, Upgrades.panelHolder.transform, false));
                }
                Upgrades.p_WeaponTabs.Add(Go("P" + i, u));
                Upgrades.p_Selected.Add(Go("PSelected" + i, u));
                Upgrades.p_WeaponTabsButton.Add(Go("PBuy" + i, u));
                Upgrades.s_WeaponTabs.Add(Go("S" + i, u));
                Upgrades.s_Selected.Add(Go("SSelected" + i, u));
                Upgrades.s_WeaponTabsButton.Add(Go("SBuy" + i, u));
                Upgrades.shopTabs.Add(Go("Supply" + i, u));
            }

            Dead = Go("DeadPanel", t).AddComponent<PlayerDeadPanel>();
            Transform d = Dead.transform;
            // The game UI and controls live under the HUD rather than the dead panel, so hiding
            // them on death leaves the panel visible; the controls are also listed in disableGO.
            Dead.gameUIGO = Go("GameUI", t);
            Dead.controlUIGO = Go("Controls", t);
            Dead.playerRevivorGO = Go("Revive", d, false);
            Dead.doneGO = Go("Done", d, false);
            Dead.headToStoreGO = Go("ToStore", d, false);
            Dead.deadAmount = Label("RevivesLeft", Dead.playerRevivorGO.transform);
            Dead.disableGO.Add(Dead.controlUIGO);
            h.deadPanel = Dead;

            // Starts inactive; the death and quit tests expect it to show only at the end of a
            // run.
            Result = Go("Result", t, false).AddComponent<ResultPanel>();
            Transform r = Result.transform;
            Result.daysSurvived = Label("Days", r);
            Result.zombieKilled = Label("Kills", r);
            Result.headShot = Label("HeadShots", r);
            Result.CoinAmount = Label("Coins", r);
            Result.newGO = Go("NewBest", r, false);
            Result.doubleGO = Go("Double", r);
            h.resulPanel = Result;
        });
    }

    // A zone the player can be in, with one spawner (a 1.5 x 1.5 box) at `point`.
    static SpawnTrigger Zone(string name, Transform parent, Vector3 center, Vector3 point)
    {
        GameObject go = Go(name, parent);
        go.transform.position = center;
        // A 100 x 10 x 100 trigger box around the centre marks where the player counts as inside
        // the zone.
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(100, 10, 100);
        SpawnTrigger trigger = go.AddComponent<SpawnTrigger>();
        GameObject spot = Go(name + "Spawner", go.transform);
        // The spawner is raised one metre above point. Its x and z scale of 1.5 is the box spawn
        // points come from, so they fall within 0.75 of its centre on x.
        spot.transform.position = point + Vector3.up;
        spot.transform.localScale = new Vector3(1.5f, 1, 1.5f);
        spot.AddComponent<Spawnner>().fov = 45;
        trigger.transformPoints.Add(spot.transform);
        return trigger;
    }

    static GameObject ZombiePrefab()
    {
        GameObject z = Engine.Prefab("Zombie");
        z.layer = ZombieLayer;
        AIController ai = z.AddComponent<AIController>();
        AIAnimator anim = z.AddComponent<AIAnimator>();
        Health health = z.AddComponent<Health>();
        // Health reports to the same AIController that the hit boxes and the reach trigger point
        // at.
        health._parentController = ai;
        z.AddComponent<Rigidbody>();
        // Centred one metre up, so with Unity's default capsule height of 2 its base sits at the
        // zombie's feet.
        z.AddComponent<CapsuleCollider>().center = Vector3.up;
        z.AddComponent<AudioSource>();
        z.AddComponent<EnemyFacadeFactory>();
        ai._renderer = z.AddComponent<SkinnedMeshRenderer>();
        anim.ZombieSkins = Go("Skin", z.transform);
        var controller = new RuntimeAnimatorController { name = "Zombie" };
        controller.SetEntryState(1, "Base");
        controller.AddTriggerState("Attack", 1, "Attack", 1f, "Base");
        anim.ZombieSkins.AddComponent<Animator>().runtimeAnimatorController = controller;
        // Bones under the skin: head at 1.9 m, spine at 1.1 m and hips at 1 m.
        Bone("Character_Head", anim.ZombieSkins.transform, 1.9f);
        Bone("Character_Spine", anim.ZombieSkins.transform, 1.1f);
        Bone("Character_Hips", anim.ZombieSkins.transform, 1f);
        var boxes = new HitBox[3];
        // One 0.3 m kinematic hit box per HitType value from 0 to 2, on HitLayer and named after
        // its type. Each links back to this zombie's Health and AIController.
        for (int i = 0; i < 3; i++)
        {
            GameObject go = Go(((HitType)i).ToString(), z.transform);
            go.layer = HitLayer;
            go.AddComponent<BoxCollider>().size = Vector3.one * 0.3f;
            go.AddComponent<Rigidbody>().isKinematic = true;
            boxes[i] = go.AddComponent<HitBox>();
            boxes[i].hitType = (HitType)i;
            boxes[i].hitDir = HitDir.FRONT;
            boxes[i].parentHealth = health;
            boxes[i].parentAI = ai;
        }
        // The AI and the animator share one array.
        ai._hitBox = anim._hitBox = boxes;
        // Rebuilt with every prefab, so the tests compare against the clips of the level currently
        // built.
        ZombieClips = new AudioClip[6];
        List<AudioClip>[] lists = { anim.idleClip, anim.walkClip, anim.runClip, anim.sprintClip, anim.attackClip, anim.deadClip };
        for (int i = 0; i < 6; i++)
        {
            // Each clip is 4410 samples at 44100 Hz, mono, so 0.1 s long. The list order must
            // follow enemyAudioType, because the tests look up clips by enemyAudioType.Sprint and
            // Attack.
            lists[i].Add(ZombieClips[i] = AudioClip.Create(((enemyAudioType)i).ToString(), 4410, 1, 44100, false));
        }
        GameObject reach = Go("Reach", z.transform);
        SphereCollider sphere = reach.AddComponent<SphereCollider>();
        sphere.isTrigger = true;
        // A 1.5 m trigger sphere centred one metre up, given to AIScope with this zombie's
        // controller; the chase test expects the zombie within 2 m of the player when it hits.
        sphere.radius = 1.5f;
        sphere.center = Vector3.up;
        reach.AddComponent<AIScope>()._parentControl = ai;
        return z;
    }

    // Children: 0 the camera, 1 the body (SpawnManager aims zombies at child 1), 2 the weapons.
    static GameObject PlayerPrefab()
    {
        GameObject p = Engine.Prefab("GamePlayer");
        GamePlayer gp = p.AddComponent<GamePlayer>();
        CharacterSystem cs = p.AddComponent<CharacterSystem>();

        // Children are created in this order so the camera, body and weapons land at indices 0, 1
        // and 2.
        GameObject cam = Go("Main Camera", p.transform);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        var follow = cam.AddComponent<ThirdPersonCamera.CameraController>();
        cam.AddComponent<Colorful.LookupFilter3D>();
        CameraManager cm = cam.AddComponent<CameraManager>();
        // The normal and aiming offsets; the camera test expects the follow's desiredVector to
        // equal one or the other.
        cm.Offset_normal = new Vector3(0, 0, -2);
        cm.Offset_aiming = new Vector3(0, 0, -1);
        cm.touchSensitivity = cm.touchAimSensitivity = Vector2.one;
        // Six lookup textures; the saved effect uses allTex[5], and setting the effect slider to 1
        // saves 5.
        for (int i = 0; i < 6; i++)
        {
            cm.allTex.Add(new Texture2D(16, 16) { name = "Lookup" + i });
        }

        GameObject body = Go("Body", p.transform);
        body.tag = "Player";
        follow.target = body.transform;
        // This AimPoint under the body is every gun's _CameraPoint; Target moves its local height
        // to aim at the head, body or leg.
        Transform aim = Go("AimPoint", body.transform).transform;
        body.AddComponent<Rigidbody>().isKinematic = true;
        body.AddComponent<CapsuleCollider>().center = Vector3.up;
        MovementController mc = body.AddComponent<MovementController>();
        body.AddComponent<CharacterMotor>().maxSpeed = 6;
        WeaponManager wm = body.AddComponent<WeaponManager>();
        CharacterAnimator ca = body.AddComponent<CharacterAnimator>();
        ca.boneSegments = new[] { new BoneSegment { wieght = 0.5f } };
        wm._source = body.AddComponent<AudioSource>();
        wm._cam = cm;
        // Index 0 is the regular grenade and index 1 the sound grenade, three of each, matching
        // the two HUD grenade labels.
        wm.allGrenade.Add(new GrenadeInfo { _amount = 3, interval = 1, _grenadeGO = GrenadePrefab(grenadeType.Regular) });
        wm.allGrenade.Add(new GrenadeInfo { _amount = 3, interval = 1, _grenadeGO = GrenadePrefab(grenadeType.Sound) });
        // One model per StartScene character, each with the bones the weapon holder attaches to.
        // The toggle test expects the holster on Character_Spine and the drawn gun on
        // Character_RightHand.
        foreach (string name in StartScene.Characters)
        {
            GameObject model = Go(name, body.transform);
            model.AddComponent<Animator>();
            model.AddComponent<AnimationIK>();
            Bone("Character_Spine", model.transform, 1.2f);
            Bone("Character_Neck", model.transform, 1.6f);
            Bone("Character_RightUpLeg", model.transform, 0.9f);
            Bone("Character_RightHand", model.transform, 1.3f);
            Bone("Character_LeftHand", model.transform, 1.3f);
            cs.allCharacters.Add(new GameCharacter { name = name, playerGO = model });
        }

        GameObject weapons = Go("Weapons", p.transform);
        WeaponHolder holder = weapons.AddComponent<WeaponHolder>();
        // In both arrays, index 0 is for primaries and index 1 for secondaries; holsterPosition
        // holds two zero vectors.
        holder.holsters = new[] { Go("Holster0", weapons.transform).transform, Go("Holster1", weapons.transform).transform };
        holder.WeaponTrans = new[] { Go("Primaries", weapons.transform).transform, Go("Secondaries", weapons.transform).transform };
        holder.holsterPosition = new Vector3[2];
        holder.holsterScale = new[] { Vector3.one, Vector3.one };
        // All guns share one bullet prefab, one spark prefab and one blood prefab.
        GameObject bullet = Engine.Prefab("Bullet");
        bullet.AddComponent<RigidProjectile>();
        GameObject spark = Engine.Prefab("Spark"), blood = Engine.Prefab("Blood");
        foreach (var w in StartScene.Weapons)
        {
            // Each gun starts inactive under Primaries or Secondaries, according to how StartScene
            // marks it.
            GameObject g = Go(w.name, holder.WeaponTrans[w.primary ? 0 : 1], false);
            Gun_SingleShot gun = g.AddComponent<Gun_SingleShot>();
            gun.muzzlePoint = Go("Muzzle", g.transform).transform;
            gun.muzzleGO = gun.muzzlePoint.gameObject;
            gun.fireWithCase = false;
            gun._MuzzleFlash = g.AddComponent<GunScript>();
            gun._MuzzleFlash.flash = Go("Flash", g.transform, false);
            gun._CameraPoint = aim;
            // 1 << 8 = 256, so shots hit only objects on HitLayer, the zombie hit boxes.
            gun.hitLayers = 1 << HitLayer;
            gun.projectile = bullet;
            gun.defaultHitParticle = spark;
            gun.bloodHitParticle = blood;
            g.AddComponent<WeaponHelper>().playerController = new RuntimeAnimatorController { name = w.name };
            // The grip attachment's only object is an inactive Grip child; the upgrade test
            // expects it to become active after the first attachment is bought.
            g.AddComponent<WepAttachmentComponent>().grip.EnableGO.Add(Go("Grip", g.transform, false));
            holder.allWeapons.Add(new PlayerWeapon { name = w.name, weaponGO = g });
        }

        gp.wepManager = wm;
        gp.mvControl = mc;
        gp.cameraGO = cam;
        gp.startHealth = 100;
        gp.weaponIncreasePercent = 0.1f;
        gp.healthGO = Go("Vignette", p.transform, false);
        gp.healthGO.AddComponent<MeshRenderer>();
        gp.levelUP_Effect = Go("LevelUpFX", p.transform, false);
        gp.upgrade_Effect = Go("UpgradeFX", p.transform, false);
        gp.resurrect_Effect = Go("ReviveFX", p.transform, false);
        // Five off flags per slot, one for each attachment Configure adds.
        for (int i = 0; i < 5; i++)
        {
            gp.p_AttachmentBool.Add(false);
            gp.s_AttachmentBool.Add(false);
        }
        // The character system is wired to the same animator, weapon manager and movement
        // controller the GamePlayer uses.
        cs.charAnimator = ca;
        cs.wepManager = wm;
        cs._moveControl = mc;
        cs.weaponSystem = weapons;
        return p;
    }

    // A slow grenade (mass 100) with a small body that lands and a 4 m blast or sound trigger.
    static GameObject GrenadePrefab(grenadeType type)
    {
        // The name comes from the type, for example "SoundGrenade".
        GameObject g = Engine.Prefab(type + "Grenade");
        Grenade grenade = g.AddComponent<Grenade>();
        grenade._type = type;
        g.AddComponent<Rigidbody>().mass = 100;
        g.AddComponent<SphereCollider>().radius = 0.1f;
        SphereCollider blast = g.AddComponent<SphereCollider>();
        blast.isTrigger = true;
        blast.radius = 4;
        grenade.grenadeGO = Go("Shell", g.transform);
        grenade.explosion = Go("Explosion", g.transform, false);
        grenade._source = g.AddComponent<AudioSource>();
        return g;
    }

    static void Bone(string name, Transform parent, float height)
    {
        // Places the named child height metres up its parent's local y axis.
        Go(name, parent).transform.localPosition = new Vector3(0, height, 0);
    }

    static Text Label(string name, Transform parent)
    {
        return StartScene.Label(name, parent);
    }

    /// <summary>
    /// Delegates to StartScene's builder; objects are active by default, and passing false creates
    /// them hidden.
    /// </summary>
    static GameObject Go(string name, Transform parent, bool active = true)
    {
        return StartScene.Go(name, parent, active);
    }
}
