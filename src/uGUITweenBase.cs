/*
 * On each _SummarizeUpdate it reads RealTime.time and first waits out startDelay. It then advances
 * factor by the elapsed time divided by `time`, following the loop type, and passes the
 * curve-evaluated factor to the virtual _Update that subclasses override. baseTime holds the
 * previous tick's timestamp, so each step adds only the time since the last call.
 */
using UnityEngine;
using System.Collections.Generic;

public class uGUITweenBase : SummarizeUpdateObject
{
	public enum LoopType
	{
		None = 0,
		Loop = 1,
		PingPong = 2,
	}

	private float baseTime;
	public float factor;
	public bool revers;
	public float startDelay;
	public float delay;
	private bool one;
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0.0f, 0.0f, 0.0f, 1.0f), new Keyframe(1.0f, 1.0f, 1.0f, 0.0f));
	public LoopType type = LoopType.Loop;
	public float time = 1.0f;
	[HideInInspector]
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	public virtual void _Update(float _factor)
	{
	}

	public override void Start()
	{
		initCall();
		base.Start();
	}

	private void initCall()
	{
		baseTime = RealTime.time;
		foreach( EventDelegate finished in onFinished ) {
			finished.oneShot = false;
		}
	}

	private void normalUpdate(float now)
	{
		if( one ) {
			return;
		}

		// For example, time 2 with 0.1 s since the last tick adds 0.05.
		factor += (now - baseTime) * (1.0f / time);
		if( factor >= 1.0f ) {
			factor = 1.0f;
			// On reaching 1 it renders the end value once, runs the onFinished callbacks with
			// oneShot set, and disables the component; reset clears `one` so the tween can run
			// again.
			if( !one ) {
				one = true;
				_Update(animationCurve.Evaluate(factor));
				foreach( EventDelegate finished in onFinished ) {
					finished.oneShot = true;
					finished.Execute();
				}
				enabled = false;
			}
		}
	}

	private void loopUpdate(float now)
	{
		factor += (now - baseTime) * (1.0f / time);
		if( factor >= 1.0f ) {
			// Snaps back to 0 without carrying over the excess.
			factor = 0.0f;
		}
	}

	private void pingPongUpdate(float now)
	{
		if( one ) {
			return;
		}

		if( revers ) {
			factor -= (now - baseTime) * (1.0f / time);
			if( factor <= 0.0f ) {
				factor = 0.0f;
				revers = !revers;
			}
		} else {
			factor += (now - baseTime) * (1.0f / time);
			if( factor >= 1.0f ) {
				factor = 1.0f;
				revers = !revers;
			}
		}
	}

	public void reset()
	{
		one = false;
		baseTime = RealTime.time;
		factor = 0.0f;
		delay = 0.0f;
		revers = false;
		foreach( EventDelegate finished in onFinished ) {
			finished.oneShot = false;
		}
	}

	public override void _SummarizeUpdate()
	{
		float now = RealTime.time;

		// delay builds up elapsed time until it reaches startDelay; reset sets delay back to 0, so
		// the start delay runs again.
		if( startDelay > delay ) {
			delay += now - baseTime;
			baseTime = now;
			return;
		}

		if( type == LoopType.None ) {
			normalUpdate(now);
		} else if( type == LoopType.Loop ) {
			loopUpdate(now);
		} else if( type == LoopType.PingPong ) {
			pingPongUpdate(now);
		}

		baseTime = now;

		if( !one ) {
			_Update(animationCurve.Evaluate(factor));
		}
	}
}
