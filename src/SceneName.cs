/*
 * Pairs a scene type with a display name, which ToString shows.
 */
using AdvancedInspector;

// dont crucify me
[System.Serializable]
public class SceneName {

    public SceneType            Level;
    public string               levelName;

    public override string ToString() {
        return levelName;
    }
}
