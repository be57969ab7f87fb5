/*
 * One music theme on its own audio source. FadeIn starts it silent and raises it to volume, FadeOut
 * lowers it to silence and then stops it, each over CROSSFADE_DURATION; Stop cuts it at once.
 * SoundManager scales volume by MAIN_THEME_VOLUME in its Awake.
 */
using UnityEngine;

public class FadeSound : MonoBehaviour
{
    public AudioSource source;
    public float volume = 1f;

    private float targetVolume;
    private bool fading;

    public void FadeIn()
    {
        if (!source.isPlaying)
        {
            source.volume = 0f;
            source.Play();
        }
        targetVolume = volume;
        fading = true;
    }

    public void FadeOut()
    {
        targetVolume = 0f;
        fading = true;
    }

    public void Stop()
    {
        fading = false;
        source.Stop();
    }

    void Update()
    {
        if (!fading)
        {
            return;
        }

        float step = Config.inst.CROSSFADE_DURATION > 0 ? volume * Time.unscaledDeltaTime / Config.inst.CROSSFADE_DURATION : volume;
        if (source.volume < targetVolume)
        {
            source.volume = Mathf.Min(targetVolume, source.volume + step);
        }
        else
        {
            source.volume = Mathf.Max(targetVolume, source.volume - step);
        }

        if (source.volume == targetVolume)
        {
            fading = false;
            if (targetVolume == 0f)
            {
                source.Stop();
            }
        }
    }
}
