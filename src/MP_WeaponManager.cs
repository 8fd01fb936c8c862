/*
 * Drives one networked character's weapons with Photon: the owning client polls touch buttons each
 * frame to fire, switch weapons and throw grenades, and replays shots and reloads on other clients
 * through the FireSync and ProxyWeaponReload RPCs. Firing is gated by canFireGun, which the switch
 * and grenade coroutines clear for a fixed time while FireController keeps pulling nextFireTime
 * forward, so a short delay follows. IK on the animation helper is turned off for the same spans
 * when the gun uses IK or a grip. setAnimHelper must supply the character transform and helper
 * before a grenade, reload or switch.
 */
using System.Collections.Generic;
using UnityEngine;

using AdvancedInspector;
using System.Collections;

//This script runs on the Character

public class MP_WeaponManager : Photon.MonoBehaviour
{
	// All the possible guns that the player can have on
	[GroupAttribute("Info", 0)] public List<MP_Gun> allGuns;
    [GroupAttribute("Info", 0)] public CameraManager _cam;
    [GroupAttribute("Grenade", 1)]
    public List<GrenadeInfo> allGrenade;
    [GroupAttribute("Sound", 0)]
    public AudioSource _source;
    public MP_Gun currentGun;
    private AnimationIK _animHelper;
	
    private Transform grenadePoint; //grenade spawn point

	private Transform charTransform;
	private MP_CharacterAnimator charAnimator;
    private MP_MovementController _moveController;
    private MP_CharacterSystem charSystem;
	private float nextFireTime;
    private bool reloading;
    private bool isDead;

    private Vector3 proxyPos;
    private Quaternion proxyRot;

    [GroupAttribute("Info", 0)] public float firstWaitTime = 0.5f;

    //check if player can fire
    [GroupAttribute("Info", 0)] public bool canFireGun = true;

    private bool canSwitchWeapon = true;
    
	void Awake ()
	{
        _moveController = GetComponent<MP_MovementController>();
		charAnimator = GetComponent<MP_CharacterAnimator> ();
        charSystem = transform.parent.GetComponent<MP_CharacterSystem>();
    }

    void Start ()
	{

        if (photonView.isMine)
        {
            MP_SceneHelper.GetInstance().SetManager(_cam, charSystem);
        }

        FillGrenade();
    }

    public void FillGrenade() {
        allGrenade[0]._amount = 3;
        allGrenade[1]._amount = 3;
    }

    void Update ()
	{
        if (!photonView.isMine) {
            return;
        }

        //player can fire
        FireController ();

		// GetButton is true on every frame the button is held, so ToggleWeapon runs on each of
		// those frames, unlike the grenade buttons' GetButtonDown.
		if (TouchControlsKit.TCKInput.GetButton("Switch Weapon"))
		{
            charSystem.ToggleWeapon();
		}

        // The grenade buttons, polled as WeaponManager.Update does.
        if (TouchControlsKit.TCKInput.GetButtonDown("Grenade")) ThrowGrenade(0);
        if (TouchControlsKit.TCKInput.GetButtonDown("SoundGrenade")) ThrowGrenade(1);
    }

    /// <summary>
    /// Needs a grenade left, the slot's interval passed and no weapon switch running; with interval
    /// 2 and a throw at 10 s, the next is allowed after 12 s.
    /// </summary>
    private bool canThrowGrenade(int i) {
        return allGrenade[i]._amount > 0 && Time.time > allGrenade[i].lastThrowTime + allGrenade[i].interval && canSwitchWeapon;
    }

    public void ThrowGrenade(int i)
    {
        if (canThrowGrenade(i))
        {

            grenadePoint = SearchHierarchyForBone(charTransform, "Character_LeftHand");
            if (currentGun.GetComponent<WeaponHelper>().useIK || currentGun.GetComponent<WeaponHelper>().usingGrip)
            {
                _animHelper.useIk = false;
            }
            canFireGun = false;
            allGrenade[i]._amount--;
            allGrenade[i].lastThrowTime = Time.time;
            charAnimator.ThrowGrenade();
            StartCoroutine(throwGrenadeGO(allGrenade[i]._grenadeGO));
        }
    }

    private IEnumerator throwGrenadeGO(GameObject grenadePrefab) {
        // The grenade appears 0.65 s after the throw animation starts, and firing stays blocked
        // until 0.4 s later, 1.05 s in all.
        yield return new WaitForSeconds(0.65f);

        GameObject grenade = Instantiate(grenadePrefab, grenadePoint.position, Quaternion.identity) as GameObject;

        grenade.transform.position = grenadePoint.position;
        grenade.transform.rotation = Quaternion.identity;
        
        Grenade _grenade = grenade.GetComponent<Grenade>();

        Vector3 velocity =  CameraController.getThrowDirection().normalized * 650;

        _grenade.Throw (velocity);

        yield return new WaitForSeconds(0.4f);

        canFireGun = true;

        if (currentGun.GetComponent<WeaponHelper>().useIK || currentGun.GetComponent<WeaponHelper>().usingGrip)
        {
            _animHelper.useIk = true;
        }
    }

    //player will fire only if the gun is already available and also if 
    //the player has ammo in the gun 
    void FireController() {
        if(!photonView.isMine || isDead)
        {
            return;
        }
        bool _fired = false;
        if (canFireGun)
        {
            if (_cam != null)
            {
                if (_cam.isShootEnable())
                {
                    // Running needs 0.85 s after firing is allowed again and standing 0.05 s;
                    // after a switch ends at 5.0 s, a standing player can fire from about 5.05 s.
                    if (_moveController.isRunning)
                    {
                        firstWaitTime = 0.85f;
                    }
                    else
                    {
                        firstWaitTime = 0.05f;
                    }
                    // nextFireTime is not moved by a shot, so once the delay has passed the rate
                    // of fire is left to currentGun.Fire.
                    if (Time.time > nextFireTime + firstWaitTime && currentGun)
                    {
                        _fired = currentGun.Fire();

                        //bullet is fire
                        if (_fired)
                        {
                            GameRoomManager.GetInstance().UpdateCurrentWeaponAmmo();
                            proxyPos = _cam.transform.position;
                            proxyRot = currentGun.shotDirection();
                            photonView.RPC("FireSync", PhotonTargets.Others, new object[] { proxyPos, proxyRot });

                            charAnimator.Fire();
                            _cam.Shoot();
                        }
                    }
                }
            }
        }
        else
        {
            // While firing is blocked, nextFireTime follows the clock, so the wait in
            // firstWaitTime is counted from when blocking ends.
            nextFireTime = Time.time;
        }
	}

    [PunRPC]
    public void FireSync(Vector3 pos, Quaternion rot)
    {
        if (currentGun)
        {
            currentGun.ProxyFireOneShot(pos, rot, photonView.owner.ID);
        }
        charAnimator.Fire();
    }

    //controll weapon reload
    public void WeaponReload ()
	{
        if (isDead)
             return;
        photonView.RPC("ProxyWeaponReload", PhotonTargets.Others, new object[0]);
        if (currentGun.GetComponent<WeaponHelper>().useIK || currentGun.GetComponent<WeaponHelper>().usingGrip)
        {
            _animHelper.useIk = false;
        }
		charAnimator.ReloadWeapon ();
        if (currentGun.loopReload) {
            Invoke("endReload", 2.0f);
        }
        reloading = true;
        SoundManager.PlaySound(_source);

    }

    [PunRPC]
    public void ProxyWeaponReload()
    {
        if (!currentGun)
            return;

        charAnimator.ReloadWeapon();
        if (currentGun.loopReload)
        {
            Invoke("endReload", 2.0f);
        }
        SoundManager.PlaySound(_source);
    }

    private void endReload() {
        nextFireTime = Time.time;
        charAnimator.endReloadWeapon();
        reloading = false;
    }

    //will finish of the reload
    public void DoneReloading ()
	{
        if (currentGun.GetComponent<WeaponHelper>().useIK || currentGun.GetComponent<WeaponHelper>().usingGrip)
        {
            _animHelper.useIk = true;
        }
        GameRoomManager.GetInstance().UpdateCurrentWeapon();
        reloading = false;

    }

    public bool isReloading() {
        return reloading;
    }

    public MP_Gun getCurrentWeapon() {
        return currentGun;
    }

    public int getAmmo() {
        // Shotgun ammo is shown in shells: 24 rounds left with 8 pellets reads 3.
        if(currentGun.isShotGun){
            return (int)currentGun.roundsLeft / currentGun.pellet;
        }else{
            return (int)(currentGun.roundsLeft);
        }
    }

    public int getMaxAmmo() {
        if(currentGun.isShotGun){
            return (int)currentGun.ammoReserve / currentGun.pellet;
        }else{
            return (int)(currentGun.ammoReserve);
        }
    }

    //Set the Gun from weapon buttons
    public void SelectWeapon(MP_Gun _gun)
    {
        if (reloading) {
            currentGun.StopReloading();
            reloading = false;
        }

        currentGun = _gun;
        currentGun.SetAsActive();

		SwicthWeapon ();
        GameRoomManager.GetInstance().UpdateCurrentWeapon(this);
    }

    public void ProxySelectWeapon(MP_Gun _gun)
    {
        currentGun = _gun;
    }

    public void rephreshUI() {
    }
	 
	public void SwicthWeapon()
	{
        StartCoroutine("SwicthWeaponIEnumerator");
	}

    public bool canSwitchGun() {
        return canSwitchWeapon && !isDead && !_moveController.inAir();
    }

    /// <summary>
    /// For 1.2 s firing and grenades are blocked and canSwitchGun reports false; IK is switched off
    /// and on by whichever gun is current at each end.
    /// </summary>
    IEnumerator SwicthWeaponIEnumerator()
    {
        if (currentGun.GetComponent<WeaponHelper>().useIK || currentGun.GetComponent<WeaponHelper>().usingGrip)
        {
            _animHelper.useIk = false;
        }
        canSwitchWeapon = false;
        canFireGun = false;
        yield return new WaitForSeconds(1.2f);
        if (currentGun.GetComponent<WeaponHelper>().useIK || currentGun.GetComponent<WeaponHelper>().usingGrip)
        {
            _animHelper.useIk = true;
        }
        canSwitchWeapon = true;
        canFireGun = true;
    }

    public void ReloadWeapon () {
		currentGun.ReloadGun ();
	}

    public void ResetWeapon() {
        // Only the first two guns are reset, so allGuns must hold at least two.
        for (int i = 0; i < 2; ++i)
        {
            allGuns[i].ResetWeapon();
        }
    }

    public void Dead(bool _die) {
        isDead = _die;
    }

    /// <summary>
    /// Depth first, checking the node itself before its children; returns the first match, or null
    /// when no transform has that name.
    /// </summary>
    public Transform SearchHierarchyForBone(Transform current, string name)
    {
        if (current.name == name) return current;

        for (int i = 0; i < current.childCount; ++i)
        {
            Transform found = SearchHierarchyForBone(current.GetChild(i), name);
            
            if (found != null) return found;
        }

        return null;
    }

    public void setAnimHelper(AnimationIK _helper, Transform _tran)
    {
        charTransform = _tran;
        _animHelper = _helper;
    }


}
