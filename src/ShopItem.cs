/*
 * Shop tile view bound to one ShopItemData entry, switching between a locked look (lock image and
 * price), an unlocked preview of a sphere or platform sample, and a random-choice label.
 * ShopScreen assigns data and calls init before the first updateView, because updateView uses the
 * sample children that init looks up. Clicks are forwarded to the ShopScreen held by UIManager,
 * which changes the model and then calls updateView again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour {

    public string id;
    public GameObject sample;

    public GameObject lockImage;
    public CurrencyTab currencyTab;

    public GameObject border;

    public GameObject random;

    public GameObject lockBack;
    public GameObject normalBack;

    /// <summary>
    /// Assigned at runtime by ShopScreen, not serialized; updateView does nothing while it is null.
    /// </summary>
    [System.NonSerialized]
    public ShopItemData data;

    [System.NonSerialized]
    public GameObject sampleSphere;
    [System.NonSerialized]
    public GameObject samplePlatform;

    void Awake() {

    }

    /// <summary>
    /// Caches the Sphere and Platform children of the sample; must run before updateView.
    /// </summary>
    public void init() {
        sampleSphere = sample.transform.Find("Sphere").gameObject;
        samplePlatform = sample.transform.Find("Platform").gameObject;
    }

    void Start() {
        
    }

    public void onClicked() {
        UIManager.inst.shopScreen.onShopItemClicked(this);
    }
    
    /// <summary>
    /// Redraws the tile from data: unlocked tiles show either the random label or a sample of the
    /// matching type, and get a border when selected; locked tiles show the lock, the price tag,
    /// and no border.
    /// </summary>
    public void updateView() {
        if (data != null) {
            normalBack.SetActive(data.unlocked);
            lockBack.SetActive(!data.unlocked);

            if (data.unlocked) {
                if (data.random) {
                    sample.SetActive(false);
                    random.SetActive(true);
                    random.transform.Find("Text").GetComponent<Text>().text = Localization.inst.getText("random");
                } else {
                    sample.SetActive(true);
                    random.SetActive(false);
                    sampleSphere.SetActive(data.type == ShopItemType.Sphere);
                    samplePlatform.SetActive(data.type == ShopItemType.Platform);
                    lockImage.SetActive(false);
                    currencyTab.gameObject.SetActive(false);
                }

                if (data.selected) {
                    border.SetActive(true);
                } else {
                    border.SetActive(false);
                }
            } else {
                // Locked tiles hide both previews and show the price via the currency tab.
                sample.SetActive(false);
                random.SetActive(false);
                lockImage.SetActive(true);
                currencyTab.gameObject.SetActive(true);
                currencyTab.setValue(data.price, false, CurrencyTab.DEFAULT_PATTERN);
                border.SetActive(false);
            }

            // Platform samples are painted only while UIManager is not yet initialized.
            if (!UIManager.inst.isInitialized) {
                if (data.type == ShopItemType.Platform) {
                    GameManager.inst.platformsManager.paintPlatform(samplePlatform, true, true);
                }
            }
        }
    }
}
