/*
 * Renders one card slot outside a match. Clear hides the slot by setting alpha to zero and marks
 * it unavailable. SetCardDisplay makes it visible, records the card and fills in the mana cost,
 * avatar sprite, element border and rarity decorations. The rarity sprite tables are static and
 * filled by the first Start to run, so RaritySetup depends on some slot's Start having run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OutGameCardSlot : MonoBehaviour 
{
	[SerializeField]
	UISprite CardAvatar;
	
	[SerializeField]
	UILabel ManaCost;

	[SerializeField]
	UILabel Stack;
	
	[SerializeField]
	UISprite CardElementBorder;
	
	// Rarity
	[SerializeField]
	UISprite RarityBackground;
	
	[SerializeField]
	UISprite RarityTopGroup;
	
	[SerializeField]
	UISprite RaritySprite;
	
	[SerializeField]
	UISprite RarityBottom;
	
	[SerializeField]
	UISprite RarityBorder;
	
	[SerializeField]
	UISprite RarityUltraBorder;
	
	public bool IsAvailable {get; set;}
	/// <summary>
	/// CardRarityList is indexed by the numeric rarity minus two, and the background list by the
	/// numeric rarity itself, so that value must be 0 to 4.
	/// </summary>
	private static string[] CardRarityList;
	private static string[] CardRarityBackgroundList;
	
	// Use this for initialization
	void Awake () 
	{
		Clear();
	}
	
	void Start () 
	{
		if(CardRarityList == null)
		{
			CardRarityList = new string[3];
			CardRarityList[0] = "ucd_card_R";
			CardRarityList[1] = "ucd_card_UR";
			CardRarityList[2] = "ucd_card_SR";
		}
		
		if(CardRarityBackgroundList == null)
		{
			CardRarityBackgroundList = new string[5];
			CardRarityBackgroundList[0] = "ucd_card_bg_C";
			CardRarityBackgroundList[1] = "ucd_card_bg_C";
			CardRarityBackgroundList[2] = "ucd_card_bg_R";
			CardRarityBackgroundList[3] = "ucd_card_bg_UR";
			CardRarityBackgroundList[4] = "ucd_card_bg_SR";
		}
	}
	
	public void Clear()
	{
		var uit = GetComponent<UIWidget>();
		uit.alpha = 0;
		
		IsAvailable = false;
	}
	
	public void UpdateStackSize(int size)
	{
		Stack.text = size.ToString();
	}
	
	public int GetCurrentStackSize()
	{
		// Reads the count back from the label text; int.Parse throws if the text is not an
		// integer, for example before UpdateStackSize has set it.
		return (int.Parse(Stack.text));
	}
public CardBase LastSetCardBase {get; set;}
	public void SetCardDisplay(CardBase cb)
	{
		var uit = GetComponent<UIWidget>();
		uit.alpha = 1;
		
		IsAvailable = true;
		LastSetCardBase = cb;
		if(ManaCost != null)
		{
			ManaCost.text = cb.CardCost.ToString();
		}
		
		
		if(CardAvatar != null)
		{
			CardAvatar.spriteName = SpriteManager.Singleton.GetInGameCardSpriteName(cb);
		}
		
		// Only Unit and Effect cards change the border; any other type or element keeps the
		// previous sprite. The element checks are separate ifs, but at most one can match.
		if(CardElementBorder != null)
		{
			if(cb.TheCardType == CardType.Unit)
			{
				if(cb.TheCardElement == ElementEnum.Neutral)
				{
					CardElementBorder.spriteName = "ucd_card_base_neutral";
				}
				if(cb.TheCardElement == ElementEnum.Fire)
				{
					CardElementBorder.spriteName = "ucd_card_base_Fire";
				}
				if(cb.TheCardElement == ElementEnum.Water)
				{
					CardElementBorder.spriteName = "ucd_card_base_Water";
				}
				if(cb.TheCardElement == ElementEnum.Earth)
				{
					CardElementBorder.spriteName = "ucd_card_base_Earth";
				}
				if(cb.TheCardElement == ElementEnum.Dark)
				{
					CardElementBorder.spriteName = "ucd_card_base_Dark";
				}
				if(cb.TheCardElement == ElementEnum.Light)
				{
					CardElementBorder.spriteName = "ucd_card_base_Light";
				}
			}
			else if(cb.TheCardType == CardType.Effect)
			{
				if(cb.TheCardElement == ElementEnum.Neutral)
				{
					CardElementBorder.spriteName = "ucd_card_base_neutral_effect";
				}
				if(cb.TheCardElement == ElementEnum.Fire)
				{
					CardElementBorder.spriteName = "ucd_card_base_Fire_effect";
				}
				if(cb.TheCardElement == ElementEnum.Water)
				{
					CardElementBorder.spriteName = "ucd_card_base_Water_effect";
				}
				if(cb.TheCardElement == ElementEnum.Earth)
				{
					CardElementBorder.spriteName = "ucd_card_base_Earth_effect";
				}
				if(cb.TheCardElement == ElementEnum.Dark)
				{
					CardElementBorder.spriteName = "ucd_card_base_Dark_effect";
				}
				if(cb.TheCardElement == ElementEnum.Light)
				{
					CardElementBorder.spriteName = "ucd_card_base_Light_effect";
				}
			}
		}
		
		RaritySetup(cb);
	}
	
	/// <summary>
	/// Turns all decorations off, then enables them cumulatively by numeric rarity. 0 adds a border
	/// only for effect cards. 1 or more adds a type border. Above 1 adds the top group and
	/// CardRarityList[value - 2], above 2 the bottom, and above 3 the ultra border. Example: 3
	/// shows the border, CardRarityList[1], the top group and the bottom.
	/// </summary>
	void RaritySetup(CardBase cb)
	{
		int rarityIndex = (int)(cb.TheRarity);
		RarityBackground.spriteName = CardRarityBackgroundList[rarityIndex];
		RarityUltraBorder.gameObject.SetActive(false);
		RaritySprite.gameObject.SetActive(false);
		RarityTopGroup.gameObject.SetActive(false);
		RarityBottom.gameObject.SetActive(false);
		RarityBorder.gameObject.SetActive(false);
		
		if((rarityIndex == 0) && (cb.TheCardType == CardType.Effect))
		{
			RarityBorder.gameObject.SetActive(true);
			RarityBorder.spriteName = "ucd_card_border_effect_common";
		}
		if(rarityIndex >= 1)
		{
			RarityBorder.gameObject.SetActive(true);
			if(cb.TheCardType == CardType.Unit)
			{
				RarityBorder.spriteName = "ucd_card_border_unit";
			}
			else if(cb.TheCardType == CardType.Effect)
			{
				RarityBorder.spriteName = "ucd_card_border_effect";
			}
		}
		
		
		if(rarityIndex > 1)
		{
			RaritySprite.spriteName = CardRarityList[rarityIndex - 2];
			
			RaritySprite.gameObject.SetActive(true);
			RarityTopGroup.gameObject.SetActive(true);
			
		}
		if(rarityIndex > 2)
		{
			RarityBottom.gameObject.SetActive(true);
		}
		if(rarityIndex > 3)
		{
			RarityUltraBorder.gameObject.SetActive(true);
			if(cb.TheCardType == CardType.Unit)
			{
				RarityUltraBorder.spriteName = "ucd_card_border_unit";
			}
			else if(cb.TheCardType == CardType.Effect)
			{
				RarityUltraBorder.spriteName = "ucd_card_border_effect";
			}
			
		}
		
	}
}
