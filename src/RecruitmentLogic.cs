/*
 * Shows the player's gold and the two draw costs on the recruitment screen. Gold follows each
 * profile update pushed by LobbyPlayerAgent, and the costs are read once in Start.
 */
using UnityEngine;

public class RecruitmentLogic : MonoBehaviour {

	public static RecruitmentLogic Singleton;

	public UILabel PlayerGold;
	public UILabel PlayerTicket;
	public UILabel NormalGachaCostLabel;
	public UILabel PremiumGachaCostLabel;

	void Awake() {
		Singleton = this;
        LobbyPlayerAgent.OnClientProfileUpdate += UpdateResources;
    }

    void OnDestroy()
    {
        LobbyPlayerAgent.OnClientProfileUpdate -= UpdateResources;
    }

    // Use this for initialization
    void Start () {
		if (CardObjectManager.Singleton != null) {
			NormalGachaCostLabel.text = CardObjectManager.Singleton.NormalGachaCost.ToString();
			PremiumGachaCostLabel.text = CardObjectManager.Singleton.PremiumGachaCost.ToString();
		}
	}

    private void UpdateResources(ProfileCmd profile)
    {
		PlayerGold.text = profile.Money.Data.ToString();
	}

	/// <summary>
	/// Public refresh from the shared profile; it throws if no profile has arrived yet.
	/// </summary>
	public void UpdateResources() {
		PlayerGold.text = ProfileUIConfig.TheProfileCmd.Money.Data.ToString();
	}
}
