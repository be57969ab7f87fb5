/* Stand-in for the Heyzap ads SDK (namespace Heyzap, used by src/Ads.cs): every ad is available
 * and watched to the end. Show() prints the ad and tells its display listener "show", then
 * "hide" and, for incentivized ads, "incentivized_result_complete". Each state is printed. */
using System;
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        static string publisherId;

        public static void Start(string publisherId, int flags)
        {
            HeyzapAds.publisherId = publisherId;
            Debug.Log("Heyzap: started, publisher id " + publisherId + ", flags " + flags);
        }

        public static void ShowMediationTestSuite()
        {
            Debug.Log("Heyzap: mediation test suite opens (publisher id " + publisherId
                + "), ad types: interstitial, incentivized, banner");
        }
    }

    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        static AdDisplayListener listener;

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        // Every ad is loaded and ready.
        public static bool IsAvailable()
        {
            // Heyzap's own IsAvailable is true only once an ad has been fetched and loaded.
            return true;
        }

        public static void Fetch()
        {
            Debug.Log("Heyzap: interstitial ad fetched");
            Report("available");
        }

        public static void Show()
        {
            Debug.Log("Heyzap: interstitial ad plays to the end");
            Report("show");
            Report("hide");
        }

        static void Report(string adState)
        {
            Debug.Log("Heyzap: interstitial ad state " + adState);
            if (listener != null)
            {
                listener(adState, "default");
            }
        }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        static AdDisplayListener listener;

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        public static bool IsAvailable()
        {
            return true;
        }

        public static void Fetch()
        {
            Debug.Log("Heyzap: incentivized ad fetched");
            Report("available");
        }

        // The video is always watched to the end, so the reward is always complete.
        public static void Show()
        {
            Debug.Log("Heyzap: incentivized ad plays to the end");
            Report("show");
            Report("hide");
            // Never reports incentivized_result_incomplete, which Heyzap sends when the video is
            // not watched to the end.
            Report("incentivized_result_complete");
        }

        static void Report(string adState)
        {
            Debug.Log("Heyzap: incentivized ad state " + adState);
            if (listener != null)
            {
                listener(adState, "default");
            }
        }
    }

    public class HZBannerShowOptions
    {
        public string Position;
    }

    public static class HZBannerAd
    {
        static HZBannerShowOptions shown;

        public static void ShowWithOptions(HZBannerShowOptions options)
        {
            // Only logs; the real SDK puts a banner ad on screen.
            shown = options ?? new HZBannerShowOptions();
            Debug.Log("Heyzap: banner ad shown at " + (shown.Position ?? "default position"));
        }

        public static void Destroy()
        {
            if (shown == null)
            {
                Debug.Log("Heyzap: no banner ad to destroy");
                return;
            }
            Debug.Log("Heyzap: banner ad at " + (shown.Position ?? "default position") + " destroyed");
            shown = null;
        }
    }
}
