/*
 * Holds a weapon's unlock flag and its attachments, at most one of which is found per type.
 * getAttachment returns the first entry of a type, and the other queries build on it. Selection
 * follows two rules: at most two unlocked attachments may be selected at once, and a type can be
 * chosen only if it is unlocked and not yet selected. getAttachmentList spreads the attachments
 * over five fixed slots indexed by type value, giving the same shape for every weapon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class MP_Weapon {

    public string weaponName;
    public bool unlocked;

    public List<MP_WeaponAttachment> wepAttachment;

        public override string ToString()
    {
        return weaponName;
    }

    public bool hasAttachment(MP_attachmentType attType)
    {
       if(getAttachment(attType) != null)
        {
            return true;
        }
        return false;
    }

    public bool hasUnlockedAttachment(MP_attachmentType attType)
    {
        if (getAttachment(attType) != null && getAttachment(attType).unlocked )
        {
            return true;
        }
        return false;
    }

    public bool canSelectAttachment()
    {
        // Only attachments that are both unlocked and selected count. With two of them this
        // returns false; a selected but locked attachment is not counted.
        return getSelectedAttachmentAmount() < 2;
    }

    public bool canSelectAttachment(MP_attachmentType attType)
    {
        
        // This checks only the type's own state, not the two-attachment limit; the parameterless
        // overload checks that limit.
        return (hasUnlockedAttachment(attType) && !getAttachment(attType).isSelected);
    }

    public MP_WeaponAttachment getAttachment(MP_attachmentType attType)
    {
     
        // A linear search: duplicates of a type after the first are never returned, and an empty
        // list gives null.
        for(int i=0; i<wepAttachment.Count; i++)
        {
            if(wepAttachment[i].attachmentType == attType)
            {
                return wepAttachment[i];
            }
        }

        return null;
    }

    public List<MP_WeaponAttachmentInfo> getAttachmentList()
    {
        List<MP_WeaponAttachmentInfo> attachments = new List<MP_WeaponAttachmentInfo>();

        MP_WeaponAttachmentInfo newAttachment;
        // Slot i describes the attachment whose type casts to i, for values 0–4. A missing type
        // leaves hasAttachment false and the other fields at their defaults. A weapon with only
        // type 2 gives hasAttachment flags false, false, true, false, false.
        for (int i = 0; i < 5; i++)
        {
            newAttachment = new MP_WeaponAttachmentInfo();
            newAttachment.hasAttachment = false;
            for (int j = 0; j < wepAttachment.Count; j++)
            {
               if((int)wepAttachment[j].attachmentType == i)
                {
                    newAttachment.hasAttachment = true;
                    newAttachment.attachmentType = wepAttachment[j].attachmentType;
                    newAttachment.selected = wepAttachment[j].isSelected;
                    newAttachment.unlocked = wepAttachment[j].unlocked;
                    break;
                }
            }
            attachments.Add(newAttachment);
        }

        return attachments;
    }

    public int getSelectedAttachmentAmount()
    {
        int count = 0;
        for (int i = 0; i < wepAttachment.Count; i++)
        {
            if(wepAttachment[i].unlocked && wepAttachment[i].isSelected)
            {
                count++;
            }
        }
        return count;
    }

    public int getMaxAttachment()
    {
        // Counts every attachment on the weapon, whether locked or unlocked.
        return wepAttachment.Count;
    }

}

/// <summary>
/// A single slot in the fixed five-slot view built by getAttachmentList.
/// </summary>
[Serializable]
public class MP_WeaponAttachmentInfo
{
    public MP_attachmentType attachmentType;
    public bool hasAttachment;
    public bool unlocked;
    public bool selected;

    public override string ToString()
    {
        return attachmentType.ToString();
    }
}

[Serializable]
public class MP_WeaponAttachment
{
    public MP_attachmentType attachmentType;
    public bool isSelected;
    public bool unlocked;

    public override string ToString()
    {
        return attachmentType.ToString();
    }
}
