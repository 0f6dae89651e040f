/*
 * Fades in and loads the Client scene from the fade callback. After two seconds or any key press,
 * it fades out, enables the loading camera and destroys its parent object.
 */
using UnityEngine;
using SonyPS4SavedGames;

public class SplashScreen : MonoBehaviour
{
	float timer = 5.0f;

	void Start()
	{
		timer = 2f;

		NGUIFader.Singleton.FadeIntoScene(delegate()
		{
			LoadingScreen.LoadScene(false, "Client");
		});
	}

	void Update()
	{
		if (timer <= 0.0f)
		{
			return;
		}

		if (timer > 0.0f)
		{
			timer -= Time.deltaTime;
		}

		if (Input.anyKeyDown || timer <= 0.0f)
		{
			timer = 0.0f;
			Skip();
		}
	}

	public void Skip()
	{
		NGUIFader.Singleton.FadeOutOfScene(delegate()
		{
			LoadingScreen.DirectEnableCamera = true;
			Destroy(transform.parent.gameObject);
		});
	}
}
