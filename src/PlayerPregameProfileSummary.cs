/*
 * Fills the pregame profile summary. Each time the matchmaking menu shows, the champion card
 * preview is refreshed from the player's card list. On login success the win and loss counts are
 * written as well. The login subscription follows enable and disable.
 */
using UnityEngine;

public class PlayerPregameProfileSummary : MonoBehaviour {

    [SerializeField]
    private MatchmakeMenu matchmakeMenu;

    [SerializeField]
    private CardSlot championCardPreview;

    [SerializeField]
    private UILabel WinLabel;
    [SerializeField]
    private UILabel LoseLabel;
    
    void Start()
    {
        matchmakeMenu.OnShow += () =>
        {
            DeckTabCardAgent agent = new DeckTabCardAgent();
            agent.ReadData(LobbyPlayerAgent.Singleton.GetCardCmd().mList);

            // The preview keeps its previous card when the card list has no champion.
            if(agent.TheChampionCard != null)
                championCardPreview.SetCardDisplay(agent.TheChampionCard, false);
        };
    }



    void OnEnable()
    {
        LoginMenu.OnLoginSuccess += OnLoginSuccessEvent;
    }
    void OnDisable()
    {
        LoginMenu.OnLoginSuccess -= OnLoginSuccessEvent;
    }


    void OnLoginSuccessEvent()
    {
        // Any exception is shown as an error notification rather than passed back into the login
        // event.
        try
        {
            ProfileCmd cmd = LobbyPlayerAgent.Singleton.TheProfileCmd;
            if (cmd != null)
            {
                WinLabel.text = cmd.Win.Data.ToString();
                LoseLabel.text = cmd.Lose.Data.ToString();

                DeckTabCardAgent agent = new DeckTabCardAgent();
                agent.ReadData(LobbyPlayerAgent.Singleton.GetCardCmd().mList);

                if (agent.TheChampionCard != null)
                    championCardPreview.SetCardDisplay(agent.TheChampionCard, false);
            }
        }
        catch (System.Exception exp)
        {
            NotificationMessageCenter.Singleton.ShowMessage(NotificationType.Error, exp.Message);
        }
    }
}
