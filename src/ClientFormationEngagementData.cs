using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Client-side combat state for one squad; AttackingFormations lists squads attacking it.
/// </summary>
[Serializable]
public class ClientFormationEngagementData
{	
	public bool InCloseCombat = false;
	public bool IsEngagedByMelee = false;
	public bool IsEngagedByRange = false;
	public Formation CurrentTarget = null;

	public EngagementType AttackMethod = EngagementType.None;
	public Vector3 SiegePosition = Vector3.zero;


	//Checks to see if the siege has hit the objective and needs to fire the object
	//at sending position. 
	public bool HasFiredSiegeProjectile = false;
	
	/// <summary>
	/// Filled by attackers' OnFormationTargetProperty; read each LateUpdate to set the engaged
	/// flags.
	/// </summary>
	public List<AttackingFormation> AttackingFormations = new List<AttackingFormation>();
	
	public bool isMovingToPlayerTarget = false;
	
	
	//For deciding new target
	public Formation PreviousTarget = null;
	
	public Formation GetCurrentTargetFormation()
	{
		return CurrentTarget;
	}
	
	public Formation GetPreviousTargetFormation()
	{
		return PreviousTarget;
	}
}
