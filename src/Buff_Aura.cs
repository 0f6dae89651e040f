/*
 * Spreads a buff's child effects to other formations, in one of two modes chosen from
 * _areaOfEffect. A non-positive area is stored as infinity and reaches every formation of every
 * team, with the aura registered in the global list. A positive area uses a sphere trigger
 * parented to the owner, whose enter and exit events add and remove the effects. RemoveBuff has to
 * take the same branch as ApplyBuff so the global registration or the trigger is undone. Both
 * handlers skip the owner's own formation.
 */
using UnityEngine;

public class Buff_Aura : Buff
{
	public delegate void UpdateBuff(Formation triggeringFormation, ContactTrigger ct);
	private ContactTrigger _trigger;
	private float _areaOfEffect;
	private GameObject _sphereTrigger;
	
	public Buff_Aura(float duration, float areaOfEffect)
	{
		Duration = duration;

		_areaOfEffect = areaOfEffect;
		// For example, an areaOfEffect of 0 becomes infinity, so ApplyBuff takes the global path
		// and creates no trigger.
		if (_areaOfEffect <= 0)
		{
			_areaOfEffect = float.PositiveInfinity;
		}
	}

	public override void ApplyBuff()
	{
		if (_areaOfEffect == float.PositiveInfinity)
		{
			ApplyToAllFormations(AddBuffToFormation);
			GlobalEffects.Singleton.TheGlobalAuras.Add(this);
		}
		else
		{
			GameObject go = GameUtil.CreateGameObjectByPrefabPath("Common/Terrain Triggers/SphereTrigger");
			if (go == null)
			{
				Debug.LogError("Buff_Aura unable to instantiate sphere trigger");
				return;
			}
			go.transform.position = TheBuffAgent.GetFormation().gameObject.transform.position;
			GameUtil.AssignChildParent(go, TheBuffAgent.GetFormation().gameObject);
			_trigger = go.GetComponent(typeof(ContactTrigger)) as ContactTrigger;
			// The radius has a floor of 0.1, so an area of 0.05 still gives a 0.1 sphere.
			_trigger.SphereRadius = Mathf.Max(0.1f, _areaOfEffect);
			// An infinite shutdown delay keeps the trigger alive until RemoveBuff calls
			// ShutdownTrigger.
			_trigger.DurationToShutDown = float.PositiveInfinity;
			_trigger.OnEnter += AddBuffToFormation;
			_trigger.OnExit += RemoveBuffFromFormation;
		}
	}

	public override void RemoveBuff()
	{
		base.RemoveBuff();

		if (_areaOfEffect == float.PositiveInfinity)
		{
			ApplyToAllFormations(RemoveBuffFromFormation);
			GlobalEffects.Singleton.TheGlobalAuras.Remove(this);
		}
		else
		{
			_trigger.ShutdownTrigger();
		}
	}

	public void AddBuffToFormation(Formation triggeringFormation, ContactTrigger ct)
	{
        // Teams are not filtered here; TeamID is passed to ApplyChildEffects along with the
        // target's position.
        if (triggeringFormation != TheBuffAgent.GetFormation())
        {
            TheEffect.ApplyChildEffects(
                triggeringFormation,
                triggeringFormation.GetPosition(),
                TeamID,
                ArmyNetId,
                SourceNetId,
                SourceElement
            );
        }
	}

	public void RemoveBuffFromFormation(Formation triggeringFormation, ContactTrigger ct)
	{
		// Uses the same owner check as AddBuffToFormation, so the owner never receives a removal
		// without a matching add.
		if (triggeringFormation != TheBuffAgent.GetFormation())
		{
			TheEffect.RemoveChildEffectsFromFormation(triggeringFormation, SourceNetId);
		}
	}

	public void ApplyToAllFormations(UpdateBuff UpdateFunction)
	{
		Formation triggeringFormation;
		for (int playerId = 0; playerId < TeamManager.Singleton.Teams.Count; ++playerId)
		{
			for (int armyId = 0; armyId < TeamManager.Singleton.Teams[playerId].GetArmys().Count; ++armyId)
			{
				for (int formationId = 0; formationId < TeamManager.Singleton.Teams[playerId].GetArmys()[armyId].Formations.Count; ++formationId)
				{
					triggeringFormation = TeamManager.Singleton.Teams[playerId].GetArmys()[armyId].Formations[formationId];
					// The global mode has no ContactTrigger, so null is passed; neither handler
					// reads that argument.
					UpdateFunction(triggeringFormation, null);
				}
			}
		}
	}
}
