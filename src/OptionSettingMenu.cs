using UnityEngine;
using System.Collections;
using Sony.PS4.SavedGame;
using Sony.NP;


public class OptionSettingMenu : BaseClientMenu {
    
    [SerializeField]
    private UISlider musicSlider;
    [SerializeField]
    private UISlider sfxSlider;
    [SerializeField]
    private UISlider ambientSlider;

    private float bgmVol = 1f;
    private float sfxVol = 1f; 
    private float ambientVol = 1f;

    bool InCoroutine = false;



	// Use this for initialization
	void Start () 
    {
        musicSlider.value = AudioUtil.musicVolume;
        sfxSlider.value = AudioUtil.soundVolume;
        ambientSlider.value = AudioUtil.environmentVolume;

        DisableCommandClose();

        OnShow += () => {
            bgmVol = AudioUtil.musicVolume;
            sfxVol = AudioUtil.soundVolume;
            ambientVol = AudioUtil.environmentVolume;

            musicSlider.value = AudioUtil.musicVolume;
            sfxSlider.value = AudioUtil.soundVolume;
            ambientSlider.value = AudioUtil.environmentVolume;

            musicSlider.ForceUpdate();
            sfxSlider.ForceUpdate();
            ambientSlider.ForceUpdate();

       };
	}

    void OnDestroy()
    {
    }


    void CheckLoad()
    {
 
        if (AudioUtil.JustLoadFromSaveData)
        {
            AudioUtil.JustLoadFromSaveData = false;
            musicSlider.value = AudioUtil.musicVolume;
            sfxSlider.value = AudioUtil.soundVolume;
            ambientSlider.value = AudioUtil.environmentVolume;
        }
    }

    void Update()
    {
        base.Update();
        if (this.IsShowing && CommandManager.Singleton.GetCommandDown("Cancel") && !InCoroutine)
        {
            StartCoroutine(SavingOptionSettings());
        }
    }

    public void UpdateBGMVol()
    {
        AudioManager.Singleton.SetMusicVolume(this.musicSlider.value);
    }

    public void UpdateSFXVol()
    {
        AudioManager.Singleton.SetSoundEffectsVolume(this.sfxSlider.value);
    }

    public void UpdateAmbientVol()
    {
        AudioManager.Singleton.SetAmbientVolume(this.ambientSlider.value);

    }

    IEnumerator SavingOptionSettings()
    {
        NotificationMessageCenter.Singleton.ShowMessage(NotificationType.Message, "Saving Options");
#if UNITY_PS4
        InCoroutine = true;
        
        try
        {
            AudioUtil.SetVolumeAndSaveToPS4(this.musicSlider.value, this.sfxSlider.value);
        }
        catch (System.Exception exp)
        {
            NotificationMessageCenter.Singleton.ShowMessage(NotificationType.Error, exp.Message);
            EnableCommandClose();
            ExitCommand();
            InCoroutine = false;
            yield break;
        }


        bool cont = true;
        do
        {
            yield return null;
            try
            {
                cont = SaveLoad.IsBusy;
            }
            catch (System.Exception exp)
            {
                NotificationMessageCenter.Singleton.ShowMessage(NotificationType.Error, "PS4 plugin not found: " + exp.Message);
                EnableCommandClose();
                ExitCommand();
                InCoroutine = false;
                yield break;
            }
        } while (cont);

        while (SaveLoad.IsBusy)
            yield return null;
        EnableCommandClose();

        ExitCommand();
        InCoroutine = false;
#endif 
        yield break;
    }


}
