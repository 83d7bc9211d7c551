// Stand-in for Unity's Input, KeyCode, Screen, QualitySettings and Handheld (no device here):
// a test sets the input state with SetKey; down/up edges last for the frame being run
// (or the next frame to run, when set between frames).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public static class Input
    {
        class Pressed { public bool held; public int downFrame = int.MinValue, upFrame = int.MinValue; }
        static readonly Dictionary<string, Pressed> keys = new Dictionary<string, Pressed>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Input() { FrameLoop.resetting += () => { ResetInputAxes(); mousePosition = Vector3.zero; }; }

        /// <summary>
        /// Settable here for tests; Unity's mousePosition is read-only.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
        public static void SetKey(KeyCode key, bool held) { Set("key:" + key, held); }
        /// <summary>
        /// Drops every key and axis record, so a held key stays released until SetKey holds it
        /// again; Unity's reset lasts one frame only.
        /// </summary>
        public static void ResetInputAxes() { keys.Clear(); axes.Clear(); }

        static void Set(string id, bool held)
        {
            Pressed p;
            if (!keys.TryGetValue(id, out p)) keys[id] = p = new Pressed();
            if (held && !p.held) p.downFrame = Time.frameCount;
            if (!held && p.held) p.upFrame = Time.frameCount;
            p.held = held;
        }
        static Pressed Get(string id) { Pressed p; return keys.TryGetValue(id, out p) ? p : null; }
        // An edge set during frame N, or between frames N and N+1, counts until frame N+1 ends.
        static bool Edge(int frame) { return frame != int.MinValue && Time.frameCount <= frame + 1; }
        static bool Up(string id) { Pressed p = Get(id); return p != null && Edge(p.upFrame); }

        /// <summary>
        /// Gives 0 for any name, as nothing here fills axes; Unity throws ArgumentException for an
        /// axis not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
        public static bool GetKeyUp(KeyCode key) { return Up("key:" + key); }
    }

    public static class Screen
    {
        // Stand-in: settable; a 1280 x 720 landscape phone by default.
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        static Screen() { FrameLoop.resetting += () => { width = 1280; height = 720; }; }
    }

    public static class QualitySettings
    {
        public static string[] names { get; set; } = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        static int level = 3;
        static QualitySettings() { FrameLoop.resetting += () => level = 3; }
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            if (index >= 0 && index < names.Length) level = index;
        }
    }

    public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }

    public static class Handheld
    {
        // Stand-in only: what was asked of the device.
        public static int vibrations;
        public static AndroidActivityIndicatorStyle activityIndicatorStyle = AndroidActivityIndicatorStyle.DontShow;
        public static bool activityIndicatorShown;
        static Handheld()
        {
            FrameLoop.resetting += () => { vibrations = 0; activityIndicatorStyle = AndroidActivityIndicatorStyle.DontShow; activityIndicatorShown = false; };
        }
        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { activityIndicatorStyle = style; }
    }
}
