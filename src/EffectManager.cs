/*
 * Lazily created shared helper that resolves which formations a skill effect reaches.
 * GetTargetFormations picks a centre from the effect's origin (the task's target or position, the
 * caster, or everywhere) and hands off to AddFormationsInAoE. That method chooses the hostile
 * teams, the own team or both by target type, and then filters each team's formations by
 * IsValidTarget and distance. The IsValidTarget overloads split into a team-relation check and a
 * formation-property check. The lists that come back are existing lists being reused, not fresh
 * copies.
 */
using UnityEngine;
using System.Collections.Generic;


public class EffectManager
{
	/// <summary>
	/// Created on the first read of Singleton and reused after that.
	/// </summary>
	private static EffectManager _singleton;
	/// <summary>
	/// Backing list for GetAllFormationsInDistance; each call clears it, which overwrites any
	/// result a caller still holds.
	/// </summary>
	private List<Formation> _getAllFormations = new List<Formation>();

	public EffectManager ()
	{

	}

	public static EffectManager Singleton
	{
		get
		{
			if (_singleton == null)
			{
				_singleton = new EffectManager();
			}
			return _singleton;
		}
	}

	internal List<Formation> GetTargetFormations(SkillEffect se)
	{
			// Appends to the effect's own TheEffectTargets list without clearing it, so entries
			// from an earlier call remain, and the returned list is that same object.
			List<Formation> finalTargetList = se.TheEffectTargets;

			//check if the target is a formation based on network id
			switch (se.effectOrigin)
			{
				case EffectTarget.TARGETEDREFERENCE:
					// A non-zero targetId names a networked object; only a formation configurator
					// is used, and any other object adds nothing.
					if (se.effectTask.targetId != 0)
					{
						NetObjectInfo netObject = NetEntitySystem.Singleton.GetNetEntityInfo(se.effectTask.targetId);
						if (netObject != null)
						{
							FormationPropertyConfigurator targetedConfigurator = netObject.TheConfigurator as FormationPropertyConfigurator;
							if (targetedConfigurator != null)
							{
								// With an area, every valid formation around the target is
								// gathered, and the target itself is dropped unless
								// EffectAffectOrigin is set. Without an area, only the target is
								// added, and only if it passes the team and type check.
								if (se.areaOfEffect > 0)
								{
									AddFormationsInAoE(targetedConfigurator.gameObject.transform.position, se.areaOfEffect, se.effectTask.TheTeam, se.targetType, ref finalTargetList);
									if (!se.EffectAffectOrigin && finalTargetList.Contains(targetedConfigurator.TheFormation))
									{
										finalTargetList.Remove(targetedConfigurator.TheFormation);
									}
								}
								else if (IsValidTarget(se.effectTask.TheTeam, targetedConfigurator.TheFormation, se.targetType))
								{
									finalTargetList.Add(targetedConfigurator.TheFormation);
								}
							}
						}
					}
					else //destination target, sometimes no targetId, but a specific pos was indicated
						AddFormationsInAoE(se.effectTask.pos, se.areaOfEffect, se.effectTask.TheTeam, se.targetType, ref finalTargetList);

					break;
				case EffectTarget.SELF:
					// With no caster, SELF adds nothing.
					if (se.caster != null)
					{
						if (se.areaOfEffect > 0)
						{
							AddFormationsInAoE(se.caster.GetPosition(), se.areaOfEffect, se.effectTask.TheTeam, se.targetType, ref finalTargetList);
							if (!se.EffectAffectOrigin && finalTargetList.Contains(se.caster))
							{
								finalTargetList.Remove(se.caster);
							}
						}
						else
						{
							// Without an area the caster is added directly, with no IsValidTarget
							// check.
							finalTargetList.Add(se.caster);
						}
					}
					break;
				case EffectTarget.ALLUNITS:
					// The infinite radius means distance never filters, so only team and target
					// type decide.
					AddFormationsInAoE(Vector3.zero, Mathf.Infinity, se.effectTask.TheTeam, se.targetType, ref finalTargetList);
					break;
				// Other origins add nothing and return the list unchanged.
				default:
					break;
			}

			return finalTargetList;
	}	

	public void AddFormationsInAoE(Vector3 position, float radius, Team myTeam, TargetType verificationType, ref List<Formation> targets)
	{
		// Hostile teams are scanned for these types; UNITS_ALL and UNITS_BUILDINGS are also in the
		// next check, so for them both the hostile teams and the own team are scanned.
		if (verificationType == TargetType.UNITS_HOSTILE
			|| verificationType == TargetType.UNITS_ALL
			|| verificationType == TargetType.UNITS_HOSTILE_BUILDINGS
			|| verificationType == TargetType.UNITS_HOSTILE_FORMATIONS
			|| verificationType == TargetType.UNITS_BUILDINGS)
		{
			List<Team> hostileTeams = TeamManager.Singleton.GetHostileTeams(myTeam);
			for (int i = 0; i < hostileTeams.Count; i++)
			{
				AddFormationsFromTeamInDistance(hostileTeams[i], position, radius, verificationType, ref targets);
			}
		}

        // The caller's own team is scanned for the friendly types, UNITS_ALL and UNITS_BUILDINGS.
        if (verificationType == TargetType.UNITS_FRIENDLY
            || verificationType == TargetType.UNITS_ALL
            || verificationType == TargetType.UNITS_FRIENDLY_DARK
            || verificationType == TargetType.UNITS_FRIENDLY_EARTH
            || verificationType == TargetType.UNITS_FRIENDLY_FIRE
            || verificationType == TargetType.UNITS_FRIENDLY_LIGHT
            || verificationType == TargetType.UNITS_FRIENDLY_WATER
            || verificationType == TargetType.UNITS_FRIENDLY_FORMATIONS
            || verificationType == TargetType.UNITS_BUILDINGS
            || verificationType == TargetType.UNITS_FRIENDLY_NONEARTH
            || verificationType == TargetType.UNITS_FRIENDLY_NONFIRE)
		{
			AddFormationsFromTeamInDistance(myTeam, position, radius, verificationType, ref targets);
		}

	}

    public void AddFormationsFromTeamInDistance(Team team, Vector3 position, float distance, TargetType targetType, ref List<Formation> targets)
    {
        List<Army> armies = team.GetArmys();
        for (int j = 0; j < armies.Count; j++)
        {
            List<Formation> formations = armies[j].Formations;
            for (int k = 0; k < formations.Count; k++)
            {
                // This overload checks only the formation's own properties; the team side is
                // settled by which team was passed in.
                if (IsValidTarget(formations[k], targetType))
                {
                    // The formation's radius widens the reach: with radius 5 and a formation
                    // radius of 2, a centre up to 7 away is accepted, compared squared as 49 so no
                    // square root is needed.
                    float dist = distance + formations[k].FormationRadius;
                    if (Vector3.SqrMagnitude(formations[k].GetPosition() - position) <= dist * dist)
                        targets.Add(formations[k]);
                }
            }
        }
    }

    public bool IsValidTarget(Formation target, TargetType verificationType, bool checkEliminated = true)
    {
        // Null is always rejected, and eliminated formations are rejected unless checkEliminated
        // is false.
        if (target == null || (checkEliminated && target.IsEliminated()))
            return false;
        switch (verificationType)
        {
            // These types accept any live formation here, because this overload knows no team.
            case TargetType.UNITS_ALL:
            case TargetType.UNITS_FRIENDLY:
            case TargetType.UNITS_HOSTILE:
                return true;
            // A static formation counts as a building, so formation types exclude static
            // formations and building types require them.
            case TargetType.UNITS_HOSTILE_FORMATIONS:
            case TargetType.UNITS_FRIENDLY_FORMATIONS:
                return !target.PConfig.IsStaticFormation;
            case TargetType.UNITS_FRIENDLY_DARK:
                return target.PConfig.TheFormationStats.ElementType == ElementEnum.Dark && !target.PConfig.IsStaticFormation;
            case TargetType.UNITS_FRIENDLY_EARTH:
                return target.PConfig.TheFormationStats.ElementType == ElementEnum.Earth && !target.PConfig.IsStaticFormation;
            case TargetType.UNITS_FRIENDLY_FIRE:
                return target.PConfig.TheFormationStats.ElementType == ElementEnum.Fire && !target.PConfig.IsStaticFormation;
            case TargetType.UNITS_FRIENDLY_LIGHT:
                return target.PConfig.TheFormationStats.ElementType == ElementEnum.Light && !target.PConfig.IsStaticFormation;
            case TargetType.UNITS_FRIENDLY_WATER:
                return target.PConfig.TheFormationStats.ElementType == ElementEnum.Water && !target.PConfig.IsStaticFormation;
            case TargetType.UNITS_HOSTILE_BUILDINGS:
            case TargetType.UNITS_BUILDINGS:
                return target.PConfig.IsStaticFormation;
            case TargetType.UNITS_FRIENDLY_NONEARTH:
                return target.PConfig.TheFormationStats.ElementType != ElementEnum.Earth && !target.PConfig.IsStaticFormation;
            case TargetType.UNITS_FRIENDLY_NONFIRE:
                return target.PConfig.TheFormationStats.ElementType != ElementEnum.Fire && !target.PConfig.IsStaticFormation;
            // Any type not listed is rejected.
            default:
                return false;
        }
    }
    public bool IsValidTarget(Team myTeam, Formation target, TargetType verificationType, bool checkEliminated = true)
    {
        // Compares by the team's net id through the overload below.
        return IsValidTarget(myTeam.TeamNetId, target, verificationType, checkEliminated);
    }
    public bool IsValidTarget(int myTeamNetID, Formation target, TargetType verificationType, bool checkEliminated = true)
    {
        if (target == null || (checkEliminated && target.IsEliminated()))
            return false;

        switch (verificationType)
        {
            // UNITS_ALL needs no team relation and skips the property check.
            case TargetType.UNITS_ALL:
                return true;
            // Buildings of any team are accepted if the formation is static.
            case TargetType.UNITS_BUILDINGS:
                return IsValidTarget(target, verificationType, checkEliminated);
            case TargetType.UNITS_HOSTILE:
            case TargetType.UNITS_HOSTILE_BUILDINGS:
            case TargetType.UNITS_HOSTILE_FORMATIONS:
                // Hostile types need a different team net id and then the property check; a
                // same-team target breaks out and reaches the final false.
                if (target.GetTeam().TeamNetId != myTeamNetID)
                    return IsValidTarget(target, verificationType, checkEliminated);
                break;
            case TargetType.UNITS_FRIENDLY:
            case TargetType.UNITS_FRIENDLY_DARK:
            case TargetType.UNITS_FRIENDLY_LIGHT:
            case TargetType.UNITS_FRIENDLY_EARTH:
            case TargetType.UNITS_FRIENDLY_FIRE:
            case TargetType.UNITS_FRIENDLY_WATER:
            case TargetType.UNITS_FRIENDLY_FORMATIONS:
            case TargetType.UNITS_FRIENDLY_NONEARTH:
            case TargetType.UNITS_FRIENDLY_NONFIRE:
                // Friendly types need the same team net id and then the property check.
                if (target.GetTeam().TeamNetId == myTeamNetID)
                    return IsValidTarget(target, verificationType, checkEliminated);
                else return false;
            default:
                return false;
        }
        return false;
    }
	

	public List<SkillEffect> GetChildEffects(SkillEffect se)
	{
		// Returns null, not an empty list, when the effect has no child transforms.
		if (se.transform.childCount == 0)
			return null;
		List<SkillEffect> childEffects = new List<SkillEffect>();
		for (int i = 0; i < se.transform.childCount; i++)
		{
			// Only direct children are read; each one may hold several SkillEffect components, and
			// all of them are collected in child order.
			SkillEffect[] childEffect = se.transform.GetChild(i).GetComponents<SkillEffect>();
			for (int j = 0; j < childEffect.Length; j++)
			{
				childEffects.Add(childEffect[j]);
			}
		}
		return childEffects;
	}

    /// <summary>
    /// Gets all formations in a certain distance from a position
    /// </summary>
    public List<Formation> GetAllFormationsInDistance(Vector3 position, float radius)
    {
        // The shared list is cleared and refilled, so a returned list stays valid only until the
        // next call.
        _getAllFormations.Clear();

        List<Formation> targets = _getAllFormations;

        // Every team is scanned with no team, type or eliminated filtering, so friendly, hostile,
        // static and eliminated formations in range are all included.
        for (int i = 0; i < TeamManager.Singleton.Teams.Count; i++)
        {
            List<Army> armies = TeamManager.Singleton.Teams[i].GetArmys();
            for (int j = 0; j < armies.Count; j++)
            {
                for (int k = 0; k < armies[j].Formations.Count; k++)
                {
                    Formation formation = armies[j].Formations[k];
                    // Uses the same radius widening as AddFormationsFromTeamInDistance: the reach
                    // is radius plus the formation's radius, compared squared.
                    float dist = radius + formation.FormationRadius;
                    if (Vector3.SqrMagnitude(position - formation.GetPosition()) <= dist * dist)
                        targets.Add(formation);
                }
            }
        }
        return targets;
    }
}
