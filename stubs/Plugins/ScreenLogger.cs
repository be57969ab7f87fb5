/* Stand-in for AClockworkBerry.ScreenLogger (used by src/SettingsScreen.cs): collects log messages
 * from the moment it exists and, while ShowLog is on, shows the last ones on screen in a Text. */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AClockworkBerry
{
    public class ScreenLogger : MonoBehaviour
    {
        const int MaxLines = 15;

        static ScreenLogger instance;

        public bool ShowLog;

        readonly Queue<string> lines = new Queue<string>();
        Text output;

        // Created on first access, listening to the log at once.
        public static ScreenLogger Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("ScreenLogger").AddComponent<ScreenLogger>();
                    instance.output = instance.gameObject.AddComponent<Text>();
                    instance.output.text = "";
                    Application.logMessageReceived += instance.HandleLog;
                }
                return instance;
            }
        }

        void HandleLog(string condition, string stackTrace, LogType type)
        {
            // Marks warnings and errors, unless the message already names its type.
            string prefix = type + ": ";
            bool marked = type == LogType.Log || condition.StartsWith(prefix);
            lines.Enqueue(marked ? condition : prefix + condition);
            while (lines.Count > MaxLines)
            {
                lines.Dequeue();
            }
        }

        void Update()
        {
            if (output == null)
            {
                return;
            }
            string shown = ShowLog ? string.Join("\n", lines) : "";
            if (output.text != shown)
            {
                output.text = shown;
            }
        }
    }
}
