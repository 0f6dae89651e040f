/*
 * Runs the capture rules for one point. A ContactTrigger reports formations entering and leaving.
 * VerifyStatus recomputes the per-tick status change and starts the Capture coroutine on the
 * configurator when formations are present. The status runs from 0 (Team1) through 0.5 (neutral)
 * to 1 (Team2). Each second the coroutine adds the increment, holds it at 0.5 rather than letting
 * it cross sides, and at 0, 0.5 or 1 updates ownership, notifies CapturePointManager and awards
 * score. _nextStatusIncrement and _isCapturing are shared between VerifyStatus and the coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CapturePoint {
	
	/// <summary>
	/// Seconds between status steps in Capture.
	/// </summary>
	private const float _captureTick = 1.0f;
	
	public GameObject gameObject;
	private CapturePointPropertyConfigurator _captureConfig;
	private List<Formation> _formationsOnPoint;
	private GameObject _flag;
	
	/// <summary>
	/// Last increment computed; VerifyStatus only considers starting a capture when this value
	/// changes.
	/// </summary>
	private float _nextStatusIncrement;
	private bool _isCapturing;
	
	public CapturePoint(GameObject capturePointObj, CapturePointPropertyConfigurator captureConfig)
	{
		gameObject = capturePointObj;
		_captureConfig = captureConfig;
		_formationsOnPoint = new List<Formation>();
		Transform t = capturePointObj.transform.GetChild(0);
	}
	
	public CapturePointType GetCapturePointType
	{
		get { return _captureConfig.TheCapturePointType; }
	}
	
	public void InitializeContactTrigger(float radius = 9)
	{
		// If no ContactTrigger child exists, nothing is wired and the point never reacts to
		// formations.
		ContactTrigger ct = gameObject.GetComponentInChildren<ContactTrigger>();
		if(ct){
			ct.SphereRadius = radius;
			ct.DurationToShutDown = float.PositiveInfinity;
			ct.OnEnter += new ContactListener(OnFormationEnter);
			ct.OnExit += new ContactListener(OnFormationLeave);
		}
	}
	
	public void OnFormationEnter(Formation f, ContactTrigger ct) {
		_formationsOnPoint.Add(f);
		// The count is written into the configurator after every change, so it always matches the
		// list length.
		_captureConfig._capturerCountP.mFormationCount.Data = (short)_formationsOnPoint.Count;
		f.AddStealthObstructorSource(NetUtil.GetNetId(ct.gameObject));
		if (!_captureConfig.IsOneTimeObjective()) f.TriggerEnterCapturePoint();
		VerifyStatus();
	}
	
	public void OnFormationLeave(Formation f, ContactTrigger ct) {
		_formationsOnPoint.Remove(f);
		_captureConfig._capturerCountP.mFormationCount.Data = (short)_formationsOnPoint.Count;
		f.RemoveStealthObstructorSource(NetUtil.GetNetId(ct.gameObject));
		if (!_captureConfig.IsOneTimeObjective()) f.TriggerExitCapturePoint();
		VerifyStatus();
	}
	
	public void VerifyStatus() {
		float currentIncrement = GetCurrentStatusIncrement();
		// A coroutine starts only when the increment changed, someone is on the point, none is
		// already running and the point is available. A running coroutine reads the new increment
		// on its next tick.
		if (_nextStatusIncrement != currentIncrement) {
			_nextStatusIncrement = currentIncrement;
			if (_formationsOnPoint.Count != 0 && !_isCapturing && _captureConfig.Available) {
				_captureConfig.StartCoroutine(Capture());
			}
		}
	}
	
	private float GetCurrentStatusIncrement() {
	
		if (!_captureConfig.Available) return 0;
		float value = 0;
		
		int capCount = 0;
		// Walks backwards so RemoveAt does not skip entries. Eliminated or static formations are
		// dropped from the list here.
		for (int i = _formationsOnPoint.Count - 1; i >= 0; i--) {
			if (!CanContestCapturePoint(_formationsOnPoint[i])) {
				_formationsOnPoint.RemoveAt(i);
			}
			else {
				Team t = _formationsOnPoint[i].GetTeam();
				// The first valid formation sets the direction: -1 for Team1, +1 for Team2. Any
				// formation of the other team makes the point contested and returns 0 at once.
				if (value == 0) value = t.IsTeam1() ? -1 : 1;
				else if (value < 0 && !t.IsTeam1() || value > 0 && t.IsTeam1()) {
					return 0; //contested
				}
				capCount++;
			}
		}
		
		if (capCount == 0) {
			return GetReversionIncrement(); //no one is on the ring, start reversion process
		}
		
		// For example, two Team2 formations with TotalCaptureTime 10 give +1 * (1 + 1/2) * 0.5 /
		// 10 = 0.075 per tick.
		return value * GetCaptureEfficiency(capCount);
	}

	private IEnumerator Capture() {
		
		float startTime = Time.time;
		_isCapturing = true;
		
		// Loops while the point is available and either formations remain or the status lies
		// between rest values, so an empty point keeps reverting until it reaches 0, 0.5 or 1.
		while (_captureConfig.Available && (_formationsOnPoint.Count != 0 || !IsStatusStable())) {
					
			// startTime advances by whole ticks rather than being reset to now, so steps stay on a
			// one-second grid even when frames arrive late.
			if (startTime + _captureTick <= Time.time)
			{
				_nextStatusIncrement = GetCurrentStatusIncrement();
				float newStatusValue = _captureConfig.CaptureStatus + _nextStatusIncrement;
		
				#region Reversion Process
				//if the point is contested, status won't 
				//cross 0.5, whether or not it is 0.5 at the time is not important
				if (_captureConfig.CaptureStatus > 0.5) {
					// A status on one side may fall to 0.5 but not past it. For example, 0.55 with
					// increment -0.075 becomes 0.5 rather than 0.475, so a switch of sides always
					// stops at neutral first.
					newStatusValue = Mathf.Max(0.5f, newStatusValue);
				}
				else if (_captureConfig.CaptureStatus < 0.5) {
					newStatusValue = Mathf.Min(0.5f, newStatusValue);
				}
				#endregion
				
				_captureConfig.CaptureStatus = newStatusValue;
				
				// Reaching neutral clears the owner; for an objective point, the manager is first
				// told that the old owner lost it.
				if (_captureConfig.CaptureStatus == 0.5) {
					if (_captureConfig.TheCapturePointType == CapturePointType.OBJECTIVE) {
						CapturePointManager.Singleton.NotifyPointLostByTeam(_captureConfig._ownerP.mTeam.Data);
					}
					_captureConfig._ownerP.mTeam.Data = 0;
					if (_captureConfig.TheCapturePointType == CapturePointType.VISION) {
						_captureConfig.ChangeVisionOwnership(0);
					}
				}
				else if (_captureConfig.CaptureStatus == 0 || _captureConfig.CaptureStatus == 1) {
					// Ownership passes to the first formation's team only when it differs from the
					// current owner, so resting at 0 or 1 does not award score again.
					if (_formationsOnPoint.Count > 0 && _captureConfig._ownerP.mTeam.Data != (byte)_formationsOnPoint[0].GetTeam().TeamNetId) {
						if (_captureConfig.TheCapturePointType == CapturePointType.OBJECTIVE) {
							_captureConfig._ownerP.mTeam.Data = (byte)_formationsOnPoint[0].GetTeam().TeamNetId;
							CapturePointManager.Singleton.NotifyPointCapturedByTeam(_formationsOnPoint[0].GetTeam());
							AwardScoreToArmies(500, CapturePointCategrory.ControlPoint);
						}
						else if (_captureConfig.TheCapturePointType == CapturePointType.VISION) {
							_captureConfig.ChangeVisionOwnership(_formationsOnPoint[0].GetTeam().TeamNetId);
							_captureConfig._ownerP.mTeam.Data = (byte)_formationsOnPoint[0].GetTeam().TeamNetId;
							AwardScoreToArmies(100, CapturePointCategrory.VisionPoint);
						}
						else {
							// Other point types are one-shot: the configurator handles the
							// capture, the status resets to neutral, and the loop exits.
							_captureConfig.OnObjectiveCaptured(_formationsOnPoint);
							_captureConfig.CaptureStatus = 0.5f;
							_nextStatusIncrement = 0;
							AwardScoreToArmies(100, CapturePointCategrory.PowerPoint);
							break;
						}
					}
				}
				startTime += _captureTick;
			}
			yield return null;
		}
		_isCapturing = false;
	}

	public void AwardScoreToArmies(int score, CapturePointCategrory cpc) {
		// Each distinct army on the point is rewarded once, however many of its formations are
		// present.
		List<Army> rewardedArmy = new List<Army>();
		for (int i = 0; i < _formationsOnPoint.Count; i++) {
			if (!rewardedArmy.Contains(_formationsOnPoint[i].TheArmy))
				rewardedArmy.Add(_formationsOnPoint[i].TheArmy);
		}

		for (int i = 0; i < rewardedArmy.Count; i++) {
			rewardedArmy[i].TheConfig.RecordCapturePoint(score, cpc);
		}
	}

	public void SetCapturePointColor(Color color)
	{
	}

	private bool CanContestCapturePoint(Formation f) {
		return !f.IsEliminated() && !f.PConfig.IsStaticFormation;
	}

	private float GetCaptureEfficiency(int numberOfCapturers) {
		if (_captureConfig.TotalCaptureTime == 0) return 1; //instantaneous control point, shouldn't normally be reached
		float value = 0;
		// This is a harmonic sum, so each extra capturer adds less. One capturer covers half the
		// range in TotalCaptureTime seconds; three move at 1 + 1/2 + 1/3 ≈ 1.83 times that rate.
		for (int i = 1; i <= numberOfCapturers; i++) {
			value += (1.0f / i);
		}
		return value * 0.5f / _captureConfig.TotalCaptureTime;
	}

	private float GetReversionIncrement() {
		if (IsStatusStable()) return 0;
		float finalValue = 0.5f;
		
		// The target is 0 for a Team1 owner, 1 for Team2, and 0.5 otherwise. The status moves
		// toward it at half the single-capturer rate, for example 0.025 per tick with
		// TotalCaptureTime 10.
		if (_captureConfig._ownerP.mTeam.Data == (byte)TeamBaseEnum.Team1) finalValue = 0;
		else if (_captureConfig._ownerP.mTeam.Data == (byte)TeamBaseEnum.Team2) finalValue = 1;
		
		if (finalValue - _captureConfig.CaptureStatus > 0) {
			return 0.5f * GetCaptureEfficiency(1);
		}
		return -0.5f * GetCaptureEfficiency(1);
	}

	private bool IsStatusStable() {
		// These three rest values are where reversion stops and the coroutine may end.
		return _captureConfig.CaptureStatus == 0 || _captureConfig.CaptureStatus == 0.5 || _captureConfig.CaptureStatus == 1;
	}
}
