/*
 * A persistent singleton that loads the data tables and the player's save at startup. It copies
 * the save's arrays into ID-keyed dictionaries for lookup while the game runs, and Save writes
 * them back before every persist. It also caches UI prefab instances under the UI root, runs the
 * switch from login to the Main scene, and adds up equipment stats from the item pack. Other
 * classes reach all of this through the static Inst and saveData, which are set in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;



public class GameMain : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake and read by other classes to reach the runtime dictionaries and UI
	/// helpers.
	/// </summary>
	public static GameMain Inst;
	public static PlayerSaveData saveData;
	/// <summary>
	/// Refreshed at the start of every Update with Time.deltaTime.
	/// </summary>
	public static float CacheDeltaTime;
	public GameObject _UIRoot;
	GameObject _UI_Main;
	public SoundManager soundManager;
	/// <summary>
	/// Cache of live UI instances keyed by the UIMember name. LoadUIPrefab fills it and DestroyUI
	/// empties it, and each GameObject is renamed to its key so ShowUISingle can match by name.
	/// </summary>
	public Dictionary<string,GameObject> UIInst = new Dictionary<string, GameObject>();
	
	public Dictionary<ushort,EffectValues> Illa_Shells = new Dictionary<ushort,EffectValues>();//圖鑑蝸牛

	public Dictionary<ushort,EffectValues> Illa_Items = new Dictionary<ushort,EffectValues>();//圖鑑道具

	public Dictionary<ushort,EffectValues> MarketSaves = new Dictionary<ushort,EffectValues>();//個人商店存檔
	public Dictionary<ushort,EffectValues> StageSaves = new Dictionary<ushort,EffectValues>();//關卡存檔
	public Dictionary<ushort,EffectValues> QuestSaves = new Dictionary<ushort,EffectValues>();//關卡任務存檔
	
	/// <summary>
	/// Keyed by each item's Uid. LoadData rebuilds it from saveData.itemAbility and Save flattens
	/// it back.
	/// </summary>
	public Dictionary<int,ItemUnit> ItemPack = new Dictionary<int,ItemUnit>();//道具欄
	/// <summary>
	/// Becomes true two seconds after the main UI enters, and until then OnApplicationFocus skips
	/// the offline check.
	/// </summary>
	public bool EnterCompelete;
	
	public BuildSymbol buildSymbol =BuildSymbol.Debug;
	public enum BuildSymbol{
		Debug,
		Release,
	}

	
	/// <summary>
	/// The UI root and this object are both marked DontDestroyOnLoad so they survive
	/// SceneManager.LoadScene("Main"). The tables and save are loaded before the sound manager and
	/// login screen are woken, and the log at the end reads saveData, so LoadData must come before
	/// it.
	/// </summary>
	void Awake ()
	{
		Inst = this;
		_UIRoot = GameObject.Find("UI Root");
		DontDestroyOnLoad(gameObject);
		DontDestroyOnLoad(_UIRoot);
		LoadTableFromResources();
		LoadData();
		
		// Requires a SoundManager on this object's first child.
		soundManager = transform.GetChild(0).GetComponent<SoundManager>();
		soundManager.Wake();
		
		GameObject.Find("UI_Login").GetComponent<UI_Login>().WakeLogin();

		Debug.Log ("Player Name:"+saveData.PlayerName +"    UID:"+saveData.UID);
	}
	
	void Update () 
	{
		CacheDeltaTime = Time.deltaTime;
		
		// Escape also receives the Android back button in Unity. The confirm window calls
		// ConfirmQuit only when the player accepts.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			UI_Common.Inst.ShowConfirmWindow("Exit The Game?",ConfirmQuit);
		}
		
	}
	
	void ConfirmQuit()
	{
		Application.Quit();
	}


	
	public void OnPlayerLogin()
	{
		StartCoroutine(StartLoadUI());
		soundManager.PlayBGM("bgm_002");
	}
	
	/// <summary>
	/// LoadScene takes effect at the end of the frame, and yielding a GameObject waits one frame.
	/// The main UI is parented to the persistent UI root, so it survives the scene switch. After
	/// Wake and Enter, a two-second wait runs before EnterCompelete is set.
	/// </summary>
	IEnumerator StartLoadUI()
	{
		
		SceneManager.LoadScene("Main");
		yield return _UI_Main = NGUITools.AddChild(_UIRoot,Resources.Load("UIPrefab/UI_Main") as GameObject);
		_UI_Main.GetComponent<UI_Main>().Wake ();
		_UI_Main.name = "UI_Main";
		UI_Main.Inst.Enter();
		yield return  new WaitForSeconds(2);
		EnterCompelete = true;
	}
	
	/// <summary>
	/// LoadUIPrefab creates the instance if needed. With closeOther, every cached UI is toggled so
	/// that only the one whose name equals the member string stays active. Otherwise only that
	/// instance is activated. Unused assets are then unloaded.
	/// </summary>
	public void ShowUISingle(UIMember member,bool closeOther = false)
	{
		string nameinst = member.ToString();
		LoadUIPrefab(member);
		if(closeOther)
		{
			foreach(GameObject go in UIInst.Values)
			{
				go.SetActive(go.name == nameinst);
			}
		}
		else
		{
			if(UIInst.ContainsKey(nameinst))
			{
				UIInst[nameinst].SetActive(true);
			}
		}
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// A cached instance is returned as-is, with its active state unchanged. Otherwise the prefab
	/// at "UIPrefab/" plus the member name is added under the UI root, renamed to that name,
	/// cached, and activated.
	/// </summary>
	public GameObject LoadUIPrefab(UIMember member)
	{
		if(UIInst.ContainsKey(member.ToString()))
		{
			return UIInst[member.ToString()];
		}

		string pathPrefab = member.ToString();
		GameObject ins = NGUITools.AddChild(_UIRoot,Resources.Load("UIPrefab/"+pathPrefab) as GameObject);
		ins.name = pathPrefab;
		UIInst.Add(pathPrefab,ins);
		ins.SetActive(true);
		return ins;
	}
	
	public void DestroyUI(UIMember member)
	{
		string nameinst = member.ToString();
		if(UIInst.ContainsKey(nameinst))
		{
			GameObject ins = UIInst[nameinst];
			UIInst.Remove(nameinst);
			// The entry is removed from the cache before the object is destroyed, so the next
			// LoadUIPrefab builds a fresh instance.
			Destroy(ins);
		}
	}
	
	void OnApplicationQuit()
	{
		Save();
	}

	/// <summary>
	/// For each EnumDataTables value, the file name comes from its attached EnumClassValue and
	/// "json/&lt;FileName&gt;" is loaded as a TextAsset. A table with no file is skipped without
	/// any message.
	/// </summary>
	void LoadTableFromResources()
	{
		foreach(EnumDataTables t in Enum.GetValues(typeof(EnumDataTables)))
		{
			EnumClassValue curType = t.RetrieveEnum<EnumClassValue>();


			var file = Resources.Load("json/"+curType.FileName,typeof(TextAsset)) as TextAsset; 
		
			if(null != file)
			{
				DataTableManager.Instance.LoadIntoTable(t,file.text);
			}
		}
		
		
	}


	
	/// <summary>
	/// Each dictionary is cleared before refilling, so this can run again. Dictionary.Add throws if
	/// a save array holds the same ID or Uid twice.
	/// </summary>
	void LoadData()
	{
		saveData = SaveLoadData.LoadDataJ();
		//圖鑑蝸牛
		Illa_Shells.Clear();
		for(int i = 0 ; i < saveData.illa_shells.Length ; i ++)
		{
			Illa_Shells.Add(saveData.illa_shells[i].ID,saveData.illa_shells[i]);
		}
		//圖鑑道具
		Illa_Items.Clear();
		for(int i = 0 ; i < saveData.illa_items.Length ; i ++)
		{
			Illa_Items.Add(saveData.illa_items[i].ID,saveData.illa_items[i]);
		}

		//個人商店存檔
		MarketSaves.Clear();
		for(int i = 0 ; i < saveData.MarketSaves.Length ; i ++)
		{
			MarketSaves.Add(saveData.MarketSaves[i].ID,saveData.MarketSaves[i]);
		}
		//關卡存檔
		StageSaves.Clear();
		for(int i = 0 ; i < saveData.StageSaves.Length ; i ++)
		{
			StageSaves.Add(saveData.StageSaves[i].ID,saveData.StageSaves[i]);
		}
		//關卡任務存檔
		QuestSaves.Clear();
		for(int i = 0 ; i < saveData.QuestSaves.Length ; i ++)
		{
			QuestSaves.Add(saveData.QuestSaves[i].ID,saveData.QuestSaves[i]);
		}

		//保存道具欄
		ItemPack.Clear();
		for(int i = 0 ; i < saveData.itemAbility.Length ; i ++)
		{
			ItemPack.Add(saveData.itemAbility[i].Uid, new ItemUnit(saveData.itemAbility[i]));
		}
	}

	
	/// <summary>
	/// Each dictionary is copied into a new array sized to its Count, in the dictionary's
	/// enumeration order. The result of SaveLoadData.SaveDataJ is returned.
	/// </summary>
	public string Save()
	{
		//圖鑑蝸牛
		saveData.illa_shells = new EffectValues[Illa_Shells.Count];
		Illa_Shells.Values.CopyTo(saveData.illa_shells , 0);
		//圖鑑道具
		saveData.illa_items = new EffectValues[Illa_Items.Count];
		Illa_Items.Values.CopyTo(saveData.illa_items , 0);

		//個人商店存檔
		saveData.MarketSaves = new EffectValues[MarketSaves.Count];
		MarketSaves.Values.CopyTo(saveData.MarketSaves , 0);
		//關卡存檔
		saveData.StageSaves = new EffectValues[StageSaves.Count];
		StageSaves.Values.CopyTo(saveData.StageSaves , 0);
		//關卡任務存檔
		saveData.QuestSaves = new EffectValues[QuestSaves.Count];
		QuestSaves.Values.CopyTo(saveData.QuestSaves , 0);
		//保存道具欄
		saveData.itemAbility = new ItemAbility[ItemPack.Count];
		int i = 0;
		foreach(ItemUnit iu in ItemPack.Values)
		{
			saveData.itemAbility[i] = iu.Iab;
			i++;
		}
		return SaveLoadData.SaveDataJ(saveData);
	}
	
	//個人商店存檔
	public  EffectValues GetMarketSaves(ushort id)
	{
		// Get-or-create: an unseen id gets a new EffectValues(id) stored in the dictionary, so
		// changes made to it are kept by the next Save.
		if(MarketSaves.ContainsKey(id))
		{
			return MarketSaves[id];
		}
		else
		{
			MarketSaves.Add(id,new EffectValues(id));
			return MarketSaves[id];
		}

	}
	//關卡任務存檔
	public  EffectValues GetQuestSaves(ushort id)
	{
		// Same get-or-create rule as GetMarketSaves, over the quest saves.
		if(QuestSaves.ContainsKey(id))
		{
			return QuestSaves[id];
		}
		else
		{
			QuestSaves.Add(id,new EffectValues(id));
			return QuestSaves[id];
		}
		
	}
	//關卡存檔
	public  EffectValues GetStageSaves(ushort id)
	{
		// Same get-or-create rule, over the stage saves.
		if(StageSaves.ContainsKey(id))
		{
			return StageSaves[id];
		}
		else
		{
			StageSaves.Add(id,new EffectValues(id));
			return StageSaves[id];
		}
		
	}
	public static Vector3 GetUICamClickPos()
	{
			// Converts the mouse position through whichever camera NGUI reports as current.
			return UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
	}

	/// <returns>The money string.</returns>
	public string GetMoneyStr()
	{
		// "N0" adds group separators and no decimals; for example 1234567 becomes "1,234,567"
		// under an English culture.
		return saveData.Money.ToString("N0");
		
	}
	public int GetEquipAtk()
	{
		
		int atk = 0;
		// A slot value of 0 means empty. A Uid that is missing from the pack adds nothing.
		if(saveData.Equip_Hand != 0  && ItemPack.ContainsKey(saveData.Equip_Hand))
		{
			atk += ItemPack[saveData.Equip_Hand].Dmg;
		}
		if(saveData.Equip_HeadUp != 0  && ItemPack.ContainsKey(saveData.Equip_HeadUp))
		{
			atk += ItemPack[saveData.Equip_HeadUp].Dmg;
		}
		if(saveData.Equip_HeadMid != 0  && ItemPack.ContainsKey(saveData.Equip_HeadMid))
		{
			atk += ItemPack[saveData.Equip_HeadMid].Dmg;
		}
		return atk;
	}
	public int GetEquipSpd()
	{
		int spd = 0;
		if(saveData.Equip_Hand != 0 && ItemPack.ContainsKey(saveData.Equip_Hand))
		{
			spd += ItemPack[saveData.Equip_Hand].Spd;
		}
		if(saveData.Equip_HeadUp != 0 && ItemPack.ContainsKey(saveData.Equip_HeadUp))
		{
			spd += ItemPack[saveData.Equip_HeadUp].Spd;
		}
		if(saveData.Equip_HeadMid != 0 && ItemPack.ContainsKey(saveData.Equip_HeadMid))
		{
			spd += ItemPack[saveData.Equip_HeadMid].Spd;
		}
		return spd;
	}
	public int ComputeDmg()
	{
		int atk = GetEquipAtk();
		// Example: Lv 10 and atk 40 give (1 + 3.5) * 40 / 2 = 90. The cast to int truncates any
		// fraction.
		return (int)((1 + saveData.Lv * 0.35f)*atk/2);
	}

	public int GetEquipID(int part)
	{
		// Entry 0 is a placeholder, so parts 1 to 3 map to Hand, HeadUp and HeadMid, matching
		// SetEquipID, which ignores part 0.
		int[] ids = {0,saveData.Equip_Hand,saveData.Equip_HeadUp,saveData.Equip_HeadMid};
		return ids[part];
	}

	public void SetEquipID(int part,int uID)
	{
		switch(part)
		{
			case 0:
			break;
			case 1:
				saveData.Equip_Hand = uID;
			break;
			case 2:
				saveData.Equip_HeadUp = uID;
			break;
			case 3:
				saveData.Equip_HeadMid = uID;
			break;
		}
	}

	/// <summary>
	/// Returns true for an id already recorded and increments its v1 count. A first sighting is
	/// added with count 1 and returns false. MapPanel reads v1 as the kill count for type 2
	/// conditions.
	/// </summary>
	public bool CheckIllasMonsters(ushort id)
	{
		if(Illa_Shells.ContainsKey(id))
		{
			Illa_Shells[id].v1 ++;
			return true;
		}
		else
		{
			Illa_Shells.Add(id,new EffectValues(id,1));
		}
		return false;
	}
	public bool CheckIllasItems(ushort id)
	{
		
		if(Illa_Items.ContainsKey(id))
		{
			Illa_Items[id].v1 ++;
			return true;
		}
		else
		{
			Illa_Items.Add(id,new EffectValues(id,1));
		}
		return false;
	}

	void OnApplicationPause(bool isPause) 
	{
		if(isPause)
		{
			CorutineInstance.CleanNotification();
			ushort[] noti = {15001,15002,15003};
			// Shows the table string for one of the three ids, chosen at random, after pending
			// notifications are cleared. The game is then saved, because a paused app may never
			// resume.
			CorutineInstance.NotificationMessage(DataTableManager.GetTableString(noti[UnityEngine.Random.Range(0,noti.Length)]),400,false);
			print("-- OnApplicationPause --");
			Save();
		}
	}	
	
	void OnApplicationFocus(bool isFocus) 
	{
		if(isFocus)
		{
			print("-- OnApplicationFocus --");
			CorutineInstance.CleanNotification();
			// The offline check runs only after the main UI has finished entering.
			if(EnterCompelete)
			{
				UI_Offline.CheckOffline();
			}

		}
		
	}
}
