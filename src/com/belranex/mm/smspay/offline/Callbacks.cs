/*
 * Receives payment results from Java through an AndroidJavaProxy for the interface named in the
 * constructor. It logs each call and forwards it to a C# delegate that PayPlugin assigns.
 */
namespace com.belranex.mm.smspay.offline
{
    using System;
    using UnityEngine;
    /**
     * android-specific callbacks.
     */
    public class Callbacks : AndroidJavaProxy
    {
        public Action<string> OnPaySuccess;
        public Action<string, int> OnPayFailed;
        public Action<string> OnPayCancel;

        public Callbacks()
            : base("com.belranex.unity.mm.smspay.offline.Callbacks")
        {
        }

        /// <summary>
        /// Java calls these methods by name, so names and parameter types must match the Java
        /// interface; a null delegate leaves only the log line.
        /// </summary>
        void onPaySuccess(string code)
        {
            Debug.Log(string.Format("[{0}][{1}][{2}]", "MMSMSPayOffline", "onPaySuccess", code));
            if (OnPaySuccess != null)
            {
                OnPaySuccess(code);
            }
        }

        void onPayFailed(string code, int errorCode)
        {
            Debug.Log(string.Format("[{0}][{1}][{2}|{3}]", "MMSMSPayOffline", "onPayFailed", code, errorCode));
            if (OnPayFailed != null)
            {
                OnPayFailed(code, errorCode);
            }
        }

        void onPayCancel(string code)
        {
            Debug.Log(string.Format("[{0}][{1}][{2}]", "MMSMSPayOffline", "onPayCancel", code));
            if (OnPayCancel != null)
            {
                OnPayCancel(code);
            }
        }
    }
}
