using UnityEngine;

namespace com.lanbenex.ufps 
{
	public class FPSReloaderEffect : MonoBehaviour
	{
		
        public UIProgressBar progress;
		
		/// <summary>
		/// Game-time start of the running reload; 0 means no reload.
		/// </summary>
		private float start;

		private FPSEventHandler player {
			get {
				return FPSEventHandler.PlayerEventHandler;
			}
		}
		
		private FPSShield shield {
			get {
				return FPSShield.Shield;
			}
		}

		void Awake ()
		{
			progress.gameObject.SetActive(false);
			start = 0;

		}
		
		
		/// <summary>
		/// The reload start and stop handlers only fire while this is registered.
		/// </summary>
		void OnEnable ()
		{
			if(player != null)
				player.Register(this);
		}
		
		void OnDisable ()
		{
			if(player != null)
				player.Unregister(this);
		}
		
		void Update()
		{
			if(start > 0) {
				// Shows the elapsed fraction of AutoDuration, so 0.75 s into a 1.5 s reload shows
				// 0.5. Game time, as the reload's own timer counts it.
				progress.value = (Time.time - start)/player.Reload.AutoDuration;
			}
			
		}


		void OnStart_Reload() {
			start = Time.time;
			
			progress.gameObject.SetActive(true);
			
		}
		void OnStop_Reload() {
			progress.gameObject.SetActive(false);
			
			start = 0; 
		}
		
	}
}
