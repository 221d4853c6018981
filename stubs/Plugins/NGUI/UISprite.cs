// Stand-in for NGUI's UISprite, written for this project from its callers: it keeps its sprite name and fill.
using UnityEngine;

public class UISprite : UIWidget
{
	public string spriteName;
	[SerializeField] float mFillAmount = 1f;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}
