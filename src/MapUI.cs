/*
 * Serializable map entry holding a name and a sprite; ToString returns the name.
 */
using UnityEngine;

[System.SerializableAttribute]
public class MapUI
{
    public string name;
    public Sprite mapImage;
    public override string ToString()
    {
        return name;
    }
}
