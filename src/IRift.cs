/*
 * Contract for a selectable map element: selection flag, distance metric from a position,
 * positions and a capture-point check.
 */
using UnityEngine;
using uLink;

public interface IRift
{		  
	void SetSelection(bool selected);
	void ComputeMetric(Vector3 pos);
	float GetDistanceToSelector();
	Vector3 GetPosition();
	Vector3 GetRiftPosition();
	bool CanBeSelected();
	bool IsCapturePoint();
}
