// Host entry: starts the game and reads one command a line from standard input.
// Save folder: --save DIR, or the environment variable HOST_SAVE_DIR.
using System;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		string save = Environment.GetEnvironmentVariable("HOST_SAVE_DIR");
		for (int i = 0; i + 1 < args.Length; i++)
			if (args[i] == "--save") save = args[i + 1];
		if (!string.IsNullOrEmpty(save)) System.IO.Directory.CreateDirectory(save);
		HostGame.Start(string.IsNullOrEmpty(save) ? null : save);
		Console.WriteLine("ready, saves in " + Application.persistentDataPath);
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0) continue;
			if (Console.IsInputRedirected) Console.WriteLine("> " + line);
			HostGame.Run(line);
		}
		return 0;
	}
}
