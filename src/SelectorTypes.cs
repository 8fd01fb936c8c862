/*
 * Serializable containers that group inspector references for the selector screens. They hold the
 * attachment panel's objects and texts, and the selector's buy, upgrade, attachment-unlock and
 * purchase panels. They also hold one entry per selector with its name, flags, navigation option,
 * root object, MP_SelectionManager and open event.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using UnityEngine.Events;

[Serializable]
public class SelectorAttachment
{
    public GameObject attachmentPanel;
    public List<GameObject> attachmentsGO;
    public List<GameObject> attachmentsLockedGO;
    public List<GameObject> attachmentsUnlockGO;
    public List<GameObject> attachmentsSelected;
    public List<string> attachmentNames;
    public List<string> attachmentDescriptions;
    //ui
    public Text attachmentName;
    public Text attachmentDescription;
    public Text selectedAmount;
}

[Serializable]
public class SelectorPanelOption
{
    public GameObject panelHolder;
    public GameObject buyPanel;
    public GameObject upgradePanel;
    public GameObject buyAttachmentPanel;
    public GameObject IAPPanel;

}

[Serializable]
public class SelectorGO
{ 
    public enum NavigationOption
        {
            NA,
            Back,
            Exit,
            Both
        }

    public string name;
    public bool active;
    public bool hasStats;
    public NavigationOption navOption;

    /// <summary>
    /// The entry's name serves as its text form.
    /// </summary>
    public override string ToString()
    {
        return name;
    }
    public GameObject go;
    public MP_SelectionManager selectionM;
    public UnityEvent openEvent;
}
