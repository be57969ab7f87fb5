/*
 * Contract for the perfect-placement effects: a one-time init, then one play call per placement.
 */
using UnityEngine;

public interface IPerfectEffect {
    void init();
    void play(int strength, Vector3 gainEffectScale, Vector3 scale, float delay = 0);
}
