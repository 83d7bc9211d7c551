// Stand-in for PlayMaker's action attributes (HutongGames.PlayMaker): editor metadata only, nothing reads them here.
using System;

namespace HutongGames.PlayMaker
{
    /// <summary>
    /// PlayMaker's own enums have many more members than these.
    /// </summary>
    public enum ActionCategory { Material, Math, Level, Physics, ScriptControl, StateMachine, Time }

    public enum UIHint { FsmBool, FsmInt, FsmName, Method, Script, Variable }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActionCategoryAttribute : Attribute
    {
        /// <summary>
        /// These constructors drop their arguments, so nothing can be read back, unlike PlayMaker's
        /// attributes, which keep the values.
        /// </summary>
        public ActionCategoryAttribute(string category) { }
        public ActionCategoryAttribute(ActionCategory category) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RequiredFieldAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class UIHintAttribute : Attribute
    {
        public UIHintAttribute(UIHint hint) { }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string text) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionSectionAttribute : Attribute
    {
        public ActionSectionAttribute(string section) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class CheckForComponentAttribute : Attribute
    {
        public CheckForComponentAttribute(Type type) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ObjectTypeAttribute : Attribute
    {
        public ObjectTypeAttribute(Type objectType) { }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class TitleAttribute : Attribute
    {
        public TitleAttribute(string text) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class CompoundArrayAttribute : Attribute
    {
        public CompoundArrayAttribute(string name, string firstArrayName, string secondArrayName) { }
    }
}
