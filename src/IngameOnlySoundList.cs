/*
 * A per-scene table of in-game clips and their levels, indexed by IngameOnlySFX. It is published
 * through Instance for AudioManager.PlaySFX and cleared on destroy so lookups then see null.
 */
using UnityEngine;

public class IngameOnlySoundList : MonoBehaviour
{
    public static IngameOnlySoundList Instance;

    public AudioClip[] ingameOnlySFXList;
    public float[] ingameOnlySFXVolList;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }
    
}
