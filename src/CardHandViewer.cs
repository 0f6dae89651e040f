/*
 * Adds drawn cards to a CardHand's list, moves its selection around that list with wrap-around,
 * and starts the use of the selected card. Changes to the hand or selection end with a
 * CardVisualManager redraw. Using a card first checks mana and the formation cap, then hands a
 * UseCardCmd to TargetingManager.
 */
using UnityEngine;

public class CardHandViewer
{
	private CardHand TheCardHand;
	public CardHandViewer(GameObject gameObject, CardHand cardHand)
	{
		TheCardHand = cardHand;
	}

	public void DrawCard(CardInstanceProperty cip)
	{
		// The content is looked up by id and stored on the card itself; a failed lookup is only
		// logged, and the card is still added with null content.
		int cardId = cip.mCardId.Data;
		cip.TheCardContent = CardObjectManager.Singleton.GetCardContent((ushort)cardId);
		if (cip.TheCardContent == null) 
		{
			Debug.LogError("Assign content failed. fixme" + cardId);
		}

		// Always hold champion card in first slot, because of CardHandAgent.
		if (cip.IsChampionCard())
		{
			TheCardHand.CardsInHand.Insert(0, cip); 
		}
		else
		{
			TheCardHand.CardsInHand.Add(cip);
		}

		// The first card drawn into a hand that has no selection becomes the selected one.
		if (TheCardHand.SelectedCard == null)
		{
			TheCardHand.SelectedCard = cip;
		}

		UpdateCardImage();
	}

	public void UpdateCardImage()
	{
		CardVisualManager.Singleton.UpdateCardVisual();
	}


	public void CardSelectionAnimation( ShiftSelection shift)
	{
		// With zero or one card there is nothing to move to, so the method returns without
		// refreshing visuals.
		if ( TheCardHand.CardsInHand.Count == 1 || TheCardHand.CardsInHand.Count == 0 )
		{
			return;
		}
		if (shift != ShiftSelection.Zero)
		{
			CardInstanceProperty cardSelected = TheCardHand.SelectedCard;
			CardInstanceProperty cardToBeSelected;	// Communicating with Card Visual Object
			int currentSelectedItemOrder = TheCardHand.CardsInHand.IndexOf(cardSelected);
			int shiftIndex = currentSelectedItemOrder + (int)shift;
			int numCards = TheCardHand.CardsInHand.Count;
			
			// Adding the count before the modulus wraps a negative index: with 5 cards, index 0
			// and a shift of -1 give (-1 + 5) % 5 = 4, the last card.
			shiftIndex = (shiftIndex + numCards) % numCards; // positive modulus
			
			cardToBeSelected = TheCardHand.CardsInHand[shiftIndex];
			TheCardHand.SelectedCard = cardToBeSelected; // Actual Game Engine Data
		}
		
		CardVisualManager.Singleton.UpdateCardVisual();
	}




	public void ConfirmTargeting()
	{
		CardBase card =  TheCardHand.SelectedCard.TheCardContent;
		float manaCost = card.CardCost;
		Army army =  ClientManager.Singleton.ArmyInControl;
		// A null army also falls into the else branch and is reported as insufficient mana.
		if (army !=null && army.CurrentMana >= manaCost)
		{
			GameObject skillPrefab = card.CardSkill;
			if (skillPrefab != null)
			{
				SkillConfiguration skillConfiguration = skillPrefab.GetComponent(typeof(SkillConfiguration)) as SkillConfiguration;
				if (skillConfiguration != null )
				{
					Targeting targeting = skillConfiguration.SkillTarget;

					// Check RTS Game Formation Limit Exceed
					if (FormationPortraitHUDAgentManager.Singleton.GetElementCount() >= 8 && IsSkillSummoningFormation(skillPrefab))
					{
						MessageCenter.Singleton.Log("Cannot exceed 8 formations!");
						return;
					}

					UseCardCmd useCard = new UseCardCmd();
					useCard.mIndex.Data = TheCardHand.SelectedCard.mIndex.Data;
					// Targeting runs as a coroutine on the CardHand, and the visuals switch to the
					// using state at once, without waiting for a target.
					TheCardHand.StartCoroutine(TargetingManager.Singleton.RequestTarget(useCard, targeting, skillConfiguration.HelperRange, skillConfiguration.HighlightTargets, null));

					CardVisualManager.Singleton.ToUseSelectedCard();
				}
			}
		}
		else
		{
			ReturnCodeManager.Singleton.LogReturnCode(ReturnCodeEnum.Card_Cost_Insufficient);
			Debug.Log("Not Enough Mana. Using Card Cancelled");
		}
	}

	private bool IsSkillSummoningFormation(GameObject skillPrefab)
	{
		// Inactive children are searched too; any summon of a non-building actor, or any duplicate
		// effect at all, counts as adding a formation.
		EFFECT_SUMMON_UNIT[] summonEffects = skillPrefab.GetComponentsInChildren<EFFECT_SUMMON_UNIT>(true);
		if (summonEffects != null &&
		    summonEffects.Length != 0)
		{
			for (int i = 0; i < summonEffects.Length; ++i)
			{
				if (CardBase.IsBuildingActor(summonEffects[i].ActorType) == false)
				{
					return true;
				}
			}
		}

		EFFECT_DUPLICATE[] duplicateEffects = skillPrefab.GetComponentsInChildren<EFFECT_DUPLICATE>(true);
		if (duplicateEffects != null &&
		    duplicateEffects.Length != 0)
		{
			return true;
		}

		return false;
	}
}
