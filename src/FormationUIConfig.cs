using UnityEngine;

public class FormationUIConfig : MonoBehaviour {

	public GameObject BoardEffectObj;//this is turned on individually

	// Use this for initialization
	void Awake () {
	}
	
	/// <summary>
	/// SetActive is called only when the state actually changes.
	/// </summary>
	public void ShowHighlight(bool v){
		if (BoardEffectObj.activeSelf != v){
			BoardEffectObj.SetActive(v);
		}
	}
}
