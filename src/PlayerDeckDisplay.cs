/*
 * Shows and edits a player's deck as a champion slot plus a grid of deckSize slots, driven by
 * directional commands that Update reads each frame. Deck data lives in a DeckTabCardAgent, loaded
 * from the lobby agent's card command on Awake, whenever the menu is shown and on deck-update
 * events. Each change redraws the slots through UpdateDeckDisplayOnce and refreshes the count
 * label. Confirm hands control to a PlayerInventoryDisplay and sets Active false; the inventory
 * then calls back AddCard and later ReturnFromInventory. The champSelected flag decides whether
 * input and AddCard work on the champion slot or on the regular entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class PlayerDeckDisplay : MonoBehaviour {

    /// <summary>
    /// Bracketed, color-tagged label text for use inside UI messages; KeywordCardBase builds the
    /// same shape around a card's name.
    /// </summary>
    public const string KeywordRegularDeck = "[[FFFF00]Regular Deck[-]]";
    public const string KeywordInventory = "[[FFFF00]Inventory[-]]";
    public const string KeywordUnit = "[[00FF00]Unit[-]]";

    [SerializeField]
    private UIPlayTween instruction;

    [SerializeField]
    private UIPlayTween championInstruction;

    /// <summary>
    /// Static gate shared with the inventory display, whose Update also reads it, so setting it
    /// false blocks input on both screens, for example while the confirmation dialog is open.
    /// </summary>
    public static bool AllowInput { get; set; }

    public static string KeywordCardBase(CardBase cb) {
        return "[[00FFFF]" + cb.CardName + "[-]]";
    }

    private bool _active;
    /// <summary>
    /// Setting true while the grid rather than the champion is selected puts the selector back on
    /// the slot at curr. Setting false only records the flag, which Update checks before doing
    /// anything.
    /// </summary>
    public bool Active {
        get {
            return _active;
        }
        set {
            this._active = value;

            if (this._active && selector != null && !champSelected) {
                selector.SetTargetParent(cardSlots[curr]);
            }
        }
    }

    [SerializeField]
    private BaseClientMenu menuClientRoot;

    [SerializeField]
    private OutGameCardSelector selector;

    [SerializeField]
    private CardInfoDisplay cardInfoDisplay;

    [SerializeField]
    private UISlider scrollBar;

    [SerializeField]
    private GameObject outGameCardPrefab;

    [SerializeField]
    private PlayerInventoryDisplay inventory;

    public OutGameCardSlot ChampionCard;
    public UILabel ChampionNameLabel;
    public UILabel CurrentDeckSizeLabel;
    public UILabel MaxDeckSizeLabel;
    public UILabel CreatureCountLabel;
    public UILabel SpellCountLabel;
    public UILabel BuildingCountLabel;

    public GameObject MainDeckContainer;

    /// <summary>
    /// Holds the champion card and the list of normal entries, each a card plus a copy count;
    /// UpdateDeckDisplayOnce draws entry i in cardSlots[i].
    /// </summary>
    private DeckTabCardAgent TheDeck = new DeckTabCardAgent();

    /// <summary>
    /// Filled by InitializeCardSlots in Awake, before any display call indexes it.
    /// </summary>
    private List<OutGameCardSlot> cardSlots = new List<OutGameCardSlot>();

    public Transform DisplayStartBound;
    public Transform DisplayEndBound;

    /// <summary>
    /// Sets how many slots exist and, through GetNormalCardNum, how many cards AddCard and Confirm
    /// accept.
    /// </summary>
    private int deckSize = 40;

    private float padding = 16.0f;

    [SerializeField]
    private int rowSize = 7;

    [SerializeField]
    private int rowCount = 6;

    private int _curr;

    /// <summary>
    /// Set by the curr setter and cleared in UpdateCardTransform, so the scroll view moves to a
    /// slot once per change instead of every frame.
    /// </summary>
    private bool currModified = false;

    /// <summary>
    /// True while the selector sits on the champion slot; it changes what AddCard, Confirm and Move
    /// Selector Right do.
    /// </summary>
    private bool champSelected = false;

    private int curr {
        get {
            return _curr;
        }
        set {
            _curr = value;
            currModified = true;
        }
    }

    void Awake() {
        AllowInput = false;
        NewPlayerScreen.OnExitCallback += OnNewPlayerExit;

        // OnShow handlers run in subscription order, so Active is already true when InitializeDeck
        // reaches SelectChampionCard, which then plays the champion instruction tween.
        menuClientRoot.OnShow += () => {
            Active = true;  
        };
        menuClientRoot.OnShow += InitializeDeck;

        menuClientRoot.OnHide += () => {  
            Active = false;  
            UIPlayTweenExtension.PlayReverse(instruction);
            UIPlayTweenExtension.PlayReverse(championInstruction);
        };
        deckSize = 40;

        //Initialize card slots display
        InitializeCardSlots ();

        // The slots exist by this point, so UpdateDeckDisplayOnce has slots to fill.
        CardsCmd cmd = LobbyPlayerAgent.Singleton.GetCardCmd();

        TheDeck.ReadData(cmd.mList);
        UpdateDeckDisplayOnce();

        if(TheDeck.TheChampionCard != null) {
            UpdateChampionCard(TheDeck.TheChampionCard);
        }

        // Deck updates pushed to the lobby agent rebuild this view through the InitializeDeck
        // overload that takes the command.
        LobbyPlayerAgent.OnClientDeckUpdate += InitializeDeck;
    }



    /// <summary>
    /// Removes this component's handlers from the static events it joined in Awake.
    /// </summary>
    void OnDestroy() {
        LobbyPlayerAgent.OnClientDeckUpdate -= InitializeDeck;
        NewPlayerScreen.OnExitCallback -= OnNewPlayerExit;
    }

    /// <summary>
    /// After the new-player screen exits, the deck is reloaded with the display inactive.
    /// </summary>
    private void OnNewPlayerExit() {
        Active = false;
        InitializeDeck();
    }


    /// <summary>
    /// Creates deckSize slots under MainDeckContainer, then places them row by row between the two
    /// bound transforms, adding padding per column and per row.
    /// </summary>
    void InitializeCardSlots() {
        for(int i = 0; i < deckSize; i++) {
            GameObject newGameObj = GameObject.Instantiate(outGameCardPrefab) as GameObject;
            OutGameCardSlot ogCard = newGameObj.GetComponentInChildren<OutGameCardSlot>();
            newGameObj.name = "Card";
            newGameObj.transform.parent = MainDeckContainer.transform;
            newGameObj.transform.localScale = Vector3.one;
            cardSlots.Add(ogCard);
        }

        //Set position
        float startX = DisplayStartBound.localPosition.x;
        float startY = DisplayStartBound.localPosition.y;

        float endX = DisplayEndBound.localPosition.x;
        float endY = DisplayEndBound.localPosition.y;

        // Columns split the width by rowSize and rows split the height by rowCount - 1; for
        // example, slot 9 with rowSize 7 is x = 2, y = 1 and lands at startX + 2*gapX + 32, startY
        // + gapY + 16.
        float gapX = (endX - startX) / rowSize;
        float gapY = (endY - startY) / (rowCount - 1);


        for(int y = 0; y < rowCount; y++) {
            float paddY = y * padding;
            for(int x = 0; x < rowSize; x++) {
                // With 40 slots and 7 columns, 6 rows give 42 positions; the break leaves the last
                // row with 5 slots, indices 35 to 39.
                if(((y * rowSize) + x) >= deckSize) {
                    break;
                }
                float paddX = x * padding;

                try {
                    // The slot component sits on a child of the instantiated prefab, so its parent
                    // transform is the one moved.
                    cardSlots[(y * rowSize) + x].transform.parent.localPosition = new Vector3(startX + (x * gapX) + paddX, startY + (y * gapY) + paddY);
                }
                catch(Exception) {
                    Debug.LogError((y * rowSize) + x);
                }

            }
        }
    }

    /// <summary>
    /// Called by the inventory when it gives control back; it restores the matching instruction
    /// tween and the selection of whichever part was active before.
    /// </summary>
    public void ReturnFromInventory() {
        Active = true;
        if(champSelected) {
            UIPlayTweenExtension.PlayForward(championInstruction);
        }
        else {
            UIPlayTweenExtension.PlayForward(instruction);
        }


        if(champSelected) {
            SelectChampionCard();
        }
        else {
            SetCard();
        }
    }

    /// <summary>
    /// In champion mode it replaces the champion or throws; otherwise it adds one copy if the agent
    /// allows it and fewer than deckSize cards are in the deck. Thrown exceptions skip the redraw
    /// and reach the caller, which the inventory catches and shows.
    /// </summary>
    public bool AddCard(CardBase cb) {
        bool success = false;
        if(champSelected) { //Is adding champion card
            if(cb.TheCardType == CardType.Unit) { // should only be unit cards => keeping this check just in case


                //Check if current card already exist inside [[FFFF00]Regular Deck[-]]
                bool existInDeck = false;
                // A card already among the regular entries cannot also be the champion; cards are
                // compared with ==.
                for(int i = 0; i < TheDeck.TheNormalCards.Count; i++) {
                    if(TheDeck.TheNormalCards[i].TheCard == cb) {
                        existInDeck = true;
                        break;
                    }
                }

                if(existInDeck) { // card already in regular deck
                    throw new ChampionChoiceAlreadyInDeckException(KeywordCardBase(cb) + " already exist in the [[FFFF00]Regular Deck[-]].");
                }
                else {
                    success = true;

                    // Only the champion changes here; the regular entries stay as they are.
                    TheDeck.TheChampionCard = cb;
                    UpdateChampionCard(cb);                

                    Debug.Log("Set Champion Card: " + cb.CardName);
                }
            }
            else {
                success = false;
                Debug.LogError("Card chosen for champion is not of [[00FF00]Unit[-]] type.");
                throw new CardNotUnitTypeException("Card chosen for champion is not of [[00FF00]Unit[-]] type.");
            }
        }
        else {
            bool existInDeck = false;
            int index = -1;
            // The entry index doubles as the slot index, since entry i is drawn in slot i.
            for(int i = 0; i < TheDeck.TheNormalCards.Count; i++) {
                if(TheDeck.TheNormalCards[i].TheCard == cb) {
                    existInDeck = true;
                    index = i;
                    break;
                }
            }

            int currNorNum = TheDeck.GetNormalCardNum();

            // For example, with 39 cards in the deck one more may be added; with 40 the error
            // notification is shown instead.
            if(TheDeck.CanAddCard(cb) && currNorNum < deckSize) {

                if(existInDeck) {
                    // An existing entry gains a copy and its slot updates at once; a new entry
                    // gets its slot drawn by UpdateDeckDisplayOnce below.
                    TheDeck.TheNormalCards[index].AddOne();
                    cardSlots[index].UpdateStackSize(TheDeck.TheNormalCards[index].TheNumber);
                }
                else {
                    TheDeck.AddNormalCard(cb);
                }

                success = true;
                UpdateDeckCountLabel();
                AudioManager.Singleton.PlaySFX(UISFX.Card_Add, null);
            }
            else {
                Debug.LogError("You can no longer put card into your [[FFFF00]Regular Deck[-]].");
                NotificationMessageCenter.Singleton.ShowMessage(NotificationType.Error, "Your [[FFFF00]Regular Deck[-]] is full");
            }
        }


        UpdateDeckDisplayOnce();
        return success;
    }

    /// <summary>
    /// Takes one copy of cb out of the regular entries and refreshes the inventory, the slots and
    /// the count label; an unknown card only plays the error sound and logs.
    /// </summary>
    public void RemoveCard(CardBase cb) {
        bool existCard = false;
        int index = -1;
        for(int i = 0; i < TheDeck.TheNormalCards.Count; i++) {
            if(TheDeck.TheNormalCards[i].TheCard == cb) {
                existCard = true;
                index = i;
                break;
            }
        }


        if(existCard) {
            if(TheDeck.TheNormalCards[index].TheNumber == 1) {
                // Removing the last copy drops the entry, so later entries move down one slot; the
                // redraw below updates their displays.
                TheDeck.RemoveNormalCard(cb);
            }
            else {
                TheDeck.TheNormalCards[index].ReduceOne();
                cardSlots[index].UpdateStackSize(TheDeck.TheNormalCards[index].TheNumber);
            }
            AudioManager.Singleton.PlaySFX(UISFX.Card_Remove, null);
            // The inventory shows owned copies minus copies in this deck, so it needs a refresh
            // after each removal.
            inventory.UpdateCardDisplay();
            UpdateDeckDisplayOnce();
            UpdateDeckCountLabel();
        }
        else {
            AudioManager.Singleton.PlaySFX(UISFX.Card_Error, null);
            Debug.LogError("The card " + KeywordCardBase(cb) + " does not exist in this deck currently.");
        }
    }

    public int GetCardCountInCurrentDeck(CardBase cb) {
        return TheDeck.GetCardCountInDeck(cb);
    }

    public bool SaveCurrentDeck() {
        return TheDeck.RequestToSaveDeck();
    }

    public bool IsChampionCardCheck(CardBase cb) {
        // Compares card ids, and TheChampionCard must be set before this is called.
        return TheDeck.TheChampionCard.CardId == cb.CardId;
    }

    /// <summary>
    /// Sums the copies in every entry; for entries of 2, 3 and 1 copies it shows "6" and "/40", in
    /// red because 6 is below deckSize.
    /// </summary>
    void UpdateDeckCountLabel() {
        int number = 0;
        for(int i = 0; i < TheDeck.TheNormalCards.Count; i++) {
            number += TheDeck.TheNormalCards[i].TheNumber;
        }
        CurrentDeckSizeLabel.text = number.ToString();
        MaxDeckSizeLabel.text = "/" + deckSize;
        if(number < deckSize) {
            CurrentDeckSizeLabel.color = Color.red;
        }
        else {
            CurrentDeckSizeLabel.color = Color.white;
        }
    }

    /// <summary>
    /// Reloads the deck from the lobby agent's current card command, resets the cursor to slot 0,
    /// opens input and ends with the champion slot selected.
    /// </summary>
    private void InitializeDeck() {

        // Clears any pending Confirm and Cancel, so that Update does not act on an earlier press.
        CommandManager.Singleton.ConsumeCommand("Confirm");
        CommandManager.Singleton.ConsumeCommand("Cancel");
        curr = 0;

        TheDeck.ReadData(LobbyPlayerAgent.Singleton.GetCardCmd().mList);
        UpdateDeckDisplayOnce();

        if(scrollBar != null) {
            scrollBar.ForceUpdate();
        }

        if(TheDeck.TheChampionCard != null) {
            UpdateChampionCard(TheDeck.TheChampionCard);
        }

        AllowInput = true;

        SelectChampionCard();
        UpdateDeckCountLabel();

        Debug.LogError("Debug:Deck Loading");
    }

    /// <summary>
    /// Same steps as the parameterless overload, but reads the command passed in by
    /// OnClientDeckUpdate.
    /// </summary>
    void InitializeDeck(CardsCmd cmd) {
        CommandManager.Singleton.ConsumeCommand("Confirm");
        CommandManager.Singleton.ConsumeCommand("Cancel");
        curr = 0;

        TheDeck.ReadData(cmd.mList);
        UpdateDeckDisplayOnce();

        if (scrollBar != null) {
            scrollBar.ForceUpdate();
        }

        if (TheDeck.TheChampionCard != null) {
            UpdateChampionCard(TheDeck.TheChampionCard);
        }

        AllowInput = true;

        SelectChampionCard();
        UpdateDeckCountLabel();

        Debug.LogError("Debug:Deck Loading");
    }

    void UpdateChampionCard(CardBase cb) {
        ChampionCard.SetCardDisplay(cb);
        ChampionNameLabel.text = cb.CardName;
    }

    /// <summary>
    /// Draws entry i in slot i and clears every slot past the last entry; entries beyond deckSize
    /// are not drawn, and any exception is shown as an error notification.
    /// </summary>
    void UpdateDeckDisplayOnce() {
        try {
            for(int i = 0; i < deckSize; i++) {
                if(i < TheDeck.TheNormalCards.Count) {
                    cardSlots[i].SetCardDisplay(TheDeck.TheNormalCards[i].TheCard);
                    cardSlots[i].UpdateStackSize(TheDeck.TheNormalCards[i].TheNumber);
                }
                else {
                    cardSlots[i].Clear();
                }
            }
        }
        catch(Exception e) {

            NotificationMessageCenter.Singleton.ShowMessage(NotificationType.Error, e.Message);
        }
    }

    private UIScrollView _mainDeckScrollView;
    /// <summary>
    /// Scrolls the main deck view to the slot at curr, only on the first frame after curr changes.
    /// </summary>
    private void UpdateCardTransform() {
        if(curr < cardSlots.Count) {
            if(_mainDeckScrollView == null) {
                _mainDeckScrollView = MainDeckContainer.GetComponent<UIScrollView>();
            }

            if(currModified) {
                currModified = false;
                if(cardSlots[curr] != null) {
                    CraftManager.MoveScrollViewToItem(_mainDeckScrollView, cardSlots[curr].transform);
                }
            }
        }
    }

    /// <summary>
    /// Selects the champion slot even when no champion is set, so that one can still be chosen; the
    /// info panel keeps its previous card in that case.
    /// </summary>
    private void SelectChampionCard() {
        if(TheDeck.TheChampionCard == null) {
            Debug.LogError("No Champion Card in this deck");
        }
        else {
            cardInfoDisplay.DisplayCard(TheDeck.TheChampionCard);
        }

        champSelected = true;
        selector.SetTargetParent(ChampionCard);

        if(Active) {
            UIPlayTweenExtension.PlayReverse(instruction);
            UIPlayTweenExtension.PlayForward(championInstruction);
        }
    }

    private void SetCard() {
        // The selector moves only while the grid is selected, which is why the Right handler
        // clears champSelected before calling this.
        if(selector != null && curr < cardSlots.Count && !champSelected) {
            selector.SetTargetParent(cardSlots[curr]);
        }

        // With an empty deck, curr 0 has no entry and the info panel keeps its previous card.
        if(TheDeck.TheNormalCards.Count > 0 && curr < TheDeck.TheNormalCards.Count) {
            cardInfoDisplay.DisplayCard(TheDeck.TheNormalCards[curr].TheCard);
        }

        if(Active) {
            UIPlayTweenExtension.PlayForward(instruction);
            UIPlayTweenExtension.PlayReverse(championInstruction);
        }
    }



    /// <summary>
    /// Does nothing unless the display is active and its menu is showing; when AllowInput is true,
    /// each frame it handles navigation, Confirm, Cancel, Use Card, Clear Deck and Jump to Champion
    /// Card.
    /// </summary>
    void Update() {
        if(!Active || !menuClientRoot.IsShowing) {
            return;
        }

        UpdateCardTransform();

        if (AllowInput) {
            if (CommandManager.Singleton.GetCommandDown("Move Selector Right", false)) {
                if (!champSelected) {
                    curr++;
                    if (curr >= deckSize) {
                        curr = deckSize - 1;
                    }

                    // The cursor cannot pass the last entry; with 10 entries, pressing Right on
                    // slot 9 leaves it at 9, and an empty deck keeps it at 0.
                    if (curr >= TheDeck.TheNormalCards.Count) {
                        curr = TheDeck.TheNormalCards.Count - 1;
                        if (curr < 0) {
                            curr = 0;
                        }
                    }
                }
                else {
                    // Leaving the champion slot returns to curr unchanged, for example the row
                    // start that Jump to Champion Card left it on.
                    champSelected = false;
                }

                SetCard();
            }

            if (CommandManager.Singleton.GetCommandDown("Move Selector Left", false)) {
                if (!champSelected) {
                    // Left from the first column of any row, such as slot 14 with rowSize 7, goes
                    // to the champion slot rather than the previous row.
                    if (curr % rowSize == 0) {
                        SelectChampionCard();
                    }
                    else {
                        curr--;
                        if (curr < 0) {
                            curr = 0;
                        }
                        SetCard();
                    }
                }
            }

            if (CommandManager.Singleton.GetCommandDown("Move Selector Up", false) && !champSelected) {
                if (curr >= rowSize) {
                    curr -= rowSize;
                }

                SetCard();
            }

            if (CommandManager.Singleton.GetCommandDown("Move Selector Down", false) && !champSelected) {
                int oldCurr = curr;
                // A move that would pass the last entry is undone; with 10 entries, Down from slot
                // 5 tries 12 and stays at 5.
                curr += rowSize;
                if (curr >= deckSize || curr >= TheDeck.TheNormalCards.Count) {
                    curr = oldCurr;
                }

                SetCard();
            }

            //Go to inventory and edit deck mode
            if (CommandManager.Singleton.GetCommandDown("Confirm", false)) {
                // Consumed before control passes to the inventory, whose Update also reads
                // Confirm.
                CommandManager.Singleton.ConsumeCommand("Confirm");
                if (champSelected) {
                    inventory.AssumeControl(champSelected);
                    Active = false;
                    UIPlayTweenExtension.PlayReverse(championInstruction);
                    selector.Disable(false);
                }
                else {
                    // The regular deck is opened for adding only while it has room; the champion
                    // can always be replaced.
                    if (TheDeck.GetNormalCardNum() < deckSize) {
                        inventory.AssumeControl(champSelected);
                        Active = false;
                        UIPlayTweenExtension.PlayReverse(instruction);
                        selector.Disable(false);
                    }
                    else {
                        NotificationMessageCenter.Singleton.ShowMessage(NotificationType.Error, "[[FFFF00]Regular Deck[-]] is full, cannot go into Inventory.");
                    }
                }
            }

            if (CommandManager.Singleton.GetCommandDown("Cancel", false)) {
                CommandManager.Singleton.ConsumeCommand("Cancel");
                // A deck of 40 cards with a champion is saved and the menu closes; any other state
                // asks before leaving without saving.
                if (TheDeck.GetNormalCardNum() == 40 && TheDeck.TheChampionCard != null) {
                    SaveCurrentDeck();
                    menuClientRoot.ExitCommand();
                }
                else {
                    // Input and the display stay off while the dialog is open; the callback turns
                    // both back on before the optional delayed exit.
                    AllowInput = false;
                    Active = false;


                    ConfirmationDialogBox.Singleton.RequestConfirmation("Your deck has not been completed yet. Exiting now will revert all your changes.\n Are you sure you want to exit?",
                        (bool yes) => {
                            AllowInput = true;
                            Active = true;
                            if (yes) {
                                StartCoroutine(TempDelayedExit());
                            }
                        });
                }
            }

            if (CommandManager.Singleton.GetCommandDown("Use Card", false) && !champSelected && curr < TheDeck.TheNormalCards.Count) {

                // Takes one copy off the entry at the cursor directly in the list; removing the
                // last copy shifts later entries left, which the redraw below shows.
                DeckCardEntry entry = TheDeck.TheNormalCards[curr];
                if (entry.TheNumber > 1) {
                    entry.ReduceOne();
                }
                else {
                    TheDeck.TheNormalCards.RemoveAt(curr);
                }
                inventory.UpdateCardDisplay();
                UpdateDeckCountLabel();
                UpdateDeckDisplayOnce();
            }

            if (CommandManager.Singleton.GetCommandDown("Clear Deck", false)) {
                if (!champSelected) {
                    // Clears every regular entry but keeps the champion, and moves the cursor to
                    // slot 0.
                    selector.SetTargetParent(cardSlots[0]);
                }
                TheDeck.RemoveAllNormalCards();
                curr = 0;
                inventory.UpdateCardDisplay();
                UpdateDeckCountLabel();
                UpdateDeckDisplayOnce();
            }

            if (CommandManager.Singleton.GetCommandDown("Jump to Champion Card", false)) {
                // The cursor snaps to its row start before the champion is selected; with rowSize
                // 7, slot 9 becomes 7, and Right later returns there.
                int currRow = curr / rowSize;
                curr = currRow * rowSize;
                SelectChampionCard();
            }
        }
    }

    /// <summary>
    /// Waits 0.4 seconds before closing the menu after the confirmation dialog is answered.
    /// </summary>
    private IEnumerator TempDelayedExit() {
        yield return new WaitForSeconds(0.4f);
        menuClientRoot.ExitCommand();
    }
}
