/*
 * Sets up a networked terrain trigger object. Awake registers a Position96_Property and a
 * DegreeYProperty on its PropertyManager unless properties already exist. It also subscribes to
 * the net ID event, so the object is renamed "Terrain Trigger" followed by the ID. Start moves the
 * object under ConnectionEntities. No property handlers are registered and no config is read.
 */
using UnityEngine;
using uLink;

public class TerrainTriggerPropertyConfigurator : UnityEngine.MonoBehaviour, IPropertyConfigurator, INavigatable
{
	
	public PropertyManager ThePropertyManager { get; set; }
	
	void Awake()
	{
		Debug.Log("FormationPropertyConfigurator Awake************");
		RegisterProperties();
		RegisterPropertyEvent();
		NetInfo info = GetComponent(typeof(NetInfo)) as NetInfo;
		info.NetIDUpdateEvent += NetIDUpdateHandler; 
	}
	
	void Start()
	{
		GameUtil.AssignChildParent(gameObject, GameUtil.FindObject("ConnectionEntities"));
	}
	
	public void NetIDUpdateHandler(int netid)
	{
		name = "Terrain Trigger "+ netid;
		
	}
	public void RegisterPropertyEvent()
    {
    }
	
	

   
    public void RegisterProperties()
    {
        
        ThePropertyManager = GetComponent(typeof(PropertyManager)) as PropertyManager;
       
        if (ThePropertyManager.Properties.Count > 0)
        {
            return;
        }

        {
			ThePropertyManager.AddServerProperty(new Position96_Property());
			
			ThePropertyManager.AddServerProperty(new DegreeYProperty());
        }
    }
	 public void ReadConfigParameter(ISpawner sp)
    {
    }
}
