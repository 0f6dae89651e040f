/*
 * Static audio settings shared by the managers: the environment, music and effect levels, cooldown
 * lengths, and 3D distance settings. ConfigureAudioSource writes the distance, rolloff and effects
 * level onto a source, while the _Env variant sets only the minimum distance and the environment
 * level.
 */
using UnityEngine;

public class AudioUtil
{
    public static bool JustLoadFromSaveData = false;

    public static float environmentVolume = 1.0f ;
    public static float musicVolume       = 0.5f ;
	public static float soundVolume       = 1.0f;

	public static float unitSoundCoolDown = 0.2f;
	public static float soundCoolDown = 0.5f;

    private static float audioSourceMinDistance;
    private static float maxDistance = 100.0f;
    private static AudioRolloffMode rolloffMode = AudioRolloffMode.Linear;

    public static bool SetVolumeAndSaveToPS4(float music, float sfx)
    {
        // Both levels are stored as given, without clamping, and the result of the save-setting
        // call is returned.
        musicVolume = music;
        soundVolume = sfx;

        return RNGPS4SaveGame.SavedSetting();
    }

    public static void ConfigureAudioSource(AudioSource audioSource)
    {
        audioSource.minDistance = audioSourceMinDistance;
        audioSource.maxDistance = maxDistance;
        audioSource.rolloffMode = rolloffMode;
        audioSource.volume = soundVolume;
    }

	internal static void ConfigureAudioSource_Env(AudioSource audioSource)
	{
		audioSource.minDistance = audioSourceMinDistance;
		audioSource.volume = environmentVolume;
	}

}
