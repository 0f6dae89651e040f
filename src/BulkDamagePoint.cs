/*
 * Drives the look and sound of one capture point. Activate plays UI tweens forward or in reverse
 * and switches particles, the symbol model and the minimap mark on or off together. OnCaptureTick
 * moves a team-coloured capping particle along a path according to how far the capture status is
 * from its 0.5 midpoint. OnCapturedCallback announces which side took the point.
 * OnCapturerCountUpdate forwards the capturer count only while the point is available. Shared
 * state such as isActive, activeEffect and _cPropConfig lives in CapturePointVisualBase.
 */
using UnityEngine;
using lanlaTro;

public class BulkDamagePoint : CapturePointVisualBase {
	
	[SerializeField]private UITweener[] animationTweeners;
	[SerializeField]private UIPlayTween animation;
	[SerializeField]private GameObject legacyParticleEffects;

	[SerializeField]private Path path;
	[SerializeField]private ParticleSystem blueCappingEffect;
	[SerializeField]private ParticleSystem redCappingEffect;
	
	/// <summary>
	/// Particle emission stays off from the start until Activate(true) turns it on.
	/// </summary>
	void Start(){
		if(activeEffect != null) activeEffect.emit = false;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public override void Initialize(){
		
	}
	
	public override void Activate (bool mode){
		// Repeated calls with the same mode return early, so tweens are not replayed and
		// DeactivatePoint runs only on an actual switch to inactive.
		if(isActive == mode) return;	

		isActive = mode;
		ShowMinimapRep(mode);
		
		if(symbolModel != null)	symbolModel.SetActive(mode);
		
		if(mode){ 
			// Null entries in the tweener array are skipped.
			for (int i = 0; i < animationTweeners.Length; i++) {
				if (animationTweeners[i] != null) animationTweeners[i].PlayForward();
			}
			if (animation != null) animation.PlayForward();
			if (legacyParticleEffects != null) legacyParticleEffects.SetActive(true);
			if(activeEffect != null)activeEffect.emit = true;
		}else{
			for (int i = 0; i < animationTweeners.Length; i++) {
				if (animationTweeners[i] != null) animationTweeners[i].PlayReverse();
			}
			if (animation != null) animation.PlayReverse();
			if (legacyParticleEffects != null) legacyParticleEffects.SetActive(false);
			if(activeEffect != null)activeEffect.emit = false;
			if (audioCapturingPassive != null)audioCapturingPassive.Stop();
			
			DeactivatePoint();
		}
			
	}
	public override void SetTeam (CapturePointPropertyConfigurator.TeamType team)
	{
	}
	public override void OnCaptureTick(float capStatus)
	{
		AudioManager.Singleton.PlaySFX(IngameOnlySFX.ControlPoint_Tick, audioSFX);
		if (blueCappingEffect != null && redCappingEffect != null)
		{
			// The colour starts as the local team's colour and is then replaced according to which
			// side of 0.5 the status lies on: above gives Team2's colour, below gives Team1's. At
			// exactly 0.5 the local team's colour remains.
			Color capturingColor = ClientManager.Singleton.TeamInControl != null ? ColorUtil.GetColor(ClientManager.Singleton.TeamInControl.TeamKey,ColorTarget.General) : Color.clear;
			if (_cPropConfig.CaptureStatus > 0.5f)
			{
				capturingColor = ColorUtil.GetColor(TeamBaseEnum.Team2,ColorTarget.General);
			}
			if (_cPropConfig.CaptureStatus < 0.5f)
			{
				capturingColor = ColorUtil.GetColor(TeamBaseEnum.Team1,ColorTarget.General);
			}
			
			ParticleSystem capturingParticle = null;
			// Comparing against the friendly and hostile colours picks the blue or the red effect,
			// so the particle shows whether the capturing side is the local player's.
			if (capturingColor == ColorUtil.friendlyTeam) capturingParticle = blueCappingEffect;
			if (capturingColor == ColorUtil.hostileTeam) capturingParticle = redCappingEffect;
			
			// At the rest values 0, 0.5 and 1 both effects are stopped.
			if (capStatus == 1 || capStatus == 0.5f || capStatus == 0) 
			{
				blueCappingEffect.Stop();
				redCappingEffect.Stop();
			}
			else capturingParticle.Play();
			
			// Maps the distance from the midpoint onto 0..1 along the path. For example, a status
			// of 0.8 gives |0.3 / 0.5| = 0.6, and 0.2 gives the same position.
			float adjustedTimer = Mathf.Abs((_cPropConfig.CaptureStatus - 0.5f) / 0.5f);
			if (capturingParticle != null) capturingParticle.transform.position = path.GetPosition(adjustedTimer);
		}
	}
	
	public override void OnCapturedCallback(float capStatus){
		if (ClientManager.Singleton.TeamInControl != null)
		{
			// capStatus is matched to a team key offset by one: a status of 0 matches key 1 and a
			// status of 1 matches key 2.
			if ((int)ClientManager.Singleton.TeamInControl.TeamKey == (int)(capStatus + 1))
			{
				MessageCenter.Singleton.Log("You have captured the Crystal");
				AudioManager.Singleton.PlaySFX(IngameOnlySFX.Announcement_BulkDamagePoint_Captured_OwnTeam, null);
			}
			else
			{
				MessageCenter.Singleton.Log("Enemy has captured the Crystal");
				AudioManager.Singleton.PlaySFX(IngameOnlySFX.Announcement_BulkDamagePoint_Captured_EnemyTeam, null);
			}
		}
		
		
	}
	
	public override void OnCapturerCountUpdate(short count){				
			
		// When the point is not available, the capturing effect's emission is switched off instead
		// of passing on the count.
		if(_cPropConfig.Available)
		{
			CapturerUpdate(count);
		}
		else 
		{
			if(capturingEffect != null)
				capturingEffect.emit = false;
			
		}
		
	}
}
