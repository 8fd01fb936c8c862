/*
 * Pairs a GamePlayMenuType with objects that open and close together; ToString returns the type
 * name.
 */
using UnityEngine;
using System.Collections.Generic;

[System.SerializableAttribute]
public class GameplayMenu
{
    public GamePlayMenuType _menuType;
    public List<GameObject> go;

    public override string ToString()
    {
        return _menuType.ToString();
    }
}
