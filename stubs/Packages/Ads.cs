// Stand-in for the Appodeal ads plugin (AppodealAds.Unity.Api/Common): plain. It keeps the
// listeners it is given and has no ad loaded, so nothing is ever shown.
namespace AppodealAds.Unity.Common
{
	public interface IInterstitialAdListener
	{
		void onInterstitialLoaded(bool _isPrecache);
		void onInterstitialFailedToLoad();
		void onInterstitialShown();
		void onInterstitialClosed();
		void onInterstitialClicked();
	}

	public interface INonSkippableVideoAdListener
	{
		void onNonSkippableVideoLoaded(bool _isPrecache);
		void onNonSkippableVideoFailedToLoad();
		void onNonSkippableVideoShown();
		void onNonSkippableVideoFinished();
		void onNonSkippableVideoClosed(bool _finished);
	}

	public interface IRewardedVideoAdListener
	{
		void onRewardedVideoLoaded(bool _precache);
		void onRewardedVideoFailedToLoad();
		void onRewardedVideoShown();
		void onRewardedVideoFinished(double _amount, string _name);
		void onRewardedVideoClosed(bool _finished);
	}
}

namespace AppodealAds.Unity.Api
{
	using AppodealAds.Unity.Common;

	public static class Appodeal
	{
		public const int INTERSTITIAL = 3, NON_SKIPPABLE_VIDEO = 256, REWARDED_VIDEO = 128;
		public static void disableLocationPermissionCheck() { }
		public static void initialize(string _appKey, int _adTypes, bool _hasConsent) { UnityEngine.Debug.Log("[Ads] initialize, consent " + _hasConsent); }
		public static void setInterstitialCallbacks(IInterstitialAdListener _listener) { }
		public static void setNonSkippableVideoCallbacks(INonSkippableVideoAdListener _listener) { }
		public static void setRewardedVideoCallbacks(IRewardedVideoAdListener _listener) { }
		/// <summary>
		/// Always false here, and the callback setters keep no listener, so no ad is ever ready,
		/// shown or reported, unlike the plugin.
		/// </summary>
		public static bool isLoaded(int _adTypes) { return false; }
		public static bool show(int _adTypes) { return false; }
	}
}
