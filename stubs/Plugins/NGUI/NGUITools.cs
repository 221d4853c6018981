// Stand-in for NGUI's NGUITools, written for this project from its callers.
using UnityEngine;

public static class NGUITools
{
	// A clone of prefab under parent, at the parent's origin with unit scale.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localScale = Vector3.one;
		}
		return go;
	}
}
