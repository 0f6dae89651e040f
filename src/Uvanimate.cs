/*
 * Scrolls the main, bump and emission texture offsets of this object's material together, moving
 * speedX and speedY units per second of game time.
 */
using UnityEngine;

public class Uvanimate : MonoBehaviour {
	private Material m;
	public float speedX = 0.5f;
	public float speedY = 0.5f;

	// Use this for initialization
	void Awake () {
		m = renderer.material;
	}
	
	// Update is called once per frame
	void Update () {
		float x = Time.time*speedX;
		float y = Time.time*speedY;
		Vector2 offset = new Vector2(x,y);
		m.SetTextureOffset("_MainTex", offset);
		m.SetTextureOffset("_BumpMap", offset);
		m.SetTextureOffset("_EmissionMap", offset);
	}
}
