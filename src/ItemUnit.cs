/*
 * Pairs one saved ItemAbility with its table ItemData, looked up once at construction, and exposes
 * both through properties. Kinds 1 to 3 are equipment. An equipment item counts as equipped when
 * GameMain's equip id for its kind equals this uid.
 */
using UnityEngine;

public class ItemUnit
{
	public ItemAbility Iab;
	
	public ItemData IData;
	
	public ItemUnit(ItemAbility iab)
	{
		Iab = iab;
		
		IData = DataTableManager.GetItemData(iab.Id);
	}
	
	
	public int Uid
	{
		get { return Iab.Uid; }
	}
	
	public ushort Id
	{
		get { return Iab.Id; }
	}
	
	public string Art
	{
		get { return IData.Art2D; }
	}
	
	public byte Kind
	{
		get { return IData.Kind; }
	}
	
	public int Amount
	{
		get { return Iab.Amount; }
	}
	
	public string Name
	{
		get { return DataTableManager.GetTableString(IData.NameID); }
	}
	
	public ushort Dmg
	{
		// Each enhance level adds 30% of the base value, and the cast truncates: Dmg 7 at level 1
		// gives 9.1, which becomes 9.
		get { return (ushort)(IData.Dmg * (1+0.3f*Iab.En)) ; }
	}
	
	public ushort Spd
	{
		get { return (ushort)(IData.Spd * (1+0.3f*Iab.En)); }
	}
	
	public ushort Eff
	{
		get { return IData.Eff; }
	}
	
	public uint Price
	{
		get { return IData.Price; }
	}
	
	public int Enhance
	{
		get { return Iab.En;}
	}
	
	public bool IsSellable
	{
		get {return !CheckIsEquiped() && !Iab.Fav && IData.Price != 0;}
	}
	
	public bool IsEquip
	{
		get { return Kind == 1 || Kind == 2 || Kind == 3;}
	}
	
	public string GetEnStr()
	{
		if(Iab.En == 0)
		{
			return string.Empty;
		}
		else
		{
			return "+" + Iab.En;
		}
	}
	
	public bool CombineAble(ItemUnit compare)
	{
		return compare.Id == Id && Amount < DataTableManager.GetItemData(Id).StackAmount;
	}
	
	public ushort Combine(int value)
	{
		// For example, with StackAmount 99, Amount 90 and value 15, the vacancy is 9. The stack is
		// filled to 99 and 6 is returned as overflow to place elsewhere.
		int vacancy = IData.StackAmount - Amount;
		
		if(value <= vacancy)
		{
			Iab.Amount += value;
			return 0;
		}
		else
		{
			Iab.Amount = IData.StackAmount;
			return (ushort)(value-vacancy);
		}
	}
	
	public bool CheckIsEquiped()
	{
		byte n = Kind;
		
		if(n == 1 || n == 2 || n == 3)
		{
			int eId = GameMain.Inst.GetEquipID(n);
			return eId == Uid;
		}
		else
		{
			return false;
		}
	}
}
