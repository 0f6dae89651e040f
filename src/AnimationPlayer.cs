/*
 * Plays an optional start clip, then a looping clip for LoopingTime seconds, then an end clip, on
 * the legacy Animation component. Awake registers the clips and turns off auto-play; OnEnable
 * starts the sequence, and Update polls each frame to move through the Start, Loop and End states.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class AnimationPlayer : MonoBehaviour {
	public AnimationClip StartClip;
    public AnimationClip LoopingClip;
    public AnimationClip EndClip;
    public float LoopingTime;
    /// <summary>
    /// Stays true until OnEnable starts a sequence; without a StartClip nothing plays.
    /// </summary>
    private bool _finished = true ;
    private float _loopEndTime;

    private AnimationStateEnum currentState;

    private Animation _animationComponent;

    private void Awake()
    {
        _animationComponent = gameObject.GetComponent<Animation>();
        if (StartClip != null)
        {
            _animationComponent.AddClip(StartClip, StartClip.name);
        }

        if(LoopingClip != null)
        {
            _animationComponent.AddClip(LoopingClip, LoopingClip.name);
        }

        if(EndClip != null)
        {
            _animationComponent.AddClip(EndClip, EndClip.name);
        }

        _animationComponent.playAutomatically = false;
    }

    private void OnEnable()
    {
        if(StartClip != null)
        {
            animation.Play(StartClip.name);
            currentState = AnimationStateEnum.Start;
            _finished = false;
            _loopEndTime = 0;
        }
    }

    private void Update()
    {
        if(_finished == false )
        {
            // A finished clip advances the state: Start moves to Loop, or ends the sequence if
            // there is no LoopingClip; End ends it.
            if(animation.isPlaying == false)
            {
                if(currentState == AnimationStateEnum.Start)
                {
                    if(LoopingClip != null)
                    {
                        animation.Play(LoopingClip.name);
                        currentState = AnimationStateEnum.Loop;
                        _loopEndTime = Time.time + LoopingTime;
                    }
                    else
                    {
                        _finished = true;
                    }
                }
                else if(currentState == AnimationStateEnum.End)
                {
                    _finished = true;
                }
            }
            else
            {
                // The switch to EndClip is checked only while a clip is still playing and after
                // LoopingTime has passed; without an EndClip the loop keeps going.
                if(currentState == AnimationStateEnum.Loop && _loopEndTime < Time.time)
                {
                    if(EndClip != null)
                    {
                        animation.Play(EndClip.name);
                        currentState = AnimationStateEnum.End;
                    }
                }
            }
        }
    }
}
