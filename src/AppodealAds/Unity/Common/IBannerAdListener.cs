/*
 * Declares the four banner callbacks: loaded, failed to load, shown, clicked.
 */
namespace AppodealAds.Unity.Common
{
    public interface IBannerAdListener
    {
		void onBannerLoaded();

		void onBannerFailedToLoad();

		void onBannerShown();

		void onBannerClicked();
    }
}
