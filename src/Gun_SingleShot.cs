 
/*
 * Fires once per trigger pull. It refuses while reloading, when clip and reserve are both empty,
 * or before fireRate has passed.
 */
using UnityEngine;

public class Gun_SingleShot : Gun_Physical
{
    public override bool Fire()
    {
        if(isReloading || !canShoot())
        {
            return false;
        }
        if (nextFireTime < Time.time)
        {
            FireOneShot();
            nextFireTime = Time.time + fireRate;
            return true;
        }
        return false;
    }

}
