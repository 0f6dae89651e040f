/*
 * Lets the player move a target highlight with the analog stick, either across formations on
 * screen or across rift markers on the map. RequestTarget records the targeting type, holds off
 * stick movement, gathers or checks candidates and selects the candidate nearest the selector.
 * After that, each agent's Update handles Cancel and Confirm, both of which leave targeting mode
 * through the SelectorManager. Otherwise Update passes stick input to CheckInputToProcess, which
 * calls ProcessSelection to hop to the nearest candidate lying within selectionAngle degrees of
 * the stick direction in viewport space.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectionAgent
{
	public SelectorManager _selector { get; set; }
	public Vector3 selectionVector { get; set; }
	/// <summary>
	/// Set true once the stick returns near centre and false after each new selection, so a fresh
	/// push can move the selection without waiting for the controller.
	/// </summary>
	public bool _hasResetSelection { get; set; }
	public Targeting _targetingType { get; set; }

	/// <summary>
	/// A second gate, separate from the selector controller's, that paces how often Update
	/// refreshes candidates.
	/// </summary>
	protected ControllerConstraint _targetUpdateRate;

	public virtual void ProcessSelection()
	{
	}

	public virtual void RequestTarget(Targeting targetingType)
	{
	}

	internal void CheckInputToProcess()
	{
		selectionVector = new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"), 0.0f);
		float magnitudeThreshold = 0.9f;

		// Compared squared against 0.81 to avoid a square root. A stick at (0.6, 0.6) gives 0.72
		// and counts as released, while (0.7, 0.7) gives 0.98 and counts as a push.
		if (selectionVector.sqrMagnitude > (magnitudeThreshold * magnitudeThreshold))
		{
			// Holding the stick moves again only when the controller allows it, while releasing
			// and pushing again moves at once.
			if (_selector._controller.SelectionAllowed ||
				_hasResetSelection)
			{
				ProcessSelection();
			}
		}
		else
		{
			_hasResetSelection = true;
		}
	}

	public virtual void Update()
	{
	}
}

public class FormationSelectionAgent : SelectionAgent
{
	public Formation SelectedTarget { get; set; }
	public List<Formation> _validTargets = new List<Formation>();

	public float selectionAngle = 45.0f;

	public FormationSelectionAgent(SelectorManager s, ControllerConstraint targetUpdateRate)
	{
		_selector = s;
		_targetUpdateRate = targetUpdateRate;
	}

	public void VerifyTargetsAvailable()
	{
		// With no candidates, a return code is logged and targeting ends. RequestTarget still
		// calls SelectFormation with null afterwards, which only clears the old highlight.
		if (_validTargets.Count <= 0)
		{
			var ret = new ReturnCodeCmd();
			ret.mCode.Data = (ushort)ReturnCodeEnum.Selector_NothingOnScreen;
			ReturnCodeManager.Singleton.LogReturnCode(ret);
			_selector.ExitTargetingMode();
		}
	}

	public void SelectFormation(Formation formation)
	{
		DisableCurrentSelection();
		
		SelectedTarget = formation;

		if (SelectedTarget != null)
		{
			_selector._controller.SetNextSelectionTime();
			_hasResetSelection = false;

			SelectedTarget.GetFormationPropertyConfig().TheHealthAgent.TheBarConfig.SetSelection(true);

			// Hostile types use the enemy colour. The friendly types choose owner or teammate by
			// army, and TARGET_FORMATION_ALL checks army, then team. Types not listed here get no
			// highlight.
			switch (_targetingType)
			{
				case Targeting.TARGET_FORMATION_HOSTILE:
				case Targeting.TARGET_FORMATION_HOSTILE_COSTABV5:
				case Targeting.TARGET_FORMATION_HOSTILE_COSTBEL3:
				case Targeting.TARGET_FORMATIONANDBUILDING_HOSTILE:
					HighlighterScript.HightlightFormation(formation.gameObject, UnitSelectionColor.ENEMY);
					break;
				case Targeting.TARGET_FORMATION_SELFARMY:
					HighlighterScript.HightlightFormation(formation.gameObject, UnitSelectionColor.OWNER);
					break;
				case Targeting.TARGET_FORMATION_FRIENDLY:
				case Targeting.TARGET_FORMATION_FRIENDLY_BUTSELF:
					if (formation.TheArmy == ClientManager.Singleton.ArmyInControl)
					{
						HighlighterScript.HightlightFormation(formation.gameObject, UnitSelectionColor.OWNER);
					}
					else
					{
						HighlighterScript.HightlightFormation(formation.gameObject, UnitSelectionColor.TEAMMATE);
					}
					break;
				case Targeting.TARGET_FORMATION_ALL:
					if (formation.TheArmy == ClientManager.Singleton.ArmyInControl)
					{
						HighlighterScript.HightlightFormation(formation.gameObject, UnitSelectionColor.OWNER);
					}
					else if (formation.GetTeam() == ClientManager.Singleton.TeamInControl)
					{
						HighlighterScript.HightlightFormation(formation.gameObject, UnitSelectionColor.TEAMMATE);
					}
					else
					{
						HighlighterScript.HightlightFormation(formation.gameObject, UnitSelectionColor.ENEMY);
					}
					break;
			}
		}
	}

	public override void ProcessSelection()
	{
		// Starting from the current selection means "nothing found yet". If no candidate lies in
		// the cone, the same formation is selected again. SelectedTarget must be non-null here
		// because its position is read directly.
		var closestTarget = SelectedTarget;

		Vector3 selectedUnitViewportPosition = Camera.main.WorldToViewportPoint(SelectedTarget.GetPosition());
		selectedUnitViewportPosition.z = 0.0f;

		for (int i = 0; i < _validTargets.Count; ++i)
		{
			Formation formation = _validTargets[i];
			if (formation == SelectedTarget)
			{
				continue;
			}

			Vector3 formationViewportPosition = Camera.main.WorldToViewportPoint(formation.GetPosition());
			formationViewportPosition.z = 0.0f;
			
			// z is zeroed so angles and distances are measured in the flat viewport. With the
			// stick pointing right, a candidate offset by (0.2, 0.1) is about 27 degrees off and
			// falls inside the 45-degree cone.
			if (Vector3.Angle(formationViewportPosition - selectedUnitViewportPosition, selectionVector) <= selectionAngle)
			{
				if (closestTarget == SelectedTarget)
				{
					closestTarget = formation;
				}
				else
				{
					Vector3 closestUnitViewportPosition = Camera.main.WorldToViewportPoint(closestTarget.GetPosition());
					closestUnitViewportPosition.z = 0.0f;
					
					// Inside the cone, the candidate nearest the current selection wins, not the
					// one best aligned with the stick.
					if (Vector3.SqrMagnitude(formationViewportPosition - selectedUnitViewportPosition) < Vector3.SqrMagnitude(closestUnitViewportPosition - selectedUnitViewportPosition))
					{
						closestTarget = formation;
					}
				}
			}
		}

		SelectFormation(closestTarget);
	}

	internal void GetFormationsInViewAndRange()
	{
		// Rebuilt from scratch on each call: every networked object with a formation configurator
		// is filtered by IsValidTarget, then off-screen formations are removed.
		_validTargets.Clear();

		// Walk through Net Entity and look through every net object 
		for (int i = 0; i < NetEntitySystem.Singleton.NetList.Count; i++)
		{
			NetObjectInfo curNetObject = NetEntitySystem.Singleton.NetList[i];

			FormationPropertyConfigurator config = curNetObject.TheConfigurator as FormationPropertyConfigurator;
			if (config != null && config != null)
			{
				if (IsValidTarget(config.TheFormation))
				{
					_validTargets.Add(config.TheFormation);
				}
			}
		}

		// Walking backwards keeps RemoveAt from shifting entries not yet checked. x or y outside
		// 0..1 is off screen, and z <= 0 lies behind the camera.
		for (int i = _validTargets.Count - 1; i >= 0; i--)
		{
			Vector3 viewportPosition = Camera.main.WorldToViewportPoint(_validTargets[i].GetPosition());
			if (viewportPosition.x < 0.0f ||
				viewportPosition.x > 1.0f ||
				viewportPosition.y < 0.0f ||
				viewportPosition.y > 1.0f ||
				viewportPosition.z <= 0)
			{
				_validTargets.RemoveAt(i);
			}
		}
	}

	private bool IsValidTarget(Formation targetFormation)
	{
		// Do not select eliminated units
		if (targetFormation.IsEliminated())
		{
			return false;
		}
		
		// All four hostile types also require visibility. Static formations are rejected by every
		// type except TARGET_FORMATIONANDBUILDING_HOSTILE, and unlisted types return false.
		switch (_targetingType)
		{
			case Targeting.TARGET_FORMATION_FRIENDLY:
				return ((targetFormation.GetTeam() == ClientManager.Singleton.TeamInControl) && !targetFormation.PConfig.IsStaticFormation);
			
			case Targeting.TARGET_FORMATION_HOSTILE:
				if (!targetFormation.IsVisible())
				{
					return false;
				}
				
				return ((targetFormation.GetTeam() != ClientManager.Singleton.TeamInControl) && !targetFormation.PConfig.IsStaticFormation);

			case Targeting.TARGET_FORMATIONANDBUILDING_HOSTILE:
				if (!targetFormation.IsVisible())
				{
					return false;
				}

				return (targetFormation.GetTeam() != ClientManager.Singleton.TeamInControl);
			
			case Targeting.TARGET_FORMATION_HOSTILE_COSTABV5:
				if (!targetFormation.IsVisible())
				{
					return false;
				}
				
				// The bounds are inclusive: cost 5 passes here and cost 3 passes the next case,
				// while cost 4 passes neither.
				return ((targetFormation.GetTeam() != ClientManager.Singleton.TeamInControl) &&
						targetFormation.AssociatedSizeCost >= 5 && !targetFormation.PConfig.IsStaticFormation);
			
			case Targeting.TARGET_FORMATION_HOSTILE_COSTBEL3:
				if (!targetFormation.IsVisible())
				{
					return false;
				}

				return ((targetFormation.GetTeam() != ClientManager.Singleton.TeamInControl) &&
						targetFormation.AssociatedSizeCost <= 3 && !targetFormation.PConfig.IsStaticFormation);
			
			case Targeting.TARGET_FORMATION_FRIENDLY_BUTSELF:
				return ((targetFormation.GetTeam() == ClientManager.Singleton.TeamInControl) && (targetFormation != ClientManager.Singleton.FormationInControl) && !targetFormation.PConfig.IsStaticFormation);
			
			case Targeting.TARGET_FORMATION_SELFARMY:
				return ((targetFormation.TheArmy == ClientManager.Singleton.ArmyInControl) && !targetFormation.PConfig.IsStaticFormation);
			
			case Targeting.TARGET_FORMATION_ALL:
				return (!targetFormation.PConfig.IsStaticFormation);
		}
		
		return false;
	}

	public Formation FindClosestTarget(List<Formation> targetList)
	{
		if (targetList.Count <= 0)		
			return null;

		// Distance is measured in world space from the selector's transform, unlike stick hops,
		// which use viewport space. On ties the earlier list entry wins.
		Vector3 ourPosition = _selector._transform.position;
	
		float shortestDistance = Vector3.SqrMagnitude(targetList[0].GetPosition() - ourPosition);
		Formation closestTarget = targetList[0];

		for (int i = 1; i < targetList.Count; ++i)
		{
			float distance = Vector3.SqrMagnitude(targetList[i].GetPosition() - ourPosition);
			if (distance < shortestDistance)
			{
				shortestDistance = distance;
				closestTarget = targetList[i];
			}
		}

		return closestTarget;
	}

	public override void RequestTarget(Targeting targetingType)
	{
		_targetingType = targetingType;

		// Selection is blocked and both gates rescheduled before candidates are gathered, and unit
		// rotation is turned off while targeting.
		_selector._controller.SelectionAllowed = false;
		_targetUpdateRate.SetNextSelectionTime();
		_selector._controller.SetNextSelectionTime();

		ClientManager.Singleton.ArmyInControl.TheClientLogic.IsUnitRotationEnabled = false;

		GetFormationsInViewAndRange();

		VerifyTargetsAvailable();

		SelectFormation(FindClosestTarget(_validTargets));
	}

	// Override functions
	public override void Update()
	{
		// A refresh runs each time the gate opens, and it can end targeting if every candidate has
		// left the screen.
		if (_targetUpdateRate.SelectionAllowed)
		{
			_targetUpdateRate.SetNextSelectionTime();
			GetFormationsInViewAndRange();
			VerifyTargetsAvailable();
		}

		if (CommandManager.Singleton.GetCommandDown("Cancel"))
		{
			// Cancel clears SelectedTarget before leaving, while Confirm keeps it, so the chosen
			// formation remains readable after targeting ends.
			DisableCurrentSelection();
			SelectedTarget = null;

			AudioManager.Singleton.PlaySFX(UISFX.Cancel);

			CommandManager.Singleton.ConsumeCommand("Cancel");
			_selector.ExitTargetingMode();
		}
		else if (CommandManager.Singleton.GetCommandDown("Confirm"))
		{
			DisableCurrentSelection();
			_selector.ExitTargetingMode();
			AudioManager.Singleton.PlaySFX(UISFX.Confirm);

			CommandManager.Singleton.ConsumeCommand("Confirm");
		}
		else
		{
			CheckInputToProcess();
		}
	}

	private void DisableCurrentSelection()
	{
		if (SelectedTarget != null)
		{
			SelectedTarget.PConfig.TheFormationMemSpawner.SetProjectorSelection(false);
			SelectedTarget.PConfig.TheHealthAgent.TheBarConfig.SetSelection(false);
		}
	}
}

public class RiftSelectionAgent : SelectionAgent
{
	public IRift TheSelectedRift;
	public float selectionAngle = 45.0f;

	public List<IRift> _rifts = new List<IRift>();

	public RiftSelectionAgent(SelectorManager s, ControllerConstraint targetUpdateRate)
	{
		_selector = s;

		_targetUpdateRate = targetUpdateRate;
	}

	public void SelectNearestRift()
	{
		TheSelectedRift = null;

		if (_rifts.Count == 0)
		{
			return;
		}

		Vector3 originalCameraWorldPosition = _selector.transform.position;

		// Compute all the the rifts in distance from the input position
		for (int i = 0; i < _rifts.Count; i++)
		{
			_rifts[i].ComputeMetric(originalCameraWorldPosition);
		}

		// Find the closest marker's index.
		int index = -1;
		// A rift whose metric is at or above 100000000 is never chosen. If no rift qualifies,
		// index stays -1, every rift is deselected and TheSelectedRift stays null.
		float closestMetric = 100000000.0f;
		for (int i = 0; i < _rifts.Count; i++)
		{
			if (!_rifts[i].CanBeSelected())
			{
				continue;
			}

			if (_targetingType == Targeting.TARGET_FORT_SPAWNING_CAPTUREPOINT && !_rifts[i].IsCapturePoint())
			{
				continue;
			}
			
			float metric = _rifts[i].GetDistanceToSelector();
			if (metric < closestMetric)
			{
				closestMetric = metric;
				index = i;
			}
		}

		for (int i = 0; i < _rifts.Count; i++)
		{
			if (i == index)
			{
				_rifts[i].SetSelection(true);
				TheSelectedRift = _rifts[i];
			}
			else
			{
				_rifts[i].SetSelection(false);
			}
		}
	}

	internal void RegisterRift(IRift rift)
	{
		_rifts.Add(rift);
	}

	public override void ProcessSelection()
	{
		IRift closestRift = TheSelectedRift;
		// With nothing selected, stick input cannot start a selection.
		if (closestRift == null)
		{
			return;
		}

		Vector3 selectedRiftViewportPosition = _selector.MainCam.WorldToViewportPoint(TheSelectedRift.GetPosition());
		selectedRiftViewportPosition.z = 0.0f;

		for (int i = 0; i < _rifts.Count; ++i)
		{
			IRift rift = _rifts[i];
			if (rift == TheSelectedRift)
			{
				continue;
			}

			if (!_rifts[i].CanBeSelected())
			{
				continue;
			}

			if (_targetingType == Targeting.TARGET_FORT_SPAWNING_CAPTUREPOINT && !_rifts[i].IsCapturePoint())
			{
				continue;
			}

			Vector3 riftViewportPosition = Camera.main.WorldToViewportPoint(rift.GetPosition());
			riftViewportPosition.z = 0.0f;

			if (Vector3.Angle(riftViewportPosition - selectedRiftViewportPosition, selectionVector) <=
					selectionAngle)
			{
				if (closestRift == TheSelectedRift)
				{
					closestRift = rift;
				}
				else
				{
					Vector3 closestRiftViewportPosition = Camera.main.WorldToViewportPoint(closestRift.GetPosition());
					closestRiftViewportPosition.z = 0.0f;

					if (Vector3.SqrMagnitude(riftViewportPosition - selectedRiftViewportPosition) < Vector3.SqrMagnitude(closestRiftViewportPosition - selectedRiftViewportPosition))
					{
						closestRift = rift;
					}
				}
			}
		}

		SelectRift(closestRift);
	}

	/// <summary>
	/// A null argument deselects every rift and skips rescheduling the controller.
	/// </summary>
	private void SelectRift(IRift formation)
	{
		TheSelectedRift = formation;

		for (int i = 0; i < _rifts.Count; i++)
		{
			if (_rifts[i] == TheSelectedRift)
			{
				_rifts[i].SetSelection(true);
			}
			else
			{
				_rifts[i].SetSelection(false);
			}
		}

		if (TheSelectedRift != null)
		{
			_selector._controller.SetNextSelectionTime();
			_hasResetSelection = false;
		}
	}

	public override void RequestTarget(Targeting targetingType)
	{
		_targetingType = targetingType;

		// Capture-point spawning needs at least one selectable capture point. Without one, a
		// return code is logged and targeting ends before the map is shown.
		if (targetingType == Targeting.TARGET_FORT_SPAWNING_CAPTUREPOINT)
		{
			bool validCapturePointAvailable = false;
			for (int i = 0; i < _rifts.Count; i++)
			{
				if (_rifts[i].IsCapturePoint() && _rifts[i].CanBeSelected())
				{
					validCapturePointAvailable = true;
					break;
				}
			}
			
			if (!validCapturePointAvailable)
			{
				ReturnCodeManager.Singleton.LogReturnCode(ReturnCodeEnum.CapturePoint_NeverCapture);
				_selector.ExitTargetingMode();
				return;
			}
		}

		// Turn off the icons if we are in targeting mode
		_selector.GetMapIcon().SetActive(false);

		_selector._controller.SelectionAllowed = false;
		_targetUpdateRate.SetNextSelectionTime();
		_selector._controller.SetNextSelectionTime();
		
		ClientManager.Singleton.ArmyInControl.TheClientLogic.IsUnitRotationEnabled = false;

		ClientCameraUI.Singleton.MapMode = true;
		GridManager.Singleton.ShowMap(true);
		
		SelectNearestRift();
	}

	public override void Update()
	{
		// Here the gate is only rescheduled. The rift list is not rebuilt, and rifts join only
		// through RegisterRift.
		if (_targetUpdateRate.SelectionAllowed)
		{
			_targetUpdateRate.SetNextSelectionTime();
		}

		// Buttons are read directly from Input. Fire2 or Circle cancels and clears the selection,
		// while Fire1 or Cross pressed, or R3 released, confirms and keeps TheSelectedRift.
		if (Input.GetButtonDown("Fire2") || Input.GetButtonDown("Circle"))
		{
			TheSelectedRift = null;
			_selector.ExitTargetingMode();
		}
		else if (Input.GetButtonDown("Fire1") || Input.GetButtonDown("Cross") || Input.GetButtonUp("R3"))
		{
			_selector.ExitTargetingMode();
		}
		else
		{
			CheckInputToProcess();
		}
	}
}
