/*
 * Plays one of four random variants of a unit's attack, death, move or select clip from its
 * UnitFormationSound. It plays on the AudioSource that RequireComponent guarantees, through
 * AudioManager.PlayUnitAudio. Unlike GlobalSoundManager.PlayUnitSound, there is no channel
 * cooldown: each call replaces the clip and restarts the source.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class UnitSoundList : MonoBehaviour {
    public UnitFormationSound soundList;
    public AudioClip[] unitSFXList;
    public AudioClip[] unitSFXVolumeList;

    private AudioClip GetClip(UnitSFX sfx)
    {
        // The enum's integer value indexes the clip array directly.
        return unitSFXList[(int)sfx];
    }


    public void PlaySFX(UnitSoundEnum sfx)
    {
        int r = 0;
        // The int form of Random.Range excludes 4, so r is 0 to 3, and each value selects variant
        // 1 to 4 with equal chance.
        r = Random.Range(0, 4);

        switch (sfx)
        {
            case UnitSoundEnum.Attack:
                // The audio property is this object's own AudioSource.
                if (r < 1) AudioManager.PlayUnitAudio(audio, soundList.Attack1);
                else if (r < 2) AudioManager.PlayUnitAudio(audio, soundList.Attack2);
                else if (r < 3) AudioManager.PlayUnitAudio(audio, soundList.Attack3);
                else AudioManager.PlayUnitAudio(audio, soundList.Attack4);
                break;
            case UnitSoundEnum.Death:
                if (r < 1) AudioManager.PlayUnitAudio(audio, soundList.Death1);
                else if (r < 2) AudioManager.PlayUnitAudio(audio, soundList.Death2);
                else if (r < 3) AudioManager.PlayUnitAudio(audio, soundList.Death3);
                else if (soundList.Death4 != null) AudioManager.PlayUnitAudio(audio, soundList.Death4);
                else AudioManager.PlayUnitAudio(audio, soundList.Death3);
                break;
            case UnitSoundEnum.MoveUnit:
                if (r < 1) AudioManager.PlayUnitAudio(audio, soundList.Move1);
                else if (r < 2) AudioManager.PlayUnitAudio(audio, soundList.Move2);
                else if (r < 3) AudioManager.PlayUnitAudio(audio, soundList.Move3);
                else AudioManager.PlayUnitAudio(audio, soundList.Move4);
                break;
            case UnitSoundEnum.SelectUnit:
                if (r < 1) AudioManager.PlayUnitAudio(audio, soundList.Select1);
                else if (r < 2) AudioManager.PlayUnitAudio(audio, soundList.Select2);
                else if (r < 3) AudioManager.PlayUnitAudio(audio, soundList.Select3);
                else AudioManager.PlayUnitAudio(audio, soundList.Select4);
                break;
        }
    }
}
