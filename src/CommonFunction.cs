/*
 * Static helpers shared by the game: logging through Unity's Debug, reading an attribute off an
 * enum value, near-equality of floats, adding a resource kind's file extension, filling a grid by
 * cloning a list's first item, and a weighted random pick.
 */
using UnityEngine;
using System.Collections.Generic;

public static class CommonFunction
{
	public static void DebugMsg(string msg)
	{
		Debug.Log(msg);
	}

	public static void DebugWarning(string msg)
	{
		Debug.LogWarning(msg);
	}

	public static void DebugError(string msg)
	{
		Debug.LogError(msg);
	}

	/// <summary>
	/// 取列舉值上的屬性, 沒有時為null
	/// </summary>
	public static T RetrieveEnum<T>(this System.Enum value) where T : System.Attribute
	{
		System.Reflection.FieldInfo field = value.GetType().GetField(value.ToString());
		if(field == null)
		{
			return null;
		}
		return (T)System.Attribute.GetCustomAttribute(field, typeof(T));
	}

	public static bool ValueEqual(float a, float b)
	{
		// Values closer than 0.0001 count as equal, so 0.1f + 0.2f matches 0.3f.
		return Mathf.Abs(a - b) < 0.0001f;
	}

	/// <summary>
	/// 檔名沒有該類型的副檔名時加上
	/// </summary>
	public static void RetrieveFileNameWithExt(ResourceFileKind type, ref string fileName)
	{
		string ext = RetrieveEnum<EnumResourceConfig>(type).Extension;
		if(!fileName.ToLower().EndsWith(ext))
		{
			fileName += ext;
		}
	}

	/// <summary>
	/// 列表不足size個時, 複製第一個到grid下補足
	/// </summary>
	public static void CommonInitSize<T>(int size, List<T> items, UIGrid grid) where T : Component
	{
		int c = size - items.Count;
		for(int i = 0; i < c; ++i)
		{
			GameObject go = NGUITools.AddChild(grid.gameObject, items[0].gameObject);
			items.Add(go.GetComponent<T>());
		}
	}

	/// <summary>
	/// 依權重隨機選一條: 權重為ParmB (資料中以千分比填寫)
	/// </summary>
	public static int RandEffectIndex(List<EffectData> list)
	{
		int sum = 0;
		for(int i = 0; i < list.Count; ++i)
		{
			sum += list[i].ParmB;
		}
		int rand = Random.Range(0, sum);
		for(int i = 0; i < list.Count; ++i)
		{
			// Weights 300 and 700 sum to 1000; a draw of 450 drops to 150 after the first and
			// below zero at the second, so index 1 is picked.
			rand -= list[i].ParmB;
			if(rand < 0)
			{
				return i;
			}
		}
		return 0;
	}
}
