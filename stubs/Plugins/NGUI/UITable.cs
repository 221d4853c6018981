// Stand-in for NGUI's UITable, written for this project from its callers: stacks active children downwards.
using UnityEngine;

public class UITable : MonoBehaviour
{
	void Start()
	{
		Reposition();
	}

	// Each active child goes below the previous one: a child holding a UIGrid takes the grid's
	// rows * cellHeight; x and z are kept.
	public void Reposition()
	{
		float y = 0f;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			Vector3 p = t.localPosition;
			t.localPosition = new Vector3(p.x, y, p.z);
			UIGrid grid = FindGrid(t);
			y -= (grid != null ? grid.height : 0f);
		}
	}

	static UIGrid FindGrid(Transform t)
	{
		UIGrid grid = t.GetComponent<UIGrid>();
		if (grid != null) return grid;
		for (int i = 0; i < t.childCount; i++)
		{
			grid = FindGrid(t.GetChild(i));
			if (grid != null) return grid;
		}
		return null;
	}
}
