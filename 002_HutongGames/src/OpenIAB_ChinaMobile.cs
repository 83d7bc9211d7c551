using System;
using System.Collections.Generic;
using OnePF;
using UnityEngine;


public class OpenIAB_ChinaMobile : IOpenIAB
{
    public static readonly string STORE = "Store_ChinaMobile";
    private static Dictionary<string, string> _sku2storeSkuMappings = new Dictionary<string, string>();
    private static Dictionary<string, string> _storeSku2skuMappings = new Dictionary<string, string>();

    public static string GetSku(string storeSku)
    {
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
        OpenIAB.EventManager.SendMessage("OnQueryInventorySucceeded", "{\"purchaseMap\":[],\"skuMap\":[]}");
    }

    public void queryInventory(string[] skus)
    {
        queryInventory();
    }

    private static GameObject receiver;

    /// <summary>
    /// China Mobile's billing answers "storeSku|result" to the CmBillingPlugin object by name.
    /// </summary>
    public void purchaseProduct(string sku, string developerPayload = "")
    {
        if (receiver == null)
        {
            receiver = new GameObject("CmBillingPlugin");
            receiver.AddComponent<CmBillingPlugin>();
            GameObject.DontDestroyOnLoad(receiver);
        }
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject curActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        new AndroidJavaObject("cn.cmgame.billing.api.GamePayUnity").CallStatic("pay", curActivity, GetStoreSku(sku), receiver.name, "OnBillingResult");
    }

    public void purchaseSubscription(string sku, string developerPayload = "")
    {
        purchaseProduct(sku, developerPayload);
    }

    public void consumeProduct(Purchase purchase)
    {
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
