/*
 * Times one ragdoll instance from its start time. After CharCollideTime it moves the root and
 * every descendant to the Debris layer, after FadeOutTime and DisableTime it sets flags, and after
 * RecycleTime it asks its spawner to return it to the pool and deactivates itself. Awake records
 * the original timings and each descendant's layer, then plays death sounds. Reset is called by
 * the spawner on reuse: it restores those timings and layers, re-enables physics and restarts the
 * clock. The handler can also apply a final hit force to the center-of-mass body.
 */
using UnityEngine;
using System.Collections;

public class RagdollHandler : MonoBehaviour {
    public float CharCollideTime = 2.5f;
	public float DisableTime = 5f;
	public float RecycleTime = 6f;
	public float FadeOutTime = 3f;
	
	private float _startTime;
	
	private bool _charTimed = false;
	private bool _disableTimed = false;
	
	public GameObject centerOfMass;
	
	/// <summary>
	/// Copies of the configured times are taken in Awake, so Reset can restore them if
	/// CharCollideTime or DisableTime were changed at runtime.
	/// </summary>
	private float CharCollideTimeBack = 2.5f;
	private float DisableTimeBack = 5f;
	
	private bool _fadeOutStarted = false;
	
	private MemberSoundEffectManager TheSoundHandler;
	
	private Transform[] _layerTransforms;
	private int[] _originalLayers;

	public RagdollSpawner TheSpawner {
		get;
		set;
	}
	
	// Use this for initialization
	void Awake () {
        this.CharCollideTimeBack = this.CharCollideTime;
        this.DisableTimeBack = this.DisableTime;
					
		_startTime = Time.time;
		
		
		// Includes inactive children and the root itself, so Reset can restore each object's layer
		// by index.
		_layerTransforms = gameObject.GetComponentsInChildren<Transform>(true);
		_originalLayers = new int[_layerTransforms.Length];
		for (int i = 0; i < _layerTransforms.Length; i++) {
			_originalLayers[i] = _layerTransforms[i].gameObject.layer;
		}
		
		TheSoundHandler = gameObject.GetComponent(typeof(MemberSoundEffectManager)) as MemberSoundEffectManager;
		if( TheSoundHandler!=null)
		{
			TheSoundHandler.PlayDeathSounds();
		}
	}
	
	public void Reset() {
        this.CharCollideTime = this.CharCollideTimeBack;
        this.DisableTime = this.DisableTimeBack;
        
        _charTimed = false;
        _disableTimed = false;
        
        _startTime = Time.time;
        
        
        
        // Passing true makes every child rigidbody non-kinematic and enables every collider again.
        ConfigAllPhysicsComponent(this.gameObject, true);
        
        if (_layerTransforms != null)
        {
            for (int i = 0; i < _layerTransforms.Length; i++)
            {
                // Skips transforms destroyed since Awake.
                if (_layerTransforms[i] != null)
                {
                    _layerTransforms[i].gameObject.layer = _originalLayers[i];
                }
            }
        }
        
        
        
        
        if(TheSoundHandler!=null)
        {
            TheSoundHandler.PlayDeathSounds();
        }
        
        
        _fadeOutStarted = false;
    }
	
	// Update is called once per frame
	void Update () {
	
		// The flags make each timed step fire only once per start; Reset clears them.
		if (Time.time >= _startTime+CharCollideTime && !_charTimed) {
            this.gameObject.layer = (int)LayerEnum.Debris;
            setAllChildrenLayer(this.gameObject);
            _charTimed = true;
        }
		
		if (!_fadeOutStarted && Time.time >= _startTime+FadeOutTime) {			
			_fadeOutStarted = true;
		}
		
		if (Time.time >= _startTime+DisableTime && !_disableTimed) {
			_disableTimed = true;
		}
		
		// The activeSelf check lets RecycleRagdoll run once; after SetActive(false), Unity stops
		// calling Update on this component.
		if (Time.time >= _startTime+RecycleTime) {
			if(this.gameObject.activeSelf)
			{
				if(TheSpawner!=null)
				{
					TheSpawner.RecycleRagdoll();
				}
				
				this.gameObject.SetActive(false);
			}
		}
        
        
	}
	
	void setAllChildrenLayer(GameObject transformForSearch) {

		
		for (int i = 0; i < transformForSearch.transform.childCount; i++) {
			Transform childTransform = transformForSearch.transform.GetChild(i);
			GameObject childObject = childTransform.gameObject;
			
			// Depth-first recursion gives descendants at every depth the Debris layer.
			setAllChildrenLayer(childObject);
			
			childObject.layer = (int)LayerEnum.Debris;
		}
		
	}
	
	void ConfigAllPhysicsComponent(GameObject transformForSearch, bool config) {
		Rigidbody[] rgs = transformForSearch.GetComponentsInChildren<Rigidbody>();
		
		
		for(int i = 0; i < rgs.Length; i++)
		{
			// true gives non-kinematic bodies and enabled colliders; false gives kinematic bodies
			// and disabled colliders.
			rgs[i].isKinematic = !config;
		}
		
		Component[] colliders = transformForSearch.GetComponentsInChildren(typeof(Collider));
		
		if (colliders != null)
		{
			for (int i = 0; i < colliders.Length; i++)
			{
				Collider ss = colliders[i] as Collider;
				ss.enabled = config;
			}
		}
	}
	
	public void AddLastHitForce(Vector3 direction) {
		
		// The force is scaled by mass, so the resulting acceleration is direction times 180
		// whatever the body's mass.
		centerOfMass.rigidbody.AddForce(direction * centerOfMass.rigidbody.mass * 180);
	}
	
	
	IEnumerator FadeOut(SinglePartUnitShaderProperties shaderProp) {
		float fadeSpeed = 1.0f;
		// Alpha drops from 1 by 0.01 per frame, so the fade takes roughly 100 frames.
		while (fadeSpeed >= 0) {
            shaderProp.SetAlphaMultiply(fadeSpeed);
			
			yield return null;
			fadeSpeed -= 0.01f;
		}
		
		
	}
}
