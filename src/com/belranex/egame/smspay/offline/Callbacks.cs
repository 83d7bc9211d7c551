/*
 * Acts as an AndroidJavaProxy for a Java callback interface. The Java side invokes the private
 * lower-case methods by name, and each logs its arguments and then forwards them to the matching
 * public delegate if one is set.
 */
using System;
using UnityEngine;

namespace com.belranex.egame.smspay.offline
{
	public class Callbacks : AndroidJavaProxy
	{
		public Action<string> OnPaySuccess;
		public Action<string,int> OnPayFailed;
		public Action<string> OnPayCancel;

		/// <summary>
		/// The string must match the Java interface's full name for Java to accept this proxy.
		/// </summary>
		public Callbacks() : base ("com.belranex.unity.egame.smspay.offline.Callbacks")
		{
		}

		//回调---成功
		private void onPaySuccess( /* [String] */ string code)
		{
			Debug.Log(string.Format("[EGameSMSPayOffline][onPaySuccess][{0}]",code));
			// With no delegate assigned, the event is only logged and then dropped.
			if(OnPaySuccess!=null)	OnPaySuccess(code);
		}
		//回调---失败
		private void onPayFailed( /* [String] */ string code,int errorCode)
		{
			Debug.Log(string.Format("[EGameSMSPayOffline][onPayFailed][{0}|{1}]",code,errorCode));
			if(OnPayFailed!=null)	OnPayFailed(code,errorCode);
		}
		//回调---取消
		private void onPayCancel( /* [String] */ string code)
		{
			Debug.Log(string.Format("[EGameSMSPayOffline][onPayCancel][{0}]",code));
			if(OnPayCancel!=null)	OnPayCancel(code);
		}
	}
}
