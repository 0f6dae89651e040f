/*
 * Lists the menu-only sound IDs, and holds a per-scene clip and level table indexed by them that
 * AudioManager reads through the static Instance.
 */
using UnityEngine;

public enum MenuOnlySFX
{
    /// <summary>
    /// Invalid takes -1 so that the first real entry is 0, matching the first array slot.
    /// </summary>
    Invalid = -1,
    Briefing_Voice_Attack_1,
    Briefing_Voice_Attack_2,
    Briefing_Voice_Attack_3,
    Briefing_Voice_Attack_4,
    Briefing_Voice_Wololo,
    Briefing_Voice_WinLose,
    Briefing_Battlewords,
}

public class MenuOnlySoundList : MonoBehaviour
{
    public static MenuOnlySoundList Instance;

    public AudioClip[] menuOnlySFXList;
    public float[] menuOnlySFXVolList;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }
    
}
