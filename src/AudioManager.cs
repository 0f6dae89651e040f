/*
 * Plays music, ambient loops and UI sound effects from one scene object that other code reaches
 * through the static Singleton. Music uses a ring of AudioSources in musicTracks, and currTrack
 * marks the live one. A cross-fade moves currTrack to the next source and runs a coroutine that
 * fades the previous source out and the new one in. Ambient sound uses the single ambientTrack.
 * The musicFade and ambientFade flags and the ambientPlayCount stamp keep fades from overlapping.
 * Each playing level is a per-clip volume from a VolList array times a global level held in
 * AudioUtil.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Fade length in seconds, used by StopAmbient and as the starting value of _duration.
    /// </summary>
    private const float DefaultDuration = 1.618f;

    /// <summary>
    /// Set by Awake. The getter searches the scene only while this is still null.
    /// </summary>
    private static AudioManager _inst;

    public AudioSource ambientTrack;

    /// <summary>
    /// Each clip array is indexed by the integer value of its enum. The VolList with the same
    /// prefix holds that clip's own level at the same index, so the two must keep the same order
    /// and length.
    /// </summary>
    public AudioClip[] uiSFXList;
    public AudioClip[] bgmList;
    public AudioClip[] ambientSndList;

    public float[] uiSFXVolList;
    public float[] bgmVolList;
    public float[] ambientSndVolList;

    /// <summary>
    /// True while AudioFadeOut runs on ambientTrack. A second ambient fade-out quits at once while
    /// it is set.
    /// </summary>
    private bool ambientFade;
    /// <summary>
    /// Incremented by every PlayAmbient call. A running ambient fade-out compares it with the value
    /// it started with and stops if they differ.
    /// </summary>
    private int ambientPlayCount;
    /// <summary>
    /// True during a cross-fade or a music fade-out. PlayMusic and StopMusic start nothing while it
    /// is set.
    /// </summary>
    private bool musicFade;
    private int currTrack;
    private AudioClip _nextMusic;

    /// <summary>
    /// Every element is dereferenced in Awake, so each slot must hold a source.
    /// </summary>
    public AudioSource[] musicTracks = new AudioSource[3];

    /// <summary>
    /// A value of -1 means nothing is playing or the source is fading out, and the volume setters
    /// then leave the source alone.
    /// </summary>
    private int currAmbientIndex = -1;
    private int currBGMIndex = -1;
    /// <summary>
    /// Copied from musicTracks.Length in Awake. JumpCurrTrackIndex wraps at this value.
    /// </summary>
    private int maxBGMTrack = -1;
    private int prevTrack = -1;
    /// <summary>
    /// _trackID and _duration pass the arguments to CrossFadeMusic, which is started by name and so
    /// takes no parameters.
    /// </summary>
    private int _trackID = -1;
    private float _duration = DefaultDuration;

    public static AudioManager Singleton
    {
        get
        {
            if (_inst == null)
            {
                _inst = FindObjectOfType<AudioManager>();
            }
            return _inst;
        }
        set
        {
            _inst = value;
        }
    }

    void Awake()
    {
        Singleton = this;
        maxBGMTrack = musicTracks.Length;
        for (int i = 0; i < maxBGMTrack; i++)
        {
            // Music and ambient sources ignore AudioListener.volume, which SetSoundEffectsVolume
            // uses as the effects level, so the three level settings stay independent.
            musicTracks[i].ignoreListenerVolume = true;
        }
        ambientTrack.ignoreListenerVolume = true;
    }

    void Start()
    {
        // Writes the stored levels back through the setters, which clamps them to 0–1 and applies
        // them to the listener and to any clip already playing.
        SetSoundEffectsVolume(AudioUtil.soundVolume);
        SetMusicVolume(AudioUtil.musicVolume);
        SetAmbientVolume(AudioUtil.environmentVolume);
    }

    public void SetSoundEffectsVolume(float vol)
    {
        AudioUtil.soundVolume = Mathf.Clamp01(vol);
        // The listener volume acts as the master level for every source that does not ignore it,
        // which here means the effect sources.
        AudioListener.volume = AudioUtil.soundVolume;
    }

    public void SetMusicVolume(float vol)
    {
        AudioUtil.musicVolume = Mathf.Clamp01(vol);
        if (currBGMIndex != -1)
        {
            // Example: a bgmVolList entry of 0.8 with vol 0.5 gives 0.4. Only the current source
            // is rescaled. A running cross-fade keeps the target it computed when it started.
            musicTracks[currTrack].volume = bgmVolList[currBGMIndex] * AudioUtil.musicVolume;
        }
    }

    public void SetAmbientVolume(float vol)
    {
        AudioUtil.environmentVolume = Mathf.Clamp01(vol);
        if (currAmbientIndex != -1)
        {
            ambientTrack.volume = ambientSndVolList[currAmbientIndex] * AudioUtil.environmentVolume;
        }
    }

    public bool PlaySFX(UISFX sfx, AudioSource src = null)
    {
        // A missing clip logs an error and returns false without touching any source.
        AudioClip clip = uiSFXList[(int)sfx];
        if (clip == null)
        {
            Debug.LogError("Missing AudioClip for " + sfx.ToString());
            return false;
        }

        PlayOneShotOn(src, clip, uiSFXVolList[(int)sfx]);
        return true;
    }

    public bool PlaySFX(IngameOnlySFX sfx, AudioSource src = null)
    {
        // The clips come from whichever IngameOnlySoundList last woke. The method returns false
        // when there is none or the slot is empty.
        IngameOnlySoundList list = IngameOnlySoundList.Instance;
        if (list == null || list.ingameOnlySFXList[(int)sfx] == null)
        {
            Debug.LogError("Missing AudioClip for " + sfx.ToString());
            return false;
        }

        PlayOneShotOn(src, list.ingameOnlySFXList[(int)sfx], list.ingameOnlySFXVolList[(int)sfx]);
        return true;
    }

    public bool PlaySFX(MenuOnlySFX sfx, AudioSource src = null)
    {
        // This works the same way as the in-game overload, but reads from the menu-only list.
        MenuOnlySoundList list = MenuOnlySoundList.Instance;
        if (list == null || list.menuOnlySFXList[(int)sfx] == null)
        {
            Debug.LogError("Missing AudioClip for " + sfx.ToString());
            return false;
        }

        PlayOneShotOn(src, list.menuOnlySFXList[(int)sfx], list.menuOnlySFXVolList[(int)sfx]);
        return true;
    }

    private void PlayOneShotOn(AudioSource src, AudioClip clip, float clipVolume)
    {
        // With no source given, the sound plays on this object's own AudioSource, which
        // RequireComponent guarantees. Stop cuts off whatever that source was playing before the
        // one-shot starts.
        AudioSource target = (src == null) ? audio : src;
        target.Stop();
        target.PlayOneShot(clip, clipVolume * AudioUtil.soundVolume);
    }

    public bool PlayMusic(BGM music, float duration = 0f)
    {
        AudioSource track = musicTracks[currTrack];
        AudioClip clip = bgmList[(int)music];

        // A new clip starts only when no fade is running, the current source exists, and the
        // requested clip is not already playing on it. Duration 0 or less swaps the clip on the
        // same source at once. A positive duration cross-fades to the next source. The result is
        // true only on the immediate path, because starting a cross-fade also returns false.
        if (!musicFade && track != null && (track.clip != clip || !track.isPlaying))
        {
            if (duration <= 0f)
            {
                PlayMusicTrackNormally(music);
                return true;
            }

            PlayMusicCrossFade(music, duration);
            return false;
        }

        // The remaining branches only log why the request was refused.
        if (track == null)
        {
            Debug.LogError("AudioManager.PlayMusic(): the track you're trying to play, [" + music.ToString() + "], is null.");
        }
        if (track.clip == clip && track.isPlaying)
        {
            Debug.Log("AudioManager.PlayMusic(): the track [" + music.ToString() + "], is already playing.");
        }
        if (musicFade)
        {
            Debug.LogError("AudioManager.PlayMusic(): Cross-fading in progress, unable to play another track at the moment.");
        }
        return false;
    }

    public bool PlayAmbient(AmbientSnd music)
    {
        if (ambientTrack == null)
        {
            return false;
        }

        int index = (int)music;
        // Changing the stamp and clearing ambientFade makes any running ambient fade-out exit
        // after its next frame, so the new clip is not faded down.
        ambientPlayCount++;
        ambientFade = false;
        ambientTrack.Stop();
        ambientTrack.clip = ambientSndList[index];
        ambientTrack.volume = ambientSndVolList[index] * AudioUtil.environmentVolume;
        ambientTrack.Play();
        currAmbientIndex = index;
        return true;
    }

    /// <summary>
    /// Stops the cross-fade coroutine by name, which works because it was started by name; the
    /// outgoing source of that fade is stopped as well.
    /// </summary>
    public void StopMusicInstant()
    {
        musicFade = false;
        if (musicTracks[currTrack] != null)
        {
            StopCoroutine("CrossFadeMusic");
            musicTracks[currTrack].Stop();
        }
        // prevTrack still names the outgoing source of the last cross-fade, so an interrupted fade
        // does not leave it playing.
        if (prevTrack != -1 && musicTracks[prevTrack] != null)
        {
            musicTracks[prevTrack].Stop();
        }
    }

    public void StopMusic(float duration = 0f)
    {
        if (musicTracks[currTrack] != null && !musicFade)
        {
            // With the default duration of 0, the fade loop is skipped and the source is silenced
            // and stopped before StartCoroutine returns.
            StartCoroutine(AudioFadeOut(musicTracks[currTrack], duration));
        }
    }

    public void StopAmbient()
    {
        if (ambientTrack != null)
        {
            // A repeat call while the fade runs ends at once through the ambientFade check.
            StartCoroutine(AudioFadeOut(ambientTrack, DefaultDuration));
        }
    }

    private void JumpCurrTrackIndex()
    {
        // With three sources the index goes 0, 1, 2, 0 and so on.
        currTrack++;
        if (currTrack >= maxBGMTrack)
        {
            currTrack = 0;
        }
    }

    private void PlayMusicTrackNormally(BGM music)
    {
        int index = (int)music;
        AudioSource track = musicTracks[currTrack];
        track.clip = bgmList[index];
        track.volume = bgmVolList[index] * AudioUtil.musicVolume;
        track.Play();
        currBGMIndex = index;
        Debug.LogError("debug: PlayMusic: " + music);
    }

    private void PlayMusicCrossFade(BGM music, float duration)
    {
        _nextMusic = bgmList[(int)music];
        _duration = duration;
        _trackID = (int)music;
        // The coroutine is started by name so that StopMusicInstant can end it with
        // StopCoroutine(string).
        StartCoroutine("CrossFadeMusic");
    }

    private void ResetMusicFadingData()
    {
        _nextMusic = null;
        _trackID = -1;
    }

    private IEnumerator CrossFadeMusic()
    {
        // The flag is set before any work so that PlayMusic and StopMusic refuse new requests
        // until the fade ends.
        musicFade = true;
        prevTrack = currTrack;
        JumpCurrTrackIndex();

        AudioSource incoming = musicTracks[currTrack];
        AudioSource outgoing = musicTracks[prevTrack];

        incoming.clip = bgmList[_trackID];
        currBGMIndex = _trackID;
        incoming.Play();
        incoming.volume = 0f;

        float duration = _duration;
        float elapsed = 0f;
        float incomingTargetVol = bgmVolList[_trackID] * AudioUtil.musicVolume;
        // The outgoing source fades from its current level, which may already be below its
        // configured volume.
        float outgoingStartVol = outgoing.volume;

        // The loop ends before t reaches 1, so the incoming source is set to its target afterwards.
        while (elapsed < duration)
        {
            // The fade is linear. With a duration of 2 and 0.5 s elapsed, t is 0.25, so the
            // outgoing source is at 75% of its start and the incoming one at 25% of its target.
            float t = elapsed / duration;
            outgoing.volume = (1f - t) * outgoingStartVol;
            incoming.volume = t * incomingTargetVol;
            elapsed += Time.deltaTime;
            yield return null;
        }

        Debug.Log("CrossFade End");
        incoming.volume = incomingTargetVol;
        outgoing.Stop();
        ResetMusicFadingData();
        musicFade = false;
    }

    private IEnumerator AudioFadeOut(AudioSource src, float duration)
    {
        // The stamp is taken before the first yield, so a PlayAmbient call made during the fade
        // can be detected.
        int ambientStamp = ambientPlayCount;
        if (src == ambientTrack)
        {
            // Clearing the index stops SetAmbientVolume or SetMusicVolume from raising the level
            // again mid-fade.
            currAmbientIndex = -1;
            if (ambientFade)
            {
                yield break;
            }
            ambientFade = true;
        }
        if (src == musicTracks[currTrack])
        {
            currBGMIndex = -1;
            if (musicFade)
            {
                yield break;
            }
            musicFade = true;
        }

        float startVol = src.volume;
        float elapsed = 0f;
        while (elapsed < duration)
        {
            // Example: with a start of 0.4 and a duration of 1.618, the volume is 0.2 after 0.809
            // s.
            src.volume = (1f - elapsed / duration) * startVol;
            elapsed += Time.deltaTime;
            yield return null;
            // The stamp is checked after the yield, so a new ambient clip interrupts the fade from
            // the following frame. The fade then leaves ambientFade to PlayAmbient, which already
            // cleared it.
            if (src == ambientTrack && ambientStamp != ambientPlayCount)
            {
                yield break;
            }
        }
        src.volume = 0f;
        src.Stop();

        if (src == ambientTrack)
        {
            ambientFade = false;
        }
        if (src == musicTracks[currTrack])
        {
            musicFade = false;
        }
    }

    /// <summary>
    /// No level is applied here. Looping is turned off and the clip replaced, so anything the
    /// source was playing is cut off. A null source is ignored.
    /// </summary>
    public static void PlayUnitAudio(AudioSource src, AudioClip sfx)
    {
        if (src != null)
        {
            src.loop = false;
            src.clip = sfx;
            src.Play();
        }
    }
}
