/*
 * Scrolls the main texture horizontally at timeMultiplier units per second; because it uses
 * sharedMaterial, every renderer using that material scrolls too.
 */
using UnityEngine;

public class AnimatedTextureOffset : MonoBehaviour {
    public float timeMultiplier; //speed of loop

    void Update(){
        float offset = Time.time * timeMultiplier;
        gameObject.renderer.sharedMaterial.mainTextureOffset = new Vector2(offset, 0f);
    }
}
