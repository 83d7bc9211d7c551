// Stand-in for Unity's Resources and TextAsset (no engine here): assets registered in code, text files
// from folders on disk, and blank placeholders for missing art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        string m_text; byte[] m_bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_text = text ?? ""; }
        internal TextAsset(string text, byte[] bytes) { m_text = text; m_bytes = bytes; }
        /// <summary>
        /// Unity's TextAsset also exposes bytes; this one keeps the file bytes but has no way to
        /// read them.
        /// </summary>
        public string text { get { return m_text; } }
        public override string ToString() { return m_text; }
    }

    public static class Resources
    {
        // Stand-in only: folders searched for text files, and assets built in code.
        public static List<string> roots = new List<string>();
        static readonly string[] s_textExt = { ".txt", ".csv", ".bytes", ".json", ".xml" };
        static readonly Dictionary<string, Object> s_registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> s_placeholders = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, KeyValuePair<DateTime, TextAsset>> s_texts = new Dictionary<string, KeyValuePair<DateTime, TextAsset>>();

        static string Norm(string path) { return (path ?? "").Replace('\\', '/').Trim().Trim('/'); }
        static string LastPart(string path) { int i = path.LastIndexOf('/'); return i < 0 ? path : path.Substring(i + 1); }

        public static void Register(string path, Object asset) { s_registered[Norm(path)] = asset; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            path = Norm(path);
            if (s_registered.TryGetValue(path, out var reg) && reg)
            {
                if (type.IsInstanceOfType(reg)) return reg;
                if (reg is Component rc && type == typeof(GameObject)) return rc.gameObject;
                if (reg is GameObject rg && typeof(Component).IsAssignableFrom(type))
                {
                    var c = rg.GetComponent(type);
                    if (c != null) return c;
                }
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                var ta = LoadText(path);
                if (ta != null) return ta;
            }
            // Where Unity's Resources.Load returns null for a path with no asset, this returns a
            // blank placeholder, kept per path and type so repeated loads get the same object.
            return Placeholder(path, type);
        }

        static TextAsset LoadText(string path)
        {
            foreach (var root in roots)
                foreach (var ext in s_textExt)
                {
                    string file = Path.Combine(root, path + ext);
                    if (File.Exists(file)) return ReadText(file);
                }
            return null;
        }
        static TextAsset ReadText(string file)
        {
            var stamp = File.GetLastWriteTimeUtc(file);
            if (s_texts.TryGetValue(file, out var hit) && hit.Key == stamp && hit.Value) return hit.Value;
            var ta = new TextAsset(File.ReadAllText(file), File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
            s_texts[file] = new KeyValuePair<DateTime, TextAsset>(stamp, ta);
            return ta;
        }

        static Object Placeholder(string path, Type type)
        {
            bool wantsGo = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            string key = (wantsGo ? "GameObject" : type.FullName) + ":" + path;
            s_placeholders.TryGetValue(key, out var ph);
            if (!ph)
            {
                if (wantsGo) ph = GameObject.CreatePrefab(LastPart(path));
                else
                {
                    try { ph = type.IsAbstract ? null : (Object)Activator.CreateInstance(type, true); }
                    catch (Exception) { ph = null; }
                    if (ph == null) return null;
                    ph.name = LastPart(path);
                }
                s_placeholders[key] = ph;
            }
            if (ph is GameObject go && typeof(Component).IsAssignableFrom(type))
                return go.GetComponent(type) ?? (type.IsAbstract ? null : go.AddComponent(type));
            return ph;
        }
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path, Type type)
        {
            path = Norm(path);
            var res = new List<Object>();
            foreach (var kv in s_registered)
                if ((path == "" || kv.Key.Equals(path, StringComparison.OrdinalIgnoreCase) || kv.Key.StartsWith(path + "/", StringComparison.OrdinalIgnoreCase))
                    && kv.Value && type.IsInstanceOfType(kv.Value)) res.Add(kv.Value);
            if (type.IsAssignableFrom(typeof(TextAsset)))
                foreach (var root in roots)
                {
                    string dir = Path.Combine(root, path);
                    if (!Directory.Exists(dir)) continue;
                    foreach (var f in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
                        if (s_textExt.Contains(Path.GetExtension(f).ToLowerInvariant())) res.Add(ReadText(f));
                }
            return res.ToArray();
        }

        /// <summary>
        /// Unloads nothing and hands back an operation already done, where Unity frees assets
        /// nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }

        internal static void ResetAll() { s_registered.Clear(); s_placeholders.Clear(); s_texts.Clear(); }
    }
}
