/*
 * Plays sounds from a pool of AudioSources gathered from the children of soundHolder by the
 * inspector button getSound; PlayOneStot hands the first idle source to SoundManager.
 */
using UnityEngine;
using System.Collections.Generic;
using AdvancedInspector;

public class SoundHelper : MonoBehaviour
{
    public AudioSource _soundSource;
    public List<AudioSource> _allSource;
    public Transform soundHolder;

    public SoundHelper()
    {

    }

    public void PlaySound()
    {
    }

    public void PlayOneStot()
    {
        bool played = false;
        // Picks the first source not currently playing, so overlapping calls use different
        // sources; when all are busy the call only logs a warning.
        for (int i = 0; i < _allSource.Count; i++)
        {
            if (_allSource[i].isPlaying == false)
            {
                SoundManager.PlaySound(_allSource[i]);
                played = true;
                break;
            }
        }
        if (!played)
        {
            Debug.LogWarning("No New Sound");
        }
    }

    [Inspect]
    void getSound()
    {
        _allSource.Clear();
        for (int i = 0; i < soundHolder.childCount; i++)
        {
            // Rebuilds the pool from direct children of soundHolder; a child without an
            // AudioSource is skipped.
            AudioSource _source = soundHolder.GetChild(i).GetComponent<AudioSource>();
            if (_source != null)
            {
                _allSource.Add(_source);
            }
        }
    }
}
