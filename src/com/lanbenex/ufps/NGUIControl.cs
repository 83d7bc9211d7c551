/*
 * Base MonoBehaviour for UI controls. It caches its Transform in Awake and lazily fetches and
 * caches the shared player event handler and shield in static fields. In Start it marks itself
 * initialized and then calls OnEnable again.
 */
using UnityEngine;

namespace com.lanbenex.ufps {
	/// <summary>
	/// Root class for NGUI components, adding basic usefull variables
	/// </summary>
	public class NGUIControl : MonoBehaviour {
		protected Transform m_Transform;
		static FPSEventHandler _player;
		static FPSShield _shield;
		protected bool m_Initialized;

		protected static FPSEventHandler player { 
			get { 
				if (!_player) {
					_player = FPSEventHandler.PlayerEventHandler;
				}

				return _player;
			} 
		}

		protected static FPSShield shield { 
			get {
				if (!_shield) {
					_shield = FPSShield.Shield;
				}

				return _shield;
			} 
		}

		protected virtual void Awake() {
			m_Transform = transform;
		}

		/// <summary>
		/// Unity calls OnEnable before Start on first activation, so this second call lets
		/// subclasses run setup that requires m_Initialized to be true.
		/// </summary>
		protected virtual void Start() {
			m_Initialized = true;
			OnEnable();
		}

		protected virtual void OnDisable() {
		}

		protected virtual void OnEnable() {
		}

		protected virtual void OnPress(bool press) {
		}

		protected virtual void OnDrag(Vector2 delta) {
		}
	}
}
