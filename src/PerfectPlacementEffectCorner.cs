/*
 * Animates four corner pieces placed at the edges of a placed block; they drift outward, grow and
 * fade, more so at higher strength. play resets any earlier run, positions the pieces from the
 * block scale and starts the same tweens on each. Only the leftDown piece's completion resets the
 * effect.
 */
using UnityEngine;

public class PerfectPlacementEffectCorner : MonoBehaviour, IPerfectEffect {
    public GameObject leftDown;
    public GameObject rightDown;
    public GameObject leftUp;
    public GameObject rightUp;

    private float baseDuration;
    private Vector3 initialContainerScale;
    private Vector3 initialScale;
    private Color initialColor;
    private bool inited;

    void Awake() {
        if (!inited) {
            init();
        }
    }

    public void init() {
        if (inited) {
            return;
        }

        inited = true;
        baseDuration = Config.inst.PERFECT_MATCH_EFFECT_DURATION;
        initialContainerScale = transform.localScale;
        initialScale = leftDown.transform.localScale;
        initialColor = Color.white;
    }

    public void play(int strength, Vector3 gainEffectScale, Vector3 scale, float delay = 0) {
        // Cancels tweens from a previous play and restores the shared color before the new tweens
        // start.
        reset();

        gameObject.SetActive(true);

        strength = Mathf.Min(strength, Config.inst.PERFECT_MATCHES_TO_GAIN);

        // The block's x and z map to the pieces' local x and y, at plus or minus half the block
        // size, and every piece reuses leftDown's local z.
        leftDown.transform.localPosition = new Vector3(-scale.x / 2, scale.z / 2, leftDown.transform.localPosition.z);
        rightDown.transform.localPosition = new Vector3(scale.x / 2, scale.z / 2, leftDown.transform.localPosition.z);
        leftUp.transform.localPosition = new Vector3(-scale.x / 2, -scale.z / 2, leftDown.transform.localPosition.z);
        rightUp.transform.localPosition = new Vector3(scale.x / 2, -scale.z / 2, leftDown.transform.localPosition.z);

        // Lerps from half to the full base duration by strength share, e.g. base 0.6 and strength
        // 2 of 5 give 0.3 + 0.3 times 0.4 = 0.42.
        float duration = Mathf.LerpUnclamped(baseDuration / 2, baseDuration, (float)strength / (float)Config.inst.PERFECT_MATCHES_TO_GAIN);
        animateQuad(leftDown, initialColor, strength, gainEffectScale, duration, delay);
        animateQuad(rightDown, initialColor, strength, gainEffectScale, duration, delay);
        animateQuad(leftUp, initialColor, strength, gainEffectScale, duration, delay);
        animateQuad(rightUp, initialColor, strength, gainEffectScale, duration, delay);
    }

    private void animateQuad(GameObject target, Color color, int strength, Vector3 gainEffectScale, float duration, float delay) {
        // sharedMaterial edits the material asset itself, so every renderer using it changes;
        // reset sets it back to white.
        Material quadMaterial = leftDown.GetComponent<Renderer>().sharedMaterial;
        Color transparent = new Color(color.r, color.g, color.b, 0);
        quadMaterial.color = transparent;

        float nStrength = (float)Mathf.Min(strength, Config.inst.PERFECT_MATCHES_TO_GAIN) / (float)Config.inst.PERFECT_MATCHES_TO_GAIN;

        // With nStrength 0.4, a piece at (0.5, 0.5) heads to (0.6, 0.6) and is scaled to 1 +
        // 0.4/2.2, about 1.18, times its initial scale times gainEffectScale.y.
        Vector3 destPos = target.transform.localPosition * (1 + nStrength / 2);
        LeanTween.moveLocal(target, destPos, duration).setEaseOutQuad().setDelay(delay);

        target.transform.localScale = gainEffectScale.y * initialScale * (1 + nStrength / 2.2f);

        // The fade-in takes 20% of duration and the color holds for 50%. The fade-out fills the
        // last 30%, ending at the full duration after the delay.
        float colorToDuration = duration * 0.2f;
        float colorToColorDuration = duration * 0.5f;
        float colorFromDuration = duration - (colorToColorDuration + colorToDuration);

        LeanTween.color(target, color, colorToDuration).setEase(LeanTweenType.easeInQuad).setDelay(delay);
        LeanTween.color(target, transparent, colorFromDuration).setEase(LeanTweenType.easeOutQuad).setDelay(delay + colorToDuration + colorToColorDuration).setOnComplete(onAnimationsComplete).setOnCompleteParam(target);
    }

    private void onAnimationsComplete(object target) {
        LeanTween.cancel((GameObject)target);
        // All pieces share the same duration and delay, so one reset per play, triggered by
        // leftDown, is enough.
        if ((GameObject)target == leftDown) {
            reset();
        }
    }

    private void reset() {
        LeanTween.cancel(leftDown);
        LeanTween.cancel(rightDown);
        LeanTween.cancel(leftUp);
        LeanTween.cancel(rightUp);
        LeanTween.cancel(gameObject);
        // Piece positions and scales are not restored here; play sets them again each time.
        transform.localScale = initialContainerScale;

        leftDown.GetComponent<Renderer>().sharedMaterial.color = initialColor;
        gameObject.SetActive(false);
    }
}
