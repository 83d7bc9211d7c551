using UnityEngine;

namespace com.lanbenex.ufps {
	
	/// <summary>
	/// this is a custom fps/player camera that uses spring impulse 
	/// forces for crouch and land bobbing
	/// </summary>
	public class FPSCamera : vp_FPCamera
	{
		public Vector2 OnValue_MouseSensitivity
		{
			get { return MouseSensitivity; }
			set { MouseSensitivity = value; }
		}
		
		/// <summary>
		/// Any mouse movement this frame releases the target lock, so looking around frees the
		/// view.
		/// </summary>
		protected override void UpdateMouseLook()
		{
			base.UpdateMouseLook();
			if(m_MouseMove != Vector2.zero) {
				FPSCameraLockTarget.Instance.Unlock();
			}
		}
	}
	
}
