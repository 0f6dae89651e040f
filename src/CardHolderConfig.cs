/*
 * On Awake, activates the mana ball on a client and deactivates this whole holder object on a
 * server.
 */
using UnityEngine;

public class CardHolderConfig : MonoBehaviour 
{
	public GameObject ManaBallObj;
	public GameObject ManaLabelObj;
	public GameObject ManaUnitLabelObj;
	public GameObject ManaSkillLabelObj;
	
	void Awake()
	{
		if(GameUtil.IsClient())
		{
			ManaBallObj.SetActive(true);
		}
		else if(GameUtil.IsServer())
		{
			gameObject.SetActive(false);
		}
		
	}
}
