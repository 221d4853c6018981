// Stand-in for Unity's engine (Resources and asset types), written for this project; not Unity's code.
// Load: objects the host registered first, else files under Resources.Folder; null where there is none.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static string Folder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static void Register(string path, Object asset) { registered[path] = asset; }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (registered.TryGetValue(path, out Object o) && o && systemTypeInstance.IsInstanceOfType(o)) return o;
			if (!loaded.TryGetValue(path, out o)) loaded[path] = o = FromFile(path);
			return o && systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}

		/// <summary>
		/// Nothing is unloaded in this stub, while Unity frees assets that are no longer
		/// referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		static Object FromFile(string path)
		{
			string b = Path.Combine(Folder, path), n = Path.GetFileName(path);
			foreach (string ext in new[] { ".json", ".txt", ".xml", ".bytes" })
				if (File.Exists(b + ext)) return new TextAsset(File.ReadAllBytes(b + ext)) { name = n };
			if (File.Exists(b + ".wav")) return AudioClip.FromWav(n, File.ReadAllBytes(b + ".wav"));
			// Images load as an empty 1×1 texture here, whatever the file holds, while Unity gives
			// the image's real size and pixels.
			if (File.Exists(b + ".png") || File.Exists(b + ".jpg")) return new Texture2D(1, 1) { name = n };
			return null;
		}

		internal static void Reset() { registered.Clear(); loaded.Clear(); }
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset(byte[] bytes) { data = bytes; }
		public string text { get { return WWW.Decode(data); } }
		public override string ToString() { return text; }
	}

	public class AudioClip : Object
	{
		// Seconds of sound, from the .wav header's byte rate.
		public float length { get; set; }

		internal static AudioClip FromWav(string name, byte[] b)
		{
			var c = new AudioClip { name = name };
			int byteRate = b.Length >= 44 ? BitConverter.ToInt32(b, 28) : 0;
			if (byteRate > 0) c.length = (b.Length - 44) / (float)byteRate;
			return c;
		}
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Mesh : Object { }

	// Colours by property name; GetColor of a property never set gives white.
	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Material() { }
		public Material(Material source) { name = source.name; colors = new Dictionary<string, Color>(source.colors); }
		public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out Color c) ? c : Color.white; }
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		internal override Object CloneAsset() { return new Material(this) { name = name + "(Clone)" }; }
	}

	public class AssetBundle : Object
	{
		public Object mainAsset { get; set; }
		public void Unload(bool unloadAllLoadedObjects) { if (unloadAllLoadedObjects && mainAsset) Object.DestroyImmediate(mainAsset); }
	}
}
