/*
 * Base weapon for the concrete guns. It keeps clip and reserve counts, spread and kick values and
 * reload state, while subclasses supply Fire and FireOneShot. SetupWeapon copies stats from a
 * WeaponInfo and stores the CharacterSystem, WeaponManager and main-camera CameraManager that
 * reloading, ammo checks and crosshair setup call into. A reload runs as a MovementEffects Timing
 * coroutine: it waits reloadTime, moves rounds from reserve into the clip, reports to
 * CharacterSystem and WeaponManager, and rewrites the ammo text on SceneHelper. GetAmmo refills
 * both counts and makes any reload in progress end without adding rounds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MovementEffects;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Gun and ProjectileInfo each hold their own Damage instance; SetupWeapon, IncreaseDamage and
/// SetupBulletInfo copy the gun's amount into bulletInfo.
/// </summary>
[Serializable]
public class Damage
{
    public int amount;
}

public class Gun : UnityEngine.MonoBehaviour
{
    [AdvancedInspector.Tab(TabEnum.First)]
    public UnityEngine.GameObject muzzleGO;
    [AdvancedInspector.Tab(TabEnum.First)]
    public UnityEngine.Transform muzzlePoint;
    [AdvancedInspector.Tab(TabEnum.First)]
    public string weaponName;
    [AdvancedInspector.Tab(TabEnum.First)]
    public WeaponType typeOfWeapon;
    [AdvancedInspector.Tab(TabEnum.First)]
    public bool fireWithCase = true;
    [AdvancedInspector.Tab(TabEnum.First)]
    public bool loopReload;
    [AdvancedInspector.Tab(TabEnum.First)]
    public float fireRate = 0.5f;
    [AdvancedInspector.Tab(TabEnum.First)]
    public Damage damage = new Damage();
    [AdvancedInspector.Tab(TabEnum.First)]
    public UnityEngine.LayerMask hitLayers;

    /// <summary>
    /// Sets how long ShowMuzzle keeps muzzleGO active.
    /// </summary>
    [AdvancedInspector.Tab(TabEnum.First)]
    public ObscuredFloat muzzleTime = 0.1f;

    [AdvancedInspector.Tab(TabEnum.Third)]
    public bool infinteAmmo = false;
    [AdvancedInspector.Tab(TabEnum.Third)]
    public ObscuredFloat projectileSpeed = 100;
    [AdvancedInspector.Tab(TabEnum.Third)]
    public ObscuredInt roundsPerClip = 50;
    [AdvancedInspector.Tab(TabEnum.Third)]
    public ObscuredInt ammoReserve = 250;
    /// <summary>
    /// The reserve size that GetAmmo restores; IncreaseMag raises it by half.
    /// </summary>
    [AdvancedInspector.Tab(TabEnum.Third)]
    public ObscuredInt BaseAmmoReserve = 250;
    /// <summary>
    /// Rounds in the current clip; Start and SetupWeapon fill it to roundsPerClip.
    /// </summary>
    [AdvancedInspector.Tab(TabEnum.Third)]
    public ObscuredInt roundsLeft;
    [AdvancedInspector.Tab(TabEnum.Third)]
    public float reloadTime = 2.5f;

    /// <summary>
    /// True for the whole reloadTime wait. The subclasses' Fire refuses to shoot while it is set,
    /// and Reload returns at once if it is already set.
    /// </summary>
    protected bool isReloading;

    [AdvancedInspector.Tab(TabEnum.Second)]
    public bool force = false;

    [AdvancedInspector.Tab(TabEnum.Five)]
    public bool isShotGun = false;
    /// <summary>
    /// Divisor for the shotgun's on-screen ammo text, so the clip and reserve are shown in shots
    /// rather than single rounds.
    /// </summary>
    [AdvancedInspector.Tab(TabEnum.Five)]
    public int pellet = 8;
    protected float nextFireTime;
    private bool muzzleOn;
    private bool scopeOn;

    /// <summary>
    /// GetAmmo sets this flag and every shot in Gun_Physical clears it. If it is still set when a
    /// reload's wait ends, that reload moves no rounds.
    /// </summary>
    protected bool breakFromReloading;

    private int maxAmmoReserve;

    private float minSpread;
    private float maxSpread;
    private float spreadIncreaseSpeed;
    private float spreadDecreaseSpeed;
    private float kickAmount;
    protected float spreadPerShot;
    protected float weaponRange;

    private int crossHairType;
    protected float crossHairSize;
    private CameraManager CamManager;

    protected ProjectileInfo bulletInfo = new ProjectileInfo();

    private CharacterSystem chSystem;
    private WeaponManager _wepManager;
    // Start is called before the first frame update
    protected virtual void Start()
    {
        roundsLeft = roundsPerClip;
    }

    #region Fire
    public virtual bool Fire()
    {
        return false;
    }
    protected virtual void FireOneShot()
    {

    }

    /// <summary>
    /// Because of muzzleOn, a call made while the flash is already showing does nothing.
    /// </summary>
    protected virtual IEnumerator ShowMuzzle()
    {
        if (muzzleOn)
            yield break;

        muzzleOn = true;
        muzzleGO.SetActive(true);
        yield return new UnityEngine.WaitForSeconds(muzzleTime);

        muzzleGO.SetActive(false);
        muzzleOn = false;
    }

    #endregion

    #region Reload Gun
    /// <summary>
    /// Refuses only when clip and reserve are both empty; Reload makes the remaining checks.
    /// </summary>
    public void ReloadGun()
    {
        if (!canShoot())
            return;

        Timing.RunCoroutine(Reload());
    }
    /// <summary>
    /// Example: with roundsPerClip 30, roundsLeft 5 and ammoReserve 10, roundsNeeded starts at 25.
    /// After the wait it is capped to 10, leaving 15 in the clip and 0 in reserve. The cap is
    /// applied after the wait, so changes to the reserve during the wait are taken into account.
    /// </summary>
    protected virtual IEnumerator<float> Reload()
    {
        if (isReloading)
            yield break;

        if(ammoReserve > 0 && roundsLeft != roundsPerClip)
        {
            // Unity's SendMessageUpwards calls WeaponReload on components of this object and of
            // its parents.
            SendMessageUpwards("WeaponReload");
            chSystem.Reloading(true);
            
            isReloading = true;

            int roundsNeeded = roundsPerClip - roundsLeft;

            yield return Timing.WaitForSeconds(reloadTime);

            if (ammoReserve < roundsNeeded)
                roundsNeeded = ammoReserve;


            // A GetAmmo refill during the wait has already filled clip and reserve and sent
            // Reloading(false), so adding rounds here would count them twice.
            if (breakFromReloading)
            {
                isReloading = false;
                _wepManager.DoneReloading();
                yield break;
            }

            roundsLeft += roundsNeeded;
            ammoReserve -= roundsNeeded;

        }
        // Also reached when no reload was needed, so WeaponManager is told reloading is done in
        // every case except the early exit on isReloading.
        chSystem.Reloading(false);
        isReloading = false;
        _wepManager.DoneReloading();

        // Integer division: 16 rounds with pellet 8 shows as 2.
        if (isShotGun)
        {
            SceneHelper.GetInstance().currentAmmo.text = ((int)roundsLeft / pellet).ToString();
            SceneHelper.GetInstance().MaxAmmo.text = ((int)ammoReserve / pellet).ToString();
        }
        else
        {
            SceneHelper.GetInstance().currentAmmo.text = roundsLeft.ToString();
            SceneHelper.GetInstance().MaxAmmo.text = ammoReserve.ToString();
        }
    }
    #endregion

    #region Check Stats
    /// <summary>
    /// The out-of-ammo state is cleared only when no reload is running; during a reload it is left
    /// as it was.
    /// </summary>
    public void CheckShot()
    {
        if(ammoReserve == 0 && roundsLeft == 0)
        {
            chSystem.OutofAmmo(true);
        }else if(!isReloading)
        {
            chSystem.OutofAmmo(false);
        }
    }
    public bool canShoot()
    {
        return ammoReserve > 0 || roundsLeft > 0;
    }
    #endregion

    #region Gun Parameters
    /// <summary>
    /// Subtracts from the current spreads, so positive arguments narrow the crosshair; the new
    /// values reach the crosshair on the next InitializeCrossHair.
    /// </summary>
    public void changeSpread(float min, float max)
    {
        maxSpread -= max;
        minSpread -= min;
    }
    /// <summary>
    /// A single value lowers the per-shot spread and the decrease speed, and raises the increase
    /// speed.
    /// </summary>
    public void changeSpreadSpeed(float spreaPShot)
    {
        spreadPerShot -= spreaPShot;
        spreadIncreaseSpeed += spreaPShot;
        spreadDecreaseSpeed -= spreaPShot;
    }
    /// <summary>
    /// Mathf.Max keeps the result at 0.1 or higher.
    /// </summary>
    public void DecreaseKick(float amount)
    {
        kickAmount -= amount;
        kickAmount = UnityEngine.Mathf.Max(new float[] { kickAmount, 0.1f, kickAmount });
    }
    public void SetScope()
    {
        scopeOn = true;
    }
    /// <summary>
    /// Replaces the damage value instead of adding to it, and copies it into bulletInfo so shots
    /// fired afterwards carry it.
    /// </summary>
    public void IncreaseDamage(int amount)
    {
        damage.amount = amount;
        bulletInfo.damage.amount = damage.amount;
    }
    /// <summary>
    /// Grows the clip and raises BaseAmmoReserve by half (250 becomes 375), then GetAmmo refills
    /// the clip and reserve to the new sizes.
    /// </summary>
    public void IncreaseMag(int amount)
    {
        roundsPerClip += amount;
        BaseAmmoReserve += (int)(0.5f * BaseAmmoReserve);
        GetAmmo();
        if (isShotGun)
        {
            SceneHelper.GetInstance().currentAmmo.text = ((int)roundsLeft / pellet).ToString();
            SceneHelper.GetInstance().MaxAmmo.text = ((int)ammoReserve / pellet).ToString();
        }
        else
        {
            SceneHelper.GetInstance().currentAmmo.text = roundsLeft.ToString();
            SceneHelper.GetInstance().MaxAmmo.text = ammoReserve.ToString();
        }
    }
    /// <summary>
    /// Needs chSystem from SetupWeapon. Setting breakFromReloading makes a pending reload finish
    /// without adding rounds on top of this refill.
    /// </summary>
    public void GetAmmo()
    {
        
        ammoReserve = BaseAmmoReserve;
        roundsLeft = roundsPerClip;
        chSystem.Reloading(false);
        chSystem.OutofAmmo(false);

        breakFromReloading = true;
    }
    /// <summary>
    /// chSystem, _wepManager and CamManager stay null until this runs, and reloading, GetAmmo,
    /// CheckShot and SetAsActive all use them. The stored range is 10 units shorter than
    /// WeaponInfo's: a range of 100 gives a raycast reach of 90.
    /// </summary>
    public void SetupWeapon(WeaponInfo _info, CharacterSystem characterSystem, WeaponManager weaponManager)
    {
        bulletInfo.damage.amount = _info.DamageAmount;
        damage.amount = _info.DamageAmount;
        spreadPerShot = _info.spreadAmount;
        minSpread = _info.minSpread;
        maxSpread = _info.maxSpread;
        spreadIncreaseSpeed = _info.spreadIncreaseSpead;
        spreadDecreaseSpeed = _info.spreadDecreaseSpeed;
        crossHairSize = _info.crossHairSize;
        crossHairType = _info.crossHairType;
        // The speed comes from the inspector's projectileSpeed, not from WeaponInfo.
        bulletInfo.speed = projectileSpeed;
        kickAmount = _info.kickAmount;
        roundsPerClip = _info.roundPerClip;
        weaponRange = _info.range - 10;
        force = _info.force;

        CamManager = UnityEngine.Camera.main.GetComponent<CameraManager>();
        chSystem = characterSystem;
        roundsLeft = roundsPerClip;
        _wepManager = weaponManager;
    }
    /// <summary>
    /// Pushes this gun's spread, size and kick into the shared CrosshairController and
    /// CameraManager, which hold only one set of values at a time.
    /// </summary>
    public void SetAsActive()
    {
        InitializeCrossHair();
        CheckShot();
    }
    public void InitializeCrossHair()
    {
        CrosshairController.Instance.minSpread = minSpread;
        CrosshairController.Instance.maxSpread = maxSpread;
        CrosshairController.Instance.spreadSpeed = spreadIncreaseSpeed;
        CrosshairController.Instance.decreaseSpreadSpeed = spreadDecreaseSpeed;
        CrosshairController.Instance.crosshairSize = crossHairSize;
        CrosshairController.Instance.useMiddleTexture = scopeOn;
        CamManager.kickOffset = kickAmount;
    }
    #endregion
    /// <summary>
    /// Lets subclasses copy a changed damage.amount into bulletInfo.
    /// </summary>
    protected void SetupBulletInfo()
    {
        bulletInfo.damage.amount = damage.amount;
    }
}
