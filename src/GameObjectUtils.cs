using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// GameObject helpers: typed clones, a child search that also walks hidden children, and
/// components found by an interface.
/// </summary>
public static class GameObjectUtils
{
    public static GameObject Instantiate(this GameObject original)
    {
        return Object.Instantiate(original) as GameObject;
    }

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        return Object.Instantiate(original, position, rotation) as GameObject;
    }

    /// <summary>
    /// Depth first through every descendant, active or not; null when none has the name.
    /// </summary>
    public static Transform FindChildByName(Transform parent, string name)
    {
        foreach (Transform child in parent)
        {
            if (child.name == name) return child;
            Transform found = FindChildByName(child, name);
            if (found != null) return found;
        }
        return null;
    }

    public static T[] GetComponentsInChildrenWithInterface<T>(GameObject go, bool includeInactive) where T : class
    {
        List<T> list = new List<T>();
        foreach (Component c in go.GetComponentsInChildren<Component>(includeInactive))
        {
            T t = c as T;
            if (t != null) list.Add(t);
        }
        return list.ToArray();
    }

    /// <summary>
    /// The first T on this object or, failing that, on the nearest parent that has one.
    /// </summary>
    public static T GetFirstComponentUpward<T>(this GameObject go) where T : Component
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T c = t.GetComponent<T>();
            if (c != null) return c;
        }
        return null;
    }
}
