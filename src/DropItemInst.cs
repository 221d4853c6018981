/*
 * Drives a pooled icon for a dropped item. Show activates it, sets the item sprite and replays its
 * position, rotation and alpha tweens from the start. OnFinish posts a hint with the item name in
 * green, and DisableSelf returns it to the pool.
 */
using UnityEngine;

public class DropItemInst : MonoBehaviour {

	public UISprite _pic;
	public TweenPosition _tp;
	public TweenRotation _tr;
	public TweenAlpha _ta;
	public ItemData idata;
	
	public bool IsActive
	{
		get { return gameObject.activeSelf; }
	}
	
	void Start ()
	{
		
	}
	
	
	void Update () {
	
	
	}
	
	public void Show(ItemData iData)
	{
		gameObject.SetActive(true);
		
		idata = iData;
		_pic.spriteName = iData.Art2D;
		
		PlayTweener(_tp);
		PlayTweener(_tr);
		PlayTweener(_ta);
	}
	
	public void PlayTweener(UITweener t)
	{
		t.ResetToBeginning();
		t.PlayForward();
	}
	
	public void OnFinish()
	{
		UI_Common.Inst.ShowFloatHint(DataTableManager.GetTableString(10005) + " [00FF00]" + idata.GetName() + "[-]");
	}
	
	public void DisableSelf()
	{
		gameObject.SetActive(false);
	}
}
