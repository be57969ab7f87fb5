/*
 * Reward dialog showing the amount earned. When a further rewarded-video reward is offered, it
 * swaps its OK button for close and more-crystals buttons. However it is closed, it then runs the
 * gift button's tutorial and notification checks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardMessage : Dialog
{
    public CustomButton okBtn;
    public CustomButton moreCrystalsBtn;
    public CustomButton closeBtn;
    public Text titleText;
    public Text messageText;
    public Text oneMoreText;
    public CurrencyTab currencyTab;
    /// <summary>
    /// Extra reward offered for watching a video; 0 means no offer, and hide resets it to 0.
    /// </summary>
    int nextRewardForRewardedVideo;

    public void show(int reward, string title = null, string message = null, string btn = null, int nextReward = 0)
    {
        base.show();
        // A null title, message or button text falls back to a localized default.
        if (title == null)
        {
            title = Localization.inst.getText("congratulations");
        }
        if (message == null)
        {
            message = Localization.inst.getText("you_earned");
        }
        if (btn == null)
        {
            btn = Localization.inst.getText("ok_btn");
        }
        okBtn.transform.Find("Text").GetComponent<Text>().text = btn;
        titleText.text = title;
        messageText.text = message;
        currencyTab.setValue(reward, false, "+{x}");
        nextRewardForRewardedVideo = nextReward;
        // For example, a gift of 50 with an offer of 50: the more button reads +50, close replaces
        // OK, and an rv_show event is sent.
        if (nextRewardForRewardedVideo > 0)
        {
            moreCrystalsBtn.transform.Find("Text").GetComponent<Text>().text = "+" + nextReward;
            oneMoreText.text = Localization.inst.getText("one_more");
            closeBtn.gameObject.SetActive(true);
            moreCrystalsBtn.gameObject.SetActive(true);
            oneMoreText.gameObject.SetActive(true);
            okBtn.gameObject.SetActive(false);
            Stats.inst.sendUnityCustomEvent(Stats.RV_SHOW, new Dictionary<string, object>() { { Stats.TYPE, RewardType.DoubleGift.ToString() } });
        }
        else
        {
            closeBtn.gameObject.SetActive(false);
            moreCrystalsBtn.gameObject.SetActive(false);
            oneMoreText.gameObject.SetActive(false);
            okBtn.gameObject.SetActive(true);
        }
    }

    public void onMoreCrystalsButtonPressed()
    {
        // Ignored while the dialog is still animating.
        if (isAnimationActive)
        {
            return;
        }
        // Refreshes the currency tab, closes the dialog and asks for a DoubleGift rewarded ad.
        UIManager.inst.gameScreen.updateCurrencyTab(true);
        hide();
        Ads.inst.show(AdType.Rewarded, RewardType.DoubleGift);
        Stats.inst.sendUnityCustomEvent(Stats.RV_CLICK, new Dictionary<string, object>() { { Stats.TYPE, RewardType.DoubleGift.ToString() } });
    }

    public override void onBackButtonPressed()
    {
        if (isAnimationActive)
        {
            return;
        }
        UIManager.inst.gameScreen.updateCurrencyTab(true);
        hide();
    }

    public override void hide()
    {
        nextRewardForRewardedVideo = 0;
        base.hide();
        // Runs after every close, so the gift tutorial arrow and the notification prompt can
        // appear right after a reward.
        UIManager.inst.gameScreen.giftButton.checkTutor();
        UIManager.inst.gameScreen.giftButton.checkNotificationsPermission();
    }
}
