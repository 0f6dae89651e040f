/*
 * Defines the task data handed to server-side card and skill effects, and CardBase, the
 * inspector-configured card definition. ServerApplyEffect passes a task to each CardBaseEffect
 * component on the same object in GetComponents order. It is a coroutine but finishes in its first
 * step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class ApplyEffectTask
{
	public int targetId;
	public Vector3 pos;
	public ServerSlot TheServerSlot;
	public int? AlteredLifespan;
	public Team TheTeam {get; set;}
	public int SourceNetID {get; set;}
	public int ArmyNetID {get; set;}
	public ElementEnum SourceElement {get; set;}
}

public class UseCardTask : ApplyEffectTask
{
	public float ManaLockDuration {get; set;}
	public short ManaLockValue {get; set;}
	public CardType TheCardType {get; set;}
	public GameObject NetGameObject {get; set;}
	public short ManaReturned {get; set;}
	public float ElapsedTime {get; set;}
}

public class UseSkillTask : ApplyEffectTask
{
	
}
public class CardBase : MonoBehaviour
{
	public int CardId;
	public string CardName;
	public string CardDescription;
	public float CardCost;
	public float CardCostDuration;
	public CardRarity TheRarity;
	public CardType TheCardType;
	public ActorEnum TheUnitType;
	public GameObject CardSkill;
	public GameObject CardUseEffect;
	public ElementEnum TheCardElement;
	
	public IEnumerator ServerApplyEffect(ApplyEffectTask uct)
	{
		// Each effect component receives the same task object, so a change one effect makes to it
		// is visible to the effects after it.
		var components = GetComponents(typeof(CardBaseEffect));
		
		foreach(var c in components)
		{
			CardBaseEffect cbe = c as CardBaseEffect;
			cbe.PrimaryEffectOnServer(uct);
		}
		yield break;
	}
	
	
	/// <summary>
	/// Set by CardObjectManager.Awake for cards listed in its catalog; stays null for any other
	/// card.
	/// </summary>
	public CardInstanceConfig TheSpriteConfig {get; set;}

	public bool IsBuildingCard ()
	{
		return IsBuildingActor(TheUnitType);
	}
	
	/// <summary>
	/// Only MainCrystal and Tower count as buildings; every other actor type returns false.
	/// </summary>
	public static bool IsBuildingActor (ActorEnum ae)
	{
		return ae == ActorEnum.MainCrystal || ae == ActorEnum.Tower;
	}
}
