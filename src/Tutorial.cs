/*
 * Tracks which tutorial steps are done as two parallel serialized lists, step keys and completion
 * flags, reached through a lazy singleton. stepCompleted and setStep find a step by the index of
 * its key, and setStep then saves through Model. getDataForSave and setDataFromSave round-trip the
 * lists as JSON, merging the saved flags into the defaults so that keys present on only one side
 * survive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Tutorial
{
    public const string SAVE_ID = "tutorial";

    // steps
    public const string  STEP_ENTER_GAME = "enter_game";
    public const string  STEP_FINISH_PRELOADER = "finish_preloader";
    public const string STEP_START = "start";
    public const string STEP_SPLIT = "split";
    public const string STEP_PERFECT = "perfect";
    public const string STEP_FAREWELL = "farewell";
    public const string STEP_GAIN = "gain";
    public const string STEP_GAIN_2 = "gain2";

    public const string STEP_GIFT_0 = "gift_0";
    public const string STEP_GIFT_1 = "gift_1";
    public const string STEP_GIFT_2 = "gift_2";

    public const string STEP_GIFT_TUTOR = "gift_tutor";

    public const string STEP_BALL_SKIN_TIER1 = "ball_skin_tier1";
    public const string STEP_BALL_SKIN_TIER2 = "ball_skin_tier2";
    public const string STEP_BALL_SKIN_TIER3 = "ball_skin_tier3";
    public const string STEP_BALL_SKIN_DEF = "ball_skin_tier_def";

    public const string STEP_PLATFORM_SKIN_TIER1 = "platform_skin_tier1";
    public const string STEP_PLATFORM_SKIN_TIER2 = "platform_skin_tier2";
    public const string STEP_PLATFORM_SKIN_TIER3 = "platform_skin_tier3";
    public const string STEP_PLATFORM_SKIN_DEF = "platform_skin_def";

    public const string STEP_BALL_SKIN_TUTOR = "ball_skin_tutor";
    public const string STEP_PLATFORM_SKIN_TUTOR = "platform_skin_tutor";

    public const string STEP_NOTIFICATIONS_PERMISSION = "notifications_permission";

    private static Tutorial instance;

    /// <summary>
    /// Private but serialized, so JsonUtility writes and reads it. Each key is paired with the flag
    /// at the same index in stepsStatus.
    /// </summary>
    [SerializeField]
    private List<string> stepsKeys = new List<string>
    {
        STEP_ENTER_GAME,
        STEP_FINISH_PRELOADER,
        STEP_START,
        STEP_SPLIT,
        STEP_PERFECT,
        STEP_FAREWELL,
        STEP_GAIN,
        STEP_GAIN_2,
        STEP_GIFT_0,
        STEP_GIFT_1,
        STEP_GIFT_2,
        STEP_BALL_SKIN_TIER1,
        STEP_BALL_SKIN_TIER2,
        STEP_BALL_SKIN_TIER3,
        STEP_BALL_SKIN_DEF,
        STEP_PLATFORM_SKIN_TIER1,
        STEP_PLATFORM_SKIN_TIER2,
        STEP_PLATFORM_SKIN_TIER3,
        STEP_PLATFORM_SKIN_DEF,
        STEP_BALL_SKIN_TUTOR,
        STEP_PLATFORM_SKIN_TUTOR,
        STEP_GIFT_TUTOR,
        STEP_NOTIFICATIONS_PERMISSION
    };
    /// <summary>
    /// Must hold one flag per key, 23 here, all starting false; a new step means appending to both
    /// lists.
    /// </summary>
    [SerializeField]
    private List<bool> stepsStatus = new List<bool>
    {
        false, false, false, false, false, false, false, false, false, false, false, false, false, false, false,
        false, false, false, false, false, false, false, false
    };

    public bool stepCompleted (string step)
    {
        // An unknown key gives index -1, and the list indexer then throws
        // ArgumentOutOfRangeException.
        return stepsStatus[stepsKeys.IndexOf(step)];
    }

    public void setStep(string step, bool value = true)
    {
        stepsStatus[stepsKeys.IndexOf(step)] = value;
        // Every call triggers a save, even when the flag already had this value.
        Model.inst.saveData();
    }

    public static Tutorial inst
    {
        get
        {
            if (instance == null)
            {
                instance = new Tutorial();
            }
            return instance;
        }
    }

    public string getDataForSave()
    {
        // Serializes the singleton instance, with both lists, into JSON.
        return JsonUtility.ToJson(instance);
    }

    public void setDataFromSave(string data)
    {
        Tutorial tutorialFromSave = JsonUtility.FromJson<Tutorial>(data);
        // Walks the saved keys: known keys overwrite their current flag, unknown keys are appended
        // together with their flag, and steps missing from the save keep their current flag. For
        // example, a save holding only start=true marks start as done and leaves the other 22
        // unchanged.
        for (int i = 0; i < tutorialFromSave.stepsKeys.Count; i++)
        {
            int index = this.stepsKeys.IndexOf(tutorialFromSave.stepsKeys[i]);
            if (index == -1)
            {
                this.stepsKeys.Add(tutorialFromSave.stepsKeys[i]);
                this.stepsStatus.Add(tutorialFromSave.stepsStatus[i]);
            }else
            {
                this.stepsStatus[index] = tutorialFromSave.stepsStatus[i];
            }
        }
    }
}
