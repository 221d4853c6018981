using UnityEngine;

/// <summary>
/// 關卡: 三個魔王條件 (1等級 2擊倒蝸牛 3持有道具, 0為沒有) 與過關獎勵
/// </summary>
public class StageData : DataIDInterFace
{
	public ushort ID;
	public ushort NameID;
	public byte Con1;
	public ushort Con1_p1;
	public ushort Con1_p2;
	public byte Con2;
	public ushort Con2_p1;
	public ushort Con2_p2;
	public byte Con3;
	public ushort Con3_p1;
	public ushort Con3_p2;
	public ushort Reward;
	public ushort RewardAmount;

	public uint GetDictionaryKey()
	{
		return ID;
	}
}
