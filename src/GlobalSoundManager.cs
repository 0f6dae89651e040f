/*
 * Serializable data classes map actors, scenes, UI keys and announcements to clips.
 * GlobalSoundManager plays them through SoundChannel components. Static methods reach the instance
 * set in Awake. Unit sounds pass through UnitSoundChannel's cooldown, where each clip blocks
 * further unit sounds for its own length unless a selection or a different sound type resets it.
 * On each level load, the ambient clip is chosen by matching the scene name against the enum
 * names.
 */
using System;
using UnityEngine;

[System.Serializable]
public class UnitFormationSound
{
	public ActorEnum actorType;

	public AudioClip Attack1;
	public AudioClip Attack2;
	public AudioClip Attack3;
	public AudioClip Attack4;

	public AudioClip Move1;
	public AudioClip Move2;
	public AudioClip Move3;
	public AudioClip Move4;

	public AudioClip Select1;
	public AudioClip Select2;
	public AudioClip Select3;
	public AudioClip Select4;

	public AudioClip Death1;
	public AudioClip Death2;
	public AudioClip Death3;
	public AudioClip Death4;
}

[System.Serializable]
public class environmentSound
{
    /// <summary>
    /// This matches only when the scene name equals the enum value's name exactly.
    /// </summary>
    public SceneEnum sceneEnum;
    public AudioClip ambientSound;
}

[System.Serializable]
public class UISound
{
    public UISoundEnum uiSoundEnum;
    public AudioClip uiSound;
}

[System.Serializable]
public class AnnoucementSound
{
    public AnnoucementSoundEnum annoucementSoundEnum;
    public AudioClip annoucementSound;
}

[System.Serializable]
public class UISoundConfig
{
    public UISoundEnum Key;
    public AudioClip Clip;
}

public class GlobalSoundManager : MonoBehaviour
{
    /// <summary>
    /// There is no scene search, so this stays null until some instance runs Awake.
    /// </summary>
    static GlobalSoundManager _instance = null;

    public AudioClip[] InGameSoundList;
    public UnitFormationSound[] UnitSoundList;
    
    public environmentSound[] EnvironmentSoundList;
    public AnnoucementSound[] annoucementSoundList;

    public SoundChannel environmentChannel;
    public SoundChannel gameSoundChannel;
    public SoundChannel UISoundChannel;
    public SoundChannel UnitSoundChannel;

    private Transform mainCameraTransform;

    private static float randomValue;

    public static GlobalSoundManager Singleton
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
        ConfigureChannelsAudio();
        // The channels are configured before this check, and the static play methods do not check
        // enabled, so they still play when sound is switched off here.
        if (!Configuration.Singleton.EnableSound)
        {
            enabled = false;
        }

        // Ok, for some reason we need to call this even on the MainMenu for the Audio World to be properly configured.
        // So ya, don't remove the call from here, as sneaky as it is.
        if(gameObject.audio != null)
        {
            AudioUtil.ConfigureAudioSource(gameObject.audio);
        }
    }

    private void ConfigureChannelsAudio()
    {
		// UnitSoundChannel is not configured here and keeps its scene settings.
		AudioUtil.ConfigureAudioSource_Env(environmentChannel.audio);

        AudioUtil.ConfigureAudioSource(gameSoundChannel.audio);
        AudioUtil.ConfigureAudioSource(UISoundChannel.audio);
    }

    public static void PlayUISound(UISoundEnum key)
    {

    }

    public static void PlayUnitSound(FormationPropertyConfigurator fpc, UnitSoundEnum soundType)
    {

        ActorEnum actor = fpc.TheActorType;
        AudioSource formationAS = fpc.TheAudioSource;

        if (_instance != null && _instance.UnitSoundList != null)
        {
            // This clears the cooldown for selections or for a type different from the last one,
            // so repeated sounds of the same type stay throttled.
            _instance.UnitSoundChannel.CheckUnitCoolDownReset(soundType);
            if (!_instance.UnitSoundChannel.ready) return;

            foreach (UnitFormationSound ufs in _instance.UnitSoundList)
            {
                if (ufs.actorType == actor)
                {
                    switch (soundType)
                    {
                        case UnitSoundEnum.Attack:
                            // Int Random.Range(0, 4) yields 0 to 3, so each variant has an equal
                            // chance.
                            randomValue = UnityEngine.Random.Range(0, 4);
                            if (randomValue < 1)    PlaySound(formationAS, ufs.Attack1);
                            else if (randomValue < 2)   PlaySound(formationAS, ufs.Attack2);
                            else if (randomValue < 3)   PlaySound(formationAS, ufs.Attack3);
                            else                    PlaySound(formationAS, ufs.Attack4);
                            break;
                        case UnitSoundEnum.Death:
                            randomValue = UnityEngine.Random.Range(0, 4);
                            if (randomValue < 1)    PlaySound(formationAS, ufs.Death1);
                            else if (randomValue < 2)   PlaySound(formationAS, ufs.Death2);
                            else if (randomValue < 3)   PlaySound(formationAS, ufs.Death3);
                            else if (ufs.Death4 != null)    PlaySound(formationAS, ufs.Death4);
                            else PlaySound(formationAS, ufs.Death3);
                            break;
                        case UnitSoundEnum.MoveUnit:
                            randomValue = UnityEngine.Random.Range(0, 4);
                            if (randomValue < 1)    PlaySound(formationAS, ufs.Move1);
                            else if (randomValue < 2)   PlaySound(formationAS, ufs.Move2);
                            else if (randomValue < 3)   PlaySound(formationAS, ufs.Move3);
                            else                    PlaySound(formationAS, ufs.Move4);
                            break;
                        case UnitSoundEnum.SelectUnit:
                            randomValue = UnityEngine.Random.Range(0, 4);

                            // Selection sounds go to the camera's selection source when one
                            // exists, rather than to the formation's source.
                            if (TopDownCamera.TheSelectionAS != null)
                                formationAS = TopDownCamera.TheSelectionAS;

                            if (randomValue < 1)    PlaySound(formationAS, ufs.Select1);
                            else if (randomValue < 2)   PlaySound(formationAS, ufs.Select2);
                            else if (randomValue < 3)   PlaySound(formationAS, ufs.Select3);
                            else                    PlaySound(formationAS, ufs.Select4);
                            break;
                    }
                    // This leaves the foreach after the first matching actor, so later entries for
                    // the same actor are never used.
                    break;
                }
            }
        } 
    }

    private static void PlaySound(AudioSource formationAS, AudioClip audioClip)
    {
        formationAS.Stop();
        formationAS.PlayOneShot(audioClip);
        // The cooldown runs for the clip's length. For example, a 1.2 s clip blocks further
        // same-type unit sounds until SoundChannel.Update has counted down 1.2 s of frame time.
        Singleton.UnitSoundChannel.coolDownCounter = audioClip.length;
        Singleton.UnitSoundChannel.ready = false;
	}

    public static void PlayInGameSound(InGameSoundEnum inGameSoundEnum)
    {
        // The enum value is the index, and only the upper bound is checked. The check tests the
        // manager's own AudioSource, but the sound plays on gameSoundChannel, subject to that
        // channel's cooldown.
        if (_instance != null && _instance.InGameSoundList != null && (int)inGameSoundEnum < _instance.InGameSoundList.Length && _instance.audio != null)
            _instance.gameSoundChannel.PlaySound(_instance.InGameSoundList[(int)inGameSoundEnum]);
    }

    public static void PlayAnnoumentSound(AnnoucementSoundEnum annoucementSoundEnum)
    {
        if (_instance != null && _instance.annoucementSoundList != null && (int)annoucementSoundEnum < _instance.annoucementSoundList.Length && _instance.audio != null)
            _instance.gameSoundChannel.PlaySound(_instance.annoucementSoundList[(int)annoucementSoundEnum].annoucementSound);
    }

    private void SetupEnvironmentChannel()
    {
        // Makes the environment channel loop, and lets it play without waiting on a cooldown.
        if (environmentChannel != null)
        {
            environmentChannel.audio.loop = true;
            environmentChannel.useCoolDown = false;
        }
    }

    void OnLevelWasLoaded(int level)
    {
        bool found = false;
        // Every entry is scanned, so a later match replaces an earlier one's clip. Play restarts
        // the clip from the beginning even when it is unchanged.
        for (int enviromentNum = 0; enviromentNum < EnvironmentSoundList.Length; enviromentNum++)
        {
            environmentSound AmbSound = EnvironmentSoundList[enviromentNum];
            if (Application.loadedLevelName == AmbSound.sceneEnum.ToString())
            {
                found = true;
                environmentChannel.audio.clip = AmbSound.ambientSound;
                environmentChannel.audio.Play();
            }

        }
        if (!found)
        {
            environmentChannel.audio.Stop();
        }
    }

}
