/*
 * Keeps the game's data tables in memory behind one lazily created instance: for each table, a
 * dictionary of rows keyed by each row's own key, plus a read state. LoadIntoTable parses a JSON
 * array with System.Text.Json and turns it into plain dictionaries and lists through ToValue. It
 * then fills a fresh object of the table's row class from each entry via Util.toObject. The static
 * getters read that shared instance, either fetching one row by key or taking all rows of a table
 * in key order and filtering them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

/// <summary>
/// 數據表管理: 讀入各資料表的json, 依GetDictionaryKey保存條目
/// </summary>
public class DataTableManager
{
	static DataTableManager instance;

	public static DataTableManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new DataTableManager();
			}
			return instance;
		}
	}

	/// <summary>
	/// The outer key is the table; the inner key is each row's GetDictionaryKey.
	/// </summary>
	Dictionary<EnumDataTables, Dictionary<uint, DataIDInterFace>> tables = new Dictionary<EnumDataTables, Dictionary<uint, DataIDInterFace>>();
	Dictionary<EnumDataTables, ReadDataState> states = new Dictionary<EnumDataTables, ReadDataState>();

	/// <summary>
	/// 讀入資料表: json陣列, 每條的鍵為條目類別的欄位名; 再讀一次則整表取代
	/// </summary>
	public void LoadIntoTable(EnumDataTables table, string json)
	{
		// A table enum without a row class is warned about and changes nothing, not even its
		// state.
		EnumClassValue classValue = table.RetrieveEnum<EnumClassValue>();
		if(classValue == null || classValue.ClassType == null)
		{
			CommonFunction.DebugWarning("LoadIntoTable: no table for " + table);
			return;
		}

		// Rows are gathered separately and swapped in only after the whole file parses, so a bad
		// file keeps the previous rows and only marks ReadError.
		Dictionary<uint, DataIDInterFace> rows = new Dictionary<uint, DataIDInterFace>();
		try
		{
			// A leading byte order mark is stripped before parsing.
			using(JsonDocument doc = JsonDocument.Parse(json.TrimStart('\uFEFF')))
			{
				// The root must be an array of objects; anything else fails a cast and lands in
				// the catch.
				foreach(object o in (List<object>)ToValue(doc.RootElement))
				{
					DataIDInterFace row = (DataIDInterFace)Util.toObject(Activator.CreateInstance(classValue.ClassType), (Dictionary<string, object>)o);
					// When a key repeats, the later row is kept.
					rows[row.GetDictionaryKey()] = row;
				}
			}
		}
		catch(Exception e)
		{
			CommonFunction.DebugError("LoadIntoTable " + classValue.FileName + " : " + e.Message);
			SetFileState(table, ReadDataState.ReadError);
			return;
		}

		tables[table] = rows;
		SetFileState(table, ReadDataState.HaveLoad);
	}

	/// <summary>
	/// json值轉為 Dictionary / List / long / double / string / bool
	/// </summary>
	static object ToValue(JsonElement e)
	{
		switch(e.ValueKind)
		{
		case JsonValueKind.Object:
			Dictionary<string, object> dict = new Dictionary<string, object>();
			foreach(JsonProperty p in e.EnumerateObject())
			{
				dict[p.Name] = ToValue(p.Value);
			}
			return dict;
		case JsonValueKind.Array:
			List<object> list = new List<object>();
			foreach(JsonElement item in e.EnumerateArray())
			{
				list.Add(ToValue(item));
			}
			return list;
		case JsonValueKind.Number:
			long l;
			// Whole numbers within long's range come back as long; values such as 1.5 or 1e30 come
			// back as double.
			if(e.TryGetInt64(out l))
			{
				return l;
			}
			return e.GetDouble();
		case JsonValueKind.String:
			return e.GetString();
		case JsonValueKind.True:
			return true;
		case JsonValueKind.False:
			return false;
		default:
			return null;
		}
	}

	public void SetFileState(EnumDataTables table, ReadDataState state)
	{
		states[table] = state;
	}

	public void LoadTableError(EnumDataTables table, WWWErrorType error)
	{
		CommonFunction.DebugError("LoadTableError " + table + " : " + error);
		SetFileState(table, ReadDataState.ReadError);
	}

	static T GetRow<T>(EnumDataTables table, uint id) where T : class
	{
		Dictionary<uint, DataIDInterFace> rows;
		DataIDInterFace row;
		if(Instance.tables.TryGetValue(table, out rows) && rows.TryGetValue(id, out row))
		{
			// A missing table, a missing key or a row of another class all give null.
			return row as T;
		}
		return null;
	}

	/// <summary>
	/// 某表全部條目, 依ID排序
	/// </summary>
	static IEnumerable<T> GetRows<T>(EnumDataTables table)
	{
		Dictionary<uint, DataIDInterFace> rows;
		if(!Instance.tables.TryGetValue(table, out rows))
		{
			return new T[0];
		}
		return rows.OrderBy(r => r.Key).Select(r => r.Value).OfType<T>();
	}

	/// <summary>
	/// 字串, 語言依 GameMain.saveData.LanguageSet (0繁中 1英文 2日文)
	/// </summary>
	public static string GetTableString(uint id)
	{
		StringTableData data = GetRow<StringTableData>(EnumDataTables.StringData, id);
		if(data == null)
		{
			CommonFunction.DebugWarning("GetTableString: no string " + id);
			return string.Empty;
		}
		// 0 gives TW, 2 gives JP, and 1 or any other value gives EN.
		switch(GameMain.saveData.LanguageSet)
		{
		case 0:
			return data.TW;
		case 2:
			return data.JP;
		default:
			return data.EN;
		}
	}

	public static ItemData GetItemData(uint id)
	{
		return GetRow<ItemData>(EnumDataTables.ItemData, id);
	}

	public static NpcData GetNpcData(uint id)
	{
		return GetRow<NpcData>(EnumDataTables.NpcData, id);
	}

	public static List<NpcData> GetAllNpc()
	{
		return GetRows<NpcData>(EnumDataTables.NpcData).ToList();
	}

	public static List<ItemData> GetItemByKind(byte kind)
	{
		return GetRows<ItemData>(EnumDataTables.ItemData).Where(i => i.Kind == kind).ToList();
	}

	/// <summary>
	/// 關卡的蝸牛: Area含該關卡的npc
	/// </summary>
	public static List<NpcData> ParseStageNpc(ushort stage)
	{
		// An npc with no Area list belongs to no stage.
		return GetRows<NpcData>(EnumDataTables.NpcData).Where(n => n.Area != null && n.Area.Contains(stage)).ToList();
	}

	public static StageData GetStageData(uint id)
	{
		return GetRow<StageData>(EnumDataTables.StageData, id);
	}

	/// <summary>
	/// 關卡魔王: 效果群組110中ParmA為該關卡者 (ParmB npc, ParmC秒數, ParmD血量)
	/// </summary>
	public static EffectData GetBossData(uint stage)
	{
		// Rows arrive in ID order, so the first matching row wins; no match gives null.
		return GetEffectGroup(110).FirstOrDefault(e => e.ParmA == stage);
	}

	public static List<EffectData> GetEffectGroup(ushort group)
	{
		return GetRows<EffectData>(EnumDataTables.EffectData).Where(e => e.Group == group).ToList();
	}

	public static EffectData GetEffDataData(uint id)
	{
		return GetRow<EffectData>(EnumDataTables.EffectData, id);
	}

	/// <summary>
	/// 關卡商店某頁的商品 (0金錢 1影片)
	/// </summary>
	public static IEnumerable<MarketData> GetShopsDataByStage(ushort stage, byte page)
	{
		// Left lazy, so the filter runs again each time the result is enumerated.
		return GetRows<MarketData>(EnumDataTables.MarketData).Where(m => m.Stage == stage && m.Page == page);
	}

	/// <summary>
	/// iap商品: 第2頁的全部商品
	/// </summary>
	public static List<MarketData> GetIapData()
	{
		return GetRows<MarketData>(EnumDataTables.MarketData).Where(m => m.Page == 2).ToList();
	}
}
