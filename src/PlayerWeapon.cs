/*
 * Adds a GameObject reference to the serializable Weapon data.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerWeapon : Weapon
{
    public GameObject weaponGO;
}
