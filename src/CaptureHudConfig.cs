/*
 * Caches the UISprite of the assigned interior gem object in Awake.
 */
using UnityEngine;

public class CaptureHudConfig : MonoBehaviour{

    public GameObject InteriorGemObj;

    public UISprite InteriorGemSprite { get; set; }

    void Awake(){
        InteriorGemSprite = InteriorGemObj.GetComponent<UISprite>();
    }
}
