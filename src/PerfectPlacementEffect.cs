/*
 * Flashes a quad that grows and fades for a perfect placement, and a cloned second quad joins at
 * higher strengths. init runs once, from Awake or from an earlier external call. play picks one or
 * two quads, animateQuad starts their scale and color tweens, and the first fade to finish
 * restores both quads and deactivates the effect.
 */
using UnityEngine;

public class PerfectPlacementEffect : MonoBehaviour, IPerfectEffect {
    public GameObject quad;

    private GameObject secondQuad;
    private float baseDuration;
    private Vector3 initialQuadScale;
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
        initialQuadScale = quad.transform.localScale;
        initialColor = quad.GetComponent<Renderer>().material.color;
        // Because SetParent is called with worldPositionStays false, the clone keeps its local
        // position, rotation and scale under the shared parent.
        secondQuad = Instantiate(quad);
        secondQuad.transform.SetParent(quad.transform.parent, false);

        secondQuad.SetActive(false);
    }

    public void play(int strength, Vector3 gainEffectScale, Vector3 scale, float delay = 0) {
        gameObject.SetActive(true);
        transform.localScale = scale;

        // Strengths 1 to 4 use one quad. Strengths from 5 add the clone one level weaker and
        // slightly delayed; e.g. strength 6 runs the clone at 3 after 0.12 s and the main quad at 4.
        if (strength <= 4) {
            animateQuad(quad, initialColor, strength);
        } else {
            secondQuad.SetActive(true);
            animateQuad(secondQuad, initialColor, strength - 3, 0.04f * (strength - 3));
            animateQuad(quad, initialColor, strength - 2);
        }
    }

    private void animateQuad(GameObject target, Color color, int strength, float delay = 0) {
        Material quadMaterial = target.GetComponent<Renderer>().material;
        Color transparent = new Color(color.r, color.g, color.b, 0);
        quadMaterial.color = transparent;

        // With a base duration of 0.5 and strength 3: scale 1.59, duration 0.7, fade-in 0.1, hold
        // 0.25, and a fade-out of 0.35 that starts at 0.35 s. Only the fade-out lengthens with
        // strength.
        float finalScale = 1.15f + 0.22f * (strength - 1);
        float duration = baseDuration + 0.1f * (strength - 1);
        float colorToDuration = baseDuration * 0.2f;
        float colorToColorDuration = baseDuration * 0.5f;
        float colorFromDuration = duration - (colorToColorDuration + colorToDuration);

        LeanTween.scale(target, new Vector3(finalScale, finalScale, finalScale), duration).setEase(LeanTweenType.easeOutQuad).setDelay(delay);
        LeanTween.color(target, color, colorToDuration).setEase(LeanTweenType.easeInQuad).setDelay(delay);
        LeanTween.color(target, transparent, colorFromDuration).setEase(LeanTweenType.easeOutQuad).setDelay(delay + colorToDuration + colorToColorDuration).setOnComplete(onAnimationsComplete).setOnCompleteParam(target);
    }

    /// <summary>
    /// Whichever quad finishes fading first resets both, cancelling any tween still running on the
    /// other.
    /// </summary>
    private void onAnimationsComplete(object target) {
        LeanTween.cancel((GameObject)target);
        reset();
    }

    private void reset() {
        LeanTween.cancel(quad);
        LeanTween.cancel(secondQuad);
        quad.transform.localScale = initialQuadScale;
        quad.GetComponent<Renderer>().material.color = initialColor;
        secondQuad.transform.localScale = initialQuadScale;
        secondQuad.GetComponent<Renderer>().material.color = initialColor;


        gameObject.SetActive(false);
        secondQuad.SetActive(false);
    }
}
