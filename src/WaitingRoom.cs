/*
 * Shows the matched players in two team columns and counts down into battle. AssignLabel splits
 * the member list of a match-find command in half, colours each name as the local user, a teammate
 * or an enemy, and hides unused labels. Each time the menu is shown, a coroutine waits for the
 * server when the lobby is in use, stops the music, fades out and loads the current scene.
 */
using UnityEngine;
using System.Collections;
using uLobby;

public class WaitingRoom : BaseClientMenu
{
	public static WaitingRoom Singleton = null;

	public UILabel countdownLabel;
	public UISprite countdownSprite;

	public string MapName;
	public MatchTypeEnum MatchType;

	[SerializeField]
	private MatchmakeMenu matchMakeMenu;
	[SerializeField]
	private MatchmakeProcessing matchMakeLoading;

	public UILabel[] team1Players;
	public UILabel[] team2Players;

	public bool playersFound;
	public int CountdownStartFrom = 10;

	private WaitForSeconds oneSecond = new WaitForSeconds(1.0f);

	public void Awake()
	{
		Singleton = this;
	}

	public void AssignLabel(MatchFindCmd cmd)
	{
		// Team one is the first half, rounded up. Six names give teamSize 3 (indexes 0-2 and 3-5).
		// Five names also give 3, leaving team two with indexes 3-4 and its third label hidden.
		int teamSize = (cmd.mMembers.Data.Count + 1) / 2;

		bool usInTeam1 = false;
		for (int i = 0; i < teamSize; ++i)
		{
			if (LobbyClient.Singleton.UserName == cmd.mMembers.Data[i])
			{
				usInTeam1 = true;
			}
		}

		AssignLabel(cmd, 0, teamSize, team1Players, usInTeam1);
		// The local user is treated as on team two whenever their name is not among team one's
		// entries.
		AssignLabel(cmd, teamSize, teamSize, team2Players, !usInTeam1);
	}

	private void AssignLabel(MatchFindCmd cmd, int sIndex, int teamSize, UILabel[] labels, bool myTeam)
	{
		var names = cmd.mMembers.Data;
		for (int i = 0; i < labels.Length; ++i)
		{
			int index = i + sIndex;
			if (index < names.Count && i < teamSize)
			{
				labels[i].text = names[index];

				// Where a portrait exists, its texture is disabled and a sprite, added if missing,
				// shows the team icon at depth 3.
				Transform portrait = labels[i].gameObject.transform.Find("Portrait Frame/Portrait");
				if (portrait != null)
				{
					var tlabel = portrait.transform.parent.GetComponentInChildren<UITexture>();
					if (tlabel != null)
					{
						tlabel.enabled = false;
					}

					var slabel = portrait.gameObject.GetComponent<UISprite>();
					if (slabel == null)
					{
						slabel = portrait.gameObject.AddComponent<UISprite>();
					}

					UIUtil.AssignPortraitIcon(myTeam, slabel);

					slabel.depth = 3;
				}

				if (myTeam)
				{
					// Check if its us
					if (names[index] == LobbyClient.Singleton.UserName)
					{
						labels[i].color = ColorUtil.ResultMyColor;
					}
					else
					{
						labels[i].color = ColorUtil.ResultMyTeam;
					}
				}
				else
				{
					labels[i].color = ColorUtil.ResultMyEnemy;
				}
			}
			else
			{
				labels[i].text = string.Empty;
				labels[i].gameObject.SetActive(false);
			}
		}
	}

	void Start()
	{
		disableAutoCloseCommand = true;

		OnShow += delegate()
		{
			StartCoroutine(CountdownToStart());
		};
	}

	IEnumerator CountdownToStart()
	{
		yield return oneSecond;

		if (Configuration.Singleton.UseLobby)
		{
			if (countdownLabel != null)
			{
				countdownLabel.text = "Please wait...";
			}

			// Polls every frame until a server is found or the lobby supplies a scene number.
			// Without the lobby, this wait is skipped.
			while (!MatchmakeProcessing.ServerFounded && SceneManagement.Singleton.SceneFromLobby == 0)
			{
				yield return new WaitForEndOfFrame();
			}
		}

		if (countdownLabel != null)
		{
			countdownLabel.text = "Entering battlefield";
		}

		AudioManager.Singleton.StopMusic();
		yield return new WaitForSeconds(2f);

		// Falls back to loading directly when no fader exists.
		if (NGUIFader.Singleton != null)
		{
			NGUIFader.Singleton.FadeOutOfScene(delegate()
			{
				LoadingScreen.LoadScene(true, SceneManagement.Singleton.CurrentScene.ToString());
			});
		}
		else
		{
			LoadingScreen.LoadScene(true, SceneManagement.Singleton.CurrentScene.ToString());
		}
	}
}
