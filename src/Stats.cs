/*
 * Wraps Unity Analytics custom events behind a lazily created singleton, with string constants for
 * event names and parameter keys. sendUnityCustomEvent adds the rounds-played count and the game
 * time from Model to the caller's dictionary, logs every pair, and then sends the event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class Stats
{
    public const string TUTOR_STEP = "tutor_step";

    public const string STEP = "step";
    public const string EXACT_STEP = "exact_step";
    public const string ROUND_COMPLETED = "round_completed";
    public const string ROUNDS_PLAYED = "rounds_played";
    public const string SCORE = "score";
    public const string BEST_SCORE = "best_score";
    public const string PERFECT_MATHCES = "perfect_mathces";
    public const string PLATFORM_GAINS = "platform_gains";
    public const string DURATION = "duration";


    public const string BUTTON_CLICK = "button_click";
    public const string BUTTON = "button";

    public const string SOUND = "sound";
    public const string MUSIC = "music";

    public const string GAME_SERVICES = "game_services";

    public const string QUESTION = "question";

    public const string TWITTER = "twitter";
    public const string SHARE = "share";

    public const string SHOP = "shop";
    public const string STATE = "state";

    public const string TROPHY_BUTTON = "trophy_button";
    public const string LEADERBOARD = "leaderboard";
    public const string ACHIEVEMENTS = "achievements";


    public const string SKIN_SELECTED = "skin_selected";
    public const string SKIN_UNLOCKED = "skin_unlocked";
    public const string TYPE = "type";
    public const string PLATFORM = "platform";
    public const string BALL = "ball";
    public const string SKIN_ID = "skin_id";

    public const string NO_ADS_PURCHASED = "no_ads_purchased";
    public const string NO_ADS_CLICKED = "no_ads_clicked";
    public const string RESTORE_PURCHASES = "restore_purchases";

    public const string LANGUAGE_BUTTON = "language_button";
    public const string LANGUAGE_ID = "language_id";

    public const string SETTINGS = "settings";


    public const string GAME_TIME = "game_time";

    public const string RATE = "rate";

    public const string REVIVE_USED = "revive_used";
    public const string HIGH_SCORED = "high_scored";

    public const string RV_SHOW = "rv_show";
    public const string RV_CLICK = "rv_click";
    public const string RV_COMPLETE = "rv_complete";
    public const string RV_SKIP = "rv_skip";

    public const string INTERSTITIA_SHOW = "interstitial_show";

    public const string PLATFORM_SKIN_BUTTON = "platform_skin_button";
    public const string BALL_SKIN_BUTTON = "ball_skin_button";

    public const string GIFT_BUTTON = "gift";
    public const string GIFT_CLAIM = "gift_claim";

    private static Stats instance;
    /// <summary>
    /// Created on first access; as a plain class rather than a MonoBehaviour, it needs no scene
    /// object.
    /// </summary>
    public static Stats inst
    {
        get
        {
            if (instance == null)
            {
                instance = new Stats();
            }
            return instance;
        }
    }
    public void sendUnityCustomEvent(string key, Dictionary<string, object> data)
    {
        // Add changes the caller's dictionary and throws ArgumentException if it already holds
        // rounds_played or game_time, so each call needs a fresh dictionary.
        data.Add(Stats.ROUNDS_PLAYED, Model.inst.gamesPlayed);
        // The cast applies before the division, so the integer division truncates: 12345 becomes
        // 12.
        data.Add(Stats.GAME_TIME, (int)Model.inst.updateSaveAndReturnGameTime() / 1000);

        // The log line lists each pair as "key: value; " inside braces, e.g. "CustomLog:
        // no_ads_purchased, params: {rounds_played: 3; game_time: 12; }".
        string log = "CustomLog: " + key + ", params: {";
        foreach (KeyValuePair<string, object> item in data)
        {
            log += item.Key + ": " + item.Value + "; ";
        }
        log += "}";
        Debug.Log(log);

        // Analytics.CustomEvent receives the same dictionary, including the two added keys.
        Analytics.CustomEvent(key, data);
    }
    
}
