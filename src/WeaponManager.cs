/*
 * Drives the active character's combat. Each frame it fires the current gun while the camera is
 * aiming, and throws one of two grenade kinds on key or touch input. Two flags gate these actions:
 * canFireGun is cleared during grenade throws and weapon switches, and canSwitchWeapon is cleared
 * during reloads and switches and also blocks grenades. For guns that use IK or a grip, these
 * actions turn the IK helper off and back on. setAnimHelper must supply the character root and the
 * IK helper first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AdvancedInspector;

// Master class for weapons on a characters disposal
public class WeaponManager : MonoBehaviour {

    [Group("Info", 0)]
    public List<Gun> allGuns;
    [Group("Info", 0)]
    public CameraManager _cam;
    [Group("Grenade", 1)]
    public List<GrenadeInfo> allGrenade;

    [Group("Info", 0)]
    public float firstWaitTime = 0.5f;                 // Must wait so user doesn't fire gun on spam button

    [Group("Info", 0)]
    public bool                                 canFireGun              = true; // enabled from locking on

    private bool                                canSwitchWeapon         = true;     // used for reloading and switching weapons

    /** .... Sound **/
    [Group("Sound", 0)]
    public AudioSource                          _source;

    [HideInInspector]
    public Gun                                  currentGun;
    private AnimationIK                         _animHelper;
    private Transform                           grenadePoint;

    private Transform                           charTransform;
    private CameraManager                       camController;
    private CharacterAnimator                   charAnimator;
    private CharacterSystem                     _charSystem;
    private MovementController                  _moveController;
    /// <summary>
    /// Reset to the current time on every frame the camera is not aiming, so the first shot after
    /// aiming starts waits firstWaitTime.
    /// </summary>
    private float                               nextFireTime;

    void Awake (){
        _moveController = GetComponent<MovementController>();
        charAnimator    = GetComponent<CharacterAnimator>();
    }

    void Start () {
        camController = Camera.main.GetComponent<CameraManager>();
        FillGrenade();
        // enable grenade UI
        for (int i = 0; i < 2; i++) {
            SceneHelper.GetInstance().grenadeAmount[i].text = allGrenade[i]._amount.ToString();
        }
    }


    public void FillGrenade () {
        allGrenade[0]._amount = 3;
        allGrenade[1]._amount = 3;
    }

    // Update is called once per frame
    void Update () {
        FireController();

        if ( Input.GetKeyDown(KeyCode.G) || TouchControlsKit.TCKInput.GetButtonDown("Grenade") ) {
            ThrowGrenade(0);
        }

        if ( Input.GetKeyDown(KeyCode.C) || TouchControlsKit.TCKInput.GetButtonDown("SoundGrenade") ) {
            ThrowGrenade(1);
        }
    }

    bool canThrowGrenade (int i) {
        // A throw needs at least one grenade left, the per-kind interval elapsed since its last
        // throw, and no reload or weapon switch in progress.
        return allGrenade[i]._amount > 0 && Time.time > allGrenade[i].lastThrowTime + allGrenade[i].interval   && canSwitchWeapon;
    }

    public void ThrowGrenade (int i) {
        if ( !canThrowGrenade(i) ) { return; }
        // The spawn point is the left-hand bone found under the character root that setAnimHelper
        // supplied.
        grenadePoint     = SearchHierarchyForBone(charTransform, "Character_LeftHand");
        if ( currentGun.GetComponent<WeaponHelper>().useIK || currentGun.GetComponent<WeaponHelper>().usingGrip ) {
            _animHelper.useIk = false;
        }
        // Firing stays blocked until throwGrenadeGO finishes, about 1.05 s later (0.65 s to the
        // release plus 0.4 s).
        canFireGun = false;
        allGrenade[i]._amount --;
        SceneHelper.GetInstance().grenadeAmount[i].text = allGrenade[i]._amount.ToString();
        allGrenade[i].lastThrowTime = Time.time;
        charAnimator.ThrowGrenade();
        StartCoroutine(throwGrenadeGO(allGrenade[i]._grenadeGO));
    }

    IEnumerator throwGrenadeGO(GameObject _go) {
        yield return new WaitForSeconds(0.65f);
        GameObject grenade          = Instantiate(_go, grenadePoint.position, Quaternion.identity);
        grenade.transform.position  = grenadePoint.position;
        grenade.transform.rotation  = Quaternion.identity;
        Grenade _grenade            = grenade.GetComponent<Grenade>();
        // The grenade always leaves at a speed of 650 along the camera's throw direction.
        Vector3 velocity            = CameraController.getThrowDirection().normalized * 650f;
        _grenade.Throw(velocity);
        yield return new WaitForSeconds(0.4f);
        canFireGun                  = true;
        if ( currentGun.GetComponent<WeaponHelper>().useIK || currentGun.GetComponent<WeaponHelper>().usingGrip ) {
            _animHelper.useIk           = true;
        }
    }


    void FireController () {
        bool fired          = false;
        if ( canFireGun && camController != null ) {
            if (camController.isAiming()) {
                // Example: aiming begins at t = 10.0, so nextFireTime is 10.0 and the first shot
                // can come after 10.5; while aiming continues, nextFireTime no longer moves, so
                // the timing of later shots is left to Gun.Fire.
                if ( Time.time > nextFireTime + firstWaitTime ) {
                    fired           = currentGun.Fire();           // returns true if bullet is thrown
                    if ( fired ) {
                        charAnimator.Fire();
                        _cam.Shoot();                           // recoil
                    }
                }
            } else {
                nextFireTime = Time.time;
            }
        }
    }

    void WeaponReload () {
        if ( currentGun.GetComponent<WeaponHelper>().useIK || currentGun.GetComponent<WeaponHelper>().usingGrip ) {
            _animHelper.useIk = false;
        }
        charAnimator.ReloadWeapon();
        // Looping reloads end on a 2 s timer through endReload; other guns wait for the animation
        // to call DoneReloading, which reopens switching.
        if ( currentGun.loopReload ) {            // for shotgun do it manually
            Invoke("endReload", 2.0f);
        }
        canSwitchWeapon = false;
        SoundManager.PlaySound(_source);
    }

    // shotgun only. hacky
    void endReload () {
        // Restarting the timer makes an aiming player wait firstWaitTime again before the next
        // pump shot.
        nextFireTime = Time.time;   // reset firetime for pump action
        charAnimator.endReloadWeapon();
    }

    // listener for animation end state for reloading
    public void DoneReloading(){
        if ( currentGun.GetComponent<WeaponHelper>().useIK || currentGun.GetComponent<WeaponHelper>().usingGrip ) {
            _animHelper.useIk = true;
        }
        canSwitchWeapon = true;
    }

    public bool isReloading () {
        return !canSwitchWeapon;
    }

    //.... Weapon Management
    public bool PerfectAmmoCount () {
        // True only when both guns 0 and 1 have a full reserve and a full clip.
        if ( allGuns[0].ammoReserve == allGuns[0].BaseAmmoReserve &&
             allGuns[0].roundsLeft == allGuns[0].roundsPerClip &&
             allGuns[1].ammoReserve == allGuns[1].BaseAmmoReserve &&
             allGuns[1].roundsLeft == allGuns[1].roundsPerClip) {
            return true;
        }
        return false;
    }

    // Grenade
    public bool hasAllGrenade () {
        // 3 is the full amount that FillGrenade and GiveGrenade set.
        return allGrenade[0]._amount == 3;
    }

    public bool hasSoundAllGrenade () {
        return allGrenade[1]._amount == 3;
    }

    public void GiveGrenade(int i) {
        allGrenade[i]._amount = 3;
        SceneHelper.GetInstance().grenadeAmount[i].text = allGrenade[i]._amount.ToString();
    }

    

    public void SelectWeapon(Gun _gun) {
        currentGun              = _gun;
        currentGun.SetAsActive();
        SwicthWeapon();                         // start timer for switch animation
        rephreshUI();
    }

    public void rephreshUI () {
        if ( currentGun.isShotGun ) {          // for shotgun
            // A shotgun displays shells rather than pellets, e.g. 24 rounds with 8 pellets per
            // shell shows 3.
            SceneHelper.GetInstance().currentAmmo.text  = (currentGun.roundsLeft / currentGun.pellet).ToString();
            SceneHelper.GetInstance().MaxAmmo.text      = (currentGun.ammoReserve / currentGun.pellet).ToString();
        } else {
            SceneHelper.GetInstance().currentAmmo.text  = currentGun.roundsLeft.ToString();
            SceneHelper.GetInstance().MaxAmmo.text      = currentGun.ammoReserve.ToString();
        }
    }

    public void SwicthWeapon () {
        StartCoroutine("SwicthWeaponIEnumerator");
    }

    public bool canSwitchGun () {
        return canSwitchWeapon;
    }

    IEnumerator SwicthWeaponIEnumerator () {
        if ( currentGun.GetComponent<WeaponHelper>().useIK || currentGun.GetComponent<WeaponHelper>().usingGrip ) {
            _animHelper.useIk = false;
        }
        // For 1.2 s after a switch, the gun cannot fire, switch again or throw a grenade.
        canSwitchWeapon         = false;
        canFireGun              = false;
        yield return new WaitForSeconds(1.2f);
        if ( currentGun.GetComponent<WeaponHelper>().useIK || currentGun.GetComponent<WeaponHelper>().usingGrip ) {
            _animHelper.useIk   = true;
        }
        canSwitchWeapon         = true;     // allow for switching guns or reloading again
        canFireGun              = true;
    }

    public Transform SearchHierarchyForBone(Transform current, string name) {
        // Depth-first search that returns the first node with the given name, the start node
        // included, or null.
        if (current.name == name) { return current; }
        foreach (Transform child in current) {
            Transform found = SearchHierarchyForBone(child, name);
            if (found != null) { return found; }
        }
        return null;
    }

    /// <summary>
    /// Must run before any grenade throw, reload or switch, because those use the character root
    /// and the IK helper stored here.
    /// </summary>
    public void setAnimHelper (AnimationIK _helper, Transform _tran, CharacterSystem _charS) {
        charTransform = _tran;
        _animHelper = _helper;
        _charSystem = _charS;
    }

}
