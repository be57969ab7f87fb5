/*
 * Plays four particle systems at once, sizing left and right by the z of gainEffectScale and up
 * and down by its x. It then stops them and deactivates itself after the left system's duration
 * plus its particle lifetime.
 */
using UnityEngine;

public class GainEffect : MonoBehaviour {
    public ParticleSystem left;
    public ParticleSystem right;
    public ParticleSystem up;
    public ParticleSystem down;

    public void play(Vector3 gainEffectScale) {
        // E.g. a duration of 1 s plus a lifetime of 0.5 s schedules reset at 1.5 s, after the last
        // emitted particle has expired.
        float duration = left.duration + left.startLifetime;

        gameObject.SetActive(true);
        left.gameObject.transform.localScale = gainEffectScale.z * Vector3.one;
        right.gameObject.transform.localScale = gainEffectScale.z * Vector3.one;
        up.gameObject.transform.localScale = gainEffectScale.x * Vector3.one;
        down.gameObject.transform.localScale = gainEffectScale.x * Vector3.one;

        left.Play();
        right.Play();
        up.Play();
        down.Play();

        CancelInvoke("reset");
        Invoke("reset", duration);
    }

    public void reset() {
        left.Stop();
        right.Stop();
        up.Stop();
        down.Stop();
        gameObject.SetActive(false);
    }
}
