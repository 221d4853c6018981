/*
 * Main play screen. Awake loads the saved stage's shell list and background, Wake sets the static
 * Inst and wakes the map panel, and Enter shows the screen, picks a first shell, refreshes status,
 * equipment and quick items, and plays the intro dialogue until mission1 is set. Shells are chosen
 * by weighted random over StageRate, and CheckStage decides when a stage boss appears. Menu clicks
 * open other panels by button name and then save.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Main : MonoBehaviour {

	public static UI_Main Inst;

	public ShellInst shellInst;

	public List<NpcData> shellGroup;

	public UISprite _progress;
	public UILabel _progress_text;
	public UILabel _progress_hp;

	public OtterController otterController;
	 
	public UISprite _ExpProgress;
	public UILabel _ExpLabel;

	public MapPanel mapPanel;
	public Transform _background;

	public QuickItemManager quickItemManager;

	void Awake() {

		// Runs before Wake sets Inst; InitStage uses only save data and this object's own fields.
		InitStage((ushort)GameMain.saveData.CurrentStage);
	}

	public void Wake() {
		Inst = this;
		_progress.fillAmount = 1;
		mapPanel.Wake();
		
	}

	void Update() {
		if(Input.GetKeyDown(KeyCode.Q)) {
			UI_Common.Inst.ShowFadeOutWindow("@@@", null);
		}
	}

	public int cacheOtterAttack;

	public void Enter() {
		gameObject.SetActive(true);
		shellInst.Init(RandAShell());
		UpdateStatus();
		otterController.LoadHeadUp();
		otterController.LoadHeadMid();
		otterController.LoadHand();
		CheckQuickItems();
		// Damage is cached on entry and recomputed through ResetOtterAtk whenever UpdateStatus
		// runs.
		cacheOtterAttack = GameMain.Inst.ComputeDmg();

		UI_Offline.CheckOffline();

		TransformUtil.SetNGUILabel(transform.Find("Menu/0/Label"), 10040);
		TransformUtil.SetNGUILabel(transform.Find("Menu/1/Label"), 10041);
		TransformUtil.SetNGUILabel(transform.Find("Menu/2/Label"), 10042);
		TransformUtil.SetNGUILabel(transform.Find("Menu/3/Label"), 10044);
		TransformUtil.SetNGUILabel(transform.Find("Menu/4/Label"), 10043);

		CheckQuestRed();

		if(!GameMain.saveData.mission1) {
			UI_Dialog.Inst.ShowDialogue(10002, AfterEvent);
		}
	}

	private void AfterEvent() {
		GameMain.saveData.mission1 = true;
	}

	public void UpdateStatus() {
		TransformUtil.SetNGUILabel(transform.Find("Status/Money"), GameMain.Inst.GetMoneyStr() + "$");
		TransformUtil.SetNGUILabel(transform.Find("Status/Sc"), GameMain.saveData.Crystal.ToString("N0") + "$");
		TransformUtil.SetNGUILabel(transform.Find("Status/Lv"), "Level " + GameMain.saveData.Lv);

		// Equip slot 1 holds the weapon's pack ID; 0 means none, and then the sprite, name and
		// enchant text are left blank instead of looked up.
		int wid = GameMain.Inst.GetEquipID(1);
		transform.Find("Status/Weapon/Sprite").GetComponent<UISprite>().spriteName = (wid != 0)? GameMain.Inst.ItemPack[wid].Art: string.Empty;
		transform.Find("Status/Weapon/Name").GetComponent<UILabel>().text = (wid != 0)? GameMain.Inst.ItemPack[wid].Name: string.Empty;
		transform.Find("Status/Weapon/Atk").GetComponent<UILabel>().text = DataTableManager.GetTableString(10023) + " " + GameMain.Inst.GetEquipAtk().ToString("N0") + "\n"
			+ DataTableManager.GetTableString(10024) + " " + GameMain.Inst.GetEquipSpd().ToString("N0");

		transform.Find("Status/Weapon/Dps").GetComponent<UILabel>().text = DataTableManager.GetTableString(10056).Replace("%v", otterController.DpsDelay.ToString("0.0"));
		transform.Find("Status/Weapon/En").GetComponent<UILabel>().text = (wid != 0)? GameMain.Inst.ItemPack[wid].GetEnStr(): string.Empty;
		_ExpProgress.fillAmount = GameMain.saveData.GetExpProgress();
		_ExpLabel.text = GameMain.saveData.GetExpStr();

		ResetOtterAtk();
	}

	public void PlayLvUpEff() {
		Transform trans = transform.Find("Status/Exp/Eff");
		TransformUtil.SetActive(trans, true);
		TransformUtil.PlayerAllTweener(trans);
	}

	public NpcData RandAShell() {
		return shellGroup[RandShellIndex(shellGroup)];
	}

	/// <summary>
	/// Weighted pick: each entry owns a span the size of its StageRate. With rates 5, 3 and 2 the
	/// sum is 10, and a roll of 6 passes 5 and falls under 8, so index 1 is picked. Returns -1 when
	/// the list is empty or every rate is 0.
	/// </summary>
	public int RandShellIndex(List<NpcData> lists) {
		int rangeSum = 0;
		for(int i = 0; i < lists.Count; ++i) {
			rangeSum += lists[i].StageRate;
		}
		int rand = Random.Range(0, rangeSum);

		int rangeEnd = 0;
		int index = -1;
		for(int i = 0; i < lists.Count; ++i) {
			rangeEnd += lists[i].StageRate;
			if(rangeEnd > rand) {
				index = i;
				break;
			}
		}
		return index;
	}

	public void AsighNewShell() {
		shellInst.Init(RandAShell());
	}

	public void ClickMenu(GameObject bt) {
        SoundManager.Inst.PlaySound("bt");
		// Buttons are told apart by GameObject name, "0" to "4"; whichever panel opens, the banner
		// is hidden and the game is saved.
		if(bt.name == "2") {
			GameMain.Inst.ShowUISingle(UIMember.UI_Handbook, false);
			UI_Handbook.Inst.Show();
		} else if(bt.name == "0") {
			GameMain.Inst.ShowUISingle(UIMember.UI_Pocket, false);
			UI_Pocket.Inst.Enter();
		} else if(bt.name == "1") {
			GameMain.Inst.ShowUISingle(UIMember.UI_Shops, false);
			UI_Shops.Inst.Enter();
		} else if(bt.name == "3") {
			GameMain.Inst.ShowUISingle(UIMember.UI_Settings, false);
			UI_Settings.Inst.Enter();
		} else if(bt.name == "4") {
			GameMain.Inst.ShowUISingle(UIMember.UI_Quest, false);
			UI_Quest.Inst.Show();
		}

        ADManager.Inst.ActiveTheBanner(false);
        GameMain.Inst.Save();
	}

	public void SetHpProgress(int cur, int max, string n) {
		// The fill is cur/max, so 30 of 120 gives 0.25.
		_progress.fillAmount = (1.0f / max) * cur;
		_progress_text.text = n;
		_progress_hp.text = cur.ToString("N0");
	}

	public void ClickMap() {
		mapPanel.Show();
	}

	public void InitStage(ushort stage) {
		GameMain.saveData.CurrentStage = stage;
		shellGroup = DataTableManager.ParseStageNpc(stage);

		ReloadBackGround();
	}

	public void ReloadBackGround() {
		string name = "Area_" + GameMain.saveData.CurrentStage;
		// The background is replaced only when the stage changed: a child with another name is
		// destroyed and "Texture/Area_<stage>" is loaded in its place, with no child the prefab is
		// just loaded, and a child with the matching name is kept.
		if(_background.childCount > 0 && _background.GetChild(0).name != name) {
			Destroy(_background.GetChild(0).gameObject);
			GameObject go = NGUITools.AddChild(_background.gameObject, (GameObject)Resources.Load("Texture/" + name));
			go.name = name;
		} else if(_background.childCount == 0) {
			GameObject go = NGUITools.AddChild(_background.gameObject, (GameObject)Resources.Load("Texture/" + name));
			go.name = name;
		}
	}

	public GameObject _bossBt;
	public bool CheckStage() {
		_bossBt.SetActive(false);

		// When v1 is 0, the three conditions are tested; if all pass, v1 is set to 1, the boss of
		// MaxStage starts and true is returned. When v1 is 1, only the boss button is shown.
		EffectValues ev = GameMain.Inst.GetStageSaves((ushort)GameMain.saveData.CurrentStage);
		if(ev.v1 == 0) {
			StageData sData = DataTableManager.GetStageData(ev.ID);
			// A condition type of 0 counts as met, so an empty condition slot does not block the
			// boss.
			bool c1 = mapPanel.CheckCondiction(sData.Con1, sData.Con1_p1, sData.Con1_p2) || sData.Con1 == 0;
			bool c2 = mapPanel.CheckCondiction(sData.Con2, sData.Con2_p1, sData.Con2_p2) || sData.Con2 == 0;
			bool c3 = mapPanel.CheckCondiction(sData.Con3, sData.Con3_p1, sData.Con3_p2) || sData.Con3 == 0;

			if(c1 && c2 && c3) {
				ev.v1 = 1;
				shellInst.InitBoss(DataTableManager.GetBossData((ushort)GameMain.saveData.MaxStage));
				UI_Common.Inst.ShowFloatHint(10076);
				GameMain.Inst.Save();
				return true;
			}
		} else if(ev.v1 == 1) {
			_bossBt.SetActive(true);
		}

		return false;
	}
	
	public void ClickBoss() {
		UI_Common.Inst.ShowFloatHint(10076);
		shellInst.InitBoss(DataTableManager.GetBossData((ushort)GameMain.saveData.MaxStage));
		_bossBt.SetActive(false);
	}

	public void ShowLittleMsg(ushort content) {
		Transform trans = transform.Find("littlemsg");
		TransformUtil.SetActive(trans, true);
		TransformUtil.SetNGUILabel(trans, content);
		TransformUtil.PlayerTweener(trans);
	}

	public void CheckQuickItems() {
		quickItemManager.CheckQuicks();
	}

	public void ResetOtterAtk() {
		cacheOtterAttack = GameMain.Inst.ComputeDmg();
	}

	public void CheckQuestRed() {
		TransformUtil.SetActive(transform.Find("Menu/4/Dot"), UI_Quest.CheckHasFinish());
	}

	public void MoneyUpgrade() {
		// The cost of buying the next level is the missing exp times Lv/3 in integer division: at
		// Lv 7 with 200 of 500 exp, it is 300 × 2 = 600. Levels 1 and 2 give 0, and then no window
		// opens.
		int c = (GameMain.saveData.GetNextExp() - GameMain.saveData.Exp) * (GameMain.saveData.Lv / 3);
		if(c > 0) {
			UI_Common.Inst.ShowConfirmWindow(DataTableManager.GetTableString(10070).Replace("%v", c.ToString("N0")), ConfirmMoneyUpgrade, null);
		}
	}

	private void ConfirmMoneyUpgrade() {
		// The cost is recomputed when the player confirms, so it matches the current exp and
		// level; with too little money a hint shows and nothing changes.
		int c = (GameMain.saveData.GetNextExp() - GameMain.saveData.Exp) * (GameMain.saveData.Lv / 3);
		if(GameMain.saveData.Money < c) {
			UI_Common.Inst.ShowFloatHint(10002);
		} else {
			GameMain.saveData.Money -= c;
			GameMain.saveData.Lv += 1;
			GameMain.saveData.Exp = 0;
			UI_Common.Inst.ShowFloatHint("[FFFF00]" + DataTableManager.GetTableString(10028));
			UpdateStatus();
            SoundManager.Inst.PlaySound("new");
            GameMain.Inst.Save();
        }
	}
}
