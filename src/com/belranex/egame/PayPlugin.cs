/*
 * Runs payments through an Android Java object as one persistent MonoBehaviour singleton. Awake
 * keeps the first instance, builds a Callbacks proxy whose delegates start coroutines, and creates
 * the Java object with that proxy. Pay forwards to the instance's doPay, which stores the three
 * handlers in shared fields and then either reports success at once in test mode or calls the Java
 * "pay" method. Java results reach the coroutines, which wait for the end of the frame before
 * invoking the stored handlers. Only one set of handlers is held, so a second Pay before the first
 * result replaces them.
 */
using System;
using System.Collections;
using UnityEngine;

namespace com.belranex.egame {
	///---------- SMSPay ----------
	//##计费
	public class PayPlugin : MonoBehaviour
	{
		//test
		public bool isTest;

		//======= !!! begin 为防止同时发起了多笔的付费申请，请游戏开发同仁，务必做好同一时间只能进行一笔付费申请 !!! =======
		//=== 以下提供一可参考的单例编写模块，也可以使用自己习惯的方式 ===
		private static PayPlugin instance;
		//====---- single mode code ---- ====
		void Awake()
		{
			// Unity's implicit bool treats a null or destroyed instance as false, so a destroyed
			// singleton is replaced by the next one to wake.
			if(!instance)
			{
				instance=this;
				DontDestroyOnLoad(this);
			}else{
				// Destroy(this) removes only this component, and the return skips creating a
				// second Java object and proxy.
				Destroy(this);
				return ;
			}

			callbacks=new com.belranex.egame.smspay.offline.Callbacks
			{
				OnPaySuccess=delegate(string code)      {StartCoroutine(callOnPaySuccessHandler(code));},
				OnPayFailed=delegate(string code,int errorCode){StartCoroutine(callOnPayFailedHandler(code,errorCode));},
				OnPayCancel=delegate(string code)       {StartCoroutine(callOnPayCancelHandler(code));}
			};
			plugin = new AndroidJavaObject("com.belranex.unity.egame.smspay.offline.PayPlugin", callbacks);
		}

		//回调---成功
		private IEnumerator callOnPaySuccessHandler(string code)
		{
			// Defers the stored handler to the end of the current frame, run from a coroutine on
			// this component.
			yield return new WaitForEndOfFrame();
			OnPaySuccessHandler(code);
		}

		//回调---失败
		private IEnumerator  callOnPayFailedHandler(string code,int errorCode)
		{
			yield return new WaitForEndOfFrame();
			// Codes missing from the ErrMsg table get its default text.
			OnPayFailedHandler(code,errorCode,smspay.ErrMsg.Get(errorCode));
		}

		//回调---取消
		private IEnumerator callOnPayCancelHandler(string code)
		{
			yield return new WaitForEndOfFrame();
			OnPayCancelHandler(code);
		}
		
		private static string _tag="EGameSMSPayOffline";

		private com.belranex.egame.smspay.offline.Callbacks callbacks;
		private Action<string> OnPaySuccessHandler;
		private Action<string,int,string> OnPayFailedHandler;
		private Action<string> OnPayCancelHandler;
		
		#region AndroidPlugin
		private AndroidJavaObject plugin;
		#endregion

		private void doPay(string payCode,
								Action<string> OnPaySuccess,
								Action<string,int,string> OnPayFailed,
								Action<string> OnPayCancel)
		{
			Debug.Log(string.Format("[{0}][Pay][{1}]",_tag,payCode));
			OnPaySuccessHandler=OnPaySuccess;
			OnPayFailedHandler=OnPayFailed;
			OnPayCancelHandler=OnPayCancel;
			if(isTest){
				Debug.Log(string.Format("[{0}][OnPaySuccess][TEST]",_tag));
				// In test mode success is reported synchronously, before Pay returns, and the Java
				// object is never called.
				OnPaySuccessHandler(payCode);
			}else{
				plugin.Call("pay",payCode);
			}
		}
		
		public static void Pay(string payCode,
								Action<string> OnPaySuccess,
								Action<string,int,string> OnPayFailed,
								Action<string> OnPayCancel)
		{
			// Requires that some PayPlugin has already run Awake, or instance is still null here.
			instance.doPay(payCode,OnPaySuccess,OnPayFailed,OnPayCancel);
		}
		
	}
}
