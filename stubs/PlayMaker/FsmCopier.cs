// Stand-in for PlayMaker's per-instance FSM data: when a GameObject holding a PlayMakerFSM is instantiated, the clone gets its own Fsm.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    // Copies an Fsm as Unity would deserialize it for a clone: new actions (their public fields
    // copied), own variables, and references into the owner's hierarchy moved to the clone's.
    internal class FsmCopier
    {
        readonly GameObject src, dst;
        readonly Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);

        FsmCopier(GameObject src, GameObject dst) { this.src = src; this.dst = dst; }

        internal static Fsm CopyFsm(Fsm from, PlayMakerFSM owner)
        {
            var c = new FsmCopier(from.GameObject, owner.gameObject);
            var f = new Fsm { Name = from.Name, RestartOnEnable = from.RestartOnEnable, Owner = owner };
            foreach (NamedVariable v in from.Variables.variables) f.Variables.variables.Add((NamedVariable)c.Copy(v));
            // Transitions are shared with the source Fsm here rather than copied, unlike a Unity
            // clone, which deserializes its own.
            f.GlobalTransitions.AddRange(from.GlobalTransitions);
            foreach (FsmState s in from.States)
            {
                var actions = new List<FsmStateAction>();
                foreach (FsmStateAction a in s.Actions) actions.Add((FsmStateAction)c.Copy(a));
                f.AddState(s.Name, actions.ToArray()).Transitions.AddRange(s.Transitions);
            }
            f.StartState = from.StartState;
            return f;
        }

        object Copy(object v)
        {
            if (v == null || v is string || v is FsmEvent || v.GetType().IsValueType) return v;
            if (v is UnityEngine.Object o) return Remap(o);
            if (map.TryGetValue(v, out object done)) return done;
            switch (v)
            {
                case NamedVariable nv:
                    if (FsmVariables.GlobalVariables.variables.Contains(nv)) return nv;
                    var n = (NamedVariable)Activator.CreateInstance(nv.GetType());
                    map[v] = n;
                    n.Name = nv.Name; n.UseVariable = nv.UseVariable; n.RawValue = Copy(nv.RawValue);
                    if (n is FsmObject no) no.ObjectType = ((FsmObject)nv).ObjectType;
                    return n;
                case FsmOwnerDefault od:
                    return map[v] = new FsmOwnerDefault { OwnerOption = od.OwnerOption, GameObject = (FsmGameObject)Copy(od.GameObject) };
                case FsmEventTarget et:
                    return map[v] = new FsmEventTarget { target = et.target, gameObject = (FsmOwnerDefault)Copy(et.gameObject), sendToChildren = (FsmBool)Copy(et.sendToChildren) };
                case FsmVar fv:
                    return map[v] = new FsmVar { variableName = fv.variableName, NamedVar = (NamedVariable)Copy(fv.NamedVar), value = Copy(fv.value) };
                case FsmStateAction a:
                    var na = (FsmStateAction)Activator.CreateInstance(a.GetType(), true);
                    map[v] = na;
                    na.Enabled = a.Enabled;
                    // Only public, non-readonly fields are carried over here; Unity's serializer
                    // also copies private fields marked SerializeField and skips public fields
                    // whose type it cannot serialize.
                    foreach (FieldInfo f in a.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                        if (!f.IsInitOnly) f.SetValue(na, Copy(f.GetValue(a)));
                    return na;
                case Array arr when arr.Rank == 1:
                    var copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                    for (int i = 0; i < arr.Length; i++) copy.SetValue(Copy(arr.GetValue(i)), i);
                    return map[v] = copy;
                case System.Collections.IList list when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var nl = (System.Collections.IList)Activator.CreateInstance(v.GetType());
                    map[v] = nl;
                    foreach (object e in list) nl.Add(Copy(e));
                    return nl;
            }
            // Any other object is shared with the source here, whereas Unity gives a clone its own
            // copy of a plain Serializable class.
            return v;
        }

        // An object in the original owner's hierarchy -> the same place in the clone's.
        UnityEngine.Object Remap(UnityEngine.Object o)
        {
            GameObject go = o as GameObject;
            if ((object)go == null && o is Component comp) go = comp.gameObject;
            if (!go || !src || !dst) return o;
            var path = new List<int>();
            Transform t = go.transform;
            while (t != null && t != src.transform) { path.Add(t.GetSiblingIndex()); t = t.parent; }
            if (t == null) return o;
            Transform d = dst.transform;
            for (int i = path.Count - 1; i >= 0; i--)
            {
                if (path[i] >= d.childCount) return o;
                d = d.GetChild(path[i]);
            }
            if (o is GameObject) return d.gameObject;
            int index = Array.IndexOf(go.GetComponents<Component>(), o);
            Component[] there = d.gameObject.GetComponents<Component>();
            return index >= 0 && index < there.Length ? there[index] : o;
        }
    }
}
