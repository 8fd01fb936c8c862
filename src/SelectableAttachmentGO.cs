/*
 * Shows or hides weapon attachment models from a list of on/off flags. basicLoad fills
 * allAttachmentGO with the five named slots, in the order the flags are indexed. UpdateAttachment
 * then toggles each slot and its optional counterpart in disableGO.
 */
using UnityEngine;
using System.Collections.Generic;
using AdvancedInspector;

public class SelectableAttachmentGO : MonoBehaviour
{
    public List<GameObject> allAttachmentGO;
    public List<GameObject> disableGO;
    public GameObject attachmentGO;
    public List<bool> allbool;


    [Inspect]
    public void basicLoad()
    {
        // The order Grip, Scope, Mag, Compensator, Stock fixes indices 0 to 4. A slot whose child
        // is not found stays null and is skipped later.
        allAttachmentGO.Clear();
        if (attachmentGO == null)
        {
            attachmentGO = gameObject.transform.GetChild(0).GetChild(0).gameObject;
        }
        allAttachmentGO.Add(SearchGOForGP(attachmentGO, "Grip"));
        allAttachmentGO.Add(SearchGOForGP(attachmentGO, "Scope"));
        allAttachmentGO.Add(SearchGOForGP(attachmentGO, "Mag"));
        allAttachmentGO.Add(SearchGOForGP(attachmentGO, "Compensator"));
        allAttachmentGO.Add(SearchGOForGP(attachmentGO, "Stock"));
    }
    /// <summary>
    /// Searches direct children only and returns the first one whose name matches.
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
    public void UpdateAttachment(List<bool> states)
    {
        allbool = states;
        // Needs at least five entries in both states and allAttachmentGO. For example, states[1]
        // false hides the Scope and shows disableGO[1], if one is set.
        for (int i = 0; i < 5; i++)
        {
            if (allAttachmentGO[i] != null)
            {
                allAttachmentGO[i].SetActive(states[i]);
                if (disableGO.Count > i && disableGO[i] != null)
                {
                    disableGO[i].SetActive(!states[i]);
                }
            }
        }
    }
}
