/*
 * Every UpdateRate seconds, casts rays from the main camera to each on-screen formation that may
 * be shown and makes the blockers they hit on the block layer see-through. A blocker's material is
 * switched to a transparent shader with its colour alpha scaled by alphaForBlock, and its original
 * shader and colour are stored in a static list. Each pass first restores blockers that are no
 * longer hit and then fades newly hit ones, so an object hit in several passes in a row is
 * captured only once.
 */
using System.Collections.Generic;
using UnityEngine;

public class HideItemBetweenCameraObject : MonoBehaviour
{
	public Camera mainCamera;
	private Shader _transparentShader;

	private float updateCounter = 0.0f;
	public float UpdateRate = 0.2f;

	//debug
	public bool enableUpdate = false;

	private Transform _mainCameraTransform;

	private List<RaycastHit> _currentHitList = new List<RaycastHit>();
	/// <summary>
	/// Static, so every instance shares, and restores, the same set of faded objects.
	/// </summary>
	private static List<HidObjectOriginalValue> hiddenObjects = new List<HidObjectOriginalValue>();
	
	public string colorPropertiesName = "_Color";	
	public string halfTransparentShaderName = "FOW/Transparent/Bumped Specular";
	
	/// <summary>
	/// Bit mask that selects layer 25 only, so the rays ignore every other layer.
	/// </summary>
	public int layerOfBlocks  = GameUtil.GetLayerMask(LayerEnum.BuildingBlock);	
	public float alphaForBlock = 0.3f;	
	
	
	private Shader TransparentShader {
		get {
			// Found once by name and cached; the lookup repeats only while the result is null.
			if (_transparentShader == null) {
				_transparentShader = Shader.Find (halfTransparentShaderName);
			}
			return _transparentShader;
		}
	}
	
	
	void Awake ()
    {
	}

	private void Config()
    {
		mainCamera = Camera.main;
		enableUpdate = true;

		if (mainCamera == null) {
			Debug.LogError ("Main Camera is null, HideItemBetweenCameraDisabled");
			this.enabled = false;
		} else {
			_mainCameraTransform = mainCamera.transform;
		}
	}

	void Update ()
    {
		// Also catches a destroyed camera; Config runs again once a main camera exists, and that
		// also turns enableUpdate on.
		if (mainCamera == null)
        {
			if (Camera.main != null) {Config();}
			else
				return;
		}
		
		if (enableUpdate)
        {
			// The counter grows by deltaTime on frames that do not run a pass and resets to zero
			// after one, so with UpdateRate 0.2 at 60 frames per second a pass runs about every
			// 13th frame.
			if (updateCounter >= UpdateRate)
            {

                List<Formation> allFormations = ClientManager.Singleton.AllClientFormations;
                TeamBaseEnum theTeamBaseEnum = ClientManager.Singleton.TheTeamBaseId;
                Vector3 visiblePosition;

				_currentHitList.Clear();
                int numVisibleFormations = 0;
                int numHiddenFormations = 0;
                for (int i = 0; i < allFormations.Count; i++)
                {
                    Formation theFormation = allFormations[i];
                    // Other teams' formations are skipped while not visible; formations whose team
                    // key matches the local team base are always checked.
                    if (!theFormation.IsVisible() && theFormation.TheArmy.TheTeam.TeamKey != theTeamBaseEnum)
                    {
                        numHiddenFormations ++;
                        continue;
                    }
                
					visiblePosition = theFormation.GetPosition();

					// is position visible in camera view?
					Vector3 viewPos = mainCamera.WorldToViewportPoint(visiblePosition);

					// In viewport coordinates, z above 0 means in front of the camera, and x and y
					// strictly between 0 and 1 mean on screen.
					if (viewPos.z>0 && viewPos.x > -0f && viewPos.x < 1f && viewPos.y > -0f && viewPos.y<1f) { 
                        numVisibleFormations++;
                        RaycastHit[] hits;
                        Vector3 currentPos = theFormation.GetPosition();

						Vector3 direction = currentPos - _mainCameraTransform.position;
						float distance = direction.magnitude;
						Vector3 directionNormalized = direction / distance;
                        
						// The ray stops at the formation's distance, so only block-layer colliders
						// between the camera and the formation are collected; one blocker can be
						// hit for several formations.
						hits = Physics.RaycastAll(_mainCameraTransform.position, directionNormalized, distance, layerOfBlocks);
						
						for (int j = 0; j < hits.Length; ++j) {
							_currentHitList.Add (hits [j]);	
						}
						
					}
				}
			
				// The hits are compared with the faded list and then discarded, and the next pass
				// rebuilds them from scratch.
				MergeWithHit ();
				_currentHitList.Clear ();
				updateCounter = 0.0f;
			} else {
				updateCounter += Time.deltaTime;
			}
		}
	}
	
	private void MergeWithHit()
	{
		RecoverHidObjectShaderValue();
		AddAndHideObjectValue();
	}
	
	private void RecoverHidObjectShaderValue()
	{
		bool found =false;
		for (int n = 0; n < hiddenObjects.Count; n ++) 
		{
			HidObjectOriginalValue hidObj = hiddenObjects [n];
			if (hidObj.collider == null) { hiddenObjects.RemoveAt (n); n --; continue; }
			
			found = false;
			
			//In case the soldier died, his colliders will be removed. Crashing will occur.
			//Though this should have been solved by uLinkNetworkView LOD setting, you can never 
			//predict what will go wrong.
			
			for (int i = 0; i < _currentHitList.Count; ++i)
			{
				// An entry is kept while any hit in this pass lands on the same game object.
				if (_currentHitList [i].collider.gameObject == hidObj.collider.gameObject)
				{
					found = true;
					break;
				}
			}
			
			// Objects no longer hit get their stored colour and shader back and leave the list; n
			// steps back so the entry that slides into slot n is not skipped.
			if (!found)
			{
				//Put it back
				hidObj.collider.GetComponent<Renderer>().material.SetColor (colorPropertiesName, hidObj.originalColor);
				
				if (hidObj.originalShader != null)
					hidObj.collider.GetComponent<Renderer>().material.shader = hidObj.originalShader;
					
				hiddenObjects.RemoveAt (n);
				n --;
			}
		}
		
		
	}
	
	private void AddAndHideObjectValue()
	{
		for (int i = 0; i < _currentHitList.Count; i ++) {
		
			bool found = false;
			
			for (int n = 0; n < hiddenObjects.Count; n ++) {

				Collider collider = hiddenObjects [n].collider;

				if (collider == null) continue;
				
				// Objects already faded are skipped, so their stored original stays the unfaded
				// one.
				if (_currentHitList[i].collider.gameObject == collider.gameObject)
				{
					found = true;
					break;
				}
			}
			
			if (!found)
			{
                // Colliders without a Renderer are left alone.
                if (_currentHitList[i].collider.GetComponent<Renderer>() != null)
				{
										
					HidObjectOriginalValue original;
					original = new HidObjectOriginalValue();
					original.collider = _currentHitList[i].collider;	
					Material mat = _currentHitList[i].collider.GetComponent<Renderer>().material;
					original.originalShader = mat.shader;
					original.originalColor = mat.GetColor (colorPropertiesName);
					hiddenObjects.Add (original);
					mat.shader = TransparentShader;
					Color c = original.originalColor;
					// Only alpha is scaled: an original alpha of 1 with alphaForBlock 0.3 becomes
					// 0.3, while RGB stays unchanged.
					c.a *=alphaForBlock;
					mat.SetColor (colorPropertiesName, c);
				}
			}
		}
	}
	
	
	
	/// <summary>
	/// Snapshot of a faded object's collider and of its material's shader and colour from before
	/// fading.
	/// </summary>
	private struct HidObjectOriginalValue
	{
		public Collider collider;
		public Color originalColor;
		public Shader originalShader;
	}
	
}
