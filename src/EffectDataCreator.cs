/*
 * Builds an effect-data object from hand-placed visual effects on a target model and optionally
 * plays it back for preview. CreateEffectData collects up to six visual slots and clones each one
 * under a new instance of EffectDataPrefab that carries an EffectPlayer. For each clone it records
 * a target name, taken from the bone that the original was parented to. The result is stored in
 * AutoFill_Effect. Start then uses ThePlayMode to hide everything, show only the originals, or
 * show the originals and play a clone of AutoFill_Effect on TargetModel.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectDataCreator : MonoBehaviour
{
    
    public GameObject EffectDataPrefab;
    public GameObject FormationDataPrefab;
    public GameObject TargetModel;
    
    public ActorEnum CurrentActorEnum;
    
    public GameObject VisualEffect1;
    public GameObject VisualEffect2;
    public GameObject VisualEffect3;
    public GameObject VisualEffect4;        
    public GameObject VisualEffect5;        
    public GameObject VisualEffect6;        
    List<GameObject> VisualEffects;
    
    public PlayMode ThePlayMode = PlayMode.None;

    public GameObject AutoFill_Effect;
    public GameObject TargetTarget;

    
    /// <summary>
    /// Empty slots are skipped, so list positions do not match slot numbers; with only slots 1 and
    /// 3 set, the list has two items.
    /// </summary>
    void AddToVisualList(GameObject go)
    {
        if(go != null)
        {
            VisualEffects.Add(go);
        }
    }
    /// <summary>
    /// The list is rebuilt from scratch on each call, so it always reflects the slots as they are
    /// at that moment.
    /// </summary>
    void CreateVisualList()
    {
        VisualEffects = new List<GameObject>();
        AddToVisualList(VisualEffect1);
        AddToVisualList(VisualEffect2); 
        AddToVisualList(VisualEffect3); 
        AddToVisualList(VisualEffect4); 
        AddToVisualList(VisualEffect5); 
        AddToVisualList(VisualEffect6);
    }
    public void CreateEffectData()
    {
        CreateVisualList();
        // A target model and at least one visual are required; otherwise nothing is created and
        // AutoFill_Effect keeps its old value.
        if(TargetModel == null || VisualEffects.Count == 0)
        {
            Debug.LogError("FixME: TargetModel == null || VisualEffects.Count == 0");
            return;
        }
        
        GameObject go = GameUtil.CreateGameObjectByPrefab(EffectDataPrefab);
        go.name = "EffectData";
        // With exactly one visual, the object is named "[E]" followed by that visual's name.
        if(VisualEffects.Count == 1)
        {
            go.name = "[E]" + VisualEffects[0].name;
        }
        go.SetActive(true);
        
        EffectPlayer ep = go.GetComponent(typeof(EffectPlayer)) as EffectPlayer;
        // The clip comes from the target model's legacy Animation component, so the model must
        // have one.
        ep.TheAnimation = TargetModel.animation.clip;
        ep.VisualEffects = new EffectData[VisualEffects.Count];
        
        for(int i = 0; i < VisualEffects.Count; i++)
        {
            GameObject vefx = VisualEffects[i];
            // The original is hidden and only the clone stays active, so a preview does not show
            // both at once.
            GameObject inst = Instantiate(vefx) as GameObject;
            vefx.SetActive(false);
            inst.SetActive(true);
            // Drops the last 7 characters, the length of the "(Clone)" suffix that Instantiate
            // appends.
            inst.name = inst.name.Substring(0,inst.name.Length - 7); //remove (Clone)
            GameUtil.AssignChildParent(inst, go);
            ep.VisualEffects[i] = new EffectData();
            ep.VisualEffects[i].TheVisual = inst;
            // A visual with no parent targets the target avatar. A parented visual uses its
            // parent's name passed through GetBoneName, which falls back to "Avatar" when no bone
            // name matches.
            if(vefx.transform.parent == null)
            {
                ep.VisualEffects[i].TargetName = EffectBoneName.TheTargetAvatar;
            }
            else
            {
                string bone = vefx.transform.parent.transform.name;
                ep.VisualEffects[i].TargetName = EffectBoneName.GetBoneName(bone);
            }
        }
        
        AutoFill_Effect = go;
    }
    
    public void Start()
    {
        GameUtil.CreateGameObjectByPrefab(FormationDataPrefab);
        
        // Runs after the formation data object is created, and only logs.
        CheckScale();
        
        CreateVisualList();
        // None hides all originals and the generated object. PlayOriginal shows only the
        // hand-placed originals. PlayEffectData shows the originals and also plays a clone of the
        // generated object.
        if(ThePlayMode == PlayMode.None)
        {
            if(AutoFill_Effect != null)
                AutoFill_Effect.SetActive(false);
            
            for(int i = 0; i < VisualEffects.Count; i++)
            {
                GameObject vefx = VisualEffects[i];
                vefx.SetActive(false);
            }
        }
        else if(ThePlayMode == PlayMode.PlayOriginal)
        {
            if(AutoFill_Effect != null)
                AutoFill_Effect.SetActive(false);
            
            for(int i = 0; i < VisualEffects.Count; i++)
            {
                GameObject vefx = VisualEffects[i];
                vefx.SetActive(true);
                Debug.Log("set active  = true");
            }
        }
        else
        {
            for(int i = 0; i < VisualEffects.Count; i++)
            {
                GameObject vefx = VisualEffects[i];
                vefx.SetActive(true);
            }
            
            // A clone is played so that AutoFill_Effect stays inactive as a template. TargetModel
            // acts as the avatar for bone lookups, and TargetTarget receives the target-avatar
            // visuals.
            if(AutoFill_Effect != null && TargetModel != null)
            {
                AutoFill_Effect.SetActive(false);
                GameObject clone = Instantiate(AutoFill_Effect) as GameObject;
                PlayEffectToTarget(clone, TargetModel);
            }
        }
    }

    private void PlayEffectToTarget(GameObject e, GameObject t)
    {
        GameObject go = e;
        go.SetActive(true);
        EffectPlayer ep = go.GetComponent(typeof(EffectPlayer)) as EffectPlayer;
        ep.PlayToTarget(t, TargetTarget);
    }

    /// <summary>
    /// Clears the target model and all six visual slots.
    /// </summary>
    public void ClearEffectData()
    {
        // AutoFill_Effect and the built list are left untouched; the list only changes on the next
        // CreateVisualList.
        TargetModel = null;

        VisualEffect1 = null;
        VisualEffect2 = null;
        VisualEffect3 = null;
        VisualEffect4 = null;
        VisualEffect5 = null;
        VisualEffect6 = null;
    }     

    public void CheckScale()
    {
        // Both the missing-stat case and the found scale are logged at error level; nothing else
        // is changed.
        FormationUnitStat stat = FormationDataMB.Singleton.GetFormationStat(CurrentActorEnum);
        if(stat == null)
        {
            Debug.LogError("FIXME: cannot find " + CurrentActorEnum);
            return;
        }
        Debug.LogError("The Scale is " + stat.InGameUnitScale);
    }
    
    /// <summary>
    /// Chooses what Start shows when the scene runs.
    /// </summary>
    public enum PlayMode
    {
        None,
        PlayOriginal,
        PlayEffectData
    }

}
