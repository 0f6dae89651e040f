/*
 * Owns the eight portrait slots of the formation HUD. They are split into a left group, slots 0 to
 * 3, picked with the d-pad, and a right group, slots 4 to 7, picked with the face buttons. Awake
 * maps each placeholder child named "Portrait N" to a slot and creates one agent per slot.
 * GetPortraitHUD hands out a free agent according to the insert priority, and DisablePortraitHUD
 * takes it back; both keep the per-group counts in step. Every frame, Update ticks all agents,
 * reads controller commands to cycle or pick formations and to open or close the group panels, and
 * moves the HUD off screen outside play. OnSelectiveActiveStateChange tells listeners when unit
 * selection turns on or off.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FormationPortraitHUDAgentManager : MonoBehaviour
{
    /// <summary>
    /// Chooses which group GetPortraitHUD fills. The FIRST modes fill the named group up to
    /// GROUP_SIZE before using the other. The ALTERNATE modes pick the group with fewer entries,
    /// and a tie goes to the side named first.
    /// </summary>
    public enum InsertPriority
    {
        LEFT_FIRST,
        RIGHT_FIRST,
        LEFT_RIGHT_ALTERNATE,
        RIGHT_LEFT_ALTERNATE
    }

    #region events

    /// <summary>
    /// Raised from Update with the new value of UnitSelectionActive whenever it differs from the
    /// last frame's value. It is static, so OnDestroy drops all subscribers.
    /// </summary>
    public static event Action<bool> OnSelectiveActiveStateChange;

    #endregion

    public InsertPriority _insertOrder = InsertPriority.RIGHT_FIRST;
    /// <summary>
    /// Total slot count. The left group uses indices 0 to GROUP_SIZE - 1 and the right group uses
    /// GROUP_SIZE to MAX_FORMATION - 1.
    /// </summary>
    public const int MAX_FORMATION = 8;
    public const int GROUP_SIZE = 4;

    /// <summary>
    /// Hold time in seconds that separates a tap of NextFormation, which switches formation, from a
    /// hold, which opens both panels.
    /// </summary>
    private const float ButtonTapMaxTime = 0.25f;

    private static FormationPortraitHUDAgentManager _instance;

    /// <summary>
    /// Widget roots of the two groups. Awake reads their first child as the placeholder container,
    /// and their own tweeners open and close the panels.
    /// </summary>
    public GameObject lWidgetGroup;
    public GameObject rWidgetGroup;

    public GameObject PortraitObj;

    private PortraitHUDButtonControl lDpad;
    private PortraitHUDButtonControl rfaceButtons;

    /// <summary>
    /// True while a group's panel is open; only then do that group's pick buttons select
    /// formations.
    /// </summary>
    private bool _leftGroupSelected;
    private bool _rightGroupSelected;

    /// <summary>
    /// Number of active agents in each group. GetPortraitHUD throws once the sum reaches
    /// MAX_FORMATION.
    /// </summary>
    private int _leftGroupSize;
    private int _rightGroupSize;

    private List<FormationPortraitHUDAgent> _agents;

    private List<GameObject> _portraitObjects;

    private ControllerConstraint _dPadConstraint;

    /// <summary>
    /// _leftButtonDown makes PreviousFormation act once per press. _rightDownTime adds up how long
    /// NextFormation has been held.
    /// </summary>
    private bool _leftButtonDown = false;
    private bool _rightButtonDown = false;
    private float _rightDownTime = 0;

    /// <summary>
    /// Last visibility applied by ShowPanel, starting as shown, so the transform moves only when
    /// visibility changes.
    /// </summary>
    private bool LastShow = true;

    /// <summary>
    /// True while either panel is open or while the d-pad constraint blocks a new pick. &amp;&amp;
    /// binds tighter than ||, so the constraint counts only once Start has created it.
    /// </summary>
    public bool UnitSelectionActive
    {
        get
        {
            return _leftGroupSelected || _rightGroupSelected
                || _dPadConstraint != null && !_dPadConstraint.SelectionAllowed;
        }
    }

    private bool oldUnitSelectionActive = false;

    #region accessors

    public static FormationPortraitHUDAgentManager Singleton
    {
        get
        {
            return _instance;
        }
    }

    #endregion

    #region setup

    /// <summary>
    /// Builds the slot table from the scene hierarchy and creates the agents. It also sets the
    /// singleton that each agent's constructor reads, so the instance must be set before the agent
    /// loop below.
    /// </summary>
    void Awake()
    {
        if (GameUtil.IsServer())
        {
            gameObject.SetActive(false);
        }

        _instance = this;
        // Filled with nulls first, so slots can be assigned by the number parsed from each child
        // name, in any child order.
        _portraitObjects = new List<GameObject>(MAX_FORMATION);

        for (int i = 0; i < MAX_FORMATION; ++i)
        {
            _portraitObjects.Add(null);
        }

        Transform pH = lWidgetGroup.transform.GetChild(0);
        lDpad = lWidgetGroup.GetComponentInChildren<PortraitHUDButtonControl>();

        for (int i = 0; i < pH.transform.childCount; ++i)
        {
            Transform child = pH.GetChild(i);
            string name = child.name;
            // Strips the "Portrait " prefix so the rest parses as the slot number within the
            // group.
            name = name.Remove(0, "Portrait ".Length);
            int slot = -1;
            int.TryParse(name, out slot);
            if (slot == -1)
            {
                Debug.Log("Parsing error");
                continue;
            }

            _portraitObjects[slot] = child.gameObject;
            // Plays the placeholder's tweens in reverse, the same direction DisablePortraitHUD
            // uses for a freed slot.
            PlayAllUITweeners(_portraitObjects[slot], false);
        }

        pH = rWidgetGroup.transform.GetChild(0);
        rfaceButtons = rWidgetGroup.GetComponentInChildren<PortraitHUDButtonControl>();

        for (int i = 0; i < pH.transform.childCount; ++i)
        {
            Transform child = pH.GetChild(i);
            string name = child.name;
            name = name.Remove(0, "Portrait ".Length);
            int slot = -1;
            int.TryParse(name, out slot);
            if (slot == -1)
            {
                Debug.Log("Parsing error");
                continue;
            }

            // Right-group numbers are offset by GROUP_SIZE; for example, "Portrait 2" under the
            // right group lands in slot 6.
            _portraitObjects[slot + GROUP_SIZE] = child.gameObject;
            PlayAllUITweeners(_portraitObjects[slot + GROUP_SIZE], false);
        }

        // The on-screen button hints start hidden; SelectPanelSetDInputHandler shows them when a
        // panel opens.
        lDpad.SetButtonVisibility(false);
        rfaceButtons.SetButtonVisibility(false);

        // Creates one agent per slot. Each portrait is parented under the placeholder at the same
        // index and renamed to that index. This needs every placeholder to have been found above.
        _agents = new List<FormationPortraitHUDAgent>(MAX_FORMATION);
        for (int i = 0; i < MAX_FORMATION; ++i)
        {
            FormationPortraitHUDAgent fpha = new FormationPortraitHUDAgent(i);
            _agents.Add(fpha);
            GameUtil.AssignChildParent(fpha.TheTopLeftUnitConfig.gameObject, _portraitObjects[i]);

            fpha.TheTopLeftUnitConfig.transform.localScale = Vector3.one;
            fpha.TheTopLeftUnitConfig.transform.localPosition = Vector3.zero;
            fpha.TheTopLeftUnitConfig.transform.name = i.ToString();
        }
    }

    // Use this for initialization
    void Start()
    {

        // Moves the HUD under the UI root when that label exists, then resets local scale and
        // position.
        if (PrefabConfiguration.UIRootLabel != null)
        {
            GameUtil.AssignChildParent(gameObject, PrefabConfiguration.UIRootLabel);
            transform.localScale = Vector3.one;
            transform.localPosition = Vector3.zero;
        }

        // Created here rather than in Awake, so UnitSelectionActive ignores the constraint before
        // Start. The old value is seeded here, so no event fires on the first frame.
        _dPadConstraint = new ControllerConstraint();
        oldUnitSelectionActive = UnitSelectionActive;
    }

    void OnDestroy()
    {
        OnSelectiveActiveStateChange = null;
    }

    #endregion

    #region unity functions

    /// <summary>
    /// Updates the inner render and functionalities
    /// </summary>
    void Update () 
    {
        // Compares against the previous frame's value, so listeners hear only transitions.
        if (oldUnitSelectionActive != UnitSelectionActive)
        {
            if (OnSelectiveActiveStateChange != null)
            {
                OnSelectiveActiveStateChange(UnitSelectionActive);
            }

            oldUnitSelectionActive = UnitSelectionActive;
        }

        // Agents update before input is read, so a slot freed this frame is already inactive when
        // its button is pressed, and Select ignores it.
        for (int i = 0; i < MAX_FORMATION; ++i)
        {
            _agents[i].Update();
        }
        InputHandler();

        if (GameUtil.TheGameStatus != GameStatus.PLAY)
        {
            ShowPanel(false);
        }
        else
        {
            ShowPanel(true);
        }
    }

    #endregion

    #region public functions

    /// <summary>
    /// Ignores agents that are not in this manager's list. The glow tweens are reset before
    /// playing, so the glow restarts from its beginning on each selection.
    /// </summary>
    public void AddSelection(FormationPortraitHUDAgent newSelection)
    {
        if (_agents.Contains(newSelection))
        {
            newSelection.Selected = true;
            PlayAllUITweeners(newSelection.TheTopLeftUnitConfig.TheSelection.gameObject, true);
            PlayAllUITweeners(newSelection.TheTopLeftUnitConfig.TheSelectionGlow.gameObject, true, true);
        }
    }

    public void RemoveSelection(FormationPortraitHUDAgent deselected)
    {
        if (_agents.Contains(deselected))
        {
            deselected.Selected = false;
            PlayAllUITweeners(deselected.TheTopLeftUnitConfig.TheSelection.gameObject, false);
            PlayAllUITweeners(deselected.TheTopLeftUnitConfig.TheSelectionGlow.gameObject, false);
        }
    }

    /// <summary>
    /// Removes the highlight from every slot, active or not, and plays both selection tweens in
    /// reverse.
    /// </summary>
    public void ClearSelection()
    {
        for (int i = 0; i < MAX_FORMATION; ++i )
        {
            _agents[i].Selected = false;
            PlayAllUITweeners(_agents[i].TheTopLeftUnitConfig.TheSelection.gameObject, false);
            PlayAllUITweeners(_agents[i].TheTopLeftUnitConfig.TheSelectionGlow.gameObject, false);
        }
    }

    /// <summary>
    /// Throws when all slots are taken. Example with RIGHT_LEFT_ALTERNATE, starting empty: the
    /// first entry goes right (0 &lt;= 0), the second left (1 &gt; 0), and the third right (1 &lt;=
    /// 1), so entries alternate starting on the right. The chosen agent is bound through
    /// Initialize, which also selects it.
    /// </summary>
    public FormationPortraitHUDAgent GetPortraitHUD(GameObject formationObj, HealthProperty healthProperty)
    {
        FormationPortraitHUDAgent fphua = null;

        if (_rightGroupSize + _leftGroupSize == MAX_FORMATION)
        {
            throw new OperationCanceledException(GetType() + ": You've reach the formation cap of " 
                + FormationPortraitHUDAgentManager.MAX_FORMATION);
        }

        if (_insertOrder == InsertPriority.RIGHT_FIRST)
        {
            if (_rightGroupSize < GROUP_SIZE)
            {
                fphua = GetFreePortraitSlot(false);
            }
            else
            {
                if (_leftGroupSize < GROUP_SIZE)
                {
                    fphua = GetFreePortraitSlot(true);
                }
            }
        }
        else if (_insertOrder == InsertPriority.LEFT_FIRST)
        {
            if (_leftGroupSize < GROUP_SIZE)
            {
                fphua = GetFreePortraitSlot(true);
            }
            else
            {
                if (_rightGroupSize < GROUP_SIZE)
                {
                    fphua = GetFreePortraitSlot(false);
                }
            }
        }
        else if (_insertOrder == InsertPriority.RIGHT_LEFT_ALTERNATE)
        {
            if (_rightGroupSize <= _leftGroupSize)
            {
                fphua = GetFreePortraitSlot(false);
            }
            else
            {
                fphua = GetFreePortraitSlot(true);                
            }
        }
        else if (_insertOrder == InsertPriority.LEFT_RIGHT_ALTERNATE)
        {
            if (_leftGroupSize <= _rightGroupSize)
            {
                fphua = GetFreePortraitSlot(true);
            }
            else
            {
                fphua = GetFreePortraitSlot(false);
            }
        }

        fphua.Initialize(formationObj.GetComponent<FormationPropertyConfigurator>(), healthProperty);
        Debug.Log("Slot Received: " + fphua.Index);
        return fphua;
    }

    /// <summary>
    /// Returns the first inactive agent in the chosen group's index range and adds one to that
    /// group's count. It returns null when the group has no inactive agent. The button atlas and
    /// sprite come from the matching controller button: i % GROUP_SIZE maps slot 5 to face button
    /// 1.
    /// </summary>
    private FormationPortraitHUDAgent GetFreePortraitSlot(bool left)
    {
        if (_leftGroupSize + _rightGroupSize >= MAX_FORMATION)
        {
            return null;
        }

        FormationPortraitHUDAgent ret = null;
        if (left)
        {
            for (int i = 0; i < GROUP_SIZE; ++i)
            {
                if (!_agents[i].Active)
                {
                    ret = _agents[i];
                    ++_leftGroupSize;
                    ret.UISpriteButtonAtlas = lDpad.inputButtons[i%GROUP_SIZE].atlas;
                    ret.UISpriteButtonName = lDpad.inputButtons[i%GROUP_SIZE].spriteName;
                    break;
                }
            }
        }
        else
        {
            for (int i = GROUP_SIZE; i < MAX_FORMATION; ++i)
            {
                if (!_agents[i].Active)
                {
                    ret = _agents[i];
                    ++_rightGroupSize;
                    ret.UISpriteButtonAtlas = rfaceButtons.inputButtons[i%GROUP_SIZE].atlas;
                    ret.UISpriteButtonName = rfaceButtons.inputButtons[i%GROUP_SIZE].spriteName;
                    break;
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Lowers the count of the group the index belongs to, plays the placeholder's tweens in
    /// reverse, and clears the agent so GetFreePortraitSlot can reuse it. Agents not in the list
    /// are ignored.
    /// </summary>
    public void DisablePortraitHUD(FormationPortraitHUDAgent formationPortraitHUDAgent)
    {
        if (_agents.Contains(formationPortraitHUDAgent))
        {
            if (formationPortraitHUDAgent.Index >= GROUP_SIZE)
            {
                --_rightGroupSize;
            }
            else
            {
                --_leftGroupSize;
            }

            PlayAllUITweeners(_portraitObjects[formationPortraitHUDAgent.Index], false);
            formationPortraitHUDAgent.Clear();
        }
    }

    public int GetElementCount()
    {
        return _leftGroupSize + _rightGroupSize;
    }
    #endregion
    #region private functions

    /// <summary>
    /// Hiding moves the HUD far along x instead of deactivating the object, so this component's
    /// Update keeps running. The LastShow check means repeated calls with the same value do
    /// nothing.
    /// </summary>
    private void ShowPanel(bool show)
    {
        if (LastShow == show)
            return;
        else
            LastShow = show;

        if (show)
            gameObject.transform.localPosition = Vector3.zero;
        else
            gameObject.transform.localPosition = new Vector3(-6000000, 0, 0);
        
    }

    /// <summary>
    /// Opens or closes one group's panel unless the other group's panel is already open. The
    /// widget's tweeners play in reverse to open and forward to close, and are enabled first so
    /// they run.
    /// </summary>
    private void SelectPanel(bool left, bool selected)
    {
        GameObject widget;
        if (left)
        {
            widget = lWidgetGroup;
            if (!_rightGroupSelected)
            {
                _leftGroupSelected = selected;
            }
            else
            {
                // Other group has displayed itself, do not hide the other group
                return;
            }
        }
        else
        {
            widget = rWidgetGroup;
            if (!_leftGroupSelected)
            {
                _rightGroupSelected = selected;
            }
            else
            {
                // One of the Panel is currently using the display
                return;
            }
        }

        if (widget != null)
        {
            UITweener[] uiTweens = widget.GetComponents<UITweener>();
            if (uiTweens.Length == 0)
            {
                return;
            }

            for (int i = 0; i < uiTweens.Length; ++i)
            {
                uiTweens[i].enabled = true;
                if (!selected)
                {
                    uiTweens[i].PlayForward();
                }
                else
                {
                    uiTweens[i].PlayReverse();
                }
            }
        }
    }

    /// <summary>
    /// Sets both group flags to the same value and plays both widgets' tweeners in the direction
    /// that matches it.
    /// </summary>
    private void SelectPanel(bool selected)
    {
        _leftGroupSelected = _rightGroupSelected = selected;

        UITweener[] uiTweens = lWidgetGroup.GetComponents<UITweener>();

        if (uiTweens.Length > 0)
        {
            for (int i = 0; i < uiTweens.Length; ++i)
            {
                uiTweens[i].enabled = true;
                if (!selected)
                {
                    uiTweens[i].PlayForward();
                }
                else
                {
                    uiTweens[i].PlayReverse();
                }
            }
        }

        uiTweens = rWidgetGroup.GetComponents<UITweener>();

        if (uiTweens.Length > 0)
        {
            for (int i = 0; i < uiTweens.Length; ++i)
            {
                uiTweens[i].enabled = true;
                if (!selected)
                {
                    uiTweens[i].PlayForward();
                }
                else
                {
                    uiTweens[i].PlayReverse();
                }
            }
        }
    }

    /// <summary>
    /// Unlike SelectPanel, this always applies the state to the given group and also shows or hides
    /// that group's on-screen button hints. The input handler uses this variant.
    /// </summary>
    private void SelectPanelSetDInputHandler(bool left, bool selected)
    {
        GameObject widget;
        if (left)
        {
            widget = lWidgetGroup;
            _leftGroupSelected = selected;
            lDpad.SetButtonVisibility(selected);
        }
        else
        {
            widget = rWidgetGroup;
            _rightGroupSelected = selected;
            rfaceButtons.SetButtonVisibility(selected);
        }

        if (widget != null)
        {
            UITweener[] uiTweens = widget.GetComponents<UITweener>();
            if (uiTweens.Length == 0)
            {
                return;
            }

            for (int i = 0; i < uiTweens.Length; ++i)
            {
                uiTweens[i].enabled = true;
                if (!selected)
                {
                    uiTweens[i].PlayForward();
                }
                else
                {
                    uiTweens[i].PlayReverse();
                }
            }
        }
    }

    /// <summary>
    /// Closes both panels whenever in-game control is unavailable, a card is in use, or targeting
    /// is active, so pick input stops in those states.
    /// </summary>
    private void InputHandler()
    {
        if (GameUtil.TheGameStatus != GameStatus.PLAY)
        {
            return;
        }

        if (GameUtil.IsInGameControlAvailable && !CardHandTray.Singleton.IsUsingCard && !TargetingManager.Singleton.IsTargeting)
        {
            SetDInputHandler();
        }
        else
        {
            SelectPanelSetDInputHandler(true, false);
            SelectPanelSetDInputHandler(false, false);
        }
    }

    private void SetDInputHandler()
    {
        CommandManager cm = CommandManager.Singleton;

        // Switch Formation Handling
        if (cm.GetCommandDown("PreviousFormation", false))
        {
            if (!_leftButtonDown)
            {
                SwitchToNextFormation(false);
            }
            _leftButtonDown = true;
        }
        if (cm.GetCommandUp("PreviousFormation", false))
        {
            _leftButtonDown = false;
        }

        if (cm.GetCommandDown("NextFormation", false))
        {
            _rightButtonDown = true;
        }
        // A release after no more than ButtonTapMaxTime counts as a tap and switches forward. A
        // longer hold closes the panels it opened. For example, a 0.1 s press switches formation,
        // while a 0.6 s press opens both panels during the hold and closes them on release.
        if (cm.GetCommandUp("NextFormation", false))
        {
            if (_rightDownTime > ButtonTapMaxTime)
            {
                SelectPanelSetDInputHandler(false, false);
                SelectPanelSetDInputHandler(true, false);
            }
            else
            {
                SwitchToNextFormation(true);
            }
            _rightDownTime = 0;
            _rightButtonDown = false;
        }

        // While the button is held, time is added each frame, and once it passes ButtonTapMaxTime
        // both panels are opened again on every later frame of the hold.
        if (_rightButtonDown)
        {
            _rightDownTime += Time.deltaTime;
            if (_rightDownTime > ButtonTapMaxTime)
            {
                SelectPanelSetDInputHandler(true, true);
                SelectPanelSetDInputHandler(false, true);
            }
        }

        // Picks are read only while a panel is open and the constraint allows a new selection.
        if (_rightGroupSelected || _leftGroupSelected)
        {
            int indexer = 0;
            if (!_dPadConstraint.SelectionAllowed)
            {
                return;
            }
            if (_leftGroupSelected)
            {
                // The left group maps up, left, down and right to slots 0 to 3. Each pick calls
                // SetNextSelectionTime on the constraint, which feeds SelectionAllowed.
                if (cm.GetCommandDown("SelectUpFormation", false))
                {
                    _agents[indexer].Select();
                    _dPadConstraint.SetNextSelectionTime();
                }
                if (cm.GetCommandDown("SelectLeftFormation", false))
                {
                    indexer = 1;
                    _agents[indexer].Select();
                    _dPadConstraint.SetNextSelectionTime();
                }
                if (cm.GetCommandDown("SelectDownFormation", false))
                {
                    indexer = 2;
                    _agents[indexer].Select();
                    _dPadConstraint.SetNextSelectionTime();
                }
                if (cm.GetCommandDown("SelectRightFormation", false))
                {
                    indexer = 3;
                    _agents[indexer].Select();
                    _dPadConstraint.SetNextSelectionTime();
                }
            }

            if (_rightGroupSelected)
            {
                // The right group maps triangle, square, cross and circle to slots GROUP_SIZE to
                // GROUP_SIZE + 3.
                indexer = GROUP_SIZE;
                if (cm.GetCommandDown("SelectTriangleFormation", false))
                {
                    Debug.Log(indexer);
                    _agents[indexer].Select();
                }
                if (cm.GetCommandDown("SelectSquareFormation", false))
                {
                    indexer = GROUP_SIZE + 1;
                    Debug.Log(indexer);
                    _agents[indexer].Select();
                }
                if (cm.GetCommandDown("SelectCrossFormation", false))
                {
                    indexer = GROUP_SIZE + 2;
                    Debug.Log(indexer);
                    _agents[indexer].Select();
                }
                if (cm.GetCommandDown("SelectCircleFormation", false))
                {
                    indexer = GROUP_SIZE + 3;
                    Debug.Log(indexer);
                    _agents[indexer].Select();
                }
            }
        }
    }

    /// <summary>
    /// Asks the client manager for the next or previous camera target by net id. If the id does not
    /// resolve, nothing happens. A static formation stops the switch before the camera moves. A
    /// movable formation becomes the only formation in control. A target that is not a formation
    /// still gets the camera. The camera mode follows TopDownCamera.UseTopDown.
    /// </summary>
    private void SwitchToNextFormation(bool forward)
    {
        int camTargetNetId = ClientManager.Singleton.GetNextCameraTarget(forward);
        NetObjectInfo netObjInfo = NetEntitySystem.Singleton.GetNetEntityInfo(
            camTargetNetId);
        if (netObjInfo == null)
        {
            return;
        }

        FormationPropertyConfigurator fpc = netObjInfo.TheConfigurator as FormationPropertyConfigurator;
        if (fpc != null)
        {
            if (fpc.IsStaticFormation)
            {
                return;
            }
            ClientManager.Singleton.ClearFormationInControlList();
            ClientManager.Singleton.AddFormationInControl(
                fpc.TheFormation);
        }

        if (TopDownCamera.UseTopDown)
        {
            ClientCameraUI.Singleton.SetTopDownCamera(camTargetNetId);
        }
        else
        {
            ClientCameraUI.Singleton.SetThirdPersonCamera(camTargetNetId);
        }
    }

    /// <summary>
    /// Plays every tweener on the object itself, not its children. With reset, each tweener
    /// restarts from its beginning first. An object with no tweeners is left alone.
    /// </summary>
    public static void PlayAllUITweeners(GameObject ui, bool forward, bool reset = false)
    {
        UITweener[] uiTweens = ui.GetComponents<UITweener>();
        if (uiTweens.Length == 0)
        {
            return;
        }

        for (int i = 0; i < uiTweens.Length; ++i)
        {
            if (reset)
            {
                uiTweens[i].ResetToBeginning();
            }

            if (forward)
            {
                uiTweens[i].PlayForward();
            }
            else
            {
                uiTweens[i].PlayReverse();
            }
        }
    }

    /// <summary>
    /// Works like PlayAllUITweeners, but also covers child objects and enables each tweener before
    /// playing it.
    /// </summary>
    public static void PlayAllUITweenersInChildren(GameObject ui, bool forward, bool reset = false)
    {
        UITweener[] uiTweens = ui.GetComponentsInChildren<UITweener>();
        if (uiTweens.Length == 0)
        {
            return;
        }

        for (int i = 0; i < uiTweens.Length; ++i)
        {
            uiTweens[i].enabled = true;

            if (reset)
            {
                uiTweens[i].ResetToBeginning();
            }

            if (forward)
            {
                uiTweens[i].PlayForward();
            }
            else
            {
                uiTweens[i].PlayReverse();
            }
        }
    }
    #endregion
}
