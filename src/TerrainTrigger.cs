/*
 * A terrain volume that, on the client and for tall grass with a fog blocker, drives stealth and
 * fog effects. Own-team formations entering record its TerrainID, register with ClientManager with
 * HideFOWBlocker and ShowFOWBlocker as callbacks, and get stealth. Particle-layer objects entering
 * a seen or explored spot turn on the hiding indicator, the revealer and the bush-hide look, and
 * exits undo each of these.
 */
using UnityEngine;
using System.Collections.Generic;

public class TerrainTrigger : MonoBehaviour
{
	public TerrainType TriggerTerrain;
	public int TerrainID; // pseudo referencing system
	public GameObject ForestFOWBlocker;
	public GameObject ForestMesh;
	public float PercentHealthDPS;
	
	private FOWRevealer _tallGrassRevealer;
	private List<Formation> _formationsInTrigger = new List<Formation>();
	private bool _performTrigger = true;
	
	void OnDrawGizmos()
	{
		// Boxes are drawn at the transform scale and spheres with localScale.x as radius, not from
		// the collider's own size.
		if(collider != null)
		{
			BoxCollider bc = collider as BoxCollider;
			if(bc != null)
			{
				Gizmos.DrawCube(transform.position, transform.localScale);
			}
			
			SphereCollider sc = collider as SphereCollider;
			if(sc != null)
			{
				Gizmos.DrawSphere(transform.position, transform.localScale.x);
			}
			
		}
	}
	
	void Awake()
	{
		// The revealer exists only under the same condition PerformTrigger checks, so code reached
		// through PerformTrigger can use it. It starts inactive and takes its range from the
		// sphere collider radius.
		if(TriggerTerrain == TerrainType.TALLGRASS && ForestFOWBlocker != null)
		{
			_tallGrassRevealer = gameObject.AddComponent<FOWRevealer>();
			_tallGrassRevealer.isActive = false;
			
			SphereCollider sphereCollider = gameObject.GetComponent<SphereCollider>();
			if(sphereCollider != null)
				_tallGrassRevealer.range = new Vector2(sphereCollider.radius, sphereCollider.radius);
		}
	}

	private bool PerformTrigger()
	{
		// Every trigger handler here is skipped on non-client instances and for other terrain.
		if(GameUtil.IsClient() && TriggerTerrain == TerrainType.TALLGRASS && ForestFOWBlocker != null)
			return true;
		return false;
	}

	void OnTriggerEnter(Collider other)
	{
		if(PerformTrigger())
		{
			if(other.gameObject.layer == (int)LayerEnum.FORMATION)
			{
				FormationPropertyConfigurator fpc = other.gameObject.GetComponent<FormationPropertyConfigurator>();
				_formationsInTrigger.Add(fpc.TheFormation);
				
				if(fpc.TheFormation.GetTeam() == ClientManager.Singleton.TeamInControl)
				{
					if(!fpc.TheFormation.TallGrassTerrainID.Contains(TerrainID))
					{
						fpc.TheFormation.TallGrassTerrainID.Add(TerrainID);
					}
					
					ClientManager.Singleton.AddFormationInTerrainID(TerrainID, fpc.TheFormation, HideFOWBlocker, ShowFOWBlocker);
					UnitShaderCentre.ApplyStealth(fpc.TheFormation);
				}
			}
			else if(other.gameObject.layer == (int)LayerEnum.PARTICLE)
			{
				if(FOWSystem.instance.IsVisible(transform.position) || FOWSystem.instance.IsExplored(transform.position))
				{
					TerrainIndicator.Singleton.DisplayHidingIndicator(transform.position, TerrainID);
					if(_tallGrassRevealer != null)
						_tallGrassRevealer.isActive = true;
					BushShaderCentre.ShowBushHide(ForestMesh,true);
				}
			}
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(PerformTrigger())
		{
			if(other.gameObject.layer == (int)LayerEnum.FORMATION)
			{
				FormationPropertyConfigurator fpc = other.gameObject.GetComponent<FormationPropertyConfigurator>();
				_formationsInTrigger.Remove(fpc.TheFormation);
				
				if(fpc.TheFormation.GetTeam() == ClientManager.Singleton.TeamInControl)
				{
					ClientManager.Singleton.RemoveFormationFromTerrainID(TerrainID, fpc.TheFormation);
					
					if(fpc.TheFormation.TallGrassTerrainID.Contains(TerrainID))
					{
						fpc.TheFormation.TallGrassTerrainID.Remove(TerrainID);
					}
					
					// Stealth is reverted only when the formation is not otherwise stealthed and
					// stands in no other tall grass.
					if(!fpc.TheFormation.IsStealthed()
					   && fpc.TheFormation.TallGrassTerrainID.Count == 0)
					{
						UnitShaderCentre.RevertStealth(fpc.TheFormation);
					}
				}
			}
			else if(other.gameObject.layer == (int)LayerEnum.PARTICLE)
			{
				if(FOWSystem.instance.IsVisible(transform.position) || FOWSystem.instance.IsExplored(transform.position))
				{
					TerrainIndicator.Singleton.HideHidingIndicator(TerrainID);
					if(_tallGrassRevealer != null)
						_tallGrassRevealer.isActive = false;
					
					// The bush stays hidden while ClientManager still lists a formation in this
					// terrain ID.
					if(!ClientManager.Singleton.HasFormationInTerrainID(TerrainID))
						BushShaderCentre.RevertBushHide(ForestMesh);
				}
			}
		}
	}
	
	public void HideFOWBlocker()
	{
		ForestFOWBlocker.SetActive(false);
		FOWSystem.instance.CreateGrid();
		BushShaderCentre.ShowBushHide(ForestMesh,true);
	}
	
	public void ShowFOWBlocker()
	{
		ForestFOWBlocker.SetActive(true);
		FOWSystem.instance.CreateGrid();
		// The bush look stays while the revealer is active, that is, while a particle-layer object
		// is still inside a visible spot.
		if(!_tallGrassRevealer.isActive)
			BushShaderCentre.RevertBushHide(ForestMesh);
	}
}
