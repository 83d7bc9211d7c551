using System;
using System.Collections.Generic;
using IAP;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The first scene's objects, built from the game's own start components with the values the
/// scene would hold, and the build settings' scene list.
/// </summary>
public static class StartScene
{
    public static readonly string[] Levels = { "Start", "UI", "Popup", "Loading" };

    /// <summary>
    /// The shop's products: the IAPSKU values the game sells, each with its cached store details.
    /// </summary>
    public static readonly IAPSKU[] Products = { IAPSKU.VIP, IAPSKU.GoldPack, IAPSKU.Diamond_1, IAPSKU.Diamond_2, IAPSKU.Diamond_3, IAPSKU.Diamond_4, IAPSKU.Diamond_5, IAPSKU.Diamond_6, IAPSKU.RemoveAds, IAPSKU.UnlockAllySolt, IAPSKU.UnlockAlly8, IAPSKU.RecoverStamina };

    public static void Build()
    {
        Application.levels.Clear();
        Application.levels.AddRange(Levels);

        Add<UICamera>("UICamera", null);
        Add<xData>("xData", null);
        Add<Initialize>("Initialize", null);
        Add<NetworkTime>("NetworkTime", time => time.UseLocalTime = true);
        Add<AudioController>("AudioController", null);
        Add<IAPCache>("IAPCache", cache => cache.iapCache = Products.ConvertAllToDetails());
        Add<IAPInitialize>("IAPInitialize", iap => iap.iapList = Products.ConvertAllToObjects());
        Add<SplashScreen>("SplashScreen", splash =>
        {
            splash.bg = new GameObject("Bg").AddComponent<Image>();
            splash.fg = new GameObject("Fg").AddComponent<Image>();
            splash.bg.transform.parent = splash.transform;
            splash.fg.transform.parent = splash.transform;
            splash.Default = new SplashScreen.Style();
            splash.MM = new SplashScreen.Style();
            splash.CTCC = new SplashScreen.Style { FgSprite = Resources.Load<Sprite>("Splash/CTCC") };
        });
    }

    /// <summary>
    /// Adds the component while its object is inactive, so Awake sees the scene's values.
    /// </summary>
    public static T Add<T>(string name, Action<T> setup) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        T component = go.AddComponent<T>();
        if (setup != null)
        {
            setup(component);
        }
        go.SetActive(true);
        return component;
    }

    static List<SkuDetails> ConvertAllToDetails(this IAPSKU[] skus)
    {
        return new List<IAPSKU>(skus).ConvertAll(sku => new SkuDetails { Sku = sku.ToString(), Title = sku.ToString(), Description = sku.ToString(), Price = "$0.99" });
    }

    static List<IAPObject> ConvertAllToObjects(this IAPSKU[] skus)
    {
        return new List<IAPSKU>(skus).ConvertAll(sku => new IAPObject
        {
            SKU = sku,
            RealStoreSku = "com.game." + sku.ToString().ToLowerInvariant(),
            NonConsumable = sku == IAPSKU.VIP || sku == IAPSKU.RemoveAds || sku == IAPSKU.UnlockAllySolt || sku == IAPSKU.UnlockAlly8,
            Stores = new[] { IAPStore.ChinaMobile, IAPStore.ChinaUnicom, IAPStore.QuaroLix }
        });
    }
}
