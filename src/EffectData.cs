using UnityEngine;

/// <summary>
/// 效果, 參數依群組而定:
/// 0 buff (Kind, ParmA數值, ParmB秒數); 110 魔王 (ParmA關卡, ParmB npc, ParmC秒數, ParmD血量);
/// 120 任務 (ParmA種類, ParmB目標, ParmC數量, ParmD獎勵道具, ParmE數量);
/// 151-153 特殊掉落 (ParmA道具, ParmB千分比權重); 10002 對話 (ParmA字串)
/// </summary>
public class EffectData : DataIDInterFace
{
	public ushort ID;
	public ushort Group;
	public eEffectKind Kind;
	public ushort ParmA;
	public ushort ParmB;
	public uint ParmC;
	public uint ParmD;
	public uint ParmE;
	public ushort Discript;

	public uint GetDictionaryKey()
	{
		return ID;
	}
}
