/*
 * Keeps one PlayerSaveData as JSON text in PlayerPrefs under a single key. IncludeFields makes
 * System.Text.Json read and write public fields as well as properties.
 */
using UnityEngine;
using System.Text.Json;

/// <summary>
/// 存檔: PlayerSaveData以json存在PlayerPrefs
/// </summary>
public static class SaveLoadData
{
	const string SAVE_KEY = "PlayerSaveData";

	static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

	/// <summary>
	/// 讀檔, 沒有存檔時為新的PlayerSaveData
	/// </summary>
	public static PlayerSaveData LoadDataJ()
	{
		if(!PlayerPrefs.HasKey(SAVE_KEY))
		{
			return new PlayerSaveData();
		}
		return JsonSerializer.Deserialize<PlayerSaveData>(PlayerPrefs.GetString(SAVE_KEY), options);
	}

	/// <summary>
	/// 存檔, 回傳存入的json
	/// </summary>
	public static string SaveDataJ(PlayerSaveData data)
	{
		string json = JsonSerializer.Serialize(data, options);
		PlayerPrefs.SetString(SAVE_KEY, json);
		// Flushes PlayerPrefs to storage right away.
		PlayerPrefs.Save();
		return json;
	}
}
