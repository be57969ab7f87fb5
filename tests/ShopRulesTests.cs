/*
 * Exercises the shop rules of Model directly: paying to unlock a skin, keeping one selection per
 * skin type, choosing which locked skin to offer, counting active skins and merging a save into
 * the shop list. Every test builds its model through Loaded, which resets the tutorial tier steps
 * and the saved model and tutorial prefs before creating and initialising a fresh Model.
 * Tutorial.inst and PlayerPrefs are shared process-wide, so the tests sit in the "game"
 * collection, which xUnit runs serially with the other tests in that collection.
 */
using UnityEngine;
using Xunit;

[Collection("game")]
public class ShopRulesTests
{
    // A model loaded as at a start, from the given save (none: a first run).
    static Model Loaded(string save = null)
    {
        // These steps are cleared because Tutorial.inst keeps them between tests, and they steer
        // both the tier marks and which locked skin is offered.
        foreach (string step in new[] { "ball_skin_tier1", "ball_skin_tier2", "ball_skin_tier3", "ball_skin_tier_def", "platform_skin_tier1" })
        {
            Tutorial.inst.setStep(step, false);
        }
        // Clearing or writing the save key before init keeps a save left by an earlier test out of
        // this one.
        if (save == null) PlayerPrefs.DeleteKey("save5model");
        else PlayerPrefs.SetString("save5model", save);
        PlayerPrefs.DeleteKey("save5tutorial");
        Model model = new Model();
        model.init();
        return model;
    }

    [Fact]
    public void UnlockingSpendsThePriceAndMarksItsTier()
    {
        Model model = Loaded();
        // Thirty crystals against the price of "052": the later check of 5 left means 30 - 25 were
        // spent.
        model.money = 30;
        ShopItemData tier2 = model.shopItemsById["052"];

        model.unlockShopItem(tier2);

        Assert.True(tier2.unlocked);
        Assert.Equal(5, model.money);
        Assert.Equal(ShopItemType.Sphere, model.lastUnlockedSkinType);
        // Only the bought item's own tier step is marked; the tier-1 step stays open.
        Assert.True(Tutorial.inst.stepCompleted("ball_skin_tier2"));
        Assert.False(Tutorial.inst.stepCompleted("ball_skin_tier1"));

        // short of the price: nothing changes
        ShopItemData dear = model.shopItemsById["001"];
        // With 5 crystals left, "001" cannot be afforded.
        model.unlockShopItem(dear);
        Assert.False(dear.unlocked);
        Assert.Equal(5, model.money);
        Assert.False(Tutorial.inst.stepCompleted("ball_skin_tier_def"));
    }

    [Fact]
    public void SelectingMovesTheSelectionWithinTheType()
    {
        Model model = Loaded();
        ShopItemData chosen = model.shopItemsById["000"];

        // "000" and "010" are both spheres, so selecting one clears the other, while "011", of
        // another type, keeps its selection.
        model.selectShopItem(chosen);

        Assert.True(chosen.selected);
        Assert.False(model.shopItemsById["010"].selected);
        Assert.Same(chosen, model.findSelectedShopItem(ShopItemType.Sphere));
        Assert.True(model.shopItemsById["011"].selected);
    }

    [Fact]
    public void TheRandomLockedSkinFollowsTheTutorialTiersFirst()
    {
        Model model = Loaded();
        // With no tier step done, the offer is fixed rather than random: "014" for spheres, "019"
        // for platforms.
        Assert.Equal("014", model.getRandomLockedShopItem(ShopItemType.Sphere).id);
        Assert.Equal("019", model.getRandomLockedShopItem(ShopItemType.Platform).id);

        Tutorial.inst.setStep("ball_skin_tier1", true);
        // Finishing tier 1 moves the sphere offer on to the tier-2 skin "052".
        Assert.Equal("052", model.getRandomLockedShopItem(ShopItemType.Sphere).id);
        Tutorial.inst.setStep("ball_skin_tier2", true);
        Tutorial.inst.setStep("ball_skin_tier3", true);
        // With all three tiers done the pick is random, so only its type and locked state can be
        // checked.
        ShopItemData any = model.getRandomLockedShopItem(ShopItemType.Sphere);
        Assert.Equal(ShopItemType.Sphere, any.type);
        Assert.False(any.unlocked);

        // none left: none offered
        foreach (ShopItemData item in model.getLockedShopItems(ShopItemType.Sphere)) item.unlocked = true;
        // After every locked sphere is unlocked, nothing is left to offer and the result is null.
        Assert.Null(model.getRandomLockedShopItem(ShopItemType.Sphere));
    }

    [Fact]
    public void OnlyActiveSkinsAreCounted()
    {
        Model model = Loaded();
        // A first run counts 58 active skins, 29 of them platforms.
        Assert.Equal(58, model.getShopItemsCount());
        Assert.Equal(29, model.getShopItemsCount(ShopItemType.Platform));

        // Turning "059" off drops the platform count from 29 to 28 and also hides it from the
        // locked list.
        model.shopItemsById["059"].isActive = false;
        Assert.Equal(28, model.getShopItemsCount(ShopItemType.Platform));
        Assert.DoesNotContain(model.shopItemsById["059"], model.getLockedShopItems(ShopItemType.Platform));
    }

    [Fact]
    public void ASaveMergesIntoTheShopKeepingOneSelectedSkinAType()
    {
        // The save holds 7 crystals, two spheres both flagged selected, and an id "999" that the
        // shop does not define.
        string save = "{\"money\":7,\"shopItems\":["
            + "{\"id\":\"014\",\"type\":1,\"selected\":true,\"unlocked\":true,\"price\":10,\"isActive\":true},"
            + "{\"id\":\"052\",\"type\":1,\"selected\":true,\"unlocked\":true,\"price\":25,\"isActive\":true},"
            + "{\"id\":\"999\",\"type\":0,\"selected\":false,\"unlocked\":true,\"price\":5,\"isActive\":true}]}";

        Model model = Loaded(save);

        Assert.Equal(7, model.money);
        Assert.True(model.shopItemsById["014"].unlocked);
        // the first selected in shop order stays selected
        ShopItemData selected = Assert.Single(model.shopItems.FindAll(i => i.type == ShopItemType.Sphere && i.selected));
        // "010" keeps the sphere selection over the saved "014" and "052", and the saved flag on
        // "014" is cleared.
        Assert.Equal("010", selected.id);
        Assert.False(model.shopItemsById["014"].selected);
        // The unknown "999" is added to the shop list rather than dropped, and the count of 59
        // includes it.
        Assert.Contains(model.shopItems, i => i.id == "999");
        Assert.Equal(59, model.shopItems.Count);
    }
}
