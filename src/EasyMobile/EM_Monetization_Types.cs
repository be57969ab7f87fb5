/*
 * Enums for in-app product kinds and store targets. IAPStore covers every platform, while
 * IAPAndroidStore lists only Android stores plus NotSpecified.
 */
namespace EasyMobile
{
    /// <summary>
    /// Represents a type of in-app product.
    /// </summary>
    public enum IAPProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    };

    public enum IAPStore
    {
        AmazonApps,
        AppleAppStore,
        GooglePlay,
        MacAppStore,
        SamsungApps,
        WindowsStore
    };

    public enum IAPAndroidStore
    {
        GooglePlay,
        AmazonAppStore,
        SamsungApps,
        NotSpecified // Not explicitly specify which Store.
    };
}
