/*
 * Serializable per-weapon tuning values, grouped by inspector headers into gun behaviour,
 * displayed info figures, camera kick and crosshair spread. The class only holds data; how each
 * value is used is decided by the code that reads it.
 */
using System;
using UnityEngine;

[Serializable]
public class MP_WeaponInfo
{
    [Header("Gun Info")]
    public bool force;
    public int pellet;
    public int DamageAmount;
    public int roundPerClip;
    public int maxAmmo;
    public float mobility;
    public float range;
    public float fireRate;

    [Header("Info")]
    public int infoDamageAmount;
    public float infoAccuracy;
    
    [Header("Camera Info")]
    public float kickAmount;

    [Header("CrossHair Info")]
    public float crossHairSize;
    public int crossHairType;
    public float minSpread;
    public float maxSpread;
    public float spreadAmount;
    public float spreadIncreaseSpead;
    public float spreadDecreaseSpeed;
}
