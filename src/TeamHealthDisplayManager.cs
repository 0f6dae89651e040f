/*
 * Runs three deduction slots as an ordered feed. Awake registers Label1, Label2 and Label3 in that
 * order. HandleDeductionCmd puts a nonzero deduction into the first free slot and drops it when
 * all three slots are busy. When a slot expires, OnItemHide walks the list once and pulls each
 * live entry into an expired slot just before it, closing gaps toward the front.
 */
using UnityEngine;
using System.Collections.Generic;

public class TeamHealthDisplayManager : MonoBehaviour {
    public GameObject Label1;
    public GameObject Label2;
    public GameObject Label3;

    private List<TeamHealthDeductionConfig> _items = new List<TeamHealthDeductionConfig>();
    // Use this for initialization
    void Awake () {
        RegisterItem (Label1);
        RegisterItem (Label2);
        RegisterItem (Label3);
    }

    void RegisterItem(GameObject go) {
        TeamHealthDeductionConfig c = go.GetComponent<TeamHealthDeductionConfig> ();
        // TheEntryIdx records the registration order, starting at 0.
        c.TheEntryIdx = _items.Count;
        _items.Add (c);
        c.TheDisplayManager = this;
    }

    public void OnItemHide() {
        // Example: slots in the order expired, live, live. At i 0 the first slot takes the second
        // slot's entry and frees it; at i 1 the second slot takes the third's, leaving live, live,
        // expired.
        for (int i = 0; i < _items.Count - 1; ++i) {
            if (_items [i].LifeTime <= 0 && _items [i + 1].LifeTime > 0) {
                _items [i].CloneItem (_items [i + 1]);
            }
        }
    }

    internal void HandleDeductionCmd(TeamHealthDeductionCmd nc) {
        // A zero amount shows nothing.
        if (nc.mDeductValue.Data == 0) {
            return;
        }
        for (int i = 0; i < _items.Count; ++i) {
            if (_items [i].IsFree ()) {
                _items [i].ShowDeductionCmd (nc);
                return;
            }
        }
        return;
    }
}
