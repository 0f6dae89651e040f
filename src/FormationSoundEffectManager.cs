/*
 * Plays a random clip from one of two inspector arrays as a one-shot on this object's AudioSource,
 * which Start caches. An empty array logs a warning instead.
 */
using UnityEngine;
using System;

public class FormationSoundEffectManager : MonoBehaviour
{
    public AudioClip[] InBattleSounds;
    public AudioClip[] GroupMovementSounds;

    private AudioSource _myAudioSource;

    // Use this for initialization
    void Start()
    {
        _myAudioSource = gameObject.audio;
    }

    public void PlayInBattleSounds()
    {

        if (InBattleSounds.Length > 0)
        {
            // Random.Range with int bounds excludes the upper bound, so with four clips the index
            // is 0 to 3.
            _myAudioSource.PlayOneShot(InBattleSounds[UnityEngine.Random.Range(0, InBattleSounds.Length)]);
        }
        else
        {
            Debug.LogWarning("Cannot play, no battle sounds exist");
        }

    }

    public void PlayGroupMovementSounds()
    {
        if (GroupMovementSounds.Length > 0)
        {
            _myAudioSource.PlayOneShot(GroupMovementSounds[UnityEngine.Random.Range(0, GroupMovementSounds.Length)]);
        }
        else
        {
            Debug.LogWarning("Cannot play, no group movement sounds exist");
        }


    }
}
