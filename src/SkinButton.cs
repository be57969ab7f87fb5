/*
 * Side button that shows progress toward the price of a random locked sphere skin, and unlocks one
 * when clicked with enough money. init must run first, because it captures the on-screen position
 * and exclamation scale that show and hide slide between. show marks the button interactable, and
 * hide clears that flag and slides the button off to the right. While the skin is affordable,
 * updateView pulses the exclamation and runs itself again every 2.2 seconds, and a finished
 * slide-in can start a one-time tutorial arrow.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SkinButton : MonoBehaviour {
    protected const float EXCLAMATION_ANIMATION_DURATION = 0.13f;

    protected float animationTime = 0.35f;
    public Text counterText;
    public GameObject exclamation;
    public GameObject randomBallIcon;
    public GameObject arrow;
    public Text arrowText;
    /// <summary>
    /// True from show until hide; updateView, OnEnable and onClicked do nothing while it is false.
    /// </summary>
    protected bool isInteractable;

    protected string tutorKey;
    protected string tutorTextKey;
    [System.NonSerialized]
    public Vector2 initialPosition;
    [System.NonSerialized]
    public Vector3 exclamationInitialSize;

    /// <summary>
    /// Records the current anchored position as the on-screen spot, so it must run while the button
    /// still sits there and before any show or hide.
    /// </summary>
    public void init() {
        initialPosition = GetComponent<RectTransform>().anchoredPosition;
        exclamationInitialSize = exclamation.transform.localScale;
        exclamation.SetActive(false);

        tutorTextKey = "new_skin_title_sphere";
        randomBallIcon.SetActive(true);
        tutorKey = Tutorial.STEP_BALL_SKIN_TUTOR;
    }

    public void show(bool animated = true) {
        gameObject.SetActive(true);
        arrowText.text = Localization.inst.getText(tutorTextKey);

        // Stops a slide that is still running, so a hide's completion callback cannot deactivate
        // the button after this show.
        LeanTween.cancel(gameObject);
        isInteractable = true;
        if (animated) {
            LeanTween.moveX(GetComponent<RectTransform>(), initialPosition.x, animationTime).setEase(LeanTweenType.easeOutQuad).setOnComplete(onAnimationCompleted);
        } else {
            GetComponent<RectTransform>().anchoredPosition = initialPosition;
        }

        updateView();
    }

    protected void onAnimationCompleted() {
        // Fires at most once per tutorial step, and only when the skin is already affordable;
        // updateView set that state when show started the slide.
        if (exclamation.activeSelf && !Tutorial.inst.stepCompleted(tutorKey)) {
            showTutorArrow();
            Tutorial.inst.setStep(tutorKey);
            Stats.inst.sendUnityCustomEvent(Stats.TUTOR_STEP, new Dictionary<string, object>() { { Stats.STEP, tutorKey } });
        }
    }

    protected void showTutorArrow() {
        arrow.SetActive(true);
        arrowText.gameObject.SetActive(true);
        // Swings the arrow 7 local units to the right and back in three ping-pong loops, then
        // hides it.
        LeanTween.moveLocalX(arrow, arrow.transform.localPosition.x + 7, 0.5f).setEaseInCirc().setLoopPingPong(3).setOnComplete(hideTutorArrow);
    }

    protected void hideTutorArrow() {
        LeanTween.cancel(arrow);
        arrow.SetActive(false);
        arrowText.gameObject.SetActive(false);
    }

    void OnEnable() {
        if (isInteractable) {
            updateView();
        }
    }

    public virtual void updateView() {
        if (!isInteractable) {
            return;
        }

        if (!Model.inst.isSkinTrackingActive(ShopItemType.Sphere)) {
            hide();
            return;
        }

        int money = Model.inst.money;
        ShopItemData item = Model.inst.getRandomLockedShopItem(ShopItemType.Sphere);

        // Example: money 120 and price 250 shows 120/250 with no exclamation; money 300 shows the
        // localized ready text.
        if (money < item.price) {
            counterText.text = money + "/" + item.price;
            if (exclamation.activeSelf) {
                exclamation.SetActive(false);
            }
        } else {
            counterText.text = Localization.inst.getText("ready");
            if (!exclamation.activeSelf) {
                exclamation.SetActive(true);
            }

            // Cancelling also drops the pending delayed call, and resetting the scale keeps
            // repeated 1.35x pulses from compounding. The loop ends when money falls short or hide
            // clears isInteractable.
            LeanTween.cancel(exclamation);
            exclamation.transform.localScale = exclamationInitialSize;
            LeanTween.scaleX(exclamation, exclamation.transform.localScale.x * 1.35f, EXCLAMATION_ANIMATION_DURATION).setLoopPingPong(2);
            LeanTween.scaleY(exclamation, exclamation.transform.localScale.y * 1.35f, EXCLAMATION_ANIMATION_DURATION).setLoopPingPong(2);
            LeanTween.delayedCall(exclamation, 2.2f, updateView);
        }
    }

    public virtual void hide(bool animated = true) {
        LeanTween.cancel(gameObject);
        isInteractable = false;

        // Off-screen x is the initial x plus half the width plus a quarter of the screen width,
        // e.g. 100 + 100 + 270 = 470 for width 200 on a 1080-pixel screen.
        float destX = (initialPosition.x + GetComponent<RectTransform>().rect.width / 2) + Screen.width / 4f;
        if (animated) {
            LeanTween.moveX(GetComponent<RectTransform>(), destX, animationTime).setEase(LeanTweenType.easeInQuad).setOnComplete(() => {
                gameObject.SetActive(false);
            });
        } else {
            GetComponent<RectTransform>().anchoredPosition = new Vector2(destX, initialPosition.y);
            gameObject.SetActive(false);
        }

        hideTutorArrow();
    }

    public virtual void onClicked() {
        if (!isInteractable) {
            return;
        }

        Stats.inst.sendUnityCustomEvent(Stats.BUTTON_CLICK, new Dictionary<string, object>() { { Stats.BUTTON, Stats.BALL_SKIN_BUTTON } });

        int money = Model.inst.money;
        ShopItemData item = Model.inst.getRandomLockedShopItem(ShopItemType.Sphere);

        // When money is short, shows a popup, plays a sound and refreshes the currency tab;
        // otherwise unlocks a random sphere skin and slides away.
        if (money < item.price) {
            string msg = Localization.inst.getText("not_enough");
            PopupMessage.show(msg);
            SoundManager.inst.play(SoundManager.RUBY_NOT_ENOUGH);
            UIManager.inst.gameScreen.updateCurrencyTab(true);
        } else {
            GameManager.inst.unlockRandomSkin(ShopItemType.Sphere);
            hide();
        }
    }
}
