/*
 * Keeps the local player's hand of card instances and the selected card, turns input into card
 * selection and use, and reacts to card state updates. ClientOnCardInstanceProperty takes each
 * update. An in-field cast close to the current game time plays an effect and a shout-out for any
 * army. After that, only updates for the controlled army, or with no army, change the hand, either
 * drawing through the viewer or removing through OnUseCardApproved. Every SelectedCard assignment
 * notifies CardVisualManager and MessageCenter, so removals, resets and clean-up all pass through
 * that setter.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardHand : MonoBehaviour {

    /// <summary>
    /// Set to true once a card use is confirmed from input; nothing in this class sets it back to
    /// false.
    /// </summary>
    public static bool UsingCardHand = false;
    public static CardHand Singleton = null;
    public int checkCount;
    public List<CardInstanceProperty> CardsInHand = new List<CardInstanceProperty>();
    CardInstanceProperty _selectedCard;
    /// <summary>
    /// The setter fires both notifications on each assignment, including null and re-assigning the
    /// same card.
    /// </summary>
    public CardInstanceProperty SelectedCard {
        get {
            return _selectedCard;
        }
        set {
            _selectedCard = value;
            CardVisualManager.Singleton.NotUsingCard();
            MessageCenter.Singleton.OnSelectCard(_selectedCard);
        }
    }

    public CardHandViewer _viewer { get; set; }
    ControllerConstraint _controller;
    /// <summary>
    /// Registers the static singleton and builds the viewer and input constraint that UpdateInput
    /// and the hand handlers rely on, so it must run before Update.
    /// </summary>
    void Awake() {
        Singleton = this;
        _viewer = new CardHandViewer(this.gameObject, this);
        _controller = new ControllerConstraint();
    }
    // Update is called once per frame
    void Update () { 
        UpdateInput();
    }

    // update input
    void UpdateInput() {
        // No card input is read while a targeting session is active.
        if(TargetingManager.Singleton.IsTargeting) {
            return;
        }
        // Card use checks that the portrait manager exists before reading it.
        if(CommandManager.Singleton.GetCommandDown("Use Card") && ClientManager.Singleton.ArmyInControl != null && SelectedCard != null && FormationPortraitHUDAgentManager.Singleton != null && !FormationPortraitHUDAgentManager.Singleton.UnitSelectionActive) {
			_viewer.ConfirmTargeting();
			UsingCardHand = true;
        }
        
        // Cycling cards needs the portrait manager, so without it the frame ends after the use
        // check.
        if(FormationPortraitHUDAgentManager.Singleton == null) {
            return;
        }
        if(!FormationPortraitHUDAgentManager.Singleton.UnitSelectionActive && _controller.SelectionAllowed && GameUtil.IsInGameControlAvailable) {

            // The two commands are tested independently, so pressing both in one frame plays a
            // left shift and then a right shift.
            if(CommandManager.Singleton.GetCommandDown("Previous Card")) {
                _viewer.CardSelectionAnimation(ShiftSelection.Left);
            } if(CommandManager.Singleton.GetCommandDown("Next Card")) {
                _viewer.CardSelectionAnimation(ShiftSelection.Right);
            }
            
        }
    }




    // use card
    void OnUseCardApproved(CardInstanceProperty card) {
        // Champion cards stay in the hand when used, and only other cards are removed. If the
        // removed card was selected, selection moves to the card that took its slot or to the new
        // last card: removing index 2 from three cards leaves two, and Mathf.Min(2, 1) picks index
        // 1.
        if(card.IsChampionCard() == false) {
            int removedIndex = CardsInHand.IndexOf(card);
            CardsInHand.Remove(card);
            if(SelectedCard == card && removedIndex >= 0 && CardsInHand.Count > 0) {
                SelectedCard = CardsInHand[Mathf.Min(removedIndex, CardsInHand.Count - 1)];
            }
            // If the hand emptied, SelectedCard still points at the removed card, and
            // ResetSelectedCard finds it missing and sets null.
            ResetSelectedCard();
            _viewer.UpdateCardImage();
        }
    }

    // reset
    void ResetSelectedCard() {
        if(SelectedCard == null) {
            return;
        }
        // IndexOf returns -1 for a card no longer in the hand, which clears the selection. A card
        // still present is re-assigned to itself, so the setter's notifications fire again.
        int index = CardsInHand.IndexOf(SelectedCard);
        if(index >= CardsInHand.Count) {
            index = CardsInHand.Count - 1;
        }
        if(index < 0) {
            SelectedCard = null;
        }
        else {
            SelectedCard = CardsInHand[index];
        }
        _viewer.UpdateCardImage();
    }
    
    public void DisplayVisualEffect(CardInstanceProperty cip, GameObject fromArmy) {
        Debug.Log("DisplayVisualEffect for card effect");
        // The effect is placed at the target entity when the target id is nonzero and resolves to
        // an object. Otherwise it goes to the stored target position, unless that is Vector3.zero,
        // in which case the position GetVisualEffect returned is kept.
        CardBase content = CardObjectManager.Singleton.GetCardContent(cip.mCardId.Data);
        GameObject go = content.CardUseEffect;
        if(go) {
            GameObject casterObject = VisualEffectManager.Singleton.GetVisualEffect(go);
            GameUtil.AssignChildParent(casterObject, RootManager.Singleton.TheEffects);
            int targetId = cip.mTargetId.Data;
            Vector3 targetPosition = cip.mTargetPosition.Data;
            GameObject gameObjectById;
            if(targetId != 0) {
                gameObjectById = NetEntitySystem.Singleton.GetNetEntityGameObject(targetId);
            } else {
                gameObjectById = null;
            }

            if (gameObjectById) {
                casterObject.transform.position = gameObjectById.transform.position;
            } else if (targetPosition != Vector3.zero) {
                casterObject.transform.position = targetPosition;
            }
            VisualEffectManager.Singleton.EnableEffect(casterObject, true);
        }
    }

    public void OnMulliganCards() {
        _viewer.UpdateCardImage();

        // Every card is dropped, champion included, and the null selection still fires the
        // setter's notifications.
        CardsInHand.Clear();
        SelectedCard = null;
        _viewer.UpdateCardImage();
    }

    /// <summary>
    /// Returns the first champion card in the hand, or null, so in-field handling can tell whether
    /// a champion is already held.
    /// </summary>
    CardInstanceProperty GetChampionCard() {
        for(int i = 0; i < CardsInHand.Count; i++) {
            if(CardsInHand[i].IsChampionCard()) {
                return CardsInHand[i];
            }
        }
        return null;
    }
    internal void ClientOnCardInstanceProperty(CardInstanceProperty cip, ArmyPropertyConfigurator fromArmy) {
        CardStatus status = (CardStatus)cip.mCardStatus.Data;
        if(status == CardStatus.InField && fromArmy != null) {
            ushort rawCastTime = cip.mCastTime.Data;
            short rawTimeInfo = SystemPropertyConfigurator.Singleton.GetGameTime();
            // Subtracting as int keeps the unsigned cast time and signed game time from wrapping.
            // Cast time 100 with game time 103 gives -3, inside the window, so the effect and
            // shout-out play; with game time 110 the result is -10 and they are skipped.
            int timeDiff = rawCastTime - rawTimeInfo;
            if(timeDiff < 5 && timeDiff > -5) { //Would like to say, if we within 5 s of card cast time, then we know this is the correct time
                DisplayVisualEffect(cip, fromArmy.gameObject);
                HandleShoutOut(cip, fromArmy);
            }

        }
        // fromArmy is tested for null before it is dereferenced.
        if(fromArmy != null && ClientManager.Singleton.ArmyObjectInControl != fromArmy.gameObject) {
            return;
        }
        switch(status) {
            case CardStatus.MainDeck:
                //	This card is in the Deck;
                break;
            case CardStatus.InHand: {
                    _viewer.DrawCard(cip);
                }
                break;
            case CardStatus.InField: {
                    // An in-field champion card is drawn only when no champion is held yet.
                    // Otherwise the card goes to OnUseCardApproved, which ignores champion cards
                    // and removes any other card.
                    if(cip.IsChampionCard() && GetChampionCard() == null) {
                        _viewer.DrawCard(cip);
                    }
                    else {
                        OnUseCardApproved(cip);
                    }
                }
                break;
            case CardStatus.Graveyard:
                break;
            case CardStatus.Vanished:
                // Vanished cards leave the hand the same way used ones do.
                OnUseCardApproved(cip);
                //	This card is vanished. Not being used anymore;   
                break;
        }
    }
    /// <summary>
    /// Must determine whether this is currently visible 
    /// </summary>
    internal void HandleShoutOut(CardInstanceProperty cip, ArmyPropertyConfigurator fromArmy) {
        // A negative player index skips the shout-out entirely.
        int index = fromArmy.TheArmy.GetPlayerIndexInTeam();
        if(index >= 0) {
            CardBase theContent = CardObjectManager.Singleton.GetCardContent(cip.mCardId.Data);
            bool isFriendlyCard = fromArmy.TheArmy.TheTeam == ClientManager.Singleton.TeamInControl;
            if(!isFriendlyCard) { //only show enemy's cards if it's visible to local player
                if(theContent.TheCardType == CardType.Unit) { //Don't show any unit card until fix for teleportation.
                    return;
                }
                if(theContent.CardSkill == null) {
                    return;
                }
                // Enemy cards pass only when their skill has a SkillConfiguration. Positional
                // targets need a visible position, capture-point targets are never shown and
                // untargeted skills always are. Any other target needs an existing entity at a
                // visible position.
                SkillConfiguration sc = theContent.CardSkill.GetComponent(typeof(SkillConfiguration)) as SkillConfiguration;
                if(sc == null) {
                    return;
                }
                //targeting state constrain here.
                switch(sc.SkillTarget) {
                    case Targeting.TARGET_POSITION_INFOW:
                    case Targeting.TARGET_POSITION:
                    case Targeting.TARGET_POSITION_AROUNDBASE:
                        //only need to check the position's visibility
                        if(FOWSystem.instance.IsVisible(cip.mTargetPosition.Data) == false) {
                            return;
                        }
                        break;
                    case Targeting.TARGET_FORT_SPAWNING_CAPTUREPOINT:
                        return;
                    case Targeting.TARGET_NONE:
                        break;
                    default: //anything targeting a unit
                        GameObject target = NetEntitySystem.Singleton.GetNetEntityGameObject(cip.mTargetId.Data);
                        if(target == null) {
                            return;
                        }
                        if(FOWSystem.instance.IsVisible(target.transform.position) == false) {
                            return;
                        }
                        break;
                }
            }
            // Friendly cards reach here with no visibility check. The card name is wrapped in a
            // colour tag from the card's element and closed with [-].
            var col = CardUIConfig.GetRGBColorString(theContent.TheCardElement);
            CardShoutOut.Singleton.ShoutOut(isFriendlyCard, index, fromArmy.TheArmy.CommanderName, fromArmy.TheArmy.CommanderName + " : [" + col + "]" + theContent.CardName + "[-]");
        }
    }

    internal void DisplaySkillVisualEffect(SkillInstanceProperty cip, GameObject go) {
        // The cip parameter is a skill instance whose id picks the skill object. That object's
        // configured visual effect, if any, is spawned from the prefab and played on go.
        GameObject skill = SkillManager.Singleton.GetSkillGameObject(cip.mSkillId.Data);
        if(skill == null) {
            Debug.Log("DisplaySkillVisualEffect not set properly. Ignore SKELETON ATM!");
            return;
        }
        SkillConfiguration sc = skill.GetComponent(typeof(SkillConfiguration)) as SkillConfiguration;
        if(sc.TheVisualEffect) {
            GameObject vfx = GameUtil.CreateGameObjectByPrefab(sc.TheVisualEffect);
            // go is the object to be played on
            // attach to the target
            EffectPlayerManager.Singleton.PlayEffectToTarget(vfx, go);
        }
    }

    public void CleanUp() {
        // Each card drops its content reference before the list is cleared, and the final null
        // selection fires the setter's notifications.
        for(int i = 0; i < CardsInHand.Count; i++) {
            CardInstanceProperty cip = CardsInHand[i];
            cip.TheCardContent = null;
        }
        CardsInHand.Clear();
        SelectedCard = null;
    }
}
