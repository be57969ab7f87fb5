/*
 * Skin shop dialog listing ShopItem tiles for spheres and platforms, with a large rotating preview
 * of the currently shown skin of each type. init binds tiles to Model.inst.shopItems by id, then
 * records which tiles are the selected, random and default ones for each type. Clicking a tile
 * selects it, buys it if affordable, or reports missing money. When the random tile of a type is
 * selected, Update cycles the preview through unlocked skins on a timer. Opening and closing slide
 * the top and bottom containers in and out, while the game screen and platforms are hidden behind
 * the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ShopScreen : Dialog, ui.ILocalizible {

    public CurrencyTab currencyTab;
    public ScrollRect scrollRect;

    public GameObject sampleContainer;
    public GameObject sampleSphere;
    public GameObject sampleSphereShell;
    public GameObject samplePlatform;

    public CustomButton okBtn;
    public Text titleText;

    public List<ShopItem> items;

    public GameObject topContainer;
    public GameObject bottomContainer;
    public GameObject itemsContainer;

    public GameObject tutorArrow;

    /// <summary>
    /// Tile currently shown in the preview for each type; in random mode this changes as Update
    /// cycles, otherwise it is the selected skin.
    /// </summary>
    [HideInInspector]
    public ShopItem actualSphereItem;
    [HideInInspector]
    public ShopItem actualPlatformItem;

    [HideInInspector]
    public ShopItem randomSphereItem;
    [HideInInspector]
    public ShopItem randomPlatformItem;

    [HideInInspector]
    public ShopItem defaultSphereItem;
    [HideInInspector]
    public ShopItem defaultPlatformItem;

    /// <summary>
    /// Maps ShopItemData.id to its tile; filled once in init and used to find tiles for model
    /// entries.
    /// </summary>
    private Dictionary<string, ShopItem> itemsById;

    /// <summary>
    /// Resting positions of the two containers, captured in init so the slide animations can start
    /// from and return to them.
    /// </summary>
    private Vector3 initialPositionTopContainer;
    private Vector3 initialPositionBottomContainer;

    /// <summary>
    /// Skins just bought while random mode was active; updateActualSkins shows these first instead
    /// of a random pick, until clearNewlyOpenedSkins resets them.
    /// </summary>
    private ShopItem newlyOpenedSphere;
    private ShopItem newlyOpenedPlatform;

    /// <summary>
    /// Seconds since the last random switch for each type, advanced in Update only while that
    /// type's random tile is selected.
    /// </summary>
    private float sphereTimer;
    private float platformTimer;

    /// <summary>
    /// Requires unique tile ids, because Dictionary.Add throws on a duplicate. It also requires a
    /// random entry of each type with a matching tile, since randomSphereItem.data and
    /// randomPlatformItem.data are read unguarded below.
    /// </summary>
    public override void init() {
        base.init();

        initialPositionTopContainer = topContainer.transform.localPosition;
        initialPositionBottomContainer = bottomContainer.transform.localPosition;

        itemsById = new Dictionary<string, ShopItem>();
        for (int i = 0; i < items.Count; i++) {
            if (items[i] == null) { continue; }
            itemsById.Add(items[i].id, items[i]);
        }

        // Model entries without a matching tile are skipped; for each matched tile the data is
        // bound after init so updateView can use the cached samples.
        List<ShopItemData> datas = Model.inst.shopItems;
        for (int i = 0; i < datas.Count; i++) {
            if (!itemsById.ContainsKey(datas[i].id)) { continue; }
            ShopItem item = itemsById[datas[i].id];
            if (item != null) {
                item.init();
                item.data = datas[i];
                item.updateView();
                if (item.data.random) {
                    if (item.data.type == ShopItemType.Sphere) {
                        randomSphereItem = item;
                    } else {
                        randomPlatformItem = item;
                    }
                } else {
                    if (item.data.selected) {
                        if (item.data.type == ShopItemType.Sphere) {
                            actualSphereItem = item;
                        } else {
                            actualPlatformItem = item;
                        }
                    }
                }

                if (item.data.id == ShopItemData.DEF_PLATFORM_ID) {
                    defaultPlatformItem = item;
                }
                if (item.data.id == ShopItemData.DEF_SPHERE_ID) {
                    defaultSphereItem = item;
                }

                // Tiles disabled in the scene mark their data inactive.
                if (!item.gameObject.activeSelf) {
                    item.data.isActive = false;
                }
            }
        }

        // If random mode was saved as selected, the preview starts on a random unlocked skin
        // instead of whatever actualSphereItem was set to.
        if (randomSphereItem.data.selected) {
            selectRandomUnlockedSphere();
        }
        if (randomPlatformItem.data.selected) {
            selectRandomUnlockedPlatform();
        }
        
        updateSamplesView();

        updateCurrencyTab();
    }

    private void updateCurrencyTab(bool animated = false) {
        currencyTab.setValue(Model.inst.money, animated, CurrencyTab.DEFAULT_PATTERN);
    }

    /// <summary>
    /// Rotation tweens are stopped before the preview is rewritten so its transform can be copied,
    /// and restarted only when the dialog is active, so repeated calls do not stack tweens.
    /// </summary>
    private void updateSamplesView() {
        stopSampleRotation();

        // The preview copies the tile's sphere material and rotation; the platform preview copies
        // the shared material plus its texture through Platform.cloneTexture.
        if (actualSphereItem) {
            sampleSphere.GetComponent<MeshRenderer>().material = actualSphereItem.sampleSphere.GetComponent<MeshRenderer>().material;
            sampleSphere.transform.localRotation = actualSphereItem.sampleSphere.transform.localRotation;
        }

        if (actualPlatformItem) {
            samplePlatform.GetComponent<MeshRenderer>().sharedMaterial = actualPlatformItem.samplePlatform.GetComponent<MeshRenderer>().sharedMaterial;
            samplePlatform.GetComponent<Platform>().cloneTexture(actualPlatformItem.samplePlatform.GetComponent<Platform>());
        }

        if (gameObject.activeSelf) {
            startSampleRotation();
        }
    }

    /// <summary>
    /// Hides the game screen and platforms while the shop covers them; timers are reset so random
    /// cycling restarts from zero on each opening.
    /// </summary>
    public override void show() {
        base.show();

        UIManager.inst.gameScreen.gameObject.SetActive(false);
        GameManager.inst.platformsManager.hideContainer();

        updateTexts();
        updateCurrencyTab();

        currencyTab.gameObject.SetActive(true);

        startSampleRotation();

        if (randomPlatformItem.data.selected) {
            startRandomSkinsSwitchingPlatform();
        }
        if (randomSphereItem.data.selected) {
            startRandomSkinsSwitchingSphere();
        }
    }

    /// <summary>
    /// Overrides the dialog animation: on show, both containers start one screen height beyond
    /// their resting spots and ease back; on hide they ease out the same distance, 1.2 times the
    /// configured dialog time.
    /// </summary>
    protected override void playAnimation(bool appearance) {
        isAnimationActive = true;
        // Cancelling first keeps a fast reopen or close from fighting a running tween.
        LeanTween.cancel(topContainer);
        LeanTween.cancel(bottomContainer);

        float ANIM_DURATION = Config.inst.DIALOG_ANIMATION_TIME * 1.2f;
        if (appearance) {
            topContainer.transform.localPosition = new Vector3(initialPositionTopContainer.x, initialPositionTopContainer.y + Screen.height, initialPositionTopContainer.z);
            bottomContainer.transform.localPosition = new Vector3(initialPositionBottomContainer.x, initialPositionBottomContainer.y - Screen.height, initialPositionBottomContainer.z);
            LeanTween.moveLocalY(topContainer, initialPositionTopContainer.y, ANIM_DURATION).setEaseOutCubic().setOnComplete(onShowAnimationConplete);
            LeanTween.moveLocalY(bottomContainer, initialPositionBottomContainer.y, ANIM_DURATION).setEaseOutCubic();
        } else {
            topContainer.transform.localPosition = initialPositionTopContainer;
            bottomContainer.transform.localPosition = initialPositionBottomContainer;
            LeanTween.moveLocalY(topContainer, initialPositionTopContainer.y + Screen.height, ANIM_DURATION).setEaseInCubic().setOnComplete(onHideAnimationComplete);
            LeanTween.moveLocalY(bottomContainer, initialPositionBottomContainer.y - Screen.height, ANIM_DURATION).setEaseInCubic();

            // The game screen and platforms reappear at the start of hiding, so they are visible
            // behind the containers as they slide away.
            UIManager.inst.gameScreen.gameObject.SetActive(true);
            GameManager.inst.platformsManager.showContainer();

            currencyTab.gameObject.SetActive(false);
        }
    }

    private void updateTexts() {
        titleText.text = Localization.inst.getText("shop");
        okBtn.transform.Find("Text").GetComponent<Text>().text = Localization.inst.getText("back");
    }

    /// <summary>
    /// Clicks on the selected tile do nothing. Unlocked tiles are selected. Locked tiles are bought
    /// when money is at least the price, else a popup and a sound are played. isFakeClick only
    /// suppresses the SKIN_SELECTED event, not SKIN_UNLOCKED.
    /// </summary>
    public void onShopItemClicked(ShopItem target, bool isFakeClick = false) {

        if (!target.data.selected) {
            if (target.data.unlocked) {
                selectShopItem(target);
                if (!isFakeClick) {
					Stats.inst.sendUnityCustomEvent(Stats.SKIN_SELECTED, new System.Collections.Generic.Dictionary<string, object>() { { Stats.TYPE, target.data.type == ShopItemType.Platform ? Stats.PLATFORM : Stats.BALL }, { Stats.SKIN_ID, target.data.id } });
                }
            } else {
                if (Model.inst.money >= target.data.price) {
                    Model.inst.unlockShopItem(target.data);

                    if (target.data.type == ShopItemType.Platform) {
                        newlyOpenedPlatform = target;
                    } else {
                        newlyOpenedSphere = target;
                    }
                    // A purchase is auto-selected only when random mode is off for that type; with
                    // random mode on, the skin is just remembered in newlyOpened*.
                    ShopItem randomItem = target.data.type == ShopItemType.Platform ? randomPlatformItem : randomSphereItem;
                    if (!randomItem.data.selected) {
                        selectShopItem(target);
                    }

                    SoundManager.inst.play(SoundManager.RUBY_SPEND, 1f);

					Stats.inst.sendUnityCustomEvent(Stats.SKIN_UNLOCKED, new System.Collections.Generic.Dictionary<string, object>() { { Stats.TYPE, target.data.type == ShopItemType.Platform ? Stats.PLATFORM : Stats.BALL }, { Stats.SKIN_ID, target.data.id } });
                } else {
                    if (!PopupMessage.isBusy) {
                        PopupMessage.show(Localization.inst.getText("not_enough"));
                    }

                    SoundManager.inst.play(SoundManager.RUBY_NOT_ENOUGH, 1f);
                }
                // Runs after both a purchase and a failed attempt, animating the balance change.
                updateCurrencyTab(true);
            }
            target.updateView();
        }
    }    

    /// <summary>
    /// Passes the old selection to the model, which is the random tile when random mode is on,
    /// otherwise the actual tile, then redraws both old tiles so their borders clear. Choosing the
    /// random tile starts cycling; choosing a normal tile makes it the preview.
    /// </summary>
    private void selectShopItem(ShopItem target) {
        if (target.data.type == ShopItemType.Sphere) {
            Model.inst.selectShopItem(target.data, randomSphereItem.data.selected ? randomSphereItem.data : actualSphereItem.data);
            actualSphereItem.updateView();
            randomSphereItem.updateView();

            if (target.data.random) {
                selectRandomUnlockedSphere();
                startRandomSkinsSwitchingSphere();
            } else {
                actualSphereItem = target;
            }
        } else {
            Model.inst.selectShopItem(target.data, randomPlatformItem.data.selected ? randomPlatformItem.data : actualPlatformItem.data);
            actualPlatformItem.updateView();
            randomPlatformItem.updateView();

            if (target.data.random) {
                selectRandomUnlockedPlatform();
                startRandomSkinsSwitchingPlatform();
            } else {
                actualPlatformItem = target;
            }
        }

        updateSamplesView();
    }

    /// <summary>
    /// Sphere cycling begins at zero, so the first switch comes after SHOP_RANDOM_ROTATION_TIME.
    /// </summary>
    private void startRandomSkinsSwitchingSphere() {
        sphereTimer = 0;
    }

    /// <summary>
    /// Platform cycling begins at minus half the period and fires at 0.8 of it, so the two previews
    /// do not switch together: with a period of 5 s, platforms first switch after 6.5 s and then
    /// every 4 s, while spheres switch every 5 s.
    /// </summary>
    private void startRandomSkinsSwitchingPlatform() {
        platformTimer = -Config.inst.SHOP_RANDOM_ROTATION_TIME / 2f;        
    }

    public void selectRandomUnlockedSphere() {
        actualSphereItem = getRandomItem(ShopItemType.Sphere, actualSphereItem);
        updateSamplesView();
    }

    public void selectRandomUnlockedPlatform() {        
        actualPlatformItem = getRandomItem(ShopItemType.Platform, actualPlatformItem);
        updateSamplesView();
    }

    /// <summary>
    /// Builds the list of unlocked, non-random, non-default tiles of the type, falling back to that
    /// type's default tile when none exist.
    /// </summary>
    private ShopItem getRandomItem(ShopItemType type, ShopItem currentItem) {
        List<ShopItem> unlockedItems = new List<ShopItem>();
        for (int i = 0; i < items.Count; i++) {
            if (items[i] == null) { continue; }
            ShopItem item = items[i];
            if (item.data != null && item.data.type == type && item.data.unlocked && !item.data.random && item != defaultSphereItem && item != defaultPlatformItem) {
                unlockedItems.Add(item);
            }
        }

        if (unlockedItems.Count == 0) {
            unlockedItems.Add(type == ShopItemType.Platform ? defaultPlatformItem : defaultSphereItem);
        }        

        // Adds an offset of 1 to Count-1 to the current index, so a current item found in the list
        // is never picked twice in a row: with 4 items and current index 2, the offset 1, 2 or 3
        // gives index 3, 0 or 1. With one item, Random.Range(1, 1) returns 1 and index 0 is
        // picked.
        return unlockedItems[(unlockedItems.IndexOf(currentItem) + Random.Range(1, unlockedItems.Count)) % unlockedItems.Count];
    }

    protected override void onHideAnimationComplete() {
        base.onHideAnimationComplete();
        stopSampleRotation();
    }

    /// <summary>
    /// Back is ignored while the slide animation runs or the tutorial arrow is visible; on leaving,
    /// the game applies the chosen skins and refreshes its currency display.
    /// </summary>
    public override void onBackButtonPressed() {
        if (isAnimationActive) {
            return;
        }
        
        if (isTutorActive()) {
            return;
        }

        GameManager.inst.updateSkins(false);
        UIManager.inst.gameScreen.updateCurrencyTab();
        hide();
    }

    /// <summary>
    /// Re-picks the preview for any type in random mode, preferring a skin bought during this
    /// visit.
    /// </summary>
    public void updateActualSkins() {
        if (randomSphereItem.data.selected) {
            if (newlyOpenedSphere != null) {
                actualSphereItem = newlyOpenedSphere;
            } else {
                selectRandomUnlockedSphere();
            }
        }
        if (randomPlatformItem.data.selected) {            
            if (newlyOpenedPlatform != null) {
                actualPlatformItem = newlyOpenedPlatform;
            } else {
                selectRandomUnlockedPlatform();
            }
        }

        updateSamplesView();
    }

    /// <summary>
    /// One full turn every 11 seconds, repeated forever until stopSampleRotation cancels it.
    /// </summary>
    private void startSampleRotation() {
        float ROTATION_AMOUNT = 360;
        float TIME = 11;

        LeanTween.rotateAroundLocal(samplePlatform, Vector3.up, ROTATION_AMOUNT, TIME).setRepeat(-1);
        LeanTween.rotateAroundLocal(sampleSphereShell, Vector3.up, ROTATION_AMOUNT, TIME).setRepeat(-1);
    }

    private void stopSampleRotation() {
        LeanTween.cancel(samplePlatform);
        LeanTween.cancel(sampleSphereShell);
    }

    #region ILocalizible implementation

    /// <summary>
    /// Redraws only tiles matched to model entries, as init does, then the title and back labels.
    /// </summary>
    public void updateLocalizedTexts() {
        List<ShopItemData> datas = Model.inst.shopItems;
        for (int i = 0; i < datas.Count; i++) {
            if (!itemsById.ContainsKey(datas[i].id)) { continue; }
            ShopItem item = itemsById[datas[i].id];
            if (item != null) {
                item.updateView();
            }
        }
        updateTexts();
    }

    #endregion

    /// <summary>
    /// Random cycling needs both random tiles; without one, a warning is logged each frame and
    /// nothing cycles.
    /// </summary>
    private void Update() {
        if (randomSphereItem == null) {
            Debug.LogWarning("randomSphereItem == nul in ShopScreen!");
            return;
        }
        if (randomPlatformItem == null) {
            Debug.LogWarning("randomPlatformItem == nul in ShopScreen!");
            return;
        }
        if (randomSphereItem.data.selected) {
            sphereTimer += Time.deltaTime;
            if (sphereTimer >= Config.inst.SHOP_RANDOM_ROTATION_TIME) {
                sphereTimer = 0;
                selectRandomUnlockedSphere();
            }
        }
        if (randomPlatformItem.data.selected) {
            platformTimer += Time.deltaTime;
            if (platformTimer >= Config.inst.SHOP_RANDOM_ROTATION_TIME - Config.inst.SHOP_RANDOM_ROTATION_TIME / 5f) {
                platformTimer = 0;
                selectRandomUnlockedPlatform();
            }
        }
    }

    /// <summary>
    /// The arrow bobs 8 units down and back, one second each way, until hideTutor cancels it; while
    /// it is visible, isTutorActive blocks the back button.
    /// </summary>
    public void showTutor() {
        tutorArrow.SetActive(true);
        LeanTween.moveLocalY(tutorArrow, tutorArrow.transform.localPosition.y - 8, 1f).setEaseInOutQuad().setRepeat(-1).setLoopPingPong();
    }

    public void hideTutor() {
        LeanTween.cancel(tutorArrow);
        tutorArrow.SetActive(false);
    }

    public bool isTutorActive() {
        return tutorArrow.activeSelf;
    }

    /// <summary>
    /// Type None falls back to Sphere. It asks the model for a random locked entry and returns null
    /// if there is none or it has no tile.
    /// </summary>
    public ShopItem unlockRandomSkin(ShopItemType type = ShopItemType.None) {
        if (type == ShopItemType.None) {
            type = ShopItemType.Sphere;
        }
        ShopItemData item = Model.inst.getRandomLockedShopItem(type);

        if (item == null) {
            return null;
        }

        if (!itemsById.ContainsKey(item.id)) {
            return null;
        }

        ShopItem shopItem = itemsById[item.id];

        if (shopItem == null) {
            return null;
        }

        // Goes through the normal click path, so the money check applies; the tile is returned
        // whether or not the unlock succeeded.
        onShopItemClicked(shopItem, true);

        // Marks the tier-one skin tutorial step for this type and reports it to Stats, only the
        // first time.
        string step = type == ShopItemType.Sphere ? Tutorial.STEP_BALL_SKIN_TIER1 : Tutorial.STEP_PLATFORM_SKIN_TIER1;
        if (!Tutorial.inst.stepCompleted(step)) {
            Tutorial.inst.setStep(step, true);
			Stats.inst.sendUnityCustomEvent(Stats.TUTOR_STEP, new System.Collections.Generic.Dictionary<string, object>() { { Stats.STEP, step } });
        }

        return shopItem;
    }

    /// <summary>
    /// Clears the skins remembered for updateActualSkins, so later random picks are truly random.
    /// </summary>
    public void clearNewlyOpenedSkins() {
        newlyOpenedPlatform = null;
        newlyOpenedSphere = null;
    }
}
