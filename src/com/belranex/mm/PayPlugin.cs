/*
 * Connects game code to a Java payment object through one persistent MonoBehaviour. Init stores
 * the app id and key in static fields. The first instance's Awake passes them, with a Callbacks
 * proxy, into the Java constructor, so Init has to run before that Awake. Java reports results
 * through the proxy, whose delegates start coroutines that call the handlers stored by doPay; on
 * failure ErrMsg adds a text. The public static Pay here only logs an error and starts no payment.
 */
namespace com.belranex.mm
{
    using System;
    using System.Collections;
    using UnityEngine;

    using com.belranex.mm.smspay.offline;
    using com.belranex.mm.smspay;
    public class PayPlugin : MonoBehaviour
    {
        private static string _tag = "MMSMSPayOffline";
        public bool isTest;
        private static PayPlugin instance;
        private Callbacks callbacks;
        private Action<string> OnPaySuccessHandler;
        private Action<string, int, string> OnPayFailedHandler;
        private Action<string> OnPayCancelHandler;

        static string AppId;
        static string AppKey;

        private AndroidJavaObject plugin;

        void Awake()
        {
            // Only the first instance is kept and survives scene loads. A later one destroys just
            // this component, not its GameObject, and returns before a second Java object is
            // created.
            if (!instance)
            {
                instance = this;
                DontDestroyOnLoad(this);
            }
            else
            {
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
            plugin = new AndroidJavaObject("com.belranex.unity.mm.smspay.offline.PayPlugin",
                new object[]{
                    callbacks,AppId, AppKey
            });
        }

        IEnumerator callOnPaySuccessHandler(string code)
        {
            // The stored handler runs from this coroutine at the end of a frame, not inside the
            // proxy call.
            yield return new WaitForEndOfFrame();
			OnPaySuccessHandler(code);
        }

        IEnumerator callOnPayFailedHandler(string code, int errorCode)
        {
            yield return new WaitForEndOfFrame();
            // Adds a readable text for the error code; an unknown code gets ErrMsg's default text.
            OnPayFailedHandler(code, errorCode, ErrMsg.Get(errorCode));
        }

        IEnumerator callOnPayCancelHandler(string code)
        {
            yield return new WaitForEndOfFrame();
			OnPayCancelHandler(code);
        }

        public static void Init(string appId, string appKey) {
            AppId = appId;
            AppKey = appKey;
        }

        void doPay(string payCode, Action<string> OnPaySuccess, Action<string, int, string> OnPayFailed, Action<string> OnPayCancel)
        {
            Debug.Log(string.Format("[{0}][Pay][{1}]", _tag, payCode));
            OnPaySuccessHandler = OnPaySuccess;
            OnPayFailedHandler = OnPayFailed;
            OnPayCancelHandler = OnPayCancel;
            // In test mode success is reported at once and synchronously, and Java is not called.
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
            Debug.LogError(string.Format("[{0}] PayPlugin.Pay() is only valid for ChinaMobile_MM", _tag));
        }
    }
}
