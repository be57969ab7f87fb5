/*
 * Loading screen that fills a progress bar in three eased steps of random length, then starts the
 * music, hides itself and its canvas, and tells the game manager the preloader is done.
 */
using UnityEngine;

public class PreloaderScreen : MonoBehaviour
{
    public Canvas canvas;
    public RectTransform container;
    public GameObject progressbar;

    private const float TIME_PART_MIN = 0.5f;
    private const float TIME_PART_MAX = 1f;

    void Awake()
    {
        progressbar.transform.localScale = new Vector3(0f, progressbar.transform.localScale.y, progressbar.transform.localScale.z);
        // Each step takes 0.5 to 1 s and fills the bar in proportion to its share of the total
        // time: for example, steps of 0.5, 1 and 0.75 s reach 0.22 at 0.5 s, 0.67 at 1.5 s and
        // full at 2.25 s.
        float t1 = Random.Range(TIME_PART_MIN, TIME_PART_MAX);
        float t2 = Random.Range(TIME_PART_MIN, TIME_PART_MAX);
        float t3 = Random.Range(TIME_PART_MIN, TIME_PART_MAX);
        float summT = t1 + t2 + t3;
        LeanTween.scaleX(progressbar, t1 / summT, t1).setEase(LeanTweenType.easeInOutQuad);
        LeanTween.scaleX(progressbar, (t1 + t2) / summT, t2).setEase(LeanTweenType.easeInOutQuad).setDelay(t1);
        LeanTween.scaleX(progressbar, 1f, t3).setEase(LeanTweenType.easeInOutQuad).setDelay(t1 + t2).setOnComplete(hide);
        // After the first step, two almost transparent popups go through the popup pool and its
        // busy counter. Their 0.001 alpha is not below PopupMessage's threshold, so they keep this
        // colour.
        LeanTween.delayedCall(t1, triggerFakePopupMessages);
    }

    void triggerFakePopupMessages()
    {
        Color c = new Color(1f, 1f, 1f, 0.001f);
        PopupMessage.show(" . ", 0f, c);
        PopupMessage.show(" . ", 0f, c);
    }

    public void show()
    {
        canvas.gameObject.SetActive(true);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Runs the completion steps at once; it is also the callback of the last bar step.
    /// </summary>
    public void hide()
    {
        onHideAnimationComplete();
    }

    void onHideAnimationComplete()
    {
        SoundManager.inst.playMusic();
        gameObject.SetActive(false);
        canvas.gameObject.SetActive(false);
        GameManager.inst.onPreloaderCompleted();
    }
}
