using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;

public class StoreTests
{
    static GunModel Gun(string id) { return ItemsDataBase.Instance.GetGunByID(id); }

    static float Alpha(GameObject go) { return go.GetComponent<UIWidget>().alpha; }

    // J7: browse to the AK-47, buy it with coins, equip it from the popup, upgrade it.
    [Fact]
    public void GunStoreBuysEquipsAndUpgradesAGun()
    {
        World.Start();
        StoreScene.FirstLaunch(20000, 0, 2);
        StoreScene.Popups popups = new StoreScene.Popups();
        UIModelState ui = StoreScene.OpenStore("Primary");
        Assert.Equal(Localization.Get("zhuqiang03"), ui.lblName.text);

        ui.Next();
        FrameLoop.Run(1f);
        Assert.Equal(Localization.Get("zhuqiang02"), ui.lblName.text);
        Assert.Equal(8000.ToString("N0"), ui.lblCashPrice.text);
        Assert.Equal("16", ui.lblDiamondPrice.text);
        ui.PurchaseWithCoins();
        Assert.Equal("EquipNow", popups.Answer(UIPopupResult.OK));
        Assert.Equal(12000u, GameManager.PlayerCash);
        Assert.True(Gun("zhuqiang02").IsEquiped);
        Assert.False(Gun("zhuqiang03").IsEquiped);
        Assert.Equal(1f, Alpha(ui.afterBuy));
        Assert.Equal(1f, Alpha(ui.equiped));
        Assert.True(xDataPrefs.Get<bool>("Items", "zhuqiang02IsPurchased"));
        Assert.True(xDataPrefs.Get<bool>("Items", "zhuqiang02IsEquiped"));

        ui.Upgrade();
        Assert.Equal(12000u - 2800u, GameManager.PlayerCash);
        Assert.Equal(2, xDataPrefs.Get<int>("Items", "zhuqiang02GunLevel"));
        Assert.Equal(4200.ToString("N0"), ui.lblUpgradePrice.text);
        Assert.Equal("213 >> [84EA1C]234[-]", ui.gunDPS.label.text);
        Assert.True(ui.goUpgraded.activeSelf);
    }

    // The next upgrade roll (1 to 10) is at most 4, or above it.
    static void NextRoll(bool atMost4)
    {
        int seed = Enumerable.Range(1, 100).First(x => { UnityEngine.Random.seed = x; return UnityEngine.Random.Range(1, 11) <= 4 == atMost4; });
        UnityEngine.Random.seed = seed;
    }

    // From level 6 an upgrade succeeds at (10 - level) in 10: the popup offers it sure for twice
    // its price in diamonds (OK), or rolled for coins (Cancel). A failed diamond payment upgrades
    // nothing. "Idle": no popup follows.
    [Theory]
    [InlineData(UIPopupResult.OK, 100u, 0u, false, 7, 54u, 0u, "Idle", null)]
    [InlineData(UIPopupResult.OK, 0u, 0u, false, 6, 0u, 0u, "Message", null)]
    [InlineData(UIPopupResult.Cancel, 0u, 20000u, true, 7, 0u, 8800u, "Idle", null)]
    [InlineData(UIPopupResult.Cancel, 0u, 20000u, false, 6, 0u, 8800u, "Message", "msg-upgrade-failed")]
    [InlineData(UIPopupResult.Cancel, 0u, 100u, true, 6, 0u, 100u, "Message", "msg-NotEnoughCoins")]
    public void AnUpgradeFromLevelSixIsRolledOrBoughtSure(UIPopupResult answer, uint diamonds, uint cash, bool lucky, int level, uint diamondsLeft, uint cashLeft, string popup, string message)
    {
        World.Start();
        StoreScene.FirstLaunch(cash, diamonds);
        GunModel frostwolf = Gun("zhuqiang11");
        frostwolf.IsPurchased = true;
        frostwolf.CurrentLevel = 6;
        ItemsDataBase.Instance.Equip(frostwolf);
        StoreScene.Popups popups = new StoreScene.Popups();
        UIModelState ui = StoreScene.OpenStore("Primary");

        NextRoll(lucky);
        ui.Upgrade();
        Assert.Equal("Alert", popups.Answer(answer));
        Assert.Equal(popup, popups.Answer(UIPopupResult.OK));
        if (message != null) Assert.Equal(Localization.Format(message, 11200), popups.Text);
        Assert.Equal(level, frostwolf.CurrentLevel);
        Assert.Equal(diamondsLeft, GameManager.PlayerDiamond);
        Assert.Equal(cashLeft, GameManager.PlayerCash);
    }

    // Below a gun's unlock level the coin button asks for its diamond price instead, once the
    // tutorial is over; during the tutorial it takes the coins.
    [Theory]
    [InlineData(false, "NotEnoughLevelEnoughDiamonds", 20000u, 4u)]
    [InlineData(true, "EquipNow", 12000u, 20u)]
    public void BelowTheUnlockLevelTheCoinButtonAsksForDiamonds(bool guiding, string popup, uint cashLeft, uint diamondsLeft)
    {
        World.Start();
        StoreScene.FirstLaunch(20000, 20, 1);
        xDataPrefs.Set("Guide", "IsGuiding", guiding);
        StoreScene.Popups popups = new StoreScene.Popups();
        UIModelState ui = StoreScene.OpenStore("Primary");
        ui.Next();
        ui.PurchaseWithCoins();
        Assert.Equal(popup, popups.Answer(UIPopupResult.OK));
        popups.Answer(UIPopupResult.Cancel);
        Assert.True(Gun("zhuqiang02").IsPurchased);
        Assert.Equal(cashLeft, GameManager.PlayerCash);
        Assert.Equal(diamondsLeft, GameManager.PlayerDiamond);
    }

    // Browsing stops at both ends; a gold gun shows only once bought, the Gatling taking the
    // place of an unbought Gold AK-47.
    [Fact]
    public void BrowsingStopsAtTheLastGunShown()
    {
        World.Start();
        StoreScene.FirstLaunch(0, 0);
        Gun("Gatling").IsPurchased = true;
        UIModelState ui = StoreScene.OpenStore("Primary");
        ui.Previous();
        FrameLoop.Run(1f);
        Assert.Equal(Localization.Get("zhuqiang03"), ui.lblName.text);
        Assert.Equal(0f, ui.arrowLeft.alpha);
        for (int i = 0; i < 8; i++) ui.Next();
        FrameLoop.Run(1f);
        Assert.Equal(Localization.Get("Gatling"), ui.lblName.text);
        Assert.Equal(0f, ui.arrowRight.alpha);
        Assert.Equal(1f, ui.arrowLeft.alpha);
    }

    // A gun at its top level offers no upgrade: the price reads Max and the bars show no next step.
    [Fact]
    public void AGunAtItsTopLevelOffersNoUpgrade()
    {
        World.Start();
        StoreScene.FirstLaunch(0, 0);
        Gun("zhuqiang03").CurrentLevel = 10;
        UIModelState ui = StoreScene.OpenStore("Primary");
        Assert.Equal(Localization.Get("Max"), ui.lblUpgradePrice.text);
        Assert.Equal(0f, Alpha(ui.btnUpgrade));
        Assert.EndsWith("[84EA1C]Max[-]", ui.gunDPS.label.text);
    }

    // The store opens once on a gun sent to it (a sale, a recommendation), else on the equipped gun.
    [Fact]
    public void TheStoreOpensOnceOnTheGunSentToIt()
    {
        World.Start();
        StoreScene.FirstLaunch(0, 0);
        GameManager.SetSpecialGun(Gun("zhuqiang11"));
        UIModelState ui = StoreScene.OpenStore("Primary");
        Assert.Equal(Localization.Get("zhuqiang11"), ui.lblName.text);
        ui.GetComponent<PlayMakerFSM>().SendEvent("RPG");
        FrameLoop.Run(1f);
        ui.GetComponent<PlayMakerFSM>().SendEvent("Primary");
        FrameLoop.Run(1f);
        Assert.Equal(Localization.Get("zhuqiang03"), ui.lblName.text);
    }

    // The tab of the gun type on trial shows the lock instead of the buy buttons.
    [Fact]
    public void TheGunTypeOnTrialIsLockedInTheStore()
    {
        World.Start();
        StoreScene.FirstLaunch(0, 0);
        GameManager.SetTrial(Gun("fuqiang02"));
        UIModelState ui = StoreScene.OpenStore("Secondary");
        Assert.Equal(Localization.Get("fuqiang02"), ui.lblName.text);
        Assert.Equal(0f, Alpha(ui.buttons));
        Assert.Equal(1f, Alpha(ui.tagLock));
        ui.GetComponent<PlayMakerFSM>().SendEvent("Primary");
        FrameLoop.Run(1f);
        Assert.Equal(1f, Alpha(ui.buttons));
        Assert.Equal(0f, Alpha(ui.tagLock));
    }

    // The DPS bar tells what the equipped allies add to the gun, with their portraits.
    [Fact]
    public void TheGunShowsWhatTheEquippedAlliesAdd()
    {
        World.Start();
        StoreScene.FirstLaunch(0, 0);
        AllyModel jack = ItemsDataBase.Instance.GetAlly("1");
        jack.IsPurchased = true;
        ItemsDataBase.Instance.Equip(jack, true);
        UIModelState ui = StoreScene.OpenStore("Primary");
        Assert.StartsWith("(+", ui.tfDPSAdd.GetComponent<UILabel>().text);
        Assert.Equal("1", ui.tfDPSAdd.Find("Ally1").GetComponent<UISprite>().spriteName);
        Assert.Equal(0f, ui.tfDPSAdd.Find("Ally2").localScale.x);
    }

    // J8: buy Jack with coins, equip him from the popup, upgrade him, take him off.
    [Fact]
    public void AllyStoreBuysEquipsAndUpgradesAnAlly()
    {
        World.Start();
        StoreScene.FirstLaunch(20000, 0);
        StoreScene.Popups popups = new StoreScene.Popups();
        UIModelState ui = StoreScene.OpenStore("Ally");
        AllyModel jack = ItemsDataBase.Instance.GetAlly("1");
        Assert.Equal(Localization.Get("1"), ui.lblName.text);
        Assert.Equal(5000.ToString("N0"), ui.lblCashPrice.text);

        ui.PurchaseWithCoins();
        Assert.Equal("EquipNow", popups.Answer(UIPopupResult.OK));
        Assert.Equal(15000u, GameManager.PlayerCash);
        Assert.Equal(1, xDataPrefs.Get<int>("Items", "1IsEquiped"));
        Assert.Equal(1f, Alpha(ui.btnDiseuip));

        ui.Upgrade();
        Assert.Equal(15000u - 480u, GameManager.PlayerCash);
        Assert.Equal(2, xDataPrefs.Get<int>("Items", "1AllyLevel"));
        Assert.Equal("360 >> [84EA1C]390[-]", ui.allyHP.label.text);

        ui.Equip(false);
        Assert.Equal(0, jack.IdxEquiped);
        Assert.Equal(1f, Alpha(ui.btnEuip));
    }

    // Allies are paid in coins only: too few coins are refused with a message, no diamonds spent.
    [Fact]
    public void AnAllyIsNotBoughtWithTooFewCoins()
    {
        World.Start();
        StoreScene.FirstLaunch(4000, 100);
        StoreScene.Popups popups = new StoreScene.Popups();
        UIModelState ui = StoreScene.OpenStore("Ally");
        ui.PurchaseWithCoins();
        Assert.Equal("Message", popups.Answer(UIPopupResult.OK));
        Assert.Equal(Localization.Format("msg-NotEnoughCoins", 5000), popups.Text);
        Assert.False(ItemsDataBase.Instance.GetAlly("1").IsPurchased);
        Assert.Equal(4000u, GameManager.PlayerCash);
        Assert.Equal(100u, GameManager.PlayerDiamond);
    }

    // With the second slot open allies fill both slots, then replace the last one; the store
    // opens again on the ally equipped last.
    [Fact]
    public void AlliesFillTheOpenSlotsThenReplaceTheLast()
    {
        World.Start();
        StoreScene.FirstLaunch(0, 0);
        GameManager.AllySolt2 = true;
        AllyModel[] allies = ItemsDataBase.Instance.GetAllAllies();
        foreach (AllyModel ally in allies) ally.IsPurchased = true;
        UIModelState ui = StoreScene.OpenStore("Ally");
        ui.Equip(true);
        ui.Next();
        ui.Equip(true);
        ui.Next();
        ui.Equip(true);
        Assert.Equal(new[] { 1, 0, 2, 0 }, allies.Select(x => x.IdxEquiped));
        ui.GetComponent<PlayMakerFSM>().SendEvent("Item");
        FrameLoop.Run(1f);
        ui.GetComponent<PlayMakerFSM>().SendEvent("Ally");
        FrameLoop.Run(1f);
        Assert.Equal(Localization.Get("3"), ui.lblName.text);
    }

    // The second ally slot opens for 20 diamonds, saved; then the player may go on to the store.
    [Theory]
    [InlineData(UIPopupResult.OK, 25u, 5u, true, "Store")]
    [InlineData(UIPopupResult.OK, 5u, 5u, false, "Locked")]
    [InlineData(UIPopupResult.Cancel, 25u, 25u, false, "Locked")]
    public void TheSecondAllySlotOpensForTwentyDiamonds(UIPopupResult answer, uint diamonds, uint diamondsLeft, bool open, string state)
    {
        World.Start();
        StoreScene.FirstLaunch(0, diamonds);
        xDataPrefs.Set("UserDocument", "AllySolt2", false);
        StoreScene.Popups popups = new StoreScene.Popups();
        PlayMakerFSM fsm = new GameObject("AllySlot2").AddComponent<PlayMakerFSM>();
        fsm.Fsm.AddState("Unlock", new UnlockAllySlot()).AddTransition("OpenStore", "Store").AddTransition("FINISHED", "Locked");
        fsm.Fsm.AddState("Store");
        fsm.Fsm.AddState("Locked");
        Assert.Equal("Alert", popups.Answer(answer));
        popups.Answer(UIPopupResult.OK);
        popups.Answer(UIPopupResult.OK);
        Assert.Equal(diamondsLeft, GameManager.PlayerDiamond);
        Assert.Equal(open, xDataPrefs.Get<bool>("UserDocument", "AllySolt2"));
        Assert.Equal(state, fsm.ActiveStateName);
    }

    static ItemModel Item(string id) { return ItemsDataBase.Instance.GetItem(id); }

    // J9: buy Health stock with diamonds; using it takes the stock, then diamonds.
    [Fact]
    public void ItemStoreSellsStockThatIsUsedThenPaidInDiamonds()
    {
        World.Start();
        StoreScene.FirstLaunch(0, 10);
        UIModelState ui = StoreScene.OpenStore("Item");
        Assert.Equal(Localization.Get("Health"), ui.lblName.text);
        Assert.Equal("2", ui.lblDiamondPrice.text);
        ui.PurchaseWithDiamonds();
        Assert.Equal("1", ui.lblItemOwn.text);
        Assert.Equal(8u, GameManager.PlayerDiamond);
        Assert.Equal(1, xDataPrefs.Get<int>("Items", "HealthItemsStock"));

        bool? used = null;
        Item("Health").Use(ok => used = ok);
        Assert.True(used);
        Assert.Equal(0, Item("Health").ItemsStock);
        Assert.Equal(8u, GameManager.PlayerDiamond);
        used = null;
        Item("Health").Use(ok => used = ok);
        Assert.True(used);
        Assert.Equal(6u, GameManager.PlayerDiamond);
    }

    // With no stock and too few diamonds the item is refused once the player is told.
    [Fact]
    public void AnItemWithNoStockAndTooFewDiamondsIsRefused()
    {
        World.Start();
        StoreScene.FirstLaunch(0, 1);
        StoreScene.Popups popups = new StoreScene.Popups();
        bool? used = null;
        Item("Health").Use(ok => used = ok);
        Assert.Equal("Message", popups.Answer(UIPopupResult.OK));
        Assert.False(used);
        Assert.Equal(1u, GameManager.PlayerDiamond);
    }

    // The item store opens on the item a link names (counted from 1) and never shows the last, Revive.
    [Fact]
    public void TheItemStoreOpensOnTheLinkedItemAndHidesRevive()
    {
        World.Start();
        StoreScene.FirstLaunch(0, 0);
        FsmVariables.GlobalVariables.GetFsmInt("LinkToStore/Index").Value = 5;
        GameObject prefab = GameObject.CreatePrefab("Invincible");
        prefab.SetActive(false);
        Resources.Register("Prefabs/Invincible", prefab);
        UIModelState ui = StoreScene.OpenStore("Item");
        Assert.Equal(Localization.Get("Invincible"), ui.lblName.text);
        Assert.True(ui.transform.parent.Find("Model").GetChild(0).gameObject.activeSelf);
        Assert.False(prefab.activeSelf);
        ui.Next();
        ui.Next();
        FrameLoop.Run(1f);
        Assert.Equal(Localization.Get("Gatling"), ui.lblName.text);
    }

    // J10: the loadout shows the equipped guns and their level, the trial marker on the gun on
    // trial, the stock owned and the equipped ally.
    [Fact]
    public void LoadoutShowsWhatIsEquipped()
    {
        World.Start();
        StoreScene.FirstLaunch(0, 0);
        GunModel ak = Gun("zhuqiang02");
        ak.IsPurchased = true;
        ak.CurrentLevel = 3;
        ItemsDataBase.Instance.Equip(ak);
        GameManager.SetTrial(Gun("fuqiang02"));
        Item("Health").ItemsStock = 7;
        AllyModel jack = ItemsDataBase.Instance.GetAlly("1");
        jack.IsPurchased = true;
        ItemsDataBase.Instance.Equip(jack, true);

        AbstractPrepareState[] slots = StoreScene.OpenLoadout(1);
        AbstractGunPrepareState primary = (AbstractGunPrepareState)slots[0], secondary = (AbstractGunPrepareState)slots[1];
        Assert.Equal(Localization.Get("zhuqiang02"), primary.lblName.text);
        Assert.Equal(Localization.Format("lb-Lv", 3), primary.lblLevel.text);
        Assert.StartsWith("zhuqiang02", StoreScene.Model(primary).name);
        Assert.Equal(primary.Owner.transform, StoreScene.Model(primary).transform.parent);
        Assert.False(primary.TrialSprite.activeSelf);
        Assert.Equal(Localization.Get("fuqiang02"), secondary.lblName.text);
        Assert.True(secondary.TrialSprite.activeSelf);
        Assert.Equal(Localization.Get("Health"), slots[3].lblName.text);
        Assert.Equal(Localization.Get("lb-ItemOwn") + "7", ((ItemPrepareState)slots[3]).lblOwn.text);
        Assert.StartsWith("ui_ally01", StoreScene.Model(slots[4]).name);
        Assert.Null(StoreScene.Model(slots[5]));
    }

    // An empty gun slot shows no name and no model.
    [Fact]
    public void AnEmptyGunSlotShowsNothing()
    {
        World.Start();
        StoreScene.FirstLaunch(0, 0);
        ItemsDataBase.Instance.Disequip(ItemTypes.RPG);
        AbstractPrepareState[] slots = StoreScene.OpenLoadout(1);
        Assert.Equal("", slots[2].lblName.text);
        Assert.Null(StoreScene.Model(slots[2]));
    }

    // The stock owned is counted again when the screen wakes, and above 999 reads 999+.
    [Fact]
    public void TheStockOwnedFollowsTheStockWhenTheScreenWakes()
    {
        World.Start();
        StoreScene.FirstLaunch(0, 0);
        ItemPrepareState item = (ItemPrepareState)StoreScene.OpenLoadout(2)[3];
        Assert.Equal(Localization.Get("lb-ItemOwn") + "0", item.lblOwn.text);
        Item("Decelerate").ItemsStock = 1500;
        item.Owner.GetComponentInParent<UIStateChange>().Call(UIState.AWAKE);
        Assert.Equal(Localization.Get("lb-ItemOwn") + "999+", item.lblOwn.text);
    }
}
