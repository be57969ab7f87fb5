/*
 * Builds the game's scene the way the engine would load it: every object, component and field the
 * scripts expect, the child names they Find, button callbacks wired as in the editor, the 58 shop
 * items and blank placeholder art. Objects are created in the order their Awake and Start need:
 * Config, services and pools before their users, GameManager last.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Creates every scene object with Obj or Ui, attaches components through Add and assigns the
/// fields and children the game scripts read, all between Engine.BeginLoad and Engine.EndLoad. UI
/// parts are composed from small builders: Dialog puts a Panel under the dialog object, which sits
/// on a canvas object of its own, Button adds named children and then a CustomButton through
/// Clickable, and Label and CurrencyTab add Text children. Reusable objects are built like any
/// other and then handed to Engine.MakePrefab through Prefab. Materials are cached by name and one
/// box mesh is shared, so every request for the same name gets the same instance.
/// </summary>
public static class Scene
{
    // The shop's items as the scene lays them out, by skin id.
    const string SHOP_ITEMS = "Ball_010 Ball_000 Ball_014 Ball_052 Ball_034 Ball_012 Ball_001 Ball_002 Ball_003 Ball_008 "
        + "Ball_016 Ball_018 Ball_020 Ball_022 Ball_024 Ball_026 Ball_028 Ball_030 Ball_036 Ball_040 Ball_044 Ball_046 "
        + "Ball_048 Ball_050 Ball_054 Ball_056 Ball_058 Ball_060 Ball_062 Platform_011 Platform_004 Platform_019 "
        + "Platform_009 Platform_035 Platform_013 Platform_005 Platform_006 Platform_007 Platform_015 Platform_017 "
        + "Platform_021 Platform_023 Platform_025 Platform_029 Platform_031 Platform_033 Platform_037 Platform_039 "
        + "Platform_041 Platform_043 Platform_045 Platform_047 Platform_049 Platform_051 Platform_053 Platform_055 "
        + "Platform_057 Platform_059";

    /// <summary>
    /// Filled by Mat on demand; any name is accepted and becomes a new material the first time it
    /// is asked for.
    /// </summary>
    static readonly Dictionary<string, Material> materials = new Dictionary<string, Material>();
    /// <summary>
    /// Built on the first Box call, then shared by every platform and piece.
    /// </summary>
    static Mesh boxMesh;

    public static void Load(string configFile, bool devMode)
    {
        Engine.BeginLoad();

        // FromJsonOverwrite leaves fields the file omits at their defaults; a missing file throws
        // before anything after Config is built.
        Config config = Add<Config>(Obj("Config"));
        JsonUtility.FromJsonOverwrite(File.ReadAllText(configFile), config);
        // The --dev flag can switch dev mode on but never off against the file.
        config.DEV_MODE = config.DEV_MODE || devMode;

        Add<EventSystem>(Obj("EventSystem"));

        GameObject cameraObject = Obj("Main Camera");
        cameraObject.transform.localRotation = Quaternion.Euler(30, 45, 0);
        // Rotation is set first because forward depends on it; the camera then sits 20 units back
        // along its view direction from (0, 0.5, 0), the point it looks at.
        cameraObject.transform.localPosition = new Vector3(0, 0.5f, 0) - cameraObject.transform.forward * 20f;
        Camera camera = Add<Camera>(cameraObject);
        camera.orthographicSize = 5f;
        CameraScript cameraScript = Add<CameraScript>(cameraObject);
        Light light = Add<Light>(Obj("Directional Light"));

        Add<GameServices>(Obj("GameServices"));
        Add<Purchaser>(Obj("Purchaser"));
        Add<ObjectsPool>(Obj("ObjectsPool"));
        BuildSound();

        // the tower and the ball
        GameObject managerObject = Obj("PlatformsManager");
        Colors colors = Add<Colors>(managerObject);
        colors.colorsList = new List<Color> { Color.white, Color.gray, Color.black };
        PlatformsManager platformsManager = Add<PlatformsManager>(managerObject);
        platformsManager.platformsContainer = Obj("Platforms");
        // The first platform lives in the platforms container and starts frozen, while the prefab
        // copy below has no parent and its freezed flag is left untouched.
        GameObject initialPlatform = Platform("InitialPlatform", platformsManager.platformsContainer.transform, "platform_011");
        initialPlatform.GetComponent<Platform>().freezed = true;
        platformsManager.initialPlatform = initialPlatform;
        platformsManager.platformPrefab = Prefab(Platform("Platform", null, "platform_011"));
        platformsManager.platformPiecePrefab = Prefab(PlatformPiece());
        platformsManager.perfectMatchEffectPrefab = Prefab(PerfectEffect());
        platformsManager.gainPlatformEffectPrefab = Prefab(GainEffect());
        // Named Crystal, so PrintWorld recognises its copies as Crystal(Clone).
        GameObject ruby = Obj("Crystal");
        ruby.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        Add<MeshRenderer>(ruby).sharedMaterial = Mat("crystal");
        platformsManager.rubyPrefab = Prefab(ruby);
        GameObject rubyEffect = Obj("CrystalEffect");
        Add<ParticleSystem>(rubyEffect);
        Add<RubyConsumptionEffect>(rubyEffect);
        platformsManager.rubyConsumptionEffect = Prefab(rubyEffect);

        GameObject sphereShell = Obj("SphereShell");
        sphereShell.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        // The ball's mesh sits under a shell that carries the 0.5 scale; PrintWorld prints the
        // shell's position and scale with the sphere's material.
        GameObject sphere = Obj("Sphere", sphereShell.transform);
        Add<MeshRenderer>(sphere).sharedMaterial = Mat("ball_000");
        // The trail is a separate root object, not a child of the sphere.
        GameObject trail = Obj("Trail");
        TrailRenderer sphereTrail = Add<TrailRenderer>(trail);
        sphereTrail.startWidth = 0.3f;
        sphereTrail.time = 0.2f;

        GameObject background = Obj("Background");
        Background backgroundScript = Add<Background>(background);
        backgroundScript.cameraToUse = camera;
        backgroundScript.container = Obj("BackgroundContainer");
        backgroundScript.snow = Add<ParticleSystem>(Obj("Snow", backgroundScript.container.transform));
        backgroundScript.stars = Add<ParticleSystem>(Obj("Stars", backgroundScript.container.transform));

        BuildUI();

        GameManager gameManager = Add<GameManager>(Obj("GameManager"));
        gameManager.initialPlatform = initialPlatform;
        gameManager.platformsManager = platformsManager;
        gameManager.sphere = sphere;
        gameManager.sphereShell = sphereShell;
        gameManager.sphereTrail = sphereTrail;
        gameManager.myCamera = cameraScript;
        gameManager.directionLight = light;

        Engine.EndLoad();
    }

    static void BuildSound()
    {
        GameObject soundObject = Obj("SoundManager");
        Add<AudioSource>(soundObject);
        SoundManager sound = Add<SoundManager>(soundObject);
        // Clips are numbered from 1: Clips("perfect_", 8) gives perfect_1 to perfect_8.
        sound.perfectMatches = Clips("perfect_", 8);
        sound.stoneMatches = Clips("stone_", 3);
        sound.themes = new List<FadeSound>();
        // Each theme gets its own child object with a looping AudioSource, which is also handed to
        // its FadeSound as source.
        for (int i = 1; i <= 4; i++)
        {
            GameObject themeObject = Obj("Theme" + i, soundObject.transform);
            FadeSound theme = Add<FadeSound>(themeObject);
            theme.source = Add<AudioSource>(themeObject);
            theme.source.clip = Clip("theme_" + i);
            theme.source.loop = true;
            sound.themes.Add(theme);
        }
        sound.click = Clip("click");
        sound.dialogOpen = Clip("dialog_open");
        sound.dialogClose = Clip("dialog_close");
        sound.roundOver = Clip("round_over");
        sound.roundOverPositive = Clip("round_over_positive");
        sound.rubyConsumption = Clip("crystal_consumption");
        sound.rubySpend = Clip("crystal_spend");
        sound.rubyNotEnough = Clip("crystal_not_enough");
        sound.chopLoose = Clip("chop_loose");
    }

    static void BuildUI()
    {
        GameObject root = Ui("UI", null);
        Add<Canvas>(root);
        Add<CanvasScaler>(root).referenceResolution = new Vector2(720, 1280);
        UIManager ui = Add<UIManager>(root);
        // The (RectTransform) casts in this class rely on Ui having added one.
        ui.container = (RectTransform)Ui("Container", root.transform).transform;

        // preloader
        GameObject preloaderCanvas = Ui("PreloaderCanvas", root.transform);
        // The Canvas goes on the parent object and the screen script on its child, whose own
        // RectTransform serves as the container, the same split Dialog uses.
        PreloaderScreen preloader = Add<PreloaderScreen>(Ui("Preloader", preloaderCanvas.transform));
        preloader.canvas = Add<Canvas>(preloaderCanvas);
        preloader.container = (RectTransform)preloader.transform;
        preloader.progressbar = Ui("ProgressBar", preloader.transform);
        ui.preloaderScreen = preloader;

        ui.gameScreen = BuildGameScreen(root.transform);
        ui.shopScreen = BuildShop(root.transform);
        ui.settingsScreen = BuildSettings(root.transform);

        SimpleMessage simple = Dialog<SimpleMessage>("Message", root.transform);
        // Ok buttons carry the dialog's name as prefix, MessageOk or RewardOk, so click, which
        // takes the first visible match, can tell them apart.
        simple.okBtn = Button("MessageOk", simple.panel.transform, () => simple.onBackButtonPressed(), "Text");
        simple.titleText = Label("Title", simple.panel.transform);
        simple.messageText = Label("Text", simple.panel.transform);
        ui.simpleMessage = simple;

        RewardMessage reward = Dialog<RewardMessage>("Reward", root.transform);
        reward.okBtn = Button("RewardOk", reward.panel.transform, () => reward.onBackButtonPressed(), "Text");
        reward.moreCrystalsBtn = Button("RewardMore", reward.panel.transform, () => reward.onMoreCrystalsButtonPressed(), "Text");
        reward.closeBtn = Button("RewardClose", reward.panel.transform, () => reward.onBackButtonPressed());
        reward.titleText = Label("Title", reward.panel.transform);
        reward.messageText = Label("Text", reward.panel.transform);
        reward.oneMoreText = Label("OneMore", reward.panel.transform);
        reward.currencyTab = CurrencyTab("Reward", reward.panel.transform);
        ui.rewardMessage = reward;

        BlockingMessage blocking = Dialog<BlockingMessage>("BlockingMessage", root.transform);
        blocking.titleText = Label("Title", blocking.panel.transform);
        blocking.messageText = Label("Text", blocking.panel.transform);
        ui.blockingMessage = blocking;

        // Ball and platform skin messages share one builder and differ only in their names,
        // NewBall and NewPlatform.
        ui.newBallSkinMessage = NewSkin("NewBall", root.transform);
        ui.newPlatformSkinMessage = NewSkin("NewPlatform", root.transform);

        BannerAdSimulation banner = Add<BannerAdSimulation>(Ui("Banner", root.transform));
        // The banner's Fade is a sibling under the UI root, not a child of the banner, and starts
        // hidden.
        banner.fade = Ui("Fade", root.transform, false);
        banner.textField = Label("Text", banner.transform);
        ui.bannerAdSimulation = banner;

        PopupMessage popups = Add<PopupMessage>(Ui("Popups", root.transform));
        // The popup template is a root object carrying only a Text.
        GameObject popup = Ui("Popup", null);
        Add<Text>(popup);
        popups.messagePrefab = Prefab(popup);
    }

    static GameScreen BuildGameScreen(Transform parent)
    {
        GameObject canvas = Ui("GameCanvas", parent);
        GameScreen screen = Add<GameScreen>(Ui("GameScreen", canvas.transform));
        Transform t = screen.transform;
        screen.canvas = Add<Canvas>(canvas);
        screen.container = (RectTransform)t;
        screen.scoresText = Label("Score", t);
        screen.bestScoresText = Label("BestScore", t);
        screen.startText = Label("StartText", t);
        screen.bottomStartText = Label("BottomStartText", t);
        screen.currencyTab = CurrencyTab("Crystals", t);

        GameObject bottom = Ui("BottomPanel", t);
        screen.bottomPanel = bottom;
        screen.shopButton = Button("ShopButton", bottom.transform, () => screen.onShopButtonClicked());
        // The shop button's Arrow starts hidden.
        Ui("Arrow", screen.shopButton.transform, false);
        screen.settingsButton = Button("SettingsButton", bottom.transform, () => screen.onSettingsButtonClicked());
        // Android, Ios, Google and Default are in Program's MARKS, so the screen printout lists
        // whichever of these children stay active.
        screen.shareButton = Button("ShareButton", bottom.transform, () => screen.onShareButtonClicked(), "Android", "Ios");
        screen.servicesButton = Button("TrophyButton", bottom.transform, () => screen.onServicesButtonClicked(), "Google", "Default");
        screen.achievementsButton = Button("AchievementsButton", bottom.transform, () => screen.onAchievementsClicked(), "Google", "Default");
        screen.leaderboardsButton = Button("LeaderboardsButton", bottom.transform, () => screen.onLeaderboardsClicked(), "Google", "Default");
        screen.rateButton = Button("RateButton", bottom.transform, () => screen.onRateButtonClicked());

        GameObject videoObject = Ui("RewardedVideoPanel", t);
        RewardedVideoPanel video = Add<RewardedVideoPanel>(videoObject);
        video.currencyTab = CurrencyTab("Reward", videoObject.transform);
        video.panelText = Label("Text", videoObject.transform);
        // The panel object itself becomes the clickable, so it is clicked by its own name.
        Clickable(videoObject, () => video.onClicked());
        screen.rewardedVideoPanel = video;

        GameObject reviveObject = Ui("RevivePanel", t);
        RevivePanel revive = Add<RevivePanel>(reviveObject);
        revive.lifeText = Label("Life", reviveObject.transform);
        revive.timerText = Label("Timer", reviveObject.transform);
        Clickable(reviveObject, () => revive.onClicked());
        screen.revivePanel = revive;

        GameObject giftObject = Ui("GiftButton", t);
        GiftButton gift = Add<GiftButton>(giftObject);
        gift.timerText = Label("Timer", giftObject.transform);
        gift.exclamation = Ui("Exclamation", giftObject.transform);
        gift.arrow = Ui("Arrow", giftObject.transform);
        gift.arrowText = Label("ArrowText", giftObject.transform);
        Clickable(giftObject, () => gift.onClicked());
        screen.giftButton = gift;

        screen.sphereSkinButton = SkinButton<SkinButton>("BallSkinButton", t);
        // The platform skin button uses ui.PlatfromSkinButton and gets one extra child,
        // CurrencyIcon.
        screen.platformSkinButton = SkinButton<ui.PlatfromSkinButton>("PlatformSkinButton", t);
        screen.platformSkinButton.currencyIcon = Ui("CurrencyIcon", screen.platformSkinButton.transform);
        return screen;
    }

    static T SkinButton<T>(string name, Transform parent) where T : SkinButton
    {
        // Generic so both skin button types get the same children; T must derive from SkinButton.
        GameObject o = Ui(name, parent);
        T button = Add<T>(o);
        button.counterText = Label("Counter", o.transform);
        button.exclamation = Ui("Exclamation", o.transform);
        button.randomBallIcon = Ui("RandomIcon", o.transform);
        button.arrow = Ui("Arrow", o.transform);
        button.arrowText = Label("ArrowText", o.transform);
        // The lambda captures button and runs onClicked only when the object is clicked.
        Clickable(o, () => button.onClicked());
        return button;
    }

    static ShopScreen BuildShop(Transform parent)
    {
        ShopScreen shop = Dialog<ShopScreen>("Shop", parent);
        Transform panel = shop.panel.transform;
        shop.topContainer = Ui("Top", panel);
        shop.bottomContainer = Ui("Bottom", panel);
        shop.titleText = Label("Title", shop.topContainer.transform);
        shop.currencyTab = CurrencyTab("Crystals", shop.topContainer.transform);
        shop.okBtn = Button("ShopBack", shop.bottomContainer.transform, () => shop.onBackButtonPressed(), "Text");
        // The samples are plain objects without a RectTransform, holding the sample sphere and
        // platform that PrintWorld reads while the shop is open.
        shop.sampleContainer = Obj("Samples", panel);
        shop.sampleSphereShell = Obj("SampleSphereShell", shop.sampleContainer.transform);
        shop.sampleSphere = Obj("SampleSphere", shop.sampleSphereShell.transform);
        Add<MeshRenderer>(shop.sampleSphere).sharedMaterial = Mat("ball_000");
        shop.samplePlatform = Platform("SamplePlatform", shop.sampleContainer.transform, "platform_004");
        GameObject scroll = Ui("Scroll", panel);
        shop.scrollRect = Add<ScrollRect>(scroll);
        shop.itemsContainer = Ui("Items", scroll.transform);
        // The ScrollRect scrolls the Items object, under which every shop item is created.
        shop.scrollRect.content = (RectTransform)shop.itemsContainer.transform;
        shop.tutorArrow = Ui("Arrow", panel, false);

        shop.items = new List<ShopItem>();
        foreach (string name in SHOP_ITEMS.Split(' '))
        {
            // The id is the text after the first underscore: Ball_010 gives 010, while the object
            // keeps the full name for clicking.
            string id = name.Substring(name.IndexOf('_') + 1);
            GameObject o = Ui(name, shop.itemsContainer.transform);
            ShopItem item = Add<ShopItem>(o);
            item.id = id;
            item.normalBack = Ui("Back", o.transform);
            item.lockBack = Ui("LockedBack", o.transform);
            item.sample = Obj("Sample", o.transform);
            GameObject sampleSphere = Obj("Sphere", item.sample.transform);
            // Every item gets both a sphere and a platform sample, so Ball_010 asks for materials
            // ball_010 and platform_010 alike; Mat creates whichever does not exist yet.
            Add<MeshRenderer>(sampleSphere).sharedMaterial = Mat("ball_" + id);
            Platform("Platform", item.sample.transform, "platform_" + id);
            item.random = Ui("Random", o.transform);
            Label("Text", item.random.transform);
            item.lockImage = Ui("Lock", item.lockBack.transform);
            item.currencyTab = CurrencyTab("Price", item.lockBack.transform);
            item.border = Ui("Border", o.transform);
            // item is declared inside the loop body, so each lambda captures its own item and a
            // click reaches the right one.
            Clickable(o, () => item.onClicked());
            shop.items.Add(item);
        }
        return shop;
    }

    static SettingsScreen BuildSettings(Transform parent)
    {
        SettingsScreen settings = Dialog<SettingsScreen>("Settings", parent);
        Transform panel = settings.panel.transform;
        settings.header = Ui("Header", panel);
        settings.titleText = Label("Title", settings.header.transform);
        settings.okBtn = Button("SettingsBack", panel, () => settings.onBackButtonPressed(), "Text");
        // Toggle buttons get On and Off children; only their GameObjects are stored on the screen.
        settings.soundButton = Button("Sounds", panel, () => settings.onSoundButtonClicked(), "Text", "On", "Off").gameObject;
        settings.musicButton = Button("Music", panel, () => settings.onMusicButtonClicked(), "Text", "On", "Off").gameObject;
        settings.servicesButton = Button("GameServices", panel, () => settings.onServicesButtonClicked(), "Text", "On", "Off").gameObject;
        settings.restorePurchases = Button("RestorePurchase", panel, () => settings.onRestorePurchasesClicked(), "Text").gameObject;
        settings.noAdsButton = Button("DisableAds", panel, () => settings.onNoAdsButtonClicked(), "Text", "AdsText").gameObject;
        settings.interstitialAds = Button("InterstitialAds", panel, () => settings.onInterstitialAdsClicked(), "Text", "Image").gameObject;
        settings.bannerAds = Button("BannerAds", panel, () => settings.onBannerAdsClicked(), "Text", "Image").gameObject;
        settings.adsTestSuit = Button("TestAllAds", panel, () => settings.onAdsTestSuitClicked(), "Text").gameObject;
        settings.restart = Button("RestartGame", panel, () => settings.onRestartClicked(), "Text").gameObject;
        settings.log = Button("ShowLogs", panel, () => settings.onLogClicked(), "Text", "Image").gameObject;
        settings.languageTab = Ui("Language", panel);
        Label("Text", settings.languageTab.transform);
        settings.languageButtons = new List<LanguageButton>();
        SystemLanguage[] languages = { SystemLanguage.English, SystemLanguage.Russian, SystemLanguage.French, SystemLanguage.German,
            SystemLanguage.Italian, SystemLanguage.Portuguese, SystemLanguage.Spanish, SystemLanguage.Turkish };
        foreach (SystemLanguage language in languages)
        {
            LanguageButton b = null;
            // b is still null when the lambda is made, but the lambda captures the variable and
            // reads it at click time, after the assignment below; each pass has its own b. The
            // button is named after the language, e.g. French.
            CustomButton button = Button(language.ToString(), settings.languageTab.transform, () => settings.onLanguageButtonClicked(b), "On", "Off");
            b = Add<LanguageButton>(button.gameObject);
            b.language = language;
            // Find succeeds because Button has just created On and Off as direct children.
            b.on = button.transform.Find("On").gameObject;
            b.off = button.transform.Find("Off").gameObject;
            settings.languageButtons.Add(b);
        }
        return settings;
    }

    static NewSkinMessage NewSkin(string name, Transform parent)
    {
        NewSkinMessage message = Dialog<NewSkinMessage>(name, parent);
        Transform panel = message.panel.transform;
        // The button is the dialog name plus Ok, e.g. NewBallOk.
        message.okBtn = Button(name + "Ok", panel, () => message.onBackButtonPressed(), "Text");
        message.titleText = Label("Title", panel);
        message.openedText = Label("Opened", panel);
        message.sampleSphereShell = Obj("SampleSphereShell", panel);
        message.sampleSphere = Obj("SampleSphere", message.sampleSphereShell.transform);
        Add<MeshRenderer>(message.sampleSphere).sharedMaterial = Mat("ball_000");
        message.samplePlatform = Platform("SamplePlatform", panel, "platform_004");
        return message;
    }

    // A dialog on a canvas of its own; UIManager.init hides it.
    static T Dialog<T>(string name, Transform parent) where T : Dialog
    {
        // The canvas object is the dialog name plus Canvas, e.g. ShopCanvas; the dialog object
        // under it keeps the plain name, which Tap passes to Click.
        GameObject canvas = Ui(name + "Canvas", parent);
        T dialog = Add<T>(Ui(name, canvas.transform));
        dialog.canvas = Add<Canvas>(canvas);
        dialog.container = (RectTransform)dialog.transform;
        dialog.panel = Ui("Panel", dialog.transform);
        return dialog;
    }

    static CurrencyTab CurrencyTab(string name, Transform parent)
    {
        GameObject o = Ui(name, parent);
        Label("Text", o.transform);
        Ui("Crystal", o.transform);
        // The component is added last, after its Text and Crystal children exist.
        return Add<CurrencyTab>(o);
    }

    static CustomButton Button(string name, Transform parent, Action onClick, params string[] children)
    {
        GameObject o = Ui(name, parent);
        foreach (string child in children)
        {
            // Only Text and AdsText children get a Text component; any other name becomes a bare
            // UI object such as On, Off or Arrow.
            if (child == "Text" || child == "AdsText") Label(child, o.transform);
            else Ui(child, o.transform);
        }
        return Clickable(o, onClick);
    }

    static CustomButton Clickable(GameObject o, Action onClick)
    {
        // Each button gets a fresh TriggerEvent whose listener ignores the event data and just
        // runs the callback.
        CustomButton button = Add<CustomButton>(o);
        button.tapCallback = new EventTrigger.TriggerEvent();
        button.tapCallback.AddListener(e => onClick());
        return button;
    }

    static GameObject Platform(string name, Transform parent, string material)
    {
        GameObject o = Obj(name, parent);
        // Platforms share the box mesh scaled to 2 by 0.4 by 2, with a kinematic body that gravity
        // does not move.
        o.transform.localScale = new Vector3(2f, 0.4f, 2f);
        Add<MeshFilter>(o).sharedMesh = Box();
        Add<MeshRenderer>(o).sharedMaterial = Mat(material);
        Rigidbody body = Add<Rigidbody>(o);
        body.useGravity = false;
        body.isKinematic = true;
        Add<Platform>(o);
        return o;
    }

    static GameObject PlatformPiece()
    {
        GameObject o = Obj("PlatformPiece");
        Add<MeshFilter>(o).sharedMesh = Box();
        Add<MeshRenderer>(o).sharedMaterial = Mat("platform_011");
        // Pieces are kinematic but keep Rigidbody's default gravity setting; PrintWorld finds
        // their copies as PlatformPiece(Clone).
        Add<Rigidbody>(o).isKinematic = true;
        Add<PlatformPiece>(o);
        return o;
    }

    static GameObject PerfectEffect()
    {
        GameObject o = Obj("PerfectEffect");
        PerfectPlacementEffect effect = Add<PerfectPlacementEffect>(o);
        effect.quad = Obj("Quad", o.transform);
        Add<MeshRenderer>(effect.quad).sharedMaterial = Mat("perfect_quad");
        return o;
    }

    static GameObject GainEffect()
    {
        GameObject o = Obj("GainEffect");
        GainEffect effect = Add<GainEffect>(o);
        // One particle system per direction, each on its own child.
        effect.left = Add<ParticleSystem>(Obj("Left", o.transform));
        effect.right = Add<ParticleSystem>(Obj("Right", o.transform));
        effect.up = Add<ParticleSystem>(Obj("Up", o.transform));
        effect.down = Add<ParticleSystem>(Obj("Down", o.transform));
        return o;
    }

    // The placeholder box: 24 vertices, four a face, with uv and uv2 corners in the order the
    // slicing code reads them (top left, top right, bottom right, bottom left).
    static Mesh Box()
    {
        if (boxMesh == null)
        {
            Vector2[] uv = new Vector2[24];
            Vector3[] vertices = new Vector3[24];
            Vector2[] corners = { new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 0) };
            for (int i = 0; i < 24; i++)
            {
                uv[i] = corners[i % 4];
                int face = i / 4;
                // Vertex i takes uv corner i mod 4 and face i / 4; faces 0 and 1 fix x at +0.5 and
                // -0.5, faces 2 and 3 fix y, faces 4 and 5 fix z, and the other coordinates come
                // from the corner's uv minus 0.5. Vertex 5 is face 1 with corner (1,1), giving
                // (-0.5, 0.5, 0.5).
                vertices[i] = new Vector3((face == 0 ? 0.5f : face == 1 ? -0.5f : uv[i].x - 0.5f), (face == 2 ? 0.5f : face == 3 ? -0.5f : uv[i].y - 0.5f), (face == 4 ? 0.5f : face == 5 ? -0.5f : uv[i].x - 0.5f));
            }
            // uv2 reuses the same corner array as uv.
            boxMesh = new Mesh { name = "Box", vertices = vertices, uv = uv, uv2 = uv };
        }
        return boxMesh;
    }

    static Material Mat(string name)
    {
        Material m;
        // A new name gets a material that is stored, so later calls return that same instance.
        if (!materials.TryGetValue(name, out m))
        {
            m = new Material(name);
            materials[name] = m;
        }
        return m;
    }

    static AudioClip Clip(string name)
    {
        // One second long: 44100 samples at 44100 Hz, one channel, not streamed.
        return AudioClip.Create(name, 44100, 1, 44100, false);
    }

    static List<AudioClip> Clips(string prefix, int count)
    {
        List<AudioClip> clips = new List<AudioClip>();
        for (int i = 1; i <= count; i++) clips.Add(Clip(prefix + i));
        return clips;
    }

    static GameObject Prefab(GameObject o)
    {
        // Returns its argument so prefab creation fits inside an assignment.
        Engine.MakePrefab(o);
        return o;
    }

    static T Add<T>(GameObject o) where T : Component
    {
        return o.AddComponent<T>();
    }

    static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        GameObject o = new GameObject(name);
        // With false, SetParent keeps the local position, rotation and scale instead of preserving
        // world placement; a null parent leaves a root object.
        if (parent != null) o.transform.SetParent(parent, false);
        // Objects created with active false start hidden and are skipped by Program's Visible.
        o.SetActive(active);
        return o;
    }

    static GameObject Ui(string name, Transform parent, bool active = true)
    {
        GameObject o = Obj(name, parent, active);
        // Adding a RectTransform replaces the plain Transform, so later (RectTransform) casts on
        // these objects succeed.
        o.AddComponent<RectTransform>();
        return o;
    }

    static Text Label(string name, Transform parent)
    {
        return Add<Text>(Ui(name, parent));
    }
}
