/*
 * Runs one fade cycle on an IFadeInOut component on the same object. On enable it has the target
 * push its timings in through Config. On the next Update it starts a coroutine that sets the value
 * to 0, waits, ramps up to MaxFloat, waits, ramps back down to 0 and clears RunTime_Fading. Every
 * value is sent through UpdateTargetValue, and the target decides what the value means.
 */
using UnityEngine;
using System.Collections;

public class FadeAgent : MonoBehaviour {
	public bool RunTime_Fading=false;
	public float FadeInDelayTime=0;
	public float FadeInTime=0;
	public float FadeOutDelayTime=0;
	public float FadeOutTime=0;

	IFadeInOut TheTarget;
	float MaxFloat=1;
	bool TriggerFade;
	public bool printLog;
	public float fadeTarget;

	/// <summary>
	/// The target calls this from AssignData on every enable, so these values replace any inspector
	/// settings before each cycle.
	/// </summary>
	public void Config(IFadeInOut fadeTarget, float MaxFloat
	                   , float FadeInDelayTime, float FadeInTime, float FadeOutDelayTime, float FadeOutTime)
	{
		TheTarget=fadeTarget;
		this.MaxFloat=MaxFloat;
		this.FadeInDelayTime=FadeInDelayTime;
		this.FadeInTime=FadeInTime;
		this.FadeOutDelayTime=FadeOutDelayTime;
		this.FadeOutTime=FadeOutTime;
		RunTime_Fading=false;

		printLog=false;
	}
	void OnEnable () {
		if(TheTarget==null)
		{
			TheTarget=GetComponent(typeof(IFadeInOut)) as IFadeInOut;
		}
		TheTarget.AssignData(this);

		//control by event
		TriggerFade=true;
	}
	void Update () {
		// The RunTime_Fading check only blocks a new coroutine while the flag is still set, and
		// Config clears it on every enable.
		if(TriggerFade)
		{
			TriggerFade=false;
			if(!RunTime_Fading)
				StartCoroutine(ControlFading());
		}

	}
	public IEnumerator ControlFading()
	{
		RunTime_Fading=true;
		TheTarget.UpdateTargetValue(0);

		float time=0;
		while(time<FadeInDelayTime)
		{
			time+=Time.deltaTime;
			if(printLog)
				Debug.LogError("fade in delay "+FadeInDelayTime);
			yield return null;
		}

		fadeTarget=0;
		if(FadeInTime!=0)
		{
			// The speed makes the rise span FadeInTime seconds: with MaxFloat 2 and FadeInTime
			// 0.5, each second adds 4. The loop exits only after passing MaxFloat, so the last
			// value sent may overshoot slightly.
			float FadeInSpeed=MaxFloat/FadeInTime;
			
			while(fadeTarget<=MaxFloat)
			{
				fadeTarget+=FadeInSpeed*Time.deltaTime;
				TheTarget.UpdateTargetValue(fadeTarget);
				if(printLog)
					Debug.LogError("fade in "+FadeInTime+" fadeTarget "+fadeTarget);
				yield return null;
			}
		}else
		{
			fadeTarget=MaxFloat;
			TheTarget.UpdateTargetValue(fadeTarget);
		}

		time=0;
		while(time<FadeOutDelayTime)
		{
			time+=Time.deltaTime;
			if(printLog)
				Debug.LogError("fade out delay "+FadeOutDelayTime);
			yield return null;
		}

		fadeTarget=MaxFloat;
		if(FadeOutTime!=0)
		{
			// The loop ends on the first value at or below 0, and that value, possibly slightly
			// negative, is still sent to the target.
			float fadeOutSpeed=MaxFloat/FadeOutTime;
			
			while(fadeTarget>0)
			{
				fadeTarget-=fadeOutSpeed*Time.deltaTime;
				TheTarget.UpdateTargetValue(fadeTarget);
				if(printLog)
					Debug.LogError("fade out "+FadeOutTime);
				yield return null;
			}
		}else
		{
			fadeTarget=0;
			TheTarget.UpdateTargetValue(fadeTarget);
		}
		
		RunTime_Fading=false;
	}
}
