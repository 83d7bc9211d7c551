/*
 * Tests the game's popup queue, sales, in-app billing and notice UI through ShopScene, which
 * rebuilds the UI root with popup, drop-down and toast FSMs and, on StartStore, the billing
 * objects. Each test calls ShopScene.Start for a fresh scene and sets player state (diamonds,
 * ownership flags, prefs) directly. It then triggers a game call, advances frames with FrameLoop
 * and presses popup buttons through scene.Answer. Finally it checks labels, FSM state names and
 * player totals. The tests expect a purchase to fail unless OpenIAB.TestMakeNextPurchaseSucceed
 * names its SKU first, so several cases run once unpaid and then once paid.
 */
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using IAP;
using OnePF;
using UnityEngine;
using Xunit;

public class ShopTests
{
    [Fact]
    public void PopupsQueueAndHandTheAnswerBack()
    {
        // Start clears the popup queues and sale caches left in statics by earlier tests, so only
        // this test's popups are queued.
        ShopScene scene = ShopScene.Start();
        var answers = new List<string>();
        // Three popups are queued before any frame runs. The test expects them shown one at a time
        // in call order, with each callback receiving the button that was pressed.
        UIPopup.ShowMessage("msg-purchase-succeed", r => answers.Add("message " + r));
        UIPopup.ShowAlert("msg-restore-failed", r => answers.Add("alert " + r), "title-Alert");
        UIPopup.ShowCustomized(UIPopup.Type.NotEnoughDiamonds, "msg-NotEnoughDiamonds", r => answers.Add("diamonds " + r));

        Assert.True(scene.Shows("Message"));
        Assert.Equal(Localization.Get("msg-purchase-succeed"), scene.Popup.msg_center.text);
        Assert.Equal(Localization.Get("lb-title-Popup"), scene.Popup.title.text);
        // The Message popup is already shown here, so only the button is sent. The next Shows call
        // then waits for the queued Alert to replace it.
        scene.Answer(UIPopupResult.OK);
        Assert.True(scene.Shows("Alert"));
        Assert.Equal(Localization.Get("title-Alert"), scene.Popup.title.text);
        scene.Answer(UIPopupResult.Cancel);
        // The two-argument Answer waits for the state, presses OK and steps one frame, so the last
        // callback has run before the list is compared.
        scene.Answer("NotEnoughDiamonds", UIPopupResult.OK);
        Assert.Equal(new[] { "message OK", "alert Cancel", "diamonds OK" }, answers);
        Assert.Equal("Idle", scene.State);
        Assert.Equal(string.Empty, scene.Popup.msg_bottom.text);
    }

    [Fact]
    public void APopupWhoseViewCannotDrawIsAnsweredCancelAndTheNextShows()
    {
        ShopScene scene = ShopScene.Start();
        var answers = new List<string>();
        // No button is ever pressed for the Horizontal popup. The test expects it answered Cancel
        // on its own and the queued Message to show after it.
        UIPopup.ShowCustomized(UIPopup.Type.Horizontal, "msg-got-gatling", r => answers.Add("3d " + r));
        UIPopup.ShowMessage("msg-purchase-succeed", r => answers.Add("message " + r));
        scene.Answer("Message", UIPopupResult.OK);
        Assert.Equal(new[] { "3d Cancel", "message OK" }, answers);
    }

    /// <summary>
    /// Item ids whose stock the sale tests compare before and after. The order fixes the expected
    /// deltas; for example, {5,5,5,5,0} means the gun package adds nothing to Invincible.
    /// </summary>
    static readonly string[] goods = { "C4", "Decelerate", "Epinephrine", "Health", "Invincible" };
    static int[] Stock() { return goods.Select(id => ItemsDataBase.Instance.GetItem(id).ItemsStock).ToArray(); }

    /// <summary>
    /// Puts the player where the startup sale can show: guide flag off, the StartupSale cache
    /// undone and the fuqiang05 gun unowned. Diamonds are set to exactly the argument by adding the
    /// difference; with 120 held and 300 wanted it adds 180, and with 500 held it adds -200.
    /// </summary>
    static GunModel FreshHalo(int diamonds)
    {
        xDataPrefs.Set("Guide", "IsGuiding", false);
        CACHE.UndoCache(CACHE_ENUM.StartupSale);
        GameManager.PlusOrMinusPlayerDiamond(diamonds - (int)GameManager.PlayerDiamond);
        GunModel halo = ItemsDataBase.Instance.GetGunByID("fuqiang05");
        halo.IsPurchased = false;
        return halo;
    }

    /// <summary>
    /// Hosts one action as the only state of a new FSM and steps one frame, so the action's entry
    /// code runs before the caller checks anything.
    /// </summary>
    static PlayMakerFSM Run(FsmStateAction action)
    {
        var fsm = new GameObject("Sale").AddComponent<PlayMakerFSM>();
        fsm.Fsm.AddState("Sale", action);
        FrameLoop.Step();
        return fsm;
    }

    [Fact]
    public void StartupSaleOffersTheGunPackageAndGrantsItForDiamonds()
    {
        ShopScene scene = ShopScene.Start();
        GunModel halo = FreshHalo(300);
        int[] stock = Stock();

        Run(new StartupSale { promotion = SaleManager.Promotion.Halo });
        Assert.True(scene.Shows("SalePackage"));
        var view = (UISalePackage)scene.Popup.sale_package;
        // The package price shown is 300, which is exactly what FreshHalo gave the player, so
        // buying leaves 0.
        Assert.Equal("300", scene.Popup.price_SalePackage.text);
        Assert.Equal(Localization.Get("title-Sale-Halo"), view.saleTitle.text);
        Assert.Equal(halo.LocalizedName, view.lbName.text);
        Assert.Equal("x5", view.lbC4.text);
        // OK buys the package. The Message popup that follows reports the result and is
        // acknowledged.
        scene.Answer(UIPopupResult.OK);
        scene.Answer("Message", UIPopupResult.OK);

        Assert.Equal(0u, GameManager.PlayerDiamond);
        Assert.True(halo.IsPurchased);
        // Zip pairs new stock with old stock per good. The package adds 5 of each of the first
        // four goods and none of Invincible.
        Assert.Equal(new[] { 5, 5, 5, 5, 0 }, Stock().Zip(stock, (a, b) => a - b));
        // The gun grant is announced on the drop-down FSM, which leaves Idle through its
        // UI_DropDown/Show transition.
        Assert.Equal("Show", scene.DropFsm.ActiveStateName);
        Assert.Equal(Localization.Format("msg-GetNewWeapon", halo.LocalizedName), scene.Drop.msg.text);
        Assert.Equal("fuqiang05", scene.Drop.sprite.spriteName);
    }

    /// <summary>
    /// Cancel keeps 300 diamonds, and OK with 299 is one short of the 300 price. Neither case may
    /// change diamonds, gun ownership or stock.
    /// </summary>
    [Theory]
    [InlineData(UIPopupResult.Cancel, 300)]
    [InlineData(UIPopupResult.OK, 299)]
    public void DeclinedOrUnpaidSaleGrantsNothing(UIPopupResult answer, int diamonds)
    {
        ShopScene scene = ShopScene.Start();
        GunModel halo = FreshHalo(diamonds);
        int[] stock = Stock();

        Run(new StartupSale { promotion = SaleManager.Promotion.Halo });
        scene.Answer("SalePackage", answer);
        if (answer == UIPopupResult.OK)
        {
            // With too few diamonds the test expects two Message popups in a row, the second one
            // reading msg-purchase-failed.
            scene.Answer("Message", UIPopupResult.OK);
            Assert.True(scene.Shows("Message"));
            Assert.Equal(Localization.Get("msg-purchase-failed"), scene.Popup.msg_center.text);
            scene.Answer(UIPopupResult.OK);
        }
        // Half a second of frames gives any late popup or grant time to appear before the final
        // checks.
        FrameLoop.Run(0.5f);
        Assert.Equal("Idle", scene.State);
        Assert.Equal((uint)diamonds, GameManager.PlayerDiamond);
        Assert.False(halo.IsPurchased);
        Assert.Equal(stock, Stock());
    }

    [Theory]
    [InlineData("gun owned")]
    [InlineData("tutorial running")]
    [InlineData("offered before")]
    public void StartupSaleOffersNothing(string when)
    {
        ShopScene scene = ShopScene.Start();
        GunModel halo = FreshHalo(300);
        // Each case breaks exactly one of the conditions FreshHalo set, so no sale may show and
        // the 300 diamonds stay.
        if (when == "gun owned") halo.IsPurchased = true;
        if (when == "tutorial running") xDataPrefs.Set("Guide", "IsGuiding", true);
        if (when == "offered before") CACHE.DoCache(CACHE_ENUM.StartupSale);

        Run(new StartupSale { promotion = SaleManager.Promotion.Halo });
        FrameLoop.Run(0.5f);
        Assert.Equal("Idle", scene.State);
        Assert.Equal(300u, GameManager.PlayerDiamond);
    }

    [Fact]
    public void SaleListHidesSoldOffersAndSellsTheItemPack()
    {
        ShopScene scene = ShopScene.Start();
        GunModel halo = FreshHalo(20);
        halo.IsPurchased = true;
        int[] stock = Stock();
        var grid = ShopScene.Child<UIGrid>(ShopScene.Child<UIScrollView>(scene.Root).transform);
        SaleItem gunSale = ShopScene.Child<SaleItem>(grid.transform, s => s.promotion = SaleManager.Promotion.Halo);
        SaleItem itemSale = ShopScene.Child<SaleItem>(grid.transform, s => s.promotion = SaleManager.Promotion.Items);
        // The Halo offer hides itself because the gun is owned. The item offer is expected at
        // local zero, in the first grid slot.
        Assert.False(gunSale.gameObject.activeSelf);
        Assert.Equal(Vector3.zero, itemSale.transform.localPosition);

        itemSale.ShowSale();
        Assert.True(scene.Shows("SaleItems"));
        var view = (UISaleItems)scene.Popup.sale_items;
        // The item pack is priced at 20 diamonds, which equals the player's balance here.
        Assert.Equal("20", scene.Popup.price_SaleItems.text);
        Assert.Equal(Localization.Get("title-Sale-Items"), view.saleTitle.text);
        Assert.Equal("x5", view.lbInvincible.text);
        scene.Answer(UIPopupResult.OK);
        Assert.Equal(0u, GameManager.PlayerDiamond);
        // Unlike the gun package, the item pack adds 5 of every good, Invincible included.
        Assert.Equal(new[] { 5, 5, 5, 5, 5 }, Stock().Zip(stock, (a, b) => a - b));
        Assert.True(itemSale.gameObject.activeSelf);
    }

    [Fact]
    public void ShopListsTheCachedProductsAndGrantsOnlyATestMadePurchase()
    {
        ShopScene scene = ShopScene.Start();
        scene.StartStore();
        Assert.True(IAPInitialize.IsReady);
        // The template Diamond_1 comes first, and each listed product appears once. The two
        // Invisible catalogue entries, UnlockAlly8 and Halo, are not listed.
        Assert.Equal(new[] { IAPSKU.Diamond_1, IAPSKU.VIP, IAPSKU.GoldPack, IAPSKU.RemoveAds }, scene.Items.iapItems.Select(i => i.SKU));
        IAPItem pack = scene.Item(IAPSKU.Diamond_1);
        // The price comes from the cached details. The diamonds and bonus labels are expected as
        // 60 and 20%, matching the catalogue title "60 Diamonds (+20%)".
        Assert.Equal(new[] { "$0.99", "60", "20%" }, new[] { pack.price.text, pack.diamonds.text, pack.free.text });
        Assert.Equal(Localization.Format("title-IAP-VIP", 10000.ToString("N0")), scene.Item(IAPSKU.VIP).title.text);
        uint diamonds = GameManager.PlayerDiamond;

        // Purchase is expected to return true even though this unpaid request then fails and
        // leaves diamonds unchanged.
        Assert.True(pack.Purchase());
        Assert.True(scene.Shows("Message"));
        Assert.Equal(Localization.Get("msg-purchase-failed"), scene.Popup.msg_center.text);
        scene.Answer(UIPopupResult.OK);
        Assert.Equal(diamonds, GameManager.PlayerDiamond);

        // With the purchase made to succeed, the balance is expected to grow by exactly 60.
        OpenIAB.TestMakeNextPurchaseSucceed("Diamond_1");
        Assert.True(pack.Purchase());
        Assert.True(scene.Shows("Message"));
        Assert.Equal(Localization.Get("msg-purchase-succeed"), scene.Popup.msg_center.text);
        Assert.Equal(diamonds + 60, GameManager.PlayerDiamond);
    }

    // A consumable paid for but not consumed before the game last quit is consumed at the start;
    // the store is then asked again and billing becomes ready, each product listed once.
    [Fact]
    public void AnUnconsumedPurchaseIsConsumedAtStartAndBillingBecomesReady()
    {
        ShopScene scene = ShopScene.Start();
        // isReady is reset so that readiness can only come from this StartStore.
        ShopScene.Static(typeof(IAPInitialize), "isReady", false);
        OpenIAB.TestMakeNextPurchaseSucceed("Diamond_1");
        // Buying before the billing objects exist leaves a paid Diamond_1 that StartStore has to
        // consume.
        OpenIAB.purchaseProduct("Diamond_1");
        scene.StartStore();
        Assert.True(IAPInitialize.IsReady);
        // The count must equal the 6 catalogue entries, so the extra purchase adds no duplicate
        // product.
        Assert.Equal(ShopScene.Catalogue.Length, IAPInitialize.all.Count);
    }

    [Theory]
    [InlineData(IAPSKU.VIP)]
    [InlineData(IAPSKU.GoldPack)]
    [InlineData(IAPSKU.Halo)]
    public void OffersAreAnsweredUnpaidAndGrantOnlyWhenTheTestPays(IAPSKU sku)
    {
        ShopScene scene = ShopScene.Start();
        scene.StartStore();
        // Clears VIP level, GoldPack ownership and diamonds, so every grant shows up as a change
        // from zero or from the saved cash.
        ShopScene.Static(typeof(GameManager), "vip", 0);
        GameManager.IsGoldPackOwned = false;
        GunModel halo = FreshHalo(0);
        uint coins = GameManager.PlayerCash;
        var done = new List<bool>();
        // Round 0 leaves the purchase unpaid, and round 1 makes it succeed. The checks after each
        // round use the same starting cash.
        for (int paid = 0; paid < 2; paid++)
        {
            if (paid == 1) OpenIAB.TestMakeNextPurchaseSucceed(sku.ToString());
            if (sku == IAPSKU.VIP)
            {
                GameManager.BuyVIP(() => done.Add(true));
                Assert.True(scene.Shows("SaleVIP"));
                Assert.Equal("$1.99", scene.Popup.price_SaleVIP.text);
                scene.Answer(UIPopupResult.OK);
                scene.Answer("Message", UIPopupResult.OK);
            }
            else if (sku == IAPSKU.GoldPack)
            {
                GameManager.ShowSaleGoldPack(() => done.Add(true));
                Assert.True(scene.Shows("SaleGoldPack"));
                Assert.Equal("$4.99", scene.Popup.price_SaleGoldPack.text);
                Assert.Equal("x" + 100000.ToString("N0"), ((UISaleGoldPack)scene.Popup.sale_goldpack).lbAddCoin.text);
                scene.Answer(UIPopupResult.OK);
            }
            else
            {
                GameManager.BuyUseIAP(halo, done.Add);
                scene.Answer("Message", UIPopupResult.OK);
            }
            FrameLoop.Run(0.5f);
            bool vip = paid == 1 && sku == IAPSKU.VIP, pack = paid == 1 && sku == IAPSKU.GoldPack;
            // Expected per case: VIP paid gives VIP 1 and 10000 cash; GoldPack paid gives 100000
            // cash and 150 diamonds; Halo paid sets the gun owned. Unpaid rounds change nothing.
            Assert.Equal(new object[] { vip ? 1 : 0, coins + (vip ? 10000u : pack ? 100000u : 0u), pack ? 150u : 0u, paid == 1 && sku == IAPSKU.Halo },
                new object[] { GameManager.VIP, GameManager.PlayerCash, GameManager.PlayerDiamond, halo.IsPurchased });
        }
        // The VIP callback fires only on the paid round. GoldPack calls back on both rounds, and
        // the Halo callback reports false and then true.
        Assert.Equal(sku == IAPSKU.VIP ? new[] { true } : sku == IAPSKU.GoldPack ? new[] { true, true } : new[] { false, true }, done);
    }

    [Fact]
    public void InvisibleProductIsBoughtThroughItsOwnButton()
    {
        ShopScene scene = ShopScene.Start();
        scene.StartStore();
        int done = 0;
        IAPInvisible button = ShopScene.Child<IAPInvisible>(scene.Root, b => b.done = () => done++);
        button.Info = IAPInitialize.GetIAPInfo(IAPSKU.UnlockAlly8);
        Assert.True(button.gameObject.activeSelf);
        // The button takes its price from the cached catalogue details, here $3.99.
        Assert.Equal("$3.99", button.price.text);

        button.Purchase();
        scene.Answer("Message", UIPopupResult.OK);
        OpenIAB.TestMakeNextPurchaseSucceed("UnlockAlly8");
        button.Purchase();
        Assert.True(scene.Shows("Message"));
        // The done callback must wait until the success Message is acknowledged, so it is still 0
        // here and 1 after OK.
        Assert.Equal(0, done);
        scene.Answer(UIPopupResult.OK);
        Assert.Equal(1, done);
        // Giving the button its info again after the purchase is expected to hide it, now that the
        // non-consumable is owned.
        button.Info = IAPInitialize.GetIAPInfo(IAPSKU.UnlockAlly8);
        Assert.False(button.gameObject.activeSelf);
    }

    // Restore is off on this platform: the button takes itself away and a restore gives nothing back.
    [Fact]
    public void RestoreIsOffOnThisPlatform()
    {
        ShopScene scene = ShopScene.Start();
        scene.StartStore();
        IAPRestore button = ShopScene.Child<IAPRestore>(scene.Root);
        FrameLoop.Step();
        // Unity's bool conversion is false for a destroyed object, so this checks that the button
        // removed itself after one frame.
        Assert.False(button);
        AllyModel ghost = ItemsDataBase.Instance.GetAlly("8");
        bool paid = false;
        OpenIAB.TestMakeNextPurchaseSucceed("UnlockAlly8");
        IAPInitialize.Purchase(IAPSKU.UnlockAlly8, (sku, ok, code, msg) => paid = ok);
        Assert.True(FrameLoop.RunUntil(() => paid, 1f));
        // The ally is bought and then marked unowned, so a working restore would have something to
        // give back.
        ghost.IsPurchased = false;

        Assert.True(IAPInitialize.Restore());
        FrameLoop.Run(2f);
        Assert.False(ghost.IsPurchased);
    }

    [Fact]
    public void DestroyedShopPartsStopListening()
    {
        ShopScene scene = ShopScene.Start();
        scene.StartStore();
        Object.Destroy(scene.Items.gameObject);
        Object.Destroy(scene.Billing.gameObject);
        FrameLoop.Step();
        // Destroying the list and billing objects is expected to remove the list from the IEvents
        // listeners.
        Assert.DoesNotContain(scene.Items, IAPInitialize.IEvents);

        scene.StartStore();
        // A second StartStore still yields 6 products, not 12. The only listener left is the new
        // list.
        Assert.Equal(ShopScene.Catalogue.Length, IAPInitialize.all.Count);
        Assert.Equal(new IIAPEvent[] { scene.Items }, IAPInitialize.IEvents);
    }

    [Theory]
    [InlineData("QuaroLix")]
    [InlineData("ChinaUnicom")]
    public void CarrierPayGrantsOnlyWhenItsCallbackFires(string carrier)
    {
        ShopScene scene = ShopScene.Start();
        scene.StartStore();
        ShopScene.Static(typeof(GameManager), "removeAds", false);
        // The store is picked by carrier, and the second carrier also needs its PayPlugin
        // component under Root.
        IOpenIAB store = carrier == "QuaroLix" ? new OpenIAB_QuaroLix() : (IOpenIAB)new OpenIAB_ChinaUnicom();
        if (carrier == "ChinaUnicom") ShopScene.Child<com.belranex.wo.PayPlugin>(scene.Root);
        store.mapSku("RemoveAds", "Store_" + carrier, "5001");
        store.purchaseProduct("RemoveAds");
        FrameLoop.Run(1f);
        // The recorded pay call must carry the mapped store code 5001, while nothing is granted
        // until the callback fires.
        Assert.Contains("5001", AndroidJavaObject.calls.Last(c => c.method == "pay").args);
        Assert.False(GameManager.RemoveAds);

        ((AndroidJavaProxy)AndroidJavaObject.calls.Last(c => c.kind == "new" && c.className.EndsWith("offline.PayPlugin")).args[0]).Invoke("onPaySuccess", new object[] { "5001" });
        FrameLoop.Run(1f);
        Assert.True(GameManager.RemoveAds);
        // Owning Remove Ads is expected to hide its shop entry.
        Assert.False(scene.Item(IAPSKU.RemoveAds).gameObject.activeSelf);
        Assert.Equal(Localization.Get("msg-purchase-succeed"), scene.Popup.msg_center.text);
    }

    [Fact]
    public void WithoutThePopupUiTheCallerIsAnsweredOkAtOnce()
    {
        ShopScene scene = ShopScene.Start();
        FsmGameObject ui = FsmVariables.GlobalVariables.GetFsmGameObject("UI_FSM/Popup");
        GameObject popup = ui.Value;
        // Clearing the global popup reference leaves the UI without a popup object.
        ui.Value = null;
        var answers = new List<UIPopupResult>();
        UIPopup.ShowMessage("msg-purchase-failed", answers.Add);
        UIPopup.ShowCustomized(UIPopup.Type.SaleVIP, "$1.99", answers.Add);
        // Both callers are answered OK at once, with no frames run.
        Assert.Equal(new[] { UIPopupResult.OK, UIPopupResult.OK }, answers);
        ui.Value = popup;
        // Putting the popup back does not show the popup requests made while it was missing.
        Assert.False(scene.Shows("Message"));
    }

    [Fact]
    public void KillAllCancelsTheShownPopupAndDropsTheQueue()
    {
        ShopScene scene = ShopScene.Start();
        var answers = new List<string>();
        UIPopup.ShowAlert("first", r => answers.Add("first " + r));
        UIPopup.ShowMessage("second", r => answers.Add("second " + r));
        Assert.True(scene.Shows("Alert"));
        // Alert is shown and Message is queued. KillAll is expected to answer only the shown one
        // with Cancel and drop the queued one without a callback.
        UIPopup.KillAll();
        FrameLoop.Run(0.5f);
        Assert.Equal("Idle", scene.State);
        Assert.Equal(new[] { "first Cancel" }, answers);
    }

    [Fact]
    public void StaminaPopupClosesItselfWhenStaminaIsFull()
    {
        ShopScene scene = ShopScene.Start();
        xDataPrefs.Set("UserDocument", "Stamina", 9);
        // Stamina 9 with recovery started 60.5 seconds ago. The bottom label is expected to begin
        // with 3 minutes 59 seconds left.
        xDataPrefs.Set("UserDocument", "StaminaStartRecoveryTime", System.DateTime.UtcNow.AddSeconds(-60.5).Ticks);
        UIPopupResult? answer = null;
        UIPopup.ShowCustomized(UIPopup.Type.NotEnoughPower, "msg-NotEnoughPower", r => answer = r);
        Assert.True(scene.Shows("NotEnoughPower"));
        Assert.StartsWith(string.Format(Localization.Get("msg-stamina-time-left"), 3, 59), scene.Popup.msg_bottom.text);

        StaminaManager.Instance.Fill();
        // After Fill the popup must close itself with Cancel within 1.1 seconds, and PowerIsFull
        // is shown next.
        Assert.True(FrameLoop.RunUntil(() => answer != null, 1.1f));
        Assert.Equal(UIPopupResult.Cancel, answer);
        Assert.True(scene.Shows("PowerIsFull"));
    }

    [Fact]
    public void NoticesShowOnTheirOwnFsm()
    {
        ShopScene scene = ShopScene.Start();
        scene.Toast.uiCamera.orthographic = true;
        scene.Toast.uiCamera.orthographicSize = 1f;
        // A size-1 orthographic camera has half-height 1 and half-width aspect. The mouse is
        // placed past the right edge and below the screen, so the expected toast position X =
        // aspect and Y = -1 is held at the view's edge.
        Input.mousePosition = new Vector3(Screen.width * 2, -50f, 0f);
        UIToast.ShowUseDiamonds(20);
        UIDropDown.Show("msg-GetNewAlly", 0f);
        var tips = new ShowTips { tips = ShopScene.Child<UILabel>(scene.Root) };
        Run(tips);

        Assert.Equal(new[] { "Show", "Show" }, new[] { scene.ToastFsm.ActiveStateName, scene.DropFsm.ActiveStateName });
        Assert.Equal(new[] { "-20", "gems" }, new[] { scene.Toast.msg.text, scene.Toast.sprite.spriteName });
        Assert.Equal(new[] { scene.Toast.uiCamera.aspect, -1f }, new[] { scene.ToastFsm.Fsm.GetFsmFloat("X").Value, scene.ToastFsm.Fsm.GetFsmFloat("Y").Value });
        // Show is called with 0 seconds, yet the drop-down's duration variable is expected to be
        // 2.
        Assert.Equal(2f, scene.DropFsm.Fsm.GetFsmFloat("duration").Value);
        Assert.Equal(Localization.Get("msg-GetNewAlly"), scene.Drop.msg.text);
        int count = Localization.dictionary.Keys.Count(k => k.StartsWith("Tips"));
        // The tip must be one of Tips1 through TipsN in the title format. Max keeps the range
        // non-empty when no Tips keys exist.
        Assert.Contains(tips.tips.text, Enumerable.Range(1, System.Math.Max(count, 1)).Select(n => Localization.Format("lb-title-Tips", Localization.Get("Tips" + n))));
    }
}
