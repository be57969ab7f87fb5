/*
 * Dialog announcing a newly unlocked skin. It shows a sphere or platform sample copied from the
 * shop item, spins and grows it into view, and reports how many skins of that type are open. The
 * OK button can be held back for a delay through Invoke. The back button closes the dialog only
 * once OK is visible and no dialog animation is running. init must run before show, because the
 * animation resets the samples to the transforms init caches.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewSkinMessage : Dialog {
    public CustomButton okBtn;
    public Text titleText;
    public Text openedText;

    public GameObject sampleSphere;
    public GameObject sampleSphereShell;
    public GameObject samplePlatform;

    private const float SKIN_ANIMATION_TIME = 1.33f;

    private Vector3 initialSphereRotattion;
    private Vector3 initialSpherePosition;
    private Vector3 initialSphereScale;
    private Vector3 initialPlatformRotattion;
    private Vector3 initialPlatformPosition;
    private Vector3 initialPlatformScale;

    public override void init()
    {
        base.init();
        initialSphereRotattion = sampleSphereShell.transform.localEulerAngles;
        initialSpherePosition = sampleSphereShell.transform.localPosition;
        initialSphereScale = sampleSphereShell.transform.localScale;

        initialPlatformRotattion = samplePlatform.transform.localEulerAngles;
        initialPlatformPosition = samplePlatform.transform.localPosition;
        initialPlatformScale = samplePlatform.transform.localScale;
    }

    public void show(ShopItem shopItem, float closeDealy = -1)
    {
        base.show();
        okBtn.transform.Find("Text").GetComponent<Text>().text = Localization.inst.getText("ok_btn");
	    if (shopItem.data.type == ShopItemType.Sphere)
        {
            titleText.text = Localization.inst.getText("new_skin_title_sphere");

            sampleSphere.SetActive(true);
            samplePlatform.SetActive(false);

            // The sphere takes the item's material and rotation; the platform branch below shares
            // the material and clones the texture instead.
            sampleSphere.GetComponent<MeshRenderer>().material = shopItem.sampleSphere.GetComponent<MeshRenderer>().material;
            sampleSphere.transform.localRotation = shopItem.sampleSphere.transform.localRotation;

            playSkinAnimation(sampleSphereShell, initialSphereRotattion, initialSpherePosition, initialSphereScale);
        }
        else
        {
            titleText.text = Localization.inst.getText("new_skin_title_platform");

            sampleSphere.SetActive(false);
            samplePlatform.SetActive(true);

            samplePlatform.GetComponent<MeshRenderer>().sharedMaterial = shopItem.samplePlatform.GetComponent<MeshRenderer>().sharedMaterial;
            samplePlatform.GetComponent<Platform>().cloneTexture(shopItem.samplePlatform.GetComponent<Platform>());

            playSkinAnimation(samplePlatform, initialPlatformRotattion, initialPlatformPosition, initialPlatformScale);
        }

        // Drops a reveal still pending from an earlier show, so OK can't appear before this call's
        // delay.
        CancelInvoke("showOkBtn");
        // A delay of -1 shows OK at once; any other value hides it and reveals it after that many
        // seconds.
        if (closeDealy == -1)
        {
            okBtn.gameObject.SetActive(true);
        } else
        {
            okBtn.gameObject.SetActive(false);
            Invoke("showOkBtn", closeDealy);
        }
        
        int totalSkins = Model.inst.getShopItemsCount(shopItem.data.type);
        // Both counts leave out two items of the type: for example, 12 in total with 4 locked
        // reads as 6 opened of 10.
        int openedSkins = totalSkins - Model.inst.getLockedShopItems(shopItem.data.type).Count - 2;
        openedText.text = string.Format(Localization.inst.getText("opened_skins_count"), openedSkins, totalSkins - 2);
    }

    /// <summary>
    /// Restarts from a tenth of the cached scale, turned -90° about the up axis. The 450° spin over
    /// 1.33 s lands back on the cached rotation, while the scale overshoots to full size in about
    /// 0.8 s.
    /// </summary>
    void playSkinAnimation(GameObject target, Vector3 initialRotattion, Vector3 initialPosition, Vector3 initialScale)
    {
        LeanTween.cancel(target);

        target.transform.localEulerAngles = initialRotattion;
        target.transform.localPosition = initialPosition;
        target.transform.localScale = initialScale / 10;
        target.transform.Rotate(Vector3.up, -90);

        LeanTween.rotateAroundLocal(target, Vector3.up, 360 + 90, SKIN_ANIMATION_TIME).setEaseOutQuart();
        LeanTween.scale(target, initialScale, SKIN_ANIMATION_TIME * 0.6f).setEaseOutBack();
    }

    void showOkBtn()
    {
        okBtn.gameObject.SetActive(true);
    }

    public override void hide()
    {
        base.hide();
        // Stops a pending OK reveal so it can't fire after the dialog has closed.
        CancelInvoke("showOkBtn");
        UIManager.inst.gameScreen.updateCurrencyTab();
    }

    public override void onBackButtonPressed() {
        if (okBtn.gameObject.activeSelf) {
            if (isAnimationActive) {
                return;
            }
            hide();
        }
    }
}
