// Stand-in for UFPS's vp_Timer and vp_TimeUtility: delayed callbacks on scaled time (they wait
// while Time.timeScale is 0), advanced by the frame loop's tick and cleared when it resets.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class vp_Timer
{
	public delegate void Callback();

	public class Handle
	{
		internal Event m_Event;
		bool m_CancelOnLoad = true;

		public bool Active { get { return m_Event != null && !m_Event.Done; } }

		// cancelled when a level loads (default)
		public bool CancelOnLoad
		{
			get { return m_CancelOnLoad; }
			set { m_CancelOnLoad = value; if (m_Event != null) m_Event.CancelOnLoad = value; }
		}

		public void Cancel()
		{
			if (m_Event != null) m_Event.Done = true;
			m_Event = null;
		}
	}

	internal class Event
	{
		public Callback Callback;
		public float DueTime, Interval;
		public int Iterations;	// < 0: until cancelled
		public bool Done, CancelOnLoad = true;
	}

	static readonly List<Event> s_Events = new List<Event>();
	static bool s_Hooked;
	static int s_Level = -1;
	static float s_SinceLoad;

	public static void In(float delay, Callback callback, Handle timerHandle = null)
	{
		In(delay, callback, 1, 0f, timerHandle);
	}

	// repeating form used inside the stand-in (iterations < 0: until the handle is cancelled)
	internal static void In(float delay, Callback callback, int iterations, float interval, Handle timerHandle)
	{
		Hook();
		if (timerHandle != null) timerHandle.Cancel();	// a handle drives one timer at a time
		if (callback == null) return;
		var e = new Event { Callback = callback, DueTime = Time.time + Mathf.Max(0f, delay), Interval = interval, Iterations = iterations };
		if (timerHandle != null)
		{
			e.CancelOnLoad = timerHandle.CancelOnLoad;
			timerHandle.m_Event = e;
		}
		s_Events.Add(e);
	}

	public static void CancelAll()
	{
		foreach (var e in s_Events) e.Done = true;
		s_Events.Clear();
	}

	static void Hook()
	{
		if (s_Hooked) return;
		s_Hooked = true;
		s_Level = Application.loadedLevel;
		s_SinceLoad = Time.timeSinceLevelLoad;
		FrameLoop.tick += Tick;
		FrameLoop.resetting += OnReset;
	}

	static void OnReset()
	{
		CancelAll();
		FrameLoop.tick -= Tick;
		FrameLoop.resetting -= OnReset;
		s_Hooked = false;
	}

	static void Tick()
	{
		if (s_Level != Application.loadedLevel || Time.timeSinceLevelLoad < s_SinceLoad)	// a level was loaded
			foreach (var e in s_Events) if (e.CancelOnLoad) e.Done = true;
		s_Level = Application.loadedLevel;
		s_SinceLoad = Time.timeSinceLevelLoad;
		float now = Time.time;
		foreach (var e in s_Events.ToArray())
		{
			if (e.Done || now < e.DueTime) continue;
			if (e.Iterations > 0 && --e.Iterations == 0) e.Done = true;
			else e.DueTime = now + e.Interval;
			var owner = e.Callback.Target as UnityEngine.Object;
			if (e.Callback.Target is UnityEngine.Object && owner == null) { e.Done = true; continue; }	// its object was destroyed
			try { e.Callback(); }
			catch (Exception ex) { Debug.LogException(ex); }
		}
		s_Events.RemoveAll(e => e.Done);
	}
}

public static class vp_TimeUtility
{
	static bool s_Paused;
	static float s_TimeScaleBeforePause = 1f;

	// true stops scaled time; false gives back the time scale it had
	public static bool Paused
	{
		get { return s_Paused; }
		set
		{
			if (value == s_Paused) return;
			s_Paused = value;
			FrameLoop.resetting -= OnReset;
			if (value) FrameLoop.resetting += OnReset;
			if (value) { s_TimeScaleBeforePause = Time.timeScale; Time.timeScale = 0f; }
			else Time.timeScale = s_TimeScaleBeforePause;
		}
	}

	static void OnReset() { s_Paused = false; FrameLoop.resetting -= OnReset; }
}
