// Stand-in for NGUI's tweens (UITweener, TweenPosition/Scale/Alpha/Color/Rotation/Transform): advance in frame time, apply, fire onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public static UITweener current;

	public Style style = Style.Once;
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
	public float delay;
	public float duration = 1f;
	public int tweenGroup;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mStarted;
	float mDelayLeft;
	float mFactor;
	float mDirection = 1f;

	public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

	// Runs unscaled (NGUI's tweens ignore Time.timeScale), one frame of game time per Update.
	protected virtual void Update()
	{
		float dt = RealTime.deltaTime;
		if (!mStarted) { mStarted = true; mDelayLeft = delay; }
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= dt;
			if (mDelayLeft > 0f) return;
			dt = -mDelayLeft;
			mDelayLeft = 0f;
		}
		mFactor += (duration > 0f ? dt / duration : 1f) * mDirection;
		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
			else if (mFactor < 0f) mFactor += Mathf.Floor(-mFactor) + 1f;
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = Mathf.Clamp01(2f - mFactor); mDirection = -mDirection; }
			else if (mFactor < 0f) { mFactor = Mathf.Clamp01(-mFactor); mDirection = -mDirection; }
		}
		if (style == Style.Once && (mDirection > 0f ? mFactor >= 1f : mFactor <= 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			UITweener prev = current;
			current = this;
			EventDelegate.Execute(onFinished);
			current = prev;
		}
		else Sample(mFactor, false);
	}

	public void Sample(float factor, bool isFinished)
	{
		OnUpdate(animationCurve != null ? animationCurve.Evaluate(factor) : factor, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void Play() { Play(true); }
	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	public void RemoveOnFinished(EventDelegate del) { onFinished.Remove(del); }

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T t = NGUITools.Find<T>(go);
		if (t == null) t = go.AddComponent<T>();
		t.mStarted = false;
		t.mFactor = 0f;
		t.mDirection = 1f;
		t.duration = duration;
		t.enabled = true;
		return t;
	}

	protected static Vector3 Lerp(Vector3 a, Vector3 b, float f) { return a + (b - a) * f; }
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

	protected override void OnUpdate(float f, bool isFinished) { value = Lerp(from, to, f); }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition t = Begin<TweenPosition>(go, duration);
		t.from = t.value;
		t.to = pos;
		if (duration <= 0f) { t.Sample(1f, true); t.enabled = false; }
		return t;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }
	public Vector3 scale { get { return value; } set { this.value = value; } }

	protected override void OnUpdate(float f, bool isFinished) { value = Lerp(from, to, f); }
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float f, bool isFinished) { transform.localRotation = Quaternion.Euler(Lerp(from, to, f)); }
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float value
	{
		get
		{
			UIWidget w = NGUITools.Find<UIWidget>(gameObject);
			if (w != null) return w.alpha;
			UIPanel p = NGUITools.Find<UIPanel>(gameObject);
			return p != null ? p.alpha : 1f;
		}
		set
		{
			UIWidget w = NGUITools.Find<UIWidget>(gameObject);
			if (w != null) { w.alpha = value; return; }
			UIPanel p = NGUITools.Find<UIPanel>(gameObject);
			if (p != null) p.alpha = value;
		}
	}

	protected override void OnUpdate(float f, bool isFinished) { value = from + (to - from) * f; }
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void OnUpdate(float f, bool isFinished)
	{
		UIWidget w = NGUITools.Find<UIWidget>(gameObject);
		// Only a UIWidget takes the colour here, and any other object is left as it is; NGUI's
		// TweenColor also colours a sprite renderer, a renderer's material or a light.
		if (w != null) w.color = new Color(from.r + (to.r - from.r) * f, from.g + (to.g - from.g) * f, from.b + (to.b - from.b) * f, from.a + (to.a - from.a) * f);
	}
}

// Moves the transform from one transform's place to another's (from the starting place when from is unset).
public class TweenTransform : UITweener
{
	Transform mFrom, mTo;
	Vector3 mPos, mScale;
	Quaternion mRot;
	bool mCaptured;

	public Transform from { get { return mFrom; } set { mFrom = value; } }
	public Transform to { get { return mTo; } set { mTo = value; } }

	protected override void OnUpdate(float f, bool isFinished)
	{
		if (mTo == null) return;
		if (!mCaptured) { mCaptured = true; mPos = transform.position; mRot = transform.rotation; mScale = transform.localScale; }
		Vector3 p = mFrom != null ? mFrom.position : mPos;
		Quaternion r = mFrom != null ? mFrom.rotation : mRot;
		Vector3 s = mFrom != null ? mFrom.localScale : mScale;
		transform.position = Lerp(p, mTo.position, f);
		transform.rotation = Quaternion.Slerp(r, mTo.rotation, f);
		transform.localScale = Lerp(s, mTo.localScale, f);
	}
}
