/*
 * Forwards MoreGames and Exit by name, with no arguments, to a Java object created when the class
 * is first used, logging each call first.
 */
using UnityEngine;

namespace com.belranex.wo {
	public static class Tools
	{
		private static string _tag = "WOTools";
		private static AndroidJavaObject plugin;
		 

		static Tools ()
		{
			plugin = new AndroidJavaObject("com.belranex.unity.wo.Tools");

		}

		static void call(string method){
			Debug.Log(string.Format("[{0}][{1}]",_tag,method));
			plugin.Call(method);
		}

		public static void MoreGames() {
			call("MoreGames");
		}

		public static void Exit() {
			call("Exit");
		}
	}
}
