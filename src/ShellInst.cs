/*
 * The enemy shell the otter attacks. Init sets a regular NPC whose HP grows with the current
 * stage, and InitBoss sets a boss with fixed HP and a challenge timer. Each Hit deals damage and
 * gives money and experience. The first Hit that finds HP already at 0 runs the death path: drops,
 * quest checks, boss-clear stage progress and a save. Reborn later swaps in a new shell.
 */
using UnityEngine;

public class ShellInst : MonoBehaviour {
	NpcData npcData;
	public UISprite sprite;
	public int Hp;
	public int Hp_Max;
	public TweenAlpha ta;
	bool IsAlive;
	string shell_name;

	void Update(){
	}

	public void InitBoss(EffectData eData){
		isBoss=true;
		npcData=DataTableManager.GetNpcData(eData.ParmB);
		Hp=(int)eData.ParmD;
		Hp_Max=Hp;
		sprite.alpha=1;
		IsAlive=true;
		sprite.spriteName=npcData.Ani_Normal;
		shell_name=DataTableManager.GetTableString(npcData.NameID);
		// When the boss timer expires, ChallengeFaild replaces the boss with a regular shell.
		UI_Common.Inst.bossTimer.Show(eData.ParmC,ChallengeFaild);
		transform.localScale=Vector3.one*5;
	}

	void ChallengeFaild(){
		UI_Main.Inst.AsighNewShell();
		UI_Common.Inst.ShowFloatHint(10075);
	}

	bool isBoss;
	public void Init(NpcData nData){
		npcData=nData;
		sprite.spriteName=nData.Ani_Normal;
		sprite.alpha=1;
		Hp=ComputeHp(nData.Hp);
		Hp_Max=Hp;
		IsAlive=true;
		shell_name=DataTableManager.GetTableString(nData.NameID);
		isBoss=false;
		transform.localScale=Vector3.one*2.5f;
	}

	public void Hit(){
		// Counts every click, even against a dead shell.
		GameMain.saveData.Record_TCT++;
		if(!IsAlive){

			return;
		}


		// HP is tested before damage, so the hit that brings HP to 0 still plays the hit path;
		// death happens on the next Hit.
		if(Hp>0){
			sprite.spriteName=npcData.Ani_Hit;
			CorutineInstance.Inst.TimeWaitEvent(ResumeIdle,0.2f);

			int atk=UI_Main.Inst.cacheOtterAttack;

			// Defense is subtracted, then the buff rate is applied, with a floor of 1: attack 10,
			// def 4, rate 1.5 gives 9; attack 3 against def 5 gives 1.
			atk=Mathf.Max(1,(int)((atk-npcData.Def)*BuffManager.AtkRate));
			Hp-=atk;
			Hp=Mathf.Max(0,Hp);
			// Each hit gives money and experience equal to the rounded buff rate, so a rate below
			// 0.5 gives nothing.
			GameMain.saveData.AddMoney(Mathf.RoundToInt(1*BuffManager.MoneyRate));

			UI_Main.Inst.UpdateStatus();
			DamageUIPool.Inst.ShowDamageText(transform.position,atk);
			UI_Main.Inst.SetHpProgress(Hp,Hp_Max,shell_name);
			if(GameMain.saveData.ComputeLv(Mathf.RoundToInt(1*BuffManager.ExpRate))){
				UI_Main.Inst.PlayLvUpEff();
				UI_Main.Inst.ResetOtterAtk();
			}
			// Random.Range with ints excludes the maximum, so values 0–14 out of 100 give a 15%
			// chance.
			if(npcData.HitDia!=0&&Random.Range(0,100)<15){
				UI_Main.Inst.ShowLittleMsg(npcData.HitDia);
			}
			SoundManager.Inst.PlaySound("hit1");
		}else{
			Hp=0;
			sprite.spriteName=npcData.Ani_Die;
			TransformUtil.PlayerTweener(transform);
			IsAlive=false;

			UI_Main.Inst.SetHpProgress(Hp,Hp_Max,shell_name);
			if(!GameMain.Inst.CheckIllasMonsters(npcData.ID)){
				UI_Common.Inst.ShowFloatHint(10055);
				SoundManager.Inst.PlaySound("new");
			}
			CheckDrops(npcData);
			UI_Main.Inst.CheckQuestRed();
			if(isBoss){
				UI_Common.Inst.bossTimer.Stop();
				UI_Common.Inst.ShowFloatHint(10074);
				// The clear is written to the entry for MaxStage before MaxStage advances;
				// MaxStage stops at 6.
				EffectValues ev=GameMain.Inst.GetStageSaves((ushort)GameMain.saveData.MaxStage);
				ev.v1=2;
				GameMain.Inst.Save();
				UI_Common.Inst.ShowFadeOutWindow(DataTableManager.GetTableString(10074),ChallengeSucced);
				if(GameMain.saveData.MaxStage<6){
					GameMain.saveData.MaxStage++;
				}
			}
			GameMain.Inst.Save();
		}
	}

	/// <summary>
	/// Runs after the fade window. It grants the stage reward only if the current stage's entry is
	/// marked cleared (v1 == 2), then shows the map.
	/// </summary>
	void ChallengeSucced(){
		EffectValues ev=GameMain.Inst.GetStageSaves((ushort)GameMain.saveData.CurrentStage);
		if(ev.v1==2){
			StageData sData=DataTableManager.GetStageData(ev.ID);
			if(sData.Reward!=0){
				ItemUnit iu=ItemManager.CreateItem(sData.Reward,sData.RewardAmount);
				ItemManager.AddItem(iu);
				UI_Common.Inst.ShowGetItemHint(iu,ShowMap);
			}else{
				ShowMap();
			}

		}
		GameMain.Inst.Save();
	}
	void ShowMap (){
		// No new map is shown once MaxStage has reached 6.
		if(GameMain.saveData.MaxStage<6){
			UI_Common.Inst.ShowNewMap(GameMain.saveData.MaxStage);
		}
		
	}
	void CheckDrops(NpcData nData){
		// NPC IDs 19, 20 and 35 always drop exactly one item, picked from effect groups 151, 152
		// and 153.
		if(nData.ID==19){
			System.Collections.Generic.List<EffectData> FX_items=DataTableManager.GetEffectGroup(151);
			int index=CommonFunction.RandEffectIndex(FX_items);
			ushort id=FX_items[index].ParmA;
			DropItemPool.Inst.ShowDropItem(DataTableManager.GetItemData(id));
			ItemUnit iu=ItemManager.CreateItem(id,1);
			ItemManager.AddItem(iu);
		}else if(nData.ID==20){
			System.Collections.Generic.List<EffectData> FX_items=DataTableManager.GetEffectGroup(152);
			int index=CommonFunction.RandEffectIndex(FX_items);
			ushort id=FX_items[index].ParmA;
			DropItemPool.Inst.ShowDropItem(DataTableManager.GetItemData(id));
			ItemUnit iu=ItemManager.CreateItem(id,1);
			ItemManager.AddItem(iu);
		}else if(nData.ID==35){
			System.Collections.Generic.List<EffectData> FX_items=DataTableManager.GetEffectGroup(153);
			int index=CommonFunction.RandEffectIndex(FX_items);
			ushort id=FX_items[index].ParmA;
			DropItemPool.Inst.ShowDropItem(DataTableManager.GetItemData(id));
			ItemUnit iu=ItemManager.CreateItem(id,1);
			ItemManager.AddItem(iu);
		}else{
			System.Collections.Generic.List<EffectValues> dropItems=nData.GetDropItemList();
			for (int i=0; i<dropItems.Count; i++) {
				// p ranges over 0–1000 inclusive, so v1 is a chance in thousandths: v1 = 50 drops
				// on 51 of 1001 rolls, about 5.1%.
				int p=UnityEngine.Random.Range(0,1001);
					if(p<=dropItems[i].v1){
						DropItemPool.Inst.ShowDropItem(DataTableManager.GetItemData(dropItems[i].ID));
						ItemUnit iu=ItemManager.CreateItem(dropItems[i].ID,1);
						ItemManager.AddItem(iu);
					}
			}
		}
	}

	void ResumeIdle(){
		// Skipped if the shell has died during the 0.2 s delay, so the die sprite stays.
		if(Hp>0)
			sprite.spriteName=npcData.Ani_Normal;
	}

	public void Reborn(){
		if(!IsAlive){
			// If CheckStage returns true, no new shell is assigned here.
			if(UI_Main.Inst.CheckStage()){

			}else{
				UI_Main.Inst.AsighNewShell();
			}
		}else{
			sprite.alpha=1;
		}
	}

	public int ComputeHp(uint hpRate)
	{
		// HP is 10^(0.7 × stage) × hpRate, rounded: stage 1 with rate 3 gives 5.01 × 3 ≈ 15, and
		// stage 2 gives 25.1 × 3 ≈ 75.
		return Mathf.RoundToInt(Mathf.Pow(10f,0.7f*GameMain.saveData.CurrentStage)*hpRate);
	}
}
