/*
 * Shows one on-screen message at a time. ShowMessage sets the label, plays an error sound for
 * error messages and restarts a timed coroutine. That coroutine fades the message in, waits
 * timespan seconds, fades it out and re-enables deck and command input. Singleton is set in Start,
 * so it is null before then.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class NotificationMessageCenter : MonoBehaviour
{
    private static NotificationMessageCenter _inst;

    [SerializeField]
    private UILabel messageArea;

    [SerializeField]
    private UISprite messageTypeIcon;

    [SerializeField]
    private TweenAlpha alphaShowTweener;

    [SerializeField]
    private TweenAlpha alphaHideTweener;

    /// <summary>
    /// Built once in Start from timespan, so changing timespan later has no effect on the wait.
    /// </summary>
    private WaitForSeconds waitObj;
    private Coroutine removalRoutine;
    public float timespan = 2.5f;

    public static NotificationMessageCenter Singleton
    {
        get
        {
            return _inst;
        }
    }

    void Start()
    {
        _inst = this;
        float time = timespan;
        waitObj = new WaitForSeconds(time);
    }

    void Update()
    {
    }

    public void ShowMessage(NotificationType type, string msg)
    {
        if (type == NotificationType.Error)
        {
            AudioManager.Singleton.PlaySFX(UISFX.Card_Error, null);
        }

        messageArea.text = msg;
        // Each message starts a new coroutine; a message still being shown has its coroutine stopped
        // so input is re-enabled only when the latest one ends.
        if (removalRoutine != null)
        {
            StopCoroutine(removalRoutine);
        }
        removalRoutine = StartCoroutine(TimedControlRemoval());
    }

    private IEnumerator TimedControlRemoval()
    {
        // Input stays blocked for the whole time a message is shown.
        PlayerDeckDisplay.AllowInput = false;
        CommandManager.Singleton.allowCommand = false;

        alphaShowTweener.PlayForward();

        yield return waitObj;
        
        alphaHideTweener.PlayForward();

        PlayerDeckDisplay.AllowInput = true;
        CommandManager.Singleton.allowCommand = true;
    }
}
