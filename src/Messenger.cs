/*
 * Keeps one combined delegate per event name in a shared table. The typed AddListener and
 * RemoveListener overloads all go through add and remove. Each Broadcast overload looks up its
 * entry through get, as the Action type with its own argument count. Listeners run in the order
 * they were added. Cleanup empties the table but leaves the helper in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Global events by name. A listener gets a broadcast only when it was added with the same
/// argument types; a broadcast nobody listens to does nothing. The MessengerHelper made on the
/// first AddListener survives scene loads and clears every listener when it is disabled.
/// </summary>
public static class Messenger
{
    static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();
    static MessengerHelper helper;

    public static void AddListener(string eventType, Action handler) { add(eventType, handler); }
    public static void AddListener<T>(string eventType, Action<T> handler) { add(eventType, handler); }
    public static void AddListener<T, U>(string eventType, Action<T, U> handler) { add(eventType, handler); }
    public static void AddListener<T, U, V>(string eventType, Action<T, U, V> handler) { add(eventType, handler); }

    public static void RemoveListener(string eventType, Action handler) { remove(eventType, handler); }
    public static void RemoveListener<T>(string eventType, Action<T> handler) { remove(eventType, handler); }
    public static void RemoveListener<T, U>(string eventType, Action<T, U> handler) { remove(eventType, handler); }
    public static void RemoveListener<T, U, V>(string eventType, Action<T, U, V> handler) { remove(eventType, handler); }

    public static void Broadcast(string eventType)
    {
        var d = get<Action>(eventType);
        if (d != null) d();
    }

    public static void Broadcast<T>(string eventType, T arg1)
    {
        var d = get<Action<T>>(eventType);
        if (d != null) d(arg1);
    }

    public static void Broadcast<T, U>(string eventType, T arg1, U arg2)
    {
        var d = get<Action<T, U>>(eventType);
        if (d != null) d(arg1, arg2);
    }

    public static void Broadcast<T, U, V>(string eventType, T arg1, U arg2, V arg3)
    {
        var d = get<Action<T, U, V>>(eventType);
        if (d != null) d(arg1, arg2, arg3);
    }

    public static void Cleanup()
    {
        eventTable.Clear();
    }

    static void add(string eventType, Delegate handler)
    {
        if (helper == null)
        {
            // The helper is made only while the field is null, so it is made once; Cleanup does
            // not reset this field.
            helper = new GameObject("MessengerHelper").AddComponent<MessengerHelper>();
        }

        Delegate d;
        // The listener is checked only against an existing entry, so the first listener added for
        // an event fixes that event's argument types.
        if (eventTable.TryGetValue(eventType, out d) && d != null && d.GetType() != handler.GetType())
        {
            Debug.LogError(string.Format("[Messenger] {0}: listener {1} does not match {2}", eventType, handler.GetType(), d.GetType()));
            return;
        }
        // When the event has no entry, d is null and Combine returns just the handler; adding the
        // same handler twice makes it run twice per broadcast.
        eventTable[eventType] = Delegate.Combine(d, handler);
    }

    static void remove(string eventType, Delegate handler)
    {
        Delegate d;
        if (eventTable.TryGetValue(eventType, out d))
        {
            d = Delegate.Remove(d, handler);
            // Dropping the emptied entry lets a later listener use different argument types;
            // removing a handler that was never added leaves the entry unchanged.
            if (d == null) eventTable.Remove(eventType);
            else eventTable[eventType] = d;
        }
    }

    static T get<T>(string eventType) where T : class
    {
        Delegate d;
        if (!eventTable.TryGetValue(eventType, out d)) return null;
        T t = d as T;
        // A type mismatch logs and returns null, so the broadcast calls nothing; for example,
        // AddListener<int>("x", h) followed by Broadcast("x") only logs.
        if (t == null) Debug.LogError(string.Format("[Messenger] {0}: broadcast as {1}, listeners are {2}", eventType, typeof(T), d.GetType()));
        return t;
    }
}
