// The start: does the engine's part for the game's scripts. It builds the scene, steps frames and
// turns typed commands (one a line on standard input) into what a player would do.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reads paired options, builds the scene, then reads one command per line from standard input and
/// turns each into input events and fixed-length frames, printing a text view of the screen on
/// request.
/// </summary>
public static class Program
{
    /// <summary>
    /// Every step passes this as its time delta, so 30 frames advance game time by exactly one
    /// second however long they take to run.
    /// </summary>
    public const float FrameTime = 1.0f / 30.0f;

    public static int Main(string[] args)
    {
        // Both are set so that parsing and formatting that name no culture, such as int.Parse in
        // Run, read "0.5" the same way on a machine whose culture uses a decimal comma.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Options come in name and value pairs. A final option with no value is ignored because i
        // + 1 must be in range. An unknown name ends the program with exit code 2 before the scene
        // exists.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--prefs": Scene.PrefsFile = args[i + 1]; break;
                case "--data": Scene.DataFolder = args[i + 1]; break;
                case "--locale": Scene.Locale = args[i + 1]; break;
                default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
            }
        }

        // Start runs only after every option is stored, so the options are already in Scene's
        // fields when it runs.
        Scene.Start();
        Console.WriteLine("Ready: frames N | call OBJECT METHOD [ARG] | key KEY | swipe left|right|up|down | tap [X Y] | drag X1 Y1 X2 Y2 | show | platform NAME | offline | online | pause | resume | quit");

        string line;
        // The loop ends when the engine requests quit, when input ends (ReadLine gives null) or on
        // the line quit. Blank lines and lines starting with # are skipped without an echo.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            // Echoing each command first keeps the output readable as a transcript, with every
            // result under the line that caused it.
            Console.WriteLine("> " + line);
            if (line == "quit")
                break;
            // Only bad numbers, unknown names (Enum.Parse and the explicit throws give
            // ArgumentException) and missing words (IndexOutOfRangeException from w[N]) are
            // printed with a leading "?" and the loop continues. Any other exception leaves Main.
            try
            {
                Run(line);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("? " + e.Message);
            }
        }
        return 0;
    }

    public static void Run(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w[0])
        {
            case "frames": Frames(int.Parse(w[1])); break;
            // Every word after the method name is joined back with single spaces into one
            // argument, so "call Menu Open a  b" passes "a b". With no extra words the argument is
            // null.
            case "call": Call(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null); break;
            case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); break;
            case "swipe": Swipe(w[1]); break;
            case "tap": Tap(w.Length > 2 ? new Vector2(Number(w[1]), Number(w[2])) : Centre); break;
            case "drag": Drag(new Vector2(Number(w[1]), Number(w[2])), new Vector2(Number(w[3]), Number(w[4]))); break;
            case "show": Show(); break;
            case "platform": Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), w[1], true); break;
            case "offline": Application.internetReachability = NetworkReachability.NotReachable; break;
            case "online": Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; break;
            case "pause": Engine.SendApplicationPause(true); Frames(1); break;
            case "resume": Engine.SendApplicationPause(false); Frames(1); break;
            default: throw new ArgumentException("unknown command " + w[0]);
        }
    }

    static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static Vector2 Centre
    {
        get { return new Vector2(Screen.width * 0.5f, Screen.height * 0.5f); }
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count && !Engine.QuitRequested; i++)
            Engine.Step(FrameTime);
    }

    // What a UI button or an animation event does: the message to every component of the object.
    public static void Call(string path, string method, string arg)
    {
        GameObject target = Find(path);
        if (target == null)
            throw new ArgumentException("no active object " + path);
        target.SendMessage(method, arg);
        Frames(1);
    }

    public static void Key(KeyCode key)
    {
        // The key is held for exactly one frame and released for the next, so a script sees one
        // press and one release, and each key costs two frames.
        Input.SetKey(key, true);
        Frames(1);
        Input.SetKey(key, false);
        Frames(1);
    }

    public static void Swipe(string direction)
    {
        Vector2 step;
        switch (direction)
        {
            case "left": step = new Vector2(-1, 0); break;
            case "right": step = new Vector2(1, 0); break;
            case "up": step = new Vector2(0, 1); break;
            case "down": step = new Vector2(0, -1); break;
            default: throw new ArgumentException("swipe left|right|up|down");
        }
        // The drag always starts at the centre and covers 30% of the screen height in every
        // direction, with up as positive y. On a 1280 by 720 screen, "swipe left" drags from (640,
        // 360) to (424, 360).
        Drag(Centre, Centre + step * (Screen.height * 0.3f));
    }

    public static void Tap(Vector2 at)
    {
        Input.SetMouse(0, true, at);
        Frames(1);
        Input.SetMouse(0, false, at);
        Frames(1);
    }

    // A finger pressed at `from`, moved to `to` over four frames, then lifted.
    public static void Drag(Vector2 from, Vector2 to)
    {
        Input.SetMouse(0, true, from);
        Frames(1);
        // The finger moves in linear quarter steps. From (0, 0) to (100, 0) it is at 25, 50, 75
        // and 100, so a drag takes six frames counting the press and the release.
        for (int i = 1; i <= 4; i++)
        {
            Input.SetMouse(0, true, from + (to - from) * (i / 4.0f));
            Frames(1);
        }
        Input.SetMouse(0, false, to);
        Frames(1);
    }

    // An active object by name or by its path from the root (a/b/c); NAME#N is the Nth of that
    // name. A copy's "(Clone)" may be left out.
    public static GameObject Find(string path)
    {
        int nth = 1;
        int hash = path.LastIndexOf('#');
        // Only the last # splits off a count, and a # at index 0 stays part of the name. A
        // non-numeric count throws FormatException. Because Skip ignores negative counts, #0 finds
        // the same object as #1.
        if (hash > 0)
        {
            nth = int.Parse(path.Substring(hash + 1));
            path = path.Substring(0, hash);
        }
        string[] parts = path.Split('/');
        IEnumerable<GameObject> found;
        if (parts.Length == 1)
        {
            found = Engine.Roots.SelectMany(Descendants).Where(o => Matches(o, parts[0]));
        }
        else
        {
            // The first part must name a root, and each further part must name a direct child of
            // the previous match. The query is lazy, so it relies on each foreach iteration
            // capturing its own part.
            found = Engine.Roots.Where(o => Matches(o, parts[0]));
            foreach (string part in parts.Skip(1))
                found = found.SelectMany(o => Children(o)).Where(o => Matches(o, part));
        }
        // Inactive matches are dropped before counting, so Menu#2 is the second active Menu, in
        // root order and parents before children.
        return found.Where(o => o.activeInHierarchy).Skip(nth - 1).FirstOrDefault();
    }

    static bool Matches(GameObject o, string name)
    {
        return o.name == name || o.name == name + "(Clone)";
    }

    static IEnumerable<GameObject> Children(GameObject o)
    {
        foreach (Transform child in o.transform)
            yield return child.gameObject;
    }

    static IEnumerable<GameObject> Descendants(GameObject o)
    {
        yield return o;
        foreach (GameObject child in Children(o))
        {
            foreach (GameObject d in Descendants(child))
                yield return d;
        }
    }

    public static string PathOf(GameObject o)
    {
        string path = o.name;
        for (Transform t = o.transform.parent; t != null; t = t.parent)
            path = t.name + "/" + path;
        return path;
    }

    // The screen as text: the active screens and popups, then each active text with its path,
    // then what isn't text: the run, the toy viewer's model or images and the bars' fills.
    public static void Show()
    {
        Console.Write(ShowText());
    }

    public static string ShowText()
    {
        var sb = new System.Text.StringBuilder();
        GameObject ui = Scene.UI;
        sb.Append("Screens: ").Append(string.Join(", ", Children(ui).Where(o => o.activeSelf).Select(o => o.name))).Append('\n');
        foreach (GameObject root in Engine.Roots)
        {
            foreach (Text text in root.GetComponentsInChildren<Text>())
            {
                if (text.text.Length > 0)
                    sb.Append(PathOf(text.gameObject)).Append(": ").Append(text.text.Replace("\n", " | ")).Append('\n');
            }
        }
        GameEndlessRunner runner = UnityEngine.Object.FindObjectOfType<GameEndlessRunner>();
        if (runner != null && runner.player != null)
        {
            Vector3 at = runner.player.movement.position;
            sb.Append(FormattableString.Invariant($"Player: lane {runner.player.lane}, height {at.y:0.##}, distance {runner.player.totalDistance:0.#}\n"));
            sb.Append("Camera: ").Append(runner.followCamera.transform.position).Append('\n');
            // The boss lane reverses the track's x placement. With a lane width of 2, an offset
            // (boss x plus player x) of 2 gives round(0) = lane 0, an offset of 0 gives lane 1,
            // and -2 gives lane 2.
            if (runner.currentBoss != null)
                sb.Append($"Boss: {runner.currentBossType}, lane {(TrackLane)Mathf.RoundToInt(1.0f - (runner.currentBoss.transform.position.x + at.x) / runner.track.laneWidth)}\n");
        }
        ToyViewer viewer = UnityEngine.Object.FindObjectOfType<ToyViewer>();
        if (viewer != null)
        {
            Image[] images = { viewer.model2DSingleImageSpriteHolder, viewer.model2DDoubleImageSpriteHolderA, viewer.model2DDoubleImageSpriteHolderB };
            // Lists the model holder's children, then the sprite names of the 2D image holders
            // that are active and have a sprite. The Toy line is left out when both are empty.
            string shown = string.Join(", ", Children(viewer.modelHolder).Select(o => o.name)
                .Concat(images.Where(i => i.gameObject.activeInHierarchy && i.sprite != null).Select(i => i.sprite.name)));
            if (shown.Length > 0)
                sb.Append("Toy: ").Append(shown).Append('\n');
        }
        HUD hud = UnityEngine.Object.FindObjectOfType<HUD>();
        // A bar's fill is read as the x scale of its object and printed with its parent's name, so
        // a half-charged vehicle bar shows as "VehicleCharge 0.5". The HUD's boss and vehicle
        // fills come before the goal rows' bars.
        IEnumerable<GameObject> bars = Engine.Roots.SelectMany(r => r.GetComponentsInChildren<HUDGoalDisplay>()).Select(d => d.incomplete_progressBar);
        if (hud != null)
            bars = new[] { hud.bossProgressBarFillNode, hud.vehicleChargeFillA }.Concat(bars);
        string fills = string.Join(", ", bars.Where(b => b.activeInHierarchy).Select(b => FormattableString.Invariant($"{b.transform.parent.name} {b.transform.localScale.x:0.##}")));
        if (fills.Length > 0)
            sb.Append("Bars: ").Append(fills).Append('\n');
        return sb.ToString();
    }
}
