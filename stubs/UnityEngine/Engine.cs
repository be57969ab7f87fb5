/*
 * Stand-in for the engine's player loop, driven by the host: a loaded scene gets every Awake (with
 * its OnEnable) in order, Start runs before a behaviour's first Update, activation runs pending
 * Awake/OnEnable, deactivation stops coroutines. Each frame is a fixed 1/60 s step scaled by
 * Time.timeScale: Start, Update, due coroutines and Invokes, plain falling rigidbodies, then the
 * coroutines waiting for the end of the frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FRAME_TIME = 1f / 60f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static int suspended;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool pointerOverUI;

        public static bool quitRequested { get; internal set; }

        public static IEnumerable<GameObject> sceneObjects
        {
            get { return objects.Where(o => !o.isAsset).ToList(); }
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        // Objects built between BeginLoad and EndLoad form the scene the engine loads.
        public static void BeginLoad() { suspended++; }

        public static void EndLoad()
        {
            suspended--;
            foreach (MonoBehaviour b in behaviours.ToList()) Wake(b);
        }

        // Turns a built hierarchy into an asset: a prefab that only Instantiate brings to life.
        public static void MakePrefab(GameObject go)
        {
            go.isAsset = true;
            foreach (Transform child in go.transform.children) MakePrefab(child.gameObject);
        }

        static bool IsLive(Component c)
        {
            return !c.gameObject.isAsset && c.gameObject.activeInHierarchy;
        }

        static void Wake(MonoBehaviour b)
        {
            if (!IsLive(b)) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.enabledCalled && IsLive(b))
            {
                b.enabledCalled = true;
                Call(b, "OnEnable");
            }
        }

        internal static void OnComponentAdded(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null) return;
            behaviours.Add(b);
            if (suspended == 0) Wake(b);
        }

        internal static void OnInstantiated(GameObject clone)
        {
            foreach (MonoBehaviour b in Subtree(clone)) Wake(b);
        }

        internal static void OnActiveChanged(GameObject go, bool nowActive)
        {
            if (suspended > 0 || go.isAsset) return;
            foreach (MonoBehaviour b in Subtree(go))
            {
                if (nowActive)
                {
                    Wake(b);
                }
                else if (b.enabledCalled && !b.gameObject.activeInHierarchy)
                {
                    b.enabledCalled = false;
                    b.StopAllCoroutines();
                    Call(b, "OnDisable");
                }
            }
        }

        static List<MonoBehaviour> Subtree(GameObject go)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            Collect(go, list);
            return list;
        }

        static void Collect(GameObject go, List<MonoBehaviour> list)
        {
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
            }
            foreach (Transform child in go.transform.children.ToList()) Collect(child.gameObject, list);
        }

        // Calls a message method by name, as the engine does, logging what it throws.
        static void Call(MonoBehaviour b, string method, params object[] args)
        {
            MethodInfo m = Find(b.GetType(), method, args.Length);
            if (m == null) return;
            try
            {
                m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                // An exception thrown by a message method is logged as LogType.Error with an
                // "Error: " prefix, while Unity logs it as LogType.Exception.
                Debug.LogError(e.InnerException.ToString());
            }
        }

        static MethodInfo Find(Type type, string method, int argCount)
        {
            string key = type.FullName + "." + method;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == argCount);
            }
            methods[key] = found;
            return found;
        }

        // Plays one frame.
        public static void Frame()
        {
            // Every frame is exactly FRAME_TIME whatever Application.targetFrameRate says, while
            // Unity measures the time each frame took; for example, timeScale 0.5 gives deltaTime
            // 1/120 s, so Time.time gains 0.5 s per 60 frames.
            Time.unscaledDeltaTime = FRAME_TIME;
            Time.deltaTime = FRAME_TIME * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;

            List<MonoBehaviour> live = behaviours.Where(b => b.awoken && b.enabled && IsLive(b)).ToList();
            foreach (MonoBehaviour b in live)
            {
                if (!b.started && IsLive(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in live)
            {
                if (b.enabled && IsLive(b)) Call(b, "Update");
            }
            foreach (MonoBehaviour b in live)
            {
                foreach (Coroutine c in b.coroutines.ToList())
                {
                    if (!c.atEndOfFrame && c.resumeFrame <= Time.frameCount && c.resumeTime <= Time.time) Step(c);
                }
            }
            foreach (MonoBehaviour b in behaviours.ToList())
            {
                foreach (KeyValuePair<string, float> invoke in b.invokes.ToList())
                {
                    if (invoke.Value <= Time.time && b.invokes.Remove(invoke.Key)) Call(b, invoke.Key);
                }
            }
            // Rigidbodies move once per frame by the scaled step, after Update, and neither
            // FixedUpdate nor LateUpdate is ever called, while Unity steps physics in fixed steps
            // before Update.
            foreach (GameObject go in objects.ToList())
            {
                Rigidbody body = go.GetComponent<Rigidbody>();
                if (body != null && !go.isAsset && go.activeInHierarchy) body.Simulate(Time.deltaTime);
            }
            foreach (MonoBehaviour b in behaviours.ToList())
            {
                foreach (Coroutine c in b.coroutines.ToList())
                {
                    if (c.atEndOfFrame) Step(c);
                }
            }
            keysDown.Clear();
            pointerOverUI = false;
        }

        internal static void Step(Coroutine c)
        {
            if (c.done) return;
            c.atEndOfFrame = false;
            c.resumeTime = 0;
            c.resumeFrame = Time.frameCount + 1;
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                more = false;
            }
            if (!more)
            {
                c.done = true;
                c.owner.coroutines.Remove(c);
                return;
            }
            object current = c.routine.Current;
            // Any other yielded value, a nested Coroutine or null alike, resumes on the next
            // frame, while Unity waits for a yielded Coroutine to finish.
            if (current is WaitForSeconds) c.resumeTime = Time.time + ((WaitForSeconds)current).seconds;
            else if (current is WaitForEndOfFrame) c.atEndOfFrame = true;
        }

        public static void PressKey(KeyCode key, bool overUI = false)
        {
            keysDown.Add(key);
            pointerOverUI = overUI;
        }

        public static void Focus(bool hasFocus)
        {
            foreach (MonoBehaviour b in behaviours.Where(b => b.awoken && IsLive(b)).ToList()) Call(b, "OnApplicationFocus", hasFocus);
        }

        public static void Quit()
        {
            foreach (MonoBehaviour b in behaviours.Where(b => b.awoken && IsLive(b)).ToList()) Call(b, "OnApplicationQuit");
        }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static float unscaledDeltaTime;
        public static float timeScale = 1f;
        public static int frameCount;
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
        S = 115,
        Mouse0 = 323
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        public static bool multiTouchEnabled = true;

        // The host plays a mouse: a tap is a Mouse0 press at the middle of the screen.
        public static Vector3 mousePosition { get { return new Vector3(Screen.width / 2, Screen.height / 2, 0); } }

        /// <summary>
        /// There is never a touch here, so input reaches the game only as keys given to PressKey,
        /// which GetKeyDown reports until the next Frame ends.
        /// </summary>
        public static Touch[] touches { get { return new Touch[0]; } }

        public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
    }

    public static class Screen
    {
        /// <summary>
        /// These are plain fields the host may set, while in Unity they are read-only properties of
        /// the real display.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
        public static float dpi = 420;
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian,
        SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese,
        ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string productName = "Game";
        public static string persistentDataPath = ".";
        public static int targetFrameRate = -1;

        public static void OpenURL(string url)
        {
            Console.WriteLine("[app] open url: " + url);
        }

        /// <summary>
        /// Only prints and sets Engine.quitRequested: play goes on and no OnApplicationQuit is sent
        /// until the host calls Engine.Quit, while Unity's Quit ends the player and sends it.
        /// </summary>
        public static void Quit()
        {
            Console.WriteLine("[app] quit");
            Engine.quitRequested = true;
        }

        internal static void Log(string message, LogType type)
        {
            Console.WriteLine(message);
            // Handlers always get an empty stack trace, while Unity can pass one.
            if (logMessageReceived != null) logMessageReceived(message, "", type);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Application.Log(message + "", LogType.Log); }
        /// <summary>
        /// Warnings and errors carry "Warning: " or "Error: " in the message text itself, which
        /// Unity's Debug does not add, so logMessageReceived handlers see that prefix.
        /// </summary>
        public static void LogWarning(object message) { Application.Log("Warning: " + message, LogType.Warning); }
        public static void LogError(object message) { Application.Log("Error: " + message, LogType.Error); }
    }

    // Off-device there is no Java: every call throws, as it does in the editor.
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className) { throw new Exception("AndroidJavaObject: no Java VM here (" + className + ")"); }

        public T GetStatic<T>(string fieldName) { throw new Exception("no Java VM here"); }

        public T Call<T>(string methodName, params object[] args) { throw new Exception("no Java VM here"); }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public readonly string tooltip;

        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public readonly float height;

        public SpaceAttribute(float height) { this.height = height; }
    }
}
