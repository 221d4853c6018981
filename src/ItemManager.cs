/*
 * Static helpers over GameMain.Inst.ItemPack. They create item units from table data with the
 * amount capped at the stack size, and add them: money and crystal ids go to save fields, and
 * other items merge into existing stacks. They also count items and consume them, either by Uid or
 * by item ID across several stacks.
 */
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
		// Amounts above the stack size are clamped and the excess is dropped; for example,
		// StackAmount 99 and a request of 150 give 99.
		iu.Iab.Amount = Amount <= curType.StackAmount ? Amount : curType.StackAmount;
		return iu;
	}

	/// <summary>
	/// Returns false when nothing enters the pack (id 0, money, crystal). Otherwise the first stack
	/// that can combine absorbs the amount, and any leftover goes in as a new entry under IU's own
	/// Uid.
	/// </summary>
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
				ushort remain = iu.Combine(IU.Amount);
				if(remain != 0)
				{
					IU.Iab.Amount = remain;
					GameMain.Inst.ItemPack.Add(IU.Uid,IU);
				}
				return true;
			}
		}
		GameMain.Inst.ItemPack.Add(IU.Uid,IU);
		// Only equipment added as a new entry is recorded in the item collection. Merged stacks
		// skip this step.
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
	/// <summary>
	/// Returns the amount left after using one, 0 when the stack is used up and removed, or -1 when
	/// the Uid is missing.
	/// </summary>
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
			// The entry is removed only when the amount lands exactly on zero.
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
	/// <summary>
	/// With check set, favorites and equipped units are excluded. If the usable total is below
	/// Amount, nothing is consumed. Uids are collected first so that UseItem can remove entries
	/// without changing the dictionary while it is being enumerated.
	/// </summary>
	public static void UseItemTotaly(ushort ID , int Amount, bool check = false)
	{

		List<int> uids = new List<int>();
		foreach(ItemUnit iu in GameMain.Inst.ItemPack.Values)
		{
			if(iu.Id == ID)
			{
				if(check)
				{
					if(!iu.Iab.Fav && !iu.CheckIsEquiped())
						uids.Add(iu.Uid);
				}
				else
				{
					uids.Add(iu.Uid);
				}
				
			}
		}
		int usable = 0;
		foreach(int u in uids)
			usable += GameMain.Inst.ItemPack[u].Iab.Amount;
		if(usable < Amount)
		{
			Debug.Log("道具數量不足, ID "+ID +"   數量 "+Amount);
			return;
		}
		int remaining = Amount;
		for( int i = 0 ; i < uids.Count ; i ++)
		{

			
			// Stacks drain in collection order. For example, stacks of 3 and 5 with Amount 4: the
			// first stack is removed, remaining becomes 1, and the second stack drops to 4.
			if(remaining >= GameMain.Inst.ItemPack[uids[i]].Iab.Amount)
			{
				remaining -= GameMain.Inst.ItemPack[uids[i]].Iab.Amount;
				ItemManager.UseItem(uids[i],GameMain.Inst.ItemPack[uids[i]].Iab.Amount);
			}
			else
			{
				GameMain.Inst.ItemPack[uids[i]].Iab.Amount -= remaining;
				break;
			}
		}
		
	}


}
