/*
 * Shows a loading screen for the level named in GameSceneManager. It picks a backdrop from the
 * last played level, fades in, waits one second, starts the music and then loads the scene
 * asynchronously while driving a progress bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelLoader : MonoBehaviour {

    public GameObject[]                                     loadImages;
    public Slider                                           loadingBar;
    private string                                          levelToLoad = string.Empty;
    public GameObject                                       fadeGO;
    public AudioSource                                      _audioSource;
    AsyncOperation                                          async;

    void Start () {
        levelToLoad     = GameSceneManager.GetInstance().currentLevelToLoad;
        StartCoroutine("LoadLevel");


        // for house or downtown
        switch (GameSceneManager.GetInstance().lastGameLevel) {
        // Only "Down Town" and "Houses" have a backdrop; any other level shows none.
        case "Down Town":
            loadImages[0].SetActive(true);
            break;
        case "Houses":
            loadImages[1].SetActive(true);
            break;
        default:
            break;
        }
    }

    IEnumerator LoadLevel () {
        fadeGO.SetActive(true);  
        yield return new WaitForSeconds(1.0f);
        SoundManager.PlayMusic(_audioSource);
        StartCoroutine(LoadLevelWithProgress(levelToLoad));
    }

    IEnumerator LoadLevelWithProgress (string levelName) {
        async       = SceneManager.LoadSceneAsync(levelName);
        while (!async.isDone) {
            // The slider is scaled from 0 to 100 using the operation's fractional progress.
            loadingBar.value = async.progress*100;
            yield return null;
        }
    }

}
