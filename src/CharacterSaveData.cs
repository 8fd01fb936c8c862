/*
 * Saved snapshot of the unlock flags, the current character and the weapon names.
 */
using System.Collections.Generic;

public class CharacterSaveData {

    public List<Character> characterData;
    public List<Weapon> weaponData;
    public string currentCharacter;
    public List<string> currentWeapon;

}
