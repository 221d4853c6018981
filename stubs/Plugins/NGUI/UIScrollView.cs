// Stand-in for NGUI's UIScrollView, written for this project from its callers.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	// Nothing is ever dragged here, so the content always sits at its start already.
	public void ResetPosition()
	{
	}
}
