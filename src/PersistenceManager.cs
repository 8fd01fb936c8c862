using UnityEngine;


/// <summary>
/// Base class for saving and loading the game data.
/// <para>
/// Inherit from this class to create a PersistenceManager that uses a
/// specific serialization method.
/// </para>
/// </summary>
public class PersistenceManager : MonoBehaviour
{
    // singleton object.
    static PersistenceManager instance;
    /// <summary>
    /// The first instance is kept; any later one destroys its whole GameObject, not just this
    /// component.
    /// </summary>
    void Awake()
    {
        if (instance)
            Destroy(this.gameObject);
        else
            instance = this;
    }

    //check if game saved
    public virtual bool SaveGameExists()
    {
        // The base class never reports a save; subclasses override this.
        return false;
    }
    //save game
    public virtual void Save()
    {
        Debug.LogWarning("You should extend this class with your own implementation or use one of the provided implementations.");
    }
    //load game
    public virtual SaveGameData Load()
    {
        Debug.LogWarning("You should extend this class with your own implementation or use one of the provided implementations.");
        // Callers must handle null from the base implementation.
        return null;
    }


    public virtual void DestroyMe(GameObject ob)
    {
        Destroy(ob);
    }

    /// <summary>
    /// Each manager singleton must exist when this runs, or the GetInstance() calls throw.
    /// </summary>
    protected virtual SaveGameData GetSaveGameData()
    {
        SaveGameData data = new SaveGameData();

        data.charactersData = CharacterManager.GetInstance().getData();
        data.resources = ResourceManager.GetInstance().getData();
        data.sceneData = GameSceneManager.GetInstance().getData();
        data.soundData = SoundManager.GetInstance().getData();
        data.playerData = GamePlayerManager.GetInstance().getData();

        // Overwrites the field's default of 0.02 with the current resource version.
        data.version = ResourceManager.VERSION;

        return data;
    }



    static public PersistenceManager GetInstance()
    {
        return instance;
    }
}
//the class that stored all data into the file
[System.Serializable]
public class SaveGameData
{
    public   CharacterSaveData   charactersData;
    public   GamePlayerData playerData;
    public  ResourceData   resources;
    public  SceneInfo sceneData;
    public SoundInfo soundData;
    /// <summary>
    /// Only a default; GetSaveGameData always replaces it.
    /// </summary>
    public float version = 0.02f;
}
