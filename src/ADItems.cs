/*
 * Counts Check calls up to a random threshold, then shows this icon with a random reward item if a
 * rewarded ad is ready. Clicking opens a confirm window, confirming plays the ad, and the ad's
 * callback grants the item and restarts the cycle with a new threshold.
 */
using UnityEngine;


public class ADItems : MonoBehaviour {
	private int ran;
	private int counter;
	private bool IsShow;
	ItemData ranItem;
	ushort ranAmount;
	/// <summary>
	/// Each index matches the same slot of the Amounts array in Show, so one random index picks
	/// both the item and its quantity.
	/// </summary>
	private ushort[] reward = {2603,2604,2605,2606,2607,2608,2601,2602};
	public UISprite _pic;
	// Use this for initialization
	void Start () {
		// Random.Range with ints excludes the upper bound, so the first wait is 100 to 999 calls.
		ran = Random.Range(100,1000);
		_pic = GetComponent<UISprite>();
		MonoBehaviourUtil.SetActive(this,false);
	}
	
	// Update is called once per frame
	void Update () {

	}

	public void Check(){
		if(!IsShow){
			counter++;
			// If no ad is ready, the counter keeps rising and every later Check retries.
			if(counter >= ran){
				ADManager.Inst.CheckRewardIsReady();
				if(ADManager.Inst.IsAdReady){
					Show();
				}
			}
		}

	}

	public void Show(){
		ADManager.Inst.CheckRewardIsReady();
		IsShow = true;
		MonoBehaviourUtil.SetActive(this,true);

		int ranIndex = Random.Range(0,reward.Length);
		ranItem = DataTableManager.GetItemData(reward[ranIndex]);
		// The last reward scales with progress; for example, MaxStage 3 gives 3000.
		ushort[] Amounts = {1,1,1,1,1,1,2,(ushort)(1000*GameMain.saveData.MaxStage)};
		ranAmount = Amounts[ranIndex];
		_pic.spriteName = ranItem.Art2D;
	}

	public void ClickItem(){
		ADManager.Inst.CheckRewardIsReady();
		if(ADManager.Inst.IsAdReady){
			string itemName;
			if(ranItem.Eff != 0){
				itemName = "[06A2FF](" + ranItem.GetName() + "x" + ranAmount.ToString("N0") + "):" + BuffManager.GetEffectDiscript(ranItem.Eff) + "[-]" +"\n";
			}else{
				itemName = "[06A2FF](" + ranItem.GetName() + "x" + ranAmount.ToString("N0") + ")";
			}
			UI_Common.Inst.ShowConfirmWindow(itemName + DataTableManager.GetTableString(10071),Confirm,UnConfirm);
		}
	}

	void UnConfirm(){
		MonoBehaviourUtil.SetActive(this,false);
		IsShow = false;
		// Later waits are shorter, at 200 to 599 calls.
		ran = Random.Range(200,600);
		counter = 0;
	}

	void Confirm(){
		ADManager.Inst.ShowRewardAD(AfterReward);
	}

	void AfterReward(){
		ItemUnit iu = ItemManager.CreateItem(ranItem.ID,ranAmount);
		ItemManager.AddItem(iu);
		UI_Common.Inst.ShowGetItemHint(iu);
		UI_Main.Inst.CheckQuickItems();
		UI_Main.Inst.UpdateStatus();
		UnConfirm();
	}

}
