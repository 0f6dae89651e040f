/*
 * Shows one crafting recipe row: the product card, up to Materials.Length material slots and the
 * gold cost, and works out whether the player can craft it from LobbyPlayerAgent's card counts and
 * profile gold. InitCraftCard must run first, because every other member reads TheCardConfig.
 * UpdateCraftStatus then fills the slots and sets _canCraft, which SetHighlight reads to choose
 * between the Hover and Disabled looks. Missing materials and an uncraftable product are dimmed to
 * half alpha.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(UIButton))]
public class CraftCardRow : MonoBehaviour {
	[SerializeField]
	private UIButton button;

	[SerializeField]
	private OutGameCardSlot Product;
	[SerializeField]
	private OutGameCardSlot[] Materials;
	public UILabel GoldAmountLabel;

	private UIButton _buttonScript;
	private int[] _requiredMaterialCount;
	private int _requiredCost;
	private bool _canCraft;

	/// <summary>
	/// Throws if read before InitCraftCard, since TheCardConfig is still null then.
	/// </summary>
	public CardBase					FinalProduct { get { return TheCardConfig.TheCardBase; } }
	public CardInstanceConfig		TheCardConfig { get ;set; }

	void Awake()
	{
		_buttonScript = button;
	}

	void Start () {
		if (TheCardConfig == null) {
			return;		
		}
	}

	public void InitCraftCard(CardInstanceConfig cfg)
	{
		TheCardConfig = cfg;
		GoldAmountLabel.text = TheCardConfig.CraftCost.ToString();
	}

	/// <summary>
	/// A highlighted row shows Hover only when the last UpdateCraftStatus found it craftable;
	/// otherwise the same highlight shows as Disabled.
	/// </summary>
	public void SetHighlight(bool isHighlighted)
	{
		if (isHighlighted) {
			if (_canCraft) {
				_buttonScript.SetState(UIButtonColor.State.Hover, true);
			} else {
				_buttonScript.SetState(UIButtonColor.State.Disabled, true);
			}
		} else {
			_buttonScript.SetState(UIButtonColor.State.Normal, true);
		}
	}

	public void UpdateCraftStatus() {
		Product.SetCardDisplay(TheCardConfig.TheCardBase);

		// Precondition: CraftElements.Length must not exceed Materials.Length, or Materials[i]
		// throws.
		_requiredMaterialCount = new int[TheCardConfig.CraftElements.Length];

		for (int i = 0; i < TheCardConfig.CraftElements.Length; i++) {
			Materials[i].gameObject.SetActive(true);	
			Materials[i].SetCardDisplay(TheCardConfig.CraftElements[i].TheRecipeCardBase);
			Materials[i].UpdateStackSize(TheCardConfig.CraftElements[i].Number);
			_requiredMaterialCount[i] = TheCardConfig.CraftElements[i].Number;
		}
		// Hides the unused slots; e.g. with two elements and four slots, slots 2 and 3 are turned
		// off.
		for (int i = TheCardConfig.CraftElements.Length; i < Materials.Length; i++) {
			Materials[i].gameObject.SetActive(false);
		}
		_requiredCost = TheCardConfig.CraftCost;
		
		GoldAmountLabel.text = TheCardConfig.CraftCost.ToString();

		try {
			// Starts as craftable, and any missing or short material, or too little gold below,
			// clears it.
			_canCraft = true;

			for (int i = 0; i < TheCardConfig.CraftElements.Length; i++) {
				int cardIndex = TheCardConfig.CraftElements[i].TheRecipeCardBase.CardId;
				
				if (LobbyPlayerAgent.Singleton.TheCardIDtoCardCountMap.ContainsKey(cardIndex)) {
					if (LobbyPlayerAgent.Singleton.GetAvailableCardCount(cardIndex) < _requiredMaterialCount[i]) {
						_canCraft = false;
						Materials[i].GetComponent<UIWidget>().alpha = 0.5f;
						Materials[i].UpdateStackSize(_requiredMaterialCount[i]);
					} else {
						Materials[i].GetComponent<UIWidget>().alpha = 1f;
						Materials[i].UpdateStackSize(_requiredMaterialCount[i]);
					}
				} else {
					// A material the player has never owned also blocks crafting, but its slot
					// keeps whatever alpha it had before.
					_canCraft = false;	
				}
			}
		} catch (NullReferenceException e) {
			_canCraft = false;
			Debug.LogError("exception " + e.Data);	
		}

		// The gold check is skipped while no profile has arrived, so _canCraft stays as the
		// material checks left it.
		if (LobbyPlayerAgent.Singleton.TheProfileCmd != null && _requiredCost > LobbyPlayerAgent.Singleton.TheProfileCmd.Money.Data) {
			_canCraft = false;
			GoldAmountLabel.text = "[ff0000]"+_requiredCost.ToString()+"[-]";
		} else {
			GoldAmountLabel.text = _requiredCost.ToString();
		}

		// The product is dimmed to 0.5 alpha when any check failed.
		UIWidget productWidget = Product.GetComponent<UIWidget>();
		if (_canCraft) {
			productWidget.alpha = 1f;	
		} else {
			productWidget.alpha = 0.5f;
		}
	}
}
