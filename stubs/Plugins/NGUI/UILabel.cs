// Stand-in for NGUI's UILabel, written for this project from its callers: it keeps its text.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}
