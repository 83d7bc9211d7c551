namespace com.lanbenex.ufps {
	
	public class FPSInputMobile : vp_FPInputMobile
	{
		/// <summary>
		/// Only forwards to the base mobile input update.
		/// </summary>
		protected override void Update()
		{
			base.Update();
        }
	
	}
	
}
