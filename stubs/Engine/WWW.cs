// Stand-in for Unity's engine (WWW), written for this project; not Unity's code.
// Really fetches file: URLs and http(s) on loopback (127.0.0.1, localhost, ::1) on a background task; other
// hosts fail with "Cannot connect to destination host" (the stand-in never reaches the network).
// Engine.Frame waits (up to 15 s) for downloads started before it, so a download is done by the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		static readonly List<WWW> pending = new List<WWW>();

		readonly Task task;
		readonly Uri target;
		volatile bool done;
		byte[] data;
		string err;

		public WWW(string url)
		{
			this.url = url;
			if (!url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
			{
				try
				{
					var u = new Uri(url);
					if (u.IsLoopback) target = u;
				}
				catch (UriFormatException) { }
			}
			lock (pending) pending.Add(this);
			task = Task.Run(Fetch);
		}

		public string url { get; private set; }
		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : 0f; } }
		public string error { get { return done ? err : null; } }
		public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }
		public int size { get { return bytes.Length; } }
		public string text { get { return Decode(bytes); } }
		public AssetBundle assetBundle { get { return null; } }
		public void Dispose() { }

		internal static string Decode(byte[] b)
		{
			int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
			return Encoding.UTF8.GetString(b, skip, b.Length - skip);
		}

		async Task Fetch()
		{
			try
			{
				if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
				{
					string p = Uri.UnescapeDataString(url.Substring(5));
					if (p.StartsWith("//")) p = p.Substring(2);
					if (File.Exists(p)) data = await File.ReadAllBytesAsync(p);
					else err = "Couldn't open file " + p;
					return;
				}
				if (target == null) { err = "Cannot connect to destination host"; return; }
				using (HttpResponseMessage r = await http.GetAsync(target))
				{
					data = await r.Content.ReadAsByteArrayAsync();
					if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			}
			catch (HttpRequestException) { err = "Cannot connect to destination host"; data = null; }
			catch (Exception e) { err = e.Message; data = null; }
			finally { done = true; }
		}

		internal static void WaitPending()
		{
			WWW[] list;
			lock (pending) { list = pending.ToArray(); pending.Clear(); }
			foreach (WWW w in list)
				try { w.task.Wait(TimeSpan.FromSeconds(15)); } catch (Exception) { }
		}

		internal static void Reset()
		{
			lock (pending) pending.Clear();
		}
	}
}
