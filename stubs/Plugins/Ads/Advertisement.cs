// Stand-in for Unity Ads (UnityEngine.Advertisements), written for this project from its callers: every video plays to its end.
using System;
using PluginStandIns;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished,
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId, bool testMode = false)
		{
			isInitialized = true;
		}

		// Any placement is ready once initialised.
		public static bool IsReady(string placementId = null)
		{
			return isInitialized;
		}

		// The result goes to options.resultCallback as it is when the answer comes (callers may set it after Show).
		public static void Show(string placementId = null, ShowOptions options = null)
		{
			if (!IsReady(placementId))
			{
				Later.Run(0f, () => Answer(options, ShowResult.Failed));
				return;
			}
			// The video "plays" for a second of game time and ends Finished.
			Later.Run(1f, () => Answer(options, ShowResult.Finished));
		}

		static void Answer(ShowOptions options, ShowResult result)
		{
			if (options != null && options.resultCallback != null) options.resultCallback(result);
		}
	}
}
