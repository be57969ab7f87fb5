/*
 * Panel offering coins for a rewarded video. show sets the amount, slides the panel in from the
 * right and logs an rv_show event. A click while it is shown hides it, requests the coin ad and
 * logs rv_click. init must run first to cache the on-screen position.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class RewardedVideoPanel : MonoBehaviour
{
    public CurrencyTab currencyTab;
    public Text panelText;

    public Vector2 initialPosition;

    private const float ANIMATION_TIME = 0.3f;
    private bool isInteractable;

    public void init()
    {
        initialPosition = GetComponent<RectTransform>().anchoredPosition;
    }

    public void show(int reward, bool animated = true)
    {
        gameObject.SetActive(true);
        currencyTab.setValue(reward, false, "+{x}");
        LeanTween.cancel(gameObject);
        isInteractable = true;

        if (animated)
            LeanTween.moveX(GetComponent<RectTransform>(), initialPosition.x, ANIMATION_TIME).setEase(LeanTweenType.easeOutQuad);
        else
            GetComponent<RectTransform>().anchoredPosition = initialPosition;

        Stats.inst.sendUnityCustomEvent(Stats.RV_SHOW, new Dictionary<string, object>() { { Stats.TYPE, RewardType.Coins.ToString() } });
    }

    public void hide(bool animated = true)
    {
        LeanTween.cancel(gameObject);
        // Cleared here so a click during the slide-out does nothing.
        isInteractable = false;

        // Off-screen target: x plus half the width plus a full screen width, for example 0 + 150 +
        // 1080 = 1230.
        float positionToHide = initialPosition.x + GetComponent<RectTransform>().rect.width / 2 + Screen.width / 1;

        if (animated)
        {
            // The panel is deactivated only when the slide ends.
            LeanTween.moveX(GetComponent<RectTransform>(), positionToHide, ANIMATION_TIME).setEase(LeanTweenType.easeInQuad).setOnComplete(() => { gameObject.SetActive(false); });
        }
        else
        {
            GetComponent<RectTransform>().anchoredPosition = new Vector2(positionToHide, initialPosition.y);
            gameObject.SetActive(false);
        }
    }

    public void onClicked()
    {
        if (isInteractable)
        {
            hide(true);
            Ads.inst.show(AdType.Rewarded, RewardType.Coins);
            Stats.inst.sendUnityCustomEvent(Stats.RV_CLICK, new Dictionary<string, object>() { { Stats.TYPE, RewardType.Coins.ToString() } });
        }
    }
}
