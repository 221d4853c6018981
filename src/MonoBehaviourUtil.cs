/*
 * Shows or hides the whole GameObject a behaviour sits on.
 */
using UnityEngine;

public static class MonoBehaviourUtil
{
	public static void SetActive(MonoBehaviour mb, bool value)
	{
		mb.gameObject.SetActive(value);
	}
}
