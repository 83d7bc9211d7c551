// Stand-in for PlayMaker's FSM variables (HutongGames.PlayMaker): Fsm* value holders shared by reference, FsmVariables, FsmVar.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class NamedVariable
    {
        public string Name { get; set; }
        public bool UseVariable { get; set; }
        // "None" picked in the editor: bound to a variable, but to no name.
        public bool IsNone { get { return UseVariable && string.IsNullOrEmpty(Name); } }

        internal abstract object RawValue { get; set; }
        internal abstract Type ValueType { get; }

        public override string ToString()
        {
            object v = RawValue;
            return v == null ? "" : v.ToString();
        }
    }

    public abstract class FsmVariable<T> : NamedVariable
    {
        public T Value { get; set; }
        internal override object RawValue { get { return Value; } set { Value = value == null ? default(T) : (T)value; } }
        internal override Type ValueType { get { return typeof(T); } }
    }

    public class FsmFloat : FsmVariable<float> { public static implicit operator FsmFloat(float v) { return new FsmFloat { Value = v }; } }

    public class FsmInt : FsmVariable<int> { public static implicit operator FsmInt(int v) { return new FsmInt { Value = v }; } }

    public class FsmBool : FsmVariable<bool>
    {
        public FsmBool() { }
        public FsmBool(bool value) { Value = value; }
        public static implicit operator FsmBool(bool v) { return new FsmBool(v); }
    }

    public class FsmString : FsmVariable<string>
    {
        public FsmString() { Value = ""; }
        public static implicit operator FsmString(string v) { return new FsmString { Value = v }; }
    }

    public class FsmVector3 : FsmVariable<Vector3> { public static implicit operator FsmVector3(Vector3 v) { return new FsmVector3 { Value = v }; } }

    public class FsmQuaternion : FsmVariable<Quaternion>
    {
        public FsmQuaternion() { Value = Quaternion.identity; }
        public static implicit operator FsmQuaternion(Quaternion v) { return new FsmQuaternion { Value = v }; }
    }

    public class FsmGameObject : FsmVariable<GameObject> { public static implicit operator FsmGameObject(GameObject v) { return new FsmGameObject { Value = v }; } }

    public class FsmObject : FsmVariable<UnityEngine.Object>
    {
        public Type ObjectType { get; set; }
        public FsmObject() { ObjectType = typeof(UnityEngine.Object); }
        public static implicit operator FsmObject(UnityEngine.Object v) { return new FsmObject { Value = v }; }
    }

    public class FsmMaterial : FsmVariable<Material> { public static implicit operator FsmMaterial(Material v) { return new FsmMaterial { Value = v }; } }

    // A variable of any type, as ExecuteMethod's parameters and result use it.
    public class FsmVar
    {
        public string variableName = "";
        // Stand-in: the variable this reads and writes (a test sets it; null means no variable).
        public NamedVariable NamedVar;
        internal object value;

        public FsmVar() { }
        public FsmVar(NamedVariable variable) { NamedVar = variable; variableName = variable.Name ?? ""; }

        public Type RealType { get { return NamedVar != null ? NamedVar.ValueType : value == null ? null : value.GetType(); } }
        public void UpdateValue() { if (NamedVar != null) value = NamedVar.RawValue; }
        public object GetValue() { return value; }
        public void SetValue(object v) { value = v; if (NamedVar != null) NamedVar.RawValue = v; }
    }

    // Per-FSM variables, and the static global ones. Asking for a missing name creates it.
    public class FsmVariables
    {
        static FsmVariables globals;
        /// <summary>
        /// Globals start empty here and are made by name when first asked for. In PlayMaker they
        /// come from the project's PlayMakerGlobals asset.
        /// </summary>
        public static FsmVariables GlobalVariables
        {
            get
            {
                if (globals == null)
                {
                    globals = new FsmVariables();
                    FrameLoop.resetting += () => globals = null;
                }
                return globals;
            }
        }

        internal readonly List<NamedVariable> variables = new List<NamedVariable>();

        T Get<T>(string name) where T : NamedVariable, new()
        {
            foreach (NamedVariable v in variables)
                if (v.Name == name && v is T) return (T)v;
            T made = new T { Name = name, UseVariable = true };
            variables.Add(made);
            return made;
        }

        public FsmFloat GetFsmFloat(string name) { return Get<FsmFloat>(name); }
        public FsmInt GetFsmInt(string name) { return Get<FsmInt>(name); }
        public FsmBool GetFsmBool(string name) { return Get<FsmBool>(name); }
        public FsmString GetFsmString(string name) { return Get<FsmString>(name); }
        public FsmGameObject GetFsmGameObject(string name) { return Get<FsmGameObject>(name); }
        public FsmObject GetFsmObject(string name) { return Get<FsmObject>(name); }
        /// <summary>
        /// This stub adds a new variable for an unknown name, as GetFsmFloat does. PlayMaker's
        /// FindFsmFloat returns null when no float variable has that name.
        /// </summary>
        public FsmFloat FindFsmFloat(string name) { return Get<FsmFloat>(name); }
    }
}
