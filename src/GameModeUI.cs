/*
 * Serializable game-mode entry holding a display name, availability flag, map names, a current-map
 * number and player counts.
 */
using UnityEngine;
using System.Collections.Generic;

[System.SerializableAttribute]
public class GameModeUI
{
    public string name;
    public GameMode mode;
    public bool avaliable = true;
    public int currentMap;
    public List<string> allMaps;
    public int playersAmount;
    public int[] maxPlayers;
    public override string ToString(){
        return name;
    }
}
