/*
 * One row of the string table, and its dictionary key is ID.
 */
using UnityEngine;

/// <summary>
/// 字串: 繁中、英文、日文
/// </summary>
public class StringTableData : DataIDInterFace
{
	public uint ID;
	public string TW;
	public string EN;
	public string JP;

	public uint GetDictionaryKey()
	{
		return ID;
	}
}
