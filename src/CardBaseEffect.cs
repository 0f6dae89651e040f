using UnityEngine;

/// <summary>
/// Base for card effects that resolve on the server. The default PrimaryEffectOnServer does
/// nothing.
/// </summary>
public class CardBaseEffect : MonoBehaviour
{
	
	#region variables
	[HideInInspector]
	public GameObject Target;
	[HideInInspector]
	public Vector3 Positon;
	#endregion
	
    #region Method


	// apply effect on server before sending to both clients
	public virtual void PrimaryEffectOnServer (ApplyEffectTask uct)
	{
	}
	
	
	#endregion
}
