/*
 * Plays four particle systems whose radius, emission rate, speed and size grow with strength and
 * gainEffectScale. init records the left system's baseline values once, and all four systems are
 * tuned from that baseline, so repeated plays never compound. reset deactivates the effect after
 * the left system's duration plus its lifetime.
 */
using UnityEngine;

public class PerfectPlacementEffectParticle : MonoBehaviour, IPerfectEffect {
    public ParticleSystem left;
    public ParticleSystem right;
    public ParticleSystem up;
    public ParticleSystem down;

    private bool inited;
    private float initialRadius;
    private float initialSize;
    private float initialLifetime;
    private float initialSpeed;
    private float initialEmition;
    private float initialDuration;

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
        initialRadius = left.shape.radius;
        initialSpeed = left.startSpeed;
        initialSize = left.startSize;
        initialDuration = left.duration;
        initialEmition = left.emission.rate.constant;
    }

    public void play(int strength, Vector3 gainEffectScale, Vector3 scale, float delay = 0) {
        gameObject.SetActive(true);

        prepareParticles(left, strength, gainEffectScale.z, gainEffectScale.y);
        prepareParticles(right, strength, gainEffectScale.z, gainEffectScale.y);
        prepareParticles(up, strength, gainEffectScale.x, gainEffectScale.y);
        prepareParticles(down, strength, gainEffectScale.x, gainEffectScale.y);

        float duration = left.duration + left.startLifetime;

        left.Play();
        right.Play();
        up.Play();
        down.Play();

        CancelInvoke("reset");
        Invoke("reset", duration);
    }

    private void prepareParticles(ParticleSystem target, int strength, float scale, float size) {
        var targetShape = target.shape;
        // The radius follows the axis scale: z for left and right, x for up and down.
        targetShape.radius = initialRadius * scale;

        var rate = target.emission;
        // E.g. base rate 14, strength 3 and scale 2 give (14 + 2 times 3) times 2 + 1 = 41; the +1
        // leaves a rate of 1 when scale is 0.
        rate.rate = (initialEmition + (initialEmition / 7) * strength) * scale + 1;

        // Speed adds strength / 2.5, e.g. +1.2 at strength 3, and size scales by
        // gainEffectScale.y.
        target.startSpeed = initialSpeed + strength / 2.5f;
        target.startSize = initialSize * size;
    }

    private void reset() {
        left.Stop();
        right.Stop();
        up.Stop();
        down.Stop();
        gameObject.SetActive(false);
    }
}
