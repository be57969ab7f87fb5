/*
 * Holds one shop skin's identity, type, selection, unlock and price flags as a serializable
 * record; the constructor fills it in and takes a default price from Config when none is given.
 */
using System;

[Serializable]
public class ShopItemData
{
    public const string DEF_SPHERE_ID = "000";
    public const string DEF_PLATFORM_ID = "004";


    public string id;
    public ShopItemType type;
    public bool selected;
    public bool unlocked;
    public bool random;
    public bool notColored;
    public int price;
    public bool isActive = true;

    public ShopItemData (string id_, ShopItemType type_, bool notColored_ = false, bool unlocked_ = false, bool selected_ = false, bool random_ = false, int price_ = -1) 
    {
        this.id = id_;
        this.type = type_;
        this.selected = selected_;
        this.unlocked = unlocked_;
        this.random = random_;
        this.notColored = notColored_;
        // Only -1 means "use the default": Sphere items take the ball default and every other type
        // takes the platform default, while any other value, including other negatives, is stored
        // as given.
        if (price_== -1)
        {
            if (type == ShopItemType.Sphere)
            {
                this.price = Config.inst.SHOP_ITEM_BALL_DEF_PRICE;
            }else
            {
                this.price = Config.inst.SHOP_ITEM_PLATFORM_DEF_PRICE;
            }
        }else
        {
            this.price = price_;
        }
    }
}
