/*
 * Serializable game data holding a camera height offset and a zoom distance.
 */
using UnityEngine;
using System;

[Serializable]
public class CameraLookAtSettings : IGameData
{
	public float HeightOffset = 0f;
	public float ZoomDistance = 0f;
}
