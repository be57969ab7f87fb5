/*
 * Runs the free-gift button. It slides on and off the screen horizontally. While it is shown, a
 * coroutine checks the model's gift time every second and shows a countdown; once time runs out it
 * claims the gift and pulses an exclamation mark. A click either shows the remaining time in a
 * popup or claims the gift and opens the reward dialog, which can offer a double reward through
 * ads after the first-gift tutorial step. init must run before show or hide, since both move the
 * button relative to the position it caches.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GiftButton : MonoBehaviour
{
    /// <summary>
    /// Anchored position cached by init; show slides back to its x, and hide measures its
    /// off-screen target from it.
    /// </summary>
    [NonSerialized]
    public Vector2 initialPosition;

    [NonSerialized]
    public Vector3 exclamationInitialSize;

    public Text timerText;
    public GameObject exclamation;
    public GameObject arrow;
    public Text arrowText;

    /// <summary>
    /// Handle of the running timer coroutine, kept so show and OnEnable can stop it before starting
    /// a new one, so two never run at once.
    /// </summary>
    private IEnumerator giftTimerCR;
    private float ANIMATION_TIME = 0.4f;
    /// <summary>
    /// True between show and hide; the timer loop and the click handler both check it, so hide also
    /// ends the loop at its next pass.
    /// </summary>
    private bool isInteractable;
    private const float EXCLAMATION_ANIMATION_DURATION = 0.13f;
    private int secondsLeft;

    public void init()
    {
        initialPosition = GetComponent<RectTransform>().anchoredPosition;
        exclamationInitialSize = exclamation.transform.localScale;
        exclamation.SetActive(false);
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

        if (giftTimerCR != null)
            StopCoroutine(giftTimerCR);
        giftTimerCR = UpdateGiftTimerCR();
        StartCoroutine(giftTimerCR);
    }

    /// <summary>
    /// Loops while the button is interactable. With time left it prints the countdown once a
    /// second. At zero or below it claims through a fake click, shows the ready text and pulses the
    /// exclamation every 2.5 seconds.
    /// </summary>
    IEnumerator UpdateGiftTimerCR()
    {
        while (isInteractable)
        {
            long freeGiftTimeLeft = Model.inst.getFreeGiftTimeLeft();

            if (freeGiftTimeLeft > 0)
            {
                timerText.text = Model.inst.formatStringForTimer(freeGiftTimeLeft);

                if (exclamation.activeSelf)
                    exclamation.SetActive(false);
                yield return new WaitForSeconds(1);
            }
            else
            {
                // The fake flag makes onClicked skip the click event but still take its claim
                // branch, since the time left is zero or less.
                onClicked(true);

                timerText.text = Localization.inst.getText("ready", SystemLanguage.Unknown);
                if (!exclamation.activeSelf)
                    exclamation.SetActive(true);

                //animation
                LeanTween.cancel(exclamation);
                // Reset first: a pulse cut short by cancel could leave the mark enlarged, and the
                // next 1.35 factor would then grow from that size.
                exclamation.transform.localScale = exclamationInitialSize;
                LeanTween.scaleX(exclamation, exclamation.transform.localScale.x * 1.35f, EXCLAMATION_ANIMATION_DURATION).setLoopPingPong(2);
                LeanTween.scaleY(exclamation, exclamation.transform.localScale.y * 1.35f, EXCLAMATION_ANIMATION_DURATION).setLoopPingPong(2);

                yield return new WaitForSeconds(2.5f);
            }
        }
    }

    protected void showTutorArrow()
    {
        arrow.SetActive(true);
        arrowText.text = Localization.inst.getText("free_gift_popup", SystemLanguage.Unknown) + " " + Model.inst.formatStringForTimer(Model.inst.getFreeGiftTimeLeft());
        arrowText.gameObject.SetActive(true);
        // Nudges the arrow 7 units right and back with a ping-pong count of 3, then hides it
        // through hideTutorArrow.
        LeanTween.moveLocalX(arrow, arrow.transform.localPosition.x + 7, 0.5f).setEaseInCirc().setLoopPingPong(3).setOnComplete(hideTutorArrow);
    }

    protected void hideTutorArrow()
    {
        LeanTween.cancel(arrow);
        arrow.SetActive(false);
        arrowText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Unity stops coroutines when the object is disabled, so the timer restarts here if the button
    /// is still meant to be shown.
    /// </summary>
    void OnEnable()
    {
        if (isInteractable)
        {
            if (giftTimerCR != null)
                StopCoroutine(giftTimerCR);
            giftTimerCR = UpdateGiftTimerCR();
            StartCoroutine(giftTimerCR);
        }
    }

    public void hide(bool animated = true)
    {
        LeanTween.cancel(gameObject);
        isInteractable = false;

        // Off-screen target to the right: for example, initial x 100, width 200 and a 1080-pixel
        // screen give 100 + 100 + 270 = 470.
        float positionToHide = initialPosition.x + GetComponent<RectTransform>().rect.width / 2 + Screen.width / 4f;

        if (animated)
        {
            // The object is deactivated only when the slide ends, so it stays visible while it
            // moves out.
            LeanTween.moveX(GetComponent<RectTransform>(), positionToHide, ANIMATION_TIME).setEase(LeanTweenType.easeInQuad).setOnComplete(() => { gameObject.SetActive(false); });
        }
        else
        {
            GetComponent<RectTransform>().anchoredPosition = new Vector2(positionToHide, initialPosition.y);
            gameObject.SetActive(false);
        }
        hideTutorArrow();
    }

    /// <summary>
    /// Real clicks and the timer's fake click both come through here; after hide has cleared
    /// isInteractable, a click does nothing.
    /// </summary>
    public void onClicked(bool isFakeClick = false)
    {
        if (isInteractable)
        {
            if (!isFakeClick)
                Stats.inst.sendUnityCustomEvent(Stats.BUTTON_CLICK, new Dictionary<string, object>() { { Stats.BUTTON, Stats.GIFT_BUTTON } });

            long giftTimeLeft = Model.inst.getFreeGiftTimeLeft();
            if (giftTimeLeft > 0)
            {
                // While the tutorial arrow already shows the remaining time, a click adds no
                // popup.
                if (!arrow.activeSelf)
                {
                    string message = Localization.inst.getText("free_gift_popup", SystemLanguage.Unknown) + " " + Model.inst.formatStringForTimer(giftTimeLeft);
                    PopupMessage.show(message, -50);
                    SoundManager.inst.play(SoundManager.CLICK);
                }
            }
            else
            {
                // Captured before the claim. The double-reward offer needs the gift_0 step already
                // completed, ads enabled and the config flag set; the offer then equals
                // GIFT_REWARD.
                bool isTutorStepActive = !Tutorial.inst.stepCompleted(Tutorial.STEP_GIFT_0);
                Model.inst.claimFreeGift();
                int additionalDoubleReward = 0;

                if (Config.inst.DOUBLE_GIFT_REWARD_ENABLED && Model.inst.adsEnabled && !isTutorStepActive)
                    additionalDoubleReward = Config.inst.GIFT_REWARD;

                UIManager.inst.rewardMessage.show(Config.inst.GIFT_REWARD, null, Localization.inst.getText("gift_reward_message", SystemLanguage.Unknown), null, additionalDoubleReward);
                Stats.inst.sendUnityCustomEvent(Stats.GIFT_CLAIM, new Dictionary<string, object>());
            }
        }
    }

    /// <summary>
    /// Shows the tutorial arrow at most once: only while the button is active, the gift_tutor step
    /// is not done and a countdown is running. The step is marked first, so later calls skip.
    /// </summary>
    public void checkTutor()
    {
        if (gameObject.activeSelf &&
            !Tutorial.inst.stepCompleted(Tutorial.STEP_GIFT_TUTOR) &&
            Model.inst.getFreeGiftTimeLeft() > 0)
        {
            Tutorial.inst.setStep(Tutorial.STEP_GIFT_TUTOR, true);
            Stats.inst.sendUnityCustomEvent(Stats.TUTOR_STEP, new Dictionary<string, object>() { { Stats.STEP, Tutorial.STEP_GIFT_TUTOR } });
            showTutorArrow();
        }
    }

    /// <summary>
    /// Registers for notifications once, only after the gift_1 step is complete and while a gift
    /// countdown is running.
    /// </summary>
    public void checkNotificationsPermission()
    {
        if (gameObject.activeSelf &&
            !Tutorial.inst.stepCompleted(Tutorial.STEP_NOTIFICATIONS_PERMISSION) &&
            Tutorial.inst.stepCompleted(Tutorial.STEP_GIFT_1) &&
            Model.inst.getFreeGiftTimeLeft() > 0)
        {
            Tutorial.inst.setStep(Tutorial.STEP_NOTIFICATIONS_PERMISSION, true);
            NotificationsManager.inst.register();
        }
    }
}
