/*
 * Loads the prefab at InSoundPath from Resources asynchronously, shows progress through
 * FormationDataMB, then instantiates the prefab under this object and flags the load as done.
 * Singleton is set in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class SoundLoader : MonoBehaviour
{
    public static SoundLoader Singleton;

    public string InSoundPath;

    public bool LoadInGameSoundEnd { get; set; }


	void Start ()
    {
        Singleton = this;
    
	}

    public void StartLoadInGameSound()
    {
        StartCoroutine(LoadInGameSound());
    }

    private IEnumerator LoadInGameSound()
    {
        // After one completed load, later calls do nothing.
        if (LoadInGameSoundEnd) yield break;

        ResourceRequest rr = Resources.LoadAsync(InSoundPath);
        while (!rr.isDone)
        {
            // Progress runs from 0 to 1, so 0.45 is shown as "Loading sounds 45%".
            float progress = rr.progress * 100f;
            if (progress > 100f) progress = 100f;
            FormationDataMB.Singleton.UnitLoadMsg = "Loading sounds " + (int)progress + "%";
            yield return null;
        }


        GameObject go = GameUtil.CreateGameObjectByPrefab(rr.asset as UnityEngine.GameObject);
        go.name = rr.asset.name;
        GameUtil.AssignChildParent(go, gameObject);
        go.SetActive(true);

        LoadInGameSoundEnd = true;
    
        
    }
}
