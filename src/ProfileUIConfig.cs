/*
 * Keeps the profile page in step with the lobby. Each profile update from LobbyPlayerAgent is
 * stored in a static field and written to the labels, with totals and averages worked out on the
 * spot. Other menus read the static TheProfileCmd for current gold, so it holds the last profile
 * received by any instance and stays null until the first update.
 */
using UnityEngine;

public class ProfileUIConfig : MonoBehaviour
{
	[SerializeField]
	private BaseClientMenu profileMenuClient;

    [SerializeField]
    private UILabel userNameLabel;
    [SerializeField]
    private UILabel goldLabel;
    [SerializeField]
    private UILabel totalGamesPlayedLabel;
    [SerializeField]
    private UILabel winGamesLabel;
    [SerializeField]
    private UILabel loseGameLabel;
    [SerializeField]
    private UILabel winLostRatioLabel;
    [SerializeField]
    private UILabel unitCardUsedLabel;
    [SerializeField]
    private UILabel spellCardUsedLabel;
    [SerializeField]
    private UILabel buildingCardUsedLabel;
    [SerializeField]
    private UILabel totalCardUsedLabel;
    [SerializeField]
    private UILabel averageCardUseLabel;
    [SerializeField]
    private UILabel totalFormationKillLabel;
    [SerializeField]
    private UILabel averageFormationKillLabel;
    [SerializeField]
    private UILabel totalFormationLostLabel;
    [SerializeField]
    private UILabel averageFormationLostLabel;
    [SerializeField]
    private UILabel averageKillLostRatioLabel;
	/// <summary>
	/// Up to four decimals with trailing zeros dropped, so 1.5 shows "1.5" and 2/3 shows "0.6667".
	/// </summary>
	const string DecimalFormat = "0.####";

	private static ProfileCmd _profileCmd;
	public static ProfileCmd TheProfileCmd {
		get { return _profileCmd; }
		set { _profileCmd = value; }
	}

    private int totalGamesPlayed;
    private int totalCardUsed;

    void Awake()
    {
        // Subscribed in Awake and removed in OnDestroy, so a destroyed page is no longer called.
        LobbyPlayerAgent.OnClientProfileUpdate += UpdateProfile;
	}

    void OnDestroy()
    {
        LobbyPlayerAgent.OnClientProfileUpdate -= UpdateProfile;
    }

	private void UpdateProfile(ProfileCmd nProfile) {
		_profileCmd = nProfile;
		userNameLabel.text = _profileCmd.ClientID.Data;
		goldLabel.text = _profileCmd.Money.Data.ToString();

        // Games played counts only wins plus losses.
        totalGamesPlayed = _profileCmd.Win.Data + _profileCmd.Lose.Data;
        totalGamesPlayedLabel.text = totalGamesPlayed.ToString();
		winGamesLabel.text = _profileCmd.Win.Data.ToString();
		loseGameLabel.text = _profileCmd.Lose.Data.ToString();
		// Guarded against zero losses; e.g. 3 wins and 0 losses show "0", while 3 wins and 2
		// losses show "1.5".
		float winLoseRatio = _profileCmd.Lose.Data == 0 ? 0f : ((float)(_profileCmd.Win.Data)) / ((float)_profileCmd.Lose.Data);
        winLostRatioLabel.text =  winLoseRatio.ToString(DecimalFormat);

		unitCardUsedLabel.text = _profileCmd.TotalUnitCardUsed.Data.ToString();
		spellCardUsedLabel.text = _profileCmd.TotalSpellCardUsed.Data.ToString();
		buildingCardUsedLabel.text = _profileCmd.TotalBuildingCardUsed.Data.ToString();

        totalCardUsed = _profileCmd.TotalUnitCardUsed.Data + _profileCmd.TotalSpellCardUsed.Data + _profileCmd.TotalBuildingCardUsed.Data;
        totalCardUsedLabel.text = totalCardUsed.ToString();

        // Average per game played, or 0 when no games were played; e.g. 25 cards over 4 games
        // shows "6.25".
        float avgUse = totalGamesPlayed == 0 ? 0f : ((float)totalCardUsed) / ((float)totalGamesPlayed);
        averageCardUseLabel.text = avgUse.ToString(DecimalFormat);

        float avgKill = totalGamesPlayed == 0 ? 0f : ((float)_profileCmd.TotalFormKill.Data / (float)totalGamesPlayed);
        float avgLost = totalGamesPlayed == 0 ? 0f : ((float)_profileCmd.TotalFormLost.Data / (float)totalGamesPlayed);

        totalFormationKillLabel.text = _profileCmd.TotalFormKill.Data.ToString();
        totalFormationLostLabel.text = _profileCmd.TotalFormLost.Data.ToString();
        // These two use the default float formatting, not DecimalFormat.
        averageFormationKillLabel.text = avgKill.ToString();
        averageFormationLostLabel.text = avgLost.ToString();

        // Both averages share one divisor, so this equals total kills over total lost; e.g. 10
        // kills and 4 lost over 5 games gives 2 / 0.8 = "2.5".
        averageKillLostRatioLabel.text = avgLost == 0 ? "0" : (avgKill / avgLost).ToString(DecimalFormat);
	}
}
