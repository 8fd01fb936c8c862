/*
 * Concrete gun whose hits are settled by a raycast, with a pooled projectile launched alongside.
 * FireOneShot plays the muzzle flash, widens the crosshair, takes a bullet from the pool and calls
 * FireBullet. FireBullet tilts _CameraPoint by a random spray, launches the bullet and raycasts in
 * the same direction. SendBullet then waits roughly the travel time, applies hit-box damage or
 * spawns an impact effect, and returns the bullet to the pool. Bullets and both kinds of effect
 * are instantiated until their pool size is reached and reused after that; effects come back after
 * two seconds.
 */
using System.Collections.Generic;
using System.Collections;
using MovementEffects;
using UnityEngine;
using System;

public class Gun_Physical : Gun
{
    [AdvancedInspector.Tab(TabEnum.First)]
    public GunScript _MuzzleFlash;

    [AdvancedInspector.Tab(TabEnum.First)]
    public Transform _CameraPoint;

    [AdvancedInspector.Tab(TabEnum.First)]
    public GameObject projectile;

    [AdvancedInspector.Tab(TabEnum.Four)]
    public GameObject defaultHitParticle;

    [AdvancedInspector.Tab(TabEnum.Four)]
    public GameObject bloodHitParticle;

    /// <summary>
    /// Holds bullets given back by freeBullet until they are reused; Start replaces it with an
    /// empty list.
    /// </summary>
    [AdvancedInspector.Tab(TabEnum.Four)]
    public List<GameObject> freeBulletPool;

    [AdvancedInspector.Tab(TabEnum.Four)]
    public List<GameObject> freehitFXPool;

    [AdvancedInspector.Tab(TabEnum.Four)]
    public List<GameObject> freebloodFXPool;

    /// <summary>
    /// How many of each pooled object have been instantiated; once a count reaches its pool amount,
    /// new requests are served only from the free lists.
    /// </summary>
    private int bulletSpawnAmount;
    private int fxSpawnAmount;
    private int fxBloodSpawnAmount;

    [AdvancedInspector.Tab(TabEnum.Four)]
    public int bulletPoolAmount = 10;

    [AdvancedInspector.Tab(TabEnum.Four)]
    public int fxPoolAmount = 15;


    protected override void Start()
    {
        base.Start();

        freeBulletPool = new List<GameObject>();
        freebloodFXPool = new List<GameObject>();
        freehitFXPool = new List<GameObject>();
        bulletSpawnAmount = 0;
        fxSpawnAmount = 0;
        fxBloodSpawnAmount = 0;


    }
    protected override void FireOneShot()
    {
        if(roundsLeft > 0)
        {
            Vector3 position = muzzlePoint.position;
            Quaternion rotation = muzzlePoint.rotation;
            // Firing clears the flag, so a later reload adds rounds again.
            breakFromReloading = false;
            
            if (fireWithCase)
                _MuzzleFlash.ShootWithCase();
            else
                _MuzzleFlash.ShootGun();

            CrosshairController.Instance.Spread(spreadPerShot);
            
            // With every pooled bullet still out the shot fires without one; the raycast still hits.
            GameObject bullet = GetBullet(position, rotation);
            if (bullet != null)
            {
                bullet.name = projectile.name;
                bullet.GetComponent<Projectile>().SetUp(bulletInfo);
                FireBullet(bullet.GetComponent<Projectile>());
            }
            else
            {
                FireBullet(null);
            }

            // Each call spends one round. When the clip reaches zero a reload starts at once, and
            // Reload itself checks whether any reserve is left.
            if (!infinteAmmo)
            {
                roundsLeft--;
                if (roundsLeft <= 0)
                {
                    Timing.RunCoroutine(Reload());
                }
            }
               

            CheckShot();
        }
        
        
        // The ammo text is refreshed even when the clip was empty and nothing fired.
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
    /// insideUnitSphere is cut down to its x and y and scaled by the crosshair's current spread. A
    /// spread of 20 gives up to 3 degrees of tilt each way around x and y.
    /// </summary>
    private Vector3 SprayDirection()
    {
        Vector2 value = UnityEngine.Random.insideUnitSphere;

        return new Vector3(value.x, value.y) * CrosshairController.Instance.currentSpread * 0.15f;
    }

    #region Physical Bullets
    /// <summary>
    /// The spray is written onto _CameraPoint itself, so its forward is the shot direction for both
    /// the projectile and the raycast.
    /// </summary>
    private void FireBullet(Projectile _bullet)
    {

        _CameraPoint.localEulerAngles = SprayDirection();
        RaycastHit hit;
        Vector3 direction = _CameraPoint.forward;
        if (_bullet != null)
        {
            _bullet.Send(direction);
        }

        float sendTime = 0;
        bool shootRay = Physics.Raycast(_CameraPoint.position, _CameraPoint.forward, out hit, weaponRange, hitLayers);
        if (shootRay)
        {
            // The delay assumes travel at 350 units per second from the gun, so a hit 70 units
            // away lands after 0.2 s. A miss uses no delay.
            sendTime = Mathf.Abs((transform.position - hit.point).magnitude) / 350f;
        }
        Timing.RunCoroutine(SendBullet(sendTime, hit, shootRay, _bullet));
    }
    void freeBullet(GameObject _bullet)
    {
        _bullet.SetActive(false);
        freeBulletPool.Add(_bullet);
    }

    /// <summary>
    /// Damage waits until the bullet would arrive; after a miss the bullet is held for another half
    /// second before it returns to the pool.
    /// </summary>
    private IEnumerator<float> SendBullet(float time, RaycastHit hit, bool didHit, Projectile _bullet)
    {
        yield return Timing.WaitForSeconds(time);

        if (!didHit)
        {
            yield return Timing.WaitForSeconds(0.5f);
            if (_bullet != null)
            {
                freeBullet(_bullet.gameObject);
            }
            yield break;
        }

        HitBox _hitBox = hit.transform.GetComponent<HitBox>();
        // A HitBox sends damage and the hit reaction to its parent Health and AI; any other
        // surface gets only an impact effect.
        if (hit.transform.GetComponent<HitBox>() != null)
        {
            Health hitHealth = _hitBox.parentHealth;

            int damageAmount = bulletInfo.damage.amount;

            // Head hits deal 1.75 times the damage, body hits the full amount and anything else
            // 0.6 times, truncated: 40 damage becomes 70, 40 or 24.
            damageAmount = _hitBox.hitType == HitType.HEAD ? (int)(damageAmount*1.75f): _hitBox.hitType == HitType.BODY ? damageAmount : (int)(damageAmount * 0.6f);

            AIController _ai = _hitBox.parentAI;
            _ai.TakeHit(_hitBox.hitDir, _hitBox.hitType, force);

            hitHealth.takeDamage(damageAmount, hit.point, hit.normal, GetBloodFX(), _hitBox.hitType);


        }
        else
        {
            Vector3 direction = hit.normal;
            Vector3 hitPoint = hit.point;
            // The effect is placed a fifth of a unit from the hit point along the gun's forward.
            Vector3 pos = hitPoint + transform.forward / 5f;
            Quaternion rot = Quaternion.LookRotation(direction, Vector3.up);

            GetFX(pos, rot);
        }
        if (_bullet != null) 
        {        
            freeBullet(_bullet.gameObject);
        }else
        {
            Debug.LogError("NO BULLET. Pooling fucked");
        }
    }

    #endregion

    /// <summary>
    /// Instantiates bullets until bulletPoolAmount exist, then hands out the returned bullets in
    /// the order they came back.
    /// </summary>
    private GameObject GetBullet(Vector3 pos, Quaternion rot)
    {
        if (bulletSpawnAmount < bulletPoolAmount)
        {
            GameObject bullet = Instantiate(projectile, pos, rot) as GameObject;
            bulletSpawnAmount++;
            return bullet;
        }
        else
        {
            if (freeBulletPool.Count > 0)
            {
                GameObject bullet = freeBulletPool[0];
                freeBulletPool.Remove(bullet);

                bullet.transform.position = pos;
                bullet.transform.rotation = rot;
                bullet.SetActive(true);

                return bullet;
            }
        }
        Debug.LogError("No Free BULLET...probably error");
        return default;

    }

    /// <summary>
    /// Every effect handed out is scheduled to return after 2 s. With the default pool of 15, a
    /// sixteenth blood hit within that time gets null.
    /// </summary>
    private GameObject GetBloodFX()
    {
        if (fxBloodSpawnAmount < fxPoolAmount)
        {
            GameObject fx = Instantiate(bloodHitParticle, Vector3.zero, Quaternion.identity) as GameObject;

            fxBloodSpawnAmount++;
            Timing.RunCoroutine(FreeFX(fx, true));
            return fx;
        }
        else
        {
            if (freebloodFXPool.Count > 0)
            {
                GameObject fx = freebloodFXPool[0];
                freebloodFXPool.Remove(fx);
                fx.SetActive(true);
                Timing.RunCoroutine(FreeFX(fx, true));
                return fx;

            }
        }
        Debug.LogError("No Free FX...probably error");
        return default;
    }

    /// <summary>
    /// Works like GetBloodFX, but a reused hit effect is moved to the new position and rotation
    /// before it is shown.
    /// </summary>
    private GameObject GetFX(Vector3 pos, Quaternion rot)
    {
        if (fxSpawnAmount < fxPoolAmount)
        {
            GameObject fx = Instantiate(defaultHitParticle, pos, rot) as GameObject;
            fxSpawnAmount++;
            Timing.RunCoroutine(FreeFX(fx, false));
            return fx;

        }
        else
        {
            if (freehitFXPool.Count > 0)
            {
                GameObject fx = freehitFXPool[0];
                freehitFXPool.Remove(fx);

                fx.transform.position = pos;
                fx.transform.rotation = rot;
                fx.SetActive(true);
                Timing.RunCoroutine(FreeFX(fx, false));

                return fx;
            }
        }
        Debug.LogError("No Free FX...probably error");
        return default;
    }

    /// <summary>
    /// Returns the effect after a fixed 2 s, whatever the particle's own length.
    /// </summary>
    IEnumerator<float> FreeFX(GameObject _fx, bool blood)
    {
        yield return Timing.WaitForSeconds(2f);
        if (blood)
        {
            freebloodFXPool.Add(_fx);
        }
        else
        {
            freehitFXPool.Add(_fx);
        }
        _fx.SetActive(false);
    } 
}
