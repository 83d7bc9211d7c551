// Stand-in for the uGUI Image and for the UnityEngine.Events / EventSystems / Assertions
// namespaces that the game's `using` lines name (nothing is drawn here).
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        // No rect transforms here: nothing to resize.
        public void SetNativeSize() { }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }
}

namespace UnityEngine.Assertions
{
    // Named by a `using` line only; no assertion is called.
    public static class Assert { }
}
