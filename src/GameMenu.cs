/*
 * Pairs a GameMenuType with its panel object; ToString returns the type name.
 */
using UnityEngine;

[System.SerializableAttribute]
public class GameMenu
{
    public GameMenuType _menuType;
    public GameObject go;

    public override string ToString()
    {
        return _menuType.ToString();
    }
}
