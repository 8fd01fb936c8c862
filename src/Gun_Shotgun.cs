 
/*
 * Fires pelletCount pellets per trigger pull, each through FireOneShot, so every pellet uses a
 * round and gets its own spray and raycast.
 */
using UnityEngine;

public class Gun_Shotgun : Gun_Physical
{
    public int pelletCount = 8;

    public override bool Fire()
    {
        if (isReloading || !canShoot())
        {
            return false;
        }

        if (nextFireTime < Time.time)
        {
            for (int i = 0; i < pelletCount; i++)
            {
                FireOneShot();
            }
            nextFireTime = Time.time + fireRate;
            return true;
        }
        return false;
    }

}
