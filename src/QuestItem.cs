/*
 * One row of the quest list. Init fills the description, the reward icon and amount, and the
 * claimed state from the quest's saved entry, where v2 == 1 means the reward was taken. ClickItem
 * grants the ParmD item ParmE times once the quest is finished and not yet claimed, then refreshes
 * the UI and saves.
 */
using UnityEngine;

public class QuestItem : MonoBehaviour {
	public UILabel _dis;
	public UISprite _reward;
	public UILabel _reward_name; 
	public UILabel _compelete;
	public UISprite _face;
	public GameObject _dot;
	public GameObject _check;
	public EffectData eData;

	public bool Finished;
	void Start () {
	
	}

	void Update () {

	}

	public void Init(EffectData edata){
		eData=edata;
		_dis.text=UI_Quest.ParseQuestDiscript(eData);
		EffectValues ev=GameMain.Inst.GetQuestSaves(eData.ID);

		// Any nonzero v2 counts as claimed for the face and text, while the red dot and Finished
		// test for exactly 1.
		_face.spriteName=ev.v2!=0?"head_otter_1":"head_otter_2";

		_compelete.text=ev.v2!=0?DataTableManager.GetTableString(10048):DataTableManager.GetTableString(10049);

		ItemData iData=DataTableManager.GetItemData(edata.ParmD);
		_reward.spriteName=iData.Art2D;
		_reward_name.text=iData.GetName()+"x"+edata.ParmE;
		_dot.SetActive(UI_Quest.CheckQuestFinished(eData)&&ev.v2!=1);
		Finished=ev.v2==1;
		_check.SetActive(Finished);

		MonoBehaviourUtil.SetActive(this,true);
	}

	public bool IsInRange(float y){
		// The row is treated as hit when its world y is within 0.1 of the given y.
		return Mathf.Abs(transform.position.y-y)<0.1f;
	}

	public void ClickItem(){
		EffectValues ev=GameMain.Inst.GetQuestSaves(eData.ID);
		if(!UI_Quest.CheckQuestFinished(eData)){
			UI_Common.Inst.ShowFloatHint(10049);
			return;
		}
		if(ev.v2==1){
			UI_Common.Inst.ShowFloatHint(10048);
		}else{
			// The flag is set before the item is granted, and the save at the end persists both.
			ev.v2=1;
			ItemUnit iu=ItemManager.CreateItem((ushort)eData.ParmD,(ushort)eData.ParmE);
			ItemManager.AddItem(iu);
			UI_Common.Inst.ShowGetItemHint(iu,null);
			UI_Main.Inst.UpdateStatus();
			SoundManager.Inst.PlaySound("money");
			UI_Quest.Inst.Show();

			GameMain.Inst.Save();
		}
	}
}
