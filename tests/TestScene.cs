using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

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

    // The first line of `show`: the active screens and popups.
    public static string Screens()
    {
        return Show().Split('\n')[0];
    }

    public static int Coins()
    {
        return PlayerSaveData.GetCurrency(PlayerSaveData.CurrencyType.Coins);
    }

    // Completes goals 1 to `last`, but those in `except`, without the HUD's notice.
    public static void CompleteGoals(int last, params int[] except)
    {
        GoalDatabase goals = UnityEngine.Object.FindObjectOfType<GoalDatabase>();
        for (int i = 1; i <= last; i++)
            if (!except.Contains(i))
                GoalDatabase.CompleteGoal(goals.goalData["goal_" + i.ToString("00")], false);
    }

    public static GameEndlessRunner Runner
    {
        get { return UnityEngine.Object.FindObjectsOfType<GameEndlessRunner>(true)[0]; }
    }

    // DJ mode's easy track from its tutorial: notes on beats 0-2 and 4-6, a beat every 15 frames
    // from frame 60. A null key lets a beat pass.
    public static void PlayDJ(params string[] keys)
    {
        Run("call DJMode DismissTutorial", "frames 58");
        foreach (string key in keys)
        {
            if (key == null)
                Run("frames 15");
            else
                Run("key " + key, "frames 13");
        }
    }

    public static readonly string[] AllNotes = { "RightArrow", "DownArrow", "LeftArrow", null, "LeftArrow", "DownArrow", "RightArrow" };

    // Steps frames (doing `step` before each) until `done`, for at most 100 s of game time.
    public static void RunUntil(Func<bool> done, Action step = null)
    {
        for (int i = 0; i < 3000 && !done(); i++)
        {
            if (step != null)
                step();
            Run("frames 1");
        }
        Xunit.Assert.True(done());
    }
}
