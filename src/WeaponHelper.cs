/*
 * Stores weapon hand placement, IK and grip flags, an animator controller and a saved local
 * transform, grouped for AdvancedInspector.
 */
using System;

using UnityEngine;
using AdvancedInspector;

public class WeaponHelper : MonoBehaviour
{
    
    [GroupAttribute("Transforms", 1)]
    public Transform handPosition;
    [GroupAttribute("Transforms")]
    public Transform gripHandPosition;
    [GroupAttribute("Boolean", 2)]
    public bool useIK;
    [GroupAttribute("Boolean")]
    public bool usingGrip;
    [GroupAttribute("Animation", 3)]
    public RuntimeAnimatorController playerController;
    [GroupAttribute("Vectors", 0)]
    public Vector3 localPos;
    [GroupAttribute("Vectors")]
    public Vector3 localRot;
    [GroupAttribute("Vectors")]
    public Vector3 localScale;

    /// <summary>
    /// Marked for the inspector through AdvancedInspector. It copies the current local position,
    /// Euler rotation and scale into the Vectors fields so they are kept with the component.
    /// </summary>
    [Inspect]
    private void getVal()
    {
        localPos = transform.localPosition;
        localRot = transform.localRotation.eulerAngles;
        localScale = transform.localScale;
    }
}
