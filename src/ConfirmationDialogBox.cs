/*
 * Asks a yes/no question in a BaseClientMenu dialog and reports the answer through a callback.
 * RequestConfirmation sets the text, shows the menu and starts a coroutine that polls
 * buttonPressed. Yes, No or the Cancel command set the decision and hide the menu, after which the
 * coroutine calls the callback with that decision.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(BaseClientMenu))]
public class ConfirmationDialogBox : MonoBehaviour
{
    private static ConfirmationDialogBox _instance;
    [SerializeField]
    private UILabel questionLabel;

    private bool buttonPressed;
    private bool decision;
    private BaseClientMenu clientMenu;

    public static ConfirmationDialogBox Singleton
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        clientMenu = GetComponent<BaseClientMenu>();
    }


    void Update()
    {
        if (clientMenu.IsShowing && CommandManager.Singleton.GetCommandDown(CustomControl.Cancel.ToString()))
        {
            CommandManager.Singleton.ConsumeCommand(CustomControl.Cancel.ToString());
            No();
        }
    }

    public void Yes()
    {
        buttonPressed = true;
        decision = true;
        Debug.LogError("Debug: YES");
        clientMenu.Hide();
    }

    public void No()
    {
        buttonPressed = true;
        decision = false;
        Debug.LogError("Debug: NO");
        clientMenu.Hide();
    }

    public void RequestConfirmation(string question, ConfirmationResult callback)
    {
        // Cleared first, so a press left over from an earlier question doesn't answer this one.
        buttonPressed = false;
        questionLabel.text = question;

        clientMenu.Show();
        StartCoroutine(RequestAwaiting(callback));
    }


    IEnumerator RequestAwaiting(ConfirmationResult callback)
    {
        // Waits a frame before polling, then checks once per frame; buttonPressed is reset
        // afterwards for the next request.
        yield return null;

        while (!buttonPressed)
        {
            yield return null;
        }

        if (callback != null)
        {
            callback(decision);
        }
        Debug.LogError("Debug: END");
        buttonPressed = false;
    }


    public delegate void ConfirmationResult(bool yes);
}
