/*
 * Shows a ripple effect while the object is inside a water trigger. The ripple child is created
 * hidden in Start, shown on entering water, hidden on leaving, and kept at the water surface each
 * frame.
 */
using UnityEngine;

public class FormationTerrainEffectPlayer : MonoBehaviour
{
	public GameObject RipplesPrefab;
	
	private GameObject _ripplesInst;
	private float _waterHeight;
	
	void Start()
	{
		_ripplesInst = GameUtil.CreateGameObjectByPrefab(RipplesPrefab);
		GameUtil.AssignChildParent(_ripplesInst, gameObject);
		_ripplesInst.SetActive(false);
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.layer == (int)LayerEnum.WATER_COLLIDER)
		{
			_ripplesInst.SetActive(true);
			RaycastHit hitInfo;
			// Casts 20 units down from a point 10 above the object to read the water surface
			// height. On a miss, the previous height stays.
			if(Physics.Raycast(new Vector3(transform.position.x, transform.position.y + 10, transform.position.z), Vector3.down, out hitInfo, 20, GameUtil.GetLayerMask(LayerEnum.WATER_COLLIDER)))
			{
				_waterHeight = hitInfo.point.y;
			}
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(other.gameObject.layer == (int)LayerEnum.WATER_COLLIDER)
		{
			_ripplesInst.SetActive(false);
		}
	}
	
	void Update()
	{
		if(_ripplesInst.activeSelf)
			_ripplesInst.transform.position = new Vector3(transform.position.x, _waterHeight + 0.1f, transform.position.z);
	}
}
