/*
 * Runs the server side of one player's card hand: card instances are filled from the database deck
 * summary or from a fixed test deck, a champion card is picked, and the opening hand is drawn at
 * random from a separate list of drawable cards. Client commands to use, mulligan, debug-draw or
 * step a card arrive as OnXxxCmd calls, which check the card index and status first and then
 * change it. Each card's stage is kept in its own mCardStatus byte. Delays such as redraws and
 * mulligan cooldown run as coroutines on the army's configurator component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//the agent of server, used per player
public class CardHandAgent {
    /// <summary>
    /// Seconds between using a non-champion card and drawing its replacement while the draw pile
    /// still has cards; also the debug-draw delay.
    /// </summary>
    public static int NextCardWaitTimeInS = 1;//how long  to draw the consumed card
    /// <summary>
    /// Replacement delay used instead when the draw pile is already empty at the moment a card is
    /// used.
    /// </summary>
    public static int ReshuffleDeckWaitTime = 10;//the time needed when card deck is empty, so need to reshuffle
    public static int CurrentAvailableCardsNo = 30;
    public static float ChampionCardCooldown = 60f;

    #region properties

    /// <summary>
    /// Source of ArmyNetId, read from the NetInfo component on the same GameObject.
    /// </summary>
    private NetInfo _netInfo;
    private ArmyPropertyConfigurator _pConfig;

    public GameObject gameObject;

    /// <summary>
    /// Every card instance the player owns. Setup writes each card's position into its mIndex, so
    /// client commands and DrawCardAtIndexAfterS can address a card by that index.
    /// </summary>
    public List<CardInstanceProperty> AllMyCards = new List<CardInstanceProperty>();//the basket

    /// <summary>
    /// The draw pile, a subset of AllMyCards. Cards leave it through SelectCard and
    /// AssignChampionCard, and come back through the refill in RandomDrawACard or a mulligan.
    /// </summary>
    public List<CardInstanceProperty> ServerCardsInDeck = new List<CardInstanceProperty>();//cards in deck

    private CardMulliganProperty _mulliganP;

    /// <summary>
    /// Raised after a card's effects and mana are applied, with the used card's definition.
    /// </summary>
    public event CardUsedEvent OnCardUsed;

    #endregion

    #region getters
    public Army TheArmy {
        get {
            return _pConfig.TheArmy;
        }
    }
    public int ArmyNetId {
        get { return _netInfo.NetId; }
    }
    #endregion

    #region callbacks and events
    /// <summary>
    /// Expects the GameObject to carry NetInfo and the configurator's property manager to hold a
    /// CardMulliganProperty, since both are read without null checks later.
    /// </summary>
    public CardHandAgent(GameObject obj, ArmyPropertyConfigurator pc) {
        _pConfig = pc;
        gameObject = obj;
        _netInfo = gameObject.GetComponent(typeof(NetInfo)) as NetInfo;
        _mulliganP = pc.ThePropertyManager.GetProperty(typeof(CardMulliganProperty)) as CardMulliganProperty;
    }

    #endregion

    /// <summary>
    /// Cards must be added before ServerConfigCard or GetPlayerSettingFromDB run, because both
    /// index AllMyCards directly and need at least as many entries as the deck has cards.
    /// </summary>
    internal void AddCardInitially(CardInstanceProperty c) {
        AllMyCards.Add(c);
    }

    /// <summary>
    /// Resets the mulligan quota. When no database is used, it also builds the test deck: card 0
    /// gets id 1 and every other card gets id 19. Each card is put in the draw pile, card 0 becomes
    /// the champion, and the rest of a five-card opening hand is drawn.
    /// </summary>
    public void ServerConfigCard() {
        _mulliganP.mMax.Data = 100; //maximum number of times to mulligan
        _mulliganP.mCurrent.Data = 0; //current number of times left to mulligan

        if(!Configuration.Singleton.ServerConnectToDB) {

            for(int i = 0; i < GameUtil.TotalDeckSize; i++) {
                CardInstanceProperty cip = AllMyCards[i];

                if(i == 0) {
                    cip.mCardId.Data = 1; //archer card for testing
                } else {
                    cip.mCardId.Data = 19; //portal card
                }

                cip.mIndex.Data = (byte)i;
                cip.mCardStatus.Data = (byte)CardStatus.InDeck;
                ResetCardProperties(cip);

                ServerCardsInDeck.Add(cip);
            }

            AssignChampionCard(AllMyCards[0]);//the archer card at index 0 is the champion, as from the database
            // The loop starts at 1 because the champion already fills one of the five hand slots,
            // so it makes four random draws.
            for(int i = 1; i < 5; i++) {//draw 5 card initially, the champion first
                RandomDrawACard();
            }
        }
    }

    /// <summary>
    /// Builds the deck from the summary's list of card kinds with copy counts and writes the cards
    /// into AllMyCards in order. A null summary is replaced by a default-constructed one. The first
    /// card whose type is Unit becomes the champion.
    /// </summary>
    internal void GetPlayerSettingFromDB(PlayerDBSummary pdbs) {
        Debug.LogError("GetPlayerSettingFromDB ");
        //Champion card must be card index 0 in the deck
        CardBase championCB = null;
        CardInstanceProperty championCIP = null;

        if(pdbs == null) {
            Debug.LogError("Assign default player db summary");
            pdbs = new PlayerDBSummary();
        }

        int cardKinds = pdbs._gameData.TheDeckAgent.CardIDCountList.Count;//get all kind of cards

        // Running position across all card kinds. For example, with counts 2 and 3, cards get
        // positions 0 to 4.
        int n = 0;
        for(int i = 0; i < cardKinds; i++) {
            CardIDCount cic = pdbs._gameData.TheDeckAgent.CardIDCountList[i];

            for(int j = 0; j < cic.count; j++, n++) {

                CardInstanceProperty cip = AllMyCards[n];

                cip.mCardId.Data = cic.cardId;
                cip.mIndex.Data = (byte)n;
                cip.mCardStatus.Data = (byte)CardStatus.InDeck;
                ResetCardProperties(cip);

                ServerCardsInDeck.Add(cip);

                // championCB is cleared again whenever the card it checked is not a Unit, so every
                // card is tested until a Unit turns up. For example, kinds (spell ×2, unit ×3)
                // make position 2 the champion.
                if(championCB == null) {
                    championCB = CardObjectManager.Singleton.GetCardContent(cip.mCardId.Data);
                    if(championCB.TheCardType == CardType.Unit) {
                        championCIP = cip;
                    } else {
                        championCB = null;
                    }
                }
            }//add card with same card id
        }

        // With a champion the hand gets four random draws, and without one it gets five, so the
        // opening hand always has five cards.
        int initialDraw = 0;
        // assign champion card and draw a card
        if(championCB != null) {
            AssignChampionCard(championCIP);
            initialDraw = 1;
        }

        for(int i = initialDraw; i < 5; i++) {
            RandomDrawACard();
        }
    }

    /// <summary>
    /// Moves the drawable card at idx from the draw pile into the hand; idx is a position in
    /// ServerCardsInDeck, not in AllMyCards.
    /// </summary>
    private void SelectCard(int idx) {
        CardInstanceProperty cip = ServerCardsInDeck[idx];
        ServerCardsInDeck.RemoveAt(idx);
        cip.mCardStatus.Data = (byte)CardStatus.InHand;
    }

    /// <summary>
    /// If the pile is empty, it is refilled with every card that is not in hand, not held for the
    /// client and not the champion, keeping that card's current status. It then draws one card
    /// uniformly.
    /// </summary>
    public void RandomDrawACard() {
        if(ServerCardsInDeck.Count == 0) {
            //shuffle only if there are cards available; the champion and cards sent to the client come back to the hand by themselves
            for(int i = 0; i < AllMyCards.Count; i++) {
                if(AllMyCards[i].mCardStatus.Data != (byte)CardStatus.InHand && AllMyCards[i].mCardStatus.Data != (byte)CardStatus.SentToClient && !AllMyCards[i].IsChampionCard()) {
                    ServerCardsInDeck.Add(AllMyCards[i]);
                }
            }
        }

        // The integer Random.Range excludes its maximum, so with 3 cards in the pile idx is 0, 1
        // or 2. At least one card must be drawable after the refill.
        int idx = UnityEngine.Random.Range(0, ServerCardsInDeck.Count);
        SelectCard(idx);
    }

    /// <summary>
    /// Restores cost and, when the skill has a SkillConfiguration, targeting from the card
    /// definition, and drops any lifespan override. Card instances therefore begin again from their
    /// definition after setup, use or a debug id change.
    /// </summary>
    private void ResetCardProperties(CardInstanceProperty cip) {

        CardBase cb = CardObjectManager.Singleton.GetCardContent(cip.mCardId.Data);

        cip.mCardCost.Data = (byte)cb.CardCost;
        SkillConfiguration sconfig = cb.CardSkill.GetComponent<SkillConfiguration>();

        if(sconfig != null) {
            cip.mTargeting.Data = (byte)sconfig.SkillTarget;
        }

        cip.AlteredLifespan = null;
    }

    //this function need to modify when having serveral champions
    private void AssignChampionCard(CardInstanceProperty chipInstanceProp) {
        // Sets the champion flag as the value 1 rather than a bool, takes the card out of the draw
        // pile and puts it in hand, where draw-pile refills and mulligans never touch it.
        chipInstanceProp.mIsChampionCard.Data = 1;//use 1 for ts, for boolean cannot get typeof(obj).tostring={Boolean}

        ServerCardsInDeck.Remove(chipInstanceProp);
        chipInstanceProp.mCardStatus.Data = (byte)CardStatus.InHand;  //champion is always inhand
    }

    //only called during gameplay, no deal with status
    internal void OnCardMulliganCmd(CardMulliganCmd cmd) {

        // mCurrent rises by one per mulligan, and the quota is spent once it equals mMax. This
        // rejection sends no return code, unlike the cooldown case below.
        if(_mulliganP.mMax.Data == _mulliganP.mCurrent.Data) {
            Debug.Log("All mulligan chance used!");
            return;
        }

        if(_mulliganP.CoolDownTime > 0) {
            Debug.Log("mulligan skill cooling down!");
            cmd.TheNetWork.SendReturnCode(0);//for client side to react
            return;
        }

        Debug.Log("use mulligan " + ArmyNetId);
        _mulliganP.mCurrent.Data++;

        int returned = 0;
        // Every non-champion card in hand goes back to the draw pile as InDeck, and is counted.
        for(int i = 0; i < AllMyCards.Count; i++) {
            CardInstanceProperty cipCheck = AllMyCards[i];
            if(cipCheck.mCardStatus.Data == (byte)CardStatus.InHand && !cipCheck.IsChampionCard()) {//champion is always inhand
                cipCheck.mCardStatus.Data = (byte)CardStatus.InDeck; //avail for drawing again into cardindeck
                ServerCardsInDeck.Add(cipCheck);
                returned++;
            }
        }
        // Draws as many cards as were returned, so a hand of five with a champion returns and
        // redraws four. Returned cards can be drawn again.
        for(int i = 0; i < returned; i++) {
            RandomDrawACard();
        }

        // Setting the cooldown here blocks a second mulligan before the coroutine's first frame
        // runs.
        _mulliganP.CoolDownTime = 10f;

        _pConfig.StartCoroutine(CoolDownMulligan(10f));
    }

    # region mulligan
    //skill of mullgan in CardMulliganSkill
    IEnumerator CoolDownMulligan(float coolTime) {

        _mulliganP.CoolDownTime = 10f;

        // Counts down by the frame time each frame, so the cooldown check above passes again once
        // it reaches zero or below.
        while(_mulliganP.CoolDownTime > 0) {
            _mulliganP.CoolDownTime -= Time.deltaTime;
            yield return null;
        }
        Debug.Log("_mulliganP cool down finished ");
    }
    #endregion

    /// <summary>
    /// Checks the index and InHand status, then charges mana; without enough mana the client gets
    /// return code 1 and nothing changes. After that it applies effects, refreshes the card,
    /// records the use and marks the card Used.
    /// </summary>
    internal void OnUseCardCmd(UseCardCmd cmd) {
        int idx = cmd.mIndex.Data;
        if(idx < 0 || idx >= AllMyCards.Count) {
            Debug.Log("The card index is out of range. Cannot use");
            return;
        }
        CardInstanceProperty cip = AllMyCards[idx];

        CardStatus currentStatus = (CardStatus)cip.mCardStatus.Data;

        if(currentStatus != CardStatus.InHand) {
            Debug.Log("The card status is not inhand. Cannot use");
            return;
        }

        UseCardTask uct = new UseCardTask();

        bool managoodForUse = DeductMana(cip, uct);//for fixedprice card, need to deduct  mana here

        if(managoodForUse == false) {
            cmd.TheNetWork.SendReturnCode(1); // 1 for mana insufficient
            return;
        }

        // Must come before ResetCardProperties, which clears AlteredLifespan after ApplyEffect has
        // copied it into the task.
        ApplyEffect(uct, cip, cmd);

        ResetCardProperties(cip);

        UpdateClientVisualEffect(cip, cmd);

        CardBase cb = CardObjectManager.Singleton.GetCardContent(cip.mCardId.Data);

        this.TheArmy.TheConfig.UsedACard(cb);

        if(OnCardUsed != null) {
            OnCardUsed(cb);
        }

        cip.mCardStatus.Data = (byte)CardStatus.Used;//card in used state until tweenfinished in clientcardhandagent 

        // The choice of delay depends on whether the draw pile is empty right now. The champion
        // gets no replacement and instead starts CooldownChampion by name, so
        // ResetChampionCooldown can stop it by the same name.
        if(!cip.IsChampionCard()) {
            if(ServerCardsInDeck.Count <= 0) {
                _pConfig.StartCoroutine(GetNewCardAfterS(ReshuffleDeckWaitTime, cip));
            } else {
                _pConfig.StartCoroutine(GetNewCardAfterS(NextCardWaitTimeInS, cip));
            }
        } else {
            //start cooldown of champion cart, but total duration = cooldown + cardcast
            _pConfig.StartCoroutine("CooldownChampion");
        }
    }

    /// <summary>
    /// After the delay, a card whose skill holds an EFFECT_CARDREPLACE, found even on inactive
    /// children, lets the first such effect decide the replacement. Otherwise one random card is
    /// drawn.
    /// </summary>
    IEnumerator GetNewCardAfterS(int s, CardInstanceProperty cardUsed) {
        yield return new WaitForSeconds(s);
        CardBase cb = CardObjectManager.Singleton.GetCardContent(cardUsed.mCardId.Data);
        EFFECT_CARDREPLACE[] cardReplaceEffect = cb.CardSkill.GetComponentsInChildren<EFFECT_CARDREPLACE>(true);
        if(cardReplaceEffect.Length > 0) {
            cardReplaceEffect[0].ApplyEffect(this);
        } else {
            RandomDrawACard();
        }
    }

    /// <summary>
    /// Copies the cast's target id, position and game time onto the card, with the time cut to
    /// ushort, so the client can show where and when it was cast.
    /// </summary>
    private void UpdateClientVisualEffect(CardInstanceProperty cip, UseCardCmd cmd) {
        cip.mTargetId.Data = (ushort)cmd.mTarget.Data;
        cip.mTargetPosition.Data = cmd.mPosition.Data;
        cip.mCastTime.Data = (ushort)SystemPropertyConfigurator.Singleton.GetGameTime();
    }

    /// <summary>
    /// Fills the task from the command and the army, passes on any lifespan override and tags the
    /// element. It then runs every CardEffect and CardInHandMod in the skill hierarchy, starts the
    /// card's own server coroutine, and finally calls the skill's SkillConfiguration.
    /// </summary>
    private void ApplyEffect(UseCardTask uct, CardInstanceProperty cip, UseCardCmd cmd) {
        uct.TheServerSlot = cmd.TheServerSlot;

        uct.TheTeam = TheArmy.TheTeam;

        uct.targetId = cmd.mTarget.Data;
        uct.pos = cmd.mPosition.Data;

        uct.ArmyNetID = TheArmy.ArmyNetId;
        uct.SourceNetID = uct.ArmyNetID;

        if(cip.AlteredLifespan != null) {
            uct.AlteredLifespan = cip.AlteredLifespan.Value;
        }

        CardBase cb = CardObjectManager.Singleton.GetCardContent(cip.mCardId.Data);

        SkillManager.Singleton.ConfigCardSkillID(cb, cip.mCardId.Data); //caching for quick lookup

        uct.SourceElement = cb.TheCardElement;

        CardEffect[] cds = cb.CardSkill.GetComponentsInChildren<CardEffect>(true);
        //because one card can have mulitple skills/effects (e.g champion manafont has two buff effects)
        for(int i = 0; i < cds.Length; i++) {
            cds[i].ApplyEffect(this, cip.IsChampionCard());
        }
        // The card being used still has InHand status here, so the mods also touch it, but
        // ResetCardProperties in OnUseCardCmd then restores it from its definition.
        CardInHandMod[] mods = cb.CardSkill.GetComponentsInChildren<CardInHandMod>(true);
        for(int i = 0; i < AllMyCards.Count; i++) {
            if(AllMyCards[i].mCardStatus.Data == (byte)CardStatus.InHand) {
                for(int j = 0; j < mods.Length; j++) {
                    mods[j].ApplyEffect(AllMyCards[i]);
                }
            }
        }
        _pConfig.StartCoroutine(cb.ServerApplyEffect(uct));

        GameObject go = cb.CardSkill;

        if(go) {
            Debug.Log("SkillObj name " + go.name);

            SkillConfiguration sc = go.GetComponent(typeof(SkillConfiguration)) as SkillConfiguration;

            sc.ServerApplyEffect(uct);
        }
    }

    /// <summary>
    /// Returns false and changes nothing if current mana cannot cover the cost. Otherwise it
    /// deducts the mana, with a flag that tells persistent cards from non-persistent ones, and
    /// registers the task with the army.
    /// </summary>
    private bool DeductMana(CardInstanceProperty cip, UseCardTask uct) {

        //1) Deduct current mana
        CardBase cb = CardObjectManager.Singleton.GetCardContent(cip.mCardId.Data);
        // Mana is the card cost times 100, so a cost of 3 needs 300. Costs are stored from a byte,
        // so even 255 gives 25500, which still fits the short casts below.
        float manaRequired = cip.mCardCost.Data * 100f;
        float lockDuation = cb.CardCostDuration;

        if(lockDuation == 0) {
            lockDuation = 10;
        }

        Debug.Log("Use this Card require mana " + manaRequired);
        ArmyPropertyConfigurator ap = this._pConfig;

        //2) check insufficient mana
        if(ap.CurrentMana - manaRequired < 0) {
            Debug.LogWarning("Insufficient mana to use card");
            return false;
        }
        Debug.Log("manaLockDuration = " + lockDuation);
        // The task's lock duration is set to a fixed 20; the card's duration computed above is
        // only logged.
        uct.ManaLockDuration = 20;
        uct.ManaReturned = 0;
        uct.ElapsedTime = 0;
        uct.ManaLockValue = (short)manaRequired;

        // A card counts as persistent when its definition's GameObject has an EFFECT_SUMMON_UNIT
        // component, and this decides the last argument passed to DeductCurrentManaOnUseCard.
        if(cb.GetComponent(typeof(EFFECT_SUMMON_UNIT)) as EFFECT_SUMMON_UNIT == null) {
            //4) Non persistent
            Debug.Log("Non-persistent card detected : ");

            ap.DeductCurrentManaOnUseCard((short)manaRequired, cb, uct, true);

        } else {
            //3) Persistent

            Debug.Log("Persistent card detected : ");
            ap.DeductCurrentManaOnUseCard((short)manaRequired, cb, uct, false);
        }

        ap.AddUseCardTask(uct);

        return true;
    }

    internal void OnPutCardInHandCmd(PutCardInHandCmd cmd) {
        int idx = cmd.mIndex.Data;
        if(idx < 0 || idx >= AllMyCards.Count) {
            Debug.Log("The card index is out of range. Cannot PutCardInHandCmd");
            return;
        }
        CardInstanceProperty cip = AllMyCards[idx];

        CardStatus currentStatus = (CardStatus)cip.mCardStatus.Data;

        // This relies on the CardStatus numbering: any status at or above InHand is refused, and a
        // lower one moves up by exactly one step per command.
        if((int)currentStatus >= (int)CardStatus.InHand) {
            Debug.Log("The card status is not in main. Cannot PutCardInHandCmd");
            return;
        }
        cip.mCardStatus.Data++;
        Debug.Log("OnUseCardCmd: for testing purpose, I just increase the card status by 1");
    }

    public void OnCardMulliganProperty(NetProperty cmp) {
    }

    //used only for debugging
    internal void OnDebugDrawCardCmd(DebugDrawCardCmd cmd) {
        // For debugging, turns a non-champion card in hand into the card id sent in the command's
        // mIndex. It then hides that card as SentToClient, which also keeps draw-pile refills from
        // taking it, and hands it back after the debug delay.
        CardInstanceProperty cip = null;

        int useIdx = cmd.mUseIndex.Data;
        if(useIdx < 0 || useIdx >= AllMyCards.Count) {
            // no card at this index
            return;
        }

        CardInstanceProperty toUserCip = AllMyCards[useIdx];

        if(toUserCip.mCardStatus.Data == (byte)CardStatus.InHand && !toUserCip.IsChampionCard()) {
            cip = toUserCip;
            toUserCip.mCardStatus.Data = (byte)CardStatus.SentToClient;
        }

        if(cip == null) {
            // no card availble torequest
            return;
        }

        cip.mCardId.Data = cmd.mIndex.Data;
        ResetCardProperties(cip);

        // Passes the card's stored mIndex, which setup made equal to its position in AllMyCards.
        _pConfig.StartCoroutine(DrawCardAtIndexAfterS(NextCardWaitTimeInS, cip.mIndex.Data));
    }

    IEnumerator DrawCardAtIndexAfterS(int s, int index) {
        yield return new WaitForSeconds(s);
        AllMyCards[index].mCardStatus.Data = (byte)CardStatus.InHand;
    }


    /// <summary>
    /// Stops the champion's named cooldown coroutine and puts every card flagged as champion back
    /// in hand at once.
    /// </summary>
    public void ResetChampionCooldown() {
        _pConfig.StopCoroutine("CooldownChampion");

        for(int i = 0; i < AllMyCards.Count; i++) {
            if(AllMyCards[i].IsChampionCard()) {
                AllMyCards[i].mCardStatus.Data = (byte)CardStatus.InHand;
            }
        }
    }

    #region HUD
    #region mulligan
    //this is for clientside hud
    internal string GetMulliganDescription() {
        // Shows used/max, for example CardMulligan:2/100.
        string str = "CardMulligan:" + this._mulliganP.mCurrent.Data + "/" + this._mulliganP.mMax.Data;
        return str;
    }

    //this is for clientside hud
    internal void RequestToMulliganCard() {
        // A client-side quota check to avoid a pointless request; the server checks quota and
        // cooldown again in OnCardMulliganCmd.
        MessageCenter.Singleton.Log("RequestToMulliganCard");
        if(_mulliganP.mCurrent.Data == _mulliganP.mMax.Data) {
            MessageCenter.Singleton.Log("Mulligan Quota finished");
            return;//all mulligan used
        }

        CardMulliganCmd cmd = new CardMulliganCmd();
        ClientManager.Singleton.SendToServer(cmd);
    }
    #endregion
    #endregion
}
