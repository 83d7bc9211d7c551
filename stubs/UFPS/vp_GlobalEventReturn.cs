// Stand-in for UFPS's vp_GlobalEventReturn<R>: static named events answered by callbacks
// (Send gives the last registered callback's answer, default(R) when none).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class vp_GlobalEventReturn<R>
{
	static readonly Dictionary<string, List<Func<R>>> s_Callbacks = new Dictionary<string, List<Func<R>>>();
	static bool s_Hooked;

	public static void Register(string name, Func<R> callback)
	{
		// A null name or callback is ignored here, whereas UFPS's Register throws
		// ArgumentNullException.
		if (name == null || callback == null) return;
		if (!s_Hooked) { s_Hooked = true; FrameLoop.resetting += OnReset; }
		List<Func<R>> list;
		if (!s_Callbacks.TryGetValue(name, out list)) s_Callbacks[name] = list = new List<Func<R>>();
		list.Add(callback);
	}

	public static void Unregister(string name, Func<R> callback)
	{
		List<Func<R>> list;
		if (name != null && s_Callbacks.TryGetValue(name, out list)) list.Remove(callback);
	}

	public static R Send(string name)
	{
		List<Func<R>> list;
		if (name == null || !s_Callbacks.TryGetValue(name, out list) || list.Count == 0) return default(R);
		return list[list.Count - 1]();
	}

	static void OnReset()
	{
		s_Callbacks.Clear();
		FrameLoop.resetting -= OnReset;
		s_Hooked = false;
	}
}
