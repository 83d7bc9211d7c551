// Stand-in for NGUI's EventDelegate (no NGUI here): a callback, or a target behaviour plus a method name, run in lists.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;
	public bool oneShot;
	Callback mCallback;

	public EventDelegate() { }
	public EventDelegate(Callback call) { mCallback = call; }

	public bool Execute()
	{
		if (mCallback != null) { mCallback(); return true; }
		if (target == null || string.IsNullOrEmpty(methodName)) return false;
		for (System.Type t = target.GetType(); t != null; t = t.BaseType)
		{
			// Only parameterless methods are looked up, so a target method taking arguments is
			// skipped and the warning below is logged; NGUI's EventDelegate can also call methods
			// with parameters.
			MethodInfo m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
			if (m != null) { m.Invoke(m.IsStatic ? null : target, null); return true; }
		}
		Debug.LogWarning("EventDelegate: no method " + methodName + " on " + target.GetType().Name);
		return false;
	}

	public override bool Equals(object obj)
	{
		EventDelegate other = obj as EventDelegate;
		if (other == null) return false;
		if (mCallback != null || other.mCallback != null) return Equals(mCallback, other.mCallback);
		return target == other.target && methodName == other.methodName;
	}

	public override int GetHashCode() { return mCallback != null ? mCallback.GetHashCode() : (methodName ?? "").GetHashCode(); }

	// Runs every entry; one-shot entries are dropped after they ran. Entries added by a callback run too.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				del.Execute();
				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.oneShot) { list.RemoveAt(i); continue; }
			}
			++i;
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		EventDelegate ed = new EventDelegate(callback);
		foreach (EventDelegate d in list) if (ed.Equals(d)) return d;
		ed.oneShot = oneShot;
		list.Add(ed);
		return ed;
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		list.Clear();
		EventDelegate ed = new EventDelegate(callback);
		list.Add(ed);
		return ed;
	}
}
