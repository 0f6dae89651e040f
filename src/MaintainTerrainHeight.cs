/*
 * Snaps a unit's path-finding proxy onto the terrain or road surface beneath it after each frame,
 * but only while the unit is visible and the proxy has moved.
 */
using UnityEngine;

public class MaintainTerrainHeight : MonoBehaviour
{
	private Transform _cacheTrans;
	private MemberEngagementClient _unitLogic;
	private int terrainMask;

	private Vector3 lastPos = Vector3.zero;


	void Awake()
	{
		_unitLogic = gameObject.GetComponent(typeof(MemberEngagementClient)) as MemberEngagementClient;
	}
	
	void LateUpdate()
	{
		UpdateTerrainHeight();
	}
	
	private void UpdateTerrainHeight() {
		// The proxy may not exist yet; until it does, nothing is adjusted.
		if (_cacheTrans == null)
		{
			if (_unitLogic._pathFindProxy != null)
			{
				_cacheTrans = _unitLogic._pathFindProxy.transform;
			}
			else
			{
				return;
			}
		}
		
		
		Vector3 Pos = _cacheTrans.position;
		if (lastPos == Pos)
			return;
		if (_unitLogic.IsVisibleToPlayer)
		{
			// lastPos records the position before the snap, so the adjusted position differs and
			// the check runs once more next frame before it settles.
			lastPos = Pos;			
			
			if (terrainMask == 0) {
				terrainMask = GameUtil.GetLayerMask(LayerEnum.Terrain) | GameUtil.GetLayerMask(LayerEnum.Road);
			}
						
			
			// Casting from 2 units above catches ground slightly above the unit; the ray reaches
			// 100 units down.
			Vector3 TestFromPos = new Vector3(Pos.x, Pos.y + 2.0f, Pos.z);
			RaycastHit hit;
			if (Physics.Raycast(TestFromPos, Vector3.down, out hit, 100.0f, terrainMask))
			{
				_cacheTrans.position = new Vector3(_cacheTrans.position.x, hit.point.y, _cacheTrans.position.z);
			}
			else
			{
				// When no ground is found, the proxy is lifted 10 units so a later cast may start
				// above the surface; x and z are kept from the proxy.
				float CurHeight = _cacheTrans.position.y + 10.0f;
				_cacheTrans.position = new Vector3(_cacheTrans.position.x, CurHeight, _cacheTrans.position.z);
			}
		}
	}
}
