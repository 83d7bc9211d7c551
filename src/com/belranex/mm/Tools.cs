/*
 * Exposes MoreGames and Exit, which here only log an error through call; the Java object is still
 * created when the class is first used.
 */
using UnityEngine;

namespace com.belranex.mm {
	public static class Tools
	{
		private static string _tag = "MMTools";
		private static AndroidJavaObject plugin;
		 

		static Tools ()
		{
			plugin = new AndroidJavaObject("com.belranex.unity.mm.Tools");

		}

		static void call(string method){
			Debug.LogError(string.Format("[{0}] Tools.{1}() is only valid for ChinaMobile_MM.",_tag,method));
		}

		public static void MoreGames() {
			call("MoreGames");
		}

		public static void Exit() {
			call("Exit");
		}
	}
}
