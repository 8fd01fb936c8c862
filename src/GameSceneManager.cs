using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Singleton on the root of the manager objects: keeps that root alive across scene loads, owns the
/// scene table and loads every level through the loading scene, where LevelLoader reads
/// currentLevelToLoad. A later copy (the root of a reloaded menu scene) destroys its GameObject.
/// </summary>
public class GameSceneManager : MonoBehaviour
{
    public SceneName[] scenes;
    public string currentLevelToLoad;
    public string lastGameLevel;
    bool gameState;

    static GameSceneManager instance;

    public static GameSceneManager GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        if (instance)
        {
            DestroyImmediate(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(transform.root.gameObject);
    }

    /// <summary>
    /// A game level by its scene name (a day, or a multiplayer map).
    /// </summary>
    public void LoadGameLevel(string levelName)
    {
        lastGameLevel = levelName;
        Load(levelName, true);
    }

    /// <summary>
    /// A menu scene from the table; lastGameLevel keeps the level just left.
    /// </summary>
    public void LoadGameLevel(SceneType type)
    {
        Load(getSceneName(type), false);
    }

    public void GotoMainMenu()
    {
        LoadGameLevel(SceneType.MainMenu);
    }

    /// <summary>
    /// Leaves a day for the main menu; the zombies' MEC coroutines belong to no object, so they are
    /// stopped here with the level.
    /// </summary>
    public void QuitGame()
    {
        MovementEffects.Timing.KillAllCoroutines();
        GotoMainMenu();
    }

    /// <summary>
    /// True from loading a game level until a menu is loaded.
    /// </summary>
    public bool getGameState()
    {
        return gameState;
    }

    public SceneInfo getData()
    {
        SceneInfo info = new SceneInfo();
        info.musicOn = SoundManager.GetInstance().getMusicOn();
        info.soundOn = SoundManager.GetInstance().getSoundOn();
        return info;
    }

    void Load(string levelName, bool game)
    {
        currentLevelToLoad = levelName;
        gameState = game;
        SceneManager.LoadScene(getSceneName(SceneType.Loading));
    }

    string getSceneName(SceneType type)
    {
        for (int i = 0; i < scenes.Length; i++)
        {
            if (scenes[i].Level == type)
            {
                return scenes[i].levelName;
            }
        }
        return null;
    }
}
