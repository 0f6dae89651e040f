/*
 * Shows the game-result banner, choosing the retreat or victory sprite and scaling it to three
 * times its size.
 */
using UnityEngine;

public class GameResultHudConfig : MonoBehaviour{
	public UISprite ResultSprite{get; set;}
	public GameObject imgObj;
	public static GameResultHudConfig Singleton;
	/// <summary>
	/// Singleton is set both here and in Awake, so the last instance to reach either one wins.
	/// </summary>
	public GameResultHudConfig() {
		Singleton = this;
	}
	void Awake(){
		ResultSprite = imgObj.GetComponent<UISprite>();
		Singleton = this;
	}
	
    public void SetGameStatus(GameStatus gs){
        gameObject.SetActive(true);
        // Statuses other than RETREAT and WIN keep the sprite name set before.
        if(gs == GameStatus.RETREAT){
            ResultSprite.spriteName = "uig_Retreat";
        }
        if(gs == GameStatus.WIN){
            ResultSprite.spriteName = "uig_Victory";
        }
        gameObject.transform.localScale = new Vector3(3, 3, 3);
    }
	
}
