// Stand-in for UFPS's vp_EventHandler and vp_FPPlayerEventHandler: on Awake every public event
// field is created (named after the field); Register(target) binds the target's OnMessage_X,
// OnValue_X (property), OnAttempt_X, CanStart_X, CanStop_X, OnStart_X, OnStop_X, OnFailStart_X,
// OnFailStop_X members (any access level, most derived first) to the event X.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

public class vp_EventHandler : MonoBehaviour
{
	// kept outside the object: a clone (which copies fields) must make its own events
	static readonly ConditionalWeakTable<vp_EventHandler, Dictionary<string, vp_Event>> s_Events = new ConditionalWeakTable<vp_EventHandler, Dictionary<string, vp_Event>>();

	protected virtual void Awake()
	{
		InitEvents();
	}

	Dictionary<string, vp_Event> InitEvents()
	{
		Dictionary<string, vp_Event> events;
		if (s_Events.TryGetValue(this, out events)) return events;
		events = new Dictionary<string, vp_Event>();
		s_Events.Add(this, events);
		foreach (var f in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (!typeof(vp_Event).IsAssignableFrom(f.FieldType) || f.FieldType.IsAbstract) continue;
			var e = (vp_Event)Activator.CreateInstance(f.FieldType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { f.Name }, null);
			f.SetValue(this, e);
			events[f.Name] = e;
		}
		return events;
	}

	public void Register(object target)
	{
		if (target == null) return;
		var events = InitEvents();
		Unregister(target);
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		var seen = new HashSet<string>();
		for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
		{
			foreach (var m in t.GetMethods(flags))
				if (!m.IsSpecialName && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && seen.Add(m.Name))
					Bind(events, target, m.Name, m, false);
			foreach (var p in t.GetProperties(flags))
				if (seen.Add(p.Name))
					Bind(events, target, p.Name, p, true);
		}
	}

	static void Bind(Dictionary<string, vp_Event> events, object target, string member, MemberInfo info, bool isProperty)
	{
		int i = member.IndexOf('_');
		if (i <= 0 || i == member.Length - 1) return;
		string prefix = member.Substring(0, i + 1);
		if ((prefix == "OnValue_") != isProperty) return;
		vp_Event e;
		if (!events.TryGetValue(member.Substring(i + 1), out e) || Array.IndexOf(e.Prefixes, prefix) < 0) return;
		e.Bind(prefix, target, info);
	}

	public void Unregister(object target)
	{
		Dictionary<string, vp_Event> events;
		if (target == null || !s_Events.TryGetValue(this, out events)) return;
		foreach (var e in events.Values)
			e.Unbind(target);
	}
}

// the player's events, as the game's code uses them
public class vp_FPPlayerEventHandler : vp_EventHandler
{
	public vp_Message Stop;

	public vp_Value<float> Health;
	public vp_Value<Vector3> Position;
	public vp_Value<Vector2> Rotation;
	public vp_Value<Vector2> InputRawLook;	// the look input the camera turns by (answered by the input component)

	public vp_Value<int> CurrentWeaponIndex;
	public vp_Value<string> CurrentWeaponName;
	public vp_Value<bool> CurrentWeaponWielded;
	public vp_Value<int> CurrentWeaponAmmoCount;
	public vp_Value<int> CurrentWeaponMaxAmmoCount;
	public vp_Value<int> CurrentWeaponClipCount;
	public vp_Value<float> CurrentWeaponReloadDuration;

	public vp_Attempt AutoReload;
	public vp_Attempt DepleteAmmo;
	public vp_Attempt RefillCurrentWeapon;
	public vp_Attempt<string> SetWeaponByName;

	public vp_Activity Attack;
	public vp_Activity Reload;
	public vp_Activity Zoom;
	public vp_Activity Climb;
	public vp_Activity Dead;
	public vp_Activity<int> SetWeapon;
	public vp_Activity<Vector3> Earthquake;

	// components whose state follows the bound activities
	protected List<vp_Component> m_StateTargets = new List<vp_Component>();

	protected override void Awake()
	{
		base.Awake();
		m_StateTargets = new List<vp_Component>(GetComponentsInChildren<vp_Component>(true));
	}

	// while the activity runs, a state named after it is on in every state target
	protected void BindStateToActivity(vp_Activity activity)
	{
		string state = activity.m_Name;
		activity.m_OnStart += () => SetState(state, true);
		activity.m_OnStop += () => SetState(state, false);
	}

	void SetState(string state, bool enabled)
	{
		foreach (var c in m_StateTargets)
			if (c != null) c.SetStateInternal(state, enabled);
	}
}
