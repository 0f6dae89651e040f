/*
 * Keeps a marker under this selector snapped to the terrain. While no targeting is active, it
 * switches between the normal and invalid markers depending on whether the point lies on walkable
 * navmesh. ChangeMode hides the other markers, activates the chosen one and remembers it as the
 * marker that Update moves.
 */
using UnityEngine;

public class MarkerAttachToSelector : MonoBehaviour
{
    public enum TargetMode
    {
        none,
        normal,
        attack,
        invalid,
		skillHelper,
		formationSelection,
    };
	
	public GameObject	normalMarker;
	public GameObject	attackMarker;
	public GameObject	invalidMarker;
	public GameObject	skillMarker;
	
	public AudioClip		destAssignSound;
	public AudioClip		attackAssignSound;
	public AudioClip		notAllowToSelectSound;
	
	public Transform	targetPoint;
	public float		topRangeFromPoint= 30.0f;
	
	public	TargetMode   currentMode;
		
	GameObject _selectedMarker;
	
	Transform	_transform;
	Vector3		rayStartPos;
	RaycastHit  hit;
	
	#region Mono Behaviour
	void Awake()
	{
		_transform = transform;
	}
	
	void Start () {
		
		if(targetPoint == null)
		{
			enabled = false;
			return;
		}
		
		
		ChangeMode( TargetMode.normal );
		// Only the first selector to start registers itself with TargetingManager, and this
		// happens even on the server, before the component is disabled there.
		if( TargetingManager.Singleton.TheMarkerOnSelector == null )
		{
			TargetingManager.Singleton.TheMarkerOnSelector = this;
		}
		
		if(GameUtil.IsServer())
		{
			enabled = false;
		}
	}

	void Update()
	{
		Vector3		currentPos = _transform.position;
		
		// The ray runs from topRangeFromPoint above the selector down twice that distance, so with
		// the default 30 it covers 30 units above to 30 below, and the marker sits 0.05 above the
		// hit.
		if( Physics.Raycast(currentPos + Vector3.up * topRangeFromPoint, -Vector3.up,
			                out hit, topRangeFromPoint * 2, GameUtil.GetLayerMask( LayerEnum.Terrain ) ) )
		{
			currentPos.y = hit.point.y;
			
			if( _selectedMarker )
			{
				_selectedMarker.transform.position = new Vector3(hit.point.x, hit.point.y + 0.05f, hit.point.z);
			}
		}
		
		if(!TargetingManager.Singleton.IsTargeting)
		{
			// If the ray missed, this test uses the selector's unadjusted height.
			if(GameUtil.IsPositionOnNavmesh(currentPos,GetWalkLayer()))
			{
				 ChangeMode( TargetMode.normal );
			}
			else
			{
				ChangeMode( TargetMode.invalid );
			}
		}
	}
	#endregion
	
	int GetWalkLayer()
	{
		// Uses the controlled formation's own walkable mask and falls back to the
		// NonWater_Invulnerable navigation layer when no formation is controlled.
		if(ClientManager.Singleton.FormationInControl!=null)
		{
			return ClientManager.Singleton.FormationInControl.PConfig.TheNavMeshAgent.walkableMask;
		}
		else return GameUtil.GetNavigationLayerMask(NavigationLayerEnum.NonWater_Invulnerable);
	}
	
	public void ChangeMode(TargetMode targetMode)
	{
		// Asking for the current mode again does nothing, so markers hidden by other code are not
		// reactivated by a repeated call.
		if(currentMode == targetMode )
		{
			return;
		}
		this.currentMode = targetMode;
		
		switch(currentMode)
		{
			case TargetMode.normal:
				attackMarker.SetActive( false );
				invalidMarker.SetActive( false );
				skillMarker.SetActive( false );
				_selectedMarker = normalMarker;
				break;
			case TargetMode.attack:
				normalMarker.SetActive( false );
				invalidMarker.SetActive( false );
				skillMarker.SetActive( false );
				_selectedMarker = attackMarker;
				break;
			case TargetMode.invalid:
				normalMarker.SetActive( false );
				attackMarker.SetActive( false );
				skillMarker.SetActive( false );
				_selectedMarker = invalidMarker;
				break;
			case TargetMode.skillHelper:
				normalMarker.SetActive( false );
				attackMarker.SetActive( false );
				invalidMarker.SetActive( false );
				_selectedMarker = skillMarker;
				break;
			case TargetMode.formationSelection:
				normalMarker.SetActive( false );
				attackMarker.SetActive( false );
				invalidMarker.SetActive( false );
				skillMarker.SetActive( false );
				// This mode hides every marker and leaves none for Update to move.
				_selectedMarker = null;
				break;
		}
		
		if( _selectedMarker && !_selectedMarker.activeSelf )
		{
			_selectedMarker.SetActive( true );
		}
	}
	
	public void SetSkillHelper( float radius )
	{
		// For radius 3 the marker becomes 6 by 0.05 by 6: the diameter on X and Z, and a thin
		// fixed height on Y.
		float diameter = radius * 2;
		
		skillMarker.transform.localScale = new Vector3( diameter, 0.05f, diameter );
	}
}
