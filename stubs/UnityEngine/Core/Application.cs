// Stand-in for Unity's Application, Debug and PlayerPrefs (no engine here): level loads are recorded
// and carried out by FrameLoop, the log goes to the console, prefs live in a JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public static class Application
    {
        // Stand-in only: build settings, scene builders and records of what the game asked for.
        public static List<string> levels = new List<string>();
        public static Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        public static List<string> loadRequests = new List<string>();
        public static List<string> openedUrls = new List<string>();
        public static bool quitRequested;

        static string s_persistent = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
        static string s_streaming = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string persistentDataPath
        {
            get { try { Directory.CreateDirectory(s_persistent); } catch (IOException) { } return s_persistent; }
            // The path can be set here; in Unity persistentDataPath is read-only.
            set { s_persistent = value; }
        }
        public static string streamingAssetsPath { get { return s_streaming; } set { s_streaming = value; } }

        /// <summary>
        /// These are always true and false here; in Unity isPlaying is false in edit mode and
        /// isEditor is true inside the Editor.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        /// <summary>
        /// This is always NotReachable here, unlike Unity, which reports the device's actual
        /// network state.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

        static string s_loadedName;
        public static int loadedLevel { get; private set; }
        public static string loadedLevelName
        {
            get { return s_loadedName ?? (loadedLevel >= 0 && loadedLevel < levels.Count ? levels[loadedLevel] : ""); }
        }
        public static bool isLoadingLevel { get { return s_loads.Count > 0; } }

        sealed class LoadRequest { public string name; public int index; public bool additive; public AsyncOperation op; }
        static readonly List<LoadRequest> s_loads = new List<LoadRequest>();

        static AsyncOperation Request(string name, int index, bool additive)
        {
            var r = new LoadRequest { name = name, index = index, additive = additive, op = new AsyncOperation() };
            loadRequests.Add(name);
            s_loads.Add(r);
            return r.op;
        }
        static string NameOf(int index) { return index >= 0 && index < levels.Count ? levels[index] : index.ToString(); }
        public static void LoadLevel(string name) { Request(name, levels.IndexOf(name), false); }
        public static AsyncOperation LoadLevelAsync(string name) { return Request(name, levels.IndexOf(name), false); }
        public static AsyncOperation LoadLevelAdditiveAsync(int index) { return Request(NameOf(index), index, true); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Request(name, levels.IndexOf(name), true); }

        // Called by FrameLoop at the end of a frame.
        internal static void ProcessLoads()
        {
            foreach (var r in s_loads.ToArray())
            {
                if (!r.op.allowSceneActivation) { r.op.progress = 0.9f; continue; }
                s_loads.Remove(r);
                if (!r.additive)
                {
                    foreach (var go in GameObject.s_all.ToArray())
                        if (!go.m_destroyed && !go.m_isAsset && (object)go.m_transform.m_parent == null && !go.m_dontDestroy)
                            Object.DestroyNow(go);
                    loadedLevel = r.index;
                    s_loadedName = r.name;
                    Time.timeSinceLevelLoad = 0;
                }
                if (sceneBuilders.TryGetValue(r.name, out var build) && build != null)
                {
                    try { build(); } catch (Exception e) { Debug.LogException(e); }
                }
                FrameLoop.SendLevelLoaded(r.index);
                r.op.progress = 1f;
                r.op.isDone = true;
            }
        }

        public static void Quit()
        {
            if (quitRequested) return;
            quitRequested = true;
            FrameLoop.Quit();
        }
        /// <summary>
        /// The address is only recorded here; Unity hands it to the system to open, for example in
        /// a browser.
        /// </summary>
        public static void OpenURL(string url) { openedUrls.Add(url); }

        internal static void ResetRecords()
        {
            loadRequests.Clear(); openedUrls.Clear(); s_loads.Clear();
            quitRequested = false; loadedLevel = 0; s_loadedName = null; targetFrameRate = -1;
        }
    }

    public static class Debug
    {
        static void Write(string kind, object message) { Console.Out.WriteLine("[" + kind + "] " + (message == null ? "Null" : message.ToString())); }
        public static void Log(object message) { Write("Log", message); }
        /// <summary>
        /// The context argument is ignored here; Unity uses it to highlight the object in the
        /// Editor.
        /// </summary>
        public static void Log(object message, Object context) { Write("Log", message); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogWarning(object message, Object context) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogError(object message, Object context) { Write("Error", message); }
        public static void LogException(Exception exception) { Write("Error", exception); }
        /// <summary>
        /// These draw nothing here, unlike Unity, which draws the line in the Editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_data = new Dictionary<string, object>();
        static string s_folder;

        static string FilePath { get { return Path.Combine(s_folder, "PlayerPrefs.json"); } }
        static Dictionary<string, object> Data
        {
            get
            {
                string folder = Application.persistentDataPath;
                if (folder != s_folder)
                {
                    s_folder = folder;
                    s_data = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        try
                        {
                            foreach (var p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
                                s_data[p.Name] = p.Value.Type == JTokenType.Integer ? (object)p.Value.Value<int>()
                                    : p.Value.Type == JTokenType.Float ? (object)p.Value.Value<float>() : p.Value.ToString();
                        }
                        catch (Exception e) { Debug.LogWarning("PlayerPrefs: unreadable " + FilePath + ": " + e.Message); }
                    }
                }
                return s_data;
            }
        }
        /// <summary>
        /// Every change is written to the file at once here; Unity keeps changes in memory until
        /// Save is called or the application quits.
        /// </summary>
        static void Set(string key, object value) { Data[key] = value; Save(); }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue) { return Data.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue) { return Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
        public static void Save()
        {
            var data = Data;
            try
            {
                Directory.CreateDirectory(s_folder);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(data, Formatting.Indented));
            }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs: cannot write " + FilePath + ": " + e.Message); }
        }
    }
}
