// Stand-in for the Unity engine's particles and legacy animation (ParticleSystem, ParticleEmitter, Animation, AnimationClip,
// AnimationState): they hold their state and play nothing; an animation counts as playing for its clip's length.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's ParticleSystem, ParticleEmitter and legacy Animation components as holders
    /// of settings and play flags; the clip-length timing lives in Animation.Play.
    /// </summary>
    public enum ParticleSystemSimulationSpace { Local, World }

    public class ParticleSystem : Component
    {
        public float playbackSpeed = 1f, duration = 5f, startSize = 1f, startSpeed = 5f, startLifetime = 5f, emissionRate = 10f, time;
        public Color startColor = Color.white;
        public bool loop = true, playOnAwake = true, enableEmission = true;
        public ParticleSystemSimulationSpace simulationSpace;
        bool m_Playing;
        public bool isPlaying { get { return m_Playing; } }
        public bool isStopped { get { return !m_Playing; } }
        public bool isPaused { get; private set; }
        /// <summary>
        /// Always 0 here, where Unity reports how many particles are alive.
        /// </summary>
        public int particleCount { get { return 0; } }
        IEnumerable<ParticleSystem> Tree(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) { p.m_Playing = true; p.isPaused = false; } }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) p.m_Playing = false; }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) p.isPaused = true; }
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Emit(int count) { }
        public void Simulate(float t) { }
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true, enabled = true;
        public float minSize, maxSize, minEnergy, maxEnergy, minEmission, maxEmission;
        public void Emit() { }
        public void Emit(int count) { }
        public void ClearParticles() { }
    }

    public class AnimationClip : Object
    {
        public float length = 1f, frameRate = 30f;
        public WrapMode wrapMode;
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float speed = 1f, time, weight, normalizedSpeed = 1f;
        public bool enabled;
        public int layer;
        public WrapMode wrapMode;
        public float length { get { return clip != null ? clip.length : 1f; } }
        public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
    }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers }

    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public AnimationClip[] m_Clips = new AnimationClip[0];
        public WrapMode wrapMode;
        public bool playAutomatically = true, animatePhysics;
        public AnimationCullingType cullingType;
        readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
        float m_PlayingUntil = -1f;
        string m_Playing;

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (!m_States.TryGetValue(name, out s))
                    m_States[name] = s = new AnimationState { name = name, clip = GetClip(name) };
                return s;
            }
        }
        public IEnumerator GetEnumerator() { return m_States.Values.GetEnumerator(); }
        public AnimationClip GetClip(string name) { return Array.Find(m_Clips, c => c != null && c.name == name) ?? (clip != null && clip.name == name ? clip : null); }
        /// <summary>
        /// newName is ignored, so the clip is found only by its own name; Unity registers it under
        /// newName.
        /// </summary>
        public void AddClip(AnimationClip c, string newName) { Array.Resize(ref m_Clips, m_Clips.Length + 1); m_Clips[m_Clips.Length - 1] = c; }
        public int GetClipCount() { return m_Clips.Length; }

        public bool isPlaying { get { return m_Playing != null && (this[m_Playing].wrapMode == WrapMode.Loop || wrapMode == WrapMode.Loop || Time.time < m_PlayingUntil); } }
        public bool IsPlaying(string name) { return m_Playing == name && isPlaying; }
        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState s = this[animation];
            s.enabled = true; s.time = 0f;
            m_Playing = animation;
            m_PlayingUntil = Time.time + s.length / Mathf.Max(Mathf.Abs(s.speed), 0.0001f);
            // Returns true even when no clip has that name, where Unity returns false.
            return true;
        }
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }
        /// <summary>
        /// Starts at once, where Unity waits for the playing animations to finish first.
        /// </summary>
        public AnimationState PlayQueued(string animation) { Play(animation); return this[animation]; }
        public void Blend(string animation) { }
        public void Blend(string animation, float targetWeight, float fadeLength) { }
        public void Stop() { m_Playing = null; }
        public void Stop(string name) { if (m_Playing == name) m_Playing = null; }
        public void Rewind() { }
        public void Sample() { }
    }
}
