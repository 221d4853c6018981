// Test helper: starts the game through the host with a temp save folder and a fixed Random seed.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

public sealed class TestScene : IDisposable
{
	public readonly string SaveDir;

	public TestScene(int seed = 1)
	{
		SaveDir = Path.Combine(Path.GetTempPath(), "hosttest-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(SaveDir);
		Start(seed);
	}

	// Start the game again (Engine.Reset, first scene) on the same save folder, with the game's statics that
	// outlive a scene as a new process has them.
	public void Start(int seed = 1)
	{
		UnityEngine.Random.InitState(seed);
		BuffManager.AtkRate = BuffManager.MoneyRate = BuffManager.ExpRate = 1f;
		foreach (string f in new[] { "m_StoreController", "m_StoreExtensionProvider" })
			typeof(IapManager).GetField(f, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		HostGame.Start(SaveDir);
	}

	// Runs one typed host command and returns what it printed.
	public string Run(string command) { return HostGame.Run(command); }

	// Start, click to start, finish the first-time dialogue: the main screen is ready.
	public void Login()
	{
		Run("wait 1.2");
		Run("click UI Root/UI_Login/ClickToStart");
		Run("wait 0.5");
		for (int i = 0; i < 200 && HostGame.Active("UI Root/UI_Dialog"); i++) Run("click UI Root/UI_Dialog");
		Run("wait 2");
	}

	public GameObject Find(string path) { return HostGame.Find(path); }

	public void Dispose()
	{
		Engine.Reset();
		try { Directory.Delete(SaveDir, true); } catch (Exception) { }
	}
}
