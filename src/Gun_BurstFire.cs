/*
 * Burst variant: each accepted trigger pull starts a Unity coroutine that fires burstCount shots,
 * burstLag seconds apart. fireRate counts from the start of the burst.
 */
using System.Collections;
 
using UnityEngine;

public class Gun_BurstFire : Gun_Physical
{
    public int burstCount = 3;
    public float burstLag = 0.1f;

    public override bool Fire()
    {
        if(isReloading || !canShoot())
        {
            return false;
        }
        if(nextFireTime < Time.time)
        {
           
            StartCoroutine(BurstFire());
            nextFireTime = Time.time + fireRate;
            return true;
        }
        return false;
    }

    IEnumerator BurstFire()
    {
        // FireOneShot checks roundsLeft itself, so once a burst empties the clip its remaining
        // shots fire nothing.
        for(int i = 1; i <= burstCount; i++)
        {
            FireOneShot();
            yield return new WaitForSeconds(burstLag);
        }
    }
}
