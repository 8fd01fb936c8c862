/*
 * Inspector links from one body-part hit region to its character and team.
 */
using UnityEngine;

public class MP_HitBox : MonoBehaviour {

    public MP_CharacterSystem _charSystem;
    public MP_DamageManager _damageManager;
    public MP_HitType bodyPart;

    public bool teamMate;

}
