/*
 * Holds a skill's settings and connects it to the SkillEffect components in its hierarchy.
 * AssignSkillIDMaskToEffect gives each effect a one-bit mask and the skill id.
 * GetVisualEffectByIdx later finds an effect's visual by that mask. ServerApplyEffect hands a task
 * to the effects, and InterruptAllEffects cancels their pending work. Mask lookup and interruption
 * depend on _effectList, which only AssignSkillIDMaskToEffect fills.
 */
using UnityEngine;

public class SkillConfiguration : MonoBehaviour
{
    public string Name;
    [Multiline]
    public string Description;
    public float Cooldown;
    public float Cost;
    public SkillTypeEnum SkillType;
    public Targeting SkillTarget;
    public float SkillRange = 1000;
    public float HelperRange;
    public TargetType HighlightTargets;
    public GameObject TheVisualEffect;
    public EffectPlayer TheVisualEffectPlayer{get;set;}
	
	public float WarningDisplayTime;
    
    public int SkillID { get; set; }
    Component[] _effectList;
    
    void Awake()
    {
        if(TheVisualEffect != null)
        {
            TheVisualEffectPlayer = TheVisualEffect.GetComponent(typeof(EffectPlayer)) as EffectPlayer;
        }
    }
    
	public void AssignSkillIDMaskToEffect () 
    {
        // Includes this object and inactive descendants; the mask order follows the order
        // GetComponentsInChildren returns.
        _effectList = this.GetComponentsInChildren(typeof(SkillEffect),true);
        int cnt = 0;
        for(int i = 0; i < _effectList.Length; i++)
        {
            SkillEffect se = (SkillEffect)_effectList[i];			
            // Effects get masks 1, 2, 4 and so on up to 128 for the eighth. In the default
            // unchecked context, a ninth effect gets 1 << 8 = 256, which becomes 0 as a byte.
            se.EffectMask = (byte)(1 << cnt);
            se.SkillId = SkillID;
            cnt++;
        }
	}
    
    public void ServerApplyEffect(ApplyEffectTask uct) 
    {
        // Effects on this object take priority. Only when there are none are the direct children
        // checked, each one separately, and deeper levels are not searched.
        SkillEffect[] effects = this.gameObject.GetComponents<SkillEffect>();
        if(effects.Length == 0) //check child
        {
            for(int i = 0; i < this.transform.childCount; i++)
            {
                effects = this.transform.GetChild(i).gameObject.GetComponents<SkillEffect>();
                StartAllSkillEffects(effects,uct);
            }
        }
        else
        {
            StartAllSkillEffects(effects,uct);
        }
    }
    
    void StartAllSkillEffects(SkillEffect[] effects, ApplyEffectTask uct)
    {
        for(int i = 0; i < effects.Length; i ++)
        {
            SkillEffect se = effects[i];
            se.PrimaryEffectOnServer(uct);
        }
    }
    
    public GameObject GetVisualEffectByIdx(byte mask)
    {
        if(_effectList == null) 
        {
            Debug.Log("fail to find visual effect");
            return null;
        }
        
        for(int i = 0; i < _effectList.Length; i++)
        {
            SkillEffect se = (SkillEffect)_effectList[i];			
            // Returns the first effect whose mask equals the argument.
            if(se.EffectMask == mask) 
            {
                return se.visualEffect;
            }
        }
        Debug.Log("fail to find visual effect ");
        return null;
    }
    
    public void InterruptAllEffects()
    {
        // The null test in the loop condition makes this a no-op before masks are assigned.
        for(int i = 0; _effectList != null && i < _effectList.Length; i++)
        {
            SkillEffect se = (SkillEffect)_effectList[i];			
            // Cancels the StartEffect calls that PrimaryEffectOnServer scheduled and drops their
            // queued tasks, so no delayed call later dequeues from an empty queue.
            se.CancelInvoke();
            se._effectTaskStack.Clear();
        }
    }
}
