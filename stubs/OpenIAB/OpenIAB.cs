// Stand-in for OpenIAB's OpenIAB class (the billing service): answers billing supported and lists the mapped SKUs,
// but every purchase fails as cancelled; only a test's own TestMakeNextPurchaseSucceed can let one purchase through.
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
    public static class OpenIAB
    {
        public const int UserCancelled = -1005;

        private static readonly Dictionary<string, string> storeSkus = new Dictionary<string, string>();
        private static readonly HashSet<string> nextPurchaseSucceeds = new HashSet<string>();
        private static readonly Dictionary<string, Purchase> unconsumed = new Dictionary<string, Purchase>();
        private static bool bound;

        static OpenIAB()
        {
            FrameLoop.resetting += () => { storeSkus.Clear(); nextPurchaseSucceeds.Clear(); unconsumed.Clear(); bound = false; };
        }

        // The object holding the OpenIABEventManager; one is made if the scene has none.
        public static GameObject EventManager
        {
            get
            {
                if (OpenIABEventManager.instance == null)
                    new GameObject("OpenIABEventManager").AddComponent<OpenIABEventManager>();
                return OpenIABEventManager.instance.gameObject;
            }
        }

        // Stand-in only: the next purchaseProduct/purchaseSubscription of this sku succeeds (once). Nothing else grants one.
        public static void TestMakeNextPurchaseSucceed(string sku)
        {
            nextPurchaseSucceeds.Add(sku);
        }

        public static void init(Options options)
        {
            // The options are ignored here, so no store is chosen and no key is checked, and
            // billing is reported supported at once; OpenIAB itself picks a store from them.
            bound = true;
            OpenIABEventManager.RaiseBillingSupported();
        }

        public static void mapSku(string sku, string storeName, string storeSku)
        {
            // The store name is ignored here, so mapping one sku for a second store overwrites the
            // first; OpenIAB keeps a separate mapping for each store.
            storeSkus[sku] = storeSku;
        }

        public static void unbindService()
        {
            bound = false;
        }

        // Lists each asked sku the game mapped (title and description are its store sku), plus purchases not yet consumed.
        public static void queryInventory(string[] skus)
        {
            if (!bound)
            {
                OpenIABEventManager.RaiseQueryInventoryFailed("Billing service is not set up (call init first)");
                return;
            }
            var inventory = new Inventory("{\"purchaseMap\":[],\"skuMap\":[]}");
            foreach (string sku in skus ?? new List<string>(storeSkus.Keys).ToArray())
            {
                string storeSku;
                // Price and currency are fixed at $0.00 and USD here instead of coming from the
                // store.
                if (sku != null && storeSkus.TryGetValue(sku, out storeSku))
                    inventory.AddSkuDetails(new SkuDetails(sku, storeSku, storeSku, "$0.00", "USD"));
            }
            foreach (Purchase p in unconsumed.Values)
                inventory.AddPurchase(p);
            OpenIABEventManager.RaiseQueryInventorySucceeded(inventory);
        }

        public static void purchaseProduct(string sku, string developerPayload = "")
        {
            if (sku != null && nextPurchaseSucceeds.Remove(sku))
            {
                Purchase purchase = Purchase.CreateFromSku(sku, developerPayload);
                unconsumed[purchase.Token] = purchase;
                OpenIABEventManager.RaisePurchaseSucceeded(purchase);
                return;
            }
            OpenIABEventManager.RaisePurchaseFailed(UserCancelled, "User cancelled (billing stand-in: nothing is paid here)");
        }

        public static void purchaseSubscription(string sku, string developerPayload = "")
        {
            purchaseProduct(sku, developerPayload);
        }

        // Only a purchase this service sold and has not consumed yet can be consumed.
        public static void consumeProduct(Purchase purchase)
        {
            if (purchase != null && purchase.Token != null && unconsumed.Remove(purchase.Token))
                OpenIABEventManager.RaiseConsumePurchaseSucceeded(purchase);
            else
                OpenIABEventManager.RaiseConsumePurchaseFailed("Consume failed: no such unconsumed purchase");
        }
    }

    public interface IOpenIAB
    {
        void init(Options options);
        void mapSku(string sku, string storeName, string storeSku);
        void unbindService();
        bool areSubscriptionsSupported();
        void queryInventory();
        void queryInventory(string[] skus);
        void purchaseProduct(string sku, string developerPayload = "");
        void purchaseSubscription(string sku, string developerPayload = "");
        void consumeProduct(Purchase purchase);
        void restoreTransactions();
        bool isDebugLog();
        void enableDebugLogging(bool enabled);
        void enableDebugLogging(bool enabled, string tag);
    }

    public class Options
    {
        public string[] prefferedStoreNames = new string[0];
        public OptionsVerifyMode verifyMode = OptionsVerifyMode.VERIFY_SKIP;
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
    }

    public enum OptionsVerifyMode
    {
        VERIFY_ONLY_KNOWN = 1,
        VERIFY_SKIP = 2,
    }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }
}
