/*
 * Runs the local player's card hand from the first draw to each replacement card. Start copies the
 * slots and starts a coroutine that waits until server callbacks have placed five cards. After
 * that, Update reads input and checks the selected card's cost. Depending on the card's targeting
 * type, it either arms a confirmation step or goes straight to UseCardCoroutine, which hands a
 * UseCardCmd to the targeting system along with TargetingExitCallback. When the server reports the
 * card in the field, DrawCardCoroutine removes the used slot, waits for the drawn card that
 * OnDrawCardCallback stores, and swaps in the spare slot. All of this shares the currentState
 * machine, while card updates from any army also trigger effects, announcements and area warnings.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CardHandTray : MonoBehaviour
{
    /// <summary>
    /// Update and InputControls branch on these states. Drawing stops all input and layout,
    /// UseCardSuccess and UseCardFailed last only until the next Update sets Normal, and selection
    /// changes are only accepted in Normal.
    /// </summary>
    public enum CardTrayState
    {
        Drawing, //set to this state when the game object is on, waiting to draw cards
        Normal,

        PreUseCard,
        /// <summary>
        /// Entered once the use command is handed to targeting; InputControls ignores selection and
        /// use input here, and Update drops back to Normal when sentUseCardEventFail runs out.
        /// </summary>
        SentUseCardCmd,
        UseCardConfirmation,
        UseCardFailed,
        UseCardSuccess,
        /// <summary>
        /// Set by DrawCardCoroutine after the used slot is taken out of the list, while it waits
        /// for the server to deliver the replacement card.
        /// </summary>
        SentDrawCardCmd,
        SpellTargeting
    }

    /// <summary>
    /// Assigned in Awake, so Singleton returns null until that has run, and the last instance to
    /// wake replaces any earlier one.
    /// </summary>
    private static CardHandTray _instance;

    public static CardHandTray Singleton
    {
        get { return _instance; }
    }

    [SerializeField]
    private bool printDebug;

    public GameObject startBound;
    public GameObject endBound;

    /// <summary>
    /// Copied into cardSlots in Start; later draws reorder the list, so this array only gives the
    /// starting order. During the starting draw, slot 0 takes the champion card and slot 1 takes
    /// the first other card.
    /// </summary>
    public CardSlot[] cardPositions;
    /// <summary>
    /// A spare slot kept outside cardSlots: each replacement draw loads the new card into it and
    /// appends it, and the slot that was just used becomes the next spare.
    /// </summary>
    public CardSlot extraCard;
    public CardHandHighlighter cardHighlighter;
    /// <summary>
    /// Shown while the starting hand is drawn and after a non-champion card is sent, then hidden
    /// when the replacement card arrives.
    /// </summary>
    public GameObject handDisabledSign;

    /// <summary>
    /// List order is the left-to-right order used by UpdateCardTransform, and currentSelection
    /// indexes into it.
    /// </summary>
    private List<CardSlot> cardSlots = new List<CardSlot>();

    /// <summary>
    /// Both wrap within cardSlots.Count; SelectCard deselects previousSelection and selects
    /// currentSelection.
    /// </summary>
    private int currentSelection = 0;
    private int previousSelection = 0;

    private CardTrayState currentState = CardTrayState.Drawing;

    private Vector3 trayStartPosition;
    private Vector3 trayDirection;

    [SerializeField]
    private float spreadSpeed = 5.0f;

    [SerializeField]
    private float unselectedScale = 0.7f;
    [SerializeField]
    private float selectedScale = 1.0f;

    public UILabel cardsInDeckLabel;

    /// <summary>
    /// Counts only cards placed while in the Drawing state and stops at 5; DrawCardCoroutine does
    /// nothing unless it is exactly 5.
    /// </summary>
    private int currentHandSize = 0;
    /// <summary>
    /// A displayed count only, lowered by UpdateDeckCount for each draw; the reshuffle animation
    /// starts when it reaches 0.
    /// </summary>
    private int currentDeckSize = 0;
    /// <summary>
    /// cardDrawn and cardNetObject form a handshake: OnDrawCardCallback sets them when a
    /// replacement arrives, and DrawCardCoroutine polls cardDrawn each frame, then clears it and
    /// reads the card.
    /// </summary>
    bool cardDrawn = false;
    CardInstanceProperty cardNetObject = null;

    public UIPlayTween deckReshufflingAnimation;

    [SerializeField]
    private UIWidget viginette;

    /// <summary>
    /// The setter only changes visuals when the UIWidget was found in Awake. Showing the tray dims
    /// nothing, turns the vignette fully on and shows the selected card in the detail HUD, while
    /// hiding it sets the tray to 0.65 alpha.
    /// </summary>
    private bool TrayVisibility
    {
        get { return usingCardTray; }
        set
        {
            usingCardTray = value;
            if (tray != null)
            {
                if (usingCardTray)
                {
                    tray.alpha = 1;
                    viginette.alpha = 1.0f;
                    // Indexes cardSlots with currentSelection, so the slot list must not be empty
                    // when the tray is shown.
                    CardDetailHUD.Singleton.DisplayCard(cardSlots[currentSelection].netCardProperty);
                }
                else
                {
                    tray.alpha = 0.65f;
                    viginette.alpha = 0.0f;
                    CardDetailHUD.Singleton.HideCard();
                }
            }
        }
    }

    private bool usingCardTray = false;

    private UIWidget tray;

    private bool confirmUseCardDown = false;
    private bool confirmUseCardUp = false;

    /// <summary>
    /// Filled from SelectorManager.Singleton in Start, so it is null before Start has run.
    /// </summary>
    public SelectorManager unitSelector = null;

    private const float confirmationHoldTime = 0.7f;

    /// <summary>
    /// Makes the first ResetCardUseConfirmation call reset the state and the highlighter even when
    /// the state is already Normal.
    /// </summary>
    private bool firstResetState = true;

    /// <summary>
    /// UseCardCoroutine sets this to resetStateTime; Update lowers it by deltaTime, so at 60 frames
    /// per second the 5 seconds last about 300 frames before the tray returns to Normal.
    /// </summary>
    private float sentUseCardEventFail = 0.0f;  //The countdown this server/client waits for an echo from the other side before timeouting,
    //when it reaches 0, the current use card action gets cancelled for the local client
    const float resetStateTime = 5.0f;

    /// <summary>
    /// Set true once a use command is built, so UseSelectedCard won't start a second
    /// UseCardCoroutine. It is cleared on cancel, when confirmation is armed, when targeting exits
    /// without sending, and after every finished use, reusable or not.
    /// </summary>
    bool usecardcoroutineBlockerFlag = false;

    /// <summary>
    /// If left empty in the inspector, Start loads these from Resources; DisplaySkillWarning uses
    /// the chosen prefab both to request a pooled instance and to return it.
    /// </summary>
    public GameObject _skillWarningFriendly;
    public GameObject _skillWarningHostile;

    /********** MONO BEHAVIORS **********/

    public bool IsUsingCard { get { return false; } }
    /// <summary>
    /// While this is true, InputControls returns before handling selection or use input.
    /// </summary>
    public bool IsTargeting { get { return currentState == CardTrayState.SpellTargeting; } }

    /// <summary>
    /// Awake registers the singleton and shows the disabled sign until the starting hand is in. It
    /// expects a UIWidget on the same GameObject, because the tray alpha is set at once.
    /// </summary>
    void Awake()
    {
        _instance = this;

        if (handDisabledSign != null)
        {
            handDisabledSign.SetActive(true);
        }

        tray = gameObject.GetComponent<UIWidget>();
        tray.alpha = 1;
    }

    void Start()
    {
        // Resolved here and not in Awake so that the SelectorManager has had its own Awake first.
        unitSelector = SelectorManager.Singleton;


        // Looks for the CardDB object in the scene first and falls back to loading the prefab from
        // Resources.
        GameObject carDBObj = GameObject.Find("CardDB");        //For beta cards exported only
        if (carDBObj == null)
        {
            carDBObj = (GameObject)Resources.Load("Common/Cards/CardDB");        //For beta cards exported only
        }
        if (printDebug) Debug.Log(carDBObj);

        if (_skillWarningFriendly == null)
        {
            _skillWarningFriendly = (GameObject)Resources.Load("ClientSide/HardcodedEffects/[E]Spell_Target");
        }

        if (_skillWarningHostile == null)
        {
            _skillWarningHostile = (GameObject)Resources.Load("ClientSide/HardcodedEffects/[E]Spell_Target");
        }


        // These are reset before the starting-hand coroutine begins, so that incoming InHand
        // updates go through the start-hand branch of OnDrawCardCallback.
        cardDrawn = false;
        currentState = CardTrayState.Drawing;
        currentHandSize = 0;
        currentDeckSize = GameUtil.TotalDeckSize;
        cardsInDeckLabel.text = currentDeckSize.ToString();

        // The slots must be in the list before the coroutine and the callbacks index them by
        // position.
        for (int i = 0; i < cardPositions.Length; i++) cardSlots.Add(cardPositions[i]);

        // Started by name, so it can also be stopped by name.
        StartCoroutine("DrawStartingHandCoroutine");
    }

    /// <summary>
    /// Writes one log line listing every card the controlled army owns with its status, using Unity
    /// rich-text colour tags: green for cards in hand and blue for the main deck.
    /// </summary>
    private void ShowDeck()
    {
        ArmyPropertyConfigurator aPC = ClientManager.Singleton.ArmyInControl.TheConfig;
        CardHandAgent cha = aPC.TheCardHandAgent;

        string text = "white";
        string s = string.Empty;

        CardStatus cs;
        for (int i = 0; i < cha.AllMyCards.Count; i++)
        {
            cs = (CardStatus)cha.AllMyCards[i].mCardStatus.Data;
            if (cs == CardStatus.InHand)
                text = "green";
            if (cs == CardStatus.MainDeck)
                text = "blue";
            s += CardObjectManager.Singleton.GetCardContent(cha.AllMyCards[i].mCardId.Data).CardName + " : <color=" + text + ">" + cs.ToString() + "</color> ";
        }

        Debug.Log(s);
    }

    /// <summary>
    /// Does the same as ShowDeck, but only for the cards currently in the tray slots, in list
    /// order.
    /// </summary>
    private void ShowHand()
    {
        CardStatus cs;
        string s = string.Empty;
        string text = "white";
        for (int i = 0; i < cardSlots.Count; i++)
        {
            cs = (CardStatus)cardSlots[i].netCardProperty.mCardStatus.Data;
            if (cs == CardStatus.InHand)
                text = "green";
            if (cs == CardStatus.MainDeck)
                text = "blue";
            s += CardObjectManager.Singleton.GetCardContent(cardSlots[i].netCardProperty.mCardId.Data).CardName + " : <color=" + text + ">" + cs.ToString() + "</color> ";
        }
        Debug.Log(s);
    }

    void Update()
    {
        // The keypad card exchange only runs offline and once an army is under control.
        if (GameUtil.TheAppMode == AppMode.Offline && ClientManager.Singleton.ArmyInControl != null)
        {
            HandleDebugCardDraw();
        }

        // F5 shows the selected card in the detail HUD again, even during the Drawing state.
        if(Input.GetKeyDown(KeyCode.F5))
            CardDetailHUD.Singleton.DisplayCard(cardSlots[currentSelection].netCardProperty);

        // Nothing below runs while the hand is filling or a replacement is being drawn, so input,
        // layout and the timeout all freeze during those phases.
        if (currentState == CardTrayState.Drawing || currentState == CardTrayState.SentDrawCardCmd)
            return;

        InputControls();

        cardHighlighter.UpdateButtonHeldCountdown(false, 0f);

        UpdateCardTransform();
        UpdateCardHighlighterTransform();

        // The success and failure states only need to last one frame for the code that set them;
        // this returns the tray to Normal so that selection works again.
        if (currentState == CardTrayState.UseCardSuccess || currentState == CardTrayState.UseCardFailed)
        {
            currentState = CardTrayState.Normal;
        }

        // If no server update moves the state away from SentUseCardCmd within resetStateTime
        // seconds, the local use attempt is dropped and input resumes.
        if (currentState == CardTrayState.SentUseCardCmd)
        {
            if (sentUseCardEventFail > 0.0f)
                sentUseCardEventFail -= Time.deltaTime;

            if (sentUseCardEventFail <= 0.0f)
            {
                currentState = CardTrayState.Normal;
            }
        }
    }
    /// <summary>
    /// Set after an exchange command is sent, so that OnDrawCardCallback treats the next incoming
    /// hand card as the replacement and does not look for it among the slots.
    /// </summary>
    bool HasSentDebugDraw = false;
    /// <summary>
    /// A keypad key picks a card id, and a card id of 0 means no key was pressed. The command asks
    /// the server to swap the card in slot 1 for that card.
    /// </summary>
    void HandleDebugCardDraw()
    {
        byte cardId = 0;

        if (Input.GetKeyDown(KeyCode.Keypad1))
        {
            cardId = 31; //Alliance Barracks
        }
        else if (Input.GetKeyDown(KeyCode.Keypad2))
        {
            cardId = 32; //Machinery Barracks
        }
        else if (Input.GetKeyDown(KeyCode.Keypad3))
        {
            cardId = 40; //WE
        }
        else if (Input.GetKeyDown(KeyCode.Keypad4))
        {
            cardId = 33; //Cannon
        }
        else if (Input.GetKeyDown(KeyCode.Keypad5))
        {
            cardId = 11; //Villager
        }
        else if (Input.GetKeyDown(KeyCode.Keypad6))
        {
            cardId = 38; //Spawing Rift
        }
        else if (Input.GetKeyDown(KeyCode.Keypad7))
        {
            cardId = 21; //BanSteel
        }
        else if (Input.GetKeyDown(KeyCode.Keypad8))
        {
            cardId = 8; //Reinforce
        }
        else if (Input.GetKeyDown(KeyCode.Keypad9))
        {
            cardId = 28; //Health Pack
        }
        else if (Input.GetKeyDown(KeyCode.Keypad0))
        {
            cardId = 18; //Capturing
        }
        if (cardId != 0)
        {
            CardBase tcard = CardObjectManager.Singleton.GetCardContent(cardId);

            Debug.LogError("Exchange for card " + cardId + " " + tcard.CardName);
            DebugDrawCardCmd cmd = new DebugDrawCardCmd();
            cmd.mArmyId.Data = (short)ClientManager.Singleton.ArmyInControl.ArmyNetId;
            cmd.mIndex.Data = cardId;
            // Uses the server index of slot 1's card, which matches the Vanished case in
            // ClientOnCardInstanceProperty, where slot 1 is consumed and redrawn.
            cmd.mUseIndex.Data = cardSlots[1].netCardProperty.mIndex.Data;

            ClientManager.Singleton.SendToServer(cmd);
            HasSentDebugDraw = true;
        }
    }
    void InputControls()
    {
        // Cancel is checked before the other gates, so an armed confirmation can be cancelled even
        // when unit selection is active or controls are unavailable.
        if (CommandManager.Singleton.GetCommandDown("Cancel"))
        {
            if (currentState == CardTrayState.UseCardConfirmation)
            {
                if (cardHighlighter != null)
                {
                    cardHighlighter.UseConfirmation(false);
                }

                currentState = CardTrayState.Normal;
                usecardcoroutineBlockerFlag= false;
                AudioManager.Singleton.PlaySFX(UISFX.Cancel);
                CommandManager.Singleton.ConsumeCommand("Cancel");
            }
        }

        if (FormationPortraitHUDAgentManager.Singleton == null) return;

        if (IsTargeting == true || currentState == CardTrayState.SentUseCardCmd) return; //if something went wrong or target released, we cancel

        // Card selection and use need the portrait HUD to be out of unit-selection mode and
        // in-game control to be available.
        if (FormationPortraitHUDAgentManager.Singleton.UnitSelectionActive == false && GameUtil.IsInGameControlAvailable == true)
        {
            if (CommandManager.Singleton.GetCommandDown("Next Card"))
                ChangeSelection(true);

            if (CommandManager.Singleton.GetCommandDown("Previous Card"))
                ChangeSelection(false);

            string comType = "Use Card";

            // The confirm step: this consumes the whole command manager so the same press isn't
            // handled elsewhere, then UseSelectedCard continues from the UseCardConfirmation
            // state.
            if (currentState == CardTrayState.UseCardConfirmation && CommandManager.Singleton.GetCommandDown("Confirm"))
            {
                CommandManager.Singleton.ConsumeManager();
                UseSelectedCard();
            }

            if (CommandManager.Singleton.GetCommandDown(comType))
            {
                CommandManager.Singleton.ConsumeCommand(comType);

                Army army = ClientManager.Singleton.ArmyInControl;
                // The cost check is done here and again in UseCardCoroutine. For example, a card
                // cost of 3 needs 300 mana, so an army with 250 gets the alert and the
                // insufficient-cost code.
                if (army != null && army.CurrentMana >= GetManaRequired(cardSlots[currentSelection].netCardProperty))
                {
                    // A card that is on cooldown is refused with a message even when there is
                    // enough mana.
                    if (!cardSlots[currentSelection].IsAvailable())
                    {
                        MessageCenter.Singleton.Log("[Cooldown] Unable to use Champion Card.");
                    }
                    else if ((Targeting)cardSlots[currentSelection].netCardProperty.mTargeting.Data == Targeting.TARGET_NONE
                        || (Targeting)cardSlots[currentSelection].netCardProperty.mTargeting.Data == Targeting.TARGET_POSITION_AROUNDBASE
                        || (Targeting)cardSlots[currentSelection].netCardProperty.mTargeting.Data == Targeting.TARGET_POSITION_INFOW)
                    {
                        // Untargeted, around-base and in-fog-of-war cards only arm confirmation
                        // here, so the card is used when Confirm arrives on a later frame or
                        // dropped on Cancel; pressing Use Card again while armed does nothing.
                        if (currentState != CardTrayState.UseCardConfirmation)
                        {
                            currentState = CardTrayState.UseCardConfirmation;
                            AudioManager.Singleton.PlaySFX(UISFX.Confirm);
                            if (cardHighlighter != null)
                            {
                                cardHighlighter.UseConfirmation(true);
                            }
                            usecardcoroutineBlockerFlag = false;
                        }
                    }
                    else
                    {
                        // Other targeting types skip the confirm step: the state is set only so
                        // that UseSelectedCard's guard passes, and the targeting mode that follows
                        // acts as the confirmation.
                        currentState = CardTrayState.UseCardConfirmation;
                        AudioManager.Singleton.PlaySFX(UISFX.Confirm);
                        UseSelectedCard();
                    }
                }
                else
                {
                    if (cardHighlighter != null)
                    {
                        cardHighlighter.AlertCannotUseCard();
                        AudioManager.Singleton.PlaySFX(UISFX.Card_Error);
                    }
                    currentState = CardTrayState.Normal;
                    ReturnCodeManager.Singleton.LogReturnCode(ReturnCodeEnum.Card_Cost_Insufficient);
                    AudioManager.Singleton.PlaySFX(IngameOnlySFX.Announcement_InsufficientGems);
                    if (printDebug) Debug.Log("Not Enough Mana. Using Card Cancelled");
                }
            }
        }
    }

    float GetManaRequired(CardInstanceProperty card)
    {
        // Cost is stored in whole units and mana in hundredths, so a card cost of 4 is compared
        // against 400 mana.
        return (float)card.mCardCost.Data * 100;
    }

    /// <summary>
    /// UseSelectedCard calls this first, so by the time it checks availability the state is already
    /// Normal and the highlighter has left confirmation mode.
    /// </summary>
    void ResetCardUseConfirmation()
    {
        confirmUseCardDown = false;
        confirmUseCardUp = false;

        if (currentState != CardTrayState.Normal || firstResetState)
        {
            firstResetState = false;
            currentState = CardTrayState.Normal;
            if (cardHighlighter != null)
            {
                cardHighlighter.UseConfirmation(false);
            }
        }
    }

    /// <summary>
    /// Only works in Normal and wraps at both ends: with 5 slots, moving forward from 4 selects 0,
    /// and moving back from 0 selects 4.
    /// </summary>
    void ChangeSelection(bool forward = true)
    {
        if (currentState != CardTrayState.Normal)
        {
            if (printDebug) Debug.Log("Using card is progress, hold on: " + currentState.ToString());
            return;
        }

        if (currentState == CardTrayState.Normal)
        {
            if (forward)
            {
                previousSelection = currentSelection;
                currentSelection++;
                if (currentSelection >= cardSlots.Count)
                    currentSelection = 0;
            }
            else
            {
                previousSelection = currentSelection;
                currentSelection--;
                if (currentSelection < 0)
                    currentSelection = cardSlots.Count - 1;
            }

            AudioManager.Singleton.PlaySFX(UISFX.ChangeSelection);

            SelectCard();
        }
    }

    void SelectCard()
    {
        // The bounds check covers the moment in DrawCardCoroutine when the used slot has been
        // removed and the list is one shorter.
        if (cardSlots.Count > previousSelection && cardSlots.Count > currentSelection)
        {
            cardSlots[previousSelection].Select(false);
            cardSlots[currentSelection].Select(true);
            CardDetailHUD.Singleton.DisplayCard(cardSlots[currentSelection].netCardProperty);
        }
    }

    /// <summary>
    /// Each frame the highlighter moves a share of the remaining distance equal to spreadSpeed
    /// times deltaTime, so with a speed of 5 at 60 frames per second it closes about 8% of the gap
    /// per frame and eases in.
    /// </summary>
    void UpdateCardHighlighterTransform()
    {
        if (cardHighlighter == null) return;
        if (currentSelection >= cardSlots.Count) return;

        cardHighlighter.transform.localPosition += (cardSlots[currentSelection].transform.localPosition - cardHighlighter.transform.localPosition) * spreadSpeed * Time.deltaTime;
    }

    /// <summary>
    /// Lays the slots out along the line from startBound to endBound, with unit as 1/(n-1) of that
    /// line. The gaps before and after the selected card use selectedScale and the others use
    /// unselectedScale. For example, with 5 slots (unit 0.25), selection 2 and scales 0.7/1.0, the
    /// targets fall at about 0.044, 0.219, 0.469, 0.719 and 0.894 along the line.
    /// </summary>
    void UpdateCardTransform()
    {
        if (startBound != null && endBound != null)
        {
            trayDirection = endBound.transform.localPosition - startBound.transform.localPosition;
            trayStartPosition = startBound.transform.localPosition;

            float unit = 1.0f / ((float)cardSlots.Count - 1);
            Vector3 newTemp = Vector3.zero;
            for (int i = 0; i < cardSlots.Count; i++)
            {
                if (i == 0)
                {
                    if (currentSelection == i)
                        newTemp = trayStartPosition + selectedScale * unit * trayDirection * 0.5f;
                    else
                        newTemp = trayStartPosition + unselectedScale * unit * trayDirection * 0.25f;
                }
                else if (i == currentSelection || i == (currentSelection + 1))
                    newTemp = newTemp + selectedScale * unit * trayDirection;
                else
                    newTemp = newTemp + unselectedScale * unit * trayDirection;


                // newTemp still advances for a null slot, so the remaining cards keep their
                // places.
                if (cardSlots[i] != null)
                    cardSlots[i].transform.localPosition += (newTemp - cardSlots[i].transform.localPosition) * spreadSpeed * Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Called when targeting reports the command as sent: the slot plays its use, and the
    /// highlighter leaves targeting mode.
    /// </summary>
    void UseCardFinalize()
    {
        if (printDebug) Debug.Log("UseCardFinalize: " + CardObjectManager.Singleton.GetCardContent(cardSlots[currentSelection].netCardProperty.mCardId.Data).CardName);
        cardSlots[currentSelection].Use();
        CancelCardTargeting();
        AudioManager.Singleton.PlaySFX(UISFX.Confirm);
    }

    /// <summary>
    /// UseCardCoroutine is reached only through here, from the confirmation state.
    /// </summary>
    void UseSelectedCard()
    {
        if (currentState != CardTrayState.UseCardConfirmation) return;

        ResetCardUseConfirmation();

        // A slot that isn't available is consumed locally and no command is sent.
        if (cardSlots[currentSelection].IsAvailable() == false)
        {
            cardSlots[currentSelection].Use();
        }
        else
        {
            if (currentState == CardTrayState.Normal || currentState == CardTrayState.UseCardConfirmation)
            {
                if (!usecardcoroutineBlockerFlag)
                {
                    // The blocker flag stops a second coroutine from starting while one use
                    // attempt is still waiting for targeting or the server.
                    StartCoroutine(UseCardCoroutine());
                }
            }
        }
    }

    void CancelCardTargeting()
    {
        if (cardHighlighter != null)
        {
            cardHighlighter.Targeting(false);
        }
    }

    /// <summary>
    /// Returns true for any of the listed formation or building targeting kinds, hostile ones
    /// included.
    /// </summary>
    private bool IsSingleTargetedSpell(SkillConfiguration config)
    {
        bool isTargetFriendly = false;
        switch (config.SkillTarget)
        {
            case Targeting.TARGET_FORMATION_FRIENDLY:
            case Targeting.TARGET_FORMATION_FRIENDLY_BUTSELF:
            case Targeting.TARGET_FORMATION_HOSTILE:
            case Targeting.TARGET_FORMATION_HOSTILE_COSTABV5:
            case Targeting.TARGET_FORMATION_SELFARMY:
            case Targeting.TARGET_FORMATION_HOSTILE_COSTBEL3:
            case Targeting.TARGET_FORMATIONANDBUILDING_HOSTILE:
            case Targeting.TARGET_FORMATION_ALL:
                isTargetFriendly = true;
                break;

        }
        return isTargetFriendly;
    }

    /// <summary>
    /// Returns true only for the two spawning targeting kinds listed.
    /// </summary>
    private bool IsFormationSummoning(SkillConfiguration config)
    {
        bool isTargetFriendly = false;
        switch (config.SkillTarget)
        {
            case Targeting.TARGET_FORMATION_SPAWNING_RIFT:
            case Targeting.TARGET_FORT_SPAWNING_CAPTUREPOINT:
                isTargetFriendly = true;
                break;

        }
        return isTargetFriendly;
    }

    /// <summary>
    /// Checks mana again, resolves the card's skill configuration, enforces the formation cap and
    /// hands a UseCardCmd to the targeting manager. It then yields each frame until the state
    /// leaves SentUseCardCmd.
    /// </summary>
    IEnumerator UseCardCoroutine()
    {
        if (currentState == CardTrayState.Drawing) yield break;
        if (printDebug) Debug.Log("On Start Use Card: " + currentState.ToString());

        // Moving out of Normal stops ChangeSelection from switching cards mid-use.
        currentState = CardTrayState.PreUseCard;
        CardBase cardbase = CardObjectManager.Singleton.GetCardContent(cardSlots[currentSelection].netCardProperty.mCardId.Data);

        Army army = ClientManager.Singleton.ArmyInControl;

        // Requirements for using a skill:
        // 1. Army has above Mana for the card use
        // 2. The card's skill has a valid skill configuration.
        // 3. Formation limit not broken. 

        if (army!= null && army.CurrentMana >= GetManaRequired(cardSlots[currentSelection].netCardProperty))
        {
            GameObject skillObj = cardbase.CardSkill;
            if (skillObj != null)
            {
                SkillConfiguration sc = skillObj.GetComponent(typeof(SkillConfiguration)) as SkillConfiguration;
                if (sc != null)
                {
                    Targeting targetType = (Targeting)cardSlots[currentSelection].netCardProperty.mTargeting.Data;
                    // The cap applies only to skills that summon a non-building unit or duplicate;
                    // at 8 portrait entries, such a card is refused with a message.
                    if (FormationPortraitHUDAgentManager.Singleton.GetElementCount() >= 8 && IsSkillSummoningFormation(skillObj))
                    {
                        MessageCenter.Singleton.Log("Cannot exceed 8 formations!");
                        currentState = CardTrayState.Normal;
                    }
                    else
                    {

                        // At this point the command only carries the card's server index; it goes
                        // to RequestTarget along with the targeting type, the helper range and the
                        // highlight flag.
                        UseCardCmd ucc = new UseCardCmd();
                        ucc.mIndex.Data = cardSlots[currentSelection].netCardProperty.mIndex.Data;

                        // The blocker, the state and the timeout are all set before targeting
                        // starts, so the input gate and the Update timeout cover the whole
                        // targeting phase.
                        usecardcoroutineBlockerFlag = true;
                        currentState = CardTrayState.SentUseCardCmd;
                        sentUseCardEventFail = resetStateTime;

                        // Only spell cards put the highlighter into targeting mode;
                        // TargetingExitCallback or UseCardFinalize turns it off again.
                        if (cardbase.TheCardType == CardType.Spell)
                        {
                            if (cardHighlighter != null)
                            {
                                cardHighlighter.Targeting(true);
                            }
                            AudioManager.Singleton.PlaySFX(UISFX.Confirm);

                            if(printDebug) Debug.LogError("Card Selector Targeting Mode");
                        }

                        // The targeting coroutine runs on this component, so it stops if this
                        // GameObject is disabled. Its callback reports whether the command was
                        // sent.
                        StartCoroutine(TargetingManager.Singleton.RequestTarget(
                            ucc, 
                            targetType, 
                            sc.HelperRange, 
                            sc.HighlightTargets, 
                            TargetingExitCallback
                            ));
                    }
                }
            }
        }
        else
        {
            if (cardHighlighter != null)
            {
                cardHighlighter.AlertCannotUseCard();
                AudioManager.Singleton.PlaySFX(UISFX.Card_Error);
            }
            currentState = CardTrayState.Normal;
            ReturnCodeManager.Singleton.LogReturnCode(ReturnCodeEnum.Card_Cost_Insufficient);
            AudioManager.Singleton.PlaySFX(IngameOnlySFX.Announcement_InsufficientGems);
            if (printDebug) Debug.Log("Not Enough Mana. Using Card Cancelled");
        }
        // Ends once a server update, the timeout, or a targeting exit without sending moves the
        // state away from SentUseCardCmd.
        while (currentState == CardTrayState.SentUseCardCmd)
        {
            yield return null;
        }
        if(printDebug) Debug.Log("Post Use Card: " + currentState.ToString() );

    }

    /// <summary>
    /// Plays the reshuffle animation forward only when the displayed deck count is 0 and the tray
    /// isn't in the Drawing state.
    /// </summary>
    private void StartReshuffleDeckCheck()
    {
        if (currentDeckSize == 0)
        {
            if (currentState != CardTrayState.Drawing)
            {
                deckReshufflingAnimation.PlayForward();
            }
        }
    }

    private void EndReshuffleDeckCheck()
    {
        // Runs after every replacement card arrives, whether or not the forward animation was
        // played.
        deckReshufflingAnimation.PlayReverse();
    }

    /********** EVENT HANDLERS **********/

    IEnumerator DrawStartingHandCoroutine()
    {
        // Waits for five starting cards to be placed by OnDrawCardCallback. It then plays each
        // slot's draw, counts the army's cards in the deck, and finally hands control to Normal and
        // selects the current card.
        if (printDebug) Debug.Log("DrawStartingHand START");

        if (handDisabledSign != null)
        {
            handDisabledSign.SetActive(true);
        }
        currentState = CardTrayState.Drawing;
        // Polls once per frame with no timeout, and the Drawing state blocks all tray input until
        // it ends.
        while (currentHandSize < 5)
        {
            if (printDebug) GameUtil.Log4Yellow("Drawing Hand: " + currentHandSize);
            yield return null;
        }

        if (printDebug) Debug.LogError("Cards Drawned: " + currentHandSize);

        for (int i = 0; i < cardSlots.Count; i++)
        {
            if (cardSlots[i] != null)
            {
                cardSlots[i].DrawFromDeck();
            }
        }

        // The deck count is the server's deck (after a reconnect, the cards drawn before are out of it too).
        currentDeckSize = 0;
        foreach (CardInstanceProperty cip in ClientManager.Singleton.ArmyInControl.TheCardHandAgent.AllMyCards)
            if (cip.mCardStatus.Data == (byte)CardStatus.InDeck) currentDeckSize++;
        cardsInDeckLabel.text = currentDeckSize.ToString();

        if (handDisabledSign != null)
        {
            handDisabledSign.SetActive(false);
        }
        currentState = CardTrayState.Normal;

        SelectCard();

        if (printDebug) Debug.Log("DrawStartingHand END");
    }

    /// <summary>
    /// Only acts on a full hand. It enters Drawing for 0.3 seconds, so Update ignores input, then
    /// swaps out the used slot unless the card is reusable. The exchange path always replaces slot
    /// 1.
    /// </summary>
    IEnumerator DrawCardCoroutine(bool debugDraw = false)
    {
        if (currentHandSize == 5)
        {
            if (printDebug) Debug.Log("draw: " + currentState);

            currentState = CardTrayState.Drawing;
            yield return new WaitForSeconds(0.3f);

            if (!cardSlots[currentSelection].reusable || debugDraw)
            {
                currentState = CardTrayState.SentDrawCardCmd;
                StartReshuffleDeckCheck();

                CardSlot tmp = debugDraw == true ? cardSlots[1] : cardSlots[currentSelection];
                // Removing the slot shifts the later cards down one place, and the new card is
                // appended at the end. currentSelection therefore ends up on the card that
                // followed the used one, or on the new card if the last slot was used.
                cardSlots.Remove(tmp);
                // Parks the removed slot at the far end, so that when it is loaded again as the
                // spare it slides in from there.
                tmp.transform.localPosition = endBound.transform.localPosition;
                tmp.Select(false);

                // Waits on the flag set by OnDrawCardCallback, with no timeout.
                while (cardDrawn == false)
                {
                    //***********Waiting for server to send me a card
                    yield return null;
                }

                cardDrawn = false;

                if (printDebug) Debug.Log("Insert Drawn Card: " + CardObjectManager.Singleton.GetCardContent(cardNetObject.mCardId.Data) );

                EndReshuffleDeckCheck();

                extraCard.SetCardDisplay(cardNetObject);
                cardSlots.Add(extraCard);
                extraCard.DrawFromDeck();
                UpdateDeckCount();

                extraCard = tmp; //swap the current selected card with the extra card. no need to contact the server
                SelectCard();
            }

            // Reached for reusable cards too, which stay in their slot with no draw.
            usecardcoroutineBlockerFlag = false;
            currentState = CardTrayState.Normal;
        }
    }

    /// <summary>
    /// Entry point for server card updates from any army. In-field cards get effects, an
    /// announcement and a warning, but only near their cast time. Only the controlled army's cards
    /// then update the hand.
    /// </summary>
    public void ClientOnCardInstanceProperty(CardInstanceProperty cip, ArmyPropertyConfigurator fromArmy)
    {
        CardStatus cs = (CardStatus)cip.mCardStatus.Data;

        if (cs == CardStatus.InField && fromArmy != null)
        {
            ushort castTime = cip.mCastTime.Data;
            short gameTime = SystemPropertyConfigurator.Singleton.GetGameTime();
            // The ushort and short both become int, so the subtraction can't wrap. For example, a
            // cast time of 120 at game time 123 gives -3 and is shown, while game time 126 gives
            // -6 and is skipped.
            int diff = castTime - gameTime;
            if (diff < 5 && diff > -5)
            {
                DisplayVisualEffect(cip, fromArmy.gameObject);
                HandleShoutOut(cip, fromArmy);
                HandleSkillWarning(cip, fromArmy);
            }
        }

        // Updates from other armies stop here; a null fromArmy still reaches the hand logic.
        if (fromArmy != null && ClientManager.Singleton.ArmyObjectInControl != fromArmy.gameObject) return;

        switch (cs)
        {
            case CardStatus.MainDeck:
                //deck
                break;
            case CardStatus.InHand:
                OnDrawCardCallback(cip);
                //hand
                break;
            case CardStatus.InField:
                //use the card
                OnUseCardCallback(cip, true);
                // The champion card stays in slot 0 after use, so its display and cost are
                // refreshed from the new data.
                if (cip.IsChampionCard())
                {
                    cardSlots[0].SetCardDisplay(cip);
                    cardSlots[0].UpdateManaCost();
                }
                break;
            case CardStatus.Graveyard:
                break;
            // Handled like the keypad exchange: slot 1 is consumed and DrawCardCoroutine runs in
            // its exchange mode to replace slot 1.
            case CardStatus.Vanished:
                currentState = CardTrayState.UseCardSuccess;
                cardSlots[1].Use();
                CancelCardTargeting();
                StartCoroutine(DrawCardCoroutine(true));
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Searches inactive children too. It returns true if any summon effect creates a non-building
    /// actor, or if any duplicate effect is present at all.
    /// </summary>
    bool IsSkillSummoningFormation(GameObject skillPrefab)
    {
        EFFECT_SUMMON_UNIT[] summons = skillPrefab.GetComponentsInChildren<EFFECT_SUMMON_UNIT>(true);
        if (summons != null && summons.Length > 0)
        {
            for (int i = 0; i < summons.Length; i++)
            {
                if (!CardBase.IsBuildingActor(summons[i].ActorType))
                {
                    return true;
                }
            }
        }

        EFFECT_DUPLICATE[] duplicates = skillPrefab.GetComponentsInChildren<EFFECT_DUPLICATE>(true);
        if (duplicates != null && duplicates.Length > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Takes a pooled effect and parents it under the effects root. It is placed on the target
    /// entity when the id is non-zero and resolves, otherwise on the target position when that is
    /// non-zero; if neither applies, it keeps the position the pooled instance had.
    /// </summary>
    public void DisplayVisualEffect(CardInstanceProperty cip, GameObject fromArmy)
    {
        Debug.Log("DisplayVisualEffect for card effect " + cip.mCardId.Data + " " + cip.mCardStatus.Data);

        CardBase cb = CardObjectManager.Singleton.GetCardContent(cip.mCardId.Data);
        GameObject effect = cb.CardUseEffect;
        if (effect)
        {
            GameObject effectInst = VisualEffectManager.Singleton.GetVisualEffect(effect);
            // Disabled while it is moved and reparented, then enabled at its final spot.
            VisualEffectManager.Singleton.EnableEffect(effectInst, false);

            GameUtil.AssignChildParent(effectInst, RootManager.Singleton.TheEffects);

            ushort targetID = cip.mTargetId.Data;
            Vector3 targetLoc = cip.mTargetPosition.Data;
            GameObject target = (targetID == 0) ? null : NetEntitySystem.Singleton.GetNetEntityGameObject(targetID);
            if (target)
            {
                effectInst.transform.position = target.transform.position;
            }
            else if (targetLoc != Vector3.zero)
            {
                effectInst.transform.position = targetLoc;
            }

            VisualEffectManager.Singleton.EnableEffect(effectInst, true);
        }
    }

    internal void DisplaySkillVisualEffect(SkillInstanceProperty cip, GameObject go)
    {
        // Returns early when the skill id has no prefab; otherwise it plays the skill's configured
        // visual effect on the given object.
        GameObject skillPrefab = SkillManager.Singleton.GetSkillGameObject(cip.mSkillId.Data);
        if (skillPrefab == null)
        {
            UnityEngine.Debug.Log("DisplaySkillVisualEffect not set properly. Ignore SKELETON ATM!");
            return;
        }
        SkillConfiguration config = skillPrefab.GetComponent(typeof(SkillConfiguration)) as SkillConfiguration;
        if (config.TheVisualEffect)
        {
            GameObject effectObj = GameUtil.CreateGameObjectByPrefab(config.TheVisualEffect);

            EffectPlayerManager.Singleton.PlayEffectToTarget(effectObj, go);
        }
    }

    /// <summary>
    /// A skill id of 0 clears every effect tracked on the property. Any other id picks the skill's
    /// effect by the effect mask: a plain effect is attached to the target object, and an
    /// EffectPlayer effect is played on each living formation member.
    /// </summary>
    internal void DisplaySkilledVisualEffect(GameObject targetObj, SkilledProperty sp, FormationBuffAgent formationBuffAgent)
    {
        Debug.Log("DisplaySkillVisualEffect: " + sp.mSkillId.Data);
        if (sp.mSkillId.Data == 0)
        {
            for (int i = 0; i < sp.ClientEffectObject.Count; i++)
            {
                // Tracked objects that carry an EffectPlayer clean themselves up; the rest go back
                // to the effect pool.
                EffectPlayer ep = sp.ClientEffectObject[i].GetComponent(typeof(EffectPlayer)) as EffectPlayer;
                if (ep != null)
                    ep.CleanUp();
                else
                    VisualEffectManager.Singleton.RecycleEffect(sp.ClientEffectObject[i]);
            }
            sp.ClientEffectObject.Clear();
            return;
        }
        GameObject skillObj = SkillManager.Singleton.GetSkillGameObject(sp.mSkillId.Data);
        if (skillObj != null)
        {
            SkillConfiguration config = skillObj.GetComponent(typeof(SkillConfiguration)) as SkillConfiguration;
            GameObject effectObj = config.GetVisualEffectByIdx(sp.mEffectMask.Data);
            if (effectObj != null)
            {
                Debug.Log("Playing the visual effect " + effectObj.name);
                Debug.Log("Playing the visual effect");

                EffectPlayer ep = effectObj.GetComponent(typeof(EffectPlayer)) as EffectPlayer;
                if (ep == null)
                {
                    // Added to ClientEffectObject so that a later update with skill id 0 can
                    // remove it.
                    GameObject effectInst = VisualEffectManager.Singleton.GetVisualEffect(effectObj);
                    effectInst.transform.position = targetObj.transform.position;
                    effectInst.transform.parent = targetObj.transform;
                    sp.ClientEffectObject.Add(effectInst);
                    VisualEffectManager.Singleton.EnableEffect(effectInst, true);
                }
                else
                {
                    FormationMemSpawner fms = formationBuffAgent.TheFormationConfig.TheFormationMemSpawner;
                    StartCoroutine(PlayEffectsOnMembers(sp, effectObj, fms));
                }

            }
        }

    }

    /// <summary>
    /// Does nothing when there is no spawner. Otherwise it waits until the spawner's visuals are
    /// configured and plays the effect on each living member at that moment, tracking each player
    /// both on the property and in the member's effect manager.
    /// </summary>
    public IEnumerator PlayEffectsOnMembers(SkilledProperty sp, GameObject effectObj, FormationMemSpawner fms)
    {
        if (fms != null)
        {
            while (!fms.VisualsConfigured)
                yield return null;


            List<Member> members = fms.MembersAlive;
            for (int i = 0; i < members.Count; i++)
            {
                Member mem = members[i];
                if (mem != null)
                {
                    EffectPlayer ep = EffectPlayerManager.Singleton.PlayEffectToTarget(effectObj, mem.gameObject);
                    if (ep != null)
                    {
                        sp.ClientEffectObject.Add(ep.gameObject);
                        mem.TheEffectManager.AddSkilledEffectPlayer(ep);
                    }
                }

            }
        }
    }

    /// <summary>
    /// Announces a card use only when the caster has a team index of 0 or more. An enemy's unit
    /// cards and capture-point spawns are never announced, and other enemy cards are announced only
    /// when their target position or entity is visible through the fog of war.
    /// </summary>
    internal void HandleShoutOut(CardInstanceProperty cip, ArmyPropertyConfigurator fromArmy)
    {
        int selfIdx = fromArmy.TheArmy.GetPlayerIndexInTeam();
        if (selfIdx >= 0)
        {
            CardBase card = CardObjectManager.Singleton.GetCardContent(cip.mCardId.Data);

            bool isEnemy = fromArmy.TheArmy.TheTeam != ClientManager.Singleton.TeamInControl;
            if (isEnemy)
            {
                if (card.TheCardType == CardType.Unit) return;
                // These tests use UnityEngine.Object's bool conversion, so a destroyed object
                // counts as missing too.
                if (card.CardSkill == false) return;
                SkillConfiguration config = (card.CardSkill.GetComponent(typeof(SkillConfiguration)) as SkillConfiguration);
                if (config == false) return;
                switch (config.SkillTarget)
                {
                    case Targeting.TARGET_POSITION_INFOW:
                    case Targeting.TARGET_POSITION:
                    case Targeting.TARGET_POSITION_AROUNDBASE:
                        {
                            if (FOWSystem.instance.IsVisible(cip.mTargetPosition.Data) == false) return;
                        }
                        break;
                    case Targeting.TARGET_FORT_SPAWNING_CAPTUREPOINT:
                        {
                            return;
                        }
                    case Targeting.TARGET_NONE:
                        break;
                    default:
                        {
                            GameObject target = NetEntitySystem.Singleton.GetNetEntityGameObject(cip.mTargetId.Data);
                            if (target == false) return;
                            if (FOWSystem.instance.IsVisible(target.transform.position) == false) return;
                        }
                        break;
                }
            }

            string rgbString = CardUIConfig.GetRGBColorString(card.TheCardElement);

            // The message wraps the card name in NGUI colour markup built from the card element's
            // colour string.
            CardShoutOut.Singleton.ShoutOut(!isEnemy, selfIdx, fromArmy.TheArmy.CommanderName,
                fromArmy.TheArmy.CommanderName + " : " + "[" + rgbString + "]" + card.CardName + "[-]");
        }
    }

    /// <summary>
    /// When the updated card is the selected slot's card, success sets UseCardSuccess and starts
    /// the replacement draw. Any other card is treated as a re-entry: a champion card during the
    /// starting draw is placed, and effects are shown for the controlled army when near the cast
    /// time.
    /// </summary>
    void OnUseCardCallback(CardInstanceProperty cip, bool success)
    {
        // Matches the update against the selected slot's property object.
        if (cardSlots[currentSelection].netCardProperty == cip)
        {
            if (success == true)
            {
                if (printDebug) Debug.LogError("OnUseCardCallback: " + CardObjectManager.Singleton.GetCardContent(cip.mCardId.Data).CardName);
                currentState = CardTrayState.UseCardSuccess;
                StartCoroutine(DrawCardCoroutine(false));
            }
            else
            {
                currentState = CardTrayState.UseCardFailed;
            }
        }
        else
        {
            if (currentState == CardTrayState.Drawing && cip.IsChampionCard())
            {
                OnDrawCardCallback(cip);
            }

            if (printDebug) Debug.Log("Reenter use: " + CardObjectManager.Singleton.GetCardContent(cip.mCardId.Data).CardName + ",  " + (CardStatus)cip.mCardStatus.Data);

            ushort castTime = cip.mCastTime.Data;
            short gameTime = SystemPropertyConfigurator.Singleton.GetGameTime();
            int diff = castTime - gameTime;
            if (diff < 5 && diff > -5)
            {
                ArmyPropertyConfigurator appc = ClientManager.Singleton.ArmyInControl.TheConfig;
                DisplayVisualEffect(cip, appc.gameObject);
                HandleShoutOut(cip, appc);
                HandleSkillWarning(cip, appc);
            }
        }
    }

    /// <summary>
    /// Covers three cases. During the starting draw it fills slots, for example with the champion
    /// arriving first: slot 0, then slots 1 to 4, and the count reaches 5. Later, a champion card
    /// ends its cooldown. Any other card refreshes the cost of a slot that already holds it, takes
    /// the slot of a card that went back to the deck, or becomes the pending replacement.
    /// </summary>
    void OnDrawCardCallback(CardInstanceProperty cip)
    {
        if (printDebug) Debug.LogError("DrawCardCallback State: " + currentState.ToString());

        if (printDebug)
        {
            Debug.Log("OnDrawCardCallback Card Drawn: " + CardObjectManager.Singleton.GetCardContent(cip.mCardId.Data));
        }

        if (currentState == CardTrayState.Drawing && currentHandSize < 5)
        {
            if (cip.IsChampionCard()) //to use straight index
            {
                cardSlots[0].SetCardDisplay(cip);
            }
            else if (currentHandSize == 0)
            {
                cardSlots[1].SetCardDisplay(cip);
            }
            else
            {
                cardSlots[currentHandSize].SetCardDisplay(cip);
            }

            currentHandSize++;
        }
        else if (cip.IsChampionCard()) //to use straight index
        {
            cardSlots[0].EndChampionCooldown();
            cardSlots[0].UpdateManaCost();

        }
        else
        {
            // A card already in a slot only has its cost refreshed. After an exchange command,
            // this search is skipped so the card is always taken as the replacement.
            if (!HasSentDebugDraw)
            {
                //Update the Mana Cost when the server says it is valid.
                for (int i = 0; i < cardSlots.Count; i++)
                {
                    if (cardSlots[i].netCardProperty == cip)
                    {
                        cardSlots[i].UpdateManaCost(); //use this to update mana cost
                        return;
                    }
                }
                // A new hand card outside a draw (a mulligan) takes the slot of a card that went back to the deck.
                for (int i = 0; i < cardSlots.Count; i++)
                {
                    if (cardSlots[i].netCardProperty.mCardStatus.Data == (byte)CardStatus.InDeck)
                    {
                        cardSlots[i].SetCardDisplay(cip);
                        cardSlots[i].DrawFromDeck();
                        return;
                    }
                }
            }

            // Hands the card to DrawCardCoroutine, which is polling cardDrawn.
            cardDrawn = true;
            cardNetObject = cip;

            if (handDisabledSign != null)
            {
                handDisabledSign.SetActive(false);
            }

            HasSentDebugDraw = false;
        }
    }

    /********** CALLBACKS **********/

    public void TargetingExitCallback(bool hasSentCommand)
    {
        // When the command was sent, the slot is consumed and the tray waits in SentUseCardCmd for
        // the server update; the disabled sign is shown unless the champion slot is selected. When
        // targeting is left without sending, the tray returns to Normal and another use may start.
        if (hasSentCommand)
        {
            UseCardFinalize();
            currentState = CardTrayState.SentUseCardCmd;

            if (handDisabledSign != null && currentSelection != 0)
            {
                handDisabledSign.SetActive(true);
            }
        }
        else
        {
            CancelCardTargeting();
            currentState = CardTrayState.Normal;
            usecardcoroutineBlockerFlag = false;
        }
    }

    void UpdateDeckCount()
    {
        // When the count goes below 0, it restarts from the full deck minus the hand: with a deck
        // of 30 and 5 in hand, 0 becomes -1 and then 25.
        currentDeckSize--;
        if (currentDeckSize < 0)
            currentDeckSize = GameUtil.TotalDeckSize - currentHandSize;

        cardsInDeckLabel.text = currentDeckSize.ToString();
    }

    /// <summary>
    /// Needs a skill with a positive warning time and helper range. Position-targeted skills mark
    /// the chosen point, and others mark the target entity's position, or show nothing if that
    /// entity can't be found.
    /// </summary>
    void HandleSkillWarning(CardInstanceProperty cip, ArmyPropertyConfigurator fromArmy)
    {
        CardBase card = CardObjectManager.Singleton.GetCardContent(cip.mCardId.Data);
        GameObject skillObj = card.CardSkill;
        if (skillObj != null)
        {
            SkillConfiguration config = skillObj.GetComponent<SkillConfiguration>();
            if (config != null && config.WarningDisplayTime > 0 && config.HelperRange > 0)
            {
                bool isFriendly = fromArmy.TheArmy.TheTeam == ClientManager.Singleton.TeamInControl;
                if (config.SkillTarget == Targeting.TARGET_POSITION || config.SkillTarget == Targeting.TARGET_POSITION_AROUNDBASE || config.SkillTarget == Targeting.TARGET_POSITION_INFOW)
                {
                    DisplaySkillWarning(isFriendly, cip.mTargetPosition.Data, config.HelperRange, config.WarningDisplayTime);
                }
                else
                {

                    GameObject target = NetEntitySystem.Singleton.GetNetEntityGameObject(cip.mTargetId.Data);
                    if (target != null)
                        DisplaySkillWarning(isFriendly, target.transform.position, config.HelperRange, config.WarningDisplayTime);
                }
            }
        }
    }

    /// <summary>
    /// Picks the prefab by team and takes an instance from the pool. It sets every projector under
    /// it, inactive ones included, to the skill's helper range, places it at the position and
    /// schedules its return after the duration.
    /// </summary>
    void DisplaySkillWarning(bool IsFriendly, Vector3 position, float radius, float duration)
    {
        GameObject objToInstantiate = IsFriendly ? _skillWarningFriendly : _skillWarningHostile;
        GameObject objInst = GameObjectPool.Singleton.RequestForGameObject(objToInstantiate);        
        Projector[] pjs = objInst.GetComponentsInChildren<Projector>(true);
        for (int i = 0; i < pjs.Length; i++)
        {
            pjs[i].orthographicSize = radius;
        }
        objInst.transform.position = position;
        StartCoroutine(RecycleSkillWarning(duration, objInst, objToInstantiate));
    }

    IEnumerator RecycleSkillWarning(float duration, GameObject warningInst, GameObject warningPrefab)
    {
        yield return new WaitForSeconds(duration);
        // Returned under the same prefab it was requested with, so the pool files it with its
        // source.
        GameObjectPool.Singleton.RecycleGameObject(warningPrefab, warningInst);
    }


}
