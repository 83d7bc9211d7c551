/*
 * Creates one Java Tools object in the static constructor and forwards parameterless calls to it
 * by method name, logging each one first.
 */
using UnityEngine;

namespace com.belranex.egame {
	///---------- Function ----------
	//##额外功能
	public static class Tools
	{
		private static string _tag="EGameTools";
		
		#region AndroidPlugin
		private static AndroidJavaObject plugin;

		/// <summary>
		/// Runs once, before the first use of any member, so MoreGames and Exit share one Java
		/// object.
		/// </summary>
		static Tools (){
			plugin = new AndroidJavaObject("com.belranex.unity.egame.Tools");
		}
		#endregion

		private static void call(string method)
		{
			Debug.Log(string.Format("[{0}][{1}]",_tag,method));
			plugin.Call(method);
		}

		public static void MoreGames()
		{
			call("MoreGames");
		}

		public static void Exit()
		{
			call("Exit");
		}
	}
}
