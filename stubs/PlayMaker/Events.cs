// Stand-in for PlayMaker's FsmEvent, FsmEventTarget and FsmOwnerDefault (HutongGames.PlayMaker): events are matched by name.
using System.Collections.Generic;

namespace HutongGames.PlayMaker
{
    public class FsmEvent
    {
        static readonly Dictionary<string, FsmEvent> known = new Dictionary<string, FsmEvent>();

        public string Name { get; private set; }
        public FsmEvent(string name) { Name = name; }

        public static FsmEvent Finished { get { return GetFsmEvent("FINISHED"); } }

        public static FsmEvent GetFsmEvent(string name)
        {
            lock (known)
            {
                FsmEvent e;
                if (!known.TryGetValue(name, out e)) known[name] = e = new FsmEvent(name);
                return e;
            }
        }

        public override string ToString() { return Name; }
    }

    public enum OwnerDefaultOption { UseOwner, SpecifyGameObject }

    public class FsmOwnerDefault
    {
        public OwnerDefaultOption OwnerOption { get; set; }
        public FsmGameObject GameObject { get; set; }
        public FsmOwnerDefault() { GameObject = new FsmGameObject(); }
    }

    public class FsmEventTarget
    {
        /// <summary>
        /// PlayMaker offers more targets, such as broadcasting to every FSM; only these two exist
        /// here.
        /// </summary>
        public enum EventTarget { Self, GameObject }

        public EventTarget target;
        public FsmOwnerDefault gameObject = new FsmOwnerDefault();
        public FsmBool sendToChildren = new FsmBool();
    }
}
