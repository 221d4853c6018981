/*
 * Handles banner and rewarded-video ads through two providers: the Unity Ads "rewardedVideo"
 * placement and the Prime31 AdMob plugin. CheckRewardIsReady sets IsAdReady when the Unity
 * placement is ready, or requests an AdMob rewarded ad whose load event sets it instead.
 * ShowRewardAD plays the ad with the provider chosen by UseUnityAD and stores the reward callback.
 * The Unity Finished result or the AdMob reward event runs the callback once and then clears it.
 * Provider failures switch UseUnityAD between the two providers, so the next readiness check uses
 * the other one.
 */
using UnityEngine;

using UnityEngine.Advertisements;


public class ADManager : MonoBehaviour {

	/// <summary>
	/// Holds the most recently awakened instance; other classes reach the ads through
	/// ADManager.Inst.
	/// </summary>
	public static ADManager Inst;
	
	//广告消费id
	string IOS_ADBANNER = "YOUR_IOS_BANNER_AD_UNIT_ID";
	string ANDROID_ADBANNER = "YOUR_ANDROID_BANNER_AD_UNIT_ID";
	
	string IOS_REWARD = "YOUR_IOS_REWARD_AD_UNIT_ID";
	string ANDROID_REWARD = "YOUR_ANDROID_REWARD_AD_UNIT_ID";
	
	//关闭广告后的回调
	private OnAdRewardCallBack onAdRewardCallBack;
	
	//广告准备完毕状态
	public bool IsAdReady = false;
	
	/// <summary>
	/// True selects the Unity Ads placement and false selects the AdMob rewarded ad. A Unity show
	/// failure sets it to false, and AdMob load failures set it back to true.
	/// </summary>
	private bool UseUnityAD = true;
	
	private string GameID_IOS = "YOUR_UNITY_ADS_GAME_ID_IOS";
	private string GameID_ANDROID = "YOUR_UNITY_ADS_GAME_ID_ANDROID";  
	
	
	void Awake()
	{
		Inst = this;
		
		// Unity Ads is started with the Android game id and test mode off; CheckRewardIsReady
		// starts it again if it is still not initialized.
		Advertisement.Initialize(GameID_ANDROID, false);
	}
	
	//显示广告的banner
	public void StartShowBanner()
	{
		Prime31.AdMob.createBanner(IOS_ADBANNER, ANDROID_ADBANNER, Prime31.AdMobBanner.SmartBanner, Prime31.AdMobLocation.BottomCenter);
	}
	
	//暂时显示或暂时隐藏广告的banner
	public void ActiveTheBanner(bool value)
	{
		// hideBanner takes a "hide" flag, so passing true here shows the banner and false hides
		// it.
		Prime31.AdMob.hideBanner(!value);
	}
	
	//请求状态
	public void CheckRewardIsReady()
	{
		//如果已经准备好 则不再确认
		if(IsAdReady) return;
		
		// When the Unity placement is not ready, an AdMob rewarded ad is also requested, so
		// rewardBasedAdReceivedEvent can set IsAdReady while UseUnityAD stays true.
		if(UseUnityAD)
		{
			//防止没办法获取到AD的事件
			if(Advertisement.IsReady("rewardedVideo"))
			{
				IsAdReady = true;
			}
			else
			{
				print("UNITY ADS NOT Ready");
				
				Prime31.AdMob.requestRewardBasedAd(IOS_REWARD, ANDROID_REWARD);
				
				if(!Advertisement.isInitialized) 
				{
					print("UNITY-- isInitialized");
					
					Advertisement.Initialize(GameID_ANDROID, false);
				}
			}
		}
		else
		{
			//刷新按钮状态
			Prime31.AdMob.requestRewardBasedAd(IOS_REWARD, ANDROID_REWARD);
		}
	}
	
	
	//展示视频
	public void ShowRewardAD(OnAdRewardCallBack callback)
	{
		//点击按钮才会查状态 可能已经airplane
		if(IsAdReady)
		{
			if(UseUnityAD)
			{
				ShowOptions so = new ShowOptions();
				
				so.resultCallback = HandleShowResult;
				
				Advertisement.Show("rewardedVideo", so);
				
				print("Use Unity AD");
			}
			else
			{
				//广告播放完毕给予奖励
				Prime31.AdMob.showRewardBasedAd();
				
				print("Use Google AD");
			}
		}
		
		// Readiness is used up on every call, whether or not an ad was shown, so
		// CheckRewardIsReady must run again before the next show. The callback is kept until a
		// later Finished result or AdMob reward event runs it and clears it.
		IsAdReady = false;
		
		onAdRewardCallBack = callback;
	}
	
	
	/// <summary>
	/// Only Finished grants the reward, and Skipped leaves the callback stored. Failed switches to
	/// AdMob and requests an AdMob ad; that request goes through because ShowRewardAD already
	/// cleared IsAdReady.
	/// </summary>
	private void HandleShowResult (ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished:
				Debug.Log ("The ad was successfully shown.");
				
				if(onAdRewardCallBack != null)
				{
					onAdRewardCallBack();
					onAdRewardCallBack = null;
				}
				break;
			case ShowResult.Skipped:
				Debug.Log ("The ad was skipped before reaching the end.");
				break;
			case ShowResult.Failed:
				Debug.Log ("The ad failed to be shown.");
				UseUnityAD = false;
				CheckRewardIsReady();
				break;
		}
	}
	
	
	/// <summary>
	/// These handlers attach to static AdMob events, so OnDisable must remove each one to keep the
	/// plugin from calling a disabled or destroyed manager.
	/// </summary>
	void OnEnable()
	{
		// just a bunch of subscriptions to events so you can see what will get called
		Prime31.AdMob.receivedAdEvent += receivedAdEvent;
		Prime31.AdMob.failedToReceiveAdEvent += failedToReceiveAdEvent;
		
		Prime31.AdMob.interstitialReceivedAdEvent += interstitialReceivedAdEvent;
		Prime31.AdMob.interstitialFailedToReceiveAdEvent += interstitialFailedToReceiveAdEvent;
		Prime31.AdMob.interstitialPresentingScreenEvent += interstitialPresentingScreenEvent;
		Prime31.AdMob.interstitialLeavingApplicationEvent += interstitialLeavingApplicationEvent;
		
		Prime31.AdMob.rewardBasedAdReceivedEvent += rewardBasedAdReceivedEvent;
		Prime31.AdMob.rewardBasedAdFailedEvent += rewardBasedAdFailedEvent;
		Prime31.AdMob.rewardBasedAdRewardedUserEvent += rewardBasedAdRewardedUserEvent;
	}
	
	
	void OnDisable()
	{
		// just a bunch of unsubscriptions
		Prime31.AdMob.receivedAdEvent -= receivedAdEvent;
		Prime31.AdMob.failedToReceiveAdEvent -= failedToReceiveAdEvent;
		
		Prime31.AdMob.interstitialReceivedAdEvent -= interstitialReceivedAdEvent;
		Prime31.AdMob.interstitialFailedToReceiveAdEvent -= interstitialFailedToReceiveAdEvent;
		Prime31.AdMob.interstitialPresentingScreenEvent -= interstitialPresentingScreenEvent;
		Prime31.AdMob.interstitialLeavingApplicationEvent -= interstitialLeavingApplicationEvent;
		
		Prime31.AdMob.rewardBasedAdReceivedEvent -= rewardBasedAdReceivedEvent;
		Prime31.AdMob.rewardBasedAdFailedEvent -= rewardBasedAdFailedEvent;
		Prime31.AdMob.rewardBasedAdRewardedUserEvent -= rewardBasedAdRewardedUserEvent;
	}
	
	
	void receivedAdEvent()
	{
		Debug.Log("receivedAdEvent");
		
		// A banner is hidden as soon as it loads, so ActiveTheBanner(true) is needed to show it.
		ActiveTheBanner(false);
	}
	
	
	void failedToReceiveAdEvent( string error )
	{
		Debug.Log( "failedToReceiveAdEvent: " + error );
		
		// A banner load failure also switches rewarded videos back to Unity Ads.
		UseUnityAD = true;
	}
	
	
	void interstitialReceivedAdEvent()
	{
		Debug.Log("interstitialReceivedAdEvent");
	}
	
	
	void interstitialFailedToReceiveAdEvent( string error )
	{
		Debug.Log( "interstitialFailedToReceiveAdEvent: " + error );
	}
	
	
	void interstitialPresentingScreenEvent()
	{
		Debug.Log("interstitialPresentingScreenEvent");
	}
	
	
	void interstitialDismissingScreenEvent()
	{
		Debug.Log("interstitialDismissingScreenEvent");
	}
	
	
	void interstitialLeavingApplicationEvent()
	{
		Debug.Log("interstitialLeavingApplicationEvent");
	}
	
	
	void rewardBasedAdReceivedEvent()
	{
		Debug.Log("rewardBasedAdReceivedEvent");
		
		IsAdReady = true;
	}
	
	
	void rewardBasedAdFailedEvent( string error )
	{
		Debug.Log( "rewardBasedAdFailedEvent: " + error );
		
		//不让广告休息
		UseUnityAD = true;
		
		IsAdReady = false;
	}
	
	
	void rewardBasedAdRewardedUserEvent( string type, float amount )
	{
		Debug.Log( "rewardBasedAdRewardedUserEvent. type: " + type + ", amount: " + amount );
		
		// AdMob grants its reward here, the same way the Unity Finished case does; clearing the
		// callback makes one ad grant one reward.
		IsAdReady = false;
		
		if(onAdRewardCallBack != null)
		{
			onAdRewardCallBack();
			onAdRewardCallBack = null;
		}
	}
	
	
	/// <summary>
	/// Rebuilds the banner by destroying it and creating it again with the same units, size and
	/// position.
	/// </summary>
	public void AdjustBanner()
	{
		Prime31.AdMob.destroyBanner();
		
		Prime31.AdMob.createBanner(IOS_ADBANNER, ANDROID_ADBANNER, Prime31.AdMobBanner.SmartBanner, Prime31.AdMobLocation.BottomCenter);
	}
	
	
	/// <summary>
	/// A parameterless reward action that ShowRewardAD stores and the completion handlers run at
	/// most once.
	/// </summary>
	public delegate void OnAdRewardCallBack();
}
