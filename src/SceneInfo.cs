/// <summary>
/// Serializable pair of music and sound on/off settings.
/// </summary>
[System.Serializable]
public class SceneInfo {

    public bool musicOn;
    public bool soundOn;

    public SceneInfo () {
        
    }
}
