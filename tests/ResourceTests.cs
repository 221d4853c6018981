// Update download from a file server the test starts on 127.0.0.1, and ResourceCenter delivery (issue 7).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class ResourceTests : IDisposable
{
	static readonly EnumDataTables[] Tables = Enum.GetValues<EnumDataTables>().Where(t => t != EnumDataTables.None).ToArray();
	static string Name(EnumDataTables t) { return t.RetrieveEnum<EnumClassValue>().FileName; }

	readonly string dir = Path.Combine(Path.GetTempPath(), "restest-" + Guid.NewGuid().ToString("N"));
	readonly string site, cache;
	readonly HttpListener server = new HttpListener();
	readonly List<string> asked = new List<string>(), errors = new List<string>();

	public ResourceTests()
	{
		Engine.Reset();
		site = Path.Combine(dir, "monsters");
		cache = Path.Combine(dir, "cache");
		Directory.CreateDirectory(Path.Combine(site, "json"));
		Directory.CreateDirectory(cache);
		Application.persistentDataPath = cache;
		new GameObject("c").AddComponent<CorutineInstance>();
		Application.RegisterLogCallback((text, stack, type) => { if (type == LogType.Error) errors.Add(text); });
	}

	public void Dispose()
	{
		if (server.IsListening) server.Close();
		Engine.Reset();
		ResourceLoader.DEFAULT_FTP_IP = "127.0.0.1";
		foreach (EnumDataTables t in Tables)
			DataTableManager.Instance.LoadIntoTable(t, File.ReadAllText(Path.Combine(Resources.Folder, "json", Name(t) + ".json")));
		try { Directory.Delete(dir, true); } catch (Exception) { }
	}

	// A plain static server over dir (404 where there is no file) that records the paths asked for.
	void StartServer()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string host = "127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server.Prefixes.Add("http://" + host + "/");
		server.Start();
		Task.Run(async () =>
		{
			while (true)
			{
				HttpListenerContext c;
				try { c = await server.GetContextAsync(); } catch (Exception) { return; }
				lock (asked) asked.Add(c.Request.Url.AbsolutePath);
				string file = Path.Combine(dir, c.Request.Url.AbsolutePath.TrimStart('/'));
				if (File.Exists(file)) c.Response.OutputStream.Write(File.ReadAllBytes(file));
				else c.Response.StatusCode = 404;
				c.Response.Close();
			}
		});
		ResourceLoader.DEFAULT_FTP_IP = host;
		string root = "http://" + host + "/monsters/";
		File.WriteAllText(Path.Combine(site, "filehostlist.xml"), "<FileServerGroup><ServerList><FileHostInfo><RootPath>" + root
			+ "</RootPath><Name>test</Name><Kind>GameFile</Kind></FileHostInfo></ServerList></FileServerGroup>");
		foreach (EnumDataTables t in Tables)
			File.Copy(Path.Combine(Resources.Folder, "json", Name(t) + ".json"), Path.Combine(site, "json", Name(t) + ".json"));
	}

	// The server's update list: the six tables at version 1, or as given.
	void Versions(int npc = 1, int stage = 1)
	{
		string rows = string.Concat(Tables.Select(t => "<UpdateFileInfo><FileName>" + Name(t) + "</FileName><VersionNum>"
			+ (t == EnumDataTables.NpcData ? npc : t == EnumDataTables.StageData ? stage : 1) + "</VersionNum></UpdateFileInfo>"));
		File.WriteAllText(Path.Combine(site, "update_info.xml"), "<UpdateFileInfoList><Datas>" + rows + "</Datas></UpdateFileInfoList>");
	}

	// One start of the game's update: the public call, then Update each frame (a download is done by the next frame).
	// Returns the tables downloaded.
	string[] RunUpdate(bool listed = true)
	{
		lock (asked) asked.Clear();
		errors.Clear();
		var station = new ResourceStation();
		station.DownloadUpdateInfo();
		for (int i = 0; i < 100; i++)
		{
			station.Update();
			Engine.Frame(1 / 30f);
		}
		Assert.Equal(listed, station.IsFTPListLoaded);
		lock (asked) return asked.Where(p => p.Contains("/json/")).Select(Path.GetFileNameWithoutExtension).OrderBy(n => n).ToArray();
	}

	[Fact]
	public void LoaderDownloadsChangedTablesAndLoadsTheRestFromCache()
	{
		StartServer();
		Versions();
		string npcFile = Path.Combine(site, "json", "npc.json");
		File.WriteAllText(npcFile, "[{\"ID\":999,\"Hp\":7}]");

		// First run: every table downloaded, written beside update_info.xml, loaded.
		Assert.Equal(Tables.Select(Name).OrderBy(n => n), RunUpdate());
		Assert.Empty(errors);
		Assert.Equal(7u, DataTableManager.GetNpcData(999).Hp);
		Assert.Equal(File.ReadAllText(npcFile).Trim(), File.ReadAllText(Path.Combine(cache, "npc.json")).Trim());
		Assert.Contains("<VersionNum>1</VersionNum>", File.ReadAllText(Path.Combine(cache, "update_info.xml")));

		// Unchanged list: nothing downloaded, all loaded from the cache.
		File.WriteAllText(Path.Combine(cache, "npc.json"), "[{\"ID\":999,\"Hp\":8}]");
		Assert.Empty(RunUpdate());
		Assert.Empty(errors);
		Assert.Equal(8u, DataTableManager.GetNpcData(999).Hp);

		// A raised version: that table alone downloaded again, the new list kept.
		Versions(npc: 2);
		Assert.Equal(new[] { "npc" }, RunUpdate());
		Assert.Equal(7u, DataTableManager.GetNpcData(999).Hp);
		Assert.Contains("<VersionNum>2</VersionNum>", File.ReadAllText(Path.Combine(cache, "update_info.xml")));

		// A file the server lacks: its table's load error, the rows loaded before kept.
		File.Delete(Path.Combine(site, "json", "stage.json"));
		Versions(npc: 2, stage: 2);
		Assert.Equal(new[] { "stage" }, RunUpdate());
		Assert.Equal(new[] { "LoadTableError StageData : NotFound" }, errors);
		Assert.NotNull(DataTableManager.GetStageData(1));

		// A list missing on the server: its error, nothing downloaded, and no server list taken as loaded.
		File.Delete(Path.Combine(site, "update_info.xml"));
		Assert.Empty(RunUpdate());
		Assert.Equal(new[] { "資料表清單下載失敗 : 404 Not Found" }, errors);
		File.Delete(Path.Combine(site, "filehostlist.xml"));
		Assert.Empty(RunUpdate(listed: false));
		Assert.Equal(new[] { "FTP伺服器清單下載失敗 : 404 Not Found" }, errors);
		Assert.Empty(Engine.Exceptions);
	}

	class Receiver : IResourceReceiver
	{
		public readonly List<string> Got = new List<string>();
		public readonly List<object> Objects = new List<object>();
		public void ReceiverResource(string resourceName, int tag, object resource) { Got.Add(resourceName + ":" + tag); Objects.Add(resource); }
	}

	[Fact]
	public void CenterDeliversOnALaterFrameThenFromItsCache()
	{
		string m = "m" + Guid.NewGuid().ToString("N"), t = "t" + Guid.NewGuid().ToString("N");
		var mesh = new Mesh();
		var tex = new Texture2D(2, 2);
		Resources.Register("Mesh/" + m, mesh);
		Resources.Register("Textures/" + t, tex);
		ResourceCenter.InitialInstance();
		var r = new Receiver();

		ResourceCenter.LoadMesh(r, m);
		ResourceCenter.LoadTexture(r, 2, t);
		Assert.Empty(r.Got);
		Engine.Frame(1 / 30f);
		Assert.Equal(new[] { m + ":0" }, r.Got);
		Engine.Run(0.2f);
		Assert.Equal(new[] { m + ":0", t + ":2" }, r.Got);
		Assert.Equal(new object[] { mesh, tex }, r.Objects);

		// Later calls answer at once from the cache, not from Resources.
		Resources.Register("Mesh/" + m, new Mesh());
		ResourceCenter.LoadMesh(r, 5, m);
		ResourceCenter.LoadTexture(r, 6, t);
		Assert.Equal(new[] { m + ":5", t + ":6" }, r.Got.Skip(2));
		Assert.Equal(new object[] { mesh, tex }, r.Objects.Skip(2));
		Assert.Empty(Engine.Exceptions);
	}
}
