// Stand-in for UFPS's touch UI helpers: vp_UIManager (marker component), vp_UIContextualControls
// (fades controls in and out with the player's state: attack/reload/zoom only with a wielded
// weapon, nothing while dead), vp_UIContextualControl and vp_NGUITween.FadeTo (alpha over time).
using System.Collections.Generic;
using UnityEngine;

public class vp_UIManager : MonoBehaviour
{
}

public class vp_UIContextualControl
{
	public vp_Timer.Handle Handle = new vp_Timer.Handle();
	internal GameObject m_Object;
	internal bool m_Active;

	public vp_UIContextualControl(GameObject obj, bool active = false)
	{
		m_Object = obj;
		m_Active = active;
	}
}

public class vp_UIContextualControls : MonoBehaviour
{
	public GameObject AttackButton;
	public GameObject JumpButton;
	public GameObject ReloadButton;
	public GameObject ZoomButton;
	public GameObject RunButton;
	public float FadeDuration = 0.25f;

	protected List<vp_UIContextualControl> m_Buttons = new List<vp_UIContextualControl>();
	vp_FPPlayerEventHandler m_Player;

	protected virtual void Awake()
	{
		m_Buttons = new List<vp_UIContextualControl>();
		SetupButtons();
	}

	protected virtual void SetupButtons()
	{
		if (m_Buttons.Count > 0) return;
		foreach (var b in new[] { AttackButton, JumpButton, ReloadButton, ZoomButton, RunButton })
			if (b != null) m_Buttons.Add(new vp_UIContextualControl(b, b == JumpButton || b == RunButton));
	}

	protected virtual void Update()
	{
		if (m_Player == null) m_Player = FindObjectOfType(typeof(vp_FPPlayerEventHandler)) as vp_FPPlayerEventHandler;
		if (m_Player == null) return;
		bool alive = !m_Player.Dead.Active;
		bool armed = alive && m_Player.CurrentWeaponWielded.Get();
		foreach (var b in m_Buttons)
		{
			if (b == null || b.m_Object == null) continue;
			bool show = (b.m_Object == JumpButton || b.m_Object == RunButton) ? alive : armed;
			if (show == b.m_Active) continue;
			b.m_Active = show;
			TweenColor(b, show);
		}
	}

	/// <summary>
	/// Empty in this stub, so Update only flips m_Active and no button's look changes; in UFPS this
	/// method tweens the button's widget toward its shown or hidden color.
	/// </summary>
	protected virtual void TweenColor(vp_UIContextualControl button, bool active) { }
}

public static class vp_NGUITween
{
	// moves the widget's alpha to 'alpha' over 'duration' scaled seconds; the handle cancels it
	public static void FadeTo(UIWidget widget, float alpha, float duration, vp_Timer.Handle handle)
	{
		if (handle == null) handle = new vp_Timer.Handle();
		handle.Cancel();
		if (widget == null) return;
		if (duration <= 0f) { widget.alpha = alpha; return; }
		float from = widget.alpha, start = Time.time;
		vp_Timer.In(0f, () =>
		{
			if (widget == null) { handle.Cancel(); return; }
			float t = Mathf.Clamp01((Time.time - start) / duration);
			widget.alpha = Mathf.Lerp(from, alpha, t);
			if (t >= 1f) handle.Cancel();
		}, -1, 0f, handle);
	}
}
