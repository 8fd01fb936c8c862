/*
 * Starts background music when the scene starts: one of the first two songs is picked at random
 * for the music source, and the ambient source plays alongside it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

// to decouple from weapon manager
public class GameMusicManager : MonoBehaviour {

    private AudioClip _currentSound;
    public AudioClip[]  songs;
    public AudioSource  _musicSource;
    public AudioSource _ambientSource;


    void Start () {
        PickSound();
    }


    void PickSound () {
        _currentSound = songs[Random.Range(0,2)];
        _musicSource.clip = _currentSound;
        SoundManager.PlayMusic(_musicSource);
        SoundManager.PlayMusic(_ambientSource);
    }


}
