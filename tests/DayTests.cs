/*
 * Drives a whole single-player day through the Engine frame stepper and checks it against the
 * scene DayScene builds. The constructor resets DayScene's static level data, and a test may
 * change that data before calling Play. Play starts the menu, registers the loading and level
 * builders, configures the kept manager root and loads the level. Tests then advance time with
 * Engine.Run and Engine.Step, feed input through TCKInput, FingerGestures and HUD buttons, and
 * assert on HUD text, spawn manager state, the wallet and save data. Every test ends by checking
 * that Exceptions is empty.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using MovementEffects;
using TouchControlsKit;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// Single player, a day: the level scene of DayScene with the manager root of StartScene.
public class DayTests : GameTest
{
    /// <summary>
    /// xUnit creates a new instance for each test, so this resets any static level data an earlier
    /// test changed.
    /// </summary>
    public DayTests()
    {
        DayScene.Defaults();
    }

    /// <summary>
    /// Looked up on every access, so they always follow the objects of the current scene.
    /// </summary>
    static SceneHelper Hud { get { return SceneHelper.GetInstance(); } }
    static SpawnManager Spawns { get { return DayScene.Spawns; } }
    static WeaponManager Weapons { get { return Object.FindObjectOfType<WeaponManager>(); } }
    /// <summary>
    /// Casts the current gun to Gun_Physical; tests use it to read and set clip, reserve, pool
    /// sizes and fire rate.
    /// </summary>
    static Gun_Physical Gun { get { return (Gun_Physical)Weapons.currentGun; } }
    static ResourceManager Wallet { get { return ResourceManager.GetInstance(); } }

    // The game started in the menu, then the level loaded with the kept manager root, Start run;
    // the tutorial is closed with its own button unless a test wants it.
    static GamePlayer Play(bool tutorial = false)
    {
        StartScene.Start();
        Engine.RegisterScene("Loading", DayScene.BuildLoading);
        Engine.RegisterScene(DayScene.Level, DayScene.BuildLevel);
        Engine.Step();
        // Must come before the level loads, so the level's player is built from the configured
        // prefab and weapons.
        DayScene.Configure(CharacterManager.GetInstance().gameObject);
        // Loads the level directly, skipping the loading scene that the first test goes through.
        SceneManager.LoadScene(DayScene.Level);
        Engine.Run(3 / 60f);
        if (!tutorial)
        {
            DayScene.Tutorial.DestroyTutorial();
        }
        return Object.FindObjectOfType<GamePlayer>();
    }

    // The HUD's aim button held for `seconds`, then released for a frame: the gun fires 0.5 s after
    // aiming starts, then every 0.5 s.
    static void Shoot(float seconds = 0.7f)
    {
        // With the default 0.7 s, one shot fires, at 0.5 s. With 1.2 s, two fire, at 0.5 s and 1.0
        // s, which is why the reload test sees the clip go from 30 to 28.
        Hud.EnableAim();
        Engine.Run(seconds);
        Hud.DisableAim();
        Engine.Step();
    }

    // The first zombie of the day put `z` metres ahead of the player, and the aim at `height` (head 1.76,
    // body 1.42, leg 0.52).
    static AIController Target(float z, float height)
    {
        // Needs at least one spawned zombie, so callers first run 1.3 s of the day. The player
        // spawns at the origin, so z is the distance straight ahead.
        AIController ai = Spawns.enemiesController[0];
        ai.transform.position = new Vector3(0, 0, z);
        // Moves the AimPoint, which is a child of the body, so height is measured from the body.
        Gun._CameraPoint.localPosition = new Vector3(0, height, 0);
        return ai;
    }

    // The zombie chase loops MEC is running.
    static int Chases()
    {
        // Reads MEC's private static routines list by reflection and counts the routines whose
        // Steps object has a type name containing HeadtoPlayer. If either field is not found,
        // GetField returns null and the next call throws.
        var routines = (IList)typeof(Timing).GetField("routines", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        return routines.Cast<object>().Count(r => r.GetType().GetField("Steps").GetValue(r).GetType().Name.Contains("HeadtoPlayer"));
    }

    [Fact]
    public void StartDay_LoadsTheLevelThroughTheLoadingScene_SpawnsTheLoadout_ShowsTheTutorial()
    {
        StartScene.Start();
        Engine.RegisterScene("Loading", DayScene.BuildLoading);
        Engine.RegisterScene(DayScene.Level, DayScene.BuildLevel);
        // Half a second in the menu before the manager root is configured.
        Engine.Run(0.5f);
        DayScene.Configure(CharacterManager.GetInstance().gameObject);

        // Unlike Play, this path goes through the Loading scene.
        GameSceneManager.GetInstance().LoadGameLevel(DayScene.Level);
        Engine.Run(2 / 60f);
        LevelLoader loader = Object.FindObjectOfType<LevelLoader>();
        // The Houses image (index 1) is shown for the Houses level.
        Assert.True(loader.loadImages[1].activeSelf);
        Assert.False(loader.loadImages[0].activeSelf);
        // Bounded waits: up to 100 frames for the loader's sound to start, then up to 100 frames
        // for the level to become active.
        for (int i = 0; i < 100 && !loader._audioSource.isPlaying; i++)
        {
            Engine.Step();
        }
        Assert.True(loader.fadeGO.activeSelf);
        for (int i = 0; i < 100 && SceneManager.GetActiveScene().name != DayScene.Level; i++)
        {
            Engine.Step();
        }
        // The bar reads 90 of its 100 at the moment the level scene becomes active.
        Assert.Equal(90f, loader.loadingBar.value);
        Engine.Run(3 / 60f);

        CharacterSystem player = Object.FindObjectOfType<CharacterSystem>();
        Assert.Equal("Joe", player.allCharacters.Single().name);
        Assert.Single(player.GetComponentsInChildren<AnimationIK>());
        Assert.Equal(new[] { "M4", "Pistol" }, player.weaponSystem.GetComponent<WeaponHolder>().allWeapons.Select(w => w.name));
        Assert.Equal("M4", Gun.name);
        // Health 100 of 100, 30 rounds in the M4's clip, 250 in reserve, 200 gold, 200 gems and 3
        // regular grenades.
        Assert.Equal(new[] { "100", "100", "30", "250", "200", "200", "3" }, new[] { Hud.currentHealthText.text, Hud.maxHealthText.text,
            Hud.currentAmmo.text, Hud.MaxAmmo.text, Hud.goldTexts[0].text, Hud.gemTexts[0].text, Hud.grenadeAmount[0].text });
        // The Near spawner aims at the player's child 1, the body.
        Assert.Same(Spawns.triggers[0].transformPoints[0].GetComponent<Spawnner>()._target, player.transform.GetChild(1));

        // After 0.7 s, the first tutorial panel is up, the crosshair is hidden and time is
        // stopped. The first showPanel call moves to the second panel; the second call closes the
        // tutorial and restores time and the crosshair.
        Engine.Run(0.7f);
        Assert.True(DayScene.Tutorial._panels[0].activeSelf);
        Assert.False(DayScene.Crosshair.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        DayScene.Tutorial.showPanel();
        Assert.True(DayScene.Tutorial._panels[1].activeSelf);
        DayScene.Tutorial.showPanel();
        Assert.Equal(1f, Time.timeScale);
        Assert.True(DayScene.Crosshair.activeSelf);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void Zombies_SpawnTheDaysShareInThePlayersZone_BlockedOnesRespawnWithOneChase()
    {
        GamePlayer player = Play();
        // Invincible, so the zombies' attacks cannot end the run.
        player.invincible = true;
        // With spawnWaitTime at 1, the day's two walkers appear one at a time: one after 1.5 s and
        // both after 3.5 s.
        Engine.Run(1.5f);
        Assert.Single(Spawns.enemies);
        Engine.Run(2f);
        Assert.Equal(2, Spawns.enemies.Count);
        Assert.Same(DayScene.Near, Spawns.currentTrigger);
        foreach (AIController ai in Spawns.enemiesController)
        {
            // Day 1 data: health 100, damage 30, Walker class only, and a position near the
            // spawner at z = -30.
            Assert.Equal(100f, ai.GetComponent<Health>().health);
            Assert.Equal(30, ai._zombieInfo.damagePoint);
            Assert.Equal(ZombieClass.Walker, ai._zombieInfo.zombieClass);
            Assert.InRange(ai.transform.position.z, -31f, -20f);
        }
        // The spawner's whole 1.5 x 1.5 box is used.
        var xs = Enumerable.Range(0, 40).Select(i => DayScene.NearPoint.SpawnPoint().x).ToList();
        // Forty samples across a box 1.5 wide reach beyond 0.3 on both sides but never past 0.75.
        Assert.InRange(xs.Min(), -0.75f, -0.3f);
        Assert.InRange(xs.Max(), 0.3f, 0.75f);

        // A zombie far away behind a wall for over 10 s is put back at a spawner.
        Engine.Build(() =>
        {
            // A wall 20 m wide on WallLayer at z = -50, standing between the spawner and a zombie
            // that is moved to z = -60.
            var wall = new GameObject("Wall") { layer = DayScene.WallLayer };
            wall.AddComponent<BoxCollider>().size = new Vector3(20, 5, 1);
            wall.transform.position = new Vector3(0, 0, -50);
        });
        Engine.Run(9f);
        AIController blocked = Spawns.enemiesController[0];
        blocked.transform.position = new Vector3(0, 0, -60);
        Engine.Run(3f);
        // The zombie comes back near the spawner, between -40 and -10. Only two chase loops still
        // run, one per zombie, so the respawn does not start a second chase.
        Assert.InRange(blocked.transform.position.z, -40f, -10f);
        Assert.Equal(2, Chases());
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void Waves_AllDead_StartTheNextDayWithItsData()
    {
        Play();
        Engine.Run(3.5f);
        // After 3.5 s both day-1 zombies are up; 500 damage is well over their 100 health.
        Health first = Spawns.enemiesController[0].GetComponent<Health>(), second = Spawns.enemiesController[1].GetComponent<Health>();
        first.takeDamage(500, Vector3.zero, Vector3.forward, null, HitType.BODY);
        Engine.Run(7f);
        // With one zombie dead the wave stays at 1; the second death moves it to wave 2, and the
        // day banner shows 2.
        Assert.Equal(1, (int)Spawns.wave);
        second.takeDamage(500, Vector3.zero, Vector3.forward, null, HitType.BODY);
        Engine.Run(7f);
        Assert.Equal(2, (int)Spawns.wave);
        Assert.Equal("2", Spawns.daysTexts[0].text);
        Assert.True(Spawns.DayGO.activeSelf);
        Engine.Run(4f);
        // Four seconds later, day 2's three zombies are out, with health points from 120 to 159
        // against a base of 100, and the dead count still holds day 1's two.
        Assert.Equal(3, Spawns.enemies.Count);
        Assert.All(Spawns.enemiesController, ai => Assert.InRange(ai._zombieInfo.healthPoint, 120f, 159f));
        Assert.Equal(2, Spawns.getAllDeadZombie());
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void Zombie_ChasesWithItsClassSounds_AndHitsThePlayer()
    {
        // Only sprinters spawn, just one of them, from a spawner 50 m back.
        DayScene.Class = ZombieClass.Sprinter;
        DayScene.SpawnDistance = 50;
        DayScene.Days[0].amountToSpawn = 1;
        GamePlayer player = Play();
        Engine.Run(1.1f);
        AIController ai = Spawns.enemiesController[0];
        Engine.Run(6f);
        // Six seconds later it has closed to between 30 m and 5 m away and is playing the sprint
        // clip.
        Assert.InRange(ai.transform.position.z, -30f, -5f);
        Assert.Same(DayScene.ZombieClips[(int)enemyAudioType.Sprint], ai.GetComponent<AudioSource>().clip);
        // Waits up to 600 frames for the first hit: 100 health minus day 1's damage of 30 leaves
        // 70. The zombie is then within 2 m, playing the attack clip, and the vignette is shown.
        for (int i = 0; i < 600 && player.currentHealth == 100; i++)
        {
            Engine.Step();
        }
        Assert.Equal("70", Hud.currentHealthText.text);
        Assert.InRange(Vector3.Distance(ai.transform.position, player.mvControl.transform.position), 0f, 2f);
        Assert.Same(DayScene.ZombieClips[(int)enemyAudioType.Attack], ai.GetComponent<AudioSource>().clip);
        Assert.True(player.healthGO.activeSelf);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void Joystick_MovesThePlayer_DoubleTapSprintDrainsStaminaThatRefills()
    {
        GamePlayer player = Play();
        MovementController body = player.mvControl;
        // Full forward stick for 1 s moves the body about 4 m.
        TCKInput.SetAxis("Left Joystick", new Vector2(0, 1));
        Engine.Run(1f);
        Assert.InRange(body.transform.position.z, 3.5f, 4.5f);
        // Two taps one frame apart at the same point start the sprint.
        FingerGestures.SendTap(body.gameObject, new Vector2(1000, 300));
        Engine.Step();
        FingerGestures.SendTap(body.gameObject, new Vector2(1000, 300));
        Assert.True(body.isRunning);
        float z = body.transform.position.z;
        Engine.Run(2f);
        // Two seconds of sprinting cover 11 to 12.5 m and leave stamina near 0.9.
        Assert.InRange(body.transform.position.z - z, 11f, 12.5f);
        Assert.InRange(Hud.currentEnergySlider.value, 0.89f, 0.91f);
        // Letting go of the stick ends the sprint within three frames. Stamina holds at 0.9 for
        // 1.8 s, then has climbed to between 0.93 and 0.96 after another 1.2 s.
        TCKInput.SetAxis("Left Joystick", Vector2.zero);
        Engine.Run(3 / 60f);
        Assert.False(body.isRunning);
        Engine.Run(1.8f);
        Assert.InRange(Hud.currentEnergySlider.value, 0.89f, 0.91f);
        Engine.Run(1.2f);
        Assert.InRange(Hud.currentEnergySlider.value, 0.93f, 0.96f);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void Camera_LooksAims_RecoilsOnShots_AppliesTheSavedEffect_AndAScopeOffset()
    {
        Play();
        CameraManager cm = Camera.main.GetComponent<CameraManager>();
        var follow = cm.GetComponent<ThirdPersonCamera.CameraController>();
        var effect = cm.GetComponent<Colorful.LookupFilter3D>();
        // The saved camera effect is on and uses the last lookup texture.
        Assert.True(effect.enabled);
        Assert.Same(cm.allTex[5], effect.LookupTexture);
        // Ten frames of full right TouchPad input turn the camera about 10 degrees; ten more
        // frames while aiming add only about 5.
        TCKInput.SetAxis("TouchPad", new Vector2(1, 0));
        Engine.Run(10 / 60f);
        Assert.InRange(cm.transform.eulerAngles.y, 9.5f, 10.5f);
        Assert.Equal(cm.Offset_normal, follow.desiredVector);
        Hud.EnableAim();
        Engine.Run(10 / 60f);
        Assert.InRange(cm.transform.eulerAngles.y, 14.5f, 15.5f);
        Assert.Equal(cm.Offset_aiming, follow.desiredVector);
        TCKInput.SetAxis("TouchPad", Vector2.zero);
        // Aim stays held, so the gun fires during these 1.3 s, and the recoil leaves the vertical
        // angle between -45 and -2 degrees.
        Engine.Run(1.3f);
        Assert.InRange(cm.getVerticalAngle(), -45f, -2f);

        // A scoped multiplayer sniper uses the scope offset.
        CameraManager mp = null;
        // A separate multiplayer camera: its gear object stays inactive, its MP_SceneHelper is
        // disabled, and its current gun is a sniper.
        Engine.Build(() =>
        {
            var rig = new GameObject("MP Camera");
            rig.AddComponent<Camera>();
            rig.AddComponent<ThirdPersonCamera.CameraController>();
            mp = rig.AddComponent<CameraManager>();
            mp.isMultiplayer = true;
            mp.Offset_inScope = new Vector3(0, 0, 0.3f);
            mp.aimFOV = 20;
            rig.AddComponent<MP_SceneHelper>().enabled = false;
            var gear = new GameObject("MP Gear");
            gear.SetActive(false);
            mp.mp_WeaponManager = gear.AddComponent<MP_WeaponManager>();
            mp.mp_WeaponManager.currentGun = gear.AddComponent<MP_Gun>();
            mp.mp_WeaponManager.currentGun.isSniper = true;
        });
        // Aiming with a sniper moves the follow to Offset_inScope and sets the field of view to
        // aimFOV.
        mp.EnableAim();
        Engine.Step();
        Assert.Equal(mp.Offset_inScope, mp.GetComponent<ThirdPersonCamera.CameraController>().desiredVector);
        Assert.Equal(20f, mp.GetComponent<Camera>().fieldOfView);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void AimedFire_KillsAZombie_GivesXP_CountsTheKill_ReturnsItToThePool()
    {
        Play();
        Engine.Run(1.3f);
        // A body shot from 7 m kills the 100-health zombie with one shot and uses one of the 30
        // rounds.
        AIController ai = Target(7, 1.42f);
        Shoot();
        Assert.True(ai.GetComponent<Health>().dead);
        Assert.Equal("29", Hud.currentAmmo.text);
        Assert.Equal(1, Spawns.getAllDeadZombie());
        // The kill gives 15 to 29 XP. The gain label repeats the total with a plus sign, because
        // the total started at 0.
        Assert.InRange(int.Parse(Hud.currentEXPText.text), 15, 29);
        Assert.Equal("+" + Hud.currentEXPText.text, Hud.xpGainText.text);
        // After 6.2 s the zombie is back among the pool's available zombies and gone from the
        // active list.
        Engine.Run(6.2f);
        SpawnPool pool = Spawns.GetComponent<SpawnPool>();
        Assert.Contains(ai.gameObject, pool.availableZombies);
        Assert.DoesNotContain(ai.gameObject, Spawns.enemies);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void Hits_DealHeadBodyLegDamage_AHeadKillCountsAHeadShot_BulletsStayPooled()
    {
        // 500 health, so several hits can be measured before the kill.
        DayScene.Days[0] = DayScene.Day(1, 1, 500, 30);
        Play();
        Engine.Run(1.3f);
        // Only two pooled bullets for four shots.
        Gun.bulletPoolAmount = 2;
        Health health = Spawns.enemiesController[0].GetComponent<Health>();
        // Leg: 500 to 428 is 72 damage. Body: 428 to 308 is 120. Head: 308 to 98 is 210.
        foreach (var (height, left) in new[] { (0.52f, 428f), (1.42f, 308f), (1.76f, 98f) })
        {
            Target(6, height);
            Shoot();
            Assert.Equal(left, health.health);
        }
        Assert.Equal(0, Spawns.getHeadShotZombie());
        // A fourth head shot of 210 kills from 98 health, and the head-shot count only goes up on
        // this killing shot.
        Target(6, 1.76f);
        Shoot();
        Assert.True(health.dead);
        Assert.Equal(1, Spawns.getHeadShotZombie());
        Assert.True(Hud.xpHeadShotGO.activeSelf);
        Assert.InRange(int.Parse(Hud.currentEXPText.text), 30, 42);
        // The gun's bullet spawn count is still 2 after four shots, so bullets are reused rather
        // than added.
        Assert.Equal(2, Get<int>(Gun, "bulletSpawnAmount"));
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void FastFire_PastTheBulletAndBloodPools_StillCountsRoundsAndKills()
    {
        DayScene.Days[0] = DayScene.Day(1, 1, 500, 30);
        Play();
        Engine.Run(1.3f);
        // Small pools and a 0.1 s fire rate make the shots outrun both the two bullets and the
        // single blood effect.
        Gun.bulletPoolAmount = 2;
        Gun.fxPoolAmount = 1;
        Gun.fireRate = 0.1f;
        // Misses over the head keep their bullets out 0.5 s; each hit takes the blood effect for 2 s.
        Health health = Target(6, 3f).GetComponent<Health>();
        // Hits on this zombie use the gun's own blood particle, so they draw on the one-effect
        // pool.
        health.HitEffect = Gun.bloodHitParticle;
        Shoot(1.2f);
        // Six rounds are gone while aiming over the head.
        Assert.Equal("24", Hud.currentAmmo.text);
        Target(6, 1.76f);
        // Three head hits of 210 are enough for 500 health.
        Shoot(1.2f);
        Assert.True(health.dead);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void Reload_RefillsTheClipFromTheReserve()
    {
        Play();
        Engine.Run(1.3f);
        Shoot(1.2f);
        // Two shots in 1.2 s leave 28 rounds.
        Assert.Equal("28", Hud.currentAmmo.text);
        Hud.ReloadCurrentWeapon();
        Assert.True(Hud.reloadHolder.activeSelf);
        Assert.True(Weapons.isReloading());
        // After 2.6 s the clip is full and the reserve has paid for the two rounds: 250 - 2 = 248.
        Engine.Run(2.6f);
        Assert.Equal(new[] { "30", "248" }, new[] { Hud.currentAmmo.text, Hud.MaxAmmo.text });
        Assert.False(Hud.reloadHolder.activeSelf);
        Assert.True(Hud.ammoHolder.activeSelf);
        Assert.False(Weapons.isReloading());
        Assert.Empty(Exceptions);
    }

    /// <summary>
    /// First row: 250 XP buys with 200 XP, leaving 50. Second row: 150 XP and 200 gold buys with
    /// 100 gold, leaving 100. Third row: 150 XP and 50 gold buys nothing.
    /// </summary>
    [Theory]
    [InlineData(250, 200, 50, 200, true)]
    [InlineData(150, 200, 150, 100, true)]
    [InlineData(150, 50, 150, 50, false)]
    public void OutOfAmmo_BuyAmmo_Costs200ExpElse100Gold(int exp, int gold, int expLeft, int goldLeft, bool bought)
    {
        GamePlayer player = Play();
        Engine.Run(1.3f);
        player.playerEXP = exp;
        Wallet.Gold = gold;
        // An empty reserve and one round in the clip, so the single shot empties the gun.
        Gun.ammoReserve = 0;
        Gun.roundsLeft = 1;
        Shoot();
        Assert.True(Hud.outOfAmmoHolder.activeSelf);
        Assert.False(Hud.ammoHolder.activeSelf);
        // The XP offer is shown when XP is at least 200; otherwise the gold offer is shown.
        Assert.Equal(exp >= 200, Hud.ammoHolderIndex[0].activeSelf);
        Assert.Equal(exp < 200, Hud.ammoHolderIndex[1].activeSelf);
        Hud.BuyAmmo();
        Engine.Run(2.6f);
        Assert.Equal(expLeft, (int)player.getPlayerEXP());
        Assert.Equal(goldLeft, Wallet.getGold());
        // A purchase fills the clip to 30 and the reserve to 250.
        Assert.Equal(bought ? "30" : "0", Hud.currentAmmo.text);
        Assert.Equal(bought ? 250 : 0, (int)Gun.ammoReserve);
        Assert.Equal(!bought, Hud.outOfAmmoHolder.activeSelf);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void ToggleWeapon_SwitchesToTheHolsteredGun_OnlyWhenTheSwitchIsDone()
    {
        Play();
        Engine.Run(1.3f);
        WeaponHolder holder = Object.FindObjectOfType<WeaponHolder>();
        // The first toggle draws the pistol at once and shows its 12 rounds and its icon. It
        // holsters the primaries on the spine and puts the secondaries in the right hand.
        Hud.ToggleWeapon();
        Assert.Equal("Pistol", Gun.name);
        Assert.Equal("12", Hud.currentAmmo.text);
        Assert.True(Hud.ammoIcon[1].activeSelf);
        Assert.False(Hud.ammoIcon[0].activeSelf);
        Assert.Same(holder.holsters[0], holder.WeaponTrans[0].parent);
        Assert.Equal("Character_Spine", holder.holsters[0].parent.name);
        Assert.Equal("Character_RightHand", holder.WeaponTrans[1].parent.name);
        // A second toggle straight away is ignored while the switch runs; after 1.3 s, toggling
        // goes back to the M4.
        Hud.ToggleWeapon();
        Assert.Equal("Pistol", Gun.name);
        Engine.Run(1.3f);
        Hud.ToggleWeapon();
        Assert.Equal("M4", Gun.name);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void Grenades_AFragHurtsZombiesAndThePlayerInRange_ASoundGrenadeLuresZombies()
    {
        GamePlayer player = Play();
        Engine.Run(1.3f);
        AIController ai = Spawns.enemiesController[0];
        // The button is pressed for one frame, and regular grenades drop from 3 to 2.
        TCKInput.SetButton("Grenade", true);
        Engine.Step();
        TCKInput.SetButton("Grenade", false);
        Assert.Equal("2", Hud.grenadeAmount[0].text);
        Engine.Run(2.4f);
        // Just before the blast, one zombie is moved to 2.5 m ahead and an invincible one to 4 m.
        // The first dies, the invincible one keeps its 100 health, and the player drops to 30.
        ai.transform.position = new Vector3(0, 0, 2.5f);
        Health shielded = Spawns.enemiesController[1].GetComponent<Health>();
        shielded.invincible = true;
        shielded.transform.position = new Vector3(0, 0, 4);
        Engine.Run(0.5f);
        Assert.True(ai.GetComponent<Health>().dead);
        Assert.Equal(100f, shielded.health);
        Assert.Equal(1, Spawns.getAllDeadZombie());
        Assert.Equal("30", Hud.currentHealthText.text);

        // The player is made invincible for the lure. A live zombie 3 m ahead turns to the sound
        // grenade, then turns back to the player's body 2 s later.
        player.invincible = true;
        AIController lured = Spawns.enemiesController.First(z => !z.GetComponent<Health>().dead);
        lured.transform.position = new Vector3(0, 0, 3);
        TCKInput.SetButton("SoundGrenade", true);
        Engine.Step();
        TCKInput.SetButton("SoundGrenade", false);
        Engine.Run(1f);
        Grenade sound = Object.FindObjectsOfType<Grenade>().Single();
        // Get reads the zombie's member named Target.
        Assert.Same(sound.transform, Get<Transform>(lured, "Target"));
        Engine.Run(2f);
        Assert.Same(player.mvControl.transform, Get<Transform>(lured, "Target"));
        Assert.Equal("2", Hud.grenadeAmount[1].text);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void LevelUp_UpgradeMenu_StatsAttachmentsAndSupplies()
    {
        GamePlayer player = Play();
        Engine.Run(1.3f);
        for (int i = 0; i < 4; i++)
        {
            // Four head-shot kills through enemyDied reach level 1 with one point.
            Spawns.enemyDied(HitType.HEAD);
        }
        Assert.Equal(new[] { "1", "1" }, new[] { Hud.currentLevel.text, Hud.currentLvlPointText.text });
        Assert.True(Hud.levelUpGO.activeSelf);
        UpgradeManager menu = DayScene.Upgrades;
        // Opening the menu pauses time. Spending the point on health raises both maximum and
        // current health to 125.
        menu.OpenUpgradeManager();
        Assert.Equal(0f, Time.timeScale);
        Assert.True(menu.allPanels[0].activeSelf);
        menu.UpgradePlayer(1);
        Assert.Equal(new[] { "1", "0", "125", "125" }, new[] { menu.healtLvl_Text.text, menu.totalLvlPoint_Text.text, Hud.maxHealthText.text, Hud.currentHealthText.text });
        menu.OpenPanel(3);
        Assert.True(menu.allGoodGO.activeSelf);
        menu.CloseUpgradeManager();
        Assert.Equal(1f, Time.timeScale);
        Assert.True(player.upgrade_Effect.activeSelf);

        menu.OpenUpgradeManager();
        menu.OpenPanel(1);
        Assert.True(menu.p_WeaponTabsButton[0].activeSelf);
        // The first primary attachment costs 10 gems (200 to 190). It turns on the gun's grip and
        // sets the crosshair spread to 0 to 3.
        menu.Buy_Gem_P_Attachment(0);
        Assert.Equal("190", menu.gemAmount.text);
        Assert.True(menu.p_Selected[0].activeSelf);
        Assert.True(Gun.GetComponent<WepAttachmentComponent>().grip.EnableGO[0].activeSelf);
        Assert.Equal(0f, CrosshairController.Instance.minSpread);
        Assert.Equal(3f, CrosshairController.Instance.maxSpread);
        // The second attachment needs EXP the player lacks, so it is not fitted, and the shared
        // error Animator gets its Error flag.
        menu.Buy_P_Attachment(1);
        Assert.False(player.p_usesAttachment(1));
        Assert.True(menu.EXPError.GetBool("Error"));

        // At 85 health, the first supply item costs 100 gems (190 to 90) and heals the player back
        // to 125.
        player.mvControl.takeDamage(40);
        menu.OpenPanel(3);
        Assert.Equal(new[] { true, false, false, false, false }, menu.shopTabs.Select(t => t.activeSelf));
        menu.Buy_GEM_FromShop(0);
        Assert.Equal(new[] { "125", "90" }, new[] { Hud.currentHealthText.text, Hud.gemTexts[0].text });
        Assert.True(menu.allGoodGO.activeSelf);
        menu.CloseUpgradeManager();
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void LevelUp_At100ThenAt175Xp_OnePointEach_NoUpgradeWithoutAPoint()
    {
        GamePlayer player = Play();
        Engine.Run(1.3f);
        int total = 0, sum = 0;
        // Leg kills until level 1: the XP given totals 100 to 118, and the XP bar restarts at 0.
        while (player.level == 0)
        {
            sum += player.AddPlayerXP(HitType.LEG);
        }
        Assert.InRange(sum, 100, 118);
        Assert.Equal(0, (int)player.currentXP);
        Assert.Equal(sum.ToString(), Hud.currentEXPText.text);
        Assert.Equal(0f, Hud.currentXPSlider.value);
        Assert.Equal("1", Hud.currentLvlPointText.text);
        // The point buys a damage upgrade to 132. The next try has no point, so it changes nothing
        // and flags the error.
        DayScene.Upgrades.UpgradePlayer(5);
        Assert.Equal(132, Gun.damage.amount);
        DayScene.Upgrades.UpgradePlayer(5);
        Assert.Equal(132, Gun.damage.amount);
        Assert.True(DayScene.Upgrades.fontError.GetBool("Error"));
        Assert.Equal(0, (int)player.getPlayerLevelPoint());
        // Reaching level 2 takes another 175 to 193 XP and gives a point again.
        while (player.level == 1)
        {
            total += player.AddPlayerXP(HitType.LEG);
        }
        Assert.InRange(total, 175, 193);
        Assert.Equal("1", Hud.currentLvlPointText.text);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void Pause_SoundToggles_CameraSliders()
    {
        Play();
        // Pausing stops time, so no zombie spawns during the next second.
        Hud.PauseGame();
        Assert.True(Hud.pauseGO.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(new[] { "ON", "ON" }, new[] { Hud.musicText.text, Hud.soundText.text });
        // Both toggles turn off, and the sound manager's UI source is muted.
        Hud.toggleSound();
        Hud.toggleMusic();
        Assert.Equal(new[] { "OFF", "OFF" }, new[] { Hud.musicText.text, Hud.soundText.text });
        Assert.False(SoundManager.GetInstance().getSoundOn());
        Assert.True(SoundManager.GetInstance().uiSouce.mute);
        Engine.Run(1f);
        Assert.False(Spawns.enemies.Any());
        Hud.UnPauseGame();
        Assert.False(Hud.pauseGO.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        // Sensitivity is saved to the player data, and ResetSlider puts both the slider and the
        // saved value back to 1.
        Hud.camSensitivitySlider.value = 2.5f;
        Hud.UpdateSlider();
        Assert.Equal(2.5f, Hud.camSensitivity);
        Assert.Equal(2.5f, GamePlayerManager.GetInstance().getData().cameraSensitivity);
        Hud.ResetSlider();
        Assert.Equal(new[] { 1f, 1f }, new[] { Hud.camSensitivitySlider.value, GamePlayerManager.GetInstance().getData().cameraSensitivity });
        var effect = Camera.main.GetComponent<Colorful.LookupFilter3D>();
        // The effect slider at 0 turns the effect off and saves 0; at 1 it turns the effect on and
        // saves 5, the index of the last lookup texture.
        Hud.camEffect.value = 0;
        Hud.UpdateEffect();
        Assert.False(effect.enabled);
        Assert.Equal(0, GamePlayerManager.GetInstance().getData().cameraEffect);
        Hud.camEffect.value = 1;
        Hud.UpdateEffect();
        Assert.True(effect.enabled);
        Assert.Equal(5, GamePlayerManager.GetInstance().getData().cameraEffect);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void Death_ReviveFor10Gems_OrByAd_RespawnsZombies_ThenGiveUp()
    {
        GamePlayer player = Play();
        Engine.Run(1.3f);
        AIController ai = Spawns.enemiesController[0];
        // A zombie 3 m ahead, so the revive can be seen pushing it back.
        ai.transform.position = new Vector3(0, 0, 3);
        // 150 damage on 100 health kills the player. The game UI and controls hide, the crosshair
        // is hidden, and two revives are left.
        player.mvControl.takeDamage(150);
        Assert.True(player.mvControl.isDead);
        Assert.True(DayScene.Dead.playerRevivorGO.activeSelf);
        Assert.False(DayScene.Dead.gameUIGO.activeSelf);
        Assert.False(DayScene.Dead.controlUIGO.activeSelf);
        Assert.Equal("2", DayScene.Dead.deadAmount.text);
        Assert.False(CrosshairController.Instance.crosshairShown);

        // A revive costs 10 gems (200 to 190), restores 100 health and sends the nearby zombie
        // back near the spawner at z = -30.
        DayScene.Dead.RevivePlayer();
        Assert.Equal(new[] { "190", "100" }, new[] { Hud.gemTexts[0].text, Hud.currentHealthText.text });
        Assert.False(player.mvControl.isDead);
        Assert.True(DayScene.Dead.gameUIGO.activeSelf);
        Assert.InRange(ai.transform.position.z, -31f, -29f);

        player.mvControl.takeDamage(150);
        Assert.Equal("1", DayScene.Dead.deadAmount.text);
        // The second death leaves one revive; the rewarded ad revives without spending gems.
        Hud.ShowRewardedAd();
        Engine.Step();
        Assert.False(player.mvControl.isDead);
        Assert.Equal(190, Wallet.getGem());

        // With no revives left, only the done button remains, and going home shows the results.
        player.mvControl.takeDamage(150);
        Assert.True(DayScene.Dead.doneGO.activeSelf);
        Assert.False(DayScene.Dead.playerRevivorGO.activeSelf);
        DayScene.Dead.GoHome();
        Assert.True(DayScene.Result.gameObject.activeSelf);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void Revive_WithoutTenGems_OpensTheStorePrompt_AndStaysDead()
    {
        GamePlayer player = Play();
        // Nine gems is one short of the 10 a revive costs.
        Wallet.Gem = 9;
        player.mvControl.takeDamage(150);
        DayScene.Dead.RevivePlayer();
        Assert.True(DayScene.Dead.headToStoreGO.activeSelf);
        Assert.True(DayScene.Dead.playerRevivorGO.activeSelf);
        Assert.True(player.mvControl.isDead);
        Assert.Equal(9, Wallet.getGem());
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void Quit_TalliesTheRunIntoGold_DoublesByAd_SavesTheBestDay_GoHomeReturnsToTheMenu()
    {
        // Three zombies die just before the quit and a fourth is still chasing.
        DayScene.Days[0] = DayScene.Day(1, 4, 100, 30);
        // Invincible, so the four chasers cannot end the run before the quit.
        Play().invincible = true;
        Engine.Run(7.5f);
        // After 7.5 s all four zombies are out, each with its own chase loop.
        Assert.Equal(4, Chases());
        Spawns.enemiesController[0].Die(HitType.HEAD);
        Spawns.enemiesController[1].Die(HitType.BODY);
        Spawns.enemiesController[2].Die(HitType.BODY);
        // Quit is called twice; afterwards gold stands at 208, which is 200 plus the run's 8
        // coins.
        Hud.Quit();
        Hud.Quit();
        Assert.Equal(208, Wallet.getGold());
        Engine.Run(3f);
        ResultPanel result = DayScene.Result;
        // Results: day 1, three kills, one head shot and 8 coins, marked as a new best, and the
        // player object is gone.
        Assert.Equal(new[] { "1", "3", "1", "8" }, new[] { result.daysSurvived.text, result.zombieKilled.text, result.headShot.text, result.CoinAmount.text });
        Assert.True(result.newGO.activeSelf);
        Assert.False(Object.FindObjectOfType<GamePlayer>());
        // The doubling ad pays another 8: gold reaches 216 and the panel shows 16 coins.
        result.doublePoints();
        Engine.Step();
        Assert.Equal(216, Wallet.getGold());
        Assert.Equal("16", result.CoinAmount.text);

        Hud.GoHome();
        // Waits up to 300 frames for the menu to load, then 10 s more. No chase loop outlives the
        // level, and best day 1 and 216 gold are in the save.
        for (int i = 0; i < 300 && SceneManager.GetActiveScene().name != "Main Menu"; i++)
        {
            Engine.Step();
        }
        Engine.Run(10f);
        Assert.Equal(0, Chases());
        Assert.Equal("1", MenuManagerUI.Instance.bestDay.text);
        SaveGameData save = PersistenceManager.GetInstance().Load();
        Assert.Equal(1, save.playerData.bestDay);
        Assert.Equal(216, save.resources.Gold);
        Assert.Empty(Exceptions);
    }
}
