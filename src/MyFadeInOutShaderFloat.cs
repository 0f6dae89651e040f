/*
 * Fades one float property of a material, taken from the renderer or else from a projector. The
 * property starts at 0, and a FadeAgent added in Awake drives it to MaxFloat and back.
 */
using UnityEngine;

public class MyFadeInOutShaderFloat : MonoBehaviour,IFadeInOut {
	Material pMaterial;
	public float FadeInDelayTime=0;
	public float FadeInTime=0;
	public float FadeOutDelayTime=0;
	public float FadeOutTime=0;
	public string PropertyName="_CutOut";
	public float MaxFloat=1;
	
	void Awake(){
		if(renderer!=null){
			// renderer.material gives this renderer its own material instance, so other objects
			// that share the asset keep their value.
			pMaterial = renderer.material;
		}else{
			Projector pj = gameObject.GetComponent<Projector>();
			if(pj!=null){
				pMaterial = pj.material;
			}
		}
		
		UpdateTargetValue(0);
		
		gameObject.AddComponent<FadeAgent>();
	}
	void OnDestroy(){
		if(renderer!=null)
			Destroy(pMaterial);
	}
	
	
	public void AssignData(FadeAgent fadeAgent){
		fadeAgent.Config(this,MaxFloat,FadeInDelayTime,FadeInTime,FadeOutDelayTime,FadeOutTime);
	}
	public void UpdateTargetValue(float fadeTarget){
		pMaterial.SetFloat(PropertyName, fadeTarget);
	}
	
}
