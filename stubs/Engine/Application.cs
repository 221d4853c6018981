// Stand-in for Unity's engine (Application, Debug, Time, Screen, SceneManager), written for this project; not Unity's code.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static LogCallback handler;
		static string dataDir;

		// One handler at a time, as in Unity 5; null removes it.
		public static void RegisterLogCallback(LogCallback callback) { handler = callback; }

		/// <summary>
		/// Unlike Unity's read-only platform folder, this defaults to a per-user folder under the
		/// system temp directory, is created on each read, and can be set.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				if (dataDir == null) dataDir = Path.Combine(Path.GetTempPath(), "unity-standin-" + Environment.UserName);
				Directory.CreateDirectory(dataDir);
				return dataDir;
			}
			set { dataDir = value; }
		}
		/// <summary>
		/// Settable here and English by default, whereas Unity reads it from the operating system
		/// and makes it read-only.
		/// </summary>
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		/// <summary>
		/// Reports iPhone by default on any machine and can be set, whereas Unity's is read-only
		/// and real.
		/// </summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.IPhonePlayer;
		public static int targetFrameRate { get; set; } = -1;

		/// <summary>
		/// Only prints the address to the console and opens nothing, unlike Unity.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
		public static void Quit() { Engine.Quit(); }

		internal static void Emit(string text, string stack, LogType type)
		{
			LogCallback h = handler;
			try { h?.Invoke(text, stack, type); }
			catch (Exception e) { Console.WriteLine("[Exception] in a log callback: " + e.Message); }
		}

		internal static void ResetCallbacks() { handler = null; targetFrameRate = -1; }
	}

	public static class Debug
	{
		[ThreadStatic] static bool inside;

		public static void Log(object message) { Write(message, LogType.Log); }
		public static void LogWarning(object message) { Write(message, LogType.Warning); }
		public static void LogError(object message) { Write(message, LogType.Error); }
		public static void LogException(Exception exception)
		{
			Engine.Exceptions.Add(exception);
			string text = exception.GetType().Name + ": " + exception.Message;
			Console.WriteLine("[Exception] " + text + Environment.NewLine + string.Join(Environment.NewLine, (exception.StackTrace ?? "").Split(Environment.NewLine).Where(l => !l.Contains(" System.Reflection."))));
			Send(text, exception.StackTrace ?? "", LogType.Exception);
		}

		static void Write(object message, LogType type)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine(type == LogType.Log ? text : "[" + type + "] " + text);
			Send(text, "", type);
		}

		static void Send(string text, string stack, LogType type)
		{
			if (inside) return;
			inside = true;
			try { Application.Emit(text, stack, type); }
			finally { inside = false; }
		}
	}

	public static class Time
	{
		static double now;
		internal static double exactTime { get { return now; } }
		public static float deltaTime { get; private set; }
		public static float time { get { return (float)now; } }
		public static int frameCount { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;

		internal static void Advance(float dt)
		{
			frameCount++;
			deltaTime = dt;
			now += deltaTime;
		}

		internal static void Reset()
		{
			now = 0; deltaTime = 0; frameCount = 0;
			fixedDeltaTime = 0.02f;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed, settable portrait size, whereas Unity's Screen width and height are read-only
		/// and follow the real screen.
		/// </summary>
		public static int width { get; set; } = 720;
		public static int height { get; set; } = 1280;
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// At the end of the frame: drops the roots not kept by DontDestroyOnLoad, then builds the scene.
		public static void LoadScene(string sceneName) { Engine.QueueScene(sceneName); }
	}
}
