/*
 * A stage-select map over six area transforms. Show locks each area past MaxStage, places the
 * player marker on the current stage, and lists that stage's unlock conditions in green when they
 * are met. ClickMap moves to an unlocked stage, and Close re-initializes the main UI's stage and
 * saves. Wake must run before Show, because it fills _Areas.
 */
using UnityEngine;

public class MapPanel : MonoBehaviour {

	public Transform[] _Areas;

	public Transform _you;


	public void Wake () 
	{
		gameObject.SetActive(false);
		_Areas = new Transform[6];
		for(int i = 0 ; i < 6 ; i ++)
		{
			// Index i holds the child named Area_(i+1).
			_Areas[i] = transform.Find("Area_" + (i+1));
		}
	}
	
	void Update () {
	
	}

	public void Show()
	{
		SoundManager.Inst.PlaySound("map");
		TransformUtil.PlayerTweener(transform);
		gameObject.SetActive(true);
		for(int i = 0 ; i < _Areas.Length ; i ++)
		{
			int t = i + 1;
			// Area index i is unlocked when MaxStage is at least i+1. For example, MaxStage 3
			// leaves the Lock visible on Area_4 to Area_6.
			TransformUtil.SetActive(_Areas[i].Find("Lock"), !(GameMain.saveData.MaxStage >= t));
		}
		// CurrentStage is 1-based. The marker uses the Lock child's position even when that Lock
		// is hidden.
		_you.position = _Areas[GameMain.saveData.CurrentStage -1].Find("Lock").position;
		// The sixth area stays hidden entirely until MaxStage reaches 6.
		TransformUtil.SetActive(_Areas[5], GameMain.saveData.MaxStage >= 6);
		ParseConficionStr();
	}
	public void Close()
	{
		gameObject.SetActive(false);
		UI_Main.Inst.InitStage((ushort)GameMain.saveData.CurrentStage);
		GameMain.Inst.Save();
	}
	/// <summary>
	/// Rebuilds the label from scratch. "[00FF00]" and "[FFFFFF]" are NGUI color tags and "[-]"
	/// ends the color. A condition type of 0 marks an unused slot, and a Reward of 0 adds no reward
	/// line.
	/// </summary>
	public void ParseConficionStr()
	{
		StageData sd = DataTableManager.GetStageData((uint)GameMain.saveData.CurrentStage);
		UILabel lb =  transform.Find("Condiction").GetComponent<UILabel>();
		lb.text = DataTableManager.GetTableString(10012) + "\n";
		if(sd.Con1 != 0)
		{
			string color = CheckCondiction(sd.Con1, sd.Con1_p1, sd.Con1_p2)? "[00FF00]": "[FFFFFF]";
			lb.text += color+ GetCondictionStr(sd.Con1, sd.Con1_p1, sd.Con1_p2) +"[-]" + "\n";
		}
		if(sd.Con2 != 0)
		{
			string color = CheckCondiction(sd.Con2, sd.Con2_p1, sd.Con2_p2)? "[00FF00]": "[FFFFFF]";
			lb.text += color+ GetCondictionStr(sd.Con2, sd.Con2_p1, sd.Con2_p2) +"[-]"+ "\n";
		}
		if(sd.Con3 != 0)
		{
			string color = CheckCondiction(sd.Con3, sd.Con3_p1, sd.Con3_p2)? "[00FF00]": "[FFFFFF]";
			lb.text += color+ GetCondictionStr(sd.Con3, sd.Con3_p1, sd.Con3_p2)+"[-]" + "\n";
		}
		if(sd.Reward != 0)
		{
			lb.text += "\n"+ DataTableManager.GetTableString(10014) +" "+ DataTableManager.GetItemData(sd.Reward).GetName();
		}
		
	}
	public  void ClickMap ( GameObject  bt)
	{
		// Reads the stage from the last character of the button name, so only single-digit stages
		// parse; a name ending in "4" gives 4.
		int stage = int.Parse(bt.name.Substring(bt.name.Length-1));
		if(GameMain.saveData.MaxStage < stage)
		{
			UI_Common.Inst.ShowCommonHint("關卡未解鎖");
		}
		else
		{
			_you.position = _Areas[stage-1].Find("Lock").position;
			GameMain.saveData.CurrentStage = stage;
			print(DataTableManager.GetStageData((ushort)stage).NameID);
			UI_Common.Inst.ShowFloatHint("Go " +DataTableManager.GetTableString(DataTableManager.GetStageData((ushort)stage).NameID));
		}
		ParseConficionStr();
	}



	/// <summary>
	/// Type 1: level of at least a. Type 2: collection count for id a of at least b. Type 3: at
	/// least b of item a held. Type 4 and unknown types are never met.
	/// </summary>
	public bool CheckCondiction(byte con, ushort a, ushort b)
	{
		switch(con)
		{
		case 1:
			return GameMain.saveData.Lv >= a;
		case 2:
			return GameMain.Inst.Illa_Shells.ContainsKey(a) && GameMain.Inst.Illa_Shells[a].v1 >= b;
		case 3:
			return ItemManager.GetItemAmount(a) >= b;
		case 4:
			return false;
		default:
			return false;
		}
	}
	/// <summary>
	/// Replaces %a, %b and %c in each type's table string. For type 2 with a count of 3 and b of 5,
	/// %c becomes "3/5". Unknown types give an empty string, which leaves a blank colored line.
	/// </summary>
	public string GetCondictionStr(byte con, ushort a, ushort b)
	{
		string str;
		switch(con)
		{
		case 1:
			str = DataTableManager.GetTableString(10501);
			return str.Replace("%a", a + "");
		case 2:
			str = DataTableManager.GetTableString(10502);
			string npcName = DataTableManager.GetNpcData(a).GetName();
			int count = 0;
			if(GameMain.Inst.Illa_Shells.ContainsKey(a))
			{
				count = GameMain.Inst.Illa_Shells[a].v1;
			}
			return str.Replace("%b", b + "").Replace("%a", npcName).Replace("%c", count + "/" + b);
		case 3:
			str = DataTableManager.GetTableString(10503);
			string itemName = DataTableManager.GetItemData(a).GetName();
			return str.Replace("%b", b + "").Replace("%a", itemName).Replace("%c", ItemManager.GetItemAmount(a) + "/" + b);
		default:
			return string.Empty;
		}
	}
}
