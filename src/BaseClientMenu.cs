/*
 * Shows and hides an NGUI menu through coroutines that play its tweens, move the UI selection and
 * raise OnShow or OnHide. Show and Hide only start DelayedShow or DelayedHide. The static
 * showToken and hideToken are shared by every menu: a show waits for any other show and then for
 * any running hide, and a hide waits for any other hide. While either token is busy, ExitCommand
 * and the SetSelectOn setters do nothing. Update turns the configured exit commands into
 * ExitCommand, which clicks exitButton or hides.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BaseClientMenu : MonoBehaviour
{
    public enum VisibilityType
    {
        UNITY_ENABLE_DISABLE,
        NGUI_TWEENERS
    }

    private enum RequestState
    {
        Ready,
        Animating,
        Ending
    }

    /// <summary>
    /// OnShow is raised at the end of a completed show, after mShow is true and the selection is
    /// set; OnHide is raised after mShow turns false.
    /// </summary>
    public event System.Action OnShow;
    public event System.Action OnHide;

    public bool IsShowing { get { return mShow; } }

    [SerializeField]
    private bool hideOnStart = true;

    [SerializeField]
    private bool useAutoTransitionSystem = true;

    [SerializeField]
    [Range(0f, 100f)]
    private float showDelay = 0.6f;

    [SerializeField]
    [Range(0f, 100f)]
    private float hideDelay = 0f;

    [SerializeField]
    private string[] exitCommands = { "Cancel" };

    [SerializeField]
    private UIButton exitButton;

    [SerializeField]
    private GameObject selectOnExit;

    [SerializeField]
    private GameObject selectOnEnter;

    [SerializeField]
    private UIPlayTween[] remoteGraphics;


    public bool disableAutoCloseCommand = false;
    /// <summary>
    /// mShow becomes true only when DelayedShow finishes and false only near the end of
    /// DelayedHide; mShowPending covers the gap between Show() and then.
    /// </summary>
    protected bool mShow = false;
    private bool mShowPending = false;

    private static bool ShowTokenInfo = false;

    /// <summary>
    /// Static, so shared by every BaseClientMenu instance: one menu's transition holds back the
    /// others' transitions and blocks their ExitCommand.
    /// </summary>
    private static RequestState hideToken = RequestState.Ready;
    private static RequestState showToken = RequestState.Ready;

    protected static BaseClientMenu currentActive = null;

    private void Awake()
    {
        // mShow starts false, so Hide() returns at once and the menu simply stays unshown; the
        // else branch starts the delayed show.
        if(hideOnStart)
        {
            Hide();
        }
        else
        {
            Show();
        }
    }

    private void OnDisable()
    {
        // Clears the pending flag so a show cut short by disabling doesn't block later Show()
        // calls.
        mShowPending = false;
    }

    public void Show()
    {
        // Calls made while a show is already pending are ignored too, since mShow is only set once
        // the show completes.
        if (mShow || mShowPending || !base.active)
            return;

        mShowPending = true;
        StartCoroutine(DelayedShow());
    }

    public void Hide()
    {
        if (!mShow || !base.active)
            return;

        StartCoroutine(DelayedHide());
    }

    public void EnableCommandClose()
    {
        disableAutoCloseCommand = false;
    }

    public void DisableCommandClose()
    {
        disableAutoCloseCommand = true;
    }

    public bool SetSelectOnEnter(GameObject nguiObject)
    {
        bool toReturn = false;

        // Refused, returning false, while any menu's show or hide token is not Ready.
        if(showToken == RequestState.Ready && hideToken == RequestState.Ready)
        {
            toReturn = true;
            selectOnEnter = nguiObject;
        }

        return toReturn;
    }

    public bool SetSelectOnExit(GameObject nguiObject)
    {
        bool toReturn = false;

        if (showToken == RequestState.Ready && hideToken == RequestState.Ready)
        {
            toReturn = true;
            selectOnExit = nguiObject;
        }
        return toReturn;
    }

    protected void Update()
    {
        if (disableAutoCloseCommand)
        {
            return;
        }

        if (!IsShowing)
        {
            return;
        }

        bool executeExit = false;
        
        // Querying stops once one command has fired, and null entries are skipped; any single
        // pressed command, such as "Cancel", triggers the exit.
        for (int i = 0; i < exitCommands.Length; i++)
        {
            if (exitCommands[i] != null)
            if (!executeExit)
            {
                executeExit = CommandManager.Singleton.GetCommandDown(exitCommands[i]);
            }
        }
       
        if (executeExit)
        {
            ExitCommand();
            AudioManager.Singleton.PlaySFX(UISFX.Cancel);
        }
    }

    public void ExitCommand()
    {
        // Ignored while any menu is transitioning, so exit presses made during an animation are
        // dropped.
        if (showToken != RequestState.Ready || hideToken != RequestState.Ready)
        {
            return;
        }

        if (IsShowing == true)
        {
            // With an exitButton set, its onClick handlers run instead of Hide(), so whatever that
            // button does also happens on the exit command.
            if (exitButton != null)
            {
                EventDelegate.Execute(exitButton.onClick);
            }
            else
            {
                Hide();
            }
        }
    }

    private void PlayAnimation(bool show)
    {
        for (int i = 0; i < remoteGraphics.Length; i++)
        {
            var uipt = remoteGraphics[i];

            if (uipt != null)
            {
                if (show)
                {
                    uipt.PlayForward();
                }
                else
                {
                    uipt.PlayReverse();
                }
            }
        }
    }

    private IEnumerator DelayedShow()
    {
        // Claims the shared show token once it is free, then waits a frame before checking
        // hideToken, so a hide that is already running finishes first.
        while (showToken != RequestState.Ready)
        {
            yield return null;
        }
        showToken = RequestState.Animating;
        yield return null;

        while (hideToken != RequestState.Ready)
        {
            yield return null;
        }

        if (ShowTokenInfo)
        {
            GameUtil.Log2Cyan("[" + this.name + " Show() start");
        }

        if (useAutoTransitionSystem)
        {
            UIPlayTween uipt = GetComponent<UIPlayTween>();
            if (uipt != null)
            {
                uipt.PlayForward();
            }
        }

        // Saves the current selection and clears it during the transition. After showDelay the
        // selection goes to selectOnEnter, or back to this saved object when none is set.
        GameObject prev = null;
        if (UICamera.selectedObject != null)
        {
            prev = UICamera.selectedObject;
        }
        UICamera.selectedObject = null;
        yield return null;
        yield return new WaitForEndOfFrame();

        if (ShowTokenInfo)
        {
            Debug.Log(this.name + "'s OnShow selected [" + UICamera.selectedObject + "] before delay");
        }

        // The delay is showDelay seconds plus a few frames, so with the default 0.6 the menu
        // counts as shown a little over 0.6 s after Show().
        yield return new WaitForSeconds(showDelay);
        yield return null;

        if (selectOnEnter != null)
        {
            UICamera.selectedObject = selectOnEnter;
        }
        else
        {
            UICamera.selectedObject = prev;
        }

        yield return null;
        yield return new WaitForEndOfFrame();

        // Publishes this menu as currentActive and sets the flags before OnShow, so handlers see
        // IsShowing as true; the token returns to Ready only after the remote tweens start.
        showToken = RequestState.Ending;
        currentActive = this;
        mShow = true;
        mShowPending = false;
        if (OnShow != null)
            OnShow();

        PlayAnimation(mShow);
        
        if (ShowTokenInfo)
        {
            Debug.Log(this.name + "'s OnShow selected [" + UICamera.selectedObject + "]");
        }

        showToken = RequestState.Ready;

        if (ShowTokenInfo)
        {
            GameUtil.Log2Cyan("[" + this.name + " Show() end");
        }
    }

    

    private IEnumerator DelayedHide()
    {
        while (hideToken != RequestState.Ready)
        {
            yield return null;
        }
        hideToken = RequestState.Animating;
        yield return null;

        if (ShowTokenInfo)
        {
            GameUtil.Log4Yellow("[" + this.name + " Hide() start");
        }

        if (useAutoTransitionSystem)
        {
            UIPlayTween uipt = GetComponent<UIPlayTween>();
            if (uipt != null)
            {
                uipt.PlayReverse();
            }
        }

        // The selection is cleared only when a selectOnExit target exists, and is set to that
        // target after hideDelay; otherwise it is left alone.
        if (selectOnExit != null)
        {
            UICamera.selectedObject = null;
        }
        yield return null;
        yield return new WaitForEndOfFrame();

        yield return new WaitForSeconds(hideDelay);

        if (selectOnExit != null)
        {
           UICamera.selectedObject = selectOnExit;
        }
        yield return null;
        yield return new WaitForEndOfFrame();

        hideToken = RequestState.Ending;
        yield return null;

        // mShow turns false only after hideDelay and the selection change, so OnHide handlers see
        // IsShowing as false.
        mShow = false;
        if (OnHide != null)
            OnHide();

        PlayAnimation(mShow);
      
        if (ShowTokenInfo)        
        {
            Debug.Log(this.name + "'s OnHide selected [" + UICamera.selectedObject + "]");
        }

        hideToken = RequestState.Ready;

        if (ShowTokenInfo)
        {
            GameUtil.Log4Yellow("[" + this.name + " Hide() end");
        }
    }
}
