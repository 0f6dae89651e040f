/*
 * Tweens a projector's orthographicSize between from and to over duration, eased by
 * smoothingCurve, with an NGUI tween style deciding what happens at each end. OnEnable starts a
 * forward run; Start's own Play call is then ignored because a run is already playing. OnDisable
 * stops it, so re-enabling begins again from from. Update clamps t into 0..duration, writes value,
 * and calls OnEndTween once t reaches the end it is moving toward.
 */
using UnityEngine;

[RequireComponent(typeof(Projector))]
public class ProjectorOrthographicSizeAnimation : MonoBehaviour
{
	[SerializeField]
	UITweener.Style looptype;

    bool playing;
    private Direction playDirection;
    private enum Direction
    {
        NONE,
        FORWARD,
        BACKWARD
    }

    [SerializeField]
	private float from = 1.0f;

    [SerializeField]
    private float to = 1.0f;
    
    [SerializeField]
    private float duration = 1.0f;


    [SerializeField]
    AnimationCurve smoothingCurve = new AnimationCurve();

    private Projector obj;
	public float value
	{
		get
		{
            return obj.orthographicSize;
		}
		
		set
		{
            obj.orthographicSize = value;
		}
	}
    
    void Awake()
    {
        obj = this.GetComponent<Projector>();

    }

	void Start ()
	{
        this.enabled = true;

        Play(true);
	}

    float t;
    void Update()
    {
      
        if (playing)
        {
            if (playDirection == Direction.FORWARD)
            {
                this.t += Time.deltaTime;
                // Clamping keeps t/duration at most 1, so the curve is never sampled past its end
                // and the end check below fires.
                if (this.t > this.duration)
                {
                    this.t = this.duration;
                }
            }
            else if (playDirection == Direction.BACKWARD)
            {
                this.t -= Time.deltaTime;
                if (this.t < 0f)
                {
                    this.t = 0f;
                }
            }
            
            // Example: with from 2 and to 6, a curve value of 0.5 gives size 4.
            this.value = this.from + smoothingCurve.Evaluate(t / duration) * (to - from);

            if (playDirection == Direction.FORWARD)
            {
                if (t >= duration)
                {
                    this.OnEndTween();
                }
            }
            else if (playDirection == Direction.BACKWARD)
            {
                if (t <= 0f)
                {
                    this.OnEndTween();
                }
            }
            
        }

    }

	void OnEnable()
	{
        this.PlayForward();
	}
	
	void OnDisable()
	{
        // Clearing playing here lets the next OnEnable start a fresh forward run.
        this.Stop();
    }


    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    public void Play(bool forward)
    {
        if (this.playing)
        {
            // warning
            return;
        }

        if (forward)
        {
            ResetForPlayForward();
        }
        else
        {
            ResetForPlayReverse();
        }

        playing = true;
    }

    public void Stop()
    {
        playing = false;
    }

    void ResetForPlayForward()
    {
        this.t = 0;
        playDirection = Direction.FORWARD;
    }

    void ResetForPlayReverse()
    {
        // Reverse runs start at the end, so t counts down from duration to 0.
        this.t = duration;
        this.playDirection = Direction.BACKWARD;
    }

    void OnEndTween()
    {
        // Once stops with value left at the end point; Loop sets t back to 0, so on the next frame
        // value returns to near from.
        if (looptype == UITweener.Style.Once)
        {
            this.Stop();
        }

        if (looptype == UITweener.Style.Loop)
        {

            this.ResetForPlayForward();
        }

        if (looptype == UITweener.Style.PingPong)
        {
            if (playDirection == Direction.BACKWARD)
            {
                this.ResetForPlayForward();
            }
            else if (playDirection == Direction.FORWARD)
            {
                this.ResetForPlayReverse();
            }
        }
    }
}
