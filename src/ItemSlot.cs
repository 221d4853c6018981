/*
 * Shows one inventory slot. Init copies an ItemUnit's sprite, amount, equipped and favorite
 * markers and enhance text, then shows the slot and clears its selection. Selection is the active
 * state of the _Sel object, and IsInRange tests a position within 0.1 world units.
 */
using UnityEngine;

public class ItemSlot : MonoBehaviour {

	public UISprite _Pic;
	public UILabel _Amount;
	
	public UILabel _En;
	
	public GameObject _Sel;
	public GameObject _Fav;
	
	public ItemUnit iUnit;
	
	public GameObject _Equiped;
	
	public bool IsSelected
	{
		get { return _Sel.activeSelf; }
	}
	
	
	public bool IsActive
	{
		get { return gameObject.activeSelf; }
	}
	
	
	public void Init(ItemUnit iu)
	{
		iUnit = iu;
		
		_Pic.spriteName = iu.Art;
		
		_Amount.text = "x" + iu.Amount;
		
		_Equiped.SetActive(iu.CheckIsEquiped());
		
		_En.text = iu.GetEnStr();
		
		SetActive(true);
		
		_Fav.SetActive(iu.Iab.Fav);
		
		ActiveSel(false);
	}
	
	public void ActiveSel(bool value)
	{
		_Sel.SetActive(value);
	}
	
	public void SetActive(bool value)
	{
		gameObject.SetActive(value);
	}
	
	public bool IsInRange(Vector3 pos)
	{
		float x = Mathf.Abs(transform.position.x - pos.x);
		float y = Mathf.Abs(transform.position.y - pos.y);
		
		return x <= 0.1f && y <= 0.1f;
	}
}
