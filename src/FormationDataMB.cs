/*
 * Holds the stats for each unit type and a shared registry of them. Every FormationUnitStat adds
 * itself to the static FormationStatList when it is constructed, and constructing a
 * FormationDataMB clears that list. In Awake, the first component to wake indexes the list by
 * actor type into ActorToStatMap and becomes Singleton; any later one disables itself. Callers
 * look stats up through GetFormationStat. Unit and corpse prefabs are loaded from Resources paths
 * in one of two ways: lazily for each stat, or all together by the LoadUnitsAsyn coroutine, which
 * then waits for sound loading before reporting that it has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable so that Unity can store these as inspector fields on FormationDataMB. Constructing
/// one also registers it in FormationDataMB.FormationStatList.
/// </summary>
[Serializable]
public class FormationUnitStat : IGameData
{
    /// <summary>
    /// Registration happens at construction, so every instance created, by code or by
    /// serialization, lands in the shared list whether or not it is assigned to a field.
    /// </summary>
    public FormationUnitStat() {
        FormationDataMB.FormationStatList.Add(this);
    }
    public ActorEnum TheActorType;
    public string FormationName;
    public FormationClass FormationType;
    public float AttackDamage;
    /// <summary>
    /// This default, and any inspector value, is overwritten with 5 in FormationDataMB.Awake for
    /// each stat that gets mapped.
    /// </summary>
    public int MeleeAttackRange = 10;
    public int RangeAttackRange;
    public float MeleeAttackTick = 1f;
    public float RangeAttackTick;
    public float BlastRadius;
    public int SquadSize = 10;
    public float Health;
    public float MoveSpeed = 4;
    public float DetectionRange;
    public float HealthBarHeightOffset = 2;
    public Traits TheTraits;
    public Vector3 EyePos = new Vector3(0, 2, 0);
    public float EyeRange = 120;

    /// <summary>
    /// Unity does not serialize auto-properties, so UnitPrefab and CorpsePrefab act as runtime
    /// caches filled from the path strings.
    /// </summary>
    public GameObject UnitPrefab { get; set; }
    public CameraLookAtSettings CameraSettings;
    
    public bool CanHideInGrass = true;
    public float InGameUnitScale = 1.0f;
    public ElementEnum ElementType;
    public GameObject FormationLayout;
    public string UnitPath; //setup with art
    public string CorpsePath;  // setup with art
    
    public GameObject CorpsePrefab { get; set; }

    /// <summary>
    /// A null or empty UnitPath yields null. Otherwise the path sits under the Options folder, e.g.
    /// "A/B" becomes "ClientSide/UnitEntities/Options/A/B".
    /// </summary>
    public string FullUnitPath {
        get
        {
            if (UnitPath == null || UnitPath == string.Empty)
                return null;

            return "ClientSide/UnitEntities/Options/" + UnitPath;
        }
    }
    /// <summary>
    /// Same rule as FullUnitPath, but under the Corpses folder.
    /// </summary>
    public string FullRagDollPath
    {
        get
        {
            if (CorpsePath == null || CorpsePath == string.Empty)
                return null;

            return "ClientSide/UnitEntities/Corpses/" + CorpsePath;
        }
    }
    /// <summary>
    /// Returns the cached prefab when there is one; otherwise it loads synchronously. On a miss it
    /// logs an error but still returns null, and nothing is cached, so the next call tries again.
    /// </summary>
    internal GameObject LoadUnitPrefab()
    {
        if (UnitPrefab != null)
            return UnitPrefab;

        UnitPrefab = Resources.Load(FullUnitPath) as GameObject;

        if (UnitPrefab == null)
            Debug.LogError("Fixme: " + FullUnitPath + " missing ");

        return UnitPrefab;

    }
    /// <summary>
    /// Unlike LoadUnitPrefab, a stat with no corpse path returns null without logging anything.
    /// </summary>
    internal GameObject LoadCorpsePrefab()
    {
        if (CorpsePrefab != null)
            return CorpsePrefab;

        string corpsePath = FullRagDollPath;
        if (corpsePath == null)
            return null;

        CorpsePrefab = Resources.Load(corpsePath) as GameObject;
        return CorpsePrefab;
    }
}
/// <summary>
/// Each F/B field is an inspector-assigned stat entry. The class works on FormationStatList, which
/// those entries fill, rather than on these fields by name.
/// </summary>
public class FormationDataMB : MonoBehaviour
{
    public FormationUnitStat F0_Skeleton;
    public FormationUnitStat F1_WerewolfRavagerStat;
    public FormationUnitStat F2_AerialHarpiesStat;
    public FormationUnitStat F3_FenrirStat;
    public FormationUnitStat F4_EvilSpiritsStat;
    public FormationUnitStat F5_NecroWitchologistStat;
    public FormationUnitStat F6_MalakimSniperStat;
    public FormationUnitStat F7_ValkyrieStat;
    public FormationUnitStat F8_FairyStat;
    public FormationUnitStat F9_SeraphimStat;
    public FormationUnitStat F10_GriffinStat;
    public FormationUnitStat F11_SnappingTurtle;
    public FormationUnitStat F12_Minotaur;
    public FormationUnitStat F13_Dwarf;
    public FormationUnitStat F14_Salamander;
    public FormationUnitStat F15_Centaur;
    public FormationUnitStat F16_Berserker;
    public FormationUnitStat F17_HermitCrab;
    public FormationUnitStat B1_WatchTower;
    public FormationUnitStat B2_Fort;
    public FormationUnitStat F18_treant;
    public FormationUnitStat F19_Naga;
    public FormationUnitStat F20_CrimsonArcher;
    public FormationUnitStat F21_Genie;
    public FormationUnitStat F22_Pyromancer;
    public FormationUnitStat F23_Shaman;
    public FormationUnitStat F24_Merman;
    public FormationUnitStat F25_Hydra;
    public FormationUnitStat F26_Vampire;
    public FormationUnitStat F27_Wolf;
    public FormationUnitStat F28_AncientWatcher;
    public FormationUnitStat F29_Cyclop;
    public FormationUnitStat F30_Lycan;
    public FormationUnitStat F31_Orc;
    public FormationUnitStat F32_Swordsman;
    public FormationUnitStat F33_KnightsOfValhalla;
    public FormationUnitStat F34_IceOgre;
    public FormationUnitStat F35_D_Ent;
    public FormationUnitStat F36_E_Ent;
    public FormationUnitStat F37_L_Ent;
    public FormationUnitStat F38_D_Hobgoblin;
    public FormationUnitStat F39_F_Cyclop;
    public FormationUnitStat F40_D_Demon;
    public FormationUnitStat F41_F_Demon;
    public FormationUnitStat F42_D_HarpyScout;
    public FormationUnitStat F43_L_HarpyScout;
    public FormationUnitStat F44_W_HarpyScout;
    public FormationUnitStat F45_F_Kobold;
    public FormationUnitStat F46_E_Ogre;
    public FormationUnitStat F47_F_Ogre;
    public FormationUnitStat F48_D_EvilWatcher;
    public FormationUnitStat F49_E_EvilWatcher;
    public FormationUnitStat F50_F_EvilWatcher;
    public FormationUnitStat F51_L_Wolf;
    public FormationUnitStat F52_W_Wolf;

    /// <summary>
    /// Shared by all instances: FormationUnitStat constructors add to it and the FormationDataMB
    /// constructor empties it.
    /// </summary>
    public static List<FormationUnitStat> FormationStatList = new List<FormationUnitStat>();
    /// <summary>
    /// Keyed by the int value of TheActorType. It stays null until Awake runs, so GetFormationStat
    /// cannot be used before then.
    /// </summary>
    public Dictionary<int, FormationUnitStat> ActorToStatMap;
    public static FormationDataMB Singleton;
    
    public int numbers;
    public bool UnitLoadingEnd;
    /// <summary>
    /// Upper bound of the progress figure shown in UnitLoadMsg.
    /// </summary>
    public int UnitTimePortion = 100; //Percentage out of total loading out of total loading
    /// <summary>
    /// Clearing on construction drops stats registered by earlier instances, so the list starts
    /// over for this component.
    /// </summary>
    public FormationDataMB()
    {
        FormationStatList.Clear();
    }
	void Awake () {
        // A second instance logs an error and deactivates its GameObject, leaving the existing
        // Singleton and its map untouched.
        if (Singleton != null)
        {
            Debug.LogError("WHY ME ");
            this.gameObject.SetActive(false);
            return;

        }
        
        
        ActorToStatMap = new Dictionary<int, FormationUnitStat>();
		for (int i = 0; i < FormationStatList.Count; i++)
        {
            FormationUnitStat fus = FormationStatList[i];
            int key = (int)fus.TheActorType;
            // The first stat for each actor type wins. Later duplicates stay in the list but
            // cannot be reached through lookups and keep their MeleeAttackRange.
            if (ActorToStatMap.ContainsKey(key) == true)
                continue;
            
            ActorToStatMap.Add(key, fus);
            fus.MeleeAttackRange = 5;
        }
        // Counts every list entry, including duplicates that were skipped.
        numbers = FormationStatList.Count;
        Singleton = this;
	}
	void Start () {
	}

    /// <summary>
    /// Callers watch UnitLoadingEnd and UnitLoadMsg to follow progress.
    /// </summary>
    public void StartLoadingUnitAndRagdoll()
    {
        
        StartCoroutine(LoadUnitsAsyn());
    }

    IEnumerator LoadUnitsAsyn()
    {
        // total counts entries whose actor value is from 2 to 36 inclusive; it serves only as the
        // progress denominator.
        int total = 0;
        for (int i = 0; i < FormationStatList.Count; i++)
        {
            FormationUnitStat fus = FormationStatList[i];
            if ((int)fus.TheActorType > 1 && (int)fus.TheActorType <= 36 )
                total++;
        }
        UnitLoadingEnd = false;
        // In the editor nothing is preloaded; prefabs load on demand through LoadUnitPrefab and
        // LoadCorpsePrefab.
        if (!Application.isEditor)
        {

            for (int i = 0; i < FormationStatList.Count; i++)
            {
                // With UnitTimePortion 100 and total 20, entry i = 10 shows 50%. The loop covers
                // every list entry, so i can pass total; the cap keeps the figure at 100.
                int progress = (UnitTimePortion * i) / total;
                if (progress > UnitTimePortion)
                    progress = UnitTimePortion;
                UnitLoadMsg = "Loading Units " + progress + "%";
                FormationUnitStat fus = FormationStatList[i];
                // Skips Undefined and any actor value above ActorEnum.D_Ent.
                if (fus.TheActorType == ActorEnum.Undefined || fus.TheActorType > ActorEnum.D_Ent )//end of loading unit for demo
                    continue;

                string fullPath = fus.FullUnitPath;
                if (fullPath == null)
                {
                    yield return null;
                    continue;
                }

                if (fus.UnitPrefab == null)
                {
                    ResourceRequest rr = Resources.LoadAsync(fullPath);
                    // Polls the request once per frame until the asset is ready.
                    while (!rr.isDone)
                        yield return null;

                    fus.UnitPrefab = rr.asset as GameObject;
                }
                if (fus.CorpsePrefab == null)
                {
                    if (fus.FullRagDollPath != null)
                    {
                        ResourceRequest rr = Resources.LoadAsync(fus.FullRagDollPath);
                        while (!rr.isDone)
                            yield return null;

                        fus.CorpsePrefab = rr.asset as GameObject;
                    }
                }
            }
        }
        
        // Unit loading counts as finished only after in-game sounds have loaded. In the editor
        // this step is reached immediately.
        SoundLoader.Singleton.StartLoadInGameSound();
        while (!SoundLoader.Singleton.LoadInGameSoundEnd)
            yield return null;

        UnitLoadMsg = "100%";
        UnitLoadingEnd = true;
    }
    
    /// <summary>
    /// Returns null for actor types with no mapped stat.
    /// </summary>
    public FormationUnitStat GetFormationStat(ActorEnum ae)
    {
        int at = (int)ae;
        if (ActorToStatMap.ContainsKey(at) == false)
            return null;

        return ActorToStatMap[at];
    }

    public string UnitLoadMsg { get; set; }

    #region Baking
    /// <summary>
    /// Turns prefab references into Resources paths: UnitPath becomes "&lt;actor enum
    /// name&gt;/&lt;prefab name&gt;" and CorpsePath comes from the prefab's RagdollSpawner.
    /// UnitPrefab is then cleared so it is loaded by path at runtime.
    /// </summary>
    public void GenerateUnitPath()
    {

        for (int i = 0; i < FormationStatList.Count; i++)
        {
            FormationUnitStat fus = FormationStatList[i];
            if (fus.UnitPrefab != null && fus.TheActorType != 0)
            {
                fus.UnitPath = fus.TheActorType + "/" + fus.UnitPrefab.name;
                Debug.LogError(fus.UnitPath);
                RagdollSpawner rs = fus.UnitPrefab.GetComponent<RagdollSpawner>();
                if (rs.Ragdoll != null)
                {
                    fus.CorpsePath = rs.Ragdoll.name;
                }
                fus.UnitPrefab = null;
            }
            else
            {
                Debug.LogError("NULL " + i);
            }
        }
        Debug.LogError(FormationStatList.Count / 2);
    }
    #endregion

    /// <summary>
    /// Does not check for a missing stat, so it expects an actor type that is in the map.
    /// </summary>
    internal GameObject GetRagDoll(ActorEnum ae)
    {
        FormationUnitStat fus = GetFormationStat(ae);

        return fus.LoadCorpsePrefab();
    }
}
