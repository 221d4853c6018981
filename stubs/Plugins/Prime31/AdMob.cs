// Stand-in for Prime31's AdMob plug-in, written for this project from its callers: banner calls keep a state, reward ads answer later.
using System;
using PluginStandIns;

namespace Prime31
{
	public enum AdMobBanner
	{
		Phone_320x50,
		Tablet_300x250,
		Tablet_468x60,
		Tablet_728x90,
		SmartBanner,
	}

	public enum AdMobLocation
	{
		TopLeft,
		TopCenter,
		TopRight,
		Centered,
		BottomLeft,
		BottomCenter,
		BottomRight,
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

		// Banner state for checks.
		public static bool bannerCreated { get; private set; }
		public static bool bannerHidden { get; private set; }
		public static AdMobBanner bannerType { get; private set; }
		public static AdMobLocation bannerLocation { get; private set; }
		public static bool rewardBasedAdLoaded { get; private set; }

		public static void createBanner(string iosAdUnitId, string androidAdUnitId, AdMobBanner type, AdMobLocation placement)
		{
			bannerCreated = true;
			bannerHidden = false;
			bannerType = type;
			bannerLocation = placement;
		}

		public static void destroyBanner()
		{
			bannerCreated = false;
			bannerHidden = false;
		}

		public static void hideBanner(bool shouldHide)
		{
			if (bannerCreated) bannerHidden = shouldHide;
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
