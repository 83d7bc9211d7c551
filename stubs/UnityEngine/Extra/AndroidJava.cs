// Stand-in for Unity's Android bridge (AndroidJavaObject/Class/Proxy/Runnable) as the DEVICE: every
// construction and call is recorded and answers a default; a carrier pay call answers "not paid";
// no Java callback is ever fired by the stand-in.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    // Stand-in only: one recorded bridge call. kind: new, Call, CallStatic, Get, Set, GetStatic, SetStatic.
    public struct AndroidJavaCall
    {
        public string className, kind, method;
        public object[] args;
        public override string ToString() { return kind + " " + className + "." + method + "(" + string.Join(", ", args) + ")"; }
    }

    public class AndroidJavaObject : IDisposable
    {
        // Stand-in only: every bridge call, in order (a test may Clear it).
        public static readonly List<AndroidJavaCall> calls = new List<AndroidJavaCall>();
        static AndroidJavaObject() { FrameLoop.resetting += calls.Clear; }

        readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Record("new", "<init>", args);
        }

        // An object the device hands back (named after the field or method that gave it): its calls are recorded too.
        AndroidJavaObject(string className, bool handedBack) { this.className = className; }

        void Record(string kind, string method, object[] args)
        {
            calls.Add(new AndroidJavaCall { className = className, kind = kind, method = method, args = args ?? new object[0] });
        }

        // A method named like a payment answers failure: false, -1, or an empty string.
        static T Answer<T>(string method)
        {
            if (typeof(T) == typeof(string)) return (T)(object)"";
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(method, true);
            string m = method.ToLowerInvariant();
            bool pay = m.Contains("pay") || m.Contains("purchase") || m.Contains("order") || m.Contains("buy") || m.Contains("billing");
            if (pay && typeof(T) == typeof(int)) return (T)(object)(-1);
            if (pay && typeof(T) == typeof(long)) return (T)(object)(-1L);
            return default(T);
        }

        public void Call(string methodName, params object[] args) { Record("Call", methodName, args); }
        public void CallStatic(string methodName, params object[] args) { Record("CallStatic", methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { Record("CallStatic", methodName, args); return Answer<T>(methodName); }
        public T GetStatic<T>(string fieldName) { Record("GetStatic", fieldName, null); return Answer<T>(fieldName); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    // Java calls a proxy's methods by name. The stand-in device never does; a test may, through Invoke.
    public class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }

        public virtual object Invoke(string methodName, object[] args)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) throw new MissingMethodException(GetType().Name, methodName);
            return m.Invoke(this, args);
        }
    }
}
