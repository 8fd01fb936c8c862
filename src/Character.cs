/*
 * Serializable character entry holding a name and whether it is unlocked.
 */
using AdvancedInspector;

[System.Serializable]
public class Character {

    [Inspect]
    public string name;
    public bool unlockState;


    public override string ToString() {
        return name;
    }
}
