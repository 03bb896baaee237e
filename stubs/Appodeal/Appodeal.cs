// Stand-in for the Appodeal ads SDK (AppodealAds.Unity.Api.Appodeal): banner, interstitial and rewarded video; nothing is drawn, each call is printed and the listeners hear what a player would see.
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 1;
        public const int BANNER_BOTTOM = 2;
        public const int REWARDED_VIDEO = 4;

        static IBannerAdListener bannerListener;
        static IRewardedVideoAdListener rewardedVideoListener;
        static bool bannerLoaded;
        static bool bannerVisible;

        public static void setBannerCallbacks(IBannerAdListener listener)
        {
            bannerListener = listener;
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            rewardedVideoListener = listener;
        }

        // Not Android: there is nothing to ask, both permissions answer granted (0).
        public static void requestAndroidMPermissions(IPermissionGrantedListener listener)
        {
            listener.writeExternalStorageResponse(0);
            listener.accessCoarseLocationResponse(0);
        }

        public static void show(int adTypes)
        {
            if ((adTypes & BANNER_BOTTOM) != 0 && !bannerVisible)
            {
                bannerVisible = true;
                Debug.Log("[Appodeal] banner shown");
                if (!bannerLoaded)
                {
                    bannerLoaded = true;
                    if (bannerListener != null) bannerListener.onBannerLoaded();
                }
                if (bannerListener != null) bannerListener.onBannerShown();
            }
            if ((adTypes & INTERSTITIAL) != 0)
            {
                Debug.Log("[Appodeal] interstitial shown");
            }
            if ((adTypes & REWARDED_VIDEO) != 0)
            {
                // The video plays through at once.
                Debug.Log("[Appodeal] rewarded video played through");
                if (rewardedVideoListener != null) rewardedVideoListener.onRewardedVideoFinished();
            }
        }

        public static void hide(int adTypes)
        {
            if ((adTypes & BANNER_BOTTOM) != 0 && bannerVisible)
            {
                bannerVisible = false;
                Debug.Log("[Appodeal] banner hidden");
            }
        }

        // Called by EngineHost.Reset: no listeners, no banner.
        static void ResetState()
        {
            bannerListener = null;
            rewardedVideoListener = null;
            bannerLoaded = false;
            bannerVisible = false;
        }
    }
}
