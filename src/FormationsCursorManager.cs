/*
 * Shows ground markers for the client's controlled formation. One destination marker and one
 * attack marker are created hidden in Awake and reused afterwards. Each Update reads
 * ClientManager.Singleton.FormationInControl. While its combat data says it is moving to a player
 * target, Update shows the attack marker on the selected target or the destination marker at the
 * target position and rotation, and otherwise hides both. Click effects come from GenerateEffect,
 * which keeps one instance per effect prefab. MarkAttack plays an effect at once, while MarkDest
 * only sets a flag that the next grounded ShowDestMarker uses.
 */
using UnityEngine;
using System.Collections.Generic;

public class FormationsCursorManager : MonoBehaviour {
	
	public AudioClip clickDestinationAudio;
	public AudioClip clickAttackAudio;
	
	public GameObject clickDestMarker;
	public GameObject clickDestEffect;
    //Dest effect pool
    private Dictionary<GameObject, MarkerArrowHandler> effectPool = new Dictionary<GameObject,MarkerArrowHandler>(); 
	
	public GameObject clickAttackMarker;
	public GameObject clickAttackEffect;
	
	GameObject currentDestMarker;
	GameObject currentAttackMarker;
	
	private static FormationsCursorManager _instance;
	public static FormationsCursorManager Singleton
	{
		get { return _instance; }
	}
	
	DirectionRingRotation	_DestMarkerDirectionRingRotation;
	
	private void Awake()
	{
		// On the server the object is switched off before Singleton is assigned or any markers are
		// created, so a server instance never sets Singleton.
		if(GameUtil.TheApplication == ApplicationEnum.Server)
		{
			gameObject.SetActive(false);
			return;
		}
		_instance = GetComponent(typeof(FormationsCursorManager)) as FormationsCursorManager;
		currentDestMarker = Instantiate(clickDestMarker, Vector3.zero, 
		     Quaternion.identity) as GameObject;
				
		_DestMarkerDirectionRingRotation = currentDestMarker.GetComponentInChildren<DirectionRingRotation>();
		currentDestMarker.SetActive(false);

		currentAttackMarker = Instantiate(clickAttackMarker, Vector3.zero, 
		     Quaternion.identity) as GameObject;
		currentAttackMarker.SetActive(false);
	}

    /// <summary>
    /// Generate effect on ground. If it is not in the pool yet, create it and add it;
    /// otherwise move the pooled effect and reset all its parts
    /// </summary>
    /// <param name="effect">Effect.</param>
    void GenerateEffect(GameObject effect, Vector3 position)
    {
        if (effect != null)
        {
            MarkerArrowHandler toActivate = null;
            // The pool is keyed by the prefab, so repeated clicks reuse one instance; a fresh
            // instance is not reconfigured here and relies on MarkerArrowHandler.Awake for that.
            if (!this.effectPool.ContainsKey(effect))
            {
                GameObject newEffet = Instantiate(effect, position, Quaternion.identity) as GameObject;
                toActivate = newEffet.GetComponent<MarkerArrowHandler>();                
                effectPool.Add(effect, toActivate);    
            }
            else
            {              
                toActivate = effectPool[effect];
				toActivate.SetTransform(position, Quaternion.identity);
                toActivate.Reconfig();
            }
        }
    }

	public void MarkDest(Vector3 position)
	{
        ShowArrow = true;
	}
	
	public void MarkAttack(Vector3 position)
	{
        GenerateEffect(clickAttackEffect, position);
	}
	
	bool ShowArrow = false;
	void Update()
	{	
		Formation formation = ClientManager.Singleton.FormationInControl;
		// With no controlled formation the markers are left as they were.
		if(formation != null)
		{		
			ClientFormationControl _FormationManager = formation.TheClientController;	
			if(_FormationManager != null)
			{			
				if(_FormationManager.TheCombatData.isMovingToPlayerTarget)
				{
					if(_FormationManager.SelectedTarget != null)
					{
						ShowAttackMarker(_FormationManager.SelectedTarget.TheClientMemSpawner.GetTargetLookingPos());
					}
					else
					{
						ShowDestMarker(_FormationManager.targetPos,
                                       _FormationManager.targetYRot);
					}
				}
				else
				{
					HideMarker();
				}
			}
			else
			{
				Debug.LogError("SelectedFormation is null");
			}
		}
	}
	
	void ShowAttackMarker(Vector3 position)
	{
		currentAttackMarker.SetActive( true );
		currentAttackMarker.transform.position = position;
		currentDestMarker.SetActive( false );
	}
	
	void ShowDestMarker(Vector3 pos, float targetYRot)
	{
		currentAttackMarker.SetActive( false );
		// The terrain mask is built once on first use and shared with StickMeToGround, with 0
		// meaning not yet built.
		if( _terrainMask == 0 )
		{
			_terrainMask = GameUtil.GetLayerMask( LayerEnum.Terrain ) | GameUtil.GetLayerMask( LayerEnum.TerrainExtra );
		}
		
		RaycastHit	hitResult;
		// The ray starts 100 units above pos and runs 200 down, so it finds terrain within 100
		// units on either side; for pos.y = 5 it covers 105 down to -95. On a miss the destination
		// marker keeps its earlier state.
		if( Physics.Raycast(new Vector3(pos.x, pos.y + 100.0f, pos.z), Vector3.down,
			                out hitResult, 200.0f, _terrainMask ) )
		{
			currentDestMarker.SetActive( true );
			currentDestMarker.transform.position = new Vector3(pos.x, hitResult.point.y, pos.z);
			
				
			if(_DestMarkerDirectionRingRotation !=null)
			{
				_DestMarkerDirectionRingRotation.SetDirection(targetYRot, currentDestMarker.transform.position);
			}
			else
			{
				Debug.LogError("Direction ring is null");
			}
            
            // The flag is cleared here so one MarkDest call spawns one effect, placed at the
            // grounded marker rather than the raw position.
            if (ShowArrow)
            {
                ShowArrow = false;
                GenerateEffect(clickDestEffect, currentDestMarker.transform.position);
            }
		}
	}
	
	void HideMarker()
	{
		if(currentAttackMarker.activeSelf) {
            currentAttackMarker.SetActive(false);
        }
		
		if(currentDestMarker.activeSelf) {
            currentDestMarker.SetActive(false);
        }
	}
	
	int		_terrainMask;
	
	internal void StickMeToGround( Transform DestTransform )
	{
		Vector3	pos = DestTransform.position;
		if( _terrainMask == 0 )
		{
			_terrainMask = GameUtil.GetLayerMask( LayerEnum.Terrain ) | GameUtil.GetLayerMask( LayerEnum.TerrainExtra );
		}
		
		RaycastHit	hitResult;
		if( Physics.Raycast(new Vector3(pos.x, pos.y + 100.0f, pos.z), Vector3.down,
			                out hitResult, 200.0f, _terrainMask ) )
		{
			DestTransform.position = new Vector3(pos.x, hitResult.point.y, pos.z);
		}
	}
}
