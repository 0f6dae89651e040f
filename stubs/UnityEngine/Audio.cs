// Stand-in for the Unity engine's audio (AudioSource, AudioClip, AudioListener): holds its settings and plays nothing;
// a source counts as playing for its clip's length.
using System;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioClip : Object
    {
        public float length = 1f;
        public int samples, frequency = 44100, channels = 2;
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, minDistance = 1f, maxDistance = 500f, spatialBlend, panLevel = 1f, spread, dopplerLevel = 1f, time;
        public bool loop, mute, playOnAwake = true, ignoreListenerVolume, bypassEffects;
        public int priority = 128;
        public AudioRolloffMode rolloffMode;
        float m_Until = -1f;

        public bool isPlaying { get { return m_Until >= 0f && (loop || Time.time < m_Until); } }
        public void Play() { m_Until = Time.time + (clip != null ? clip.length : 0f); }
        /// <summary>
        /// Both delayed forms ignore the delay and start at once; Unity waits first.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { Play(); }
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
        public void Stop() { m_Until = -1f; }
        /// <summary>
        /// Pause ends play here, unlike Unity, which keeps the position for UnPause.
        /// </summary>
        public void Pause() { m_Until = -1f; }
        public static void PlayClipAtPoint(AudioClip c, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume) { }
    }
}
