/*
 * Light record for a merged quick item: its ID, sprite and total amount, with lookups of the
 * item's name and buff effect from the data tables.
 */
using UnityEngine;

public class QuickItemStruct {
	public ushort ID;
	public string Art;
	public int Amount;

	public ItemData GetItem(){
		return DataTableManager.GetItemData(ID);
	}

	public string GetName(){
		return DataTableManager.GetItemData(ID).GetName();
	}

	public EffectData GetEffect(){
		return DataTableManager.GetEffDataData(GetItem().Eff);
	}

	public ushort GetEffectID(){
		return GetItem().Eff;
	}
}
