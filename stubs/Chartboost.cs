// Stand-in for the Chartboost ad SDK (ChartboostSDK). Not Chartboost, and no ad network is
// reached: a cached interstitial or rewarded video is ready at once, and showing one completes it.
using System;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation();
	}

	public static class Chartboost
	{
		public static event Action<CBLocation> didDisplayInterstitial;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;

		static bool sInterstitial;
		static bool sRewardedVideo;

		public static void cacheInterstitial(CBLocation location) { sInterstitial = true; }

		public static void showInterstitial(CBLocation location)
		{
			if (!sInterstitial) return;
			sInterstitial = false;
			if (didDisplayInterstitial != null) didDisplayInterstitial(location);
		}

		public static void cacheRewardedVideo(CBLocation location) { sRewardedVideo = true; }
		public static bool hasRewardedVideo(CBLocation location) { return sRewardedVideo; }

		public static void showRewardedVideo(CBLocation location)
		{
			if (!sRewardedVideo) return;
			sRewardedVideo = false;
			if (didCompleteRewardedVideo != null) didCompleteRewardedVideo(location, 0);
		}
	}
}
