/*
 * Base for effects held by a formation: each subclass supplies ApplyBuff, and the owning
 * FormationBuffAgent may hand it a SkilledProperty slot before applying it. AssignSkillP writes
 * the effect's mask and skill id into that slot. RemoveBuff zeroes the skill id, and a slot with
 * skill id 0 is what the agent treats as free.
 */
using UnityEngine;

public abstract class Buff
{
	public int ArmyNetId {get; set;}
	public int SourceNetId {get; set;}
	public int SkillID {get; set;}
	public int TeamID {get; set;}
	public ElementEnum SourceElement {get; set;}
	public UnitDurationalSkillEffect TheEffect {get; set;}
	public FormationBuffAgent TheBuffAgent;
	public ApplyEffectTask TheEffectTask {get; set;}
	protected SkilledProperty _skillP;

	public float Duration;
	public bool Stackable;

	public abstract void ApplyBuff();
	public virtual void RemoveBuff()
	{
		if (_skillP != null && TheEffect != null)
		{
			Debug.Log("RemoveBuff SKillP");
			_skillP.mSkillId.Data = 0;
			Debug.Log("SKillP " + _skillP.mSkillId.Data + " " + _skillP.mEffectMask.Data);
		}
	}

	internal void AssignSkillP (SkilledProperty sp)
	{
		_skillP = sp;
		if (_skillP != null)
		{
			Debug.Log("Assign SKillP");
			// TheEffect must already be set, because its mask and skill id are read here; a null
			// slot skips the write.
			_skillP.mEffectMask.Data = TheEffect.EffectMask;
			_skillP.mSkillId.Data = (ushort)TheEffect.SkillId;
			Debug.Log("SKillP " + _skillP.mSkillId.Data + " " + _skillP.mEffectMask.Data);
		}
	}

	protected Buff()
	{
	}
}
