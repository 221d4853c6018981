// Stand-in for NGUI's UIWidget (base of labels and sprites), written for this project from its callers.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { color.a = Mathf.Clamp01(value); }
	}
}
