/*
 * Tracks which formations are inside a spherical trigger for a limited time and reports changes
 * through events. Colliders on the unit raycast layer are mapped through their parent object to a
 * formation, which is added to or removed from a list and announced with OnEnter or OnExit. Each
 * frame counts DurationToShutDown down and passes the current list to OnUpdate. When time runs
 * out, ShutdownTrigger sends OnExit for each listed formation, then OnShutdown, empties the list,
 * sends one last OnUpdate with the empty list and deactivates the object.
 */
using System.Collections.Generic;
using UnityEngine;

public class ContactTrigger : MonoBehaviour
{

    public event ContactListener OnEnter;
    public event ContactListener OnExit;

    public delegate void ShutdownListener();
    public event ShutdownListener OnShutdown;

    public delegate void UpdateEvent(List<Formation> formationList, ContactTrigger triggerInstance);
    public event UpdateEvent OnUpdate;

    /// <summary>
    /// Seconds left before the trigger shuts itself down; Update lowers it by frame time.
    /// </summary>
    public float DurationToShutDown = 2.0f;
    private float _sphereRadius = 4.0f;

    private List<Formation> _formationsInContact;

    /// <summary>
    /// The object's scale is set to the radius, so the collider's world size follows it; negative
    /// values are ignored and keep the old radius.
    /// </summary>
    public float SphereRadius
    {
        get { return _sphereRadius; }
        set
        {
			if( value >= 0) 
			{
				_sphereRadius = value;
				transform.localScale = new Vector3(_sphereRadius, _sphereRadius, _sphereRadius);
			}
        }
    }

    // Source information passed in by Effect Generator, can be used to determine if friendly/neutral/enemy
    // to modify effect application through generator.
    public int SourceTeamID { get; set; }
    public int SourceArmyID { get; set; }
    public ElementEnum SourceElement { get; set; }

    void Awake()
    {
        // Created here so it exists for trigger callbacks and for an outside ShutdownTrigger call.
        _formationsInContact = new List<Formation>();
    }

    void Start () {

        // find all objects nearby and trigger their rigidbodies
        Collider[] retVal = Physics.OverlapSphere(transform.position, _sphereRadius + 4f, GameUtil.GetLayerMask(LayerEnum.UnitRaycastTarget));
        for (var i = 0; i < retVal.Length; i++)
        {
            GameObject go = retVal[i].transform.parent.gameObject;
            FormationPropertyConfigurator fpc = FormationConfiguratorManager.Singleton.GetConfigurator(go);
            if( fpc != null)
            {
                fpc.gameObject.rigidbody.WakeUp();
            }           
        }
	}
	
	// Update is called once per frame
	void Update () {

        // The check comes before the decrement, so shutdown happens on the first frame that sees
        // the timer at zero or below.
        if (DurationToShutDown <= 0)
        {
            ShutdownTrigger();
        }

        DurationToShutDown -= Time.deltaTime;

        if (OnUpdate != null)
        {
            OnUpdate(_formationsInContact, this);
        }
       
	}

    void OnTriggerEnter(Collider col)
    {    
      if (col.gameObject.layer == (int)LayerEnum.UnitRaycastTarget)
      {          
            FormationPropertyConfigurator fpc = FormationConfiguratorManager.Singleton.GetConfigurator(col.transform.parent.gameObject);

			if( fpc != null)
			{
                // List.Add accepts duplicates, so a formation entering with several colliders is
                // listed once per collider and Remove takes out one entry per exit.
                _formationsInContact.Add(fpc.TheFormation);

				if( OnEnter != null)
				{					
                    OnEnter(fpc.TheFormation, this);
				}
			}					
      }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.gameObject.layer == (int)LayerEnum.UnitRaycastTarget)
        {
            FormationPropertyConfigurator fpc = FormationConfiguratorManager.Singleton.GetConfigurator(col.transform.parent.gameObject);

            if (fpc != null)
            {
                _formationsInContact.Remove(fpc.TheFormation);

                if (OnExit != null)
                {
                    OnExit(fpc.TheFormation, this);
				
                }
            }	
        }
    }

    public void ShutdownTrigger()
    {
        // Listeners get one exit per entry still listed, before OnShutdown runs.
        if (OnExit != null && _formationsInContact.Count > 0)
        {
            for (int i = 0; i < _formationsInContact.Count; i++)
            {
                OnExit(_formationsInContact[i], this);
            }
        }

        if (OnShutdown != null)
        {
            OnShutdown();
        }

        _formationsInContact.Clear();

        if (OnUpdate != null)
        {
            OnUpdate(_formationsInContact, this);
        }

        // The object is only deactivated, not destroyed, so Update stops and the spent timer stays
        // as it is.
        gameObject.SetActive(false);
    }
}
