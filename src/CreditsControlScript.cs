/*
 * A credits menu that moves a scrollbar from 0 to 1 over duration seconds while shown, and faster
 * while Confirm is held. OnShow sets the target duration and OnHide resets the timer and
 * scrollbar; Update runs the base exit handling first.
 */
using UnityEngine;

public class CreditsControlScript : BaseClientMenu
{
    private float currentTimer = 0f;
    [SerializeField]
    private float duration;
    [SerializeField]
    private UIScrollBar scroller;

    [SerializeField]
    private float fasterSpeedScale = 1f;
    float currentDuration = -1f;
    float speedScale = 1f;

    void OnEnable()
    {

    }

    void OnDisable()
    {

    }

    void Awake()
    {
        OnShow += () =>
        {
            currentDuration = duration;
        };

        OnHide += () =>
        {
            currentTimer = 0f;
            scroller.value = 0f;
        };
        EnableCommandClose();
    }

    void Start()
    {

    }

    void Update()
    {
        base.Update();
        if (IsShowing)
        {
            // The bar value is the timer divided by the duration; for example, 10 of 20 seconds
            // gives 0.5. Past the end, the timer is clamped back to the duration each frame before
            // the value is set, so the bar holds at 1.
            if (currentTimer != currentDuration)
            {
                if (currentTimer > currentDuration)
                {
                    currentTimer = currentDuration;
                }

                if(scroller != null)
                    scroller.value = currentTimer / currentDuration;

                currentTimer += (Time.deltaTime * speedScale);

            }
        }

        // Checked every frame, even while hidden; releasing Confirm returns the speed to normal at
        // once.
        if (CommandManager.Singleton.GetCommand(CustomControl.Confirm.ToString()))
        {
            speedScale = fasterSpeedScale;
        }
        else
        {
            speedScale = 1f;
        }
    }
}
