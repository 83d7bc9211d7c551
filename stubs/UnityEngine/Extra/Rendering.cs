// Stand-in for Unity's renderers, materials, textures, sprites and text components (nothing is
// drawn here): they hold the values the game sets and reads.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader { get; set; }
        Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name;
            foreach (var kv in source.props) props[kv.Key] = kv.Value;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        T Get<T>(string key, T fallback) { object v; return props.TryGetValue(key, out v) && v is T ? (T)v : fallback; }
        public void SetColor(string name, Color value) { props[name] = new Vector4(value.r, value.g, value.b, value.a); }
        public Color GetColor(string name) { Vector4 v = Get(name, name == "_Color" ? new Vector4(1f, 1f, 1f, 1f) : new Vector4(0f, 0f, 0f, 0f)); return new Color(v.x, v.y, v.z, v.w); }
        public void SetVector(string name, Vector4 value) { props[name] = value; }
        public Vector4 GetVector(string name) { return Get(name, new Vector4(0f, 0f, 0f, 0f)); }
        public void SetFloat(string name, float value) { props[name] = value; }
        public void SetTextureOffset(string name, Vector2 value) { props[name + "_ST.offset"] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_ST.offset", new Vector2(0f, 0f)); }
        public void SetTextureScale(string name, Vector2 value) { props[name + "_ST.scale"] = value; }
        public Vector2 GetTextureScale(string name) { return Get(name + "_ST.scale", new Vector2(1f, 1f)); }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public bool useLightProbes { get; set; } = true;
        public Transform lightProbeAnchor { get; set; }
        Material[] shared = new Material[0];
        bool instanced;

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; instanced = false; }
        }
        public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = value == null ? new Material[0] : (Material[])value.Clone(); instanced = false; } }

        // Like Unity, the first read of material(s) gives this renderer its own copies.
        public Material material
        {
            get { Instance(); return shared.Length > 0 ? shared[0] : null; }
            set { sharedMaterial = value; instanced = true; }
        }
        public Material[] materials
        {
            get { Instance(); return (Material[])shared.Clone(); }
            set { sharedMaterials = value; instanced = true; }
        }
        void Instance()
        {
            if (instanced) return;
            if (shared.Length == 0) shared = new[] { new Material((Shader)null) { name = "Default-Material" } };
            for (int i = 0; i < shared.Length; i++)
                if (shared[i] != null) shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
            instanced = true;
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        // As in Unity, a new line has two points, (0,0,0) and (0,0,1).
        readonly List<Vector3> points = new List<Vector3> { Vector3.zero, Vector3.forward };
        public bool useWorldSpace { get; set; } = true;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public int positionCount
        {
            get { return points.Count; }
            set { while (points.Count > value) points.RemoveAt(points.Count - 1); while (points.Count < value) points.Add(Vector3.zero); }
        }
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= points.Count) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            points[index] = position;
        }
        public Vector3 GetPosition(int index) { return points[index]; }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Texture2D() { }
        /// <summary>
        /// Only the size is kept: there are no pixels, format or mipmaps here, unlike a new Unity
        /// texture.
        /// </summary>
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    /// <summary>
    /// No members here; Unity's Sprite carries its texture, rect and pivot.
    /// </summary>
    public class Sprite : Object { }

    public class Font : Object { }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public class GUIText : Behaviour
    {
        Material m;
        public Material material { get { return m ?? (m = new Material((Shader)null) { name = "Font Material" }); } set { m = value; } }
    }

    // Editor drawing only: no-ops.
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
