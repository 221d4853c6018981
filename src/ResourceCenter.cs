/*
 * Loads assets for a Unity game in two ways. ResourceCenter is a persistent singleton. It collects
 * requests from IResourceReceiver callers by Resources path, loads one path per frame in a
 * coroutine, caches each result by name in a static dictionary and hands it to every receiver
 * waiting on that path through a ResourceDeliver subclass. ResourceLoader, wrapped by
 * ResourceStation, downloads a host list and an update manifest over HTTP and compares the
 * manifest's versions with a copy under persistentDataPath. It then queues data tables that are
 * newer or missing and loads unchanged cached ones straight into DataTableManager. Its queue is
 * drained one DownloadingProcess at a time by Update, each fetched with WWW from the host chosen
 * by ResourceProviderDispatcher and reported through the OnLoadFinish callback in its
 * DownloadInfo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResourceCenter : MonoBehaviour
{

	/// <summary>
	/// Folder prefixes under a Resources folder; a load path is prefix plus name, e.g. "Mesh/" +
	/// "Rock" gives "Mesh/Rock" for Resources.Load.
	/// </summary>
	private const string MESH_PATH = "Mesh/";
	private const string GAMEOBJECT_PATH = "ObjectPrefab/";
	private const string TEXTURE_PATH = "Textures/";
	private const string MATERIAL_PATH = "Materials/";
	private const string EFFECT_PATH = "EffectPrefab/";
	private const string AUDIO_PATH = "Audio/";

    /// <summary>
    /// Base prefix that LoadFromWWW joins with a deliver's path key to form the download URL.
    /// </summary>
    public static string ResourcesURL = "file:///D:\\TestURL\\";


	const int LOADING_COUNT = 3;
	/// <summary>
	/// The single live ResourceCenter, set in Awake; while it is null StartLoadResources does
	/// nothing, so requests stay queued in resourceDelivers without being loaded.
	/// </summary>
	static ResourceCenter instance;

	/// <summary>
	/// Cache of loaded meshes keyed by mesh name, not by path; LoadMesh answers hits from it
	/// synchronously, and the deliver adds new entries after a load.
	/// </summary>
	static Dictionary<string, Mesh> meshBase = new Dictionary<string, Mesh> ();
    /// <summary>
    /// Pending loads keyed by full resource path; one deliver per path gathers every receiver that
    /// asked for it, and the loading coroutine removes the entry once it has been delivered.
    /// </summary>
    static Dictionary<string, ResourceDeliver> resourceDelivers = new Dictionary<string, ResourceDeliver> ();

    static Dictionary<string, Texture> resourceTexture = new Dictionary<string, Texture>();

	/// <summary>
	/// True while a loading coroutine runs, so StartLoadResources never starts a second one
	/// alongside it.
	/// </summary>
	bool Loading = false;

	/// <summary>
	/// Creates a GameObject named after the type and adds the component, whose Awake then registers
	/// it; a call while an instance exists does nothing.
	/// </summary>
	public static void InitialInstance ()
	{
		if (instance == null) {
			GameObject temp_obj = new GameObject (typeof(ResourceCenter).ToString ());

			temp_obj.AddComponent<ResourceCenter> ();
		}
	}

	/// <summary>
	/// The first instance becomes the singleton and survives scene loads; any later one destroys
	/// only this component, leaving its GameObject in place.
	/// </summary>
	void Awake ()
	{
		
		if (instance == null) {
			instance = this;

			DontDestroyOnLoad (gameObject);
		} else {
			DestroyImmediate (this);
		}
	}

	/// <summary>
	/// Joins a request to the pending deliver for resourcePath, or creates one. Component types get
	/// a ComponentResourceDeliver, which takes the component from a loaded GameObject; other types
	/// get ResourceDeliver&lt;T&gt;, which casts the loaded object. Only a new path starts loading,
	/// so two requests for "Mesh/Rock" before it loads give one Resources.Load and two callbacks.
	/// </summary>
	static void AddReceiver<ResourcesType> (IResourceReceiver receiver, int tag, string resourceName, string resourcePath, Dictionary<string, ResourcesType> resourceBase) where ResourcesType : class
	{
		ResourceDeliver temp_deliver;

		if (!resourceDelivers.TryGetValue (resourcePath, out temp_deliver)) {
            if (typeof(ResourcesType).IsSubclassOf(typeof(Component)))
            {
                temp_deliver = new ComponentResourceDeliver<ResourcesType>(resourceBase);
            }
            else
            {
                temp_deliver = new ResourceDeliver<ResourcesType>(resourceBase);
            }

            // The name becomes the cache key and the name passed to receivers; the path is what
            // gets loaded and is the key in resourceDelivers.
            temp_deliver.ResourceName = resourceName;  
            temp_deliver.ResourcePath = resourcePath;
           
			resourceDelivers.Add (resourcePath, temp_deliver);

			temp_deliver.AddReceiver (receiver, tag);

			StartLoadResources ();
		} else {
			temp_deliver.AddReceiver (receiver, tag);
		}
	}

	/// <summary>
	/// A running coroutine loops until resourceDelivers is empty, so an entry added while it runs
	/// is picked up without starting another coroutine.
	/// </summary>
	static void StartLoadResources ()
	{
		if (instance == null) {
			return;
		}
		if (!instance.Loading) {
			instance.StartCoroutine ("LoadFromResources");
        }
    }

    /// <summary>
    /// Waits for the end of the frame, then repeatedly takes the first dictionary entry, loads it
    /// synchronously, delivers it, removes it and waits another frame, so at most one path loads
    /// per frame. The foreach is left with break before Remove because the dictionary must not
    /// change while it is enumerated.
    /// </summary>
    IEnumerator LoadFromResources()
    {
        Loading = true;
        yield return new WaitForEndOfFrame();

        string resourcePath = string.Empty;
        while (resourceDelivers.Count != 0)
        {
            ResourceDeliver deliver = null;
            foreach (KeyValuePair<string, ResourceDeliver> pair in resourceDelivers)
            {
                deliver = pair.Value;
                resourcePath = pair.Key;
                break;
            }

            if (deliver != null)
            {
                // Resources.Load gives null for a missing path; no receiver is called back then,
                // but the entry is still removed on the next line.
                deliver.DeliverRecource(Resources.Load(deliver.ResourcePath));
                resourceDelivers.Remove(resourcePath);
            }

            yield return new WaitForEndOfFrame();
        }
        Loading = false;
    }

    /// <summary>
    /// Same one-entry-per-frame loop as LoadFromResources, but downloads ResourcesURL plus the path
    /// key and delivers the asset bundle's mainAsset. On a WWW error or a null bundle the entry
    /// stays in the dictionary, so the loop requests it again on its next pass.
    /// </summary>
    IEnumerator LoadFromWWW()
    {
        Loading = true;
        yield return new WaitForEndOfFrame();

        string resourcePath = string.Empty;
        while (resourceDelivers.Count != 0)
        {
            ResourceDeliver deliver = null;
            foreach (KeyValuePair<string, ResourceDeliver> pair in resourceDelivers)
            {
                deliver = pair.Value;
                resourcePath = pair.Key;
                break;
            }

            if (deliver != null)
            {
                WWW www = new WWW(string.Format("{0}{1}", ResourcesURL, resourcePath));
                yield return www;

                if (string.IsNullOrEmpty(www.error))
                {
                    if (www.assetBundle != null)
                    {
                        deliver.DeliverRecource(www.assetBundle.mainAsset);
                        resourceDelivers.Remove(resourcePath);
                    }
                    else
                    {
                        Debug.LogError("AssetBundle is null");
                    }
                }
                else
                {
                    Debug.LogError(www.error);
                }
            }

            yield return new WaitForEndOfFrame();
        }
        Loading = false;
    }

	/// <summary>
	/// Stops the loading coroutine; pending delivers stay in the static dictionary.
	/// </summary>
	void OnDestroy ()
	{
		if (Loading) {
			StopAllCoroutines ();
		}
	}

	#region -- Get Resource

	public static void LoadMesh (IResourceReceiver receiver, string meshName)
	{
		LoadMesh (receiver, 0, meshName);
	}

	/// <summary>
	/// A cache hit calls the receiver back inside this call; a miss queues "Mesh/" + name and calls
	/// back on a later frame. Equals(null) is used because a destroyed UnityEngine.Object reports
	/// itself equal to null, so a destroyed receiver is skipped.
	/// </summary>
	public static void LoadMesh (IResourceReceiver receiver, int tag, string meshName)
	{
		Mesh temp_mesh;

		if (meshBase.TryGetValue (meshName, out temp_mesh)) {
			if (!receiver.Equals (null)) {
				receiver.ReceiverResource (meshName, tag, temp_mesh);
			}
		} else {
			string temp_path = MESH_PATH + meshName;
			
			AddReceiver<Mesh> (receiver, tag, meshName, temp_path, meshBase);
		}
	}

    /// <summary>
    /// Texture is not a Component, so the generic path creates a ResourceDeliver&lt;Texture&gt;
    /// that caches into resourceTexture.
    /// </summary>
    public static void LoadTexture(IResourceReceiver receiver, int tag, string textureName)
    {
        LoadResource<Texture>(receiver, tag, resourceTexture, textureName, TEXTURE_PATH + textureName);
    }

    /// <summary>
    /// Same cache-or-queue logic as LoadMesh for any type; a null name returns without any
    /// callback.
    /// </summary>
    static void LoadResource<T>(IResourceReceiver receiver, int tag, Dictionary<string, T> resourceBase, string resourceName, string resourcePath) where T : class
    {
        if (resourceName == null)
        {
            return;
        }

        T temp;
        
        if (resourceBase.TryGetValue(resourceName, out temp))
        {
            if (!receiver.Equals(null))
            {
                receiver.ReceiverResource(resourceName, tag, temp);
            }
        }
        else
        {
            AddReceiver<T>(receiver, tag, resourceName, resourcePath, resourceBase);
        }
    }
	#endregion
}

/// <summary>
/// Pairs a receiver with the tag it passed in; the tag is handed back in the callback so one
/// receiver can tell its requests apart.
/// </summary>
public struct ReceiverTagPair
{
	private IResourceReceiver _receiver;
	private int _tag;

	public ReceiverTagPair (IResourceReceiver receiver, int tag)
	{
		_receiver = receiver;
		_tag = tag;
	}

	public IResourceReceiver Receiver {
		get {
			return _receiver;
		}
	}

	public int Tag {
		get {
			return _tag;
		}
	}
}

/// <summary>
/// Holds the waiting receivers for one resource; the list is created on the first AddReceiver,
/// which AddReceiver in ResourceCenter always calls before any delivery.
/// </summary>
public class ResourceDeliver
{
    public string ResourceName;
    public string ResourcePath;
	List<ReceiverTagPair> receivers;

	/// <summary>
	/// Calls every receiver that is not destroyed with the name, its own tag and the object. It
	/// then clears the list, so a later delivery cannot call them twice. With a null resource no
	/// one is called, but the list is still cleared.
	/// </summary>
	public virtual void DeliverRecource (object Resource)
	{
		if (Resource != null) {
			foreach (ReceiverTagPair temp_pair in receivers) {
				if (!temp_pair.Receiver.Equals (null)) {
					temp_pair.Receiver.ReceiverResource (ResourceName, temp_pair.Tag, Resource);
				}
			}
		}

		receivers.Clear ();
	}

	public void AddReceiver (IResourceReceiver receiver, int tag)
	{
		if (receivers == null) {
			receivers = new List<ReceiverTagPair> ();
		}
		receivers.Add (new ReceiverTagPair (receiver, tag));
	}
}

/// <summary>
/// Untyped variant that caches into any IDictionary after delivering; when the target is a typed
/// Dictionary, a value of the wrong type makes Add throw, and the error is logged rather than
/// passed on.
/// </summary>
public class ResourceDeliverWithBase : ResourceDeliver
{
	System.Collections.IDictionary ResourceBase;

	public ResourceDeliverWithBase (System.Collections.IDictionary resourceBase)
	{
		ResourceBase = resourceBase;
	}

	public override void DeliverRecource (object Resource)
	{
		base.DeliverRecource (Resource);

		if (ResourceBase != null && !ResourceBase.Contains (ResourceName)) {
			try {
				ResourceBase.Add (ResourceName, Resource);
			} catch (System.Exception err) {
				Debug.LogError (err);
			}
		}
	}
}

/// <summary>
/// Delivers first, then caches the object under ResourceName if it is a ResourcesType and the name
/// is not cached yet; an existing entry is kept.
/// </summary>
public class ResourceDeliver<ResourcesType> : ResourceDeliver where ResourcesType : class
{
	Dictionary<string, ResourcesType> ResourceBase;

	public ResourceDeliver (Dictionary<string, ResourcesType> resourceBase)
	{
		ResourceBase = resourceBase;
	}

	public override void DeliverRecource (object Resource)
	{
		base.DeliverRecource (Resource);

		ResourcesType temp_type = Resource as ResourcesType;

		if (ResourceBase != null 
            && temp_type != null 
            && !ResourceBase.ContainsKey (ResourceName)) {
			ResourceBase.Add (ResourceName, temp_type);
		}
	}
}

/// <summary>
/// Only a GameObject carrying a ResourcesType component is delivered, and receivers get that
/// component rather than the GameObject. The component is cached before delivery. If the cache is
/// null, the object is not a GameObject or the component is absent, no receiver is called and the
/// list is left uncleared.
/// </summary>
public class ComponentResourceDeliver<ResourcesType> : ResourceDeliver where ResourcesType : class
{
    Dictionary<string, ResourcesType> ResourceBase;

    public ComponentResourceDeliver(Dictionary<string, ResourcesType> resourceBase)
    {
        ResourceBase = resourceBase;
    }

    public override void DeliverRecource(object Resource)
    {
        if (ResourceBase != null) {
                  
            GameObject temp_obj = Resource as GameObject;
            
            if (temp_obj != null)
            {

                ResourcesType temp_type = temp_obj.GetComponent(typeof(ResourcesType)) as ResourcesType;

                if (temp_type != null)
                {
                    if (!ResourceBase.ContainsKey(ResourceName))
                    {
                        ResourceBase.Add(ResourceName, temp_type);
                    }
                    base.DeliverRecource(temp_type);
                }
            }
        }
    }
}


/// <summary>
/// One manifest entry: a data file name, saved locally as name + ".json", and the version compared
/// against the local manifest.
/// </summary>
[System.Serializable]
public class UpdateFileInfo
{
    public string FileName;
    public int VersionNum;
}

[System.Serializable]
public class UpdateFileInfoList
{
    public List<UpdateFileInfo> Datas = new List<UpdateFileInfo>();
}

/// <summary>
/// Downloads data and resources one at a time from a priority queue; DownloadUpdateInfo fills the
/// queue from the manifest, and Update must run each frame for queued work to start.
/// </summary>
public class ResourceLoader 
{
    public static string DEFAULT_FTP_IP = "127.0.0.1";

    public const string FTP_HEAD = "http";

    /// <summary>
    /// Number of queue slots GetNotWorkingProcess inspects.
    /// </summary>
    private const int MAX_PROCESS_QUEUE_NUM = 2;
    /// <summary>
    /// Every AddDownload enqueues with this same priority.
    /// </summary>
    private const int DEFAULT_PRIORITY = 1;

    private bool _isUpdating = false;

    private bool _isFTPListLoaded = false;

    private ResourceProviderDispatcher _providerDispacher;
    private PriorityQueue<DownloadingProcess> _queue;
    /// <summary>
    /// Non-null while a WorkingProcess coroutine owns a download; Update starts a new one only when
    /// it is null, so downloads never overlap.
    /// </summary>
    private DownloadingProcess _currentWorkingProcess = null;

    /// <summary>
    /// Names of the data files queued by the latest manifest check; cleared at the start of each
    /// check.
    /// </summary>
    public List<string> DataList = new List<string>();    

    public ResourceLoader()
    {

        _providerDispacher = new ResourceProviderDispatcher();
        _queue = new PriorityQueue<DownloadingProcess>();
    }

    public bool IsFTPListLoaded
    {
        get
        {
            return _isFTPListLoaded;
        }
    }

    ~ResourceLoader()
    {

    }

    /// <summary>
    /// The front stays in the queue until FinishProcess dequeues it. WorkingProcess sets
    /// _currentWorkingProcess before its first yield, so the next Update does not start the same
    /// process again. ResourceLoader is a plain class and cannot run coroutines itself.
    /// </summary>
    public void Update()
    {
        if (_queue == null)
            return;

        if (_queue.Front == null)
            return;

        if (_currentWorkingProcess == null)
            CorutineInstance.Inst.StartCoroutine(WorkingProcess(_queue.Front));
    }

    public bool IsUpdating
    {
        get
        {            
            return _isUpdating;
        }
        set
        {
            _isUpdating = value;
        }
    }

    /// <summary>
    /// After a manifest check this ends false whenever the local manifest file was written (first
    /// run or any queued change) and true when nothing had to be queued; it stays false if either
    /// download fails.
    /// </summary>
    public bool IsUpdateInfoReady
    {        
        get;
        protected set;
    }

    public void DownloadUpdateInfo()
    {
        CorutineInstance.Inst.StartCoroutine(DoDownloadFileServerList());
    }

    /// <summary>
    /// Fetches the host list, then the manifest; a failure of either logs an error and ends the
    /// coroutine, and a failed host list leaves IsFTPListLoaded false and queues nothing.
    /// </summary>
    protected IEnumerator DoDownloadFileServerList()
    {
        string path =  FTP_HEAD + "://" + DEFAULT_FTP_IP + "/monsters/filehostlist.xml"; 
        string update_info_path =  FTP_HEAD + "://" + DEFAULT_FTP_IP + "/monsters/update_info.xml"; 
        
		string serverReceivedText = string.Empty;

		CommonFunction.DebugMsg(string.Format("自 " + path + " 下載FTP伺服器清單", path));

		WWW com = new WWW(path);
		yield return com;
		if (!string.IsNullOrEmpty(com.error))
		{
			CommonFunction.DebugError("FTP伺服器清單下載失敗 : " + com.error);
			yield break;
		}
		serverReceivedText = com.text;
		com.Dispose();
		com = null;

		// SetConfig ignores a null config with a log message, yet IsFTPListLoaded is still set
		// true.
		FileServerGroup group = DataUtility.DeserializeObject<FileServerGroup>(serverReceivedText);
        _providerDispacher.SetConfig(group);        
        _isFTPListLoaded = true;

        CommonFunction.DebugMsg(" FTP伺服器清單下載完畢");
      

		string updateInfoReceivedText = string.Empty;

		CommonFunction.DebugMsg(string.Format("自 " + update_info_path + " 下載資料表清單", update_info_path));
		
		WWW com2 = new WWW(update_info_path);
		yield return com2;
		if (!string.IsNullOrEmpty(com2.error))
		{
			CommonFunction.DebugError("資料表清單下載失敗 : " + com2.error);
			yield break;
		}
		updateInfoReceivedText = com2.text;
		com2.Dispose();
		com2 = null;

        UpdateFileInfoList UpdateInfoList = DataUtility.DeserializeObject<UpdateFileInfoList>(updateInfoReceivedText);
        CommonFunction.DebugMsg(" 更新檔案列表下載完畢 ");
       
        DataList.Clear();
        System.IO.StreamReader fileReader = null;

        string fileName = Application.persistentDataPath + "/update_info.xml";        
      
        // First run: the remote manifest is saved as the local copy, and every listed file is
        // queued.
        if (!System.IO.File.Exists(fileName)){

            CommonFunction.DebugMsg("初次遊戲 建立update_info清單");           

            System.IO.StreamWriter sw = null;

            // File.CreateText overwrites any existing file at this path.
            sw = System.IO.File.CreateText(fileName);
            sw.WriteLine(updateInfoReceivedText);
            sw.Close();

			IsUpdateInfoReady = false;                      

            for (int i = 0; i < UpdateInfoList.Datas.Count; i++)            
                DataList.Add(UpdateInfoList.Datas[i].FileName);
            
            AddUpdateFiles(DataList);
            IsUpdateInfoReady=false;
        }
        else
        {		
            fileReader = new System.IO.StreamReader(fileName);
            string fileContents = fileReader.ReadToEnd();
            fileReader.Close();
            
    		UpdateFileInfoList localUpdateInfoList = DataUtility.DeserializeObject<UpdateFileInfoList>(fileContents);
		       
		    if (localUpdateInfoList.Datas.Count != UpdateInfoList.Datas.Count) 
            {   // File count, if not the same, then update all

				Debug.LogWarning("資料不對 全部加入下載");
                for (int i = 0; i < UpdateInfoList.Datas.Count; i++)                            
                    DataList.Add(UpdateInfoList.Datas[i].FileName);                
            } 
			else 
            {   // 個別檢查
    		    // Entries are matched by index, not by FileName. A newer remote version queues the
    		    // file; otherwise the cached .json is loaded directly, or queued if it is absent
    		    // or resolves outside persistentDataPath. Example: local version 3 and remote
    		    // version 4 at the same index queue that file.
    		    for (int i = 0; i < UpdateInfoList.Datas.Count; i++)
                { 
				    if (localUpdateInfoList.Datas[i].VersionNum < UpdateInfoList.Datas[i].VersionNum) 
                    {				
					    DataList.Add(UpdateInfoList.Datas[i].FileName);
				    } 
                    else
                    {
                        System.IO.StreamReader sr = null;
                        // The name comes from the downloaded manifest, so IsInsideDataFolder
                        // rejects a name such as "../x" that resolves outside persistentDataPath.
                        string dataPath = Application.persistentDataPath + "/" + UpdateInfoList.Datas[i].FileName + ".json";

                        if (IsInsideDataFolder(dataPath) && System.IO.File.Exists(dataPath))
                        {
                            sr = new System.IO.StreamReader(dataPath);

                            string datacontent = sr.ReadToEnd();
                            sr.Close();
                            DataTableManager.Instance.LoadIntoTable(EnumClassValue.GetEnumDataTables(UpdateInfoList.Datas[i].FileName), datacontent);
                        }
                        else
                        {
                            DataList.Add(UpdateInfoList.Datas[i].FileName);                      
					        CommonFunction.DebugMsg("檔案遺失..加入下載:" + UpdateInfoList.Datas[i].FileName);							   
                        }
				    }
			    }
    	    }		
			AddUpdateFiles(DataList);

            // The local manifest is rewritten as soon as files are queued, before their downloads
            // finish.
            if (DataList.Count>0)
            {
                CommonFunction.DebugMsg("偵測到更新  寫入update_info.xml ");
                System.IO.StreamWriter sw = null;

                sw = System.IO.File.CreateText(fileName);
                sw.WriteLine(updateInfoReceivedText);
                sw.Close();

                IsUpdateInfoReady=false;    

            }
		}		
        yield break;
    }

    /// <summary>
    /// Walks every EnumDataTables value and reads the EnumClassValue that
    /// CommonFunction.RetrieveEnum returns for it. Each table whose FileName is in the list gets a
    /// JSONData download flagged with the table's integer value and is marked Loading. Names that
    /// match no table are ignored. The flag lets OnUpdateFileDownloaded cast it back to the table.
    /// </summary>
    public void AddUpdateFiles(List<string> dataList)
    {
        IsUpdateInfoReady = true;
        
		int flag = 0;
		foreach (EnumDataTables table in System.Enum.GetValues(typeof(EnumDataTables)))
        {
			EnumClassValue enumClass = CommonFunction.RetrieveEnum<EnumClassValue>(table);
			
			if (dataList.Contains(enumClass.FileName))
            {
                flag = (int)table;
                AddDownload(OnUpdateFileDownloaded, flag, ResourceFileKind.JSONData, enumClass.FileName);
                DataTableManager.Instance.SetFileState(table, ReadDataState.Loading);
            }
        }
    }

	/// <summary>
	/// Ignores kinds other than JSON data. On success it saves the text to persistentDataPath and
	/// loads it into the table; on failure it reports the error for that table. info.FileName was
	/// lowercased by AddDownload, so "Monster" is saved as "monster.json".
	/// </summary>
	public void OnUpdateFileDownloaded(WWW www, WWWErrorType error, DownloadInfo info)
	{
		ResourceFileKind fileKind = info.Type;
		
		if(fileKind != ResourceFileKind.JSONData) return;
		
		EnumDataTables TableType = (EnumDataTables)info.Flag;
		
		if(error == WWWErrorType.None)
        {							
			System.IO.StreamWriter sw = null;
			string filepath = Application.persistentDataPath +"/" + info.FileName +".json";
			CommonFunction.DebugMsg(filepath);
			if (IsInsideDataFolder(filepath))
			{
				sw = System.IO.File.CreateText(filepath);
				sw.WriteLine(www.text);
				sw.Close();
			}
			
			DataTableManager.Instance.LoadIntoTable(TableType, www.text);
	    }
        else
        {
			DataTableManager.Instance.LoadTableError(TableType, error);
		}
	}

    /// <summary>
    /// Only raises IsUpdateInfoReady; the downloaded content is not read.
    /// </summary>
    public void OnUpdateInfoDownloaded(WWW www, WWWErrorType error, DownloadInfo info)
    {
        IsUpdateInfoReady = true;
    }

    /// <summary>
    /// Resolves both paths to full form and checks a prefix match against the root with a trailing
    /// separator. A path that climbs out with ".." fails, and so does a sibling such as "/data2/x"
    /// against root "/data". The comparison is ordinal, so it is case-sensitive.
    /// </summary>
    private static bool IsInsideDataFolder(string path)
    {
        string root = System.IO.Path.GetFullPath(Application.persistentDataPath)
            .TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar)
            + System.IO.Path.DirectorySeparatorChar;
        string full = System.IO.Path.GetFullPath(path);
        return full.StartsWith(root, System.StringComparison.Ordinal);
    }

    public bool AddDownload(OnLoadFinish onFinish, ResourceFileKind type, string fileName)
    {
        return AddDownload(onFinish, 0, type, fileName);
    }

    /// <summary>
    /// Common files keep their case and extension: backslashes become "/" and leading slashes are
    /// trimmed. Other kinds pass through RestructuringFileName, so "Tables/Monster.json" becomes
    /// "tables/monster". Host is left null for WorkingProcess to fill; returns false only for a
    /// duplicate non-Common request.
    /// </summary>
    public bool AddDownload(OnLoadFinish onFinish, int flag, ResourceFileKind type, string fileName)
    {        
        DownloadInfo info = new DownloadInfo();
        info.Type = type;
        
        if (type == ResourceFileKind.Common)
        {
            info.FileName = fileName;
            info.FileName = info.FileName.Replace("\\", "/");
            info.FileName = info.FileName.TrimStart(new char[]{'/'});         

        }else
            info.FileName = RestructuringFileName(fileName);        

        info.OnLoaded = onFinish;
        info.Host = null;
        info.Flag = flag;

        DownloadingProcess temp_process = new DownloadingProcess(info);

        // Check is duplicated first
        if (type!= ResourceFileKind.Common && IsDuplicatedRequest(temp_process))
        {
            CommonFunction.DebugMsg(" IsDuplicatedRequest : " + fileName);
            return false;
        }
        // Put this request to be processed
        _queue.Enqueue(temp_process, DEFAULT_PRIORITY);

        return true;
    }

    /// <summary>
    /// Compares the file name without folder or extension, plus the kind, against every queued
    /// process, including the one downloading, since it stays queued until finished; "a/monster"
    /// and "b/monster" of one kind count as duplicates.
    /// </summary>
    public bool IsDuplicatedRequest(DownloadingProcess checkProcess)
    {        
        for (int i=0;i<_queue.Count;++i)
        {            
            DownloadingProcess comparedProcess = _queue.Item(i);
            if (comparedProcess == null)
                continue;

            if (comparedProcess.NoExtFileName == checkProcess.NoExtFileName)
            {                
                DownloadInfo info = comparedProcess.Info;
                  
                if (info.Type == checkProcess.Info.Type)               
                    return true;
            }
        }      
        return false;
    }

    /// <summary>
    /// Drops the extension, joins any folder with '/', and lowercases: "Data/Monster.json" gives
    /// "data/monster", "Monster" gives "monster".
    /// </summary>
    public static string RestructuringFileName(string fileName)
    {
        string dirname = System.IO.Path.GetDirectoryName(fileName);        
        string filename = System.IO.Path.GetFileNameWithoutExtension(fileName);
        
        string reformed = string.Empty;

        if (!string.IsNullOrEmpty(dirname))        
            reformed = dirname + System.IO.Path.AltDirectorySeparatorChar + filename;        
        else
            reformed = filename;       

        return reformed.ToLower();
    }

    private void FinishProcess(DownloadingProcess process) 
    {        
        if (process == null)
        {
            CommonFunction.DebugError(" FinishProcess : process == null");
            return;
        }
        
        process.FreeWWWComponent(true);        
        _queue.Dequeue(process);
    }

    /// <summary>
    /// Returns the first process in the first two queue slots whose AlreadyWorked is false, or
    /// null.
    /// </summary>
    public DownloadingProcess GetNotWorkingProcess()
    {
        DownloadingProcess result = null;
        for(int i = 0;i< MAX_PROCESS_QUEUE_NUM;i++)
        {
            result = _queue.Item(i);
            if(result == null)
                continue;
            if(!result.AlreadyWorked)
                return result;
        }
        return null;
    }

    IEnumerator WorkingProcess(DownloadingProcess process)
    {
        try 
        {
            if (_currentWorkingProcess != null) 
            {
            	CommonFunction.DebugMsg(" WorkingProcess error. 下載檔案一次只限定一個 : " + process.ExtFileName);
                yield break;
            }      

            if (process == null) 
            {
                CommonFunction.DebugMsg(" process is null. ");
                yield break;
            }


            _currentWorkingProcess = process;
            if (process.Info.Host == null)              
                process.FileHost = _providerDispacher.Find(process.Info.Type, process.Info.FileName, process.Info.Version);

            process.Work();

        }catch(System.Exception e) {
        	CommonFunction.DebugError("ResourceLoader.WorkingProcess. " + e.Message);
        }
        
        while (!process.IsDone)
        {
            if (process.WWWComponent == null)
                break;
            else
                yield return null;
		}

		if (process.GetErrorType != WWWErrorType.None)
            CommonFunction.DebugMsg(string.Format("下載失敗 : {0}  ,  略過處理 ", process.Info.FileName));
		else
            CommonFunction.DebugMsg(string.Format("下載完成 : {0}  ,   大小 : {1} ", process.Info.FileName, process.WWWComponent.size));
		
        // Callbacks run before FinishProcess, because FinishProcess disposes the WWW and
        // GetErrorType reports AccessFailed once it is gone.
        process.NotifyCallers();
        FinishProcess(process);
        process = null;
        _currentWorkingProcess = null;
    }
}

#region PreDownloadList

/// <summary>
/// Serializable list of file names, read through PreDownloadItem.File.
/// </summary>
[System.Serializable]
public class PreDownloadList
{
    public List<PreDownloadItem> Items = new List<PreDownloadItem>();
}

[System.Serializable]
public class PreDownloadItem
{
    public string File = string.Empty;
}

#endregion

/// <summary>
/// Wraps one DownloadInfo with its WWW request and start and finish times; a zero time means that
/// stage has not happened. Names of kinds other than Common are lowercased at construction.
/// </summary>
public class DownloadingProcess
{
    private DownloadInfo _info;
    
    private WWW _wwwComponent = null;

    private float _startDownloadingTime;
    private float _finishDownloadingTime;

    private WWWErrorType _errorType = WWWErrorType.None;

    public DownloadingProcess(DownloadInfo info)
    {
        _info = info;

        if(info.Type != ResourceFileKind.Common)
            _info.FileName = _info.FileName.ToLower();

        _startDownloadingTime = 0;
        _finishDownloadingTime = 0;
    }
    

    /// <summary>
    /// Any exception while reading the priority gives 0.
    /// </summary>
    public int Priority
    {
        get
        {
            try 
            {
                return _info.Priority;
            }catch
            {
                return 0;
            }
        }        
        set
        {
            _info.Priority = value;
        }
    }

    /// <summary>
    /// True once a start time is set and before a finish time is recorded.
    /// </summary>
    public bool IsWorking
    {
        get
        {
            if (_startDownloadingTime > 0 && _finishDownloadingTime == 0)
                return true;
            return false;
        }
    }

    public bool AlreadyWorked
    {
        get
        {
            if (_startDownloadingTime > 0)
                return true;
            return false;
        }
    }

    public void SetHandlingFlag()
    {
        // Adding 1 keeps the mark above zero even when Time.time is 0, since zero means not
        // started.
        _startDownloadingTime = 1 + Time.time;
    }

    /// <summary>
    /// Creating the WWW starts the request at once, using the host root plus the relative path.
    /// </summary>
    public void Work() 
    {  
        CommonFunction.DebugMsg(" 下載開始  Work() : " + URL);
        _wwwComponent = new WWW(URL);
    }

    public bool IsAssetBundle
    {
        get
        { 
            return CheckIsAssetBundle(_info.Type);
        }
    }

    /// <summary>
    /// A kind counts as an asset bundle when its EnumResourceConfig extension is ".unity3d"; the
    /// attribute lowercases the extension, so the match ignores its declared case.
    /// </summary>
    public static bool CheckIsAssetBundle(ResourceFileKind type)
    {
        EnumResourceConfig resourceConfig = CommonFunction.RetrieveEnum <EnumResourceConfig> (type);
        return (resourceConfig.Extension == ".unity3d");
    }

    /// <summary>
    /// Once a finish time is recorded this stays true. Otherwise the WWW must be done, and a
    /// transfer without error must also show progress 1; an error counts as done whatever the
    /// progress. Completion records Time.time. An exception is logged and reads as not done.
    /// </summary>
    public bool IsDone
    {        
        get
        {
			try
            {
				if (!CommonFunction.ValueEqual(_finishDownloadingTime, 0f))                
					return true;				

				if (_wwwComponent == null)
					return false;

				if (!_wwwComponent.isDone)
					return false;
						
				if (string.IsNullOrEmpty(_wwwComponent.error))					
					if (!CommonFunction.ValueEqual(1f, _wwwComponent.progress))
						return false;				
            		
                _finishDownloadingTime = Time.time;
                return true;
            
			}catch(System.Exception e){
				CommonFunction.DebugError("ResourceProcess.IsDone, " + e.Message);
				return false;
			}
        }
    }
    
    public DownloadInfo Info
    {
        get { return _info; }
    }

    /// <summary>
    /// Recomputed on each read: no WWW gives AccessFailed, a null or empty error gives None, an
    /// error containing "404" or "Couldn't open file" gives NotFound, and any other error gives
    /// AccessFailed.
    /// </summary>
    public WWWErrorType GetErrorType
    {
        get
        {            
            try
            {
                if (_wwwComponent == null)
                {
                    _errorType = WWWErrorType.AccessFailed;
                }                
                else if (_wwwComponent.error == null)
                {
                    _errorType = WWWErrorType.None;
                }                
                else if (_wwwComponent.error == string.Empty)
                {
                    _errorType = WWWErrorType.None;
                }
                else if (_wwwComponent.error.Contains("404"))
                {
                    _errorType = WWWErrorType.NotFound;
                }                
                else if (_wwwComponent.error.Contains("Couldn't open file"))
                {
                    _errorType = WWWErrorType.NotFound;
                }
                else
                {
					_errorType = WWWErrorType.AccessFailed;                
                }
            }
            catch
            {
                _errorType = WWWErrorType.AccessFailed;
            }

            return _errorType;
        }
    }

    /// <summary>
    /// Write-only; stores the host into the info, where URL reads its RootPath.
    /// </summary>
    public FileHostInfo FileHost
    {
        set
        {
            _info.Host = value;
        }
    }
           
    public WWW WWWComponent
    {
        get
        {
            return _wwwComponent;
        }
    }

    /// <summary>
    /// For a successful asset-bundle download it unloads the bundle; an exception there is logged
    /// as a warning. The finally block disposes the WWW only when it has no error, and always drops
    /// the reference.
    /// </summary>
    public void FreeWWWComponent(bool isUnloadInstance) 
    {
        try
        { 
            if(_wwwComponent == null)
                return;
        
            if (IsAssetBundle && _wwwComponent.error == null)
            {
                if (_wwwComponent.assetBundle != null)
                {
                    _wwwComponent.assetBundle.Unload(isUnloadInstance);
                }
            }
        } catch (System.Exception e){
        	
        	CommonFunction.DebugWarning(string.Format("try to unload assetbundle {0} error!!\n{1}\n{2}", _wwwComponent.url, e.Message, e.StackTrace));
		
        } finally {
			if (_wwwComponent != null && string.IsNullOrEmpty(_wwwComponent.error))
				_wwwComponent.Dispose();
						
            _wwwComponent = null;
        }
    }

    /// <summary>
    /// With no host the relative path alone is used.
    /// </summary>
    public string URL
    {
        get
        {
            string hostPath = string.Empty;
            if (_info.Host != null)            
                hostPath = _info.Host.RootPath;
            
            return hostPath + RelatedPath;
        }
    }

    public string RelatedPath
    {
        get
        {
            return GetRelatedPath(_info.Type, _info.FileName);
        }
    }

    /// <summary>
    /// Config path plus file name with its kind's extension. JSON and XML also get "?file=" plus
    /// the current DateTime in binary form, which gives each request a distinct URL that an HTTP
    /// cache keyed by URL cannot answer.
    /// </summary>
    public static string GetRelatedPath(ResourceFileKind type, string fileName)
    {
        EnumResourceConfig resourceConfig = CommonFunction.RetrieveEnum<EnumResourceConfig>(type);        
        CommonFunction.RetrieveFileNameWithExt(type, ref fileName);

        if (type == ResourceFileKind.JSONData || type == ResourceFileKind.XMLData)
            return resourceConfig.Path + fileName + string.Format("?file={0}", System.DateTime.Now.ToBinary());
        else
            return resourceConfig.Path + fileName;
    }

    /// <summary>
    /// File name with the kind's extension applied, without the folder prefix or query string.
    /// </summary>
    public string ExtFileName
    {
        get 
        {
            EnumResourceConfig resourceConfig = CommonFunction.RetrieveEnum<EnumResourceConfig>(_info.Type);
            string returnString = _info.FileName;
            CommonFunction.RetrieveFileNameWithExt(_info.Type,ref returnString);           
                      
            return returnString;
        }
    }

    /// <summary>
    /// Passes the WWW, the mapped error kind and the info to the stored callback; with no callback
    /// it logs and returns.
    /// </summary>
    public void NotifyCallers()
    {
        DownloadInfo info = Info;
        if(info.OnLoaded == null)
        {
            CommonFunction.DebugError("Info.OnLoaded == null");
            return;
        }
        Info.OnLoaded(WWWComponent,GetErrorType, Info);
    }

    /// <summary>
    /// Folder and extension removed; IsDuplicatedRequest compares on this.
    /// </summary>
    public string NoExtFileName
    {
        get
        {            
            return System.IO.Path.GetFileNameWithoutExtension(_info.FileName);
        }
    }

    /// <summary>
    /// Stored in the info; WorkingProcess passes it to the dispatcher's Find.
    /// </summary>
    public void SetVersion(int version)
    {
        _info.Version = version;
    }
}

/// <summary>
/// Records relative paths of downloads; AddItem returns false, with a log message, when the same
/// path was already recorded.
/// </summary>
public class DownloadingRecorder
{
    List<string> _items;

    public DownloadingRecorder()
    {
        _items = new List<string>();
    }
    public bool AddItem(DownloadingProcess item)
    {
        string path = item.RelatedPath;
        if(_items.Contains(path))
        {
			CommonFunction.DebugMsg("重複紀錄下載檔案 : " + path);
            return false;
        }

        _items.Add(path);

        return true;
    }

    public int ItemNum
    {
        get
        {
            if (_items == null)
                return 0;

            return _items.Count;
        }
    }

    public void Clear()
    {
        _items.Clear();
    }

}

/// <summary>
/// Deserialized from the downloaded host list and given to ResourceProviderDispatcher.SetConfig.
/// </summary>
[System.Serializable]
public class FileServerGroup
{
    public List<FileHostInfo> ServerList = new List<FileHostInfo>();
}

/// <summary>
/// RootPath prefixes every URL built from this host; Kind and Order decide whether and how
/// SetConfig selects it.
/// </summary>
[System.Serializable]
public class FileHostInfo
{    
    public string RootPath;
    public string Name;
    public int Order;
    public FileHostKind Kind;
    public int PingValue;
    public float Version;    
}

/// <summary>
/// Find ignores its arguments and returns the host picked in SetConfig; before a host is picked it
/// returns null, and URLs are then the relative path alone.
/// </summary>
internal class ResourceProviderDispatcher
{   
    FileServerGroup _fileServerGroup;

    private FileHostInfo _defaultGameFile;
    

    public ResourceProviderDispatcher()
    {
		_defaultGameFile = null;
    }

    public FileHostInfo Find(ResourceFileKind type, string fileName, int version)
    {
		return _defaultGameFile;
    }

    public FileHostInfo Find_K()
    {
        return _defaultGameFile;
    }

    /// <summary>
    /// Keeps the GameFile hosts with the lowest Order, collecting ties in minorlist, and picks one
    /// at random. Example: GameFile hosts with orders 2, 1, 1 leave the two order-1 hosts, each
    /// chosen with equal chance. Other kinds are ignored; with no GameFile host the current choice
    /// is left as it is.
    /// </summary>
    internal void SetConfig(FileServerGroup config)
    {
        if (config == null)
        {
            CommonFunction.DebugMsg("ResourceProviderDispatcher config = null");
            return;
        }             

        _fileServerGroup = config;
        List<FileHostInfo> minorlist = new List<FileHostInfo>();

        for (int i = 0; i < _fileServerGroup.ServerList.Count; i++)
        {
            if (_fileServerGroup.ServerList[i].Kind == FileHostKind.GameFile)
            {
                if (_defaultGameFile == null)
                {
                    _defaultGameFile = _fileServerGroup.ServerList[i];
                    minorlist.Clear();
                    minorlist.Add(_defaultGameFile);                    
                }
                else if (_defaultGameFile.Order > _fileServerGroup.ServerList[i].Order)
                {
                    _defaultGameFile = _fileServerGroup.ServerList[i];
                    minorlist.Clear();
                    minorlist.Add(_defaultGameFile);
                }
                else if (_defaultGameFile.Order == _fileServerGroup.ServerList[i].Order)
                { 
                    minorlist.Add(_fileServerGroup.ServerList[i]);
                }
            }
        }

        if (minorlist.Count == 0)
        {
            CommonFunction.DebugMsg("ResourceProviderDispatcher no GameFile host");
            return;
        }

        // The integer Random.Range excludes its maximum, so any index from 0 to Count - 1 can be
        // picked.
        int ran = UnityEngine.Random.Range(0, minorlist.Count);
        _defaultGameFile = minorlist[ran];

        CommonFunction.DebugMsg("_defaultGameFile : " + _defaultGameFile.Name);
    }

    /// <summary>
    /// True after any non-null config, even one with no GameFile host.
    /// </summary>
    public bool IsConfigReady
    {
        get
        {
            return !(_fileServerGroup == null);
        }
    }

}
/// <summary>
/// Attribute giving a kind's server folder and file extension, both lowercased at construction.
/// </summary>
public class EnumResourceConfig : System.Attribute
{
    private string _extension;
    private string _path;    

    public EnumResourceConfig(string path, string extension)
    {
        _path = path.ToLower();
        _extension = extension.ToLower();
    }

    public string Extension
    {
        get { return _extension; }
    }

    public string Path
    {
        get { return _path; }
    }

}


/// <summary>
/// Thin wrapper owning one ResourceLoader; its Update must be called each frame for queued
/// downloads to start.
/// </summary>
public class ResourceStation
{
    public ResourceLoader _loader;

    public ResourceStation()
    {
        _loader = new ResourceLoader();
    }

    public bool IsFTPListLoaded
    {
        get
        {
            return _loader.IsFTPListLoaded;
        }        
    }
    
    ~ResourceStation()
    {
        _loader = null;
    }

    public void Update()
    {
        _loader.Update();
    }

    public bool IsUpdateInfoReady
    {
        get
        {
            return _loader.IsUpdateInfoReady;
        }
        
    }

    /// <summary>
    /// Returns false in every case.
    /// </summary>
    public bool IsNeedToUpdate
    {
        get
        {
            return false;
        }
    }

    public void DownloadUpdateInfo()
    {
        _loader.DownloadUpdateInfo();
    }

    public bool AddDownload(OnLoadFinish onFinish,  ResourceFileKind type, string fileName)
    {
        return _loader.AddDownload(onFinish, 0, type, fileName);
    }

    public bool AddDownload(OnLoadFinish onFinish, int flag, ResourceFileKind type, string fileName)
    {
        return _loader.AddDownload(onFinish, flag, type, fileName);
    }

    /// <summary>
    /// Returns the first not-yet-started process among the first two queue slots, not necessarily
    /// the one downloading.
    /// </summary>
    public DownloadingProcess GetCurrentProcess()
    {
        return _loader.GetNotWorkingProcess();
    }
}
