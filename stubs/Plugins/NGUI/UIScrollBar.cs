// Stand-in for NGUI's UIScrollBar, written for this project from its callers: it keeps its value (0..1).
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
	[SerializeField] float mValue;

	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}
