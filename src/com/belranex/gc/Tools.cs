using UnityEngine;

namespace com.belranex.gc {
	/// <summary>
	/// Static wrapper; the Java plugin object is created once, when the class is first used.
	/// </summary>
	public static class Tools
	{
		private static string _tag = "GCTools";
		private static AndroidJavaObject plugin;
		 

		static Tools ()
		{
			plugin = new AndroidJavaObject("cn.cmgame.billing.api.GamePayUnity");

		}

		public static void Exit() {
			Debug.Log(string.Format("[{0}][{1}]",_tag,"Exit"));
			// The name must equal the receiver name passed in the exit call below, because the exit result is
			// sent to a GameObject by that name.
			GameObject exitObj = new GameObject("CMGC_Exit");
			exitObj.AddComponent<CMGC_Exit>();
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject curActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
	        // The exit dialog is shown from the Android UI thread, so the Java call is posted
	        // there.
	        curActivity.Call("runOnUiThread", new AndroidJavaRunnable(()=>{      
				plugin.CallStatic("exit", curActivity, "CMGC_Exit", "GameExitCallback");
	        }));
		}
	}
}
