/*
 * Sets an outline on every material of this object's renderer. Start caches the renderer's
 * materials and applies the current value. After that, each assignment to Highlight writes the
 * outline colour and width matching the chosen selection state to all of them.
 */
using UnityEngine;

public class OutlineToggleScript : MonoBehaviour {

	public enum HighlightState {
		None = 0,
		Friendly,
		Enemy,
		Deactivated,
		AvailableAsTarget
	}

	public UnitSelectionColor HighlightValue;

	private Renderer _renderer;
	private Material[] _materials;

	public UnitSelectionColor Highlight {
		get {
			return HighlightValue;
		}
		set {
			HighlightValue = value;
			MeshHighlight();
		}
	}

	// Use this for initialization
	void Start () {
		_renderer = gameObject.renderer;
		// Renderer.materials returns this renderer's own material instances, so outline changes do
		// not reach other objects that share the source materials.
		_materials = _renderer.materials;
		MeshHighlight();
	}

	private void MeshHighlight() {
		// NONE and DISABLED clear the outline, TEAMMATE and ENEMY draw a 0.005-wide cyan or red
		// one, and AVAILABLE_TARGET sets cyan at width 0; any other value leaves the materials as
		// they are.
		if (Highlight == UnitSelectionColor.NONE) {
			foreach (Material val in _materials) {
				val.SetColor("_OutlineColor", new Color(0, 0, 0, 0));
				val.SetFloat("_Outline", 0.0f);
			}
			SetToUnitNormalShader();
		}
		else if (Highlight == UnitSelectionColor.TEAMMATE) {
			foreach (Material val in _materials) {
				val.SetColor("_OutlineColor", new Color(0.2353f, 1, 1, 1));
				val.SetFloat("_Outline", 0.005f);
			}
		}
		else if (Highlight == UnitSelectionColor.ENEMY) {
			foreach (Material val in _materials) {
				val.SetColor("_OutlineColor", new Color(1, 0, 0, 1));
				val.SetFloat("_Outline", 0.005f);
			}
			SetToUnitOutlineShader();
		}
		else if (Highlight == UnitSelectionColor.DISABLED) {
			foreach (Material val in _materials) {
				val.SetColor("_OutlineColor", new Color(0, 0, 0, 0));
				val.SetFloat("_Outline", 0.0f);
			}
			SetToUnitNormalShader();
		}
		else if (Highlight == UnitSelectionColor.AVAILABLE_TARGET) {
			foreach (Material val in _materials) {
				val.SetColor("_OutlineColor", new Color(0, 1, 1, 1));
				val.SetFloat("_Outline", 0.0f);
			}
			SetToUnitOutlineShader();
		}
	}

	void SetToUnitOutlineShader() {
	}

	void SetToUnitNormalShader() {
	}
}
