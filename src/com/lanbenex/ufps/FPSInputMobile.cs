using UnityEngine;

namespace com.lanbenex.ufps {
	
	/// <summary>
	/// The player's input from the touch controls, which answer through NGUIInput: Attack is held,
	/// Reload and Zoom are tapped, and the look pad's drag is the look input the camera reads.
	/// </summary>
	public class FPSInputMobile : vp_FPInputMobile
	{
		protected override void Update()
		{
			base.Update();
			vp_FPPlayerEventHandler player = (vp_FPPlayerEventHandler)EventHandler;
			if (NGUIInput.GetButton("Attack"))
				player.Attack.TryStart();
			else
				player.Attack.TryStop();
			if (NGUIInput.GetButtonDown("Reload"))
				player.Reload.TryStart();
			// A tap on Zoom toggles it.
			if (NGUIInput.GetButtonDown("Zoom") && !player.Zoom.TryStop())
				player.Zoom.TryStart();
        }

		protected virtual Vector2 OnValue_InputRawLook
		{
			get { return new Vector2(NGUIInput.GetLookAxis("Mouse X"), NGUIInput.GetLookAxis("Mouse Y")); }
		}
	
	}
	
}
