/*
 * Fades a projector colour's alpha. Awake gives the projector its own copy of the material, caches
 * the base colour and adds a FadeAgent to drive the alpha. Enabling or disabling this component
 * switches the projector on or off, and enabling also resets the alpha to 0.
 */
using UnityEngine;

public class ProjectorFadeInOut : MonoBehaviour, IFadeInOut {

	Projector _projector;
	Material pMaterial;
	Color _color;
	string ShaderColorName="_Color";
	float MaxFloat=1;
	public float FadeInDelayTime=0;
	public float FadeInTime=0;
	public float FadeOutDelayTime=0;
	public float FadeOutTime=0;

	void OnEnable () {
		if(!_projector.enabled)
		{
			_projector.enabled=true;
		}
		UpdateTargetValue(0);
	}
	void OnDisable () {
		if(_projector.enabled)
		{
			_projector.enabled=false;
		}
	}
	void Awake(){
		_projector = this.gameObject.GetComponent<Projector> ();

		// The copy keeps alpha changes away from other projectors that share the original
		// material.
		Material mt=new Material(_projector.material);
		_projector.material =mt;
		pMaterial = _projector.material;
		_color=pMaterial.GetColor(ShaderColorName);

		this.gameObject.AddComponent<FadeAgent>();
	}
	void OnDestroy(){
		if(pMaterial!=null)
		{
			Destroy(pMaterial);
		}
	}

	
	public void AssignData(FadeAgent fadeAgent){
		fadeAgent.Config(this,MaxFloat,FadeInDelayTime,FadeInTime,FadeOutDelayTime,FadeOutTime);
	}
	public void UpdateTargetValue(float fadeTarget){
		_color.a =fadeTarget;	
		pMaterial.SetColor("_Color",_color);
	}
}
