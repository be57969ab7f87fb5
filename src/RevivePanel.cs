/*
 * Revive offer that slides in from the right with a countdown. Clicking it hides it, disables the
 * UI and requests a rewarded revive ad; letting the countdown reach zero hides it and ends the
 * round. Each show and click is logged as a rewarded-video event. init must run first to cache the
 * on-screen position.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class RevivePanel : MonoBehaviour
{
    public Text lifeText;
    public Text timerText;

    public Vector2 initialPosition;

    private const float ANIMATION_TIME = 0.3f;
    private bool isInteractable;
    private int secondsLeft;

    public void init()
    {
        initialPosition = GetComponent<RectTransform>().anchoredPosition;
        lifeText.text = "+1";
    }

    public void show(bool animated = true)
    {
        gameObject.SetActive(true);
        LeanTween.cancel(gameObject);
        isInteractable = true;

        if (animated)
            LeanTween.moveX(GetComponent<RectTransform>(), initialPosition.x, ANIMATION_TIME).setEase(LeanTweenType.easeOutQuad);
        else
            GetComponent<RectTransform>().anchoredPosition = initialPosition;

        Stats.inst.sendUnityCustomEvent(Stats.RV_SHOW, new Dictionary<string, object>() { { Stats.TYPE, RewardType.Revive.ToString() } });

        // The countdown restarts from the configured length on every show.
        secondsLeft = Config.inst.REVIVE_TIMER_SECONDS;
        timerText.text = secondsLeft.ToString();
        StartCoroutine(CRplayTimer());
    }

    /// <summary>
    /// Waits out the slide-in, then each second pops the number from 1.3 down to normal scale and
    /// counts down; a 5 s setting shows 5 down to 0 over about 5.3 s. The round ends only if the
    /// panel is still interactable, so a click or hide before zero stops it.
    /// </summary>
    IEnumerator CRplayTimer()
    {
        yield return new WaitForSeconds(ANIMATION_TIME);

        while (secondsLeft > 0 && isInteractable)
        {
            LeanTween.scaleX(timerText.gameObject, 1, 0.12f).setFrom(1.3f);
            LeanTween.scaleY(timerText.gameObject, 1, 0.12f).setFrom(1.3f);
            yield return new WaitForSeconds(1);
            secondsLeft--;
            timerText.text = secondsLeft.ToString();
        }

        if (isInteractable)
        {
            hide(true);
            GameManager.inst.roundOver();
        }
    }

    public void hide(bool animated = true)
    {
        LeanTween.cancel(gameObject);
        isInteractable = false;

        // Target far enough right to be off screen: x plus half the panel width plus a full screen
        // width.
        float positionToHide = initialPosition.x + GetComponent<RectTransform>().rect.width / 2 + Screen.width / 1;

        if (animated)
        {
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
            // Hiding first clears isInteractable, so the countdown stops without ending the round.
            hide(true);
            GameManager.inst.enableUI(false);
            Ads.inst.show(AdType.Rewarded, RewardType.Revive);
            Stats.inst.sendUnityCustomEvent(Stats.RV_CLICK, new Dictionary<string, object>() { { Stats.TYPE, RewardType.Revive.ToString() } });
        }
    }
}
