/*
 * Fades a light's intensity. Awake records the inspector intensity as the peak and blanks the
 * light when a fade-in is set. It then adds the FadeAgent that drives the intensity up to that
 * peak and back.
 */
using UnityEngine;

public class FadeInOutLight : MonoBehaviour,IFadeInOut {

	public float FadeInDelayTime=0;
	public float FadeInTime=0;
	public float FadeOutDelayTime=0;
	public float FadeOutTime=0;
	
	Light goLight;
	float MaxFloat=1;
	
	void Awake(){
		goLight = light;
		MaxFloat = goLight.intensity;
		
		if(FadeInTime>0)
			UpdateTargetValue(0);
		
		gameObject.AddComponent<FadeAgent>();
	}
	
	public void AssignData(FadeAgent fadeAgent){
		fadeAgent.Config(this,MaxFloat,FadeInDelayTime,FadeInTime,FadeOutDelayTime,FadeOutTime);
	}
	public void UpdateTargetValue(float fadeTarget){
		goLight.intensity=fadeTarget;	
	}
}
