/*
 * Wraps the Appodeal SDK to show interstitial, non-skippable video and rewarded video ads, and
 * spaces interstitials with a shared static countdown. Init must run before any show call: it
 * reads GDPR consent, initializes the SDK and registers this component for all three callback
 * sets. Update lowers StaticAdTimer every frame, ShowStaticAd shows an interstitial only once the
 * timer reaches zero, and the shown callbacks widen the interval and restart the timer. A finished
 * rewarded video is forwarded to GameController, and ad events are reported through
 * AnalyticsController.
 */
using UnityEngine;

using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class AdController : MonoBehaviour,IInterstitialAdListener,INonSkippableVideoAdListener,IRewardedVideoAdListener {
    
    /// <summary>
    /// Seconds left before an interstitial may show. It is static, so all instances share it.
    /// </summary>
    public static  float StaticAdTimer = 0;
    public const float AFTER_LAUNCH_STATIC_AD_TIMER = 25;
    public const float FORCED_STATIC_AD_TIME = -20;
    /// <summary>
    /// Base gap between interstitials. Each shown ad adds 20, capped at 120, and
    /// SetNormalLaunchTimer resets it to 20.
    /// </summary>
    public static float INTERVAL_STATIC_AD_TIME = 20;
    

    /// <summary>
    /// Static guard, so repeat Init calls from this or any other instance return early.
    /// </summary>
    public static bool Initalized = false;

    public void Init(){
		Debug.Log("AdController.Start() " + Initalized);
        if (Initalized)
            return;
        Initalized = true;
        // Consent is true only when the stored value is exactly 1. A missing key defaults to 0,
        // which means no consent.
        var consent = PlayerPrefs.GetInt("result_gdpr",0) == 1;
        Debug.Log("!!! GDPR AD CONSENT STATE = " + consent);
        var appkey = "YOUR_APPODEAL_APP_KEY";
        Appodeal.disableLocationPermissionCheck();
        // The three ad types are combined as bit flags in one initialize call.
        Appodeal.initialize(appkey, Appodeal.INTERSTITIAL | Appodeal.NON_SKIPPABLE_VIDEO | Appodeal.REWARDED_VIDEO, consent);
        Appodeal.setInterstitialCallbacks(this);
        Appodeal.setNonSkippableVideoCallbacks(this);
        Appodeal.setRewardedVideoCallbacks(this);
    }
    void RequestGarageBanner(){
    }

    public void VisibleGarageBanner(bool _visible) {
    }    

    public void VisibleRaceBanner(bool _visible) {
    }

    /// <summary>
    /// On a normal launch the interval returns to its base, and the first interstitial is held back
    /// for 25 seconds.
    /// </summary>
    public void SetNormalLaunchTimer(){
        INTERVAL_STATIC_AD_TIME = 20;
        StaticAdTimer = AFTER_LAUNCH_STATIC_AD_TIMER;
    }

    /// <summary>
    /// On a first launch the first interstitial waits 180 seconds, and the interval is left
    /// unchanged.
    /// </summary>
    public void SetFirstLaunchTimer() {
        StaticAdTimer = 180;
    }

    /// <summary>
    /// Both handlers do nothing while ShopInfo.AdDisabled is set.
    /// </summary>
    public void MenuActionHadler() {
        if (ShopInfo.AdDisabled)
            return;        
        ShowStaticAd();
    }

    public void BigActionHandler() {
        if (ShopInfo.AdDisabled)
            return;
        ShowNonSkipVideoOrInterstitialAd();
    }

    public void ShowStaticAd() {
        Debug.Log("AD.ShowStaticAd, StaticAdTimer = " + StaticAdTimer);        
        // If the timer is still positive or nothing is loaded, the request is dropped rather than
        // queued.
        if(StaticAdTimer <= 0 && Appodeal.isLoaded(Appodeal.INTERSTITIAL)) {
            Appodeal.show(Appodeal.INTERSTITIAL);
        }
    }

    /// <summary>
    /// Ignores StaticAdTimer. It prefers the non-skippable video, falls back to an interstitial,
    /// and does nothing if neither is loaded.
    /// </summary>
    public void ShowNonSkipVideoOrInterstitialAd() {
        if(Appodeal.isLoaded(Appodeal.NON_SKIPPABLE_VIDEO)) {
            Appodeal.show(Appodeal.NON_SKIPPABLE_VIDEO);
        }
        else if(Appodeal.isLoaded(Appodeal.INTERSTITIAL)) {
            Appodeal.show(Appodeal.INTERSTITIAL);
        }
    }

    public void onInterstitialLoaded(bool isPreCache)
    {
        print("Interstitial loaded");
    }

    public void onInterstitialFailedToLoad()
    {
        Debug.Log("failed_load_appodeal_static");
        print("Interstitial failed");
    }

    public void onInterstitialShown()
    {
        Debug.Log("show_appodeal_static");
        // Example: an interval of 20 becomes 40 and the timer restarts at 40. After further shows
        // it stops rising at 120.
        INTERVAL_STATIC_AD_TIME = Mathf.Min(INTERVAL_STATIC_AD_TIME + 20, 120);
        StaticAdTimer = INTERVAL_STATIC_AD_TIME;
        AnalyticsController.Instance.SendEvent("static_ad", "show_appodeal");
        print("Interstitial opened");
    }

    public void onInterstitialClosed()
    {
        print("Interstitial closed");
        
    }

    public void onInterstitialClicked()
    {
        AnalyticsController.Instance.SendEvent("static_ad", "clicked_appodeal");
        print("Interstitial clicked");
    }

    public void onNonSkippableVideoLoaded(bool _cache)
    {
        print("Video loaded");
    }

    public void onNonSkippableVideoFailedToLoad()
    {
        print("Video failed");
    }

    public void onNonSkippableVideoShown()
    {
        AnalyticsController.Instance.SendEvent("video_ad", "show_appodeal");
        // A shown video also pushes back the next interstitial, with the same step as
        // interstitials.
        INTERVAL_STATIC_AD_TIME = Mathf.Min(INTERVAL_STATIC_AD_TIME + 20, 120);
        StaticAdTimer = INTERVAL_STATIC_AD_TIME;
        print("Video shown");
    }

    public void onNonSkippableVideoFinished()
    {
        print("Video closed");
    }

    public void onNonSkippableVideoClosed(bool isPreCache)
    {
        print("Video finished");
    }

    /// <summary>
    /// ShowRewardedVideo does not check this itself, so callers can check first.
    /// </summary>
    public bool CheckRewardedVideo()  {
        return Appodeal.isLoaded(Appodeal.REWARDED_VIDEO);
    }

    public void ShowRewardedVideo() {
        Appodeal.show(Appodeal.REWARDED_VIDEO);
    }

    public void onRewardedVideoLoaded(bool _cache)
    {
        print("Video loaded");
    }

    public void onRewardedVideoFailedToLoad()
    {
        Debug.Log("onRewardedVideoFailedToLoad");
        AnalyticsController.Instance.SendEvent("rewarded_ad", "failed_load_appodeal");
    }

    public void onRewardedVideoShown()
    {
        Debug.Log("onRewardedVideoShown");
        AnalyticsController.Instance.SendEvent("rewarded_ad", "show_appodeal");
    }

    public void onRewardedVideoClosed(bool _finished)
    {
        print("Video closed");
    }

    /// <summary>
    /// The reward is granted here, and amount and name are ignored. If the scene has no
    /// GameController, the reward is lost.
    /// </summary>
    public void onRewardedVideoFinished(double amount, string name)
    {
        Debug.Log("onRewardedVideoFinished");
        GameController gc = GameObject.FindObjectOfType<GameController>();
        if(gc != null) {
            gc.GetRewardForRewardedVideo();
        }
    }

    void Update() {
        // No clamp, so the timer keeps falling below zero. ShowStaticAd compares with <= 0.
        StaticAdTimer -= Time.deltaTime;
    }

    public void UpdateAd () {
    }
}
