/*
 * Serializable player progress: profile text, collections of saved entries, stage, currency, audio
 * volumes, equipment IDs and records. Besides the fields, it keeps money from overflowing and runs
 * the level curve, where each level needs Lv^1.05 × 10 experience, capped at level 999.
 */
using UnityEngine;

[System.Serializable]
public class PlayerSaveData {
	public int UID;
	public string PlayerName=string.Empty;
	public string StatusTag="- - - -";
	public string 	Inheritcode="- - - -";
	public EffectValues[] illa_shells=new EffectValues[0];
	public EffectValues[] illa_items=new EffectValues[0];
	public EffectValues[] MarketSaves=new EffectValues[0];
	public EffectValues[] QuestSaves=new EffectValues[0];
	public ItemAbility[] itemAbility=new ItemAbility[0];
	public EffectValues[] StageSaves = new EffectValues[0];
	public int CurrentStage=1;
	public int MaxStage=1;

	public float BGM_Volume=0.5f;
	public float Sound_Volume=0.5f;
	public int 	Money;
	public int 	Crystal;
	public int 	Lv=1;
	public int 	Exp;
	public ushort AD_MoneyCount=1;
	public long OfflineCheck;
	public int UDIDCounter=1;
	public int LanguageSet;
	public int Equip_Hand;
	public int Equip_HeadUp;
	public int Equip_HeadMid;
	public int Equip_Body;
	public int Record_CPS;
	public long Record_TCT;

	public bool mission1;

	public int GetNewUid(){
		// Increments before returning, so with the default counter of 1 the first ID handed out is
		// 2.
		UDIDCounter++;
		return UDIDCounter;
	}


	public void AddMoney(int value){
		// Headroom below int.MaxValue; a larger positive value saturates Money instead of
		// wrapping. Negative values are added as is.
		int remain=int.MaxValue-Money;
		if(value>remain){
			Money=int.MaxValue;
			Debug.LogWarning("over flow");
		}else{
			Money+=value;
		}
	}

	public string GetMoneyStr(){
		return Money.ToString("N0");
	}

	public int GetNextExp(){
		if(Lv>=999){
			return 0;
		}else{
			// Truncated to int: Lv 1 needs 10, Lv 2 needs 2^1.05 × 10 ≈ 20.7, so 20.
			return (int)(Mathf.Pow(Lv,1.05f)*10);
		}

	}

	/// <summary>
	/// Adds exp and carries any surplus into the next levels recursively; returns true if at least
	/// one level was gained. Example: Lv 1, Exp 8, gain 5 gives 13 ≥ 10, so Lv 2 and a recursion
	/// with 3 leaves Exp 3 of 20. At level 999 nothing is added.
	/// </summary>
	public bool ComputeLv(int exp){
		int nexpmax=GetNextExp();
		if(nexpmax==0){
		 return false;
		}
			Exp+=exp;
			if(Exp>=nexpmax){
				int nexp=Exp-nexpmax;
				Lv++;
				Exp=0;
				ComputeLv(nexp);
				return true;
			}
		return false;
	}

	public float GetExpProgress(){
		int next=GetNextExp();
		// Fraction from 0 to 1 of the current level; at the cap it reports full.
		return next==0?1f:(1f/next)*Exp;
	}
	public string GetExpStr(){
		return Exp+"/"+GetNextExp();
	}
}
