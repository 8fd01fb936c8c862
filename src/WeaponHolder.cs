/*
 * Manages a character's weapon set and the visible attachments on each weapon. CreateWeapons
 * builds one PlayerWeapon per weapon name listed on the CharacterManager, pairing each with a
 * same-named child object found under transformHolder. ClearWeaponSet then destroys every object
 * except the chosen primary and secondary, and reduces the list to those two in that order.
 * SetWeapon and Holster move the matching WeaponTrans entry between the hand given to setToHand
 * and per-slot holsters, so setToHand must run before SetWeapon. WepAttachmentComponent toggles
 * groups of objects per attachment kind, each Attachment enabling its EnableGO objects while
 * disabling its DisableGO objects, or the reverse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AdvancedInspector;

public class WeaponHolder : MonoBehaviour
{
    /// <summary>
    /// Filled by CreateWeapons; after ClearWeaponSet it holds the primary at index 0 and the
    /// secondary at index 1, which SetWeapon, getAllGun and getAnimatorController index into.
    /// </summary>
    public List<PlayerWeapon> allWeapons;
    public List<Transform> transformHolder;

    /// <summary>
    /// Indexed by weapon slot like holsters, holsterPosition and holsterScale, so the four arrays
    /// must line up slot for slot.
    /// </summary>
    public Transform[] WeaponTrans;
    public Transform[] holsters;
    public Vector3[] holsterPosition;
    public Vector3[] holsterScale;

    public CharacterManager _man;

    public Gun currentGun;
    public int currentIndex;
    /// <summary>
    /// Stays null until setToHand is called.
    /// </summary>
    Transform Hand;

    [Inspect]
    public void CreateWeapons()
    {
        allWeapons = new List<PlayerWeapon>();
        // Replaces any earlier list, so running it again rebuilds from scratch; a name with no
        // matching child gets a null weaponGO.
        for(int i = 0; i < _man.allWeapons.Count; i++)
        {
            PlayerWeapon weapon = new PlayerWeapon();
            weapon.name = _man.allWeapons[i].name;
            weapon.weaponGO = findWeaponGOFromTransform(_man.allWeapons[i].name);
            allWeapons.Add(weapon);
        }
    }

    /// <summary>
    /// Checks only the direct children of each holder, in holder order, and returns the first name
    /// match.
    /// </summary>
    GameObject findWeaponGOFromTransform(string name)
    {
        for(int i = 0; i < transformHolder.Count; i++)
        {
            for(int j = 0; j < transformHolder[i].childCount; j++)
            {
                if (name == transformHolder[i].GetChild(j).name)
                {
                    return transformHolder[i].GetChild(j).gameObject;
                }
            }

        }

        return null;
    }

    /// <summary>
    /// Returns the first entry with exactly that name, or null when none matches.
    /// </summary>
    PlayerWeapon FindWeapon(string weaponName)
    {
        for(int i = 0; i < allWeapons.Count; i++)
        {
            if (allWeapons[i].name == weaponName)
            {
                return allWeapons[i];
            }
        }
        return null;
    }

    public void ClearWeaponSet(string primaryWep, string secondaryWep)
    {
        // Primary is added first so later code finds it at index 0 and the secondary at index 1.
        List<PlayerWeapon> kept = new List<PlayerWeapon>();
        kept.Add(FindWeapon(primaryWep));
        kept.Add(FindWeapon(secondaryWep));

        for(int i = 0; i < allWeapons.Count; i++)
        {
            // Both kept weapons are spared by name; if the two names are equal, FindWeapon returns
            // the same entry for both kept slots.
            if(allWeapons[i].name != primaryWep && allWeapons[i].name != secondaryWep)
            {
                Destroy(allWeapons[i].weaponGO);
            }
        }

        // kept is a separate list, so clearing the old one does not drop the kept entries.
        allWeapons.Clear();
        allWeapons = kept;

        // Both survivors are switched on; this reads each entry's weaponGO, so both names must
        // have matched in FindWeapon.
        allWeapons[0].weaponGO.SetActive(true);
        allWeapons[1].weaponGO.SetActive(true);

        return;
    }

    public Gun SetWeapon(int index)
    {
        // Only two slots are assumed: index 1 holsters slot 0, and any other index, including 0,
        // holsters slot 1.
        int otherIndex = (index == 1) ? 0 : 1;
        Holster(otherIndex);
        currentIndex = index;

        // currentGun is read from allWeapons while the moved transform comes from WeaponTrans, so
        // both must use the same slot numbering.
        currentGun = allWeapons[index].weaponGO.GetComponent<Gun>();
        // Reparenting before resetting the local pose snaps the weapon onto the hand's origin with
        // no local rotation and unit scale.
        WeaponTrans[index].transform.parent = Hand;
        WeaponTrans[index].localPosition = Vector3.zero;
        WeaponTrans[index].localRotation = Quaternion.identity;
        WeaponTrans[index].localScale = new Vector3(1, 1, 1);
        return currentGun;
    }
    public void setToHand(Transform _hand)
    {
        Hand = _hand;
    }
    /// <summary>
    /// Parks the slot's transform under its own holster with that slot's stored offset and scale
    /// and no local rotation.
    /// </summary>
    public void Holster(int index)
    {
        WeaponTrans[index].transform.parent = holsters[index];
        WeaponTrans[index].localPosition = holsterPosition[index];
        WeaponTrans[index].localRotation = Quaternion.identity;
        WeaponTrans[index].localScale = holsterScale[index];
    }

    /// <summary>
    /// Moves the holster itself under the given holder at the given local offset; a weapon already
    /// parented to that holster moves with it.
    /// </summary>
    public void SetHolsterPosition(int index, Transform holder, Vector3 offset)
    {
        holsters[index].parent = holder;
        holsters[index].localPosition = offset;
        holsters[index].localScale = new Vector3(1, 1, 1);
    }

    public List<Gun> getAllGun()
    {
        List<Gun> newList = new List<Gun>();

        // Always reads the first two entries, so it expects the reduced two-weapon list.
        for(int i = 0; i  < 2; i++)
        {
            newList.Add(allWeapons[i].weaponGO.GetComponent<Gun>());
        }

        return newList;
    }

    public RuntimeAnimatorController getAnimatorController()
    {
        // Uses currentIndex, which only SetWeapon updates, so it reflects the last weapon drawn.
        return allWeapons[currentIndex].weaponGO.GetComponent<WeaponHelper>().playerController;
    }
}
[Serializable]
public class WeaponUpgrade
{
    public weaponUpgradeType upragde;
    public float amount;
}
[Serializable]
public class Attachment
{
    public List<WeaponUpgrade> upgradeType;
    public List<GameObject> EnableGO;
    public List<GameObject> DisableGO;
    /// <summary>
    /// Starts true, so the first showGO call hides the EnableGO objects and shows the DisableGO
    /// objects.
    /// </summary>
    public bool showing = true;
    [Inspect]
    void showGO()
    {
        // Flips first and then applies, so the objects end up matching the new showing value.
        showing = !showing;
        for (int i = 0; i < EnableGO.Count; i++)
        {
            EnableGO[i].SetActive(showing);
        }
        for (int i = 0; i < DisableGO.Count; i++)
        {
            DisableGO[i].SetActive(!showing);
        }
    }
}
public class WepAttachmentComponent : MonoBehaviour
{
    /// <summary>
    /// Set only by getParent, which setAttachment calls.
    /// </summary>
    Gun parentGun;
    public GameObject attachmentGO;

    public Attachment grip;
    public Attachment scope;
    public Attachment extendedMag;
    public Attachment compensator;
    public Attachment stock;

    [Inspect]
    public void clearEmpty()
    {
        // Unity's null check also catches destroyed objects; a null first entry clears the whole
        // list, not just that slot.
        if (grip.EnableGO.Count > 0 && grip.EnableGO[0] == null) { grip.EnableGO.Clear(); }
        if (scope.EnableGO.Count > 0 && scope.EnableGO[0] == null) { scope.EnableGO.Clear(); }
        if (extendedMag.EnableGO.Count > 0 && extendedMag.EnableGO[0] == null) { extendedMag.EnableGO.Clear(); }
        if (compensator.EnableGO.Count > 0 && compensator.EnableGO[0] == null) { compensator.EnableGO.Clear(); }
        if (stock.EnableGO.Count > 0 && stock.EnableGO[0] == null) { stock.EnableGO.Clear(); }
    }
    [Inspect]
    public void basicLoad()
    {
        // Each lookup only replaces slot 0 of a non-empty list; an empty list stays empty, and a
        // missing child writes null there, which clearEmpty can later clear.
        GameObject newGrip = SearchGOForGP(attachmentGO, "Grip");
        if(grip.EnableGO.Count > 0)
        grip.EnableGO[0] = newGrip;

        GameObject newScope = SearchGOForGP(attachmentGO, "Scope");
        if (scope.EnableGO.Count > 0)
            scope.EnableGO[0] = newScope;

        GameObject newMag = SearchGOForGP(attachmentGO, "Mag");
        if(extendedMag.EnableGO.Count >0 )
        extendedMag.EnableGO[0] = newMag;

        GameObject newCompensator = SearchGOForGP(attachmentGO, "Compensator");
        if(compensator.EnableGO.Count > 0)
        compensator.EnableGO[0] = newCompensator;

        GameObject newStock = SearchGOForGP(attachmentGO, "Stock");
        if(stock.EnableGO.Count > 0)
        stock.EnableGO[0] = newStock;

    }

    [Inspect]
    public void disableAttachment()
    {
        // Casts 0 through 4 onto attachmentType; only values that match a case in the overload
        // below are hidden.
        for(int i = 0; i < 5; i++)
        {
            showAttachment((attachmentType)i, false);
        }
    }
    public void setAttachment(attachmentType attachType)
    {
        getParent();
        switch (attachType)
        {
            case attachmentType.GRIP:
                showAttachment(grip, true);
                break;

            case attachmentType.SCOPE:
                showAttachment(scope, true);
                break;

            case attachmentType.EXTENDEDMAG:
                showAttachment(extendedMag, true);
                break;

            case attachmentType.COMPENSATOR:
                showAttachment(compensator, true);
                break;

            case attachmentType.STOCK:
                showAttachment(stock, true);
                break;
        }
    }

    /// <summary>
    /// Same mapping as the attachmentType overload, but for MP_attachmentType; values with no case
    /// do nothing.
    /// </summary>
    public void showAttachment(MP_attachmentType attachType, bool show)
    {
        switch (attachType)
        {
            case MP_attachmentType.Grip:
                showAttachment(grip, show);
                break;

            case MP_attachmentType.Scope:
                showAttachment(scope, show);
                break;

            case MP_attachmentType.ExtendedMag:
                showAttachment(extendedMag, show);
                break;

            case MP_attachmentType.Compensator:
                showAttachment(compensator, show);
                break;

            case MP_attachmentType.Stock:
                showAttachment(stock, show);
                break;
        }
    }

    public void showAttachment(attachmentType attachType, bool show)
    {
        switch (attachType)
        {
            case attachmentType.GRIP:
                showAttachment(grip, show);
                break;

            case attachmentType.SCOPE:
                showAttachment(scope, show);
                break;

            case attachmentType.EXTENDEDMAG:
                showAttachment(extendedMag, show);
                break;

            case attachmentType.COMPENSATOR:
                showAttachment(compensator, show);
                break;

            case attachmentType.STOCK:
                showAttachment(stock, show);
                break;
        }
    }

    void showAttachment(Attachment _attachment, bool show)
    {
        // EnableGO entries are used without a check, while null DisableGO entries are skipped with
        // a warning.
        for(int i = 0; i < _attachment.EnableGO.Count; i++)
        {
            _attachment.EnableGO[i].SetActive(show);
        }
        for (int i = 0; i < _attachment.DisableGO.Count; i++)
        {
            if (_attachment.DisableGO[i] != null)
            {
                _attachment.DisableGO[i].SetActive(!show);
            }
            else { Debug.LogWarning("NO object here"); }
        }
    }

    void getParent()
    {
        parentGun = GetComponent<Gun>();
    }
    /// <summary>
    /// Searches only the direct children of parent and returns the first exact name match, or null.
    /// </summary>
    public GameObject SearchGOForGP(GameObject parent, string name)
    {
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            if (parent.transform.GetChild(i).name == name)
            {
                return parent.transform.GetChild(i).gameObject;
            }
           
        }
        return null;
    }
}
