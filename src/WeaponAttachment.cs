/*
 * Wraps one attachment type for per-weapon lists, and pairs a type with unlock and selection
 * flags.
 */
using UnityEngine;
using AdvancedInspector;

[System.Serializable]
public class WeaponAttachment {

    [Inspect]
    public attachmentType attachment;


    public override string ToString() {
        return attachment.ToString();
    }
}

// simple class to determine unlock
public class AttachmentBool {
    public attachmentType attachment;
    public bool unlocked;
    public bool selected;
}
