/*
 * Draws screen markers over hiding spots from a pool of indicator objects. A slot is free while
 * its Position is null: DisplayHidingIndicator fills the first free slot or makes a new child, and
 * HideHidingIndicator frees every slot for a terrain ID. Update projects each used slot's spot
 * onto the UI camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class IndicatorPlacement
{
	public GameObject Indicator;
	public Vector3? Position;
	public int TerrainID;
	public Vector3 CachedPosition;

	public void HideIndicator()
	{
		if(Indicator != null)
			Indicator.transform.localPosition = new Vector3(-6000000,0,0);
		// NaN never equals a real position, so the next Update recomputes a hidden slot's place
		// instead of skipping it as unchanged.
		CachedPosition = new Vector3(float.NaN, float.NaN, float.NaN);
	}
}

public class TerrainIndicator : MonoBehaviour
{
	public static TerrainIndicator Singleton;
	public GameObject HidingTerrainIndicator;
	
	private List<IndicatorPlacement> _hidingIndicators;

	void Awake()
	{
		// The last TerrainIndicator to wake becomes the shared instance.
		Singleton = this;
		
		_hidingIndicators = new List<IndicatorPlacement>();
	}

	public void DisplayHidingIndicator(Vector3 position, int terrainID)
	{
		IndicatorPlacement ip = null;
		for(int i = 0; i < _hidingIndicators.Count; i++)
		{
			if(!_hidingIndicators[i].Position.HasValue)
			{
				ip = _hidingIndicators[i];
				break;
			}
		}

		if(ip == null)
		{
			ip = new IndicatorPlacement();
			ip.Indicator = GameUtil.CreateGameObjectByPrefab(HidingTerrainIndicator);
			GameUtil.AssignChildParent(ip.Indicator, gameObject);
			_hidingIndicators.Add(ip);
		}

		ip.Position = position;
		ip.TerrainID = terrainID;
	}

	public void HideHidingIndicator(int terrainID)
	{
		for(int i = 0; i < _hidingIndicators.Count; i++)
		{
			if(_hidingIndicators[i].TerrainID == terrainID)
			{
				_hidingIndicators[i].Position = null;
				_hidingIndicators[i].HideIndicator();
			}
		}
	}

	void Update()
	{
		Camera currentCamera = UICamera.mainCamera;
		if(currentCamera == null)
			return;

		for(int i = 0; i < _hidingIndicators.Count; i++)
		{
			if(_hidingIndicators[i].Position.HasValue)
			{
				Vector3 entityPo = _hidingIndicators[i].Position.Value + new Vector3(0, 8, 0);
				
				Vector3 newposition = Camera.main.WorldToViewportPoint(entityPo);
				
				if(_hidingIndicators[i].CachedPosition == newposition)
					continue;
				
				// Shown only in front of the camera and within 20% beyond each viewport edge.
				// Otherwise it is hidden but keeps its slot, so it reappears when back in view.
				if(newposition.z > 0 
					&& newposition.x > -0.2f && newposition.x < 1.2f 
					&& newposition.y > -0.2f && newposition.y < 1.2f)
				{
					// Cache last position to check if this frames position has changed, to recalculate this
					_hidingIndicators[i].CachedPosition = newposition;
					// Convert viewport coordinates to world coordinates relative to the UI camera position, so that when multiple2D cameras are
					// used, the indicators will appear in the frustrum view of the cameras
					Vector3 posOut = currentCamera.ViewportToWorldPoint(newposition);
					_hidingIndicators[i].Indicator.transform.position = posOut;
					newposition = _hidingIndicators[i].Indicator.transform.localPosition;
					// Flattened to z 0 in the parent's local space and lifted 30 local units above
					// the projected point.
					newposition.z = 0f;
					_hidingIndicators[i].Indicator.transform.localPosition = newposition + new Vector3(0, 30, 0);
				}
				else
				{
					_hidingIndicators[i].HideIndicator();
				}
			}
		}
	}
}
