/*
 * Plays a tutorial video as a menu. Showing the menu retries playback until it starts, then hides
 * the encampment. Hiding the menu stops the video, restores the encampment and shows the exit
 * target. NewPlayerTutorial or OptionMenuTutorialLaunch should run before showing, since they set
 * the exit target, the exit selection and the launch type that the hide handler checks. The
 * video's stop event hides the menu, and its buffering event pauses playback for a growing wait.
 */
using UnityEngine;

using System.Collections;
using uLobby;

public class TutorialMenu : BaseClientMenu
{
	[SerializeField]
	private PS4VideoPlayback videoScript;
	[SerializeField]
	private GameObject video;
	[SerializeField]
	private UIPlayTween bufferingNotification;

	[SerializeField]
	private GameObject newplayerSelectOnExit;
	[SerializeField]
	private BaseClientMenu newplayerEndTarget;
	[SerializeField]
	private GameObject optionLaunchSelectOnExit;
	[SerializeField]
	private BaseClientMenu optionLaunchEndTarget;
	[SerializeField]
	private GameObject encampmentRoot;

	private LaunchType currentLaunchState;
	private BaseClientMenu currentExitTarget;

	private int waitTime = 1;

	IEnumerator CorouteDoPlayVideo()
	{
		// Playback is retried every 0.01 seconds until Play reports success, and each attempt
		// plays the buffering notification forward.
		while (!PlayVideo())
		{
			yield return new WaitForSeconds(0.01f);
		}

		encampmentRoot.SetActive(false);
	}

	void Start()
	{
		video.SetActive(false);

		OnShow += delegate()
		{
			StartCoroutine("CorouteDoPlayVideo");
		};

		OnHide += delegate()
		{
			StopCoroutine("CorouteDoPlayVideo");
			StopCoroutine("BufferingState");

			StopVideo();

			// A new player's tutorial, ended or left, is recorded as seen by the lobby.
			if (currentLaunchState == LaunchType.NewPlayerIntroduction)
			{
				new TutorialSawCmd().SendLobbyRPC(LobbyPeer.lobby);
			}

			if (currentExitTarget != null)
			{
				currentExitTarget.Show();
			}

			if (bufferingNotification != null)
			{
				bufferingNotification.PlayReverse();
			}

			encampmentRoot.SetActive(true);
		};

		videoScript.OnVideoStop += Hide;
		videoScript.OnVideoBuffering += delegate()
		{
			StartCoroutine("BufferingState");
		};

		videoScript.OnVideoPlay += delegate()
		{
			if (bufferingNotification != null)
			{
				bufferingNotification.PlayReverse();
			}
		};
	}

	IEnumerator BufferingState()
	{
		// Nothing happens unless Pause reports success.
		if (videoScript.Pause())
		{
			if (bufferingNotification != null)
			{
				bufferingNotification.PlayForward();
			}

			yield return new WaitForSeconds(waitTime);

			// waitTime is not reset here, so successive buffering pauses last 1, 2, 3 seconds and
			// so on for this component's lifetime.
			waitTime++;

			videoScript.Play();

			if (bufferingNotification != null)
			{
				bufferingNotification.PlayReverse();
			}
		}
	}

	bool PlayVideo()
	{
		if (bufferingNotification != null)
		{
			bufferingNotification.PlayForward();
		}

		bool ret = videoScript.Play();
		if (ret)
		{
			video.SetActive(true);
		}

		return ret;
	}

	void StopVideo()
	{
		videoScript.Stop();
		video.SetActive(false);
	}

	public void NewPlayerTutorial()
	{
		currentLaunchState = LaunchType.NewPlayerIntroduction;

		currentExitTarget = newplayerEndTarget;

		SetSelectOnExit(newplayerSelectOnExit);
	}

	public void OptionMenuTutorialLaunch()
	{
		currentLaunchState = LaunchType.OptionMenuLaunch;
		
		currentExitTarget = optionLaunchEndTarget;

		SetSelectOnExit(optionLaunchSelectOnExit);
	}
}
