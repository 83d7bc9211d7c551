/*
 * Tests the services that reach the device or outside libraries, through test doubles. Android
 * Java calls are recorded in AndroidJavaObject.calls and filtered by class name. Analytics calls
 * go to TalkingDataPlugin.records, and opened pages and quit requests are kept on Application.
 * Topics covered are stamina and scheduled notices, analytics sessions, the back key and
 * more-games portals, exit confirmation, the rating prompt, and the guide's refunds. Several tests
 * put shared state back at the end, such as refilling stamina, removing guide keys, taking back
 * refunded cash or re-equipping, so later tests start from the same profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;

public class ServicesTests
{
    static List<AndroidJavaCall> Calls(string className)
    {
        // Keeps the recorded calls for one Java class, in the order they were made.
        return AndroidJavaObject.calls.Where(c => c.className == className).ToList();
    }

    static long Millis(DateTime date)
    {
        // Converts to UTC before subtracting the Unix epoch, so a local time maps to its true
        // instant. For example, 00:00:10 UTC on 1 January 1970 gives 10000.
        return (long)(date.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
    }

    const string Notices = "com.lanbenex.localnotification.LocalNotification";

    [Fact]
    public void PausingWithStaminaSpentSchedulesTheFullStaminaNoticeOnTheDevice()
    {
        World.Start();
        StaminaManager.Instance.Fill();
        StaminaManager.Instance.UseStamina(3);
        // With 3 stamina spent, pausing is expected to schedule notice 0 for about 900 s ahead.
        // The 890–900 s window allows for the clock moving during the test.
        FrameLoop.Pause(true);

        AndroidJavaCall notice = Calls(Notices).Single(c => c.method == "showNotification");
        Assert.Equal(0, notice.args[0]);
        Assert.Equal(Localization.Get("msg-push-engery-full"), notice.args[1]);
        // The localized text is also compared with the literal English, which pins the language in
        // use to English.
        Assert.Equal("Your stamina is full. Come back and play!", notice.args[1]);
        Assert.InRange((long)notice.args[2], Millis(DateTime.Now.AddSeconds(890)), Millis(DateTime.Now.AddSeconds(900)));
        FrameLoop.Pause(false);
        // Resuming is expected to clear every scheduled notice.
        Assert.Equal("clearAllNotifications", Calls(Notices).Last().method);
        StaminaManager.Instance.Fill();
    }

    [Fact]
    public void NoticesAreNumberedFromTheLastClearAndGiveTheirTimeInUnixMilliseconds()
    {
        World.Start();
        // Notice ids count up from 0, one per notice. Hour 9 is scheduled for today at 09:00 local
        // time, and the second notice gives its DateTime directly, so 10 s past the epoch arrives
        // as 10000.
        NotificationManager.Instance.NotificationMessage("morning", 9, true);
        NotificationManager.Instance.NotificationMessage("epoch", new DateTime(1970, 1, 1, 0, 0, 10, DateTimeKind.Utc), false);
        List<AndroidJavaCall> shown = Calls(Notices).Where(c => c.method == "showNotification").ToList();
        Assert.Equal(new object[] { 0, "morning", Millis(DateTime.Today.AddHours(9)) }, shown[0].args);
        Assert.Equal(new object[] { 1, "epoch", 10000L }, shown[1].args);
        // The stored id is the next one to use, so 2 after two notices, and it returns to 0 when
        // the app resumes.
        Assert.Equal(2, PlayerPrefs.GetInt("NotificationID"));
        NotificationManager.Instance.OnApplicationPause(false);
        Assert.Equal(0, PlayerPrefs.GetInt("NotificationID"));
    }

    [Fact]
    public void TheAnalyticsSessionFollowsTheAppAndEventsAreRecorded()
    {
        World.Start();
        // The object is created inactive and activated after Initialize is added, so Initialize's
        // activation callbacks run in the same way each time.
        GameObject go = UIScene.Inactive("Initialize");
        go.AddComponent<Initialize>();
        go.SetActive(true);
        FrameLoop.Step();
        FrameLoop.Pause(true);
        FrameLoop.Pause(false);
        TDAnalyticsPlugin.TrackingEventWithLabel("IAP_Success", "Diamond_1");
        FrameLoop.Quit();

        // Each pause or quit stops the session and each resume starts it again, with the tracked
        // event recorded in between.
        Assert.Equal(new[] { "SessionStarted", "SessionStoped", "SessionStarted", "TrackEventWithLabel", "SessionStoped" },
            TalkingDataPlugin.records.Select(r => r.Method));
        Assert.Equal("TELECOM", TalkingDataPlugin.records[0].Label);
        Assert.Equal("Diamond_1", TalkingDataPlugin.records[3].Label);
    }

    [Fact]
    public void ASingleParameterEventSendsOnlyItsOwnPairAndSessionsRestartWithoutRefillingTheRanges()
    {
        World.Start();
        TDAnalyticsPlugin.StartSession();
        // Starting a session twice must not refill PaymentRange: it keeps 7 entries ending in
        // "30+".
        TDAnalyticsPlugin.StartSession();
        TDAnalyticsPlugin.TrackingEventWithSingleParam("Gift_Pack", "3", "Detail", "Click");
        TDAnalyticsPlugin.TrackingEventWithSingleParam("Levels", "1-2", "Start", "Enter");
        TDAnalyticsPlugin.TrackingEventWithMultiParam("First_Pay", "", new Dictionary<string, object> { { "a", 1 }, { "b", 2 } });

        Assert.Equal(7, TDAnalyticsPlugin.PaymentRange.Count);
        Assert.Equal("30+", TDAnalyticsPlugin.PaymentRange[6]);
        // The first two records are the two session starts. Each single-parameter event then
        // carries only its own key and value, and the multi-parameter event carries both of its
        // pairs.
        List<TalkingDataPlugin.Record> events = TalkingDataPlugin.records.Skip(2).ToList();
        Assert.Equal(new Dictionary<string, object> { { "Detail", "Click" } }, events[0].Parameters);
        Assert.Equal(new Dictionary<string, object> { { "Start", "Enter" } }, events[1].Parameters);
        Assert.Equal(2, events[2].Parameters.Count);
    }

    static void Escape()
    {
        // The key is pressed and released on separate frames, so a key-down frame and a key-up
        // frame each run.
        Input.SetKey(KeyCode.Escape, true);
        FrameLoop.Step();
        Input.SetKey(KeyCode.Escape, false);
        FrameLoop.Step();
    }

    [Fact]
    public void BackAndMoreGamesReachTheCarrierPortalOnTheDevice()
    {
        World.Start();
        xDataPrefs.Set("Guide", "IsGuiding", false);
        UIScene.ClearPopups();
        UIScene.Inactive("Initialize").AddComponent<Initialize>().gameObject.SetActive(true);
        GameObject button = UIScene.Inactive("MoreGames");
        QuaroLixMoreGamesBtn more = button.AddComponent<QuaroLixMoreGamesBtn>();
        more.moreGames = UIScene.Inactive("Icon", button.transform).transform;
        button.SetActive(true);
        FrameLoop.Step();

        Escape();
        UICamera.Click(button);
        Assert.True(more.moreGames.gameObject.activeSelf);
        // Only calls of kind "Call" are counted, so other recorded kinds on the class do not
        // appear. Back is expected to reach Exit, and the button click is expected to reach
        // MoreGames.
        Assert.Equal(new[] { "Exit", "MoreGames" }, Calls("com.belranex.unity.egame.Tools").Where(c => c.kind == "Call").Select(c => c.method));
        xDataPrefs.Remove("Guide", "IsGuiding");
    }

    [Fact]
    public void BackDuringTheGuideStaysInTheGame()
    {
        World.Start();
        xDataPrefs.Set("Guide", "IsGuiding", true);
        UIScene.Inactive("Initialize").AddComponent<Initialize>().gameObject.SetActive(true);
        FrameLoop.Step();
        Escape();
        // While the guide runs, back makes no method call at all on the portal tools.
        Assert.DoesNotContain(Calls("com.belranex.unity.egame.Tools"), c => c.kind == "Call");
    }

    [Theory]
    [InlineData("1", true)]
    [InlineData("0", false)]
    public void TheGameCentreExitAsksOnTheUIThreadAndQuitsOnlyWhenConfirmed(string answer, bool quits)
    {
        World.Start();
        com.belranex.gc.Tools.Exit();
        // Exit posts a runnable through runOnUiThread. The test runs it by hand, as the UI thread
        // would, before looking for the billing call.
        AndroidJavaCall post = Calls("currentActivity").Single(c => c.method == "runOnUiThread");
        ((AndroidJavaRunnable)post.args[0])();
        AndroidJavaCall exit = Calls("cn.cmgame.billing.api.GamePayUnity").Single(c => c.method == "exit");
        Assert.Equal("CMGC_Exit", exit.args[1]);
        // The billing call names a game object and a method as its callback. Sending "1" to them
        // is expected to request a quit, and "0" is not.
        GameObject.Find((string)exit.args[1]).SendMessage((string)exit.args[2], answer);
        Assert.Equal(quits, Application.quitRequested);
    }

    [Fact]
    public void TheUnicomPortalCallsItsToolsAndTheMobileOneOnlyLogs()
    {
        World.Start();
        com.belranex.wo.Tools.MoreGames();
        com.belranex.wo.Tools.Exit();
        com.belranex.mm.Tools.MoreGames();
        com.belranex.mm.Tools.Exit();
        PlayMakerFSM fsm = UIScene.Run("More", new MoreGames());
        fsm.Fsm.States[0].AddTransition("FINISHED", "Done");
        fsm.Fsm.AddState("Done");
        FrameLoop.Step();

        // One portal's tools are expected to receive MoreGames and then Exit, while the other
        // portal's tools get no call. The MoreGames action finishes within one frame, so the FSM
        // reaches "Done".
        Assert.Equal(new[] { "MoreGames", "Exit" }, Calls("com.belranex.unity.wo.Tools").Where(c => c.kind == "Call").Select(c => c.method));
        Assert.DoesNotContain(Calls("com.belranex.unity.mm.Tools"), c => c.kind == "Call");
        Assert.Equal("Done", fsm.ActiveStateName);
    }

    static ReviewsView Rater(int min, int count, int days)
    {
        // Clearing isInited makes the view set up its counters afresh. The object is activated
        // only after Min, Count and Days are set, so activation sees them.
        xDataPrefs.Set("Reviews", "isInited", false);
        GameObject go = UIScene.Inactive("Reviews");
        ReviewsView view = go.AddComponent<ReviewsView>();
        view.BundleIdentifier = "com.example.fps";
        view.Min = min; view.Count = count; view.Days = days;
        go.SetActive(true);
        return view;
    }

    const string StorePage = "http://play.google.com/store/apps/details?id=com.example.fps";

    [Fact]
    public void TheRatePromptComesAtTheLaunchCountAndARatingIsKept()
    {
        World.Start();
        Rater(3, 2, 1);
        int done = 0;
        for (int launch = 1; launch <= 5; launch++)
        {
            Reviews.Run(() => done++);
            // With Min 3, the store page opens first on launch 3. The count stays at one
            // afterwards because the stored flag 1 marks the app as rated; the callback still runs
            // on every launch.
            Assert.Equal(launch < 3 ? 0 : 1, Application.openedUrls.Count);
        }
        UIScene.ClearPopups();
        Assert.Equal(5, done);
        Assert.Equal(StorePage, Application.openedUrls[0]);
        Assert.Equal(1, xDataPrefs.Get<int>("Reviews", "flag"));
        Assert.Equal(5, xDataPrefs.Get<int>("Reviews", "count"));
    }

    [Theory]
    [InlineData(1, false)]
    [InlineData(2, true)]
    public void AfterLaterThePromptWaitsItsDays(int daysAgo, bool prompted)
    {
        World.Start();
        Rater(1, 1, 2);
        xDataPrefs.Set("Reviews", "flag", -1);
        // Flag −1 with a saved time sets up a "later" answer. The extra minute puts the elapsed
        // time just past whole days, so with Days 2, one day ago gives no prompt and two days ago
        // does.
        xDataPrefs.Set("Reviews", "time", DateTime.Now.AddDays(-daysAgo).AddMinutes(-1).ToString());
        Reviews.Run();
        UIScene.ClearPopups();
        Assert.Equal(prompted, Application.openedUrls.Contains(StorePage));
    }

    static int Upgrades(int level, float parameter, Func<int, float, int> price)
    {
        int sum = 0;
        // Sums price(l, parameter) for l from level − 1 down to 1. For level 3 that is price(2) +
        // price(1); level 1 gives 0.
        for (int l = level - 1; l >= 1; l--) sum += price(l, parameter);
        return sum;
    }

    static void Guide(bool guiding, int idx)
    {
        xDataPrefs.Set("Guide", "IsGuiding", guiding);
        xDataPrefs.Set("Guide", "GuideIdx", idx);
    }

    [Fact]
    public void TheGuideTakesBackTheGunAndAllyBoughtInItsStepRefundsThemAndIsPassed()
    {
        World.Start();
        Guide(true, 3);
        GunModel ak = ItemsDataBase.Instance.GetGunByID("zhuqiang02");
        ak.IsPurchased = true; ak.CurrentLevel = 3;
        ItemsDataBase.Instance.Equip(ak);
        AllyModel anna = ItemsDataBase.Instance.GetAlly("2");
        anna.IsPurchased = true; anna.CurrentLevel = 2;
        ItemsDataBase.Instance.Equip(anna, true);
        uint cash = GameManager.PlayerCash;
        PlayMakerFSM fsm = UIScene.Run("Init", new InitializeGuide());
        fsm.Fsm.States[0].AddTransition("FINISHED", "Pass");
        fsm.Fsm.AddState("Pass", new PassGuide());
        FrameLoop.Step();

        // The expected refund is the gun's cash price plus its upgrade prices up to level 3, plus
        // the ally's cash price plus its upgrade prices up to level 2.
        int refund = ak.CashPrice + Upgrades(3, ak.UpgradeParameter, CaculateGunProperties.CaculateUpgradePrice)
            + anna.CashPrice + Upgrades(2, anna.AllyProp.PriceWeight, CaculateGunProperties.CaculateAllyUpgradePrice);
        Assert.Equal(cash + (uint)refund, GameManager.PlayerCash);
        Assert.False(ak.IsPurchased);
        Assert.Equal(1, ak.CurrentLevel);
        // The gun taken back is replaced in the primary slot by "zhuqiang03", every ally slot is
        // emptied, and passing the guide records exactly one analytics event.
        Assert.Equal("zhuqiang03", ItemsDataBase.Instance.GetEquipedGuns()[(int)ItemTypes.PrimaryWeapon].ID);
        Assert.False(anna.IsPurchased);
        Assert.All(ItemsDataBase.Instance.GetEquipedAllies(), Assert.Null);
        Assert.Equal("Pass_Guide", TalkingDataPlugin.records.Single().EventId);
        GameManager.PlusOrMinusPlayerCash(-refund);
    }

    [Theory]
    [InlineData(true, 2, "fuqiang01", "fuqiang01", false)]
    [InlineData(true, 4, "fuqiang02", "fuqiang01", true)]
    [InlineData(false, 4, "fuqiang02", "fuqiang02", false)]
    public void EachGuideStepUndoesItsOwnGunOnlyWhileGuiding(bool guiding, int idx, string id, string equipped, bool priceBack)
    {
        World.Start();
        Guide(guiding, idx);
        GunModel gun = ItemsDataBase.Instance.GetGunByID(id), before = ItemsDataBase.Instance.GetEquipedGuns()[(int)ItemTypes.SecondaryWeapon];
        bool purchased = gun.IsPurchased;
        int level = gun.CurrentLevel;
        gun.IsPurchased = true; gun.CurrentLevel = 3;
        ItemsDataBase.Instance.Equip(gun);
        uint cash = GameManager.PlayerCash;
        UIScene.Run("Init", new InitializeGuide());
        FrameLoop.Step();

        // While guiding, the upgrade prices are always refunded, but the purchase price only for
        // the gun of the current step (index 4 with "fuqiang02"). That gun is also unequipped back
        // to "fuqiang01". Outside the guide nothing is refunded and level 3 stays.
        int refund = guiding ? (priceBack ? gun.CashPrice : 0) + Upgrades(3, gun.UpgradeParameter, CaculateGunProperties.CaculateUpgradePrice) : 0;
        Assert.Equal(cash + (uint)refund, GameManager.PlayerCash);
        Assert.Equal(guiding ? 1 : 3, gun.CurrentLevel);
        Assert.Equal(!priceBack, gun.IsPurchased);
        Assert.Equal(equipped, ItemsDataBase.Instance.GetEquipedGuns()[(int)ItemTypes.SecondaryWeapon].ID);
        GameManager.PlusOrMinusPlayerCash(-refund);
        gun.IsPurchased = purchased; gun.CurrentLevel = level;
        ItemsDataBase.Instance.Equip(before);
        xDataPrefs.Remove("Guide", "IsGuiding");
    }

    [Fact]
    public void TheGuideFingerWaitsHiddenAtItsPlaceUntilShown()
    {
        World.Start();
        GameObject prefab = GameObject.CreatePrefab("Finger");
        GameObject go = UIScene.Inactive("FruitToggle");
        GuideFinger finger = go.AddComponent<GuideFinger>();
        finger.prefeb = prefab; finger.position = new Vector3(10, 20, 0); finger.angle = 90;
        go.SetActive(true);

        // The finger clone is expected as the first child, inactive, at the given local position
        // and turned 90° about z. Show and Hide only switch it on and off.
        Transform clone = go.transform.GetChild(0);
        Assert.False(clone.gameObject.activeSelf);
        Assert.Equal(new Vector3(10, 20, 0), clone.localPosition);
        Assert.Equal(90f, clone.localEulerAngles.z, 3);
        finger.Show();
        Assert.True(clone.gameObject.activeSelf);
        finger.Hide();
        Assert.False(clone.gameObject.activeSelf);
    }

    [Fact]
    public void TheTutorialsAlliesControllerPlacesNoAllies()
    {
        World.Start();
        GameManager.CurrentPlayingGameMap = GameMapDataBase.Instance.chapterMaps.GetMap(1, 1, 0);
        ItemsDataBase.Instance.Equip(ItemsDataBase.Instance.GetAlly("1"), true);
        AlliesController4Tutorial controller = UIScene.Inactive("Allies").AddComponent<AlliesController4Tutorial>();
        controller.gameObject.SetActive(true);
        // The tutorial controller becomes AlliesController.Instance. Even with ally "1" equipped,
        // it leaves every ally slot empty.
        Assert.Same(controller, AlliesController.Instance);
        Assert.All(controller.AllAllies, Assert.Null);
        ItemsDataBase.Instance.Equip(ItemsDataBase.Instance.GetAlly("1"), false);
    }
}
