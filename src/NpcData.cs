/*
 * Describes one NPC loaded from data and keyed by ID. Its helpers resolve the NPC's name through
 * the string table, copy its drop list and join the names of the stages it appears in.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 蝸牛
/// </summary>
public class NpcData : DataIDInterFace
{
	public ushort ID;
	public ushort NameID;
	public uint Hp;
	public ushort Def;
	public ushort Lv;
	public string Ani_Normal;
	public string Ani_Hit;
	public string Ani_Die;
	/// <summary>
	/// 被打時的對話字串ID, 0為沒有
	/// </summary>
	public ushort HitDia;
	/// <summary>
	/// 關卡中出現的權重
	/// </summary>
	public ushort StageRate;
	/// <summary>
	/// 出現的關卡
	/// </summary>
	public ushort[] Area;
	/// <summary>
	/// 掉落: ID道具, v1千分比機率
	/// </summary>
	public EffectValues[] Drops;

	public uint GetDictionaryKey()
	{
		return ID;
	}

	public string GetName()
	{
		return DataTableManager.GetTableString(NameID);
	}

	public List<EffectValues> GetDropItemList()
	{
		// Builds a fresh list on every call, so callers can change it without touching Drops, and
		// a null Drops gives an empty list.
		return Drops == null ? new List<EffectValues>() : new List<EffectValues>(Drops);
	}

	/// <summary>
	/// 出現關卡的名稱
	/// </summary>
	public string GetAreaStr()
	{
		string str = string.Empty;
		if(Area != null)
		{
			for(int i = 0; i < Area.Length; ++i)
			{
				str += (i > 0 ? " " : string.Empty) + DataTableManager.GetTableString(DataTableManager.GetStageData(Area[i]).NameID);
			}
		}
		return str;
	}
}
