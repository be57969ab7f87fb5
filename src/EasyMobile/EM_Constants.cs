/*
 * Enums for ad networks and ad formats. Each per-format network enum gives a member the same
 * number it has in AdNetwork, so casting between the enums keeps the network, and None is 0 in
 * every one.
 */
namespace EasyMobile
{
    /// <summary>
    /// Represents the availible ad networks.
    /// </summary>
    public enum AdNetwork
    {
        None,
        AdColony,
        AdMob,
        Chartboost,
        Heyzap,
        UnityAds
    }

    public enum BannerAdNetwork
    {
        None,
        /// <summary>
        /// E.g. AdMob is 2 and Heyzap is 4 here, matching AdNetwork even though entries are
        /// skipped.
        /// </summary>
        AdMob = AdNetwork.AdMob,
        Heyzap = AdNetwork.Heyzap,
    }

    public enum InterstitialAdNetwork
    {
        None,
        AdColony = AdNetwork.AdColony,
        AdMob = AdNetwork.AdMob,
        Chartboost = AdNetwork.Chartboost,
        Heyzap = AdNetwork.Heyzap,
        UnityAds = AdNetwork.UnityAds
    }

    public enum RewardedAdNetwork
    {
        None,
        AdColony = AdNetwork.AdColony,
        AdMob = AdNetwork.AdMob,
        Chartboost = AdNetwork.Chartboost,
        Heyzap = AdNetwork.Heyzap,
        UnityAds = AdNetwork.UnityAds
    }

    public enum BannerAdPosition
    {
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }

    /// <summary>
    /// This is a different type from the global AdType, which adds None and All; code that uses
    /// both must qualify the name.
    /// </summary>
    public enum AdType
    {
        Banner,
        Interstitial,
        Rewarded
    }
}
