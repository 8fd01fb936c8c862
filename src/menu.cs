/*
 * Pairs a menuType value with a GameObject; ToString returns the enum name.
 */
using UnityEngine;

[System.SerializableAttribute]
public class menu
{
    public menuType _menuType;
    public GameObject go;

    public override string ToString()
    {
        return _menuType.ToString();
    }
}
