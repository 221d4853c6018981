using UnityEngine;

/// <summary>
/// 條目的唯一ID
/// </summary>
public interface DataIDInterFace
{
    uint GetDictionaryKey();
}
/// <summary>
/// 數據文件類別
/// </summary>
public enum EnumDataTables
{
    [EnumClassValue(null, "")]
    None = 0,
    [EnumClassValue(typeof(ItemData), "item")]
    ItemData,
    [EnumClassValue(typeof(StringTableData), "string")]
    StringData,
    [EnumClassValue(typeof(NpcData), "npc")]
    NpcData,
    [EnumClassValue(typeof(StageData), "stage")]
    StageData,
    [EnumClassValue(typeof(MarketData), "market")]
    MarketData,
    [EnumClassValue(typeof(EffectData), "effects")]
    EffectData,
}

/// <summary>
/// 資源檔案位置類型
/// </summary>
public enum FileHostKind
{
    /// <summary>
    /// 從FB端下載
    /// </summary>
    Facebook,
    /// <summary>
    /// 從一般端下載遊戲資源
    /// </summary>
    GameFile,
    DiskGameFile
}

/// <summary>
/// 資源檔案類型
/// </summary>
public enum ResourceFileKind
{
    /// <summary>
    /// asset 檔 做ui
    /// </summary>
    [EnumResourceConfig("assetbundles/ui/", ".unity3d")]
    UI,

    /// <summary>
    /// xml，所有npc、圖檔都在這 (data)
    /// </summary>
    [EnumResourceConfig("xml/", ".xml")]
    XMLData,

    /// <summary>
    /// json
    /// </summary>
    [EnumResourceConfig("json/", ".json")]
    JSONData,

    /// <summary>
    /// 無引用路徑
    /// </summary>
    [EnumResourceConfig("", "")]
    Common
}

/// <summary>
/// UI類型
/// </summary>
public enum UIMember
{
    UI_Main,
    UI_Handbook,
    UI_Pocket,
    UI_Settings,
    UI_Shops,
    UI_Offline,
    UI_Quest,
    UI_Dialog
}

/// <summary>
/// www錯誤類別
/// </summary>
public enum WWWErrorType
{
    None = 1,
    NotFound,
    AccessFailed,
}

/// <summary>
/// 讀取狀態
/// </summary>
public enum ReadDataState
{
    /// <summary>
    /// 沒有讀取
    /// </summary>
    Unload,
    /// <summary>
    /// 讀取中
    /// </summary>
    Loading,
    /// <summary>
    /// 讀取失敗了
    /// </summary>
    ReadError,
    /// <summary>
    /// 已讀取
    /// </summary>
    HaveLoad
}

/// <summary>
/// 下載資訊
/// </summary>
public struct DownloadInfo
{
    public bool FromInternet;
    public int Priority;
    public int Version;
    public FileHostInfo Host;
    public ResourceFileKind Type;
    public OnLoadFinish OnLoaded;
    public string FileName;

    public int Flag;
}

/// <summary>
/// 資料表接收物件
/// </summary>
public interface IResourceReceiver
{
    /// <summary>
    /// 資料表接收接口
    /// </summary>
    /// <param name="resourceName">資料庫檔名</param>
    /// <param name="tag">tag，用來區別資料接收列表，如果只會接收一種，請傳入0</param>
    /// <param name="resource">接收的資料</param>
    void ReceiverResource(string resourceName, int tag, object resource);
}

/// <summary>
/// 下載www完成事件
/// </summary>
/// <param name="component">www，下載物件</param>
/// <param name="error">錯誤類別</param>
/// <param name="info">其他訊息</param>
public delegate void OnLoadFinish(WWW component, WWWErrorType error, DownloadInfo info);
