using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using AdvancedInspector;

/// <summary>
/// Base gun: holds ammo counts and reload timing, and pushes spread and kick values to the
/// crosshair and camera; subclasses supply the actual firing.
/// </summary>
public class MP_Gun : MonoBehaviour
{
	#region Tab 1 Variables
	[Tab(TabEnum.First)]public string weaponName;
	[Tab(TabEnum.First)]public bool fireWithCase = true;
	[Tab(TabEnum.First)] public bool loopReload;
	[Tab(TabEnum.First)] public bool force;
	[Tab(TabEnum.First)] public float reloadTime = 2.5f;
	[Tab(TabEnum.First)]public bool isShotGun = false;
	[Tab(TabEnum.First)] public bool isSniper = false;
	[Tab(TabEnum.First)]public LayerMask hitLayers;
	[Tab(TabEnum.First)]public int pellet = 8;
	[Tab(TabEnum.First)] public GunScript _MuzzleFlash;
	[Tab(TabEnum.First)]public Transform _CameraPoint;
	[Tab(TabEnum.First)]public Transform muzzlePoint;
	[Tab(TabEnum.First)]public GameObject projectile;
	[Tab(TabEnum.First)]public GameObject defaultHitParticle; 
	[Tab(TabEnum.First)] public GameObject bloodHitParticle;


	#endregion
	#region Tab 3 Variables
	[Tab(TabEnum.Third)] public float fireRate = 0.5f;
	[Tab(TabEnum.Third)] public Damage damage = new Damage();		//initialize the damage class
	[Tab(TabEnum.Third)]public ObscuredFloat projectileSpeed = 100f;

	[Tab(TabEnum.Third)]public bool infinteAmmo;
	[Tab(TabEnum.Third)]public ObscuredInt roundsLeft;
	[Tab(TabEnum.Third)]public ObscuredInt roundsPerClip = 50;
	[Tab(TabEnum.Third)]public ObscuredInt ammoReserve = 250;
	[Tab(TabEnum.Third)]public ObscuredInt BaseAmmoReserve = 250;
	#endregion

	protected bool isReloading;

	protected float nextFireTime;
	bool muzzleOn;
	bool scopeOn;
	protected bool breakFromReloading;
	protected IEnumerator<float> reloading;	// the running reload, for StopReloading
	int maxAmmoReserve;
	float minSpread; 		//minimum spread value
	float maxSpread;		//maximum spread amount
	float spreadIncreaseSpeed; //firing will increase the spread
	float spreadDecreaseSpeed;	//when not firing increasing the spread will decrease
	float kickAmount;
	protected float spreadPerShot;	//how much the gun spreads per shot

	protected ProjectileInfo bulletInfo = new ProjectileInfo();

	protected float weaponRange;	//how long the projectile lasts the range dictates the time based on the speed and distance = time
	int crossHairType;	//incrementing a corresponding integer will make a new crosshair so there's no need for a crosshair script
	protected float crossHairSize;
	CameraManager CamManager;
	MP_CharacterSystem chSystem;
	MP_WeaponManager _wepManager;
	public Transform playerTransfrom;

	protected virtual void Start()
	{
		// Starts with a full magazine; SetupWeapon later overwrites roundsPerClip and refills it
		// again.
		roundsLeft = roundsPerClip;
	}

	//fire the weapon
	public virtual bool Fire()
	{
		return false;
	}

	public virtual void ProxyFireOneShot(Vector3 camPos, Quaternion camRot, int _id){}

	public virtual Quaternion shotDirection(){
		return Quaternion.identity;
	}

	protected virtual void FireOneShot(){}

	public void ReloadGun()
	{
		if (!canReload ()) {
			Debug.Log ("HERE");
			return;
		}

		reloading = MovementEffects.Timing.RunCoroutine (Reload ());
	}

	public void StopReloading ()
	{
		MovementEffects.Timing.KillCoroutine (reloading);
		isReloading = false;
	}

	protected virtual IEnumerator<float> Reload()
	{
		if (isReloading)
		{
			yield break;
		}

		if (ammoReserve > 0 && roundsLeft != roundsPerClip) {  
			_wepManager.WeaponReload ();
			isReloading = true;
			// Taken before the wait; it is clamped to the reserve afterwards. With 30 per clip, 12
			// left and 10 in reserve, 18 are needed but only 10 move.
			int roundsNeeded = roundsPerClip - roundsLeft;    //need to get to full clip

			yield return MovementEffects.Timing.WaitForSeconds (reloadTime); 

			if (ammoReserve < roundsNeeded) {
				roundsNeeded = ammoReserve;	//not enough rounds to fill the entire clip so only
				//fill it up with reserved amount
			}
			//the gun gets fired before it can finish the reloading
			if (breakFromReloading) {
				isReloading = false;

				_wepManager.DoneReloading ();
				yield break;
			}

			// Total rounds are conserved: whatever enters the magazine leaves the reserve.
			roundsLeft += roundsNeeded;	
			ammoReserve -= roundsNeeded;
		}

		// Also reached when no reload was needed, so the manager is always told the reload is
		// done.
		isReloading = false;	
		_wepManager.DoneReloading();

	}

	public void CheckShot(){
	}

	public bool canReload (){

		return ammoReserve > 0; 
	}

	public bool canShoot()
	{
		return roundsLeft > 0;
	}

	public void changeSpread(float min,float max){

		// Values are subtracted, so positive arguments tighten the spread.
		maxSpread -= max;
		minSpread -= min;
	}

	public void changeSpreadSpeed(float spreaPShot){
		spreadPerShot -= spreaPShot;
		spreadIncreaseSpeed -= spreaPShot;
		// The decrease speed drops by 4 more than the other two values.
		spreadDecreaseSpeed -= (spreaPShot + 4);
	}

	public void DecreaseKick(float amount){
		kickAmount -= amount;
		// Keeps kick at no less than 0.1.
		kickAmount = Mathf.Max (new float[]{ kickAmount, 0.1f,kickAmount});
	}

	public void SetScope(){
		scopeOn = true;
	}

	//increases amount through the weapon script. The actual gun is in the weapon manager who calls the weapon script
	public void IncreaseDamage(int amount){

		// Sets the damage to the amount given rather than adding to it.
		damage.amount = amount;
		bulletInfo.damage.amount = damage.amount;
	}

	public void IncreaseMag(int amount){

		roundsPerClip += amount;
		// Raises the base reserve by half each call, e.g. 250 becomes 375, and then refills the
		// gun.
		BaseAmmoReserve += (int)(.5f * BaseAmmoReserve);
		GetAmmo ();

	}

	public void GetAmmo(){

		ammoReserve = BaseAmmoReserve;
		roundsLeft = roundsPerClip;
		// Makes any reload that is in progress end without moving rounds, since GetAmmo has
		// already filled both counts.
		breakFromReloading = true;
	}

	public void setupMuzzleScale(){
		_MuzzleFlash.transform.localScale = Vector3.one*(.45f);
	}

	public void ResetWeapon(){

		ammoReserve = BaseAmmoReserve;
		roundsLeft = roundsPerClip;
	}
		

	//set up the bulletInfo for assigning to the instanciated projectile
	public void SetupWeapon(MP_WeaponInfo _info, MP_CharacterSystem CS,MP_WeaponManager _man, 
		CameraManager _camManager, string _wepName)
	{
		bulletInfo.damage.amount = _info.DamageAmount;
		weaponName = _wepName;
		damage.amount = _info.DamageAmount;

		spreadPerShot = _info.spreadAmount;
		minSpread = _info.minSpread;
		maxSpread = _info.maxSpread;
		spreadIncreaseSpeed = _info.spreadIncreaseSpead;
		spreadDecreaseSpeed = _info.spreadDecreaseSpeed;

		crossHairSize = _info.crossHairSize;
		crossHairType = _info.crossHairType;
		// Reads projectileSpeed as set on the component; it is not taken from _info.
		bulletInfo.speed = projectileSpeed;
		kickAmount = _info.kickAmount;

		roundsPerClip = _info.roundPerClip;

		// Range shortened by 10; e.g. a range of 100 becomes 90.
		weaponRange = _info.range-10;//so there's no extra distance seen before the projectile dissapears

		force = _info.force;

		CamManager = _camManager;
		chSystem = CS;
		roundsLeft = roundsPerClip;
		_wepManager = _man;
		_CameraPoint = _camManager.GetPoint ();
		playerTransfrom = _man.transform;
	}

	public void ProxySetupWeapon(float wepRange,
		MP_WeaponManager _man, CameraManager _camManager, MP_CharacterSystem CS){

		weaponRange = wepRange-10;//so there's no extra distance seen before the projectile dissapears
		_CameraPoint = _camManager.GetPoint ();

		chSystem = CS;
		_wepManager = _man;
		playerTransfrom = _wepManager.transform;
	}

	public void SetAsActive(){
		InitializeCrossHair ();
		CheckShot ();
	}

	//size the dot according to the min spread
	public void InitializeCrossHair(){

		if (isSniper) {
			// Snipers get a much wider resting crosshair (+30 instead of +5) than other guns.
			CrosshairController.Instance.minSpread = minSpread + 30;
		} else {
			CrosshairController.Instance.minSpread = minSpread + 5;
		}

		CrosshairController.Instance.hold_MaxSpread = maxSpread;
		CrosshairController.Instance.maxSpread = maxSpread;
		CrosshairController.Instance.spreadSpeed = spreadIncreaseSpeed;
		CrosshairController.Instance.decreaseSpreadSpeed = spreadDecreaseSpeed;
		CrosshairController.Instance.crosshairSize = crossHairSize;
		CrosshairController.Instance.useMiddleTexture = scopeOn;
		CrosshairController.Instance.Aim_minSpreadHold = minSpread;

		if (isSniper) {
			CrosshairController.Instance.hold_minSpreadHold = minSpread + 30;
		} else {
			CrosshairController.Instance.hold_minSpreadHold = minSpread + 5;
		}

		// Must run after SetupWeapon, which assigns CamManager.
		CamManager.kickOffset = kickAmount;
	}

	protected void SetupBulletInfo(){

		bulletInfo.damage.amount = damage.amount;
	}
}
