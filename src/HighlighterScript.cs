/*
 * Tracks which formation lies under this selector object and drives its outline and projector
 * highlights. CheckSelection gathers formations within 10 units on the ground plane and scores
 * each live member by its squared distance minus the formation's UnitSquareSize. It picks the
 * lowest score and selects that member's formation only when the score is negative.
 * HighlightSelected then clears the previous highlight and, while the tile selector is in
 * targeting mode, colours the new formation as teammate or enemy. The static HightlightFormation
 * and UnHightlightFormation set or clear projector state on any formation directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class HighlighterScript : MonoBehaviour {

    /// <summary>
    /// Written by CheckSelection. Null means no formation is under the selector.
    /// </summary>
    public GameObject SelectedFormation = null;
    /// <summary>
    /// unitDis and unitRadius hold the winning member's score and its UnitSquareSize from the last
    /// check that found any units.
    /// </summary>
    public float unitDis = 0;
    public float unitRadius = 0;
	// Use this for initialization
	void Start () {
	}

    private GameObject LastSelectedFormation = null;
    /// <summary>
    /// The formation currently highlighted. It is compared with SelectedFormation so that
    /// unhighlighting happens only when the selection changes.
    /// </summary>
    private GameObject lastHighLight = null;

    /// <summary>
    /// These scratch lists are reused on every check. NearFormations is cleared at the start of
    /// each check, and NearUnits is cleared after a check that filled it.
    /// </summary>
    private List<Formation> NearFormations = new List<Formation> ();
    private List<Member> NearUnits = new List<Member> ();

	private void CheckSelection() {
        // Without an army in control, the check exits and the previous selection stays as it was.
        if (ClientManager.Singleton.ArmyInControl == null) {
            return;
        }
        List<Formation> AllFormations = ClientManager.Singleton.AllClientFormations;
		NearFormations.Clear ();

	    for (int i = 0; i < AllFormations.Count; i++) {
			Formation CheckingFormation = AllFormations[i];
			
			Vector3 diff = CheckingFormation.gameObject.transform.position - this.transform.position;
			// Height is dropped so only horizontal distance counts. The threshold of 100 is 10
			// squared, so formations within 10 units qualify.
			diff.y = 0f;

			if (diff.sqrMagnitude < 100f) 
				NearFormations.Add (CheckingFormation); 

		}
        for (int h = 0; h < NearFormations.Count; h++) {
			Formation testingFormation = NearFormations[h];
			for (int k = 0; k < testingFormation.TheClientMemSpawner.MembersAlive.Count ; k++)
			{
				Member TestingMember = testingFormation.TheClientMemSpawner.MembersAlive[k];
				Vector3 diffToMember = TestingMember.gameObject.transform.position - this.transform.position;
				// Unlike the formation pass, height is not zeroed here. Example: a member at
				// sqrMagnitude 4 in a formation whose UnitSquareSize is 5 scores -1, which counts
				// as under the selector.
				TestingMember.DisToSelector = diffToMember.sqrMagnitude - TestingMember.TheFormationMems.UnitSquareSize;
				NearUnits.Add(TestingMember); 
			}
			
			
		}
        if (NearUnits.Count > 0) {
            // The comparer never returns 0, so tied scores can fall in either order; only the
            // first element is used.
            NearUnits.Sort (
                delegate(Member x, Member y) {
                    if (x.DisToSelector < y.DisToSelector) {
                        return -1;
                    } else {
                        return 1;
                    }
                });

            Member temp = NearUnits [0];
            unitDis = temp.DisToSelector;
            unitRadius = temp.TheFormationMems.UnitSquareSize;
            // A negative score selects the formation. Otherwise the selection is cleared, even
            // though units are nearby.
            if (NearUnits [0].DisToSelector < 0) {

                this.SelectedFormation = NearUnits [0].TheFormationMems.gameObject;
                this.HighlightSelected ();
            } else {

                this.SelectedFormation = null;
                this.HighlightSelected ();
            }

            NearUnits.Clear ();
        } else {
			this.SelectedFormation = null;
			this.HighlightSelected();

		}


	}
	
	private void HighlightSelected() {
        // Unhighlighting and logging run only when the selection changes; the targeting colours
        // below are re-applied on every call.
        if (lastHighLight != SelectedFormation) {
            if (lastHighLight != null) {
                UnhighlightFormation (lastHighLight);
            }
            lastHighLight = SelectedFormation;

            if (SelectedFormation != null) {
                GameUtil.Log3Green ("HighLight Selected " + SelectedFormation.name);
            } else {
                GameUtil.Log3Green ("Nothing Selected");
            }
		}

        if (SelectedFormation == null) {
            return;
        }
        // Team colours are applied only while the tile selector manager is in targeting mode.
        // Outside that mode a selection is still tracked but not coloured.
        if (GridManager.Singleton.TheTileSelectorManager.TargetingMode) {

            // The selected object must carry a FormationMemSpawner, because the as-cast yields
            // null without one.
            List<Member> NewNearbyMembers = (SelectedFormation.GetComponent (typeof(FormationMemSpawner)) as FormationMemSpawner).MembersAlive;
            // The team check runs once per formation, and every OutlineToggleScript and
            // UnitProjector under each member gets the same colour.
            bool sameTeam = ClientManager.Singleton.SameTeamWithMe (SelectedFormation);
            for (int v = 0; v < NewNearbyMembers.Count; v++) {
                GameObject NowTesting = NewNearbyMembers [v].gameObject;
                Component[] OutlineToggleComponentList = NowTesting.GetComponentsInChildren (typeof(OutlineToggleScript));
                for (int OOC = 0; OOC < OutlineToggleComponentList.Length; OOC++) {
                    if (sameTeam) {
                        ((OutlineToggleScript)OutlineToggleComponentList [OOC]).Highlight = UnitSelectionColor.TEAMMATE;
                    } else {
                        ((OutlineToggleScript)OutlineToggleComponentList [OOC]).Highlight = UnitSelectionColor.ENEMY;
                    }
                }

                Component[] ProjectorComponentList = NowTesting.GetComponentsInChildren (typeof(UnitProjector));
                for (int PC = 0; PC < ProjectorComponentList.Length; PC++) {
                    if (sameTeam) {
                        ((UnitProjector)ProjectorComponentList [PC]).SetProjState (UnitSelectionColor.TEAMMATE);
                    } else {
                        ((UnitProjector)ProjectorComponentList [PC]).SetProjState (UnitSelectionColor.ENEMY);
                    }
                }
            }
        }
	}
    private void UnhighlightFormation(GameObject formationObj) {
        if (formationObj != null) {
            List<Member> NewNearbyMembers = (formationObj.GetComponent (typeof(FormationMemSpawner)) as FormationMemSpawner).MembersAlive;
            // Outline components are collected during the member loop and reset after it, while
            // projectors are reset inside the loop.
            List<Component> NearbyOutlineComponentList = new List<Component> ();
            for (int v = 0; v < NewNearbyMembers.Count; v++) {
                GameObject NowTesting = NewNearbyMembers [v].gameObject;
                Component[] OutlineToggleComponentList = NowTesting.GetComponentsInChildren (typeof(OutlineToggleScript));
                for (int OOC = 0; OOC < OutlineToggleComponentList.Length; OOC++) {
                    NearbyOutlineComponentList.Add (OutlineToggleComponentList [OOC]);
                }

                Component[] ProjectorComponentList = NowTesting.GetComponentsInChildren (typeof(UnitProjector));
                for (int PC = 0; PC < ProjectorComponentList.Length; PC++) {
                    ((UnitProjector)ProjectorComponentList [PC]).SetProjState (UnitSelectionColor.NONE);
                }


				formationObj = null;
            }
            for (int q = 0; q < NearbyOutlineComponentList.Count; q++) {
                ((OutlineToggleScript)NearbyOutlineComponentList [q]).Highlight = UnitSelectionColor.NONE;
            }
        }
    }

	/// <summary>
	/// Returns whatever CheckSelection last stored.
	/// </summary>
	public GameObject GetSelectedFormation ()
	{
		return SelectedFormation;
	}

    /// <summary>
    /// Sets only the projector state on each live member, not the outline toggles. formationObject
    /// must be non-null and carry a FormationMemSpawner.
    /// </summary>
    public static void HightlightFormation(GameObject formationObject, UnitSelectionColor type) {
        List<Member> NewNearbyMembers = (formationObject.GetComponent (typeof(FormationMemSpawner)) as FormationMemSpawner).MembersAlive;
        for (int v = 0; v < NewNearbyMembers.Count; v++) {
            GameObject NowTesting = NewNearbyMembers [v].gameObject;

            Component[] ProjectorComponentList = NowTesting.GetComponentsInChildren (typeof(UnitProjector));
            for (int PC = 0; PC < ProjectorComponentList.Length; PC++) {
                ((UnitProjector)ProjectorComponentList [PC]).SetProjState (type);
            }
        }
    }

    /// <summary>
    /// Counterpart that resets projectors to NONE and tolerates a null argument. Outline toggles
    /// are left untouched.
    /// </summary>
    public static void UnHightlightFormation(GameObject formationObject) {
        if (formationObject != null) {
            List<Member> NewNearbyMembers = (formationObject.GetComponent (typeof(FormationMemSpawner)) as FormationMemSpawner).MembersAlive;
            for (int v = 0; v < NewNearbyMembers.Count; v++) {
                GameObject NowTesting = NewNearbyMembers [v].gameObject;
               
                Component[] ProjectorComponentList = NowTesting.GetComponentsInChildren (typeof(UnitProjector));
                for (int PC = 0; PC < ProjectorComponentList.Length; PC++) {
                    ((UnitProjector)ProjectorComponentList [PC]).SetProjState (UnitSelectionColor.NONE);
                }
            }
        }
    }
}
