// Stand-in for UFPS's vp_Component (base of its player components: registers with the event
// handler found in its parents while enabled), vp_Spring (rest states only, no simulation),
// vp_Utility and vp_Layer.
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class vp_Component : MonoBehaviour
{
	Transform m_Transform;
	vp_EventHandler m_EventHandler;
	AudioSource m_Audio;
	HashSet<string> m_States;

	public Transform Transform { get { if (m_Transform == null) m_Transform = transform; return m_Transform; } }

	public vp_EventHandler EventHandler
	{
		get
		{
			if (m_EventHandler == null)
				for (Transform t = transform; t != null && m_EventHandler == null; t = t.parent)
					m_EventHandler = t.GetComponent<vp_EventHandler>();
			return m_EventHandler;
		}
	}

	public AudioSource Audio { get { if (m_Audio == null) m_Audio = GetComponent<AudioSource>(); return m_Audio; } }

	protected virtual void Awake()
	{
		m_Transform = transform;
		m_EventHandler = null;
	}

	protected virtual void Start() { }

	protected virtual void Update() { }

	protected virtual void OnEnable()
	{
		if (EventHandler != null) EventHandler.Register(this);
	}

	protected virtual void OnDisable()
	{
		if (EventHandler != null) EventHandler.Unregister(this);
	}

	// states (named after the player's bound activities) have no presets here: only recorded
	internal void SetStateInternal(string state, bool enabled)
	{
		if (m_States == null) m_States = new HashSet<string>();
		if (enabled) m_States.Add(state); else m_States.Remove(state);
	}

	public void RefreshDefaultState() { }

	public void ResetState() { if (m_States != null) m_States.Clear(); }

	public virtual void Refresh() { }
}

// holds a transform's rest state for one channel; Snap puts the transform there
public class vp_Spring
{
	public enum UpdateMode { Position, PositionAdditive, Rotation, RotationAdditive, Scale, ScaleAdditive }

	public Vector3 RestState = Vector3.zero;
	public float MinVelocity = 1e-7f;
	readonly Transform m_Transform;
	readonly UpdateMode m_Mode;

	public vp_Spring(Transform transform, UpdateMode mode, bool autoUpdate = true)
	{
		m_Transform = transform;
		m_Mode = mode;
	}

	internal void Snap()
	{
		if (m_Transform == null) return;
		switch (m_Mode)
		{
			case UpdateMode.Position: m_Transform.localPosition = RestState; break;
			case UpdateMode.Rotation: m_Transform.localEulerAngles = RestState; break;
			case UpdateMode.Scale: m_Transform.localScale = RestState; break;
		}
	}
}

public static class vp_Utility
{
	public static bool IsActive(GameObject obj)
	{
		return obj != null && obj.activeSelf;
	}

	// "Type.Method" of the caller 'level' frames up
	public static string GetErrorLocation(int level = 1, bool showOnlyLast = false)
	{
		var frame = new StackTrace().GetFrame(level + 1);
		var m = frame == null ? null : frame.GetMethod();
		if (m == null) return "";
		return (m.DeclaringType != null ? m.DeclaringType.Name + "." : "") + m.Name;
	}

	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
	{
		return Object.Instantiate(original, position, rotation);
	}
}

// the project's layer numbers
public static class vp_Layer
{
	const int IgnoreRaycast = 2;
	const int Water = 4;
	public const int Enemy = 25;
	public const int LocalPlayer = 30;
	public const int Weapon = 31;

	public static class Mask
	{
		// what stops a bullet: everything but the local player, its weapon, water and ignore-raycast
		public const int BulletBlockers = ~((1 << LocalPlayer) | (1 << Weapon) | (1 << IgnoreRaycast) | (1 << Water));
	}

	public static void Set(GameObject obj, int layer, bool recursive = false)
	{
		if (obj == null) return;
		obj.layer = layer;
		if (!recursive) return;
		Transform t = obj.transform;
		for (int i = 0; i < t.childCount; i++)
			Set(t.GetChild(i).gameObject, layer, true);
	}
}
