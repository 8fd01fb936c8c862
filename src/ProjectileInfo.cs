/*
 * Serializable bundle of projectile settings passed to Projectile.SetUp; Gun fills in only its
 * damage amount and speed.
 */
using System;
using UnityEngine;

[Serializable]
public class ProjectileInfo
{
    public GameObject owner;

    public string name=null;

    public Damage damage = new Damage();

    public bool usePool;
    public float force;
    public int maxPenetration;
    public float maxSpread;
    public float spread;
    public float speed;
    public float projectileLifeTime;
    public LayerMask layers;   
}
