/*
 * Reusable input cooldown: SetNextSelectionTime blocks selection for the delay, 0.25 s by default,
 * and the getter re-opens it lazily once Time.time reaches the deadline. A call at 10.0 allows
 * selection again from 10.25.
 */
using UnityEngine;

public class ControllerConstraint {
    float _nextSelectionTime = 0;
    bool _selectionAllowed = true;
    float _inputDelay = 0.25f;
    public ControllerConstraint() {

    }
    public void SetInputDelay(float delay) {
        _inputDelay = delay;
    }
    public bool SelectionAllowed {
        get {
            if(_selectionAllowed == false && Time.time >= _nextSelectionTime) {
                _selectionAllowed = true;
            }
            return _selectionAllowed;
        }
        set {
            _selectionAllowed = value;
        }
    }

    public void SetNextSelectionTime() {
        _selectionAllowed = false;
        _nextSelectionTime = Time.time + _inputDelay;
    }
}
