/*
 * Plays UI clips and keeps two lists of audio sources, one for sound effects and one for music, so
 * the player's two switches can mute every registered source at once. A source played through
 * PlaySound or PlayMusic is registered and given the current mute state. ToggleSound and
 * ToggleMusic flip a flag, re-mute the listed sources and save. Start loads the flags from
 * PersistenceManager's save when one exists, otherwise from PlayerPrefs, and save writes them back
 * to both; getData feeds the save. Both lists are cleared on every scene load after the first.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Audio;
using System;
using AdvancedInspector;

public enum UISoundTab
{
    ButtonClick,
    TabClick,
    Success,
    Error,
    Neutral,
    Cancel,
    CancelPanel,
    ClosePanel,
    Spring
}

[Serializable]
public class SoundInfo
{
    /// <summary>
    /// Serializable pair stored in the save's soundData field.
    /// </summary>
    public bool musicOn, soundOn;
}

public class SoundManager : MonoBehaviour
{
   
    /// <summary>
    /// False until the first OnLevelWasLoaded call, which the source lists survive.
    /// </summary>
    private bool canClear;
    [Tab(soundTab.Source)]
    public List<AudioSource> dynamicSoundSource;
    [Tab(soundTab.Source)]
    public List<AudioSource> dynamicMusicSource;
    [Tab(soundTab.Source)]
    public AudioSource uiSouce;

    

    [Tab(soundTab.Button)]
    public AudioClip buttonClick;
    [Tab(soundTab.Button)]
    public AudioClip tabClip;
    [Tab(soundTab.Button)]
    public AudioClip successClip;
    [Tab(soundTab.Button)]
    public AudioClip spring;
    [Tab(soundTab.Button)]
    public AudioClip errorClip;
    [Tab(soundTab.Button)]
    public AudioClip neutralClip;
    [Tab(soundTab.Button)]
    public AudioClip cancelPanel;
    [Tab(soundTab.Button)]
    public AudioClip closePanel;
    [Tab(soundTab.Button)]
    public AudioClip cancelClip;

    enum soundTab
    {
        Source,
        Button
    }

    private static SoundManager instance = null;

    private bool soundOn = true;

    private bool musicOn = true;
    // Awake is called when the script instance is being loaded.
    void Awake()
    {
        // Only the first instance keeps going; it replaces any inspector-assigned lists with empty
        // ones. Later copies are destroyed at once.
        if (instance == null)
        {
            instance = this;

            dynamicMusicSource = new List<AudioSource>();
            dynamicSoundSource = new List<AudioSource>();
        }
        else
        {
            DestroyImmediate(this.gameObject);
        }
    }
    void Start()
    {

        // The save game takes precedence. PlayerPrefs is read only when the music key exists;
        // otherwise both flags keep their default of true.
        if (PersistenceManager.GetInstance() != null && PersistenceManager.GetInstance().SaveGameExists())
        {

            Load(PersistenceManager.GetInstance().Load().soundData);
        }
        else if (PlayerPrefs.HasKey("SOUND_DATA_m"))
        {
            Load();
        }
    }
    
    public static void PlaySound(AudioSource _audio)
    {
        if (instance == null)
        {
            return;
        }
        
        // The source is registered before it plays, so the current mute setting already applies to
        // the first play.
        instance.AddSoundSource(_audio);
        _audio.Play();
    }

    public static bool PlayMusic(AudioSource _audio)
    {
        if (instance == null)
        {
            // Returns false without playing when there is no SoundManager.
            return false;
        }
        instance.AddMusicSource(_audio);
        _audio.Play();
        return true;
    }

    public static void PlayUISound(UISoundTab _tab)
    {
        if (!instance)
            return;

        // Every UI sound shares the one uiSouce, so a new UI sound swaps the clip and restarts
        // that source, cutting off any UI sound still playing.
        switch (_tab)
        {
            case UISoundTab.ButtonClick:
                {
                    instance.uiSouce.clip = instance.buttonClick;
                    break;
                }
            case UISoundTab.TabClick:
                {
                    instance.uiSouce.clip = instance.tabClip;
                    break;
                }
            case UISoundTab.Spring:
                {
                    instance.uiSouce.clip = instance.spring;
                    break;
                }
            case UISoundTab.Success:
                {
                    instance.uiSouce.clip = instance.successClip;
                    break;
                }
            case UISoundTab.Neutral:
                {
                    instance.uiSouce.clip = instance.neutralClip;
                    break;
                }
            case UISoundTab.Error:
                {
                    instance.uiSouce.clip = instance.errorClip;
                    break;
                }           
             case UISoundTab.Cancel:
                {
                    instance.uiSouce.clip = instance.cancelClip;
                    break;
                }
            case UISoundTab.ClosePanel:
                {
                    instance.uiSouce.clip = instance.closePanel;
                    break;
                }

            case UISoundTab.CancelPanel:
                {
                    instance.uiSouce.clip = instance.cancelPanel;
                    break;
                }
        }
        PlaySound(instance.uiSouce);
    }

    public void ToggleSound()
    {
        soundOn = !soundOn;
        for (int i = 0; i < dynamicSoundSource.Count; i++)
        {
            // A source is muted when its switch is off.
            dynamicSoundSource[i].mute = !soundOn;
        }
        save();
    }
    public void ToggleMusic()
    {
        musicOn = !musicOn;
        for (int i = 0; i < dynamicMusicSource.Count; i++)
        {
            dynamicMusicSource[i].mute = !musicOn;
        }
        save();
    }
    public bool getMusicOn()
    {
        return musicOn;
    }
    public bool getSoundOn()
    {
        return soundOn;
    }
    public void AddSoundSource(AudioSource _source)
    {
        // Sources are matched by reference, so replaying one keeps a single entry and leaves its
        // current mute as it is.
        for (int i = 0; i < dynamicSoundSource.Count; i++)
        {
            if (_source == dynamicSoundSource[i])
                return;
        }
        _source.mute = !soundOn;
        dynamicSoundSource.Add(_source);
    }

    public void AddMusicSource(AudioSource _source)
    {
        for (int i = 0; i < dynamicMusicSource.Count; i++)
        {
            if (_source == dynamicMusicSource[i])
                return;
        }
        _source.mute = !musicOn;
        dynamicMusicSource.Add(_source);
    }
    void Load(SoundInfo _info)
    {
        // A null SoundInfo leaves both flags as they were.
        if (_info == null)
            return;
        musicOn = _info.musicOn;
        soundOn = _info.soundOn;
        

    }
    void Load()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so a missing "SOUND_DATA_s" reads as
        // sound off.
        musicOn = PlayerPrefs.GetInt("SOUND_DATA_m") == 1;
        soundOn = PlayerPrefs.GetInt("SOUND_DATA_s") == 1;
    }
    /// <summary>
    /// Writes to PlayerPrefs and to the save game, which wins over PlayerPrefs on the next load.
    /// </summary>
    void save()
    {

        PlayerPrefs.SetInt("SOUND_DATA_m", musicOn ? 1 : 0);
        PlayerPrefs.SetInt("SOUND_DATA_s", soundOn ? 1 : 0);
        if (PersistenceManager.GetInstance() != null)
        {
            PersistenceManager.GetInstance().Save();
        }


    }
    public SoundInfo getData()
    {
        return new SoundInfo { musicOn = this.musicOn, soundOn = this.soundOn };
    }
    void OnLevelWasLoaded(int level)
    {
        // The first call only arms canClear; every later scene load empties both source lists.
        if (canClear)
        {
            dynamicMusicSource.Clear();
            dynamicSoundSource.Clear();
        }
        else
        {
            canClear = true;
        }
    }
    // Accessors
    public static SoundManager GetInstance()
    {
        return instance;
    }
}
