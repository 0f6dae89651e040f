using UnityEngine;

/// <summary>
/// Runs in edit mode too, so the sorting order can be seen in the editor.
/// </summary>
[ExecuteInEditMode]
public class CustomParticleSystemSetting : MonoBehaviour {
	
	[SerializeField]
	int sortingOrder = 0;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

		// Only writes when the value differs, so renderer state is not touched every frame.
		if (this.renderer != null && this.renderer.sortingOrder != sortingOrder) {
			this.renderer.sortingOrder = sortingOrder;
		}
	}
}
