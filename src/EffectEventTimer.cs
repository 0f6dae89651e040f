/*
 * Counts up a life value each frame, plays each sound event whose time falls within the span just
 * covered, and at the end of life either wraps the count for looping or resets it and deactivates
 * the object.
 */
using UnityEngine;


public class EffectEventTimer : MonoBehaviour
{
    public float currentLife;
    public float lifeTime;
    public bool IsLooping;

    public EffectSoundEvent[] SoundEvents;
    AudioSource TheAudio;
    float lifeLastFrame;

    void Awake()
    {
        if (SoundEvents.Length > 0)
        {
            for (int i = 0; i < SoundEvents.Length; i++)
            {
                // Each event gets its own added AudioSource.
                SoundEvents[i].TheAudio = gameObject.AddComponent<AudioSource>();
                AudioUtil.ConfigureAudioSource(SoundEvents[i].TheAudio);
            }
        }
    }

    void OnEnable()
    {
        currentLife = 0;
    }

    // Update is called once per frame
    void Update()
    {
        lifeLastFrame = currentLife;
        currentLife += Time.deltaTime;


        bool wrapped = false;
        if (currentLife >= lifeTime)
        {
            if (IsLooping)
            {
                // Subtracting keeps the overshoot: with lifeTime 2, a count of 2.05 becomes 0.05.
                currentLife -= lifeTime;
                wrapped = true;
            }
            else
            {
                currentLife = 0;
                gameObject.SetActive(false);
                return;
            }
        }

        for (int n = 0; n < SoundEvents.Length; n++)
        {
            EffectSoundEvent ses = SoundEvents[n];
            
            // Both bounds are inclusive.
            if (wrapped ? (ses.Time >= lifeLastFrame || ses.Time <= currentLife)
                        : (ses.Time >= lifeLastFrame && ses.Time <= currentLife))
            {
                ses.TriggerSound();
            }
            ses.Update(currentLife, lifeTime);
        }
    }
}
