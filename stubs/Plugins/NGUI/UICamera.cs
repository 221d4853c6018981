// Stand-in for NGUI's UICamera, written for this project from its callers: the host sets its statics.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static Camera sCurrent;

	// Whether the pointer of the current input is over a widget; set by the host for its clicks.
	public static bool isOverUI;

	// The UI camera; falls back to Camera.main when none was set or it is gone.
	public static Camera currentCamera
	{
		get { return sCurrent != null ? sCurrent : Camera.main; }
		set { sCurrent = value; }
	}

	void Awake()
	{
		if (sCurrent == null) sCurrent = GetComponent<Camera>();
	}
}
