/*
 * One selected weapon slot, which displays its ID while weaponName is empty.
 */
using System.Xml.Serialization;

// Manages weapon
[System.Serializable]
public class WeaponClass {

    public string ID;
    public string weaponName;

    public override string ToString() {
        return weaponName == string.Empty ? ID : weaponName;
    }
}
