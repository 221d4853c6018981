using UnityEngine;
using System.Collections.Generic;

public class ItemManager : MonoBehaviour 
{

	void Awake () 
	{
	}
	


	public  static ItemUnit  CreateItem( ushort ID , ushort Amount )
	{
		ItemData curType = DataTableManager.GetItemData(ID);
		ItemAbility iab =  ItemAbility.ItemAbilityGerarator ( curType );
		ItemUnit iu = new ItemUnit(iab);
		iu.Iab.Amount = Amount <= curType.StackAmount ? Amount : curType.StackAmount;
		return iu;
	}

	public static bool AddItem( ItemUnit IU )
	{
		if(IU.Id == 0)
		{
			print("ID為0的道具");
			return false;

		}
		if(IU.Id == 2602) // money
		{
			GameMain.saveData.AddMoney(IU.Amount);
			return false;
		}
		if(IU.Id == 2601) // crystal
		{
			GameMain.saveData.Crystal += IU.Amount;
			return false;
		}
		foreach( ItemUnit iu in  GameMain.Inst.ItemPack.Values)
		{
			if(iu.CombineAble(IU))
			{
				ushort remind = iu.Combine(IU.Amount);
				if(remind != 0)
				{
					IU.Iab.Amount = remind;
					GameMain.Inst.ItemPack.Add(IU.Uid,IU);
				}
				return true;
			}
		}
		GameMain.Inst.ItemPack.Add(IU.Uid,IU);
		if(IU.IsEquip)
		{
			if(GameMain.Inst.CheckIllasItems(IU.Id))
			{
			}
		}
		return true;
	}

	public static int GetItemAmount(ushort id)
	{
		int amount = 0;
		foreach(ItemUnit iu in GameMain.Inst.ItemPack.Values)
		{
			if(iu.Id == id)
			{
				amount += iu.Amount;
			}
		}
		return amount;
	}
	public static bool CheckHasItem(ushort id)
	{
		foreach(ItemUnit iu in GameMain.Inst.ItemPack.Values)
		{
			if(iu.Id == id)
			{
				return true;
			}
		}
		return false;
	}
	public static int UseItem(int uid)
	{
		if(GameMain.Inst.ItemPack.ContainsKey(uid))
		{
			GameMain.Inst.ItemPack[uid].Iab.Amount --;
			if(GameMain.Inst.ItemPack[uid].Iab.Amount == 0)
			{
				GameMain.Inst.ItemPack.Remove(uid);
				return 0;
			}
			return GameMain.Inst.ItemPack[uid].Iab.Amount;	
		}
		else
		{
			Debug.LogError("找不到道具 UID:"+uid);
		}
		return -1;
	}

	public static void UseItem(int uid,int Amount)
	{
		if(GameMain.Inst.ItemPack.ContainsKey(uid))
		{
			GameMain.Inst.ItemPack[uid].Iab.Amount -= Amount;
			if(GameMain.Inst.ItemPack[uid].Iab.Amount == 0)
			{
				GameMain.Inst.ItemPack.Remove(uid);
			}
		}
		else
		{
			Debug.LogError("找不到道具 UID:"+uid);
		}
	}
	public static void UseItemTotaly(ushort ID , int Amount, bool check = false)
	{

		if(ItemManager.GetItemAmount(ID) < Amount)
		{
			Debug.Log("道具數量不足, ID "+ID +"   數量 "+Amount);
			return;
		}
		

		List<int> cact = new List<int>();
		foreach(ItemUnit iu in GameMain.Inst.ItemPack.Values)
		{
			if(iu.Id == ID)
			{
				if(check)
				{
					if(!iu.Iab.Fav && !iu.CheckIsEquiped())
						cact.Add(iu.Uid);
				}
				else
				{
					cact.Add(iu.Uid);
				}
				
			}
		}
		int usable = 0;
		foreach(int u in cact)
			usable += GameMain.Inst.ItemPack[u].Iab.Amount;
		if(usable < Amount)
		{
			Debug.Log("道具數量不足, ID "+ID +"   數量 "+Amount);
			return;
		}
		int xxaa = Amount;
		for( int i = 0 ; i < cact.Count ; i ++)
		{

			
			if(xxaa >= GameMain.Inst.ItemPack[cact[i]].Iab.Amount)
			{
				xxaa -= GameMain.Inst.ItemPack[cact[i]].Iab.Amount;
				ItemManager.UseItem(cact[i],GameMain.Inst.ItemPack[cact[i]].Iab.Amount);
			}
			else
			{
				GameMain.Inst.ItemPack[cact[i]].Iab.Amount -= (ushort) xxaa;
				break;
			}
		}
		
	}


}
