/*
 * Runs a paid card draw from choosing its type to revealing the results. RequestNormalGatcha or
 * RequestPremiumGatcha check gold, then swap the option menu for the roll menu, whose OnShow
 * resets the card backs and allows one request. Picking a slot through CallBack1–4 sends a
 * RequestGachaCmd. When the lobby answers with a GatchaCmd, HandleGatchCmd starts a coroutine that
 * flips the picked slot and shows the list's first card, then flips the other slots and fills them
 * in order from the rest. Auto-close of the roll menu is off during the reveal.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GatchaCallBack : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so it points at the last instance to wake.
    /// </summary>
    public static GatchaCallBack Singleton;

    private int _selectedSlotNumber;
    private GachaType _selectedGachaType;

    [SerializeField]
    private GameObject[] FakeCardBacks;
    [SerializeField]
    private GameObject[] optionBtns;
    [SerializeField]
    private UILabel[] cardNameLabels;
    /// <summary>
    /// The latest draw result: mList.Data[0] is the picked slot's card, and the rest go to the
    /// other slots in slot order.
    /// </summary>
    private GatchaCmd _gachaCmd;
    private List<GatchaAgent> agents = new List<GatchaAgent>();

    /// <summary>
    /// Set by the eligibility check and cleared by InitAllGachaRolls; while it is true the slot
    /// callbacks do nothing.
    /// </summary>
    private bool _hasGacha;

    [SerializeField]
    private OutGameCardSelector _selector;

    [SerializeField]
    private BaseClientMenu _gachaRollMenu;
    [SerializeField]
    private BaseClientMenu _gachaOptionMenu;

    [SerializeField]
    private UIPlayTween gachaPaymentChoiceInstruction;
    [SerializeField]
    private UIPlayTween gachaCardChoiceInstruction;
    [SerializeField]
    private UIPlayTween gachaExitInstruction;

    /// <summary>
    /// One-shot gate: opened each time the roll menu shows and closed by the first request sent, so
    /// repeated slot clicks send only one request.
    /// </summary>
    private bool allowGachaSendRequest = false;

    void Awake()
    {
        Singleton = this;
        // Both handlers run on every show: the visuals are reset, then the request gate opens.
        _gachaRollMenu.OnShow += InitAllGachaRolls;
        _gachaRollMenu.OnShow += () =>
        {
            _selector.Disable(true);
			allowGachaSendRequest = true;
        };
        // Hiding also resets, so the next opening starts with every slot face down.
        _gachaRollMenu.OnHide += () => { InitAllGachaRolls(); };

        for (int i = 0; i < optionBtns.Length; i++)
        {
            GameObject cardGO = optionBtns[i];
            // Agents are taken from optionBtns in order, so agent i belongs to slot i and to
            // FakeCardBacks[i].
            agents.Add(cardGO.GetComponent(typeof(GatchaAgent)) as GatchaAgent);
        }
    }

    public void CallBack1()
    {
        if (!_hasGacha && allowGachaSendRequest)
        {
            // Slots are numbered 0 to 3.
            _selectedSlotNumber = 0;
            SendRequestGacha();
        }
    }

    public void CallBack2()
    {
        if (!_hasGacha && allowGachaSendRequest)
        {
            _selectedSlotNumber = 1;
            SendRequestGacha();
        }
    }

    public void CallBack3()
    {
        if (!_hasGacha && allowGachaSendRequest)
        {
            _selectedSlotNumber = 2;
            SendRequestGacha();
        }
    }

    public void CallBack4()
    {
        if (!_hasGacha && allowGachaSendRequest)
        {
            _selectedSlotNumber = 3;
            SendRequestGacha();
        }

    }

    public void SendRequestGacha()
    {
		Debug.Log("SendRequestGacha: " + _selectedSlotNumber);
        // The log runs before the gate check, so blocked calls are logged too.
        if (!allowGachaSendRequest) { return; }
        allowGachaSendRequest = false;

		bool success = true;

		if (success) {

			RequestGachaCmd cmd = new RequestGachaCmd();
			// Uses the type chosen by the last RequestNormalGatcha or RequestPremiumGatcha call.
			cmd.mGachaType.Data = (byte)_selectedGachaType;
            LobbyClientUser.Singleton.SendLobbyRPC(cmd);

            // Moves the selector onto the chosen card back.
            _selector.SetTargetParent(FakeCardBacks[_selectedSlotNumber]);
		}
    }

	public void RequestNormalGatcha()
	{
		bool success = true;
        _selectedGachaType = GachaType.Normal;

		try
        {
			// Throws GachaRequestException when gold is short; the catch shows its feedback and
			// keeps the option menu open.
			_hasGacha = RequestGachaEligibility(_selectedGachaType);
        }
		catch (GachaRequestException ex)
        {
			success = false;
			CallbackMessageCenter.Singleton.DisplayText(ex.ErrorType);
		}
        if (success)
        {
            _gachaOptionMenu.Hide();
            // Showing the roll menu runs InitAllGachaRolls, which clears the _hasGacha just set,
            // so the slot callbacks are then accepted.
            _gachaRollMenu.Show();
        }
	}

	public void RequestPremiumGatcha()
    {
		bool success = true;
        _selectedGachaType = GachaType.Premium;

		try
        {
			_hasGacha = RequestGachaEligibility(_selectedGachaType);
        }
		catch (GachaRequestException ex)
        {
			success = false;
			CallbackMessageCenter.Singleton.DisplayText(ex.ErrorType);
		}
        if (success)
        {
            _gachaOptionMenu.Hide();
            _gachaRollMenu.Show();
        }
	}

    /// <summary>
    /// Compares the profile's gold with the cost of the draw type; it returns true or throws, never
    /// false, and other types always pass.
    /// </summary>
    private bool RequestGachaEligibility(GachaType gachaType)
    {
		switch (gachaType) {
		case GachaType.Normal:
			if (ProfileUIConfig.TheProfileCmd.Money.Data < CardObjectManager.Singleton.NormalGachaCost) {
				throw new GachaRequestException(MenuFeedbackEnum.Insufficient_Gold.ToString(), MenuFeedbackEnum.Insufficient_Gold);
			}
			break;
		case GachaType.Premium:
			if (ProfileUIConfig.TheProfileCmd.Money.Data < CardObjectManager.Singleton.PremiumGachaCost) {
				throw new GachaRequestException(MenuFeedbackEnum.Insufficient_Gold.ToString(), MenuFeedbackEnum.Insufficient_Gold);
			}
			break;
		default:
			break;
		}

        return true;
    }

    internal void HandleGatchCmd(GatchaCmd cmd)
    {
        // Input is turned back on only at the end of the reveal coroutine.
        EnableAllInputs(false);
        _gachaCmd = cmd;

        // Clears NGUI's selected object so no widget stays selected during the reveal.
        UICamera.selectedObject = null;
        StartCoroutine(RevealCardsCoroutine());

    }

    private void RevealSelectedCard()
    {
        CardBase card = CardObjectManager.Singleton.GetCardContent(_gachaCmd.mList.Data[0]);
        cardNameLabels[_selectedSlotNumber].text = card.CardName;
        agents[_selectedSlotNumber].ShowCard(_gachaCmd.mList.Data[0]);
    }

    public IEnumerator RevealCardsCoroutine()
    {
        RotateCard(_selectedSlotNumber);
        // Waits 0.52 s after starting the flip tween before showing the card face.
        yield return new WaitForSeconds(0.52f);
        
        // Spawn selected card
        RevealSelectedCard();
        yield return new WaitForSeconds(1f);

        // Reveal others
        for (int i = 0; i < FakeCardBacks.Length; i++)
        {

            // Skips the picked slot and any slot without an agent.
            if (i == _selectedSlotNumber || i >= agents.Count)
                continue;

            RotateCard(i);
        }
        yield return new WaitForSeconds(0.52f);
        

        // Data[0] went to the picked slot, so the others take Data[1] onward in slot order; e.g.
        // picking slot 2 gives slot 0 Data[1], slot 1 Data[2] and slot 3 Data[3]. This needs at
        // least FakeCardBacks.Length entries in the list and one agent per card back.
        int agentIndex = 1;
        CardBase cb = null;
        for (int i = 0; i < FakeCardBacks.Length; i++)
        {
            if (i == _selectedSlotNumber)
                continue;

            ushort cardID = _gachaCmd.mList.Data[agentIndex++];
            cb = CardObjectManager.Singleton.GetCardContent(cardID);
            agents[i].ShowCard(cardID);
            cardNameLabels[i].text = cb.CardName;
        }

        yield return new WaitForSeconds(1f);

        EnableAllInputs(true);
    }

    /// <summary>
    /// Works in reverse: disabling input turns on disableAutoCloseCommand for the roll menu.
    /// </summary>
    public void EnableAllInputs(bool isEnable)
    {
		// Actually it's allow to disable, but auto-close when key is pressed.
		_gachaRollMenu.disableAutoCloseCommand = !isEnable;
    }

    public void RotateCard(int idx)
    {        
        // Precondition: every card back carries a UIPlayTweenAddOn.
        UIPlayTweenAddOn ptween = FakeCardBacks[idx].GetComponent<UIPlayTweenAddOn>();

        ptween.PlayForward();
    }

    private void RevealCard(int index)
    {
        #region Ugly hard code

        if (_selectedSlotNumber == 0)
        {
            agents[0].ShowCard(_gachaCmd.mList.Data[0]);
        }
        else
        {
            agents[0].ShowCard(_gachaCmd.mList.Data[1]);
        }

        if (_selectedSlotNumber == 1)
        {
            agents[1].ShowCard(_gachaCmd.mList.Data[0]);
        }
        else
        {
            agents[1].ShowCard(_selectedSlotNumber == 0 ? _gachaCmd.mList.Data[1] : _gachaCmd.mList.Data[2]);
        }

        if (_selectedSlotNumber == 2)
        {
            agents[2].ShowCard(_gachaCmd.mList.Data[0]);
        }
        else
        {
            agents[2].ShowCard(_selectedSlotNumber == 3 ? _gachaCmd.mList.Data[3] : _gachaCmd.mList.Data[2]);
        }

        if (_selectedSlotNumber == 3)
        {
            agents[3].ShowCard(_gachaCmd.mList.Data[0]);
        }
        else
        {
            agents[3].ShowCard(_gachaCmd.mList.Data[3]);
        }
            #endregion
    }


    /// <summary>
    /// Resets every slot: hides the card faces, sets the name labels back to "?????" and rewinds
    /// every tween under each card back, inactive ones included.
    /// </summary>
    public void InitAllGachaRolls() {
        _selector.Disable(true);

        for (int i = 0; i < agents.Count; i++) {
            agents[i].HideGachaPrefab();
        }

        for (int i = 0; i < cardNameLabels.Length; i++) {
            if (cardNameLabels[i] != null) {
                cardNameLabels[i].text = "?????";
            }
        }

        for (int i = 0; i < FakeCardBacks.Length; i++)
        {
            UITweener[] tweens = FakeCardBacks[i].GetComponentsInChildren<UITweener>(true);
            for (int u = 0; u < tweens.Length; u++)
            {
                tweens[u].ResetToBeginning();
            }

        }
            _hasGacha = false;
    }
}
