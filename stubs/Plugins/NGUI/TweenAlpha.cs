// Stand-in for NGUI's TweenAlpha, written for this project from its callers: fades the UIWidget on its object.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	// Kept for objects without a widget, so the value still reads back.
	float mAlpha = 1f;

	public float value
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			return w != null ? w.alpha : mAlpha;
		}
		set
		{
			mAlpha = value;
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) w.alpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}
}
