/*
 * Shows the gold and experience earned after a match, counting each figure up from zero, then lets
 * Confirm or Cancel leave the menu. Start works out both targets once from the player's team
 * result and hooks the menu's show and hide events. Showing the menu starts the count-up
 * coroutine, and a Confirm or Cancel press during it jumps straight to the final figures. The go
 * flag controls leaving and becomes true only once the final figures are on screen.
 */
using UnityEngine;
using System.Collections;

public class RewardScreen : MonoBehaviour
{
	[SerializeField]
	private BaseClientMenu clientMenu;
	[SerializeField]
	private UIPlayTween instructions;

	[SerializeField]
	private UILabel goldGainedLabel;
	[SerializeField]
	private UILabel expGainedLabel;

	[SerializeField]
	private UIPlayTween LoginScreenBackground;

	private bool currUserWin;
	private int targetGold;
	private int targetExp;

	private float duration = 1.618f;
	private float tweenerTime;

	private bool go;

	void Start()
	{
		goldGainedLabel.text = "0";
		expGainedLabel.text = "0";

		clientMenu.DisableCommandClose();

		go = false;
		// Any team value other than Team1 or Team2 leaves both targets at zero, so both labels
		// stay at 0.
		switch (ClientResultSheet.ThePlayerTeam)
		{
		case TeamBaseEnum.Team1:
			InjectValues(ClientResultSheet.team1_Win);
			break;
		case TeamBaseEnum.Team2:
			InjectValues(ClientResultSheet.team2_Win);
			break;
		}

		clientMenu.OnShow += delegate()
		{
			go = false;

			goldGainedLabel.text = "0";
			expGainedLabel.text = "0";

			StartCoroutine("AnimatingResultCoroutine");

			instructions.PlayReverse();
		};

		clientMenu.OnHide += delegate()
		{
			instructions.PlayReverse();
			LoginScreenBackground.PlayReverse();
		};
	}

	void Update()
	{
		if (!clientMenu.IsShowing) { return; }

		if (go)
		{
			if (CommandManager.Singleton.GetCommandDown("Confirm") || CommandManager.Singleton.GetCommandDown("Cancel"))
			{
				AudioManager.Singleton.PlaySFX(UISFX.Cancel);
				clientMenu.ExitCommand();
			}
		}

		// Skip path: stopping the coroutine by name and calling InstantResult shows both targets
		// at once and sets go, so the next press takes the exit branch above.
		if (CommandManager.Singleton.GetCommandDown("Confirm") || CommandManager.Singleton.GetCommandDown("Cancel"))
		{
			AudioManager.Singleton.PlaySFX(UISFX.Cancel);
			StopCoroutine("AnimatingResultCoroutine");
			InstantResult();
			instructions.PlayForward();
		}
	}

	public void InjectValues(bool win)
	{
		currUserWin = win;
		targetGold = ClientResultSheet.CalculateGoldReward(currUserWin);
		targetExp = ClientResultSheet.CalculateExperienceReward(currUserWin);
	}

	void InstantResult()
	{
		goldGainedLabel.text = targetGold.ToString();
		expGainedLabel.text = targetExp.ToString();
		go = true;
	}

	IEnumerator AnimatingResultCoroutine()
	{
		int c = 0;

		tweenerTime = 0;
		while (tweenerTime < duration)
		{
			goldGainedLabel.text = c.ToString();

			tweenerTime += Time.deltaTime;
			if (tweenerTime > duration)
			{
				tweenerTime = duration;
			}

			// The count rises linearly. With targetGold 200 and duration 1.618, a frame where
			// tweenerTime reaches 0.809 gives c = 100. Clamping tweenerTime to duration makes the
			// last value exactly the target.
			c = (int)((tweenerTime / duration) * targetGold);

			yield return new WaitForEndOfFrame();
		}

		goldGainedLabel.text = c.ToString();
		yield return new WaitForSeconds(1f);

		c = 0;
		tweenerTime = 0;
		while (tweenerTime < duration)
		{
			expGainedLabel.text = c.ToString();

			tweenerTime += Time.deltaTime;
			if (tweenerTime > duration)
			{
				tweenerTime = duration;
			}

			c = (int)((tweenerTime / duration) * targetExp);
			
			yield return new WaitForEndOfFrame();
		}

		expGainedLabel.text = c.ToString();
		yield return new WaitForSeconds(1f);

		instructions.PlayForward();
		yield return new WaitForSeconds(0.5f);
		go = true;
	}
}
