/*
 * Wraps this object's AudioSource with a cooldown. Playing a clip closes the channel for that
 * clip's length, and Update counts down and reopens it. CheckUnitCoolDownReset lets a selection or
 * a change of sound type cut the wait short.
 */
using UnityEngine;

public class SoundChannel : MonoBehaviour
{
    public bool ready = true;
    public float coolDownCounter = 0.0f;
    public bool useCoolDown = true;

    private UnitSoundEnum lastSoundType;

	// Update is called once per frame
	void Update ()
    {
        if (useCoolDown)
        {
            if (coolDownCounter > 0)
            {
                coolDownCounter -= Time.deltaTime;
                // ready flips back only when the counter crosses zero. ResetCoolDownAndReady sets
                // both values directly.
                if (coolDownCounter <= 0)
                {
                    ready = true;
                }
            }
        }
	}

    public void PlaySound(AudioClip sound)
    {
        // When useCoolDown is off, every call plays, with no throttling.
        if (useCoolDown)
        {
            if (ready == false) return;

            coolDownCounter = sound.length;
            ready = false;
        }
        gameObject.audio.Stop();
        gameObject.audio.PlayOneShot(sound);
    }

    public void ResetCoolDownAndReady()
    {
        ready = true;
        coolDownCounter = 0.0f;
    }

    public void CheckUnitCoolDownReset(UnitSoundEnum soundType)
    {
        if (ready)
        {
            lastSoundType = soundType;
            return; 
        }

        // Example: while an Attack clip is blocking, a Death request resets the cooldown, but
        // another Attack request stays blocked.
        if (soundType == UnitSoundEnum.SelectUnit || soundType != lastSoundType)
        {
            ResetCoolDownAndReady();
        }

        lastSoundType = soundType;
    }
}
