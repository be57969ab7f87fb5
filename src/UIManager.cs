/*
 * Coordinates the UI canvas. Awake caches the canvas components, the container's starting bottom
 * offset and the ratio of reference size to screen size, then shows the preloader. init registers
 * the dialogs, initializes each one and hides any that were left active; it must run before the
 * banner methods that walk the dialogs. Banner calls shift the main container and every dialog up
 * by the banner height, the back button goes to the first active dialog in a fixed priority, and
 * localization changes fan out to the listed screens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public static UIManager inst;

    public RectTransform container;

    public PreloaderScreen preloaderScreen;
    public GameScreen gameScreen;
    public SimpleMessage simpleMessage;
    public ShopScreen shopScreen;
    public RewardMessage rewardMessage;
    public SettingsScreen settingsScreen;
    public BlockingMessage blockingMessage;
    public NewSkinMessage newBallSkinMessage;
    public NewSkinMessage newPlatformSkinMessage;
    public BannerAdSimulation bannerAdSimulation;

    [NonSerialized]
    public bool isInitialized;
    [NonSerialized]
    public CanvasScaler canvasScaler;
    [NonSerialized]
    public Canvas mainUICanvas;
    [NonSerialized]
    public Vector2 resolutionRatio;
    [NonSerialized]
    public List<ui.ILocalizible> localizableScreens;

    List<Dialog> dialogs;
    private Vector2 intinialContainerOffsetMin;
    /// <summary>
    /// -1 marks "not yet computed"; bannerHeight computes the value on first read and caches it.
    /// </summary>
    private float _bannerHeight = -1;

    public float bannerHeight
    {
        get  {
            if (_bannerHeight < 0)
            {
                calcualteBannerHeight();
            }
            return _bannerHeight;
        }
    }

    void Awake()
    {
        if (inst == null)
        {
            inst = this;
        }
        canvasScaler = GetComponent<CanvasScaler>();
        mainUICanvas = GetComponent<Canvas>();

        // Saved before any banner shift, so deactivation can restore it exactly.
        intinialContainerOffsetMin = container.offsetMin;

        // Converts screen pixels into canvas reference units, e.g. a 1080x1920 reference on a
        // 540x960 screen gives (2, 2).
        resolutionRatio = new Vector2(
            inst.canvasScaler.referenceResolution.x / Screen.width, 
            inst.canvasScaler.referenceResolution.y / Screen.height
        );

        this.isInitialized = false;

        this.localizableScreens = new List<ui.ILocalizible>() {
            gameScreen,
            settingsScreen,
            shopScreen
        };

        preloaderScreen.show();
    }

    public void init()
    {
        this.dialogs = new List<Dialog>()
        {
            shopScreen,
            simpleMessage,
            rewardMessage,
            settingsScreen,
            blockingMessage,
            newBallSkinMessage,
            newPlatformSkinMessage
        };

        foreach (var item in this.dialogs)
        {
            item.init();
            // Dialogs left active in the scene are hidden only after their init, so hide always
            // runs on an initialized dialog.
            if (item.gameObject.activeSelf)
            {
                item.hide();
            }
        }

        bannerAdSimulation.hide();


        this.isInitialized = true;
    }

    public void onBannerAdActivate()
    {
        // bannerHeight is in pixels, so it is scaled by resolutionRatio.y: 150 px at ratio 2 lifts
        // the container by 300 units.
        float h = this.bannerHeight * this.resolutionRatio.y;
        container.offsetMin = new Vector2(intinialContainerOffsetMin.x, intinialContainerOffsetMin.y + h);

        foreach (Dialog item in dialogs)
        {
            // Every dialog gets the main container's initial offset plus h, not an offset of its
            // own. dialogs is null until init runs, so an earlier call throws
            // NullReferenceException.
            item.container.offsetMin = new Vector2(intinialContainerOffsetMin.x, intinialContainerOffsetMin.y + h);
        }
    }

    public void onBannerAdDectivate()
    {

        container.offsetMin = intinialContainerOffsetMin;

        foreach (Dialog item in this.dialogs)
        {
            item.container.offsetMin = intinialContainerOffsetMin;
        }
    }

    public void onBackButtonPressed()
    {
        // Checks run from the blocking message down to the shop, so the first active dialog in
        // this order handles the press; both the blocking message and the case with no active
        // dialog minimize the app.
        if (this.blockingMessage.gameObject.activeSelf)
        {
            GameManager.inst.minimizeApp();
        }
        else if (this.simpleMessage.gameObject.activeSelf)
        {
            this.simpleMessage.onBackButtonPressed();
        }
        else if (this.settingsScreen.gameObject.activeSelf)
        {
            this.settingsScreen.onBackButtonPressed();
        }
        else if (this.rewardMessage.gameObject.activeSelf)
        {
            this.rewardMessage.onBackButtonPressed();
        }
        else if (this.newPlatformSkinMessage.gameObject.activeSelf)
        {
            this.newPlatformSkinMessage.onBackButtonPressed();
        }
        else if (this.newBallSkinMessage.gameObject.activeSelf)
        {
            this.newBallSkinMessage.onBackButtonPressed();
        }
        else if (this.shopScreen.gameObject.activeSelf)
        {
            this.shopScreen.onBackButtonPressed();
        }
        else
        {
            GameManager.inst.minimizeApp();
        }
    }

    public void onLocalizationChanged()
    {
        foreach (var screen in localizableScreens)
        {
            screen.updateLocalizedTexts();    
        }
    }

    void calcualteBannerHeight()
    {
        // Screen.dpi / 160 is rounded to a whole scale. For example, 480 dpi gives 3, so a screen
        // 1920 pixels high is under 720 * 3 = 2160 and gets 50 * 3 = 150 px. A dpi below 80,
        // including 0 when the dpi is unknown, gives ratio 0 and a height of 0.
        int ratio = Mathf.RoundToInt(UnityEngine.Screen.dpi / 160);

        if (UnityEngine.Screen.height <= 400 * ratio)
        {
            _bannerHeight = 32 * ratio;
        }
        else if (UnityEngine.Screen.height <= 720 * ratio)
        {
            _bannerHeight = 50 * ratio;
        }
        else
        {
            _bannerHeight = 90 * ratio;
        }
    }

    public void showBannerFade()
    {
        // With banner ads disabled in Config, both fade methods do nothing.
        if (!Config.inst.BANNER_ADS_ENABLED)
        {
            return;
        }
        this.bannerAdSimulation.showFade();
    }

    public void hideBannerFade()
    {
        if (!Config.inst.BANNER_ADS_ENABLED)
        {
            return;
        }

        var anyDialogActive = false;
        foreach (var item in this.dialogs)
        {
            if (item.gameObject.activeSelf)
            {
                anyDialogActive = true;
                break;
            }
        }

        // The fade stays while any registered dialog is active.
        if (!anyDialogActive)
        {
            this.bannerAdSimulation.hideFade();
        }
    }
}
