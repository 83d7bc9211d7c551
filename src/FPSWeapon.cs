/*
 * Builds a first-person weapon and drives its scopes. Start loads the model, places the weapon
 * transform under a new group object, and sets up springs on both. SetWeaponSetting counts the
 * configured scopes, from 0 to 2. Zoom, stop-zoom and NextScope all go through StartScope.
 * StartScope picks Scope1 or Scope2 on the player's event handler and runs it at once or after
 * ScopeDelay on one shared timer handle. Starting a scope stops rendering the weapon, and stopping
 * one restores it.
 */
using com.lanbenex.ufps;
using DG.Tweening;
using System;
using UnityEngine;

public class FPSWeapon : vp_FPWeapon, IFPSWeaponSetting {
	/// <summary>
	/// Stays 0 until SetWeaponSetting runs, so zoom selects no scope before a setting arrives.
	/// </summary>
	private int scopeCount = 0;
	private FPSEventHandler m_FPSPlayer;
	/// <summary>
	/// Only ever toggles between 1 and 2, and the value is kept across zooms.
	/// </summary>
	private int currentScope = 1;
	public float ScopeDelay = 0.3f;
	/// <summary>
	/// Shared by every delayed scope callback, so any new scope request cancels a pending one
	/// before it fires.
	/// </summary>
	protected vp_Timer.Handle scopeHanlder = new vp_Timer.Handle ();

	protected override void Awake () {
		base.Awake ();
	}

	protected override void Start () {
		ResetState ();
		InstantiateWeaponModel ();
		// The group is created after the model and takes the weapon's old parent, then the weapon
		// moves inside it. Offset and rotation springs act on the group, and pivot springs act on
		// the weapon transform.
		m_WeaponGroup = new GameObject (name + "Transform");
		m_WeaponGroupTransform = m_WeaponGroup.transform;
		m_WeaponGroupTransform.parent = Transform.parent;
		m_WeaponGroupTransform.localPosition = PositionOffset;
		Transform.parent = m_WeaponGroupTransform;
		Transform.localPosition = Vector3.zero;
		m_WeaponGroupTransform.localEulerAngles = RotationOffset;
		vp_Layer.Set (base.gameObject, vp_Layer.LocalPlayer, true);
		m_PositionSpring = new vp_Spring (m_WeaponGroup.gameObject.transform, vp_Spring.UpdateMode.Position, true);
		m_PositionSpring.RestState = PositionOffset;
		m_PositionPivotSpring = new vp_Spring (Transform, vp_Spring.UpdateMode.Position, true);
		m_PositionPivotSpring.RestState = PositionPivot;
		m_PositionSpring2 = new vp_Spring (Transform, vp_Spring.UpdateMode.PositionAdditive, true);
		m_PositionSpring2.MinVelocity = 1E-05f;
		m_RotationSpring = new vp_Spring (m_WeaponGroup.gameObject.transform, vp_Spring.UpdateMode.Rotation, true);
		m_RotationSpring.RestState = RotationOffset;
		m_RotationPivotSpring = new vp_Spring (Transform, vp_Spring.UpdateMode.Rotation, true);
		m_RotationPivotSpring.RestState = RotationPivot;
		m_RotationSpring2 = new vp_Spring (m_WeaponGroup.gameObject.transform, vp_Spring.UpdateMode.RotationAdditive, true);
		m_RotationSpring2.MinVelocity = 1E-05f;
		SnapSprings ();
		Refresh ();
		EnableRendersLightProbs ();
	}

	protected virtual void EnableRendersLightProbs () {
		// Walks the list from the end, and an empty list skips the loop.
		var count = Renderers.Count; while (count > 0) {
			Renderers[--count].useLightProbes = true;
			Renderers[count].lightProbeAnchor = m_WeaponGroupTransform;
		}
	}

	public void SetWeaponSetting (FPSWeaponSetting setting) {
		scopeCount = 0;
		if (!string.IsNullOrEmpty(setting.Gun.Scope1))
			scopeCount++;
		if (!string.IsNullOrEmpty(setting.Gun.Scope2))
			scopeCount++;
	}
	/// <summary>
	/// The cast is cached once it succeeds. If EventHandler is missing or is not an
	/// FPSEventHandler, this returns null and tries again on the next access.
	/// </summary>
	protected FPSEventHandler Player {
		get {
			if (m_FPSPlayer == null) {
				if (EventHandler != null)
					m_FPSPlayer = EventHandler as FPSEventHandler;
			}
			return m_FPSPlayer;
		}
	}
	public virtual void OnStart_SetWeapon () {
		CancelTimers();
	}

	public virtual void OnStart_Zoom () {
		StartScope (ScopeDelay);
	}
	public virtual void OnStop_Zoom () {
		StartScope (0f, false);
	}
	/// <summary>
	/// Stops the current scope immediately, flips the index, then starts the new scope with no
	/// delay. With one scope, 1 becomes 2, which clamps back to 1, so Scope1 stops and restarts.
	/// </summary>
	public virtual void OnMessage_NextScope () {
		StartScope (0f, false);
		if (currentScope == 1)
			currentScope = 2;
		else if (currentScope == 2)
			currentScope = 1;
		StartScope (0f);
	}
	protected virtual void StartScope (float delay, bool start = true) {
		scopeHanlder.Cancel();
		// Clamped for this call only. A gun with no scopes gets 0, which matches no case, so zoom
		// does nothing. With one scope, the toggle to 2 falls back to 1.
		int scope = Mathf.Clamp(currentScope, 0, scopeCount);
		vp_Timer.Callback cback = null;
		switch (scope) {
			case 1:
				if (start)
					cback = () => { Player.Scope1.Start (); };
				else
					cback = () => { Player.Scope1.Stop (); };
				break;
			case 2:
				if (start)
					cback = () => { Player.Scope2.Start (); };
				else
					cback = () => { Player.Scope2.Stop (); };
				break;
		}
		// A positive delay schedules the callback on the shared handle, and zero runs it now. A
		// negative delay runs nothing.
		if (cback != null && delay > 0f)
			vp_Timer.In (delay, cback, scopeHanlder);
		else if (cback != null && delay == 0f)
			cback();
	}
	private void CancelTimers () {
		scopeHanlder.Cancel();
	}
	public virtual void OnStart_Scope1 () {
		Rendering = false;
	}
	public virtual void OnStop_Scope1 () {
		Rendering = true;
	}
	public virtual void OnStart_Scope2 () {
		Rendering = false;
	}
	public virtual void OnStop_Scope2 () {
		Rendering = true;
	}
	public override bool Wielded { get { return m_Wielded; } }
	
	/// <summary>
	/// Refuses to start a scope that is already active or one the gun has no configured slot for.
	/// </summary>
	protected virtual bool CanStart_Scope1 () {
		if (Player.Scope1.Active) return false;
		return scopeCount >= 1;
	}
	protected virtual bool CanStart_Scope2 () {
		if (Player.Scope2.Active) return false;
		return scopeCount >= 2;
	}
	/// <summary>
	/// instantiates the weapon model prefab and adds it to this
	/// scene gameobject as a child
	/// </summary>
	public override void InstantiateWeaponModel () {
		if (WeaponPrefab != null) {
			// Destroys the old model only when it is a separate object, so a previous fallback to
			// this GameObject is never destroyed.
			if ((m_WeaponModel != null) && (m_WeaponModel != base.gameObject))
				GameObject.Destroy(m_WeaponModel);
			m_WeaponModel = GameObjectUtils.Instantiate (WeaponPrefab);
			m_WeaponModel.transform.parent = base.transform;
			m_WeaponModel.transform.localPosition = Vector3.zero;
			m_WeaponModel.transform.localScale = new Vector3 (1f, 1f, RenderingZScale);
			m_WeaponModel.transform.localEulerAngles = Vector3.zero;
			if ((m_WeaponCamera != null) && (vp_Utility.IsActive (m_WeaponCamera.gameObject)))
				vp_Layer.Set (m_WeaponModel, vp_Layer.Weapon, true);
		} else
			m_WeaponModel = base.gameObject;

		CacheRenderers ();
	}
}
