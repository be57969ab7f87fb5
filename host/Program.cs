/*
 * The start: loads the game's scene on the engine stand-in and plays it, one command a line on
 * standard input, printing what a player sees. See README for the options and commands.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Reads options that set the platform, language, network reachability, prefs file, random seed and
/// dev mode, builds the scene with Scene.Load, then turns each input line into game input or a
/// printout. Input commands advance the game themselves: Click fires pointer events and then one
/// frame, Tap clicks the last visible dialog or else presses the mouse key, and Wait plays frames
/// paced to real time. Visible is the shared view of what is on screen, and Tap, Click and
/// PrintScreen all read it; PrintWorld reads the game's managers directly.
/// </summary>
public static class Program
{
    // Objects whose being shown is the point: ticks, arrows, locks, borders and the like.
    static readonly HashSet<string> MARKS = new HashSet<string> { "On", "Off", "Image", "Arrow", "Exclamation", "Border", "Lock",
        "Google", "Default", "Android", "Ios", "RandomIcon", "Fade", "ProgressBar" };

    public static int Main(string[] args)
    {
        // Options that take a value consume the next argument with ++i, so such an option given
        // last throws, and Enum.Parse or int.Parse throw on a value they cannot read.
        bool dev = false;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--platform": Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[++i]); break;
                case "--language": Application.systemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), args[++i]); break;
                case "--offline": Application.internetReachability = NetworkReachability.NotReachable; break;
                case "--dev": dev = true; break;
                case "--prefs":
                    PlayerPrefs.UseFile(args[++i]);
                    // The prefs file's folder also becomes the persistent data path.
                    Application.persistentDataPath = Path.GetDirectoryName(Path.GetFullPath(args[i]));
                    break;
                case "--seed": UnityEngine.Random.InitState(int.Parse(args[++i])); break;
                // An unknown option stops with exit code 2 before anything is loaded.
                default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
            }
        }

        // Options are applied before loading so anything read while the scene loads already sees
        // them; Config.json is taken from the program's folder, not the working directory.
        Scene.Load(Path.Combine(AppContext.BaseDirectory, "Config.json"), dev);

        string line;
        bool quit = false;
        // The loop ends on the quit command, when the game asks to quit, or at end of input, and
        // Engine.Quit runs after all three.
        while (!quit && !Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped without an echo.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            // Splits at the first space only: "click Ball_010" gives command click and argument
            // Ball_010, and a bare command gets an empty argument.
            string[] words = line.Split(new[] { ' ' }, 2);
            string argument = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "tap": Tap(); break;
                case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), argument)); Engine.Frame(); break;
                case "click": Click(argument); break;
                // The invariant culture makes 0.5 parse the same under every system locale.
                case "wait": Wait(float.Parse(argument, System.Globalization.CultureInfo.InvariantCulture)); break;
                case "screen": PrintScreen(); break;
                case "world": PrintWorld(); break;
                case "focus": Engine.Focus(argument == "on"); Engine.Frame(); break;
                case "quit": quit = true; break;
                default: Console.WriteLine("unknown command: " + words[0]); break;
            }
        }
        Engine.Quit();
        return 0;
    }

    // Plays frames at a device's pace: one 1/60 s frame per 1/60 s of wall time.
    static void Wait(float seconds)
    {
        // With FRAME_TIME at 1/60 s, wait 0.5 plays 30 frames; zero or negative times play none.
        int frames = (int)Math.Round(seconds / Engine.FRAME_TIME);
        Stopwatch clock = Stopwatch.StartNew();
        for (int i = 1; i <= frames && !Engine.quitRequested; i++)
        {
            Engine.Frame();
            // Frame i is due i frame times after the start, so a slow frame is made up by shorter
            // sleeps later and frames are never dropped.
            int ahead = (int)(i * Engine.FRAME_TIME * 1000 - clock.ElapsedMilliseconds);
            if (ahead > 0) Thread.Sleep(ahead);
        }
    }

    // A tap on the game area; while a dialog is open the tap lands on its background instead.
    static void Tap()
    {
        // Visible lists objects depth first, so the last dialog found is taken as the top one;
        // Click then looks it up by name, so the first visible clickable object with that name
        // gets the tap.
        GameObject dialog = Visible().LastOrDefault(o => o.GetComponent<Dialog>() != null);
        if (dialog != null)
        {
            Click(dialog.name);
            return;
        }
        Engine.PressKey(KeyCode.Mouse0);
        Engine.Frame();
    }

    // Presses a visible button, panel or dialog as a finger would.
    static void Click(string name)
    {
        // Only objects that handle pointer clicks qualify, and the first match in Visible order
        // wins.
        GameObject target = Visible().FirstOrDefault(o => o.name == name && o.GetComponent<IPointerClickHandler>() != null);
        if (target == null)
        {
            Console.WriteLine("nothing to click: " + name);
            return;
        }
        // One event data object, with the target as the pressed object, is shared by the five
        // events fired in the order a real touch produces.
        PointerEventData e = new PointerEventData(EventSystem.current) { rawPointerPress = target, pointerPress = target };
        ExecuteEvents.Execute(target, e, ExecuteEvents.pointerEnterHandler);
        ExecuteEvents.Execute(target, e, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(target, e, ExecuteEvents.pointerUpHandler);
        ExecuteEvents.Execute(target, e, ExecuteEvents.pointerClickHandler);
        ExecuteEvents.Execute(target, e, ExecuteEvents.pointerExitHandler);
        Engine.Frame();
    }

    static IEnumerable<GameObject> Visible()
    {
        List<GameObject> list = new List<GameObject>();
        foreach (GameObject root in Engine.sceneObjects.Where(o => o.transform.parent == null)) Collect(root.transform, list);
        return list;
    }

    static void Collect(Transform t, List<GameObject> list)
    {
        // Only activeSelf is checked, but since an inactive object returns before its children are
        // visited, nothing under a hidden object is listed.
        if (!t.gameObject.activeSelf) return;
        list.Add(t.gameObject);
        foreach (Transform child in t) Collect(child, list);
    }

    // A path from the button or dialog the object belongs to, else its last three names.
    static string Label(Transform t)
    {
        string label = t.name;
        int depth = 0;
        // Checks at most four ancestors for a button or dialog; on a hit every name from the
        // parent up to it is prefixed, so Text under the Sounds button reads Sounds/Text.
        for (Transform up = t.parent; up != null && depth < 4; up = up.parent, depth++)
        {
            if (up.GetComponent<CustomButton>() != null || up.GetComponent<Dialog>() != null)
            {
                for (Transform p = t.parent; p != up.parent; p = p.parent) label = p.name + "/" + label;
                return label;
            }
        }
        // Otherwise at most two parents are prefixed, and only ones that have a parent themselves,
        // so a root is never named: C under B under root A gives B/C.
        for (int i = 0; i < 2 && t.parent != null && t.parent.parent != null; i++)
        {
            t = t.parent;
            label = t.name + "/" + label;
        }
        return label;
    }

    static void PrintScreen()
    {
        foreach (GameObject o in Visible())
        {
            Text text = o.GetComponent<Text>();
            // Disabled, empty or nearly transparent texts are skipped, and line breaks print as "
            // | " to keep one item per line.
            if (text != null && text.enabled && text.text != "" && text.color.a > 0.01f)
            {
                Console.WriteLine("  text " + Label(o.transform) + ": " + text.text.Replace("\n", " | "));
            }
            if (o.name == "ProgressBar")
            {
                // The bar's fill is read from its x scale: 0.374 prints 37%.
                Console.WriteLine("  bar " + Label(o.transform) + ": " + Mathf.RoundToInt(o.transform.localScale.x * 100) + "%");
            }
            else if (MARKS.Contains(o.name))
            {
                Console.WriteLine("  mark " + Label(o.transform));
            }
            // Buttons and dialogs print the bare name click expects; one object can print text,
            // mark and button lines together.
            if (o.GetComponent<CustomButton>() != null) Console.WriteLine("  button " + o.name);
            else if (o.GetComponent<Dialog>() != null) Console.WriteLine("  dialog " + o.name);
        }
    }

    static void PrintWorld()
    {
        // Needs GameManager.inst and UIManager.inst, so it only works once the scene is loaded.
        GameManager game = GameManager.inst;
        Camera camera = game.myCamera.GetComponent<Camera>();
        Console.WriteLine("  camera " + camera.transform.position + " size " + camera.orthographicSize.ToString("0.00"));
        PlatformsManager manager = game.platformsManager;
        for (int i = 0; i < manager.platforms.Count; i++)
        {
            GameObject p = manager.platforms[i];
            Console.WriteLine("  platform " + i + " " + p.transform.localPosition + " scale " + p.transform.localScale + " " + Skin(p)
                + (p.GetComponent<Platform>().freezed ? "" : " moving"));
        }
        if (manager.missedPlatform != null && manager.missedPlatform.activeSelf)
        {
            Console.WriteLine("  falling platform " + manager.missedPlatform.transform.localPosition + " scale " + manager.missedPlatform.transform.localScale);
        }
        // Falling pieces and crystals are recognised by the names their instances carry; crystals
        // print world position, the rest local.
        foreach (GameObject o in Engine.sceneObjects.Where(o => o.activeInHierarchy))
        {
            if (o.name == "PlatformPiece(Clone)")
            {
                Console.WriteLine("  falling piece " + o.transform.localPosition + " scale " + o.transform.localScale);
            }
            else if (o.name == "Crystal(Clone)")
            {
                Console.WriteLine("  crystal " + o.transform.position);
            }
        }
        ShopScreen shop = UIManager.inst.shopScreen;
        if (shop.gameObject.activeInHierarchy)
        {
            Console.WriteLine("  shop samples " + Skin(shop.sampleSphere) + " " + Skin(shop.samplePlatform));
        }
        if (game.sphereShell.activeInHierarchy)
        {
            Console.WriteLine("  ball " + game.sphereShell.transform.localPosition + " scale " + game.sphereShell.transform.localScale + " " + Skin(game.sphere));
        }
    }

    static string Skin(GameObject o)
    {
        // Strips the suffix Unity gives copied materials so a copy reports its source's name; an
        // object without a Renderer throws here.
        return o.GetComponent<Renderer>().sharedMaterial.name.Replace(" (Instance)", "");
    }
}
