/*
 * Groups the MarkerArrow children of a ground effect so they can be moved and restarted together.
 */
using UnityEngine;

public class MarkerArrowHandler : MonoBehaviour
{
    public static float MarkerEffectScale =1f;
	
	MarkerArrow[] arrows;
		
	Transform	_transform;
	
    #region Mono Behaviour

    void Awake()
    {
		_transform = transform;
		// Passing true includes inactive children, which matters because finished arrows switch
		// themselves off.
		arrows = GetComponentsInChildren<MarkerArrow>(true);
		
		Reconfig();
        Vector3 scale = base.transform.localScale;        
		// Scales only X and Z, once in Awake, so later changes to MarkerEffectScale reach only new
		// instances.
		base.transform.localScale = new Vector3(scale.x * MarkerEffectScale, scale.y, scale.z * MarkerEffectScale) ;

    }

    public void Reconfig()
    { 
        for (int i = 0; i < this.arrows.Length; i++)
        {
            this.arrows[i].Config();
        }
    }
	
	internal void	SetTransform(Vector3 position, Quaternion quaternion)
	{
		_transform.position = position;
		_transform.rotation = quaternion;
	}
    #endregion
}
