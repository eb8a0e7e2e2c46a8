using UnityEngine;
using ChartboostSDK;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Interstitials after a race, unless the no-ad purchase was made, and the rewarded video that pays
/// coins once the ad time has charged.
/// </summary>
public class AdsManager : MonoBehaviour
{
	public static AdsManager instance = null;

	public bool mIsRemoveAD = false;

	void Awake()
	{
		instance = this;
		mIsRemoveAD = ObscuredPrefs.GetInt(StrDef.SETTING_NO_AD) == 1;

		Chartboost.cacheInterstitial(CBLocation.Default);
		Chartboost.cacheRewardedVideo(CBLocation.Default);
	}

	void OnEnable()
	{
		Chartboost.didCompleteRewardedVideo += DidCompleteRewardedVideo;
	}

	void OnDisable()
	{
		Chartboost.didCompleteRewardedVideo -= DidCompleteRewardedVideo;
	}

	public bool isReadyRewardAD()
	{
		return Chartboost.hasRewardedVideo(CBLocation.Default);
	}

	public void ShowInterstitial()
	{
		if (mIsRemoveAD) return;

		Chartboost.showInterstitial(CBLocation.Default);
		Chartboost.cacheInterstitial(CBLocation.Default);
	}

	// The result panel's RewardAD button.
	public void ShowRewardAD()
	{
		Chartboost.showRewardedVideo(CBLocation.Default);
		Chartboost.cacheRewardedVideo(CBLocation.Default);
	}

	void DidCompleteRewardedVideo(CBLocation _location, int _reward)
	{
		StagePlayManager.Instance.SetAddMoney(GameSetDef.WATCH_VIDEO_REWARD);
		StagePlayManager.Instance.kAdChargeTime = 0.0f;
		GoogleAnalyticsManager.instance.GetCoinAD(GameSetDef.WATCH_VIDEO_REWARD);
		UI2DManager.Instance.HideAdButton();
	}
}
