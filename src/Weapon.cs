/*
 * Defines the serializable weapon record that the character manager and the save data use. It
 * holds a name, an unlock flag, a cost that defaults to 50, the stats block shown in the main menu
 * and a list of attachments.
 */
using System.Collections.Generic;
using AdvancedInspector;

[System.Serializable]
public class WeaponInfo {           // for weapon info in main menu
    public bool force;              // change accuracy to precison %
    public int DamageAmount;
    public int roundPerClip;
    public int infoDamageAmount;
    public float range;
    public float infoAccuracy;
    public float fireRate;
    public float crossHairSize;
    public int crossHairType;

    public float kickAmount;
    public float minSpread;
    public float maxSpread;
    public float spreadAmount;
    public float spreadIncreaseSpead;
    public float spreadDecreaseSpeed;

}

[System.Serializable]
public class Weapon {

    [Inspect]
    public string name;
    public bool unlockState;
    public int cost = 50;
    /// <summary>
    /// Its range is overwritten with 85 by CharacterManager.GiveWeaponInfo.
    /// </summary>
    public WeaponInfo weaponInfo;

    public List<WeaponAttachment> attachments;

    [Inspect]
    public void createAttachment () {
        attachments.Clear();
        attachments     = new List<WeaponAttachment>();
        WeaponAttachment grip           = new WeaponAttachment();
        grip.attachment                 = attachmentType.GRIP;
        attachments.Add(grip);

        WeaponAttachment scope          = new WeaponAttachment();
        scope.attachment                = attachmentType.SCOPE;
        attachments.Add(scope);

        WeaponAttachment extendedMag    = new WeaponAttachment();
        extendedMag.attachment          = attachmentType.EXTENDEDMAG;
        attachments.Add(extendedMag);

        WeaponAttachment compensator    = new WeaponAttachment();
        compensator.attachment          = attachmentType.COMPENSATOR;
        attachments.Add(compensator);

        WeaponAttachment stock          = new WeaponAttachment();
        stock.attachment                = attachmentType.STOCK;
        attachments.Add(stock);
    }

    public override string ToString() {
        return name;
    }
}
