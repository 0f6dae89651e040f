/*
 * Contract for a fade target that takes a fade agent's data and a new target value.
 */
using UnityEngine;

public interface IFadeInOut
{
	void UpdateTargetValue(float fadeTarget);
	void AssignData(FadeAgent fadeAgent);
}
