/*
 * Settings dialog that shows and toggles sound, music, ad, log, game-services and language
 * options, and starts the no-ads purchase and purchase restore. Each click handler changes state
 * in Model (or another singleton), then calls the matching private update method, which reads the
 * state back and sets the visible children of that button. show re-runs updateAll, which localizes
 * every label and refreshes every button, so the screen always reflects the current model when
 * opened. init must run before updateAll, because updateAll loops over devButtons, which init
 * fills; show calls init itself if it has not yet run.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class SettingsScreen : Dialog, ui.ILocalizible {
    
    public GameObject header;
    public CustomButton okBtn;
    public Text titleText;

    public GameObject interstitialAds;
    public GameObject bannerAds;

    public GameObject adsTestSuit;
    public GameObject restart;
    public GameObject log;

    public GameObject soundButton;
    public GameObject musicButton;

    public GameObject restorePurchases;
    public GameObject servicesButton;

    public GameObject languageTab;
    public System.Collections.Generic.List<LanguageButton> languageButtons;

    public GameObject noAdsButton;

    /// <summary>
    /// Debug-only buttons collected by init; updateAll shows them only when Config.inst.DEV_MODE is
    /// true, and a null array means init has not run yet.
    /// </summary>
    private GameObject[] devButtons;

    /// <summary>
    /// Picks platform-specific buttons: iPhone players get Restore Purchases, all other platforms
    /// get the game-services toggle instead.
    /// </summary>
    public override void init() {
        base.init();
        devButtons = new GameObject[] { interstitialAds, bannerAds, adsTestSuit, restart, log };     
        if (Application.platform != RuntimePlatform.IPhonePlayer) {
            restorePurchases.gameObject.SetActive(false);
            servicesButton.gameObject.SetActive(true);
            // Registers a callback so the services button changes to signed-in once GameServices
            // finishes initializing, which can happen after this dialog is already open.
            GameServices.inst.addInitListenerSuccess(updateServicesButton);
        } else {
            restorePurchases.gameObject.SetActive(true);
            servicesButton.gameObject.SetActive(false);
        }
    }

    public override void show() {
        base.show();
        // Guards against show being called before init, since updateAll dereferences devButtons.
        if (devButtons == null) {
            init();
        }
        updateAll();
    }
    
    /// <summary>
    /// Localizes every label, then refreshes each toggle from the model; the visual updates come
    /// after the label pass so that updateNoAdsButton and updateServicesButton can overwrite the
    /// generic texts with state-dependent ones.
    /// </summary>
    private void updateAll() {
        okBtn.transform.Find("Text").GetComponent<Text>().text = Localization.inst.getText("back");
        titleText.text = Localization.inst.getText("settings");
        interstitialAds.transform.Find("Text").GetComponent<Text>().text = Localization.inst.getText("interstitial_ads");
        bannerAds.transform.Find("Text").GetComponent<Text>().text = Localization.inst.getText("banner_ads");
        adsTestSuit.transform.Find("Text").GetComponent<Text>().text = Localization.inst.getText("ads_test_suit");
        restart.transform.Find("Text").GetComponent<Text>().text = Localization.inst.getText("restart");
        log.transform.Find("Text").GetComponent<Text>().text = Localization.inst.getText("show_log");
        soundButton.transform.Find("Text").GetComponent<Text>().text = Localization.inst.getText("sound");
        musicButton.transform.Find("Text").GetComponent<Text>().text = Localization.inst.getText("music");
        restorePurchases.transform.Find("Text").GetComponent<Text>().text = Localization.inst.getText("restore_purchases");
        languageTab.transform.Find("Text").GetComponent<Text>().text = Localization.inst.getText("language");
        noAdsButton.transform.Find("Text").GetComponent<Text>().text = Localization.inst.getText("noads_enabled");

        updateInterstitialAds();
        updateBannerAds();
        updateLog();
        updateSoundButton();
        updateMusicButton();
        updateServicesButton();
        updateLanguageTab();
        updateNoAdsButton();

        for (int i = 0; i < devButtons.Length; i++) {
            devButtons[i].SetActive(Config.inst.DEV_MODE);
        }
    }
    
    public void onInterstitialAdsClicked() {
        Model.inst.switchInterstitialAdsEnabled();
        updateInterstitialAds();
    }

    /// <summary>
    /// Toggles the preference and, if banners are now off while one is on screen, removes it right
    /// away instead of waiting for the next ad cycle.
    /// </summary>
    public void onBannerAdsClicked() {
        Model.inst.switchBannerAdsEnabled();
        updateBannerAds();
        if (!Model.inst.bannerAdsEnabled && Ads.inst.bannerAdShown) {
            Ads.inst.hide(AdType.Banner);
        }
    }

    public void onAdsTestSuitClicked() {
        Ads.inst.test();
    }

    /// <summary>
    /// Resets the game model and informs the player with a blocking message.
    /// </summary>
    public void onRestartClicked() {
        Model.inst.resetGame();        
        UIManager.inst.blockingMessage.show(Localization.inst.getText("game_restarted"), Localization.inst.getText("game_restarted_desc"));
    }

    /// <summary>
    /// Turns the on-screen logger on or off: the logger object is activated when logging was off
    /// and deactivated when it was on, then ShowLog is flipped to match.
    /// </summary>
    public void onLogClicked() {
        AClockworkBerry.ScreenLogger.Instance.gameObject.SetActive(!AClockworkBerry.ScreenLogger.Instance.ShowLog);
        AClockworkBerry.ScreenLogger.Instance.ShowLog = !AClockworkBerry.ScreenLogger.Instance.ShowLog;
        updateLog();
    }
   
    /// <summary>
    /// When forcedAdsEnabled is already false, ads are treated as already removed and only a notice
    /// is shown; otherwise a processing message is opened and a restore is requested from
    /// Purchaser. The click is counted in Stats in both cases.
    /// </summary>
    public void onRestorePurchasesClicked() {
        if (!Model.inst.forcedAdsEnabled) {
            UIManager.inst.simpleMessage.show(Localization.inst.getText("purchase"), Localization.inst.getText("already_restored"));
        } else {
            UIManager.inst.simpleMessage.show(Localization.inst.getText("purchase"), Localization.inst.getText("purchase_restore_processing"), Localization.inst.getText("close"), 5);
            Purchaser.inst.RestorePurchases();
        }

		Stats.inst.sendUnityCustomEvent(Stats.BUTTON_CLICK, new System.Collections.Generic.Dictionary<string, object>() { { Stats.BUTTON, Stats.RESTORE_PURCHASES } });
    }

    private void updateLog() {
        log.transform.Find("Image").gameObject.SetActive(AClockworkBerry.ScreenLogger.Instance.ShowLog);
    }

    /// <summary>
    /// The banner toggle is hidden entirely when ads are globally disabled; otherwise its Image
    /// child acts as the checkmark for bannerAdsEnabled.
    /// </summary>
    private void updateBannerAds() {
        if (Model.inst.adsEnabled) {
            bannerAds.SetActive(true);
            bannerAds.transform.Find("Image").gameObject.SetActive(Model.inst.bannerAdsEnabled);
        } else {
            bannerAds.SetActive(false);
        }
    }

    /// <summary>
    /// Same rule as updateBannerAds, applied to the interstitial toggle and interstitialAdsEnabled.
    /// </summary>
    private void updateInterstitialAds() {
        if (Model.inst.adsEnabled) {
            interstitialAds.SetActive(true);
            interstitialAds.transform.Find("Image").gameObject.SetActive(Model.inst.interstitialAdsEnabled);
        } else {
            interstitialAds.SetActive(false);
        }
    }

    public void onSoundButtonClicked() {
        Model.inst.switchSound();
        updateSoundButton();

		Stats.inst.sendUnityCustomEvent(Stats.BUTTON_CLICK, new System.Collections.Generic.Dictionary<string, object>() { { Stats.BUTTON, Stats.SOUND }, { Stats.STATE, Model.inst.soundOn } });
    }

    /// <summary>
    /// Exactly one of the On and Off children is active at a time.
    /// </summary>
    private void updateSoundButton() {
        soundButton.transform.Find("On").gameObject.SetActive(Model.inst.soundOn);
        soundButton.transform.Find("Off").gameObject.SetActive(!Model.inst.soundOn);
    }

    /// <summary>
    /// Music playback starts or stops immediately to match the new preference; the Stats event
    /// records the state after the toggle.
    /// </summary>
    public void onMusicButtonClicked() {
        Model.inst.switchMusic();        
        updateMusicButton();

		Stats.inst.sendUnityCustomEvent(Stats.BUTTON_CLICK, new System.Collections.Generic.Dictionary<string, object>() { { Stats.BUTTON, Stats.MUSIC }, { Stats.STATE, Model.inst.musicOn } });

        if (Model.inst.musicOn) {
            SoundManager.inst.playMusic();
        } else {
            SoundManager.inst.stopMusic();
        }
    }

    private void updateMusicButton() {
        musicButton.transform.Find("On").gameObject.SetActive(Model.inst.musicOn);
        musicButton.transform.Find("Off").gameObject.SetActive(!Model.inst.musicOn);
    }

    /// <summary>
    /// Turning services on needs connectivity: with no network the toggle is flipped back and a
    /// popup is shown, but the Stats event above has already recorded the on state. When the init
    /// call succeeds, the listener added in init refreshes the button.
    /// </summary>
    public void onServicesButtonClicked() {
        Model.inst.switchGameServices();
		Stats.inst.sendUnityCustomEvent(Stats.BUTTON_CLICK, new System.Collections.Generic.Dictionary<string, object>() { { Stats.BUTTON, Stats.GAME_SERVICES }, { Stats.STATE, Model.inst.gameServicesOn } });
        if (Model.inst.gameServicesOn) {
            if (Application.internetReachability != NetworkReachability.NotReachable) {
                GameServices.inst.init();
            } else {
                Model.inst.switchGameServices();
                PopupMessage.show(Localization.inst.getText("no_connection"));
            }
        } else {
            // Signing out completes here, so the button is refreshed directly rather than through
            // the init listener.
            GameServices.inst.signOut();
            updateServicesButton();
        }
    }

    /// <summary>
    /// Shows signed-in only when the player wants services and GameServices reports initialized, so
    /// a pending or failed init still reads signed-out.
    /// </summary>
    public void updateServicesButton() {
        bool on = Model.inst.gameServicesOn && GameServices.inst.isInitialized;
        servicesButton.transform.Find("On").gameObject.SetActive(on);
        servicesButton.transform.Find("Off").gameObject.SetActive(!on);
        string text = on ? Localization.inst.getText("signed_in") : Localization.inst.getText("signed_out");
        servicesButton.transform.Find("Text").GetComponent<Text>().text = text;
    }

    /// <summary>
    /// Highlights exactly the language button whose language matches the current localization.
    /// </summary>
    private void updateLanguageTab() {
        SystemLanguage current = Localization.inst.currentLanguage;
        foreach (LanguageButton b in languageButtons) {
            b.setSelected(current == b.language);
        }
    }

    /// <summary>
    /// Stores the language in the model, then has UIManager propagate the change to localized
    /// screens.
    /// </summary>
    public void onLanguageButtonClicked(LanguageButton target) {
        Model.inst.selectLanguage(target.language);
        UIManager.inst.onLocalizationChanged();

		Stats.inst.sendUnityCustomEvent(Stats.BUTTON_CLICK, new System.Collections.Generic.Dictionary<string, object>() { { Stats.BUTTON, Stats.LANGUAGE_BUTTON }, { Stats.LANGUAGE_ID, target.language.ToString() } });
    }

    /// <summary>
    /// The no-ads button is visible only while forcedAdsEnabled is true, i.e. while ads can still
    /// be removed; the short label shows "NO\nADS" in that state and "PRO" otherwise.
    /// </summary>
    private void updateNoAdsButton() {
        Text adsText = noAdsButton.transform.Find("AdsText").GetComponent<Text>();
        adsText.text = Model.inst.forcedAdsEnabled ? "NO\nADS" : "PRO";

        Text descriptionText = noAdsButton.transform.Find("Text").GetComponent<Text>();
        descriptionText.text = Model.inst.forcedAdsEnabled ? Localization.inst.getText("noads_enabled") : Localization.inst.getText("noads_disabled");

        noAdsButton.SetActive(Model.inst.forcedAdsEnabled);
    }

    /// <summary>
    /// On Android and iPhone the button starts a real non-consumable purchase and returns early,
    /// without a Stats event, if ads are already off. On other platforms it just flips
    /// forcedAdsEnabled, so the feature can be tried without a store.
    /// </summary>
    public void onNoAdsButtonClicked() {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
            if (!Model.inst.forcedAdsEnabled) {
                return;
            }
            UIManager.inst.simpleMessage.show(Localization.inst.getText("purchase"), Localization.inst.getText("purchase_processing"), Localization.inst.getText("close"), 10);
            Purchaser.inst.BuyNonConsumable(Purchaser.kProductIDNonConsumable);
        } else {            
            Model.inst.switchForcedAdsEnabled();
            updateNoAdsButton();
            string message = Model.inst.forcedAdsEnabled ? Localization.inst.getText("ads_enabled") : Localization.inst.getText("ads_disabled");
            UIManager.inst.simpleMessage.show(Localization.inst.getText("ads"), message);
        }

        // A banner already on screen is removed once ads are off.
        if (!Model.inst.forcedAdsEnabled && Ads.inst.bannerAdShown) {
            Ads.inst.hide(AdType.Banner);
        }

        Stats.inst.sendUnityCustomEvent(Stats.NO_ADS_CLICKED, new System.Collections.Generic.Dictionary<string, object>());
    }

    /// <summary>
    /// Purchase success callback: announces that ads are disabled, removes any visible banner and
    /// refreshes the button, which hides it once forcedAdsEnabled is false.
    /// </summary>
    public void onNoAdsPurchased() {
        string message = Localization.inst.getText("ads_disabled");
        UIManager.inst.simpleMessage.show(Localization.inst.getText("ads"), message);

        if (!Model.inst.forcedAdsEnabled && Ads.inst.bannerAdShown) {
            Ads.inst.hide(AdType.Banner);
        }

        updateNoAdsButton();
    }

	#region ILocalizible implementation
    
    /// <summary>
    /// Localization-change entry point; re-runs the full label and state refresh.
    /// </summary>
    public void updateLocalizedTexts() {
        updateAll();
    }
    
	#endregion
}
