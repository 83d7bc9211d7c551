/*
 * Connects game code to a Java payment object through one persistent MonoBehaviour. Awake on the
 * first instance builds a Callbacks proxy whose delegates start coroutines, and passes only that
 * proxy to the Java constructor. The static Pay forwards to that instance's doPay. doPay stores
 * the three handlers, then either reports success at once in test mode or asks Java to pay.
 * Results come back through the proxy and reach the stored handlers after the frame ends.
 */
namespace com.belranex.wo
{
    using System;
    using System.Collections;
    using UnityEngine;

    using com.belranex.wo.smspay.offline;
    using com.belranex.wo.smspay;
    public class PayPlugin : MonoBehaviour
    {
        private static string _tag = "WOSMSPayOffline";
        public bool isTest;
        private static PayPlugin instance;
        private Callbacks callbacks;
        private Action<string> OnPaySuccessHandler;
        private Action<string, int, string> OnPayFailedHandler;
        private Action<string> OnPayCancelHandler;
        private AndroidJavaObject plugin;

        void Awake()
        {
            // The first instance is kept across scene loads. A later one removes just this
            // component and returns before a second Java object is made.
            if (!instance)
            {
                instance = this;
                DontDestroyOnLoad(this);
            }
            else {
                Destroy(this);
                return;
            }
            callbacks = new Callbacks();
            callbacks.OnPaySuccess = code =>
                StartCoroutine(callOnPaySuccessHandler(code));
            callbacks.OnPayFailed = (code, errorCode) =>
                StartCoroutine(callOnPayFailedHandler(code, errorCode));
            callbacks.OnPayCancel = code =>
                StartCoroutine(callOnPayCancelHandler(code));
            plugin = new AndroidJavaObject("com.belranex.unity.wo.smspay.offline.PayPlugin",
                new object[]{
                    callbacks
            });
        }

        IEnumerator callOnPaySuccessHandler(string code)
        {
            yield return new WaitForEndOfFrame();
			OnPaySuccessHandler(code);
        }

        IEnumerator callOnPayFailedHandler(string code, int errorCode)
        {
            yield return new WaitForEndOfFrame();
            // The failure handler gets the raw code plus a text from ErrMsg, or the default text
            // for an unlisted code.
            OnPayFailedHandler(code, errorCode, ErrMsg.Get(errorCode));
        }

        IEnumerator callOnPayCancelHandler(string code)
        {
            yield return new WaitForEndOfFrame();
			OnPayCancelHandler(code);
        }

        void doPay(string payCode, Action<string> OnPaySuccess, Action<string, int, string> OnPayFailed, Action<string> OnPayCancel)
        {
            Debug.Log(string.Format("[{0}][Pay][{1}]", _tag, payCode));
            OnPaySuccessHandler = OnPaySuccess;
            OnPayFailedHandler = OnPayFailed;
            OnPayCancelHandler = OnPayCancel;
            if (isTest)
            {
                Debug.Log(string.Format("[{0}][OnPaySuccess][TEST]", _tag));
                OnPaySuccessHandler(payCode);
            }
            else
            {
                plugin.Call("pay", payCode);
            }
        }

        public static void Pay(string payCode, Action<string> OnPaySuccess, Action<string, int, string> OnPayFailed, Action<string> OnPayCancel)
        {
            // Needs an instance whose Awake has already run, because instance is only set there.
            instance.doPay(payCode, OnPaySuccess, OnPayFailed, OnPayCancel);
        }
    }
}
