/*
 * Holds one effect sound's trigger time, clip, loop flag and fade-out length. TriggerSound plays
 * the clip on TheAudio, which must be set first. Update is given the effect's current age and
 * total lifetime, and lowers the volume during the final FadeOutPeriod seconds of the sound or of
 * the effect.
 */
using UnityEngine;

/// <summary>
/// 특정 이펙트 사운드의 트리거 타이밍
/// </summary>
[System.Serializable]
public class EffectSoundEvent
{
    /// <summary>
    /// -1 marks the volume as not yet captured; the first TriggerSound records it, and later calls
    /// restore it after a fade.
    /// </summary>
    float _defaultVolume = -1f;

    /// <summary>
    /// 현재 사운드가 설정되어 있지 않은 경우 플레이 되지 않는다.
    /// </summary>
    public AudioSource TheAudio
    {
        get;
        set;
    }

    public float Time;
    public AudioClip Sound;
    public bool IsSoundLoop;
    public float FadeOutPeriod;

    /// <summary>
    /// 직접 트리거링 한다
    /// </summary>
    public void TriggerSound()
    {
        if (Sound == null)
        {
            return;
        }

        TheAudio.clip = this.Sound;
        TheAudio.loop = this.IsSoundLoop;
        TheAudio.Play();

        if (_defaultVolume < 0)
        {
            _defaultVolume = TheAudio.volume;
        }
        else
        {
            TheAudio.volume = _defaultVolume;
        }
    }

    internal void Update(float currentLife, float lifeTime)
    {
        if (this.FadeOutPeriod == 0)
        {
            return;
        }
        
        if (this.Time > currentLife)
        {
            return;
        }

        if (Sound == null)
        {
            return;
        }

        if (this.IsSoundLoop == false)
        {
            float soundStart = currentLife - Time;

            if (soundStart < Sound.length)
            {
                float soundEnd = Sound.length;

                // 소리가 커지는 구간을 없애기 위한 로직:  
                // 소리가 Life Time 보다 길러나는 길게 나오는 경우 
                // 이펙트가 종료되는 시간을 소리가 종료되는 시간으로 사용함.
                if (lifeTime < this.Time + Sound.length)
                {
                    // Example: Time 1, a 3 s clip and lifeTime 2 mean the sound is cut 1 s after
                    // it starts, so the fade aims at that point.
                    soundEnd = lifeTime - this.Time;
                }

                float soundRemainTime = soundEnd - soundStart;

                if (soundRemainTime < FadeOutPeriod && soundRemainTime > 0)
                {
                    // 둘다 거의 붙어있는 경우이다.
                    FadeSound(soundRemainTime);
                }
            }
        }
        else
        {
            float soundRemainTime = lifeTime - currentLife;

            if (soundRemainTime < this.FadeOutPeriod)
            {
                FadeSound(soundRemainTime);
            }
        }
    }

    void FadeSound(float dt)
    {
        float ratio = (this.FadeOutPeriod - dt) / FadeOutPeriod;
        // Quadratic fade: with a period of 1 and 0.5 s left, ratio 0.5 gives 75% of the default
        // volume, falling to 0 at the end.
        this.TheAudio.volume = (1 - ratio * ratio) * this._defaultVolume;
    }
}
