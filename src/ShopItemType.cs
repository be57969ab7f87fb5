/// <summary>
/// Shop item categories; SkinButton uses Sphere for ball skins.
/// </summary>
public enum ShopItemType {
    Platform,
    Sphere,
    None
}
