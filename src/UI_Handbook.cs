/*
 * Collection book. On wake, one cloned cell is created for each monster and for each item of kinds
 * 1, 2 and 3, spread over four grids. Show refreshes each cell's collected state, writes
 * per-section counts and an overall percentage, and pauses the otter controller until Close.
 * Clicks are hit-tested against the cells and open a shell detail panel for monsters or a text
 * hint for items.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Handbook : MonoBehaviour {

	public static UI_Handbook Inst;

	public UIGrid _Grid_Monster;
	public UIGrid _Grid_Stone;
	public UIGrid _Grid_Head;
	public UIGrid _Grid_Mid;
	public UITable _Table;

	public GameObject _copy;

	public UILabel _t1;
	public UILabel _t2;
	public UILabel _t3;
	public UILabel _t4;
	public UILabel _title;

	private List<IllaItems> items_monster = new List<IllaItems>();
	private List<IllaItems> items_stone = new List<IllaItems>();
	private List<IllaItems> items_head = new List<IllaItems>();
	private List<IllaItems> items_mid = new List<IllaItems>();

	public int page = 0;

	void Awake() {
		Inst = this;

		InitIllas();
	}

	void Update() {

	}

	public void Show() {
		gameObject.SetActive(true);

		// Monster cells are refreshed but not counted here; their section count comes from
		// Illa_Shells instead.
		for(int i = 0; i < items_monster.Count; ++i) {
			items_monster[i].CheckIllasRecord();
		}

		int get_sto = 0;
		for(int i = 0; i < items_stone.Count; ++i) {
			if(items_stone[i].CheckIllasRecord()) {
				get_sto++;
			}
		}
		int get_hea = 0;
		for(int i = 0; i < items_head.Count; ++i) {
			if(items_head[i].CheckIllasRecord()) {
				get_hea++;
			}
		}
		int get_mid = 0;
		for(int i = 0; i < items_mid.Count; ++i) {
			if(items_mid[i].CheckIllasRecord()) {
				get_mid++;
			}
		}
        int count = items_monster.Count + items_stone.Count + items_head.Count + items_mid.Count;

        // The collected total comes from the two collection dictionaries, not from the cell checks
        // above.
        int get_all = (GameMain.Inst.Illa_Shells.Count + GameMain.Inst.Illa_Items.Count);
        transform.Find("Clloect").GetComponent<UILabel>().text = "Collect " + get_all + "/" + count;
        UI_Main.Inst.otterController.IsPause = true;
		// Fraction collected, capped at 1: 12 of 48 gives 0.25, shown in the title as "25.00%".
		float rate = Mathf.Min(1f, (1.0f / count) * get_all);

		_t1.text = DataTableManager.GetTableString(10062) + "(" + GameMain.Inst.Illa_Shells.Count + "/" + items_monster.Count + ")";
		_t2.text = DataTableManager.GetTableString(10058) + "(" + get_sto + "/" + items_stone.Count + ")";
		_t3.text = DataTableManager.GetTableString(10059) + "(" + get_hea + "/" + items_head.Count + ")";
		_t4.text = DataTableManager.GetTableString(10060) + "(" + get_mid + "/" + items_mid.Count + ")";
		_title.text = DataTableManager.GetTableString(10064) + ("[FFFF00](" + (rate * 100).ToString("0.00") + "%)");
	}

	public void InitIllas() {
		//Monsters
		List<NpcData> nData = DataTableManager.GetAllNpc();
		// InitSize grows the cell list to at least the data count; each cell then takes the entry
		// at its own index, and Reposition lays the grid out again.
		InitSize(nData.Count, items_monster, _Grid_Monster);
		for(int i = 0; i < nData.Count; ++i) {
			items_monster[i].Init(nData[i]);
		}
		_Grid_Monster.Reposition();

		//Stones
		List<ItemData> iData = DataTableManager.GetItemByKind(1);
		InitSize(iData.Count, items_stone, _Grid_Stone);
		for(int i = 0; i < iData.Count; ++i) {
			items_stone[i].Init(iData[i]);
		}
		_Grid_Stone.Reposition();

		//Heads
		List<ItemData> idata_head = DataTableManager.GetItemByKind(2);
		InitSize(idata_head.Count, items_head, _Grid_Head);
		for(int i = 0; i < idata_head.Count; ++i) {
			items_head[i].Init(idata_head[i]);
		}
		_Grid_Head.Reposition();

		//Mids
		List<ItemData> idata_mid = DataTableManager.GetItemByKind(3);
		InitSize(idata_mid.Count, items_mid, _Grid_Mid);
		for(int i = 0; i < idata_mid.Count; ++i) {
			items_mid[i].Init(idata_mid[i]);
		}
		_Grid_Mid.Reposition();

		// The table that stacks the four grids is repositioned last, once every grid has its final
		// size.
		_Table.Reposition();
	}

	public void Close() {
		gameObject.SetActive(false);
		SoundManager.Inst.PlaySound("close");
		UI_Main.Inst.otterController.IsPause = false;
	}

	/// <summary>
	/// Sections are checked in the order monster, stone, head, mid; the first active cell under the
	/// click wins and the method returns.
	/// </summary>
	public void OnPanelClick() {
		Vector3 pos = GameMain.GetUICamClickPos();

		for(int i = 0; i < items_monster.Count; ++i) {
			if(items_monster[i].IsActive && items_monster[i].IsInRange(pos)) {
				print(items_monster[i].Id);
                TransformUtil.PlayerTweenScale(items_monster[i].transform);
                ShowShellHint(DataTableManager.GetNpcData(items_monster[i].Id));
                return;
			}
		}

		for(int i = 0; i < items_stone.Count; ++i) {
			if(items_stone[i].IsActive && items_stone[i].IsInRange(pos)) {
				print(items_stone[i].Id);
                TransformUtil.PlayerTweenScale(items_stone[i].transform);
                ShowItemHint(DataTableManager.GetItemData(items_stone[i].Id));
                return;
			}
		}
		for(int i = 0; i < items_head.Count; ++i) {
			if(items_head[i].IsActive && items_head[i].IsInRange(pos)) {
				print(items_head[i].Id);
                TransformUtil.PlayerTweenScale(items_head[i].transform);
                ShowItemHint(DataTableManager.GetItemData(items_head[i].Id));
                return;
			}
		}
		for(int i = 0; i < items_mid.Count; ++i) {
			if(items_mid[i].IsActive && items_mid[i].IsInRange(pos)) {
				print(items_mid[i].Id);
                TransformUtil.PlayerTweenScale(items_mid[i].transform);
                ShowItemHint(DataTableManager.GetItemData(items_mid[i].Id));
                return;
			}
		}

	}

	/// <summary>
	/// Only grows the list: with 3 cells and a size of 5, it clones _copy twice under the grid.
	/// Existing cells are reused, and surplus cells are left as they are.
	/// </summary>
	public void InitSize(int size, List<IllaItems> _items, UIGrid _grid) {
		if(_items.Count < size) {
			int c = size - _items.Count;
			for(int i = 0; i < c; ++i) {
				GameObject go = NGUITools.AddChild(_grid.gameObject, _copy);
				IllaItems cur = go.GetComponent<IllaItems>();
				_items.Add(cur);
			}
		}
	}

	public void ShowItemHint(ItemData iData) {
		// For a recorded item, its two stored values fill %a and %b of string 10069 with thousands
		// separators; otherwise string 10068 is shown under the name.
		if(GameMain.Inst.Illa_Items.ContainsKey(iData.ID)) {
			EffectValues v = GameMain.Inst.Illa_Items[iData.ID];
			UI_Common.Inst.ShowCommonHint("[00FF00]" + iData.GetName() + "[-]\n" + DataTableManager.GetTableString(10069)
				.Replace("%a", v.v1.ToString("N0")).Replace("%b", v.v2.ToString("N0")));
		} else {
			UI_Common.Inst.ShowCommonHint(iData.GetName() + "\n" + DataTableManager.GetTableString(10068));
		}
	}

	public void ShowShellHint(NpcData nData) {
		Transform trans = this.transform.Find("ShellHint");
		TransformUtil.SetActive(trans, true);
		TransformUtil.PlayerTweener(trans);

		bool get = GameMain.Inst.Illa_Shells.ContainsKey(nData.ID);

		trans.Find("Pic").GetComponent<PlaySprite>().Init(nData);
		// An uncollected shell is drawn in black and named "? ? ?", so the entry stays a
		// silhouette.
		trans.Find("Pic").GetComponent<UISprite>().color = (get)? Color.white: Color.black;
		string n = (get)? DataTableManager.GetTableString(nData.NameID): "? ? ?";
		TransformUtil.SetNGUILabel(trans.Find("Name"), n + "\n" + 
			DataTableManager.GetTableString(10020) + " " + nData.Def);
		// The ID is padded to three digits, so 7 becomes "No.007".
		trans.Find("No").GetComponent<UILabel>().text = "No." + nData.ID.ToString("000");

		//Get drop string
		UILabel _diclabel = trans.Find("Dis").GetComponent<UILabel>();
		_diclabel.text = DataTableManager.GetTableString(10016) + "   /Need Lv." + nData.Lv + "\n"
			+ nData.GetAreaStr() + "\n\n";

		_diclabel.text += DataTableManager.GetTableString(10017) + "\n";
		List<EffectValues> items = nData.GetDropItemList();
		for(int i = 0; i < items.Count; ++i) {
			// Drop rates are stored in tenths of a percent: 125 prints as "12.50%".
			_diclabel.text += DataTableManager.GetTableString(items[i].ID) + "  " + (items[i].v1 / 10.0f).ToString("0.00") + "%\n";
		}
	}

	public void CloseShellHint() {
		TransformUtil.SetActive(this.transform.Find("ShellHint"), false);
		SoundManager.Inst.PlaySound("close");
	}
}
