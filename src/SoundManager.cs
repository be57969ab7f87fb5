/*
 * Plays one-shot effects and background themes through a single AudioSource, gated by Model's
 * sound and music flags. Awake builds a map from key to clip with a base volume per clip, scales
 * the theme volumes, selects the first theme without playing it and unpauses the listener. play
 * looks clips up by the string constants, while the two match methods pick clips so that
 * consecutive sounds vary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour {

    public const string MUSIC = "currentTheme";
    public const string CLICK = "click";
    public const string DIALOG_OPEN = "dialog_open";
    public const string DIALOG_CLOSE = "dialog_close";
    public const string ROUND_OVER = "round_over";
    public const string ROUND_OVER_POSITIVE = "round_over_positive";
    public const string RUBY_CONSUMPTION = "ruby_consumption";
    public const string RUBY_SPEND = "ruby_spend";
    public const string RUBY_NOT_ENOUGH = "ruby_not_enough";
    public const string ITEM_PURCHASE = "item_purchase";
    public const string CHOP_LOOSE = "chop_loose";

    public List<AudioClip> perfectMatches;
    public List<AudioClip> stoneMatches;
    public List<FadeSound> themes;
    public FadeSound currentTheme;

    public AudioClip click;
    public AudioClip dialogOpen;
    public AudioClip dialogClose;
    public AudioClip roundOver;
    public AudioClip roundOverPositive;
    public AudioClip rubyConsumption;
    public AudioClip rubySpend;
    public AudioClip rubyNotEnough;
    public AudioClip chopLoose;
    
    public static SoundManager inst;

    /// <summary>
    /// Pairs a clip with its base volume; play multiplies this by the caller's volume.
    /// </summary>
    private struct AudioAndVolume
    {
        public AudioClip audio;
        public float volume;

        public AudioAndVolume(AudioClip a, float v = 1)
        {
            audio = a;
            volume = v;
        }
    }

    AudioSource source;
    Dictionary<string, AudioAndVolume> soundsMap;
    int previousPerfectMatchStrength;
    int previousStoneMatchSoundIndex;


    void Awake()
    {
        // Only the first instance claims inst; a later one still builds its own map and theme
        // state.
        if (inst == null)
        {
            inst = this;
        }

        source = GetComponent<AudioSource>();

        soundsMap = new Dictionary<string, AudioAndVolume>{
            { CLICK, new AudioAndVolume(click, 0.8f) },
            { DIALOG_OPEN, new AudioAndVolume(dialogOpen, 0.5f) },
            { DIALOG_CLOSE, new AudioAndVolume(dialogClose, 0.5f) },
            { ROUND_OVER, new AudioAndVolume(roundOver, 1f) },
            { ROUND_OVER_POSITIVE, new AudioAndVolume(roundOverPositive, 1f) },
            { RUBY_CONSUMPTION, new AudioAndVolume(rubyConsumption, 0.8f) },
            { RUBY_SPEND, new AudioAndVolume(rubySpend, 1f) },
            { RUBY_NOT_ENOUGH, new AudioAndVolume(rubyNotEnough, 1f) },
            { CHOP_LOOSE, new AudioAndVolume(chopLoose, 0.8f) }
        };

        // Theme volumes are multiplied in place by Config's MAIN_THEME_VOLUME before the first
        // theme is chosen, e.g. 0.6 * 0.5 = 0.3.
        for (int i = 0; i < themes.Count; i++)
        {
            themes[i].volume *= Config.inst.MAIN_THEME_VOLUME;
        }
        this.changeTheme(false, 0);

        unmute();

        // Starting at the last index means the first overflowing perfect match picks its clip
        // relative to the top clip.
        previousPerfectMatchStrength = perfectMatches.Count - 1;
    }

    public void play(string key, float volume = 1f)
    {
        if (Model.inst.soundOn)
        {
            // The key must be in soundsMap; MUSIC and ITEM_PURCHASE are not, so while sound is on
            // they throw KeyNotFoundException.
            source.PlayOneShot(soundsMap[key].audio, volume * soundsMap[key].volume);
        }
    }

    public void playMusic()
    {
        if (Model.inst.musicOn)
        {
            currentTheme.FadeIn();
        }
    }

    public void stopMusic()
    {
        currentTheme.Stop();
    }

    public void playPerfectMatch(int strength)
    {
        if (Model.inst.soundOn) {
            float volume = 0.75f;
            // Strengths past the end of the list fold back onto its top clips. Random.Range(1, 5)
            // yields 1 to 4, so with 8 clips and a previous strength of 7, diff is 1 to 4 and
            // strength becomes 6 down to 3. With a previous strength of 5 the sum wraps modulo 5,
            // giving 4, 3, 7 or 6.
            if (strength >= perfectMatches.Count)
            {
                int diff = (perfectMatches.Count - 1 - previousPerfectMatchStrength + UnityEngine.Random.Range(1, 5)) % 5;
                strength = perfectMatches.Count - 1 - diff;
            }
            previousPerfectMatchStrength = strength;

            AudioClip sound = perfectMatches[strength];
            source.PlayOneShot(sound, volume);
        }
    }

    public void playSimpleMatch()
    {
        if (Model.inst.soundOn)
        {
            float volume = 0.8f;
            // The offset runs from 1 to Count-1, so the modulo never lands on the previous index.
            // For example, 4 clips, previous index 2 and offset 3 give 5 % 4 = 1. With one clip,
            // Range(1, 1) returns 1 and the index stays 0.
            int soundIndex = (previousStoneMatchSoundIndex + UnityEngine.Random.Range(1, stoneMatches.Count)) % stoneMatches.Count;
            AudioClip sound = stoneMatches[soundIndex];
            source.PlayOneShot(sound, volume);
            previousStoneMatchSoundIndex = soundIndex;
        }
    }

    public void changeTheme(bool play = true, int index = -1)
    {
        if (index == -1)
        {
            // IndexOf returns -1 for a null or unlisted current theme, so the default choice
            // becomes index 0.
            index = themes.IndexOf(currentTheme) + 1;
        }

        if (index >= themes.Count)
        {
            index = 0;
        }

        int timeSamples = 0;
        if (currentTheme != null)
        {
            // The playback position carries over, so the new theme continues from where the old
            // one was instead of restarting.
            timeSamples = currentTheme.source.timeSamples;
            currentTheme.FadeOut();
        }
        currentTheme = themes[index];
        currentTheme.source.timeSamples = timeSamples;
        if (play) playMusic();
    }


    public void mute()
    {
        // AudioListener.pause halts all audio in the scene, independent of the soundOn and musicOn
        // flags.
        AudioListener.pause = true;
    }

    public void unmute()
    {
        AudioListener.pause = false;
    }
}
