/*
 * Callback contract for banner load, load failure, show and click events.
 */
namespace AppodealAds.Unity.Common
{
    public interface IBannerAdListener
    {
        void onBannerLoaded(bool isPrecache);

        void onBannerFailedToLoad();

        void onBannerShown();

        void onBannerClicked();
    }
}
