/*
 * Checks the no-ads purchase, unknown products, text lookup and the ad switches against the shared
 * game singletons. PayingStore acts as both the Unity IAP store controller and the extension
 * provider. Once it is handed to Purchaser.inst.OnInitialized, it lists one non-consumable
 * product. Each InitiatePurchase on it calls the listener's ProcessPurchase at once, so a purchase
 * completes inside the button click.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// A store that takes payment: here, among the tests, and nowhere else.
class PayingStore : IStoreController, IExtensionProvider
{
    readonly IStoreListener listener;

    public PayingStore(IStoreListener listener, string productId)
    {
        this.listener = listener;
        // The id and the store-specific id are both productId, so Purchaser matches the product
        // against its own id constant.
        products = new ProductCollection(new[] { new Product(new ProductDefinition(productId, productId, ProductType.NonConsumable), true) });
    }

    public ProductCollection products { get; private set; }

    public void InitiatePurchase(Product product)
    {
        listener.ProcessPurchase(new PurchaseEventArgs(product));
    }

    /// <summary>
    /// Any extension request throws, so a purchase path that asks for a store extension fails here.
    /// </summary>
    public T GetExtension<T>() { throw new NotSupportedException(); }
}

[Collection("game")]
public class PurchaseRulesTests
{
    [Fact]
    public void APaidNoAdsPurchaseTurnsAdsOff()
    {
        // Ads are forced on first so the purchase has something to turn off. The last line of the
        // test turns them back on for the other tests that share this state.
        Model.inst.setForcedAdsEnabled(true);
        UIManager.inst.settingsScreen.show();
        PayingStore store = new PayingStore(Purchaser.inst, Purchaser.kProductIDNonConsumable);
        // The store has to be handed over before the click, because the button buys through
        // whatever Purchaser was initialized with.
        Purchaser.inst.OnInitialized(store, store);

        UIManager.inst.settingsScreen.onNoAdsButtonClicked();

        Assert.False(Model.inst.forcedAdsEnabled);
        Assert.False(Model.inst.interstitialAdsEnabled);
        Assert.Equal("Interstitial and banner ads disabled", UIManager.inst.simpleMessage.messageText.text);
        Assert.False(UIManager.inst.settingsScreen.noAdsButton.activeSelf);
        Model.inst.setForcedAdsEnabled(true);
    }

    [Fact]
    public void AnUnknownProductIsReportedAsUnrecognized()
    {
        Product unknown = new Product(new ProductDefinition("other", "other", ProductType.NonConsumable), true);

        // An unknown id is still marked Complete, which ends that transaction. The message reports
        // the failure, and forced ads stay on.
        Assert.Equal(PurchaseProcessingResult.Complete, Purchaser.inst.ProcessPurchase(new PurchaseEventArgs(unknown)));

        Assert.Equal("Purchase failed\n\nUnrecognized product\n\nPlease try later", UIManager.inst.simpleMessage.messageText.text);
        Assert.True(Model.inst.forcedAdsEnabled);
    }

    [Fact]
    public void TextsAreFoundByTheirKeyAsWrittenWithEnglishAsFallback()
    {
        // PurchaseFailureReason names serve as text keys as written. A key with no text in any
        // language comes back unchanged.
        Assert.Equal("Payment declined", Localization.inst.getText(PurchaseFailureReason.PaymentDeclined.ToString(), SystemLanguage.English));
        Assert.Equal("Платеж отклонен", Localization.inst.getText("PaymentDeclined", SystemLanguage.Russian));
        Assert.Equal("Game Center", Localization.inst.getText("gc_fail_title", SystemLanguage.Russian));
        Assert.Equal("no_such_text", Localization.inst.getText("no_such_text", SystemLanguage.French));
    }

    [Fact]
    public void AdSwitchesMoveTogetherAndBannersNeedTheirSetting()
    {
        Model.inst.setForcedAdsEnabled(false);
        // Forced ads off turns interstitials and banners off. Switching forced ads back on turns
        // interstitials on and sets banners from Config's BANNER_ADS_ENABLED.
        Assert.False(Model.inst.bannerAdsEnabled);
        Assert.False(Model.inst.interstitialAdsEnabled);

        Model.inst.switchForcedAdsEnabled();
        Assert.True(Model.inst.forcedAdsEnabled);
        Assert.True(Model.inst.interstitialAdsEnabled);
        Assert.Equal(Config.inst.BANNER_ADS_ENABLED, Model.inst.bannerAdsEnabled);

        bool bannersSetting = Config.inst.BANNER_ADS_ENABLED;
        // With the banner setting off, neither the banner switch nor forced ads off and on again
        // turns banners on. The setting is restored before the last switch, which then turns
        // banners on.
        Config.inst.BANNER_ADS_ENABLED = false;
        Model.inst.switchBannerAdsEnabled();
        Assert.False(Model.inst.bannerAdsEnabled);
        Model.inst.switchForcedAdsEnabled();
        Model.inst.switchForcedAdsEnabled();
        Assert.False(Model.inst.bannerAdsEnabled);
        Config.inst.BANNER_ADS_ENABLED = bannersSetting;

        Model.inst.switchBannerAdsEnabled();
        Assert.True(Model.inst.bannerAdsEnabled);
    }
}
