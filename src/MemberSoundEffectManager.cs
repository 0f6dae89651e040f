/*
 * Plays a random attack or death clip as a one-shot on this object's AudioSource, which Awake
 * caches. It returns silently when there is no source, and warns when the chosen array is empty.
 */
using UnityEngine;

public class MemberSoundEffectManager : MonoBehaviour
{
    public AudioClip[] AttackSounds;
    public AudioClip[] DeathSounds;

    private AudioSource _myAudioSource;

    // Use this for initialization
    void Awake()
    {
        _myAudioSource = gameObject.audio;
    }

    public void PlayAttackSounds()
    {
        if (_myAudioSource == null)
            return;
            
        if (AttackSounds.Length > 0)
        {
            // The int range excludes the upper bound, so every clip can be chosen.
            _myAudioSource.PlayOneShot(AttackSounds[UnityEngine.Random.Range(0, AttackSounds.Length)]);
        }
        else
        {
            Debug.LogWarning("Cannot play, no attack sounds exist");
        }

    }

    public void PlayDeathSounds()
    {
        if (_myAudioSource == null)
            return;
        if (DeathSounds.Length > 0)
        {
            _myAudioSource.PlayOneShot(DeathSounds[UnityEngine.Random.Range(0, DeathSounds.Length)]);
        }
        else
        {
            Debug.LogWarning("Cannot play, no death sounds exist");
        }


    }
}
