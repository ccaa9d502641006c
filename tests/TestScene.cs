using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Starts the scene the program builds, with an in-memory save, a fixed locale and seed, and
// keeps what the game logs.
public static class TestScene
{
    public static readonly List<string> Log = new List<string>();

    public static void Start(string locale = "en_US")
    {
        Log.Clear();
        Engine.Output = Log.Add;
        Scene.PrefsFile = null;
        Scene.Locale = locale;
        Random.InitState(1);
        Scene.Start();
    }

    public static void Run(params string[] commands)
    {
        foreach (string command in commands)
            Program.Run(command);
    }

    public static string Show()
    {
        return Program.ShowText();
    }

    public static bool Logged(string text)
    {
        return Log.Any(line => line.Contains(text));
    }
}
