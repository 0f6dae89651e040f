/*
 * Contract for an effect that applies itself through a formation property configurator.
 */
using UnityEngine;

public interface IFormationEffect
{
	void ApplyToFormation(FormationPropertyConfigurator fpc);
}
