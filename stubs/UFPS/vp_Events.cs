// Stand-in for UFPS's event types (vp_Message, vp_Value, vp_Attempt, vp_Activity): receivers are
// methods/properties bound by name through vp_EventHandler.Register, called by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public abstract class vp_Event
{
	internal readonly string m_Name;
	readonly Dictionary<string, List<KeyValuePair<object, MemberInfo>>> m_Receivers = new Dictionary<string, List<KeyValuePair<object, MemberInfo>>>();

	protected vp_Event(string name) { m_Name = name; }

	// method-name prefixes (OnMessage_, OnValue_, ...) this kind of event binds
	internal abstract string[] Prefixes { get; }

	internal void Bind(string prefix, object target, MemberInfo member)
	{
		List<KeyValuePair<object, MemberInfo>> list;
		if (!m_Receivers.TryGetValue(prefix, out list))
			m_Receivers[prefix] = list = new List<KeyValuePair<object, MemberInfo>>();
		list.Add(new KeyValuePair<object, MemberInfo>(target, member));
	}

	internal void Unbind(object target)
	{
		foreach (var list in m_Receivers.Values)
			list.RemoveAll(r => ReferenceEquals(r.Key, target));
	}

	// live receivers for a prefix, snapshot (callbacks may register/unregister while we iterate)
	internal List<KeyValuePair<object, MemberInfo>> Receivers(string prefix)
	{
		var result = new List<KeyValuePair<object, MemberInfo>>();
		List<KeyValuePair<object, MemberInfo>> list;
		if (m_Receivers.TryGetValue(prefix, out list))
			foreach (var r in list)
			{
				var o = r.Key as UnityEngine.Object;
				if (r.Key is UnityEngine.Object && o == null) continue;	// destroyed receiver
				result.Add(r);
			}
		return result;
	}

	internal static object Call(KeyValuePair<object, MemberInfo> r, bool hasArg, object arg)
	{
		try
		{
			var m = r.Value as MethodInfo;
			if (m != null)
				return m.Invoke(r.Key, m.GetParameters().Length == 0 ? null : new object[] { hasArg ? arg : null });
			var p = (PropertyInfo)r.Value;
			if (!hasArg) return p.GetGetMethod(true) != null ? p.GetValue(r.Key) : null;
			if (p.GetSetMethod(true) != null) p.SetValue(r.Key, arg);
			return null;
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			throw;
		}
	}

	// calls every receiver of a prefix; returns the last result
	internal object CallAll(string prefix, bool hasArg, object arg)
	{
		object result = null;
		foreach (var r in Receivers(prefix))
			result = Call(r, hasArg, arg);
		return result;
	}

	// true when every receiver answers true (and, if 'needOne', there is at least one)
	internal bool AllTrue(string prefix, bool hasArg, object arg, bool needOne)
	{
		var list = Receivers(prefix);
		if (needOne && list.Count == 0) return false;
		foreach (var r in list)
			if (!(bool)Call(r, hasArg, arg)) return false;
		return true;
	}

	internal static T Cast<T>(object o) { return o == null ? default(T) : (T)o; }
}

public class vp_Message : vp_Event
{
	public Action Send;
	internal vp_Message(string name) : base(name) { Send = () => CallAll("OnMessage_", false, null); }
	internal override string[] Prefixes { get { return new[] { "OnMessage_" }; } }
}

public class vp_Message<T> : vp_Event
{
	public Action<T> Send;
	internal vp_Message(string name) : base(name) { Send = a => CallAll("OnMessage_", true, a); }
	internal override string[] Prefixes { get { return new[] { "OnMessage_" }; } }
}

public class vp_Message<T, R> : vp_Event
{
	public Func<T, R> Send;
	internal vp_Message(string name) : base(name) { Send = a => Cast<R>(CallAll("OnMessage_", true, a)); }
	internal override string[] Prefixes { get { return new[] { "OnMessage_" }; } }
}

// a value owned by one component (the last registered OnValue_X property)
public class vp_Value<T> : vp_Event
{
	public Func<T> Get;
	public Action<T> Set;
	internal vp_Value(string name) : base(name)
	{
		Get = () => { var l = Receivers("OnValue_"); return l.Count == 0 ? default(T) : Cast<T>(Call(l[l.Count - 1], false, null)); };
		Set = v => { var l = Receivers("OnValue_"); if (l.Count > 0) Call(l[l.Count - 1], true, v); };
	}
	internal override string[] Prefixes { get { return new[] { "OnValue_" }; } }
}

// Try is false when there is no receiver or any receiver says no
public class vp_Attempt : vp_Event
{
	public Func<bool> Try;
	internal vp_Attempt(string name) : base(name) { Try = () => AllTrue("OnAttempt_", false, null, true); }
	internal override string[] Prefixes { get { return new[] { "OnAttempt_" }; } }
}

public class vp_Attempt<T> : vp_Event
{
	public Func<T, bool> Try;
	internal vp_Attempt(string name) : base(name) { Try = a => AllTrue("OnAttempt_", true, a, true); }
	internal override string[] Prefixes { get { return new[] { "OnAttempt_" }; } }
}

// a state that starts and stops: CanStart_/CanStop_ conditions (all must agree), OnStart_/OnStop_
// callbacks, OnFailStart_/OnFailStop_ on refusal; MinPause between runs, MinDuration before a stop
// takes effect, AutoDuration stops it by itself (read after the start callbacks). Scaled time.
public class vp_Activity : vp_Event
{
	public float MinPause;
	public float MinDuration;
	public float AutoDuration;
	public object Argument;

	bool m_Active;
	float m_NextAllowedStartTime, m_NextAllowedStopTime;
	readonly vp_Timer.Handle m_StopTimer = new vp_Timer.Handle();
	internal Action m_OnStart, m_OnStop;	// stand-in hooks (state binding)

	internal vp_Activity(string name) : base(name) { }
	internal override string[] Prefixes { get { return new[] { "CanStart_", "CanStop_", "OnStart_", "OnStop_", "OnFailStart_", "OnFailStop_" }; } }

	public bool Active { get { return m_Active; } }

	public bool TryStart(bool startIfAllowed = true)
	{
		if (m_Active) return false;
		if (Time.time < m_NextAllowedStartTime || !AllTrue("CanStart_", false, null, false))
		{
			CallAll("OnFailStart_", false, null);
			Argument = null;
			return false;
		}
		if (startIfAllowed) Start();
		return true;
	}

	public bool TryStart<T>(T argument)
	{
		Argument = argument;
		return TryStart();
	}

	public bool TryStop(bool stopIfAllowed = true)
	{
		if (!m_Active) return false;
		if (Time.time < m_NextAllowedStopTime || !AllTrue("CanStop_", false, null, false))
		{
			CallAll("OnFailStop_", false, null);
			return false;
		}
		if (stopIfAllowed) Stop();
		return true;
	}

	public void Start()
	{
		if (m_Active) return;
		m_Active = true;
		m_StopTimer.Cancel();
		m_NextAllowedStopTime = Time.time + MinDuration;
		CallAll("OnStart_", false, null);
		if (m_OnStart != null) m_OnStart();
		if (m_Active && AutoDuration > 0f)
			vp_Timer.In(AutoDuration, () => Stop(), m_StopTimer);
	}

	// a stop before MinDuration has passed happens when it has
	public void Stop(float forcedPauseDuration = 0f)
	{
		if (!m_Active) return;
		float wait = m_NextAllowedStopTime - Time.time;
		if (wait > 0f)
		{
			vp_Timer.In(wait, () => Stop(forcedPauseDuration), m_StopTimer);
			return;
		}
		m_StopTimer.Cancel();
		m_Active = false;
		m_NextAllowedStartTime = Time.time + (forcedPauseDuration > 0f ? forcedPauseDuration : MinPause);
		CallAll("OnStop_", false, null);
		if (m_OnStop != null) m_OnStop();
	}
}

public class vp_Activity<T> : vp_Activity
{
	internal vp_Activity(string name) : base(name) { }
}
