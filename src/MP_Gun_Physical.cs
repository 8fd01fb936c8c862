using System.Collections.Generic;
using MovementEffects;
using UnityEngine;

/// <summary>
/// Multiplayer raycast gun. The owner's shot damages the player behind a hit MP_HitBox that is no
/// team mate through MP_DamageManager.DamageLocalRemotePlayer; a remote copy replays the shot for
/// show only. As in Gun_Physical, a hit lands after the travel time at 350 units/s and the bullet
/// is a visual.
/// </summary>
public class MP_Gun_Physical : MP_Gun
{
    // One round per pull, or a pellet round each for a shotgun, at most once every fireRate seconds.
    public override bool Fire()
    {
        if (isReloading || !canShoot())
        {
            return false;
        }

        if (nextFireTime < Time.time)
        {
            int shots = isShotGun ? pellet : 1;
            for (int i = 0; i < shots; i++)
            {
                FireOneShot();
            }
            nextFireTime = Time.time + fireRate;
            return true;
        }
        return false;
    }

    protected override void FireOneShot()
    {
        if (roundsLeft <= 0)
        {
            return;
        }

        breakFromReloading = false;
        ShowMuzzle();
        CrosshairController.Instance.Spread(spreadPerShot);

        _CameraPoint.localEulerAngles = SprayDirection();
        Shoot(_CameraPoint.position, _CameraPoint.forward, true);

        if (!infinteAmmo)
        {
            roundsLeft--;
            if (roundsLeft <= 0)
            {
                reloading = Timing.RunCoroutine(Reload());
            }
        }
    }

    public override Quaternion shotDirection()
    {
        return _CameraPoint.rotation;
    }

    public override void ProxyFireOneShot(Vector3 camPos, Quaternion camRot, int _id)
    {
        ShowMuzzle();
        bulletInfo.speed = projectileSpeed;
        Shoot(camPos, camRot * Vector3.forward, false);
    }

    void ShowMuzzle()
    {
        if (fireWithCase)
            _MuzzleFlash.ShootWithCase();
        else
            _MuzzleFlash.ShootGun();
    }

    // Pitch and yaw offsets in degrees; a currentSpread of 20 gives at most 3 degrees each way.
    Vector3 SprayDirection()
    {
        Vector2 spray = Random.insideUnitSphere;
        return new Vector3(spray.x, spray.y) * CrosshairController.Instance.currentSpread * 0.15f;
    }

    void Shoot(Vector3 origin, Vector3 direction, bool isOwner)
    {
        GameObject bullet = Instantiate(projectile, muzzlePoint.position, muzzlePoint.rotation) as GameObject;
        Projectile _bullet = bullet.GetComponent<Projectile>();
        _bullet.SetUp(bulletInfo);
        _bullet.Send(direction);

        RaycastHit hit;
        float sendTime = 0;
        MP_HitBox hitBox = null;
        bool didHit = Physics.Raycast(origin, direction, out hit, weaponRange, hitLayers);
        if (didHit)
        {
            sendTime = (transform.position - hit.point).magnitude / 350f;
            hitBox = hit.transform.GetComponent<MP_HitBox>();
        }
        Timing.RunCoroutine(SendBullet(sendTime, hit, didHit, hitBox, bullet, isOwner));
    }

    IEnumerator<float> SendBullet(float time, RaycastHit hit, bool didHit, MP_HitBox hitBox, GameObject bullet, bool isOwner)
    {
        yield return Timing.WaitForSeconds(time);

        if (!didHit)
        {
            Destroy(bullet, 0.5f);
            yield break;
        }

        if (hitBox != null)
        {
            if (isOwner && !hitBox.teamMate)
            {
                // Head 1.75x, body 1x, legs and shins 0.6x, truncated; read when the hit lands.
                int amount = bulletInfo.damage.amount;
                amount = hitBox.bodyPart == MP_HitType.HEAD ? (int)(amount * 1.75f) : hitBox.bodyPart == MP_HitType.BODY ? amount : (int)(amount * 0.6f);
                hitBox._damageManager.DamageLocalRemotePlayer(playerTransfrom.position, amount, weaponName, hitBox.bodyPart == MP_HitType.HEAD);
            }
            Destroy(Instantiate(bloodHitParticle, hit.point, Quaternion.LookRotation(hit.normal)), 2f);
        }
        else
        {
            Destroy(Instantiate(defaultHitParticle, hit.point + transform.forward / 5f, Quaternion.LookRotation(hit.normal, Vector3.up)), 2f);
        }
        Destroy(bullet);
    }
}
