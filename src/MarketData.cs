using UnityEngine;

/// <summary>
/// 商品 (Page 0金錢 1影片 2iap)
/// </summary>
public class MarketData : DataIDInterFace
{
	public ushort ID;
	public ushort Stage;
	public byte Page;
	public ushort Item;
	public ushort Amount;
	/// <summary>
	/// 金錢頁為價格, 影片頁為影片次數
	/// </summary>
	public uint Price;

	public uint GetDictionaryKey()
	{
		return ID;
	}
}
