// Stand-in for NGUI's UITweener, written for this project from its callers: tweens run over game time.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	// Maps the 0..1 time factor to the value factor; the default is a straight line.
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;
	float mDelayLeft;
	bool mStarted;

	// Each frame while enabled: waits out the delay, moves the factor by deltaTime / duration,
	// and at the end disables itself, samples the end and runs onFinished. A handler (or the
	// finishing OnUpdate) may restart it.
	protected void Update()
	{
		float dt = Time.deltaTime;
		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= dt;
			if (mDelayLeft > 0f) return;
			dt = -mDelayLeft;
			mDelayLeft = 0f;
		}
		mFactor = duration > 0f ? mFactor + dt / duration : 1f;
		if (mFactor < 1f)
		{
			Sample(mFactor, false);
			return;
		}
		mFactor = 1f;
		enabled = false;
		Sample(1f, true);
		EventDelegate.Execute(onFinished);
	}

	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		if (animationCurve != null && animationCurve.length > 0) val = animationCurve.Evaluate(val);
		OnUpdate(val, isFinished);
	}

	// Back to the start (delay included) and shows the start value.
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = 0f;
		Sample(0f, false);
	}

	public void PlayForward()
	{
		enabled = true;
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	// The T on go (added when missing), set to run from the start over duration.
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.duration = duration;
		comp.enabled = true;
		return comp;
	}
}
