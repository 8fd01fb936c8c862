/*
 * Serializable name and unlock-flag records; MP_Character prints as its name.
 */
using System;
using UnityEngine;

[Serializable]
public class MP_Character {

    public string name;
    public bool isUnlocked;

    public override string ToString()
    {
        return name;
    }
}

[Serializable]
public class UnlockableState
{
    public string name;
    public bool isUnlocked;
}
