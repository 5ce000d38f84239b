// The start: a console host for the game's scripts. It does the engine's host part: builds the
// scenes (Scenes.cs), runs frames, and turns typed commands, one a line, into the player's touches,
// keys, tilt and triggers. The README lists the commands.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reads standard input a line at a time until it ends, and hands each line to Execute, so a script
/// of commands drives a whole session.
/// </summary>
public static class Program
{
    /// <summary>
    /// Seconds of game time per frame: wait turns seconds into a count of these steps, so "wait 1"
    /// runs 50 frames.
    /// </summary>
    public const float FrameLength = 0.02f;

    public static void Main()
    {
        Start();
        for (string line; (line = Console.ReadLine()) != null;) Execute(line);
    }

    /// <summary>A fresh engine with empty PlayerPrefs, in scene 0 as the game starts.</summary>
    public static void Start()
    {
        Host.Reset();
        Screen.width = 800;
        Screen.height = 600;
        // The scene builder is assigned before the first LoadScene, so that load can use
        // Scenes.Build.
        Host.BuildScene = Scenes.Build;
        Host.LoadScene(0);
    }

    public static void Execute(string line)
    {
        // Words are split on spaces with empty entries dropped, so a blank or all-space line gives
        // no words and is ignored.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        try
        {
            switch (words[0])
            {
                case "scene": Host.LoadScene(int.Parse(words[1])); break;
                case "wait":
                    // The seconds are rounded to whole frames, so a negative value or one under
                    // half a frame runs no frames.
                    for (int i = (int)Math.Round(Number(words[1]) / FrameLength); i > 0; i--) Host.Frame(FrameLength);
                    break;
                // Any words after the method name are parsed as integers and boxed for the
                // reflective call; a non-integer word throws FormatException, which is reported
                // below.
                case "click": Click(words[1], words.Skip(2).Select(w => (object)int.Parse(w)).ToArray()); break;
                case "key": Host.Press(Enum.Parse<KeyCode>(words[1])); break;
                // Only the x axis of the acceleration is set; y and z stay zero.
                case "tilt": Input.acceleration = new Vector3(Number(words[1]), 0, 0); break;
                case "pref": PlayerPrefs.SetInt(words[1], int.Parse(words[2])); break;
                case "enter":
                    // If no object has the Player tag, the null result throws
                    // NullReferenceException, which is reported below.
                    Host.Send(Find("TrailerZone"), "OnTriggerEnter", GameObject.FindWithTag("Player").GetComponent<Collider>());
                    break;
                case "show": Show(); break;
                case "inspect": Inspect(words[1]); break;
                default: Console.WriteLine("unknown command: " + line); break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is NullReferenceException)
        {
            // Only these exception types are reported; any other escapes Execute and ends the loop
            // in Main.
            Console.WriteLine($"cannot run '{line}': {e.Message}");
        }
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same on every system locale.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>A scene object by name, active or not.</summary>
    public static GameObject Find(string name) => Host.Scene.FirstOrDefault(g => g.name == name);

    // A UI button press: the public method of that name on the scene's script that has it.
    static void Click(string method, object[] args)
    {
        // Scripts are searched in scene order, and the first one with a matching method wins even
        // if a later script has one too; a throw inside that method is logged and does not stop
        // the run.
        foreach (var b in Host.Scene.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<MonoBehaviour>()))
        {
            var m = b.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance);
            // Methods are matched by name and argument count only, so a parameter of the wrong
            // type makes Invoke throw an ArgumentException, which Execute reports.
            if (m == null || m.GetParameters().Length != args.Length) continue;
            try { m.Invoke(b, args); }
            catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
            return;
        }
        Console.WriteLine("no button calls " + method);
    }

    static void Show()
    {
        Console.WriteLine($"scene {Application.loadedLevel}, time {Time.time:0.00}, time scale {Time.timeScale}, volume {AudioListener.volume}, pause {AudioListener.pause}");
        foreach (var root in Host.Scene.Where(g => g.transform.parent == null)) ShowObject(root, "");
        foreach (var (position, image) in Host.Draws) Console.WriteLine($"GUI {image.name} at {position}");
        var axis = CnControls.CnInputManager.GetVirtualAxis("Horizontal");
        Console.WriteLine("axis Horizontal: " + (axis == null ? "not registered" : axis.Value.ToString(CultureInfo.InvariantCulture)));
        Console.WriteLine("prefs: " + string.Join(" ", Host.Prefs.OrderBy(p => p.Key).Select(p => p.Key + "=" + p.Value)));
    }

    // An active object with what a player sees or hears of it, then its children.
    static void ShowObject(GameObject g, string indent)
    {
        // An inactive object is skipped together with its whole subtree.
        if (!g.activeSelf) return;
        // Components with nothing to show map to null, and those entries are dropped when the line
        // is printed.
        var seen = g.GetComponents<Component>().Select(c => c switch
        {
            Text t => $"text \"{t.text}\"",
            Image i => "image " + (i.color == Color.green ? "green" : i.color == Color.white ? "white" : i.color.ToString()),
            AudioSource s when s.isPlaying => "playing " + s.clip.name + (s.loop ? " (loop)" : ""),
            Animator a when a.enabled => "animating",
            _ => null,
        }).ToList();
        var t = g.transform;
        // Zero vectors are left out, so objects at the origin print without position or rotation.
        if (!t.position.Equals(default(Vector3))) seen.Add("at " + t.position);
        if (!t.localPosition.Equals(default(Vector3))) seen.Add("local " + t.localPosition);
        if (!t.eulerAngles.Equals(default(Vector3))) seen.Add("rotation " + t.eulerAngles);
        Console.WriteLine(indent + g.name + string.Concat(seen.Where(x => x != null).Select(x => " | " + x)));
        foreach (Transform child in t) ShowObject(child.gameObject, indent + "  ");
    }

    // The public fields of the object's scripts, as the engine's inspector shows them.
    static void Inspect(string name)
    {
        // Find also returns inactive objects, so their fields can be inspected too.
        var g = Find(name);
        if (g == null) { Console.WriteLine("no object " + name); return; }
        foreach (var b in g.GetComponents<MonoBehaviour>())
            foreach (var f in b.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.DeclaringType.Namespace != "UnityEngine"))
                Console.WriteLine($"{b.GetType().Name}.{f.Name} = {Format(f.GetValue(b))}");
    }

    /// <summary>
    /// Arrays are formatted element by element, recursively; Unity objects print their name, or
    /// null when their bool test is false; any other value is converted with invariant culture.
    /// </summary>
    static string Format(object value) => value switch
    {
        Array a => "[" + string.Join(", ", a.Cast<object>().Select(Format)) + "]",
        UnityEngine.Object o => o ? o.name : "null",
        null => "null",
        _ => Convert.ToString(value, CultureInfo.InvariantCulture),
    };
}
