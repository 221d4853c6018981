// Stand-in for Prime31's AdMob plug-in, written for this project from its callers: banners are not drawn, reward ads answer later.
using System;
using PluginStandIns;

namespace Prime31
{
	public enum AdMobBanner
	{
		SmartBanner,
	}

	public enum AdMobLocation
	{
		BottomCenter,
	}

#pragma warning disable 0067 // events the game subscribes to that nothing here raises
	public static class AdMob
	{
		public static event Action receivedAdEvent;
		public static event Action<string> failedToReceiveAdEvent;
		public static event Action interstitialReceivedAdEvent;
		public static event Action<string> interstitialFailedToReceiveAdEvent;
		public static event Action interstitialPresentingScreenEvent;
		public static event Action interstitialLeavingApplicationEvent;
		public static event Action rewardBasedAdReceivedEvent;
		public static event Action<string> rewardBasedAdFailedEvent;
		public static event Action<string, float> rewardBasedAdRewardedUserEvent;

		static bool rewardBasedAdLoaded;

		// No banner is drawn here.
		public static void createBanner(string iosAdUnitId, string androidAdUnitId, AdMobBanner type, AdMobLocation placement)
		{
		}

		public static void destroyBanner()
		{
		}

		public static void hideBanner(bool shouldHide)
		{
		}

		// Loads a reward ad: rewardBasedAdReceivedEvent on a later frame.
		public static void requestRewardBasedAd(string iosAdUnitId, string androidAdUnitId)
		{
			Later.Run(0f, () =>
			{
				rewardBasedAdLoaded = true;
				if (rewardBasedAdReceivedEvent != null) rewardBasedAdReceivedEvent();
			});
		}

		// Shows a loaded reward ad: after a second of game time rewardBasedAdRewardedUserEvent.
		// Without a loaded ad nothing happens.
		public static void showRewardBasedAd()
		{
			if (!rewardBasedAdLoaded) return;
			rewardBasedAdLoaded = false;
			Later.Run(1f, () =>
			{
				if (rewardBasedAdRewardedUserEvent != null) rewardBasedAdRewardedUserEvent("Reward", 1f);
			});
		}
	}
}
