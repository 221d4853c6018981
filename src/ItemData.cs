using UnityEngine;

/// <summary>
/// 道具 (Kind 1手持 2頭上 3頭中 7快捷道具)
/// </summary>
public class ItemData : DataIDInterFace
{
	public ushort ID;
	public byte Kind;
	public ushort NameID;
	public string Art2D;
	public ushort Dmg;
	public ushort Spd;
	/// <summary>
	/// 效果ID (EffectData), 0為沒有
	/// </summary>
	public ushort Eff;
	public uint Price;
	public ushort StackAmount;

	public uint GetDictionaryKey()
	{
		return ID;
	}

	public string GetName()
	{
		return DataTableManager.GetTableString(NameID);
	}
}
