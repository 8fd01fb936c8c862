using UnityEngine;

/// <summary>
/// Loads fighter and weapon prefabs by name from Resources. The flag picks the multiplayer set:
/// the MP menu and match use the multiplayer fighters, the MP menu preview holds the plain weapon
/// models and the match (MP_WeaponHolder) the multiplayer guns that carry an MP_Gun.
/// </summary>
public static class ObjectManager
{
    public static GameObject getCharacter(string name, bool multiplayer)
    {
        return Resources.Load((multiplayer ? "MP_Characters/" : "Characters/") + name) as GameObject;
    }

    public static GameObject getWeapon(string name, bool multiplayer)
    {
        return Resources.Load((multiplayer ? "MP_Weapons/" : "Weapons/") + name) as GameObject;
    }
}
