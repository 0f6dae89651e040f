/*
 * Holds the inspector-configured card catalog and serves it through a static Singleton. Awake
 * links each config and its CardBase in both directions. On the server or the Card application, it
 * also gathers cards with positive gacha weights and sums those weights. Card IDs map to array
 * slots as ID minus one. A weighted gacha pick subtracts weights in list order until the roll is
 * used up, and RandomGachaOption builds a four-card result from one weighted pick and three
 * uniform picks. Editor context-menu methods fill default weights and compute displayed
 * probabilities.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class CardCarftElement
{
	public GameObject RecipeCard;
	public int Number;
	/// <summary>
	/// Looks the component up on RecipeCard on every access rather than caching it.
	/// </summary>
	public CardBase TheRecipeCardBase {get { return RecipeCard.GetComponent<CardBase>();}}
}
[Serializable]
public class DropRate
{
	public int Weight;
	/// <summary>
	/// Written by ComputeProbability as this entry's weight divided by the pool's total weight.
	/// </summary>
	[ReadOnlyAttribute] public float OverallProbability;
}

[Serializable]
public class CardInstanceConfig 
{
	public GameObject Card;
	public CardCarftElement[] CraftElements;
	public int CraftCost;
	public DropRate NormalGachaDropRate;
	public DropRate PremiumGachaDropRate;
	public string DeckSprite = "dc_default";
	public string TableSprite = "uig_card_avatar_default";
	public string PortraitSprite = "uig_unit_avatar_default";
	
	public CardBase TheCardBase {get;set;}
	
	/// <summary>
	/// An empty CraftElements array means not craftable, so the GetRequired methods return null or
	/// 0 for that card.
	/// </summary>
	public bool IsCraftable()
	{
		return CraftElements.Length > 0;
	}
}

public class CardObjectManager : MonoBehaviour 
{
	public CardInstanceConfig[] Cards;
	public int NormalGachaCost;
	public int PremiumGachaCost;
	
	/// <summary>
	/// Assigned in Awake, so the most recently awakened manager is the one every caller reaches.
	/// </summary>
	public static CardObjectManager Singleton = null;
	
	/// <summary>
	/// Filled only in Awake and only on the server or Card application; elsewhere they stay empty,
	/// so weighted picks return 1.
	/// </summary>
	private List<CardInstanceConfig> CardsWithNormalWeight = new List<CardInstanceConfig>();
	private List<CardInstanceConfig> CardsWithPremiumWeight = new List<CardInstanceConfig>();
	
	void Awake()
	{
		Singleton = this;
		for(int i=0; i<Cards.Length; ++i)
		{
			CardInstanceConfig cic = Cards[i];
			// Each Card must carry a CardBase; the back-link TheSpriteConfig lets card code reach
			// this entry's sprite names.
			cic.TheCardBase = cic.Card.GetComponent<CardBase>();
			cic.TheCardBase.TheSpriteConfig = cic;
		}
		
		// Totals start at 0 and are summed from positive weights only, matching the cards added to
		// the two lists.
		if(GameUtil.IsServer() || GameUtil.TheApplication == ApplicationEnum.Card)
		{
			for(int i=0; i<Cards.Length; ++i)
			{
				if(Cards[i].NormalGachaDropRate.Weight > 0)
				{
					_totalNormalWeight += Cards[i].NormalGachaDropRate.Weight;
					CardsWithNormalWeight.Add(Cards[i]);
				}
				if(Cards[i].PremiumGachaDropRate.Weight > 0)
				{
					_totalPremiumWeight += Cards[i].PremiumGachaDropRate.Weight;
					CardsWithPremiumWeight.Add(Cards[i]);
				}
			}
		}
	}
	
	/// <summary>
	/// Cache of card content by ID, filled lazily by GetCardContent.
	/// </summary>
	Dictionary<ushort, CardBase> IdToCardContent = new Dictionary<ushort, CardBase>();
	
	/// <summary>
	/// Returns the cached CardBase if present, otherwise reads it from the catalog slot and caches
	/// it. IDs are 1-based: ID 3 reads Cards[2].
	/// </summary>
	internal CardBase GetCardContent (ushort cardId)
	{
		CardBase cb = null;
		IdToCardContent.TryGetValue(cardId, out cb);
		if(cb != null)
			return cb;
		
		GameObject go = LoadCard(cardId);
		
		cb = go.GetComponent<CardBase>();
		IdToCardContent.Add(cardId, cb);
		return cb;
	}
	
	private GameObject LoadCard (ushort cardId)
	{
		return Cards[cardId - 1].Card;
	}
	
#region crafting

	public CardCarftElement[] GetRequiredCraftingMaterials(ushort cardID)
	{
		// Valid IDs run from 1 to Cards.Length; an ID outside that range, or an uncraftable card,
		// yields null.
		if(cardID >= 1 && cardID <= Cards.Length && Cards[cardID - 1].IsCraftable())
		{
			return Cards[cardID - 1].CraftElements;
		}
		return null;
	}

	public int GetRequiredCraftCost(ushort cardID)
	{
		if(cardID >= 1 && cardID <= Cards.Length && Cards[cardID - 1].IsCraftable())
		{
			return Cards[cardID - 1].CraftCost;
		}
		return 0;
	}
#endregion

	/// <summary>
	/// Linear scan returning the first card whose unit type matches, or null if none does; relies
	/// on TheCardBase set in Awake.
	/// </summary>
	internal CardBase GetUnitCard(ActorEnum ae)
	{
		for(int i=0;i<Cards.Length;++i)
		{
			var ci = Cards[i];
			if(ci.TheCardBase.TheUnitType == ae)
			{
				return ci.TheCardBase;
			}
		}
		return null;
	}
	
	int _totalNormalWeight = 0;
	int _totalPremiumWeight = 0;
	/// <summary>
	/// Recomputes both totals over every card, then gives each positive weight its share. Example:
	/// weights 203, 147 and 125 total 475, so the first card shows 203/475 ≈ 0.427. Zero weights
	/// show 0.
	/// </summary>
	[ContextMenu("ComputeProbability")]
	public void ComputeProbability()
	{
		_totalNormalWeight = 0;
		_totalPremiumWeight = 0;
		for(int i=0; i<Cards.Length; ++i)
		{
			_totalNormalWeight += Cards[i].NormalGachaDropRate.Weight;
			_totalPremiumWeight += Cards[i].PremiumGachaDropRate.Weight;
		}
		for(int i=0; i<Cards.Length; ++i)
		{
			if(Cards[i].NormalGachaDropRate.Weight > 0)
			{
				Cards[i].NormalGachaDropRate.OverallProbability = (float)(Cards[i].NormalGachaDropRate.Weight) * 1.0f / _totalNormalWeight;
			}
			else
			{
				Cards[i].NormalGachaDropRate.OverallProbability = 0;
			}
			
			if(Cards[i].PremiumGachaDropRate.Weight > 0)
			{
				Cards[i].PremiumGachaDropRate.OverallProbability = (float)(Cards[i].PremiumGachaDropRate.Weight) * 1.0f / _totalPremiumWeight;
			}
			else
			{
				Cards[i].PremiumGachaDropRate.OverallProbability = 0;
			}
		}
	}
	
	/// <summary>
	/// Sets both gacha weights from each card's rarity and skips entries with no card or no
	/// CardBase. SuperRare gets 0 in both pools, so it is left out of both weighted lists. Rarities
	/// not in the switch keep their weights. Probabilities are not refreshed; ComputeProbability
	/// must be run afterwards.
	/// </summary>
	[ContextMenu("DefaultInitWeight")]
	public void DefaultInitWeight()
	{
		for(int i=0;i<Cards.Length;++i)
		{
			GameObject card = Cards[i].Card;
			if(card == null)
				continue;
			
			CardBase cb = card.GetComponent<CardBase>();
			if(cb == null)
				continue;
			
			switch(cb.TheRarity)
			{
			case CardRarity.Common: 
				Cards[i].NormalGachaDropRate.Weight = 203;
				Cards[i].PremiumGachaDropRate.Weight = 0;
				break;
			case CardRarity.Uncommon:
				Cards[i].NormalGachaDropRate.Weight = 147;
				Cards[i].PremiumGachaDropRate.Weight = 0;
				break;
			case CardRarity.Rare:
				Cards[i].NormalGachaDropRate.Weight = 125;
				Cards[i].PremiumGachaDropRate.Weight = 125;
				break;
			case CardRarity.UltraRare:
				Cards[i].NormalGachaDropRate.Weight = 0;
				Cards[i].PremiumGachaDropRate.Weight = 80;
				break;
			case CardRarity.SuperRare:
				Cards[i].NormalGachaDropRate.Weight = 0;
				Cards[i].PremiumGachaDropRate.Weight = 0;
				break;
			}
		}
	}
	
	/// <summary>
	/// Walks the normal list subtracting weights until the remainder reaches 0 or below. Example:
	/// weights 203, 147 and 125 with roll 300 give 97, then -50, so the second card is picked;
	/// rolls 1 to 203 pick the first. A roll above the sum, or an empty list, returns 1.
	/// </summary>
	public int GetNormalGachaCardID(int numberRolled)
	{
		int temp = numberRolled;
		
		for(int i=0; i<CardsWithNormalWeight.Count; ++i)
		{
			temp -= CardsWithNormalWeight[i].NormalGachaDropRate.Weight;
			if(temp <= 0)
			{
				return CardsWithNormalWeight[i].TheCardBase.CardId;
			}
		}
		
		return 1;
	}
	
	/// <summary>
	/// Same walk over the premium list and its premium weights, with the same return of 1 when no
	/// card is reached.
	/// </summary>
	public int GetPremiumGachaCardID(int numberRolled)
	{	
		int temp = numberRolled;
		
		for(int i=0; i<CardsWithPremiumWeight.Count; ++i)
		{
			temp -= CardsWithPremiumWeight[i].PremiumGachaDropRate.Weight;
			if(temp <= 0)
			{
				return CardsWithPremiumWeight[i].TheCardBase.CardId;
			}
		}
		
		return 1;
	}
	
	/// <summary>
	/// Uniform pick ignoring weights; the integer Random.Range excludes its maximum, so indexes run
	/// 0 to Count-1. Needs a non-empty list.
	/// </summary>
	public int GetRandomCardID(List<CardInstanceConfig> cardInstanceList)
	{
		int i = UnityEngine.Random.Range(0, cardInstanceList.Count);
		
		return cardInstanceList[i].TheCardBase.CardId;
	}
	
	/// <summary>
	/// Appends four IDs to cmd.mList: one weighted pick with a roll in 1..total inclusive, because
	/// the integer Random.Range upper bound is exclusive, then three uniform picks from the same
	/// pool. IDs are narrowed to byte. Any other gachaType adds nothing.
	/// </summary>
	internal void RandomGachaOption(GatchaCmd cmd, GachaType gachaType)
	{		
		switch(gachaType)
		{
		case GachaType.Normal:
			cmd.mList.Data.Add((byte)GetNormalGachaCardID(UnityEngine.Random.Range(1, _totalNormalWeight + 1)));
			cmd.mList.Data.Add((byte)GetRandomCardID(CardsWithNormalWeight));
			cmd.mList.Data.Add((byte)GetRandomCardID(CardsWithNormalWeight));
			cmd.mList.Data.Add((byte)GetRandomCardID(CardsWithNormalWeight));
			break;
		case GachaType.Premium:
			cmd.mList.Data.Add((byte)GetPremiumGachaCardID(UnityEngine.Random.Range(1, _totalPremiumWeight + 1)));
			cmd.mList.Data.Add((byte)GetRandomCardID(CardsWithPremiumWeight));
			cmd.mList.Data.Add((byte)GetRandomCardID(CardsWithPremiumWeight));
			cmd.mList.Data.Add((byte)GetRandomCardID(CardsWithPremiumWeight));
			break;
		}
	}
}
