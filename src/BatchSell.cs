/*
 * Sell dialog. Show fills it from an item stack with the whole amount selected, and the slider
 * sets how many to sell and the price. Yes credits the money, removes that amount, runs the
 * callback once and closes.
 */
using UnityEngine;

public class BatchSell : MonoBehaviour {
	public delegate void OnSellFinish();
	private OnSellFinish onSellFinish;
	public static BatchSell Inst;
	public UILabel _content;
	public UILabel _amount;
	public UISlider _slider;
	private int max;
	private int cur;
	private int price;
	private ItemUnit iUnit;

	/// <summary>
	/// This is a public method, not Unity's Awake, so Inst is set only when some caller runs it.
	/// </summary>
	public void Wake(){
		Inst = this;
		gameObject.SetActive(false);
	}

	// Update is called once per frame
	void Update () {

	}

	public void Show(string content,ItemUnit iu,OnSellFinish callback = null){
		gameObject.SetActive(true);
		onSellFinish = callback;
		_content.text = content;
		iUnit = iu;
		max = iu.Amount;
		cur = max;
		price = 0;
		_slider.value = 1;
		OnSliding();
	}

	public void Yes(){
		// Checks that the stack still exists in the pack before paying.
		if(iUnit != null && GameMain.Inst.ItemPack.ContainsKey(iUnit.Uid)){
			GameMain.saveData.AddMoney(price);
			UI_Common.Inst.ShowFloatHint("[FFFF00]"+DataTableManager.GetTableString(10005) + " $" + price.ToString("N0")+"[-]");
			ItemManager.UseItem(iUnit.Uid,cur);
			UI_Main.Inst.UpdateStatus();
			SoundManager.Inst.PlaySound("money");
		} else {
			Debug.Log("[ERROR]錯誤 UID不存在:" + iUnit.Uid);
		}

		if(onSellFinish != null){
			onSellFinish();
			onSellFinish = null;
		}
		No();
	}

	public void No(){
		gameObject.SetActive(false);
		iUnit = null;
	}

	public void OnSliding(){
		cur = (int)(max * _slider.value);
		// A slider at zero still sells one; for example, max 10 at value 0.35 gives 3.
		if(cur <= 0){
			cur = 1;
		}
		price = Mathf.RoundToInt(iUnit.Price * cur);
		_amount.text = cur + "/" + max + "\n[FFFF00]" + price.ToString("N0") + " z";
	}
}
