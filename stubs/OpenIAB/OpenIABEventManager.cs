// Stand-in for OpenIAB's OpenIABEventManager: the static billing events, raised by the OpenIAB stand-in or by the
// messages the game's own store classes send to it (OnPurchaseSucceeded with purchase JSON, OnPurchaseFailed "code|message", ...).
using System;
using UnityEngine;

namespace OnePF
{
    public class OpenIABEventManager : MonoBehaviour
    {
        internal static OpenIABEventManager instance;

        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<Inventory> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;
        public static event Action<Purchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;
        // Subscribed to by the game; restoring is not offered by the stand-in, so these are never raised.
        public static event Action<string> transactionRestoredEvent;
        public static event Action<string> restoreFailedEvent;
        public static event Action restoreSucceededEvent;

        static OpenIABEventManager()
        {
            // Handlers of a finished test's objects must not hear the next test's billing.
            FrameLoop.resetting += () =>
            {
                billingSupportedEvent = null; billingNotSupportedEvent = null;
                queryInventorySucceededEvent = null; queryInventoryFailedEvent = null;
                purchaseSucceededEvent = null; purchaseFailedEvent = null;
                consumePurchaseSucceededEvent = null; consumePurchaseFailedEvent = null;
                transactionRestoredEvent = null; restoreFailedEvent = null; restoreSucceededEvent = null;
            };
        }

        private void Awake()
        {
            if (instance == null)
                instance = this;
        }

        private void OnDestroy()
        {
            if (instance == this)
                instance = null;
        }

        // Messages (sent with SendMessage by the game's store classes).
        private void OnBillingSupported(string empty) { RaiseBillingSupported(); }
        /// <summary>
        /// Only these five messages have handlers here; one reporting billing not supported, a
        /// failed query or consume, or a restore finds none, unlike OpenIAB's manager, which raises
        /// its events for those as well.
        /// </summary>
        private void OnQueryInventorySucceeded(string json) { RaiseQueryInventorySucceeded(new Inventory(json)); }
        private void OnPurchaseSucceeded(string json) { RaisePurchaseSucceeded(new Purchase(json)); }
        private void OnConsumePurchaseSucceeded(string json) { RaiseConsumePurchaseSucceeded(new Purchase(json)); }

        private void OnPurchaseFailed(string message)
        {
            int code = -1;
            string text = message ?? string.Empty;
            int bar = text.IndexOf('|');
            if (bar >= 0 && int.TryParse(text.Substring(0, bar), out code))
                text = text.Substring(bar + 1);
            else
                code = -1;
            RaisePurchaseFailed(code, text);
        }

        internal static void RaiseBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
        internal static void RaiseQueryInventorySucceeded(Inventory i) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(i); }
        internal static void RaiseQueryInventoryFailed(string e) { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(e); }
        internal static void RaisePurchaseSucceeded(Purchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
        internal static void RaisePurchaseFailed(int code, string e) { if (purchaseFailedEvent != null) purchaseFailedEvent(code, e); }
        internal static void RaiseConsumePurchaseSucceeded(Purchase p) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }
        internal static void RaiseConsumePurchaseFailed(string e) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(e); }
    }
}
