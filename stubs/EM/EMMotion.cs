// Stand-in for the EM menu-motion kit: open/close motions of UI panels, kept as a state (nothing animates).
using System.Collections.Generic;
using UnityEngine;

public class EMOpenCloseMotion : MonoBehaviour
{
    public bool isOpen;

    void Awake()
    {
        EMMotionManager.motions.Add(this);
    }

    void OnDestroy()
    {
        EMMotionManager.motions.Remove(this);
    }

    public void Open(bool immediate)
    {
        isOpen = true;
    }

    public void SetStateToClose()
    {
        isOpen = false;
    }
}

// Reaches motions by their GameObject's name, active or not (each registers when it wakes).
public static class EMMotionManager
{
    internal static readonly List<EMOpenCloseMotion> motions = new List<EMOpenCloseMotion>();

    static EMMotionManager()
    {
        Engine.Resetting += motions.Clear;
    }

    public static void Open(string motionName)
    {
        motions.FindAll(m => m != null && m.name == motionName).ForEach(m => m.Open(false));
    }

    public static void SetStateToClose(string motionName)
    {
        motions.FindAll(m => m != null && m.name == motionName).ForEach(m => m.SetStateToClose());
    }
}
