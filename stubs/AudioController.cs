// Stand-in for the third-party audio toolkit the game plays its sounds through. Nothing is heard:
// it keeps what plays, the category volumes and the paused state, and prints each call.
using System.Collections.Generic;
using UnityEngine;

public static class AudioController
{
    static readonly HashSet<string> playing = new HashSet<string>();
    static readonly Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();
    static string music;

    public static bool isPaused { get; private set; }

    // The toolkit's own clock, which the rhythm game times its notes against.
    public static double systemTime
    {
        get { return Time.realtimeSinceStartup; }
    }

    /// <summary>
    /// The category comes from the ID's prefix in this stub, whereas the toolkit reads each item's
    /// category from its configuration.
    /// </summary>
    public static string CategoryOf(string audioID)
    {
        if (audioID.StartsWith("VO_"))
            return "VO";
        if (audioID.StartsWith("UI_"))
            return "UI";
        if (audioID.StartsWith("Pickup"))
            return "Pickups";
        if (audioID.Contains("Music"))
            return "Music";
        return "SFX";
    }

    public static float GetCategoryVolume(string category)
    {
        return categoryVolumes.TryGetValue(category, out float volume) ? volume : 1.0f;
    }

    public static void Play(string audioID)
    {
        playing.Add(audioID);
        Print("Play " + audioID, CategoryOf(audioID));
    }

    public static void Stop(string audioID)
    {
        if (playing.Remove(audioID))
            Engine.Print("[Audio] Stop " + audioID);
    }

    public static void PlayMusic(string audioID)
    {
        if (music != null)
            playing.Remove(music);
        music = audioID;
        playing.Add(audioID);
        Print("PlayMusic " + audioID, "Music");
    }

    public static void StopMusic()
    {
        if (music != null)
            playing.Remove(music);
        music = null;
        Engine.Print("[Audio] StopMusic");
    }

    public static void StopCategory(string category, float fadeOut)
    {
        // fadeOut is ignored and matching sounds stop at once, whereas the toolkit fades them out
        // over that time.
        playing.RemoveWhere(id => CategoryOf(id) == category);
        Engine.Print("[Audio] StopCategory " + category);
    }

    public static void SetCategoryVolume(string category, float volume)
    {
        categoryVolumes[category] = volume;
        Engine.Print("[Audio] SetCategoryVolume " + category + " " + volume);
    }

    public static void PauseAll(float fadeOut)
    {
        isPaused = true;
        Engine.Print("[Audio] PauseAll");
    }

    public static void UnpauseAll(float fadeIn)
    {
        isPaused = false;
        Engine.Print("[Audio] UnpauseAll");
    }

    static void Print(string what, string category)
    {
        Engine.Print("[Audio] " + what + (GetCategoryVolume(category) == 0.0f ? " (muted)" : ""));
    }
}
