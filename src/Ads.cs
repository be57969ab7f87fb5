/*
 * Wraps the Heyzap SDK in a lazily created singleton. init registers display listeners on device
 * builds, and show and hide route an AdType to banner, interstitial or rewarded handling. Sound is
 * muted before a full-screen ad and unmuted on every path that ends it: the ad hides, fails or is
 * unavailable, or is simulated off-device. Rewarded outcomes reach GameManager from the listener,
 * or directly when no real ad can play. Banner state is kept in bannerAdShown and passed to
 * UIManager, with a DEV_MODE simulation overlay. Listeners exist only after init, so without it no
 * device ad would unmute sound or report a reward result.
 */
using UnityEngine;
using System.Collections.Generic;
using Heyzap; 

//Class to handle ad functionality.
public class Ads
{
    /// <summary>
    /// Backing field for inst; stays null until inst is first read.
    /// </summary>
    private static Ads instance = null;

    /// <summary>
    /// Set true only by showBannerAd and false only by hideBannerAd.
    /// </summary>
    public bool bannerAdShown = false;

    public RewardType lastInvokedRewardType = RewardType.None;
        

    /// <summary>
    /// First read constructs the single Ads object; later reads return that same object.
    /// </summary>
    public static Ads inst
    {
        get
        {
            if (instance == null)
            {
                instance = new Ads();
            }

            return instance;
        }
    }

    public void init()
    {
        Debug.Log("Ads::init()");

        // SDK calls run only on Android or iOS players; elsewhere init just logs, and the show
        // methods simulate outcomes instead.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            HeyzapAds.Start( Config.inst.HEYZAP_PUBLISHER_ID,  0);
            
            // The interstitial listener only unmutes, on "hide" and "failed", since both end an ad
            // that show muted for.
            HZInterstitialAd.AdDisplayListener listener = delegate(string adState, string adTag) {

                Debug.Log("InterstitialAd: " + adState);

                if (adState.Equals("show")) {
                    // OCCURS WHEN AD IS ETENTIALLY BECOMES SHOWN
                }
                if (adState.Equals("hide")) {
                    SoundManager.inst.unmute();         
                }
                if (adState.Equals("failed")) {
                    SoundManager.inst.unmute();         
                }
                if (adState.Equals("available")) {
                    // OCCURS RIGHT AFTER AD LOADED, OR ERROR, OR CLOSE, OR AT FIRST INIT
                }
                if (adState.Equals("fetch_failed")) {
                    // OCCURS RIGHT AFTER AD LOADING FAILED
                }
                if (adState.Equals("audio_starting")) {
                }
                if (adState.Equals("audio_finished")) {
                }
            };

            HZInterstitialAd.SetDisplayListener(listener);



            // On "failed" this listener reports failure. The two incentivized result states report
            // watched or canceled, and each of these three unmutes. "hide" does nothing, so sound
            // stays muted until a result state arrives.
            HZIncentivizedAd.AdDisplayListener listenerRew = delegate(string adState, string adTag) {

                Debug.Log("RewardedAd: " + adState);

                if (adState.Equals("show")) {
                    // OCCURS WHEN AD IS ETENTIALLY BECOMES SHOWN
                }
                if (adState.Equals("hide")) {
                    // OCCURS WHEN YOU SHOULD ]EMBED THE GAME BACK INTO THE VIEW, but before the rewards are distributed.
                }
                if (adState.Equals("failed")) {
                    // OCCURS AT BEGINNING, OR WHEN FAILED TO LOAD AD
                    GameManager.inst.onRewardedVideoFailed();
                    SoundManager.inst.unmute(); 
                }
                if (adState.Equals("available")) {

                    // OCCURS RIGHT AFTER AD LOADED, OR ERROR, OR CLOSE, OR AT FIRST INIT
                }
                if (adState.Equals("fetch_failed")) {
                    // OCCURS RIGHT AFTER AD LOADING FAILED
                }
                if (adState.Equals("audio_starting")) {
                }
                if (adState.Equals("audio_finished")) {
                }
                if (adState.Equals("incentivized_result_complete")) {
                    GameManager.inst.onRewardedVideoWatched();
                    SoundManager.inst.unmute(); 
                }
                if (adState.Equals("incentivized_result_incomplete")) {
                    GameManager.inst.onRewardedVideoCanceled();
                    SoundManager.inst.unmute(); 
                }

            };

            HZIncentivizedAd.SetDisplayListener(listenerRew);
        }
    }




    /// <summary>
    /// Only Interstitial and Rewarded trigger a fetch; any other value, including the default All,
    /// matches no case and makes no call.
    /// </summary>
    void fetch(AdType type = AdType.All)
    {
        Debug.Log("Ads::fetch(" + type + ")");

        switch (type)
        {
            case AdType.Interstitial:
                HZInterstitialAd.Fetch();
                break;
            case AdType.Rewarded:
                HZIncentivizedAd.Fetch();
                break;
        }
    }

    /// <summary>
    /// rewardType is used only for Rewarded. Mute happens before the show call, so each branch of
    /// the show methods must unmute when no ad appears.
    /// </summary>
    public void show(AdType type, RewardType rewardType = RewardType.None)
    {
        Debug.Log("Ads::show(" + type + ")");

        switch (type)
        {
            case AdType.Banner:
                showBannerAd();
                break;
            case AdType.Interstitial:
                SoundManager.inst.mute();
                showInterstitialAd();
                break;
            case AdType.Rewarded:
                SoundManager.inst.mute();
                // Stored before showRewardedAd runs, whose editor and unavailable branches call
                // GameManager at once, so the value is already set by then.
                lastInvokedRewardType = rewardType;
                showRewardedAd();
                break;
        }
    }

    /// <summary>
    /// Only Banner has a hide path; other types just log.
    /// </summary>
    public void hide(AdType type)
    {
        Debug.Log("Ads::hide(" + type + ")");

        switch (type)
        {
            case AdType.Banner:
                hideBannerAd();
                break;
        }
    }

    void showInterstitialAd()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (HZInterstitialAd.IsAvailable ())
            {
                // The analytics event is sent only when an ad is actually shown.
                Stats.inst.sendUnityCustomEvent(Stats.INTERSTITIA_SHOW, new Dictionary<string, object>() { });
                HZInterstitialAd.Show ();
            } else
            {
                Debug.Log("Interstitial Ad not available");
                // No listener event follows an unavailable ad, so the mute from show is undone
                // here.
                SoundManager.inst.unmute();
            }
        } else
        {
            Debug.Log("Ads::showInterstitialAd()");
            SoundManager.inst.unmute();
        }
    }

    /// <summary>
    /// On device, reports failure when no ad is ready. Off-device it reports a completed watch, so
    /// reward flows can run in the editor.
    /// </summary>
    void showRewardedAd()
    {

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (HZIncentivizedAd.IsAvailable ())
            {
                HZIncentivizedAd.Show ();
            } else
            {
                Debug.Log ("Rewarded Ad not available");
                GameManager.inst.onRewardedVideoFailed();
                SoundManager.inst.unmute();
            }
        } else
        {
            Debug.Log("Ads::showRewardedAd()");
            GameManager.inst.onRewardedVideoWatched();
            SoundManager.inst.unmute();
        }

    }

    void showBannerAd()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            HZBannerAd.ShowWithOptions(new HZBannerShowOptions { Position = "bottom" });

            // On device with DEV_MODE, the overlay also receives a "requested" status. The overlay
            // show below runs on any platform in DEV_MODE.
            if (Config.inst.DEV_MODE)
            {
                UIManager.inst.bannerAdSimulation.onStatusChanged("requested");
            }
        }

        if (Config.inst.DEV_MODE)
        {
            UIManager.inst.bannerAdSimulation.show();
        }

        // The flag and UI notification update on every platform, even where no real banner exists.
        bannerAdShown = true;
        UIManager.inst.onBannerAdActivate ();
    }

    void hideBannerAd()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            HZBannerAd.Destroy();
        }

        if (Config.inst.DEV_MODE)
        {
            UIManager.inst.bannerAdSimulation.hide();
        }

        bannerAdShown = false;
        // Paired with onBannerAdActivate in showBannerAd, so UIManager sees each banner state
        // change.
        UIManager.inst.onBannerAdDectivate();
    }

    public void test()
    {
        Debug.Log("Ads::test()");
        // Opens the Heyzap mediation test suite.
        HeyzapAds.ShowMediationTestSuite();


    }
}
