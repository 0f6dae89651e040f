/*
 * On start, casts a ray up to 50 units down from 2 units above the object against the block and
 * planet layers, and moves the object to the height of the hit; with no hit it stays where it is.
 */
using UnityEngine;

public class StickToGround : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		int mask = GameUtil.GetLayerMask(LayerEnum.BLOCK) | GameUtil.GetLayerMask(LayerEnum.PLANET);
		RaycastHit info;

		if (Physics.Raycast(new Vector3(this.transform.position.x, this.transform.position.y + 2, this.transform.position.z), Vector3.down, out info, 50f, mask))
		{
			this.transform.position = new Vector3(this.transform.position.x, info.point.y, this.transform.position.z);
		}
	}
}
