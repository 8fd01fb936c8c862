using UnityEngine;

/*grenade inventory for easy look up*/
[System.Serializable]
public class GrenadeInfo
{
    /// <summary>
    /// Grenades of this entry left to throw.
    /// </summary>
    public int _amount;
    public float interval;
    /// <summary>
    /// Kept with interval so throws can be spaced in time.
    /// </summary>
    public float lastThrowTime;
    public GameObject _grenadeGO;
    public grenadeType _grenadeType;
}
