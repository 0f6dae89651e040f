/*
 * Shows every card the player owns in a scrollable grid and lets the player move a selector over
 * it, sort it and pick cards for the deck screen. The card list is rebuilt from the lobby agent's
 * card-count map by Reload, on menu show and on login, new-player and inventory-update events.
 * Each shown slot gives owned copies minus copies in the current deck. Control arrives through
 * AssumeControl from PlayerDeckDisplay; Confirm calls that display's AddCard and, after one add in
 * champion mode or on Cancel, hands control back through ReturnFromInventory. When enableAction is
 * false the grid is view-only: stacks show owned counts and navigation ignores AllowInput.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class PlayerInventoryDisplay : MonoBehaviour
{

    [SerializeField]
    private UIPlayTween instruction;

    private bool _active;

    /// <summary>
    /// Setting the flag also plays the instruction tween forward or back, and when true puts the
    /// selector on the slot at curr.
    /// </summary>
    public bool Active
    {
        get
        {
            return _active;
        }
        set
        {
            this._active = value;
            if (instruction != null) {
                instruction.Play(_active);
            }

            if (this._active && selector != null) {
                selector.SetTargetParent(cardSlots[curr]);
            }
        }
    }

    [SerializeField]
    private BaseClientMenu menuClientRoot;

    /// <summary>
    /// Number of all cards known to CardObjectManager; Start creates one slot for each, owned or
    /// not.
    /// </summary>
    private int totalCardsAvailaible;

    [SerializeField]
    private OutGameCardSelector selector;

    [SerializeField]
    private CardInfoDisplay cardInfoDisplay;

    [SerializeField]
    private UISlider scrollBar;

    [SerializeField]
    private GameObject outGameCardPrefab;

    [SerializeField]
    private PlayerDeckDisplay currDeck;

    public GameObject MainDeckContainer;

    private List<OutGameCardSlot> cardSlots = new List<OutGameCardSlot>();

    public Transform DisplayStartBound;
    public Transform DisplayEndBound;

    private float padding = 16.0f;

    [SerializeField]
    private int rowSize = 9;

    private int _curr;


    private PlayerDeckDisplay deck;
    /// <summary>
    /// Set by AssumeControl; when true, Confirm hands control back to the deck after AddCard
    /// returns without throwing.
    /// </summary>
    private bool returnToDeckAfterOneAction;
    /// <summary>
    /// Set by Reload; the scroll view follows the cursor only after this.
    /// </summary>
    private bool loaded;

    /// <summary>
    /// When false, Confirm, Cancel and Use Card are ignored, slots show plain owned counts and
    /// navigation works regardless of PlayerDeckDisplay.AllowInput.
    /// </summary>
    public bool enableAction = true;

    /// <summary>
    /// _allCards is the shown order; _allCardsBackUp holds the same cards and is the list that
    /// non-id sorts reorder before copying back.
    /// </summary>
    private List<CardBase> _allCards = new List<CardBase>();
    private List<CardBase> _allCardsBackUp = new List<CardBase>();
    private bool currModified = true;

    private int curr
    {
        get
        {
            return _curr;
        }
        set
        {
            _curr = value;
            currModified = true;
        }
    }


    void Awake()
    {
        menuClientRoot.OnShow += Reload;

        menuClientRoot.OnHide += () =>
        {
            Active = false;
        };
        scrollBar.value = 0;
    }

    /// <summary>
    /// Slots are created here, one per known card at 1.2 scale, and the data events are joined only
    /// after the slots exist, since Reload indexes them.
    /// </summary>
    void Start()
    {
        Active = false;

        totalCardsAvailaible = CardObjectManager.Singleton.Cards.Length;

        for (int i = 0; i < totalCardsAvailaible; i++)
        {
            GameObject newGameObj = GameObject.Instantiate(outGameCardPrefab) as GameObject;
            OutGameCardSlot ogCard = newGameObj.GetComponentInChildren<OutGameCardSlot>();
            newGameObj.name = "Card " + i;
            newGameObj.transform.parent = MainDeckContainer.transform;
            newGameObj.transform.localScale = Vector3.one * 1.2f;
            cardSlots.Add(ogCard);
        }
        selector.SetTargetParent(cardSlots[curr]);

        LoginMenu.OnLoginSuccess += OnDataRetrivalSuccessEvent;
        NewPlayerScreen.OnExitCallback += OnDataRetrivalSuccessEvent;
        LobbyPlayerAgent.OnClientInventoryUpdate += OnDataRetrivalSuccessEvent;
    }

    void OnDestroy()
    {
        LoginMenu.OnLoginSuccess -= OnDataRetrivalSuccessEvent;
        NewPlayerScreen.OnExitCallback -= OnDataRetrivalSuccessEvent;
        LobbyPlayerAgent.OnClientInventoryUpdate -= OnDataRetrivalSuccessEvent;
    }

    /// <summary>
    /// Reloads the card list after login, the new-player screen or an inventory update, then leaves
    /// the grid inactive.
    /// </summary>
    void OnDataRetrivalSuccessEvent() {
        Reload();
        Active = false;
    }

    /// <summary>
    /// Lays slots out rowSize per row between the two bounds; the row count is rounded up, so 20
    /// cards with rowSize 9 give 3 rows, gapY is a third of the height and card 10 sits at column
    /// 1, row 1.
    /// </summary>
    private void UpdateCardTransform()
    {
        float startX = DisplayStartBound.localPosition.x;
        float startY = DisplayStartBound.localPosition.y;

        float endX = DisplayEndBound.localPosition.x;
        float endY = DisplayEndBound.localPosition.y;
        float gapX = (endX - startX) / rowSize;
        float rowCount = (float)totalCardsAvailaible/(float)rowSize;
        if (rowCount - (int)rowCount > 0) {
            rowCount = (int)rowCount + 1;
        }

        float gapY = (endY - startY) / rowCount;
        int currRow = 0;
        int currHor = 0;

        int debugi = 0;
        try {
            for (int i = 0; i < totalCardsAvailaible; i++) {
                debugi = i;
                currHor = i % rowSize;
                currRow = i / rowSize;
                cardSlots[i].transform.parent.localPosition = new Vector3(startX + currHor * gapX + currHor * padding, startY + currRow * gapY + currRow * padding);
            }
        }
        catch(Exception) {
            Debug.LogError("UpdateCardTransform: " + debugi);
        }

        // Integer division, so 20 cards with rowSize 9 give 2 steps.
        scrollBar.numberOfSteps = totalCardsAvailaible / rowSize;
    }

    /// <summary>
    /// Called by the deck display with its champSelected flag; it needs at least one owned card,
    /// since it reads _allCards[curr].
    /// </summary>
    public void AssumeControl(bool returnAfterAction)
    {
        Active = true;

        cardInfoDisplay.DisplayCard(_allCards[curr]);

        selector.SetTargetParent(cardSlots[curr]);

        returnToDeckAfterOneAction = returnAfterAction;

    }

    private void SetCard()
    {

        if (selector != null)
        {
            selector.SetTargetParent(cardSlots[curr]);
        }

        if (curr < _allCards.Count)
        {
            cardInfoDisplay.DisplayCard(_allCards[curr]);
        }
    }

    void Update()
    {
        if(!Active || !menuClientRoot.IsShowing)
        {
            return;
        }

        int rowCount = _allCards.Count / rowSize;
        if (_allCards.Count % rowSize > 0)
        {
            rowCount += 1;
        }

        if (loaded && PlayerDeckDisplay.AllowInput)
        {
            int currRow = curr / rowSize;
            currRow = Mathf.Min(currRow, rowCount);
            if (currModified) {
                currModified = false;
                // The scroll view moves to the slot once per cursor change, not every frame.
                CraftManager.MoveScrollViewToItem(MainDeckContainer.GetComponent<UIScrollView>(), cardSlots[curr].transform);
            }
        }
        // Slot positions and scroll steps are recomputed every frame while the grid is active.
        UpdateCardTransform();

        if (scrollBar != null)
        {
            scrollBar.ForceUpdate();
            scrollBar.numberOfSteps = totalCardsAvailaible / rowSize;
        }

		// A view-only grid takes input even while the deck screen has input closed.
		if ( PlayerDeckDisplay.AllowInput || !enableAction ) {
			if ( CommandManager.Singleton.GetCommandDown( "Move Selector Right", false ) ) {
				curr++;
				if ( curr >= _allCards.Count ) {
					curr = _allCards.Count - 1;
				}
				SetCard();
			}

			if ( CommandManager.Singleton.GetCommandDown( "Move Selector Left", false ) ) {
				curr--;
				if ( curr < 0 ) {
					curr = 0;
				}
				SetCard();
			}

			if ( CommandManager.Singleton.GetCommandDown( "Move Selector Up", false ) ) {
				int old_curr = curr;
				curr -= rowSize;
				if ( curr < 0 ) {
					curr = old_curr;
				}
				SetCard();
			}

			if ( CommandManager.Singleton.GetCommandDown( "Move Selector Down", false ) ) {
				curr += rowSize;
				// Down past the end stops on the last card; with 20 cards, slot 15 goes to 19
				// rather than 24.
				if ( curr >= _allCards.Count ) {
					curr = _allCards.Count - 1;
				}
				SetCard();
			}


			//Card Sorting
			int totalNumberOfSortEnum = Enum.GetNames( typeof( CardSortEnum ) ).Length;
			if ( CommandManager.Singleton.GetCommandDown( "Next Sort Filter", false ) ) {
				// Steps through every CardSortEnum name and wraps at both ends.
				currentSortingEnum++;
				if ( currentSortingEnum >= totalNumberOfSortEnum ) {
					currentSortingEnum = 0;
				}
				SortCards( (CardSortEnum)currentSortingEnum );
			}

			if ( CommandManager.Singleton.GetCommandDown( "Previous Sort Filter", false ) ) {
				currentSortingEnum--;
				if ( currentSortingEnum < 0 ) {
					currentSortingEnum = totalNumberOfSortEnum - 1;
				}
				SortCards( (CardSortEnum)currentSortingEnum );
			}

			if ( enableAction ) {
				if ( CommandManager.Singleton.GetCommandDown( "Confirm", false ) ) {
					// A stack above zero means the player owns more copies than the deck now
					// holds.
					if ( cardSlots[curr].GetCurrentStackSize() > 0 ) {
						try {
							currDeck.AddCard( _allCards[curr] );
							UpdateCardDisplay();

							if ( returnToDeckAfterOneAction ) {
								currDeck.ReturnFromInventory();
								Active = false;
								selector.Disable( true );
							}
						}
						catch ( CardIsAChampionException e ) {
							NotificationMessageCenter.Singleton.ShowMessage( NotificationType.Error, e.Message );
						}
						catch ( CardStackFullException e ) {
							NotificationMessageCenter.Singleton.ShowMessage( NotificationType.Error, e.Message );
						}
						catch ( ChampionChoiceAlreadyInDeckException e ) {
							NotificationMessageCenter.Singleton.ShowMessage( NotificationType.Error, e.Message );
						}
						catch ( CardNotUnitTypeException e ) {
							NotificationMessageCenter.Singleton.ShowMessage( NotificationType.Error, e.Message );
						}
					}
					else {
						NotificationMessageCenter.Singleton.ShowMessage( NotificationType.Error, "Out of " + PlayerDeckDisplay.KeywordCardBase( _allCards[curr] ) );
					}

					CommandManager.Singleton.ConsumeCommand( "Confirm" );
				}

				if ( CommandManager.Singleton.GetCommandDown( "Cancel", false ) ) {
					// Hands control back to the deck without adding anything.
					currDeck.ReturnFromInventory();
					Active = false;
					selector.Disable( true );
					CommandManager.Singleton.ConsumeCommand( "Cancel" );
				}

				if ( CommandManager.Singleton.GetCommandDown( "Use Card", false ) ) {
					// Use Card is consumed and otherwise ignored here.
					CommandManager.Singleton.ConsumeCommand( "Use Card" );
				}
			}
		}
    }

    private void ReloadingCardLibrary()
    {
        // Card ids run from 1, so index i maps to id i + 1; only ids in the owned-count map are
        // kept, in id order, in both lists.
        _allCards.Clear();
        _allCardsBackUp.Clear();
        for (int i = 0; i < CardObjectManager.Singleton.Cards.Length; i++)
        {
            int cardId = i + 1;
            if (LobbyPlayerAgent.Singleton.TheCardIDtoCardCountMap.ContainsKey(cardId))
            {
                CardBase cb = CardObjectManager.Singleton.GetCardContent((ushort)cardId);
                _allCards.Add(cb);
                _allCardsBackUp.Add(cb);
            }
        }
    }

    /// <summary>
    /// Resets the cursor, the sort mode and its label, rebuilds the owned-card list, redraws the
    /// slots and scrolls back to the first slot.
    /// </summary>
    public void Reload()
    {
        CommandManager.Singleton.ConsumeCommand("Confirm");
        CommandManager.Singleton.ConsumeCommand("Cancel");
        curr = 0;
        loaded = true;
        currentSortingEnum = 0;
        if(sortLabel != null) {
            sortLabel.text = "Sort by: " + ((CardSortEnum)currentSortingEnum).ToString();
        }

        ReloadingCardLibrary();
        UpdateCardDisplay();

        selector.SetTargetParent(cardSlots[curr]);
        // A view-only grid becomes active right away; otherwise it waits for AssumeControl.
        if(enableAction) {
            selector.Disable(false);
        }
        else {
            Active = true;
        }

        UpdateCardTransform();

        CraftManager.MoveScrollViewToItem(MainDeckContainer.GetComponent<UIScrollView>(), cardSlots[0].transform);

        SetCard();

        if (enableAction) {
            selector.Disable(false);
        }
    }


    /// <summary>
    /// Only the first _allCards.Count slots are written and shown. Slots beyond that are hidden.
    /// </summary>
    public void UpdateCardDisplay()
    {
        int amount = 0;
        for (int i = 0; i < cardSlots.Count; i++)
        {
            cardSlots[i].transform.parent.gameObject.SetActive(i < _allCards.Count);
        }
        for (int i = 0; i < _allCards.Count; i++)
        {
            cardSlots[i].SetCardDisplay(_allCards[i]);
            amount = 0;
            // A card missing from the map leaves amount at 0; with 3 owned and 2 in the deck the
            // slot shows 1.
            LobbyPlayerAgent.Singleton.TheCardIDtoCardCountMap.TryGetValue(_allCards[i].CardId, out amount);
            if (enableAction)
            {
                cardSlots[i].UpdateStackSize(amount - currDeck.GetCardCountInCurrentDeck(_allCards[i]));
            }
            else
            {
                cardSlots[i].UpdateStackSize(amount);
            }
        }
    }


    /// <summary>
    /// Index into the CardSortEnum names; Reload sets it back to 0.
    /// </summary>
    private int currentSortingEnum = 0;
    [SerializeField]
    private UILabel sortLabel;

    private Dictionary<CardSortEnum, System.Collections.Generic.IComparer<CardBase>> _cardSortingMethods = new Dictionary<CardSortEnum, System.Collections.Generic.IComparer<CardBase>>();

    public void SortCards(CardSortEnum _sortType)
    {
        // ID and None restore the id order by rebuilding both lists, which undoes earlier sorts of
        // the backup list.
        if (_sortType == CardSortEnum.ID || _sortType == CardSortEnum.None)
        {
            ReloadingCardLibrary();
        }
        else
        {
            // The comparers are created on first use and then reused.
            if (_cardSortingMethods.Count == 0)
            {
                _cardSortingMethods.Add(CardSortEnum.Name, new Card_SortByName());
                _cardSortingMethods.Add(CardSortEnum.Cost, new Card_SortByCost());
                _cardSortingMethods.Add(CardSortEnum.Element, new Card_SortByElement());
            }

            System.Collections.Generic.IComparer<CardBase> cardSorter = null;
            _cardSortingMethods.TryGetValue(_sortType, out cardSorter);

            // A sort type without a comparer leaves the backup in whatever order it has.
            if (cardSorter != null)
            {
                _allCardsBackUp.Sort(cardSorter);
            }

            _allCards.Clear();
            foreach (CardBase cb in _allCardsBackUp)
            {
                _allCards.Add(cb);
            }
        }

        // The cursor keeps its index, so it now shows whichever card the sort placed there.
        UpdateCardDisplay();
        SetCard();

        if (sortLabel != null)
        {
            sortLabel.text = "Sort by: " + _sortType.ToString();
        }
    }
}
