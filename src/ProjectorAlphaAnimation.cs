/*
 * Tweens the alpha of a projector's material color from one value to another over duration, eased
 * by smoothingCurve and repeated per the NGUI tween style. Awake copies the material, and only
 * that copy is edited, not the shared original. OnEnable starts a forward run, and Update then
 * advances t, writes value and calls OnEndTween at whichever end it reaches, to stop, restart or
 * reverse.
 */
using UnityEngine;

[RequireComponent(typeof(Projector))]
public class ProjectorAlphaAnimation : MonoBehaviour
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
	[Range (0, 1)]
	private float from = 1.0f;
	
	[Range (0, 1)]
	[SerializeField]
	private float to = 1.0f;
	
	[SerializeField]
	private float duration = 1.0f;
		
		
		
	[SerializeField]
	AnimationCurve smoothingCurve = new AnimationCurve ();
		
	private Projector obj;
	private Material mat;
	public float value
	{
		get
		{
				
			return mat.GetColor ("_Color").a;
				
		}
			
		set
		{
			Color c = mat.GetColor ("_Color");
			c.a = value;
			mat.SetColor ("_Color", c);
			// The edited copy is assigned back on every set, so the projector renders with it.
			obj.material = mat;
		}
	}
	
	void Awake ()
	{
		obj = GetComponent<Projector> ();
		mat = new Material (obj.material);
		
	}
	
	void OnDestroy ()
	{
		if (mat != null)
		{
			Destroy (mat);
		}
	}
	
	void Start ()
	{
		enabled = true;
		
		Play (true);
	}
	
	float t;
	void Update ()
	{
		
		
		if (playing)
		{
			if (playDirection == Direction.FORWARD)
			{
				t += Time.deltaTime;
				if (t > duration)
				{
					t = duration;
				}
			} else if (playDirection == Direction.BACKWARD)
			{
				t -= Time.deltaTime;
				if (t < 0)
				{
					t = 0;
				}
			}
			
			// The curve output scales the span, e.g. from 1, to 0 and a curve value of 0.25 give
			// alpha 0.75.
			value = from + smoothingCurve.Evaluate (t / duration) * (to - from);
			
			if (playDirection == Direction.FORWARD)
			{
				if (t >= duration)
				{
					OnEndTween ();
				}
			} else if (playDirection == Direction.BACKWARD)
			{
				if (t <= 0)
				{
					OnEndTween ();
				}
			}
			
		}
		
	}
	
	void OnEnable ()
	{
		PlayForward ();
	}
	
	void OnDisable ()
	{
	}
	
	public void PlayForward ()
	{
		Play (true);
	}
	
	public void PlayReverse ()
	{
		Play (false);
	}
	
	public void Play (bool forward)
	{
		// A running tween ignores new Play calls, so Start, which runs after OnEnable, does not
		// restart it.
		if (playing)
		{
			// warning
			return;
		}
		
		if (forward)
		{
			ResetForPlayForward ();
			
		} else
		{
			ResetForPlayReverse ();	
		}
		playing = true;
	}
	
	public void Stop ()
	{
		playing = false;
		
		Debug.LogError ("STOP Called");
	}
	
	void ResetForPlayForward ()
	{
		t = 0;
		playDirection = Direction.FORWARD;
	}
	
	void ResetForPlayReverse ()
	{
		t = duration;
		playDirection = Direction.BACKWARD;
		
	}
	
	void OnEndTween ()
	{
		if (looptype == UITweener.Style.Once)
		{
			Stop ();
		}
		
		if (looptype == UITweener.Style.Loop)
		{
			
			ResetForPlayForward ();
		}
		
		if (looptype == UITweener.Style.PingPong)
		{
			// PingPong flips direction at each end, and t is reset to the matching end so the next
			// run spans the full duration.
			if (playDirection == Direction.BACKWARD)
			{
				ResetForPlayForward ();
			} else if (playDirection == Direction.FORWARD)
			{
				ResetForPlayReverse ();
			}
		}
	}
}
