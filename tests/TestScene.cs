// Test helper: starts the game through the host with a temp save folder and a fixed Random seed.
using System;
using System.IO;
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

	// Start the game again (Engine.Reset, first scene) on the same save folder.
	public void Start(int seed = 1)
	{
		UnityEngine.Random.InitState(seed);
		HostGame.Start(SaveDir);
	}

	// Runs one typed host command and returns what it printed.
	public string Run(string command) { return HostGame.Run(command); }

	// Start, click to start, finish the first-time dialogue: the main screen is ready.
	public string Login() { return HostGame.Login(); }

	public GameObject Find(string path) { return HostGame.Find(path); }

	public void Dispose()
	{
		Engine.Reset();
		try { Directory.Delete(SaveDir, true); } catch (Exception) { }
	}
}
