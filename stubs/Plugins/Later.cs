/* Not a stand-in itself: the plug-in stand-ins' way to answer later, as the real services do,
 * on a hidden object that the engine updates every frame (the sign-in, the store). */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class Later : MonoBehaviour
{
    static Later runner;
    readonly List<KeyValuePair<float, Action>> calls = new List<KeyValuePair<float, Action>>();

    // Calls back at the first update once the given game time has passed.
    public static void Call(float seconds, Action callback)
    {
        if (runner == null)
        {
            runner = new GameObject("~Later").AddComponent<Later>();
        }
        runner.calls.Add(new KeyValuePair<float, Action>(Time.time + seconds, callback));
    }

    void Update()
    {
        foreach (KeyValuePair<float, Action> call in calls.ToArray())
        {
            if (call.Key <= Time.time)
            {
                calls.Remove(call);
                call.Value();
            }
        }
    }
}
