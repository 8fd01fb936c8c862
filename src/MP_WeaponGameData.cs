/*
 * A plain holder for a list of weapon entries, not marked Serializable.
 */
using System.Collections.Generic;
using UnityEngine;

public class MP_WeaponGameData {
    public List<MP_WeaponData> weaponGameData;
}
