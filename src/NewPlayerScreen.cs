/*
 * Lets a new player pick one of two starter decks, each previewed by its first card. The choice, 1
 * or 2, is sent to the lobby as a CardDefaultChoiceCmd, then this screen hides and the tutorial
 * menu opens. Showing the screen selects the first deck button, and hiding it fires OnExitCallback
 * and clears the UI selection.
 */
using UnityEngine;
using System;
using uLobby;

public class NewPlayerScreen : BaseClientMenu{
    #region events
    public static event Action OnExitCallback;
    #endregion
    [SerializeField]
    private TutorialMenu targetClientMenu;
    [SerializeField]
    private UIButton mainMenuStartButton;

    [SerializeField]
    private CardSlot deck1;
    [SerializeField]
    private CardSlot deck2;

    [SerializeField]
    private UIButton deck1Button;
    [SerializeField]
    private UIButton deck2Button;

    private static System.Action jb;
    // Use this for initialization
    void Start()
    {
        // The first entry of each starter deck supplies the preview card, so both lists must be
        // non-empty.
        deck1.SetCardDisplay(CardObjectManager.Singleton.GetCardContent(GameUtil.starterDeck1[0]), false);
        deck2.SetCardDisplay(CardObjectManager.Singleton.GetCardContent(GameUtil.starterDeck2[0]), false);
        OnShow += () => {
            UICamera.selectedObject = deck1Button.gameObject;
        };
        OnHide += () => {
            if (OnExitCallback != null)
                OnExitCallback();
            UICamera.selectedObject = null;
        };
    }

    public void ChoseDeck1() {
        SaveDataIntoDB(1);
    }

    public void ChoseDeck2()
    {
        SaveDataIntoDB(2);
    }

    /// <summary>
    /// Hide runs before the tutorial is shown, so OnExitCallback subscribers run while the tutorial
    /// has been set up but is not yet shown.
    /// </summary>
    void SaveDataIntoDB(byte choice) {
        CardDefaultChoiceCmd cmd = new CardDefaultChoiceCmd();
        cmd.mChoice.Data = choice;
        cmd.SendLobbyRPC(LobbyPeer.lobby);
        targetClientMenu.NewPlayerTutorial();
        Hide();
        targetClientMenu.Show();
    }

    void Update()
    {
        base.Update();

        // Z and X send choices 7 and 3 directly, without hiding this screen or opening the
        // tutorial.
        if (Input.GetKeyDown(KeyCode.Z))
         {
             CardDefaultChoiceCmd cmd = new CardDefaultChoiceCmd();
             cmd.mChoice.Data = 7;
             cmd.SendLobbyRPC(LobbyPeer.lobby);
        }

        if (Input.GetKeyDown(KeyCode.X))
        {
            CardDefaultChoiceCmd cmd = new CardDefaultChoiceCmd();
            cmd.mChoice.Data = 3;
            cmd.SendLobbyRPC(LobbyPeer.lobby);
        }
    }

    void OnDisable()
    {
        // Disabling any instance drops every subscriber of the static event.
        OnExitCallback = null;
    }
}
