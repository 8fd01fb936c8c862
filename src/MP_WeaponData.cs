/*
 * A serializable weapon entry that pairs a name and cost with its stats; it prints as its name.
 */
using UnityEngine;
using System;

[Serializable]
public class MP_WeaponData  {
    public string weaponName;
    public int weaponCost;
    public MP_WeaponInfo weaponInfo;
        public override string ToString()
    {
        return weaponName;
    }
}
