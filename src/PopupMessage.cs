/*
 * Shows short floating text messages taken from a pool. Each rises 50 units over 3 s, fades out
 * during the second half, then turns inactive. A static count of running popups staggers new ones
 * and backs isBusy. Start must run first, since it sets the parent transform, creates the pool and
 * reads the default text colour that show relies on.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PopupMessage : MonoBehaviour
{
    private const string POOL_KEY_POPUP_MESSAGE = "popup_message";
    private const float START_Y = 75f;
    private const float ANIMATION_Y = 50f;
    private const float ANIMATION_TIME = 3;

    public GameObject messagePrefab;
    private static Color textColor;
    private static Transform selfTransform = null;

    /// <summary>
    /// Popups shown but not yet finished; raised in show and lowered only in onAnimationComplete.
    /// </summary>
    private static int busyCounter;

    public static bool isBusy
    {
        get { return busyCounter > 0; }
    }

    // Use this for initialization
    void Start()
    {
        selfTransform = gameObject.transform;
        ObjectsPool.inst.createPool(POOL_KEY_POPUP_MESSAGE, messagePrefab, Config.inst.POPUPS_POOL_SIZE);
        GameObject newPopup = ObjectsPool.inst.getObject(POOL_KEY_POPUP_MESSAGE);
        // The default colour is read from one pooled instance of the prefab.
        textColor = newPopup.GetComponent<Text>().color;
    }

    public static void show(string message, float offsetY = 0f, Color color = default(Color))
    {
        GameObject popup = ObjectsPool.inst.getObject(POOL_KEY_POPUP_MESSAGE);
        Text popupText = popup.GetComponent<Text>();
        popupText.text = message;
        // Any colour with alpha below 0.001, including the default all-zero colour, falls back to
        // the prefab colour.
        popupText.color = color.a < 0.001f ? textColor : color;
        float ys = START_Y + offsetY;
        popup.transform.localPosition = new Vector3(popup.transform.localPosition.x, ys, popup.transform.localPosition.z);
        popup.transform.SetParent(selfTransform, false);

        // Each running popup delays a new one by 0.6 s: with 2 running, the new one waits 1.2 s
        // before appearing and moving.
        float delay = busyCounter * ANIMATION_TIME / 5;
        if (delay > 0)
        {
            LeanTween.delayedCall(popup, delay, () => popup.SetActive(true));
        }
        else
        {
            popup.SetActive(true);
        }
        LeanTween.moveLocalY(popup, ys + ANIMATION_Y, ANIMATION_TIME).setEase(LeanTweenType.easeOutCubic).setOnComplete(onAnimationComplete).setOnCompleteParam(popup).setDelay(delay);
        // Fading starts halfway through the rise and lasts its final 1.5 s.
        LeanTween.alphaText(popup.GetComponent<RectTransform>(), 0, ANIMATION_TIME / 2).setEase(LeanTweenType.easeOutCubic).setDelay(delay + ANIMATION_TIME / 2);

        busyCounter++;
    }

    /// <summary>
    /// Stops any tweens on the popup, hides it and frees its slot in the counter.
    /// </summary>
    public static void onAnimationComplete(object target)
    {
        GameObject popup = (GameObject)target;
        LeanTween.cancel(popup);
        popup.SetActive(false);
        busyCounter--;
    }
}
