using System;
using System.Collections.Generic;
using System.Reflection;
using HutongGames.PlayMaker;
using IAP;
using UnityEngine;

/// <summary>
/// The objects the shop's scenes hold: the UI root with the popup, drop-down and toast FSMs (their
/// graphs cut down to the states the actions send to), the billing objects and the shop list.
/// </summary>
public class ShopScene
{
    public PlayMakerFSM Fsm, DropFsm, ToastFsm;
    public UIPopup Popup;
    public UIDropDown Drop;
    public UIToast Toast;
    public Transform Root;

    public string State { get { return Fsm.ActiveStateName; } }

    /// <summary>The player presses the popup's OK, Cancel or (ads) Done button.</summary>
    public void Answer(UIPopupResult result) { Fsm.SendEvent("UI_Popup_Result/" + result); }

    /// <summary>Runs frames until the popup is in the state (true) or two seconds pass.</summary>
    public bool Shows(string state) { return FrameLoop.RunUntil(() => State == state, 2f); }

    /// <summary>Shows the popup of the state and presses a button on it.</summary>
    public void Answer(string state, UIPopupResult result)
    {
        Xunit.Assert.True(Shows(state), "popup " + state + " not shown; state " + State);
        Answer(result);
        FrameLoop.Step();
    }

    /// <summary>Plays the popup's part of the game's UI prefab: the UI_Popup FSM on "UI_FSM/Popup".</summary>
    public static ShopScene Start()
    {
        World.Start();
        // Queues and caches the game keeps in statics from an earlier scene.
        Static(typeof(UIPopup), "task", null);
        foreach (Type t in new[] { typeof(UIPopup), typeof(UIDropDown), typeof(UIToast) })
        {
            object queue = t.GetField("taskQueue", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            queue.GetType().GetMethod("Clear").Invoke(queue, null);
        }
        Static(typeof(AbstractUISale), "itemPsCached", false);
        Static(typeof(AbstractUISaleGunAndAlly), "gunPsCached", false);

        var scene = new ShopScene();
        scene.Root = new GameObject("UI Root", typeof(UIRoot)).transform;
        scene.Root.parent = new GameObject("UI").transform;

        scene.Popup = new UIPopup { storeResult = new FsmInt() };
        foreach (FieldInfo f in typeof(UIPopup).GetFields())
            if (f.FieldType == typeof(FsmEvent)) f.SetValue(scene.Popup, FsmEvent.GetFsmEvent(f.Name));
        scene.Fsm = MakeFsm(scene.Root, "UI_Popup", scene.Popup, null);
        Fsm fsm = scene.Fsm.Fsm;
        foreach (UIPopup.Type type in Enum.GetValues(typeof(UIPopup.Type)))
        {
            if (type == UIPopup.Type.Undefined) continue;
            fsm.States[0].AddTransition(type.ToString(), type.ToString());
            FsmState state = type == UIPopup.Type.NotEnoughPower
                ? fsm.AddState(type.ToString(), new UIPopupEntity()) : fsm.AddState(type.ToString());
            foreach (UIPopupResult r in Enum.GetValues(typeof(UIPopupResult)))
                state.AddTransition("UI_Popup_Result/" + r, r.ToString());
        }
        foreach (UIPopupResult r in Enum.GetValues(typeof(UIPopupResult)))
            fsm.AddState(r.ToString(), new ProfileScene.StoreResult { result = scene.Popup.storeResult, value = (int)r }).AddTransition("FINISHED", "Idle");
        FsmVariables.GlobalVariables.GetFsmGameObject("UI_FSM/Popup").Value = scene.Fsm.gameObject;

        scene.Drop = new UIDropDown();
        scene.DropFsm = MakeFsm(scene.Root, "UI_DropDown", scene.Drop, "UI_DropDown/Show");
        scene.Toast = new UIToast();
        scene.ToastFsm = MakeFsm(scene.Root, "UI_Toast", scene.Toast, "UI_Toast/Show");
        return scene;
    }

    static PlayMakerFSM MakeFsm(Transform parent, string name, FsmStateAction action, string showEvent)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.parent = parent;
        Fill(action, go.transform);
        PlayMakerFSM fsm = go.AddComponent<PlayMakerFSM>();
        fsm.FsmName = name;
        FsmState idle = fsm.Fsm.AddState("Idle", action);
        if (showEvent != null)
        {
            idle.AddTransition(showEvent, "Show");
            fsm.Fsm.AddState("Show");
        }
        go.SetActive(true);
        return fsm;
    }

    static readonly Dictionary<string, Type> views = new Dictionary<string, Type>
    {
        { "view_3d", typeof(UIView3D) }, { "normal_sale", typeof(UINormalSale) }, { "special_sale", typeof(UISpecialSale) },
        { "sale_package", typeof(UISalePackage) }, { "sale_items", typeof(UISaleItems) }, { "sale_goldpack", typeof(UISaleGoldPack) },
    };

    /// <summary>Gives every blank widget, view, camera and object field its own child, as the prefab does; "...Ps" fields get a prefab.</summary>
    public static void Fill(object owner, Transform parent)
    {
        foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.GetValue(owner) is UnityEngine.Object o && o) continue;
            Type t = views.ContainsKey(f.Name) ? views[f.Name] : f.FieldType == typeof(UIRect) ? typeof(UIWidget) : f.FieldType;
            if (t == typeof(GameObject))
                f.SetValue(owner, f.Name.EndsWith("Ps") ? GameObject.CreatePrefab(f.Name) : Child(parent, f.Name, null).gameObject);
            else if (!t.IsAbstract && (typeof(UIRect).IsAssignableFrom(t) || views.ContainsValue(t) || t == typeof(UISaleVIP) || t == typeof(Camera)))
                f.SetValue(owner, Child(parent, f.Name, t));
        }
    }

    /// <summary>A scene object made inactive, its fields filled, then activated, so Awake sees them.</summary>
    public static Component Child(Transform parent, string name, Type type, Action<Component> set = null)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.parent = parent;
        Component c = type == null ? go.transform : go.AddComponent(type);
        if (set != null) set(c);
        Fill(c, go.transform);
        go.SetActive(true);
        return c;
    }

    public static T Child<T>(Transform parent, Action<T> set = null) where T : Component
    {
        return (T)Child(parent, typeof(T).Name, typeof(T), c => { if (set != null) set((T)c); });
    }

    public static void Static(Type type, string field, object value)
    {
        type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
    }

    /// <summary>The scene FSM's own step that writes the button pressed into storeResult.</summary>
    // ---- billing ----

    /// <summary>The products set on IAPInitialize (sold by the QuaroLix store the stand-in SIM picks) and the cached store details.</summary>
    public static readonly (IAPSKU sku, string title, string price, bool nonConsumable, bool invisible)[] Catalogue =
    {
        (IAPSKU.VIP, "VIP", "$1.99", true, false),
        (IAPSKU.GoldPack, "Gold Pack", "$4.99", true, false),
        (IAPSKU.Diamond_1, "60 Diamonds (+20%)", "$0.99", false, false),
        (IAPSKU.RemoveAds, "Remove Ads", "$2.99", true, false),
        (IAPSKU.UnlockAlly8, "Ghost", "$3.99", true, true),
        (IAPSKU.Halo, "Halo", "$5.99", true, true),
    };

    public IAPItems Items;
    public IAPInitialize Billing;

    /// <summary>IAPCache and IAPInitialize, as the first scene holds them, then the shop list (IAPItems with its Diamond_1 entry as template).</summary>
    public void StartStore(bool list = true)
    {
        var details = new List<SkuDetails>();
        var products = new List<IAPObject>();
        foreach (var p in Catalogue)
        {
            details.Add(new SkuDetails { Sku = p.sku.ToString(), Title = p.title, Price = p.price });
            products.Add(new IAPObject
            {
                SKU = p.sku, NonConsumable = p.nonConsumable, Invisible = p.invisible,
                RealStoreSku = "5000" + (int)p.sku, Stores = new[] { IAPStore.QuaroLix },
            });
        }
        Child<IAPCache>(Root.parent, c => c.iapCache = details);
        Billing = Child<IAPInitialize>(Root.parent, c => c.iapList = products);
        FrameLoop.Step();
        if (!list) return;

        var view = Child<UIScrollView>(Root);
        var grid = Child<UIGrid>(view.transform);
        var template = Child<IAPItem>(grid.transform, item =>
        {
            item.SKU = IAPSKU.Diamond_1;
            item.diamonds = Child<UILabel>(Child(item.transform, "diamondsGroup", null).transform);
            item.free = Child<UILabel>(Child(Child(item.transform, "freeGroup", null).transform, "freeBg", null).transform);
        });
        Items = Child<IAPItems>(view.transform, c => { c.grid = grid; c.view = view; c.iapItemTemplate = template; c.iapItems = new List<IAPItemBase> { template }; });
        FrameLoop.Step();
    }

    public IAPItem Item(IAPSKU sku) { return (IAPItem)Items.iapItems.Find(i => i.SKU == sku); }
}
