// Stand-in for NGUI's UIGrid, written for this project from its callers: lays active children out in cells.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	// Cells per row; 0 puts every child on one row.
	public int maxPerLine;

	void Start()
	{
		Reposition();
	}

	// Children in hierarchy order, inactive ones included (callers take their template this way).
	public Transform GetChild(int index)
	{
		return index >= 0 && index < transform.childCount ? transform.GetChild(index) : null;
	}

	// Active children left to right, then row by row downwards; z is kept.
	public void Reposition()
	{
		int n = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			int col = maxPerLine > 0 ? n % maxPerLine : n;
			int row = maxPerLine > 0 ? n / maxPerLine : 0;
			t.localPosition = new Vector3(col * cellWidth, -row * cellHeight, t.localPosition.z);
			n++;
		}
	}

	// Height the laid-out cells take: rows * cellHeight.
	public float height
	{
		get
		{
			int n = 0;
			for (int i = 0; i < transform.childCount; i++)
				if (transform.GetChild(i).gameObject.activeSelf) n++;
			if (n == 0) return 0f;
			int rows = maxPerLine > 0 ? (n + maxPerLine - 1) / maxPerLine : 1;
			return rows * cellHeight;
		}
	}
}
