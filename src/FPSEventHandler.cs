using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// this component can be extended to hold custom player event lists, and
/// it can be used to administrate advanced context based state changes
/// </summary>
/// <remarks>should only be used on the player</remarks>
public class FPSEventHandler : vp_FPPlayerEventHandler
{
	
	// store instance
	protected static FPSEventHandler m_FPSEventHandler = null;
	
	// resources
	public vp_Value<Sprite> CrosshairSprite;
	
	// state pointers
	public vp_Activity Scope1;
	public vp_Activity Scope2;
	
	// real hard coded messages
	public vp_Message NextScope;
	
	//  scriptable values
	public vp_Value<Vector2> MouseSensitivity;
	
	// scriptable messages with return values
	public vp_Message<bool> HUDLowHealthEffect;
	
	public vp_Message<Vector3> SetPlayerPosition;
	
	public vp_Message<Quaternion> SetPlayerRotation;

	public vp_Value<AudioClip> CurrentWeaponReloadAudioClip;
	
	public vp_Attempt<int> RefillSpecifiedWeapon;

	public vp_Message<int,int> SpecifiedWeaponAmmoCount;
	public vp_Message<int,int> SpecifiedWeaponMaxAmmoCount;
	public vp_Message<int,int> SpecifiedWeaponClipCount;


	/// <summary>
	/// Singleton
	/// </summary>
	public static FPSEventHandler PlayerEventHandler
	{
		// Stays null until the first instance runs Awake.
		get
		{
			return m_FPSEventHandler;
		}
	}
	
	/// <summary>
	/// Only the first instance becomes the singleton. Later copies destroy their whole GameObject
	/// and return before base.Awake, so they never bind any events.
	/// </summary>
	protected override void Awake() {

		if (FPSEventHandler.m_FPSEventHandler == null)
		{
			FPSEventHandler.m_FPSEventHandler=this;			
		}
		else
		{
			Destroy (gameObject);
			return;
		}

		base.Awake();

		// bind state changes to the activity lengths
			BindStateToActivity(Scope1);
			BindStateToActivity(Scope2);

		// Once started, each scope activity stays active for at least 0.2 seconds.
		Scope1.MinDuration = 0.2f;
		Scope2.MinDuration = 0.2f;
		
	}
	
	/// <summary>
	/// recursively searches the hierarchy under the player to refresh the
	/// local list of state targets
	/// </summary>
	public virtual void RefreshStateTargets()
	{
		
		// Clearing first keeps repeated refreshes from duplicating targets. Inactive children are
		// included.
		m_StateTargets.Clear ();
		m_StateTargets.AddRange (gameObject.GetComponentsInChildren<vp_Component>(true));

	}
	
	/// <summary>
	/// Appends without any duplicate check.
	/// </summary>
	public virtual void AddStateTargets(vp_Component[] toAdd) {
		m_StateTargets.AddRange(toAdd);
	}
	
	protected virtual void OnDestroy() {
		
		// cancel all Timer instances so nothing will happen when re-loading
		// a level (a destroyed duplicate leaves the live player's timers running)
		if (m_FPSEventHandler == this)
			vp_Timer.CancelAll();
		
	}
	
}
