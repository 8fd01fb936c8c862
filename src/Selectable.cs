/*
 * A single entry in a selection carousel. It holds the display name, the materials that are tinted
 * to show lock state, and an optional lock sprite. It also passes attachment on/off states to the
 * SelectableAttachmentGO on the same object, fetching that component lazily if Start has not yet
 * run.
 */
using UnityEngine;
using System.Collections.Generic;
using AdvancedInspector;

public class Selectable : MonoBehaviour
{
    public string selectionName;
    public List<Material> allMaterial;
    public SelectableAttachmentGO _selectedAttachment;
    public GameObject lockSpriteGO;

    void Start()
    {

        _selectedAttachment = GetComponent<SelectableAttachmentGO>();
    }
    public GameObject getGO()
    {
        return gameObject;
    }
    [Inspect]
    public void disableLockSpriteGO()
    {
        // Takes the second child as the lock sprite and hides it, then clears the field, so
        // processLockState stops toggling it afterwards.
        lockSpriteGO = transform.GetChild(1).gameObject;
        lockSpriteGO.SetActive(false);
        lockSpriteGO = null;
    }
    [Inspect]
    public void SetSprite()
    {
        lockSpriteGO.GetComponent<SpriteRenderer>().sortingOrder = 1;
       
    }
    /// <summary>
    /// A true state means unlocked: every listed material gets defaultS and the lock sprite is
    /// hidden. A false state applies greyS and shows the sprite.
    /// </summary>
    public void processLockState(Shader defaultS, Shader greyS, bool state)
    {
        Shader shader = state ? defaultS : greyS;
        for (int i = 0; i < allMaterial.Count; i++)
        {
            allMaterial[i].shader = shader;
        }
        if (lockSpriteGO != null)
        {
            lockSpriteGO.SetActive(!state);
        }
    }
    public void ProcessAttachments(List<bool> attachmentsState)
    {
        if (_selectedAttachment == null)
        {
            _selectedAttachment = GetComponent<SelectableAttachmentGO>();
        }
        _selectedAttachment.UpdateAttachment(attachmentsState);
    }

    [Inspect]
    void getName()
    {
        selectionName = transform.name;
    }

}
