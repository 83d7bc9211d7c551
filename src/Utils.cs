/*
 * Uses reflection to copy public instance fields or readable, writable properties from one object
 * onto another.
 */
using System.Reflection;

public static class Utils
{
    public static void CopyAllFields<T>(T from, T to)
    {
        // typeof(T) is the static type, so members declared only on a subclass of T are not
        // copied.
        var type = typeof(T);
        FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
        for (int i = fields.Length - 1; i >= 0; --i)
            fields[i].SetValue(to, fields[i].GetValue(from));
    }

    public static void CopyAllProperties<T>(T from, T to)
    {
        var type = typeof(T);
        PropertyInfo[] props = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
        for (int i = props.Length - 1; i >= 0; --i)
        {
            var p = props[i];
            // ignory props that are read/write only
            if (!p.CanWrite || !p.CanRead) continue;
            props[i].SetValue(to, props[i].GetValue(from, null), null);
        }
    }
}
