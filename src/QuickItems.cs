/*
 * One quick-bar slot. OnUse asks for confirmation with the item's name and effect text, and
 * ConfirmUse consumes one unit, runs the buff and rebuilds the bar.
 */
using UnityEngine;

public class QuickItems : MonoBehaviour {
	public UISprite _pic;
	public UILabel _Amount;
	public QuickItemStruct iStruct;
	public bool IsActive{
		get{return gameObject.activeSelf;}
	}

	public void Init(QuickItemStruct iu){
		SetActive(true);
		iStruct=iu;
		_pic.spriteName=iu.Art;
		_Amount.text="x"+iu.Amount;
	}

	public void OnUse(){
		string dis=BuffManager.GetEffectDiscript(iStruct.GetEffectID());
		// Table string 10015 holds a "%v" placeholder, which is replaced by the item name followed
		// by its effect description in parentheses.
		UI_Common.Inst.ShowConfirmWindow(DataTableManager.GetTableString(10015).Replace("%v",iStruct.GetName()+"\n("+dis+")"),ConfirmUse,null);

	}

	public void ConfirmUse(){
		UI_Common.Inst.ShowSkillAni2();
		ItemManager.UseItemTotaly(iStruct.ID,1,false);
		BuffManager.Inst.ExcuteBuff(iStruct.GetItem());
		// Rebuilding the bar refreshes the amounts, which may remove this slot.
		UI_Main.Inst.CheckQuickItems();
	}

	public void SetActive(bool value){
		gameObject.SetActive(value);
	}

	public bool CheckInClick(float x){
		// A hit is an x distance under 0.1 world units from this slot.
		return Mathf.Abs(x-transform.position.x)<0.1f; 
	}
}
