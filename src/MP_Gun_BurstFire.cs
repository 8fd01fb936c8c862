/*
 * Fires in bursts: when not reloading, the clip has rounds and the fire-rate timer has passed, a
 * coroutine fires burstCount shots burstLag seconds apart.
 */
using UnityEngine;
using System.Collections;

public class MP_Gun_BurstFire : MP_Gun_Physical
{
	public int burstCount = 3;
	public float burstLag = 0.1f;

	public override bool Fire()
	{
		if (isReloading || !canShoot())
		{
			return false;
		}

		if (nextFireTime < Time.time)
		{
			StartCoroutine(BurstFire());

			nextFireTime = Time.time + fireRate;
			return true;
		}

		return false;

	}

	//fire the pellet at a time with a slight inverval
	IEnumerator BurstFire()
	{
		// Counting 1 through burstCount gives burstCount shots; with defaults, 3 shots 0.1 seconds
		// apart.
		int i = 1;
		while (i <= burstCount)
		{
			FireOneShot();
			yield return new WaitForSeconds(burstLag);
			i++;
		}
	}
}
