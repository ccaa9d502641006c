// Stand-in for the game engine (Unity): input, time, screen and application. The start sets the
// input state before each frame; the engine works out what went down or up that frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();
        static readonly bool[] mouseHeld = new bool[3];
        static readonly bool[] mouseHeldBefore = new bool[3];
        static Touch[] currentTouches = new Touch[0];

        public static Vector3 mousePosition { get; private set; }

        // Set by the start: a key or mouse button held from the next frame on.
        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
                held.Add(key);
            else
                held.Remove(key);
        }

        public static void SetMouse(int button, bool down, Vector3 position)
        {
            mouseHeld[button] = down;
            mousePosition = position;
        }

        public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !heldBefore.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && heldBefore.Contains(key); }
        public static bool GetMouseButton(int button) { return mouseHeld[button]; }
        public static bool GetMouseButtonDown(int button) { return mouseHeld[button] && !mouseHeldBefore[button]; }
        public static bool GetMouseButtonUp(int button) { return !mouseHeld[button] && mouseHeldBefore[button]; }

        public static int touchCount
        {
            get { return currentTouches.Length; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])currentTouches.Clone(); }
        }

        public static Touch GetTouch(int index)
        {
            return currentTouches[index];
        }

        // Set by a test: the fingers down from the next frame on.
        public static void SetTouches(params Touch[] touches)
        {
            currentTouches = touches;
        }

        internal static void EndFrame()
        {
            heldBefore.Clear();
            heldBefore.UnionWith(held);
            mouseHeld.CopyTo(mouseHeldBefore, 0);
        }

        internal static void Clear()
        {
            held.Clear();
            heldBefore.Clear();
            for (int i = 0; i < mouseHeld.Length; i++)
                mouseHeld[i] = mouseHeldBefore[i] = false;
            currentTouches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale = 1.0f;

        internal static void Advance(float dt)
        {
            deltaTime = dt * timeScale;
            time += deltaTime;
            // realtimeSinceStartup moves only when a frame is advanced, by the unscaled step;
            // Unity's reads the wall clock and keeps rising between frames.
            realtimeSinceStartup += dt;
        }

        internal static void Reset()
        {
            deltaTime = time = realtimeSinceStartup = 0.0f;
            timeScale = 1.0f;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed, writable fields here, whereas Unity's width and height are read-only
        /// and report the actual window size.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// This is a fixed, settable value, whereas Unity reports the platform the code actually
        /// runs on.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void OpenURL(string url)
        {
            Engine.Print("[Application] OpenURL " + url);
        }

        public static void Quit()
        {
            Engine.Print("[Application] Quit");
            // This only prints and sets a flag, whereas Unity's Quit ends the running player.
            Engine.QuitRequested = true;
        }
    }
}
