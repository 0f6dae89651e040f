/*
 * Colours a marker on the tactical map by selection state and tracks how far it is from a
 * selector. On Awake it caches its material, reads the team from the parent's configurator and
 * registers with the tile selector manager. While map mode is on, Update lifts it 100 units above
 * its parent and flags it magenta when the parent's team is not the one in control.
 */
using UnityEngine;

public class BaseMapIcon : MonoBehaviour, IRift {
	private Material _mapMaterial;
	private SpawnNexusPropertyConfigurator _teamConfig;

	public float SqrDisToSelector;

	void Awake () {
		this._teamConfig=this.transform.parent.gameObject.GetComponent<SpawnNexusPropertyConfigurator>();
		this._mapMaterial = this.renderer.material;
		this._mapMaterial.color = Color.blue;
		GridManager.Singleton.TheTileSelectorManager.RegisterRift(this);
	}

	void Update(){
		if(ClientCameraUI.Singleton.MapMode){
			this.transform.localPosition=new Vector3(0,100,0);
			this.transform.localScale=new Vector3(20,2,20);
			
			if(!this.CanBeSelected()){
				this._mapMaterial.color = Color.magenta;
			}
			else{
				// Only magenta is cleared, so a green set by SetSelection survives each frame.
				if(this._mapMaterial.color==Color.magenta){
					this._mapMaterial.color = Color.white;
				}
			}
		}
	}
 
	public void SetSelection (bool selected)
	{
		if(!this.CanBeSelected()){
			this._mapMaterial.color=Color.magenta;
		}
		else if(selected){
			this._mapMaterial.color = Color.green;
		}
		else{
			this._mapMaterial.color = Color.white;
		}
	}

	public bool CanBeSelected ()
	{
		if(this._teamConfig.TheTeam == ClientManager.Singleton.TeamInControl) return true;
		return false;
	}

	public void ComputeMetric (Vector3 pos)
	{
		var disVec=this.transform.position-pos;
		// Squared distance keeps ordering without a square root.
		this.SqrDisToSelector=disVec.sqrMagnitude;
	}
	
	public float GetDistanceToSelector ()
	{
		return this.SqrDisToSelector;
	}
	
	public Vector3 GetPosition ()
	{
		return this.transform.position;
	}
	
	public Vector3 GetRiftPosition ()
	{
		return this.transform.parent.position;
	}
	
	public bool IsCapturePoint ()
	{
		return false;
	}
}
