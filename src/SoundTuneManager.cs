/*
 * Holds tune clips set in the inspector for victory, defeat, new card, gacha and quest results.
 * Each frame, it clears TestTune back to null once it has been set.
 */
using UnityEngine;

public class SoundTuneManager : MonoBehaviour {



    public AudioClip Tune_Victory;
    public AudioClip Tune_Defeat;
    public AudioClip Tune_NewCard;
    public AudioClip Tune_Gacha;
    public AudioClip Tune_QuestDone;

    // Test
    public AudioClip TestTune;

    void Update()
    {
        if (TestTune != null) 
        {
            TestTune = null;
		}
    }

    public void PlayTune(AudioClip ac)
    {
        


    }



}
