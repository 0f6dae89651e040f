/*
 * Capture point categories with explicit values: control, power and vision.
 */
using UnityEngine;

public enum CapturePointCategrory {
	ControlPoint = 0,
	PowerPoint = 1,
	VisionPoint = 2,
	CapturePoint = ControlPoint,
}
