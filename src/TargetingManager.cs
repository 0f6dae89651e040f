using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Client side: turns a card or skill use into a targeted command. The coroutines ask the
/// selector for a target of the requested kind, fill the command's target and position, send it
/// to the server and report through the callback whether it was sent. Only one targeting runs at
/// a time.
/// </summary>
public class TargetingManager
{
	public delegate void SendAttackMethod(Formation target);
	public delegate void TargetingExitMethod(bool hasSentCommand);

	private static TargetingManager _singleton;

	public static TargetingManager Singleton
	{
		get
		{
			if (_singleton == null)
			{
				_singleton = new TargetingManager();
			}
			return _singleton;
		}
	}

	private SelectorManager _unitSelector;
	private List<Formation> _highlighted = new List<Formation>();
	private List<Formation> _inRange = new List<Formation>();

	public bool IsTargeting { get; private set; }

	/// <summary>
	/// Where the last summoning card was aimed; the summoned formation walks there from the base.
	/// </summary>
	public Vector3? LastSpawnPos { get; set; }

	/// <summary>
	/// The ground projection shown under the selector while a position is aimed.
	/// </summary>
	public GameObject AimProjection { get; set; }

	public MarkerAttachToSelector TheMarkerOnSelector { get; set; }

	public void SetUnitSelector(SelectorManager selector)
	{
		_unitSelector = selector;
	}

	/// <summary>
	/// Untargeted, around-base and in-fog cards were confirmed by the card tray already and are
	/// sent at once with the selector's position. A plain position waits for Confirm or Cancel with
	/// the helper range shown. Formations and rifts are picked through the selector; leaving it
	/// with nothing picked cancels.
	/// </summary>
	public IEnumerator RequestTarget(TargetingCmd cmd, Targeting targeting, float helperRange, TargetType highlightTargets, TargetingExitMethod onExit)
	{
		if (IsTargeting)
		{
			if (onExit != null)
			{
				onExit(false);
			}
			yield break;
		}
		IsTargeting = true;
		bool confirmed = false;

		switch (targeting)
		{
			case Targeting.TARGET_NONE:
				confirmed = true;
				break;

			case Targeting.TARGET_POSITION_AROUNDBASE:
			case Targeting.TARGET_POSITION_INFOW:
				cmd.mPosition.Data = GetSelectorPosition();
				confirmed = true;
				break;

			case Targeting.TARGET_POSITION:
				SetMarker(MarkerAttachToSelector.TargetMode.skillHelper, helperRange);
				ShowAimProjection(true, helperRange);
				// The press that started the targeting must not confirm it as well.
				yield return null;
				while (true)
				{
					UpdateAimProjection();
					UpdateHighlights(GetSelectorPosition(), helperRange, highlightTargets, null);
					if (CommandManager.Singleton.GetCommandDown("Cancel"))
					{
						CommandManager.Singleton.ConsumeCommand("Cancel");
						AudioManager.Singleton.PlaySFX(UISFX.Cancel);
						break;
					}
					if (CommandManager.Singleton.GetCommandDown("Confirm"))
					{
						CommandManager.Singleton.ConsumeCommand("Confirm");
						AudioManager.Singleton.PlaySFX(UISFX.Confirm);
						cmd.mPosition.Data = GetSelectorPosition();
						confirmed = true;
						break;
					}
					yield return null;
				}
				ShowAimProjection(false, 0f);
				break;

			case Targeting.TARGET_FORMATION_SPAWNING_RIFT:
			case Targeting.TARGET_FORT_SPAWNING_CAPTUREPOINT:
				if (_unitSelector == null)
				{
					break;
				}
				// Rift picking switches to the map; the view is put back as it was afterwards.
				bool wasMapMode = ClientCameraUI.Singleton.MapMode;
				_unitSelector.RequestTarget(targeting);
				while (_unitSelector.TargetingMode)
				{
					yield return null;
				}
				ClientCameraUI.Singleton.MapMode = wasMapMode;
				GridManager.Singleton.ShowMap(wasMapMode);
				IRift rift = _unitSelector.TheRiftSelection.TheSelectedRift;
				if (rift != null)
				{
					cmd.mPosition.Data = rift.GetRiftPosition();
					confirmed = true;
				}
				break;

			default:
				if (_unitSelector == null)
				{
					break;
				}
				SetMarker(MarkerAttachToSelector.TargetMode.formationSelection, helperRange);
				_unitSelector.RequestTarget(targeting);
				while (_unitSelector.TargetingMode)
				{
					Formation selected = _unitSelector.SelectedTargetFormation;
					if (selected != null)
					{
						UpdateHighlights(selected.GetPosition(), helperRange, highlightTargets, selected);
					}
					yield return null;
				}
				Formation target = _unitSelector.SelectedTargetFormation;
				if (target != null)
				{
					cmd.mTarget.Data = (short)target.NetId;
					cmd.mPosition.Data = target.GetPosition();
					confirmed = true;
				}
				break;
		}

		ClearHighlights();
		SetMarker(MarkerAttachToSelector.TargetMode.normal, 0f);

		if (confirmed)
		{
			if (IsSpawningTarget(targeting))
			{
				LastSpawnPos = cmd.mPosition.Data;
			}
			ClientManager.Singleton.SendToServer(cmd);
		}

		IsTargeting = false;
		if (onExit != null)
		{
			onExit(confirmed);
		}
	}

	/// <summary>
	/// Picks a hostile formation or building through the selector, starting on the nearest one,
	/// and hands it to the attack order. Nothing is ordered when the pick is cancelled.
	/// </summary>
	public IEnumerator AutoAttackTarget(SendAttackMethod sendAttack)
	{
		if (IsTargeting || _unitSelector == null)
		{
			yield break;
		}
		IsTargeting = true;

		SetMarker(MarkerAttachToSelector.TargetMode.attack, 0f);
		_unitSelector.RequestTarget(Targeting.TARGET_FORMATIONANDBUILDING_HOSTILE);
		while (_unitSelector.TargetingMode)
		{
			yield return null;
		}
		SetMarker(MarkerAttachToSelector.TargetMode.normal, 0f);

		IsTargeting = false;

		Formation target = _unitSelector.SelectedTargetFormation;
		if (target != null && sendAttack != null)
		{
			sendAttack(target);
		}
	}

	private static bool IsSpawningTarget(Targeting targeting)
	{
		return targeting == Targeting.TARGET_POSITION_AROUNDBASE
			|| targeting == Targeting.TARGET_FORMATION_SPAWNING_RIFT
			|| targeting == Targeting.TARGET_FORT_SPAWNING_CAPTUREPOINT;
	}

	private Vector3 GetSelectorPosition()
	{
		return _unitSelector != null ? _unitSelector.transform.position : Vector3.zero;
	}

	private void SetMarker(MarkerAttachToSelector.TargetMode mode, float helperRange)
	{
		if (TheMarkerOnSelector == null)
		{
			return;
		}
		if (mode == MarkerAttachToSelector.TargetMode.skillHelper)
		{
			TheMarkerOnSelector.SetSkillHelper(helperRange);
		}
		TheMarkerOnSelector.ChangeMode(mode);
	}

	private void ShowAimProjection(bool show, float helperRange)
	{
		if (AimProjection == null)
		{
			return;
		}
		if (show)
		{
			Projector p = AimProjection.GetComponent<Projector>();
			if (p != null && helperRange > 0)
			{
				p.orthographicSize = helperRange;
			}
			UpdateAimProjection();
		}
		GameUtil.SetActive(AimProjection, show);
	}

	private void UpdateAimProjection()
	{
		if (AimProjection != null)
		{
			AimProjection.transform.position = GetSelectorPosition();
		}
	}

	/// <summary>
	/// Marks as available targets the formations of the highlighted kind within the helper range
	/// of the aimed point. The picked formation keeps the selector's own colour.
	/// </summary>
	private void UpdateHighlights(Vector3 center, float helperRange, TargetType highlightTargets, Formation picked)
	{
		Team myTeam = ClientManager.Singleton.TeamInControl;
		if (helperRange <= 0 || myTeam == null)
		{
			return;
		}

		_inRange.Clear();
		EffectManager.Singleton.AddFormationsInAoE(center, helperRange, myTeam, highlightTargets, ref _inRange);

		for (int i = _highlighted.Count - 1; i >= 0; i--)
		{
			if (!_inRange.Contains(_highlighted[i]) || _highlighted[i] == picked)
			{
				RestoreHighlight(_highlighted[i]);
				_highlighted.RemoveAt(i);
			}
		}
		for (int i = 0; i < _inRange.Count; i++)
		{
			Formation f = _inRange[i];
			if (f != picked && !_highlighted.Contains(f))
			{
				HighlighterScript.HightlightFormation(f.gameObject, UnitSelectionColor.AVAILABLE_TARGET);
				_highlighted.Add(f);
			}
		}
	}

	private void ClearHighlights()
	{
		for (int i = 0; i < _highlighted.Count; i++)
		{
			RestoreHighlight(_highlighted[i]);
		}
		_highlighted.Clear();
	}

	/// <summary>
	/// Formations under the player's control go back to the selected colour, others to none.
	/// </summary>
	private void RestoreHighlight(Formation f)
	{
		if (f.gameObject == null)
		{
			return;
		}
		if (ClientManager.Singleton.GetFormationsInControl().Contains(f))
		{
			HighlighterScript.HightlightFormation(f.gameObject, UnitSelectionColor.SELECTED);
		}
		else
		{
			HighlighterScript.UnHightlightFormation(f.gameObject);
		}
	}
}
