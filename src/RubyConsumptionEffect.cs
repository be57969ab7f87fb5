/*
 * Plays one particle system, taking it from this object when the field is unset, and deactivates
 * itself after the system's duration plus its particle lifetime.
 */
using UnityEngine;

public class RubyConsumptionEffect : MonoBehaviour {
    public ParticleSystem particles;

    public void play() {
        if (particles == null) {
            particles = GetComponent<ParticleSystem>();
        }

        float duration = particles.duration + particles.startLifetime;

        gameObject.SetActive(true);
        particles.Play();

        CancelInvoke("reset");
        Invoke("reset", duration);
    }

    public void reset() {
        particles.Stop();
        gameObject.SetActive(false);
    }
}
