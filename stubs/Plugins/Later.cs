// Helper of the plug-in stand-ins (not from any plug-in): answers them a little later in game time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PluginStandIns
{
	// A hidden object kept across scene loads (made again when the scene was reset) whose
	// Update runs the queued answers, never in the frame they were queued.
	internal sealed class Later : MonoBehaviour
	{
		sealed class Entry
		{
			public float wait;
			public int frame;
			public Action action;
		}

		static Later sRunner;
		readonly List<Entry> mQueue = new List<Entry>();

		public static void Run(float seconds, Action action)
		{
			if (sRunner == null)
			{
				GameObject go = new GameObject("PluginStandIns");
				DontDestroyOnLoad(go);
				sRunner = go.AddComponent<Later>();
			}
			sRunner.mQueue.Add(new Entry { wait = seconds, frame = Time.frameCount, action = action });
		}

		void Update()
		{
			List<Entry> due = new List<Entry>();
			foreach (Entry e in mQueue)
			{
				if (e.frame == Time.frameCount) continue;
				e.wait -= Time.deltaTime;
				if (e.wait <= 0f) due.Add(e);
			}
			foreach (Entry e in due)
			{
				mQueue.Remove(e);
				e.action();
			}
		}
	}
}
