/*
 * An attribute that ties an EnumDataTables value to its entry class and file name.
 * GetEnumDataTables walks every enum value except None and returns the first whose file name
 * matches exactly, otherwise None.
 */
using UnityEngine;

/// <summary>
/// 數據文件類別的設定: 條目類別與檔名
/// </summary>
public class EnumClassValue : System.Attribute
{
	private System.Type _classType;
	private string _fileName;

	public EnumClassValue(System.Type classType, string fileName)
	{
		_classType = classType;
		_fileName = fileName;
	}

	public System.Type ClassType
	{
		get { return _classType; }
	}

	public string FileName
	{
		get { return _fileName; }
	}

	/// <summary>
	/// 依檔名找數據文件類別, 找不到為None
	/// </summary>
	public static EnumDataTables GetEnumDataTables(string fileName)
	{
		foreach(EnumDataTables t in System.Enum.GetValues(typeof(EnumDataTables)))
		{
			if(t != EnumDataTables.None && t.RetrieveEnum<EnumClassValue>().FileName == fileName)
			{
				return t;
			}
		}
		return EnumDataTables.None;
	}
}
