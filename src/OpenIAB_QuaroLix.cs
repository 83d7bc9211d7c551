/*
 * Adapts com.belranex.egame.PayPlugin to the OpenIAB store interface; results go back as
 * OpenIAB.EventManager messages. Only purchases reach the plugin: init, inventory and consume
 * answer with success immediately, subscription purchases reuse purchaseProduct, and
 * restoreTransactions raises no event. Static maps filled by mapSku translate between game SKUs
 * and store SKUs.
 */
using System;
using System.Collections.Generic;
using OnePF;
using UnityEngine;


public class OpenIAB_QuaroLix : IOpenIAB
{
    public static readonly string STORE = "Store_QuaroLix";
    private static Dictionary<string, string> _sku2storeSkuMappings = new Dictionary<string, string>();
    /// <summary>
    /// Kept in step with the forward map; a store SKU mapped twice keeps only the last game SKU.
    /// </summary>
    private static Dictionary<string, string> _storeSku2skuMappings = new Dictionary<string, string>();

    public static string GetSku(string storeSku)
    {
        // After mapSku("gems", STORE, "001"), GetSku("001") returns "gems", while an unknown "002"
        // returns "002".
        return _storeSku2skuMappings.ContainsKey(storeSku) ? _storeSku2skuMappings[storeSku] : storeSku;
    }

    public static string GetStoreSku(string sku)
    {
        return _sku2storeSkuMappings.ContainsKey(sku) ? _sku2storeSkuMappings[sku] : sku;
    }

    public void init(Options options)
    {
        OpenIAB.EventManager.SendMessage("OnBillingSupported", String.Empty);
    }

    public void mapSku(string sku, string storeName, string storeSku)
    {
        // Calls naming other stores leave both maps untouched.
        if (storeName == STORE)
        {
            _sku2storeSkuMappings[sku] = storeSku;
            _storeSku2skuMappings[storeSku] = sku;
        }
    }

    public void unbindService()
    {

    }

    public bool areSubscriptionsSupported()
    {
        return false;
    }

    public void queryInventory()
    {
        // The inventory is always empty, listing neither purchases nor SKU details.
        OpenIAB.EventManager.SendMessage("OnQueryInventorySucceeded", "{\"purchaseMap\":[],\"skuMap\":[]}");
    }

    public void queryInventory(string[] skus)
    {
        queryInventory();
    }

    public void purchaseProduct(string sku, string developerPayload = "")
    {
        com.belranex.egame.PayPlugin.Pay(GetStoreSku(sku), delegate(string alias) {
            // The purchase event is built from the SKU and payload passed in; the plugin's alias
            // argument is not used.
            OpenIAB.EventManager.SendMessage("OnPurchaseSucceeded", Purchase.CreateFromSku(sku, developerPayload).Serialize());
        }, delegate(string alias, int errorCode, string errorMsg) { 
            // Failures are forwarded as "code|message" with the plugin's values.
            OpenIAB.EventManager.SendMessage("OnPurchaseFailed", string.Format("{0}|{1}", errorCode, errorMsg));
        }, delegate(string alias) { 
            // A cancel arrives as OnPurchaseFailed with code -10000 and a cancel message.
            OpenIAB.EventManager.SendMessage("OnPurchaseFailed", string.Format("{0}|{1}", -10000, "道具支付已取消"));
        });
    }

    public void purchaseSubscription(string sku, string developerPayload = "")
    {
        purchaseProduct(sku, developerPayload);
    }

    public void consumeProduct(Purchase purchase)
    {
        // Consumption is confirmed at once with the serialized purchase, without contacting the
        // plugin.
        OpenIAB.EventManager.SendMessage("OnConsumePurchaseSucceeded", purchase.Serialize());
    }

    public void restoreTransactions()
    {
    }

    public bool isDebugLog()
    {
        return false;
    }

    public void enableDebugLogging(bool enabled)
    {
    }

    public void enableDebugLogging(bool enabled, string tag)
    {
    }
}
