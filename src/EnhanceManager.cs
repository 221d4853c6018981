/*
 * Runs the enhance panel for equipment. Check caches the unit and shows the panel only for equip
 * kinds. Each of the three payment paths (rewarded video, money, one crystal) checks the unit and
 * the level cap of 10, asks for confirmation and then runs ExcuteEnhance. ExcuteEnhance rolls
 * against a per-level success rate and raises or lowers the level by one. It records a new best
 * level in the item's collection entry, then shows and saves the result. The confirm callbacks
 * read cacheUnit, so it must stay set until they run.
 */
using UnityEngine;

public class EnhanceManager : MonoBehaviour {

	ItemUnit cacheUnit;
	
	public UILabel _t1;
	public UILabel _t2;
	public UILabel _t3;

	float timer;

	// Use this for initialization
	void Awake ()
	{
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Check(ItemUnit iu)
	{
		cacheUnit = iu;
		
		SetActive(iu.IsEquip);
		
		_t1.text = DataTableManager.GetTableString(10063);
		_t2.text = DataTableManager.GetTableString(10063);
		_t3.text = DataTableManager.GetTableString(10063);
	}
	
	public void SetActive(bool value)
	{
		gameObject.SetActive(value);
	}
	
	public int GetSuccedRate(int value)
	{
		// The array is indexed by the current enhance level, 0 to 10; level 10 maps to 0, and the
		// callers stop at 10 before calling.
		int[] rateList = new int[]{100, 100, 100, 95, 90, 80, 70, 60, 40, 30, 0};
		
		return rateList[value];
	}
	
	public int GetCost(int value)
	{
		// For example, level 3 costs 1000, which the N0 format shows as "$1,000".
		int[] costList = new int[]{300, 400, 500, 1000, 2000, 5000, 7000, 8000, 10000, 12000, 0};
		
		return costList[value];
	}
	
	public void ByVideo()
	{
		// The readiness check starts before the confirm window opens, and confirmByVideo checks
		// again before showing the ad.
		ADManager.Inst.CheckRewardIsReady();
		
		if(cacheUnit == null)
		{
			UI_Common.Inst.ShowCommonHint("unknow error");
			return;
		}
		
		if(cacheUnit.Enhance >= 10)
		{
			UI_Common.Inst.ShowCommonHint(10027);
		}
		else
		{
			string ConfirmStr = DataTableManager.GetTableString(10025);

			int rate = GetSuccedRate(cacheUnit.Enhance);

			UI_Common.Inst.ShowConfirmWindow(ConfirmStr.Replace("%b", rate + "%"), confirmByVideo, null);
		}
	}
	
	void confirmByVideo()
	{
		ADManager.Inst.CheckRewardIsReady();
		
		if(ADManager.Inst.IsAdReady)
		{
			ADManager.Inst.ShowRewardAD(ExcuteEnhance);
		}
		else
		{
			UI_Common.Inst.ShowCommonHint(2022);
		}
	}
	
	public void ByCoin()
	{
		if(cacheUnit == null)
		{
			UI_Common.Inst.ShowCommonHint("unknow error");
			return; 
		}
		
		if(cacheUnit.Enhance >= 10)
		{
			UI_Common.Inst.ShowCommonHint(10027);
		}
		else
		{
			int needCost = GetCost(cacheUnit.Enhance);
			
			if(GameMain.saveData.Money < needCost)
			{
				UI_Common.Inst.ShowCommonHint(10002);
			}
			else
			{
				string ConfirmStr = DataTableManager.GetTableString(10026);
			
				int rate = GetSuccedRate(cacheUnit.Enhance);
				
				UI_Common.Inst.ShowConfirmWindow(ConfirmStr.Replace("%a","$"+needCost.ToString("N0")).Replace("%b", rate + "%"), ConfirmByCoin, null);
				
			}
		}
	}
	
	void ConfirmByCoin()
	{
		int needCost = GetCost(cacheUnit.Enhance);
		
		GameMain.saveData.Money -= needCost;
		UI_Main.Inst.UpdateStatus();
		ExcuteEnhance();
	}
	
	public void ByOtterCoin()
	{
		if(cacheUnit == null)
		{
			UI_Common.Inst.ShowCommonHint("unknow error");
			return; 
		}
		
		if(cacheUnit.Enhance >= 10)
		{
			UI_Common.Inst.ShowCommonHint(10027);
		}
		else
		{
			if(GameMain.saveData.Crystal < 1)
			{
				UI_Common.Inst.ShowCommonHint(10002);
			}
			else
			{
				string ConfirmStr = DataTableManager.GetTableString(10026);
				
				int rate = GetSuccedRate(cacheUnit.Enhance);
				
				UI_Common.Inst.ShowConfirmWindow(ConfirmStr.Replace("%a",DataTableManager.GetTableString(2601) + " x1").Replace("%b", rate + "%"), ConfirmByOtterCoin, null);
				
			}
		}
	}
	
	void ConfirmByOtterCoin()
	{
		GameMain.saveData.Crystal -= 1;
		UI_Main.Inst.UpdateStatus();
		ExcuteEnhance();
	}
	
	void ExcuteEnhance()
	{
		// The rate is scaled to the range 0 to 1000, and Random.Range(0, 1001) returns 0 to 1000
		// inclusive. So a rate of 100 always succeeds, and 95 succeeds on 951 of 1001 rolls.
		int rate = GetSuccedRate(cacheUnit.Enhance) * 10;
		
		if(Random.Range(0, 1001) <= rate)
		{	
			cacheUnit.Iab.En ++;
			
			//[ok]
			UI_Common.Inst.ShowFloatHint(10028);
			
			SoundManager.Inst.PlaySound("new");
			
			if(GameMain.Inst.Illa_Items.ContainsKey(cacheUnit.Id)
				&& 
				cacheUnit.Iab.En > GameMain.Inst.Illa_Items[cacheUnit.Id].v2)
			{
				GameMain.Inst.Illa_Items[cacheUnit.Id].v2 = cacheUnit.Iab.En;
			}
		}
		else
		{
			//[ng]
			UI_Common.Inst.ShowFloatHint(10029);
			// A failed roll costs one level, so from level 3 up, where rates drop below 100, the
			// level can go down.
			cacheUnit.Iab.En --;
		}
		
		UI_Pocket.Inst.ShowHint(cacheUnit);
		
		GameMain.Inst.Save();
	}
}
