/*
 * Holds the saved state of one owned item; the generator takes a new uid from the save data and
 * leaves amount, favorite and enhance at their defaults.
 */
using UnityEngine;

[System.Serializable]
public class ItemAbility
{
	public int Uid;
	
	public ushort Id;
	
	public int Amount;
	
	
	public bool Fav;
	
	public int En;
	
	public static ItemAbility ItemAbilityGerarator(ItemData ida)
	{
		ItemAbility iab = new ItemAbility();
		
		iab.Uid = GameMain.saveData.GetNewUid();
		
		iab.Id = ida.ID;
		
		return iab;
	}
}
