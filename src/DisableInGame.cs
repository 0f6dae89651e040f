/*
 * Deactivates its object on start unless GameUtil.ArtiestMapMode is set.
 */
using UnityEngine;

public class DisableInGame : MonoBehaviour
{
	void Start () 
	{
		if (!GameUtil.ArtiestMapMode)
		{
			gameObject.SetActive(false);
		}
	}

	void Update () 
	{
	}
}
