/*
 * Builds one CraftCardRow per craftable card at Awake, then drives the alchemy list while its menu
 * is shown. W/S or the DpadY axis move the selection, NextTab/PreviousTab cycle six element
 * filters, and Confirm sends a CraftCardCmd for the selected row. OnShow refreshes every row's
 * craft status and reapplies the current filter. FilterCraftOptions hides rows, recounts
 * _visibleCardRows and resets the selection to the first visible row. _selectedRowIndex counts
 * only active rows, so UpdateView maps it to a real row, highlights it, shows its card info and
 * scrolls to it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(UIScrollView))]
public class CraftManager : MonoBehaviour {
	#region Fields and Serializable fields
	public GameObject CraftRowPrefab;
	public UIGrid AlchemyGridView;

	public BaseClientMenu TheControlMenu;
	public CardInfoDisplay cardInfoDisplay;
	
	private List<CraftCardRow> _cardsRows = new List<CraftCardRow>();
	/// <summary>
	/// Keyed by card config; because it is only empty before the first build, Awake builds the rows
	/// once.
	/// </summary>
	private Dictionary<CardInstanceConfig, CraftCardRow> _cardToCardRowMap = new Dictionary<CardInstanceConfig, CraftCardRow>();

	private UIScrollView _scrollView;

	public UIButton FilterAllButton;
	public UIButton FilterDarkButton;
	public UIButton FilterEarthButton;
	public UIButton FilterFireButton;
	public UIButton FilterLightButton;
	public UIButton FilterWaterButton;
	/// <summary>
	/// Order matters: a button's index in this array is the filter index that UpdateFilter maps to
	/// an element.
	/// </summary>
	private UIButton[] _filterButtons;

	private int _selectedRowIndex;			// The Item index currently selected
	private int _visibleCardRows;		// The number of rows currently visible
	private bool _isVisible;
		
	/// <summary>
	/// Allows one step per DpadY press: set when a move happens and cleared in Update only once the
	/// axis is back at zero, so a held stick moves one row, not one row per frame.
	/// </summary>
	private bool m_isAxisInUse = false;      // Workaround because we don't currently have a mapping configured.
	private CraftCardRow _selectedRow;
	private int _selectedFilterIndex;

	#endregion

	void Awake()
	{
		TheControlMenu.OnShow += OnShow;
		TheControlMenu.OnHide += OnHide;
        // Rows are built only if the card database exists when Awake runs.
        if (CardObjectManager.Singleton != null && _cardToCardRowMap.Count == 0)
		{
			foreach (CardInstanceConfig cardI in CardObjectManager.Singleton.Cards)
			{
                if (cardI.IsCraftable())
                {
                    GameObject row = GameUtil.CreateGameObjectByPrefab(CraftRowPrefab);
                    AlchemyGridView.AddChild(row.transform);
                    row.transform.localScale = Vector3.one;

                    CraftCardRow rowScript = row.GetComponent<CraftCardRow>();
                    rowScript.InitCraftCard(cardI);
                    _cardsRows.Add(rowScript);
					_cardToCardRowMap.Add(cardI, rowScript);
                }
			}
			// Before any filter is applied, every row counts as visible.
			_visibleCardRows = _cardsRows.Count;

			AlchemyGridView.Reposition();
		}

		_scrollView = gameObject.GetComponent<UIScrollView>();
		_filterButtons = new UIButton[]{FilterAllButton, FilterDarkButton, FilterEarthButton, 
										FilterFireButton, FilterLightButton, FilterWaterButton};
	}

	void OnShow() {
		_isVisible = true;

		UpdateCraftStatus();
		UpdateFilter(_selectedFilterIndex);
	}

	void OnHide() {
		_isVisible = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (_isVisible == false) {
			return;
		}

		if (Input.GetAxisRaw("DpadY") == 0) {
			m_isAxisInUse = false;
		}
		ProcessCraftOptionNavigation();

		if (CommandManager.Singleton.GetCommandDown("Confirm", false) && _selectedRow != null) {
			CraftCard();
		}

		if (CommandManager.Singleton.GetCommandDown("NextTab", false)) {
			// Wraps forward; with six buttons, index 5 goes to 0.
			_selectedFilterIndex = (++_selectedFilterIndex) % _filterButtons.Length;
			UpdateFilter(_selectedFilterIndex);
		} else if (CommandManager.Singleton.GetCommandDown("PreviousTab", false)) {
			// Wraps backward; index 0 goes to -1, and adding 6 gives 5.
			_selectedFilterIndex--;
			if (_selectedFilterIndex < 0) {
				_selectedFilterIndex += _filterButtons.Length;
			}
			UpdateFilter(_selectedFilterIndex);
		}
	}

	void UpdateFilter(int index) {
		
		for (int i = 0; i < _filterButtons.Length; i++) {
			if (i == index) {
				// The selected tab shows Pressed and plays its tween forward; the others go back
				// to Normal and play in reverse.
				_filterButtons[i].SetState(UIButtonColor.State.Pressed, true);	
				_filterButtons[i].GetComponent<UIPlayTween>().PlayForward();			
			} else {
				_filterButtons[i].SetState(UIButtonColor.State.Normal, true);	
				_filterButtons[i].GetComponent<UIPlayTween>().PlayReverse();			
			}
		}

		switch (index) {
		// Index 0 is the All button; Neutral here means show every row, not rows whose element is
		// Neutral.
		case 0:
			FilterCraftOptions(ElementEnum.Neutral);
			break;
		case 1:
			FilterCraftOptions(ElementEnum.Dark);
			break;
		case 2:
			FilterCraftOptions(ElementEnum.Earth);
			break;
		case 3:
			FilterCraftOptions(ElementEnum.Fire);
			break;
		case 4:
			FilterCraftOptions(ElementEnum.Light);
			break;
		case 5:
			FilterCraftOptions(ElementEnum.Water);
			break;
		}
	}
	
	void ProcessCraftOptionNavigation() {
		int changeInIndex = 0;

		// Handle the vertical buttons
		if (Input.GetKeyDown(KeyCode.W) || Input.GetAxisRaw("DpadY").Equals(1f)) {
			// Up moves toward lower indexes, down toward higher ones.
			changeInIndex = -1;
		} else if (Input.GetKeyDown(KeyCode.S) || Input.GetAxisRaw("DpadY").Equals(-1f)) {
			changeInIndex = 1;
		}

		// Only one move per press; see m_isAxisInUse.
		if (changeInIndex != 0 && m_isAxisInUse == false) {
			m_isAxisInUse = true;
			ProcessNavigation(changeInIndex);
		}
	}

	void ProcessNavigation(int num) {
		// Clamped to 0 through _visibleCardRows - 1; e.g. with 3 visible rows at index 2, pressing
		// S gives 3, which clamps back to 2 and still refreshes. Moving above the top clamps to 0
		// and returns without refreshing.
		_selectedRowIndex += num;
		if (_selectedRowIndex < 0) {
			_selectedRowIndex = 0;
			return;
		} else if (_selectedRowIndex >= _visibleCardRows) {
			_selectedRowIndex = _visibleCardRows - 1;
		}
		UpdateView();

	}

	void UpdateView() {
		int visibleIndex = 0;
		_selectedRow = null;
		// i walks every row while visibleIndex counts only active ones; e.g. with row A hidden and
		// rows B and C shown, index 1 selects C.
		for (int i = 0; i < _cardsRows.Count; i++) {
			if (_cardsRows[i].gameObject.activeSelf) {
				if (visibleIndex == _selectedRowIndex) {
					_cardsRows[i].SetHighlight(true);
					_selectedRow = _cardsRows[i];
					cardInfoDisplay.DisplayCard(_cardsRows[i].FinalProduct);
					MoveScrollViewToItem(_cardsRows[i].transform);
					
				} else {
					_cardsRows[i].SetHighlight(false);
				}
				visibleIndex++;
			}
		}
	}

	void UpdateCraftStatus() {
		for (int i = 0; i < _cardsRows.Count; i++) {
			 _cardsRows[i].UpdateCraftStatus();
		}
	}

	// move a scroll view until a child becomes visible
	void MoveScrollViewToItem(Transform itemTransform)
	{
		/// Intersect the bounds of its parent with this widget's bounds
		var itemBounds = NGUIMath.CalculateRelativeWidgetBounds(_scrollView.panel.transform, itemTransform);

		///// Calculate the offset and constrain the target position
		Vector3 offset = _scrollView.panel.CalculateConstrainOffset(itemBounds.min, itemBounds.max);
		// Skips near-zero offsets, so an item that is already in view starts no spring.
		if (offset.sqrMagnitude > 0.000001f) {
			// Springs the panel, at strength 6, toward the position that brings the item inside
			// its clipping.
			var spring = SpringPanel.Begin(_scrollView.panel.gameObject, _scrollView.panel.transform.localPosition + offset, 6f);
		}
	}

	/// <summary>
	/// Static version for any scroll view; the same calculation with a faster spring strength of
	/// 12.
	/// </summary>
	public static void MoveScrollViewToItem(UIScrollView scrollView, Transform itemTransform)
	{
		/// Intersect the bounds of its parent with this widget's bounds
		var itemBounds = NGUIMath.CalculateRelativeWidgetBounds(scrollView.panel.transform, itemTransform);
		
		///// Calculate the offset and constrain the target position
		Vector3 offset = scrollView.panel.CalculateConstrainOffset(itemBounds.min, itemBounds.max);
		if (offset.sqrMagnitude > 0.000001f) {
			var spring = SpringPanel.Begin(scrollView.panel.gameObject, scrollView.panel.transform.localPosition + offset, 12f);
		}
	}

	public void CraftCard() {
		// Relies on _selectedRow being set; Update calls this only when it is.
		int finalProductId = _selectedRow.TheCardConfig.TheCardBase.CardId;

		// Checks again against the card database and current counts before sending, without using
		// the row's _canCraft.
		if (CanCraft((ushort)finalProductId)) {
			Debug.LogError("Confirm crafting request");

			// Send RPC
			CraftCardCmd cmd = new CraftCardCmd();
			// The card id is sent as a single byte.
			cmd.mCardId.Data = (byte)finalProductId;
			// Only sends the request; this method changes no local state.
			LobbyPlayerAgent.Singleton.SendLobbyRPC(cmd);
		}
	}

	private bool CanCraft(ushort cardID) {

		// Null means the card has no recipe, so it cannot be crafted.
		CardCarftElement[] requiredElements = CardObjectManager.Singleton.GetRequiredCraftingMaterials(cardID);

		if (requiredElements != null)
		{
			//check if we have enough money
			if (LobbyPlayerAgent.Singleton.TheProfileCmd.Money.Data < CardObjectManager.Singleton.GetRequiredCraftCost(cardID))
				return false;

			for (int i = 0; i < requiredElements.Length; i++)
			{
				// Compares the raw count in TheCardIDtoCardCountMap, while the row display uses
				// GetAvailableCardCount.
				int card_To_Craft_Id = requiredElements[i].TheRecipeCardBase.CardId;

				// if we have the card
				if (LobbyPlayerAgent.Singleton.TheCardIDtoCardCountMap.ContainsKey(card_To_Craft_Id))
				{
					// if we have enough of the card
					if (LobbyPlayerAgent.Singleton.TheCardIDtoCardCountMap[card_To_Craft_Id] < requiredElements[i].Number)
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}

			return true;
		}
		return false;
	}

	/// <summary>
	/// Neutral shows every row; any other element shows only rows whose product has that element.
	/// </summary>
	private void FilterCraftOptions(ElementEnum elementType) {
		if (elementType == ElementEnum.Neutral) {
			for (int i = 0; i < _cardsRows.Count; i++) {
				_cardsRows[i].gameObject.SetActive(true);
			}
			_visibleCardRows = _cardsRows.Count;
		} else {
			int count = 0;
			for (int i = 0; i < _cardsRows.Count; i++ ) {
				if (_cardsRows[i].FinalProduct.TheCardElement == elementType) {
					_cardsRows[i].gameObject.SetActive(true);	
					count++;
				} else {
					_cardsRows[i].gameObject.SetActive(false);	
				}
			}
			_visibleCardRows = count;
		}

		// Repositions the grid so hidden rows leave no gaps.
		AlchemyGridView.Reposition();
		
		// Any filter change sends the selection back to the first visible row.
		_selectedRowIndex = 0;
		UpdateView();
	}
}
