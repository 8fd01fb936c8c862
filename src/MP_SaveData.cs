/*
 * A serializable snapshot stored as JSON: the unlock lists plus the currently chosen character and
 * weapon.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class MP_SaveData {

    public List<MP_Weapon> weaponData;
    public List<MP_Character> characterData;

    public CharacterSceneInfo characterInfo;
    public WeaponSceneInfo weaponInfo;


}
