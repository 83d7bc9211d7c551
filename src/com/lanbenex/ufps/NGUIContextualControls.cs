using System.Collections.Generic;
using UnityEngine;
# pragma warning disable 618
namespace com.lanbenex.ufps
{
	/// <summary>
	/// This class demonstrates one way to add a bit of clarity to complex HUD interfaces by fading out the opacity of HUD controls
	/// that have no use in a given situation. Example: A firearm reload button typically has no use when the player dosn't
	/// have a loaded weapon.
	/// </summary>
	public class NGUIContextualControls : MonoBehaviour
	{
		/// <summary>
		/// gets the event handler
		/// </summary>
		public FPSEventHandler Player;
		/// <summary>
		/// UI button used for attacking (shown depending on conditions in this script)
		/// </summary>
		public GameObject AttackButton;
		/// <summary>
		/// UI button used for reloading (shown depending on conditions in this script)
		/// </summary>
		public GameObject ReloadButton;
		/// <summary>
		/// UI button used for zooming (shown depending on conditions in this script)
		/// </summary>
		public GameObject ZoomButton;
		/// <summary>
		/// UI button used for changing weapon (shown depending on conditions in this script)
		/// </summary>
		public GameObject ChangeWeaponButton;
		/// <summary>
		/// UI button used for moving the camera around the player (shown depending on conditions in this script)
		/// </summary>
		public GameObject RotateCameraButton;
		/// <summary>
		/// sets the duration on which transitions will occur for the buttons of this demo [SEC]
		/// </summary>
		public float FadeDuration = 0.25f;

		protected vp_UIManager m_Manager = null;
		protected bool m_Initialized = false;

		protected Dictionary<GameObject, NGUIContextualControl> m_Buttons = new Dictionary<GameObject, NGUIContextualControl>();

		public class NGUIContextualControl
		{
			public UIButton Button;

			/// <summary>
			/// A null object leaves Button null, which TweenColor checks for.
			/// </summary>
			public NGUIContextualControl(GameObject obj, bool active = false)
			{
				if (obj == null)
					return;

				// Takes the first UIButton found, including on inactive children; an object with
				// none throws here.
				Button = obj.GetComponentsInChildren<UIButton>(true)[0];
				Button.SetState(active ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled, true);
			}
		}

		/// <summary>
		/// sets up the event manager and the event handler
		/// </summary>
		protected virtual void Awake()
		{
			m_Manager = GetComponent<vp_UIManager>();
			// During play the player found at runtime always replaces the one set in the
			// inspector.
			if (Player == null || Application.isPlaying)
				Player = FPSEventHandler.PlayerEventHandler;
			if (Player == null || Application.isPlaying)
				Player = FindObjectOfType(typeof(FPSEventHandler)) as FPSEventHandler;

			SetupButtons();
		}

		protected virtual void Start()
		{
			m_Initialized = true;
		}

		/// <summary>
		/// updates the panel visibility
		/// </summary>
		protected virtual void Update()
		{
			UpdateVisibility();
		}

		protected virtual void SetupButtons()
		{
			// Guards against adding the buttons twice, since Dictionary.Add throws on a duplicate
			// key.
			if (m_Buttons.Count != 0)
				return;

			// add the assigned buttons to the list (a null key would throw)
			if (AttackButton != null) m_Buttons.Add(AttackButton, new NGUIContextualControl(AttackButton));
			if (ReloadButton != null) m_Buttons.Add(ReloadButton, new NGUIContextualControl(ReloadButton));
			if (ZoomButton != null) m_Buttons.Add(ZoomButton, new NGUIContextualControl(ZoomButton));
			if (ChangeWeaponButton != null) m_Buttons.Add(ChangeWeaponButton, new NGUIContextualControl(ChangeWeaponButton));
			if (RotateCameraButton != null) m_Buttons.Add(RotateCameraButton, new NGUIContextualControl(RotateCameraButton));
		}

		/// <summary>
		/// toggles the visibility of controls (attack, zoom, weapon change, camera rotation)
		/// based on current player stance, weapon wield status and player state
		/// </summary>
		protected virtual void UpdateVisibility()
		{
			// Waits for Start so the button states set in Awake are not changed before the first
			// frame.
			if (Player == null || !m_Initialized)
				return;

			//Assign default panel visibility
			bool attackControlVisible	= true;
			bool reloadControlVisible	= true;
			bool zoomControlVisible		= true;
			bool weaponControlVisible   = true;
			bool rotateControlVisible   = true;

			if (Player.Climb.Active || !Player.CurrentWeaponWielded.Get())
			{
				//Assign panel visibility
				zoomControlVisible =
				reloadControlVisible =
				attackControlVisible = false;
			}

			// Reload is shown only while no shield is up.
			if (reloadControlVisible)
				reloadControlVisible = !FPSShield.Shield.isActived;

			// While switching weapons no button changes state, so they keep whatever they showed
			// before the switch.
			if (Player.SetWeapon.Active)
				return;

			if (Player.Dead.Active)
			{
				rotateControlVisible = false;
				weaponControlVisible = false;
			}

			TweenColor(m_Buttons, AttackButton, attackControlVisible);
			TweenColor(m_Buttons, ReloadButton, reloadControlVisible);
			TweenColor(m_Buttons, ZoomButton, zoomControlVisible);
			TweenColor(m_Buttons, ChangeWeaponButton, weaponControlVisible);
			TweenColor(m_Buttons, RotateCameraButton, rotateControlVisible);
		}

		protected virtual void TweenColor(Dictionary<GameObject, NGUIContextualControl> buttons, GameObject button, bool active)
		{
			if (button == null || buttons == null)
				return;

			NGUIContextualControl control;
			if (buttons.TryGetValue(button, out control))
			{
				if (control.Button == null)
					return;

				control.Button.SetState(active ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled, false);
			}

			return;
		}
	}
}
