/*
 * Tests the player's profile as GameManager keeps it in statics and in the "UserDocument" group.
 * Each test starts the world, builds the scene parts it needs through ProfileScene, and creates a
 * profile with NewProfile. It then drives setters, purchases or screens and checks both the live
 * values and what Relaunch reads back from the saved group. Popup flows are answered with Shown,
 * which runs frames until the popup FSM leaves Idle, and then Answer, which sends the result
 * event. In every test here, Popup and Minor are built before NewProfile.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

public class ProfileTests
{
    // J4: the settings screen's controls change the settings, and a relaunch reads them back.
    [Fact]
    public void SettingsMadeOnTheSettingsScreenAreReadBackAfterARelaunch()
    {
        World.Start();
        UIPopup popup = ProfileScene.Popup();
        ProfileScene.NewProfile(false);
        // Sound is set to 1 first, so the 0 read after the relaunch can only come from the "Sound"
        // event sent below and not from the GetFloat default.
        PlayerPrefs.SetFloat("Sound", 1f);
        PlayMakerFSM screen = ProfileScene.Settings();
        UISlider slider = new GameObject("Aim").AddComponent<UISlider>();
        slider.gameObject.AddComponent<AimSensitivitySlider>();
        GameObject high = new GameObject("High");
        // The object stays inactive while its components are added, so their Awake and OnEnable
        // run on activation, after quality has been set to 2.
        high.SetActive(false);
        high.AddComponent<UIToggle>();
        high.AddComponent<QualityToggle>().quality = 2;
        high.SetActive(true);
        FrameLoop.Step();

        screen.SendEvent("Sound");
        screen.SendEvent("Everyplay");
        slider.value = 0.8f;
        // Clicking the quality toggle is expected to raise the "Message" popup with the restart
        // text. Answering OK is expected to request a quit, and Relaunch then reads the saved
        // group back as a restarted game would.
        UICamera.Click(high);
        Assert.Equal("Message", ProfileScene.Shown());
        Assert.Equal(Localization.Get("msg-android-set-quality-restart-game"), popup.msg_center.text);
        ProfileScene.Answer(UIPopupResult.OK);
        Assert.True(Application.quitRequested);
        ProfileScene.Relaunch();

        // Every change made on the screen is checked after the relaunch. Quality 2 must also reach
        // Unity's QualitySettings, not just GameManager.
        Assert.True(AudioController.Mute);
        Assert.Equal(0f, PlayerPrefs.GetFloat("Sound", 1f));
        Assert.True(GameManager.EnableEveryplay);
        Assert.Equal(0.8f, GameManager.AimSensitivity, 3);
        Assert.Equal(2, GameManager.Quality);
        Assert.Equal(2, QualitySettings.GetQualityLevel());
    }

    [Fact]
    public void QualityPastTheTopWrapsToTheLowestAndSensitivityIsClamped()
    {
        World.Start();
        ProfileScene.NewProfile(false);
        // One past the top quality wraps: 3 is expected to give quality level 0 at 60 fps, and 0
        // is what a relaunch reads back.
        GameManager.Quality = 3;
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Equal(60, Application.targetFrameRate);
        // Sensitivity 5 is clamped down to 1 at once. The 0 stored next comes back as 0.1 after
        // the relaunch, so 0.1 is the lower bound.
        GameManager.AimSensitivity = 5f;
        Assert.Equal(1f, GameManager.AimSensitivity);
        GameManager.AimSensitivity = 0f;
        ProfileScene.Relaunch();
        Assert.Equal(0, GameManager.Quality);
        Assert.Equal(0.1f, GameManager.AimSensitivity);
    }

    [Fact]
    public void BoughtAndUnlockedSettingsCannotBeTakenBack()
    {
        World.Start();
        ProfileScene.NewProfile(false);
        GameManager.VIP = 1;
        GameManager.RemoveAds = true;
        GameManager.AllySolt2 = true;
        GameManager.ChapterUnlocked = 3;
        GameManager.PlayerName = "Ann";
        // Each value is raised and then lowered again, including an empty name. The asserts after
        // the relaunch expect only the raised values to have been kept.
        GameManager.VIP = 0;
        GameManager.RemoveAds = false;
        GameManager.AllySolt2 = false;
        GameManager.ChapterUnlocked = 2;
        GameManager.PlayerName = "";
        ProfileScene.Relaunch();
        Assert.Equal(1, GameManager.VIP);
        Assert.True(GameManager.RemoveAds && GameManager.AllySolt2);
        Assert.Equal(3, GameManager.ChapterUnlocked);
        Assert.Equal("Ann", GameManager.PlayerName);
    }

    [Fact]
    public void TheAboutEntryShowsOnlyInChineseAndOpensItsPopup()
    {
        World.Start();
        // A one-key localization table is registered, so "lb-about" resolves in both English and
        // Chinese.
        Resources.Register("Localization", new TextAsset("KEY,English,Chinese\nlb-about,About,About\n"));
        GameObject about = new GameObject("About");
        about.SetActive(false);
        GameObject icon = ProfileScene.Child<UISprite>(about.transform, "Icon").gameObject;
        GameObject page = ProfileScene.Child<UILabel>(about.transform, "Page").gameObject;
        page.SetActive(false);
        AboutButtonController button = about.AddComponent<AboutButtonController>();
        about.SetActive(true);
        FrameLoop.Step();
        // Under the default language the about icon is expected to start hidden. It shows only
        // after the language is set to Chinese and ChangeAboutBtn is called.
        Assert.False(icon.activeSelf);
        try
        {
            Localization.language = "Chinese";
            AboutButtonController.ChangeAboutBtn();
            Assert.True(icon.activeSelf);
        }
        finally
        {
            // Deleting the "Language" key keeps a language saved under it from carrying over into
            // other tests.
            PlayerPrefs.DeleteKey("Language");
        }
        button.OnAboutClick();
        Assert.True(page.activeSelf);
        button.OnCloseClick();
        Assert.False(page.activeSelf);
    }

    // J5: coins and diamonds change and are stored shifted by 8 bits plus 1; a coin shortfall is
    // paid in diamonds at 500 coins each, rounded up.
    [Fact]
    public void CoinsAndDiamondsAreSpentWithAShortfallPaidInDiamonds()
    {
        World.Start();
        ProfileScene.NewProfile(false);
        // A new profile holds 4500 coins and no diamonds. Eight diamonds are added next.
        Assert.Equal(4500u, GameManager.PlayerCash);
        Assert.True(GameManager.PlusOrMinusPlayerDiamond(8));
        bool bought = false, paid = false;
        // The price of 5200 leaves a shortfall of 700 coins. At 500 coins a diamond, rounded up,
        // that costs 2 diamonds (1000 coins), leaving 4500 + 1000 − 5200 = 300 coins.
        // SpecialPurchase then takes 3 of the remaining 6 diamonds, leaving 3.
        GameManager.PurchaseActionWithCash(5200, () => bought = true);
        GameManager.SpecialPurchase(3, ok => paid = ok);
        ProfileScene.Relaunch();

        Assert.True(bought && paid);
        Assert.Equal(300u, GameManager.PlayerCash);
        Assert.Equal(3u, GameManager.PlayerDiamond);
        // Saved values are shifted left by 8 bits plus 1: 300 coins are stored as 76801 and 3
        // diamonds as 769.
        Assert.Equal((300ul << 8) + 1, xDataPrefs.Get("UserDocument", "PlayerCash", 0ul));
        Assert.Equal((3ul << 8) + 1, xDataPrefs.Get("UserDocument", "PlayerDiamond", 0ul));
    }

    [Fact]
    public void BalancesRefuseToGoBelowZero()
    {
        World.Start();
        ProfileScene.NewProfile(false);
        // Spending one more than the balance is refused and leaves it unchanged. Spending exactly
        // 4500 is allowed and lands on zero.
        Assert.False(GameManager.PlusOrMinusPlayerCash(-4501));
        Assert.False(GameManager.PlusOrMinusPlayerDiamond(-1));
        Assert.True(GameManager.PlusOrMinusPlayerCash(-4500));
        Assert.Equal(0u, GameManager.PlayerCash);
        Assert.Equal(0u, GameManager.PlayerDiamond);
    }

    [Fact]
    public void ShortOfCoinsAndDiamondsTheBuyerIsAskedAndTheShopOpened()
    {
        World.Start();
        UIPopup popup = ProfileScene.Popup();
        PlayMakerFSM minor = ProfileScene.Minor();
        ProfileScene.NewProfile(false);
        GameManager.PlusOrMinusPlayerDiamond(1);
        bool bought = false;
        // The 700-coin shortfall would need 2 diamonds but only 1 is held, so the popup naming
        // both shortages is expected.
        GameManager.PurchaseActionWithCash(5200, () => bought = true);

        Assert.Equal("NotEnoughCoinsNotEnoughDiamonds", ProfileScene.Shown());
        // The bottom message joins two formatted texts with a newline: the price 5200 and the one
        // diamond held.
        Assert.Equal(Localization.Format("msg-NotEnoughCoins", 5200) + "\n" + Localization.Format("msg-NotEnoughDiamonds", 1), popup.msg_bottom.text);
        ProfileScene.Answer(UIPopupResult.OK);
        // OK opens the shop on the minor FSM, while the purchase stays undone and both balances
        // stay as they were.
        Assert.Equal("Shop", minor.ActiveStateName);
        Assert.False(bought);
        Assert.Equal(4500u, GameManager.PlayerCash);
        Assert.Equal(1u, GameManager.PlayerDiamond);
    }

    [Theory]
    [InlineData(UIPopupResult.OK, 2u, true)]
    [InlineData(UIPopupResult.Cancel, 5u, false)]
    public void BelowTheUnlockLevelDiamondsAreSpentOnlyWhenTheBuyerAgrees(UIPopupResult answer, uint diamonds, bool bought)
    {
        World.Start();
        ProfileScene.Popup();
        ProfileScene.NewProfile(false);
        GameManager.PlusOrMinusPlayerDiamond(5);
        bool done = false;
        // The last argument, 5, is a level above the new profile's level 1, so with enough
        // diamonds the buyer is asked first. OK spends 3 of the 5 diamonds and runs the action;
        // Cancel leaves all 5.
        GameManager.PurchaseActionWithDiamond(3, () => done = true, 5);

        Assert.Equal("NotEnoughLevelEnoughDiamonds", ProfileScene.Shown());
        ProfileScene.Answer(answer);
        Assert.Equal(bought, done);
        Assert.Equal(diamonds, GameManager.PlayerDiamond);
    }

    [Theory]
    [InlineData(UIPopupResult.OK, "Shop", null)]
    [InlineData(UIPopupResult.Cancel, "Idle", false)]
    public void ShortOfDiamondsTheShopIsOfferedOrTheBuyerToldNo(UIPopupResult answer, string minorState, bool? result)
    {
        World.Start();
        ProfileScene.Popup();
        PlayMakerFSM minor = ProfileScene.Minor();
        ProfileScene.NewProfile(false);
        bool? paid = null;
        // With no diamonds at all, OK sends the minor FSM to Shop and never calls back, so paid
        // stays null. Cancel leaves the FSM Idle and calls back with false.
        GameManager.PurchaseWithDiamond(3, ok => paid = ok);

        Assert.Equal("NotEnoughDiamonds", ProfileScene.Shown());
        ProfileScene.Answer(answer);
        Assert.Equal(minorState, minor.ActiveStateName);
        Assert.Equal(result, paid);
    }

    [Fact]
    public void WithoutTheShopScreenTheBuyerIsToldDiamondsAreShort()
    {
        World.Start();
        UIPopup popup = ProfileScene.Popup();
        ProfileScene.NewProfile(false);
        bool? paid = null;
        // No minor FSM is built here, so the shortage is expected to show as a plain "Message"
        // popup, and OK calls back with false.
        GameManager.SpecialPurchase(3, ok => paid = ok);

        Assert.Equal("Message", ProfileScene.Shown());
        Assert.Equal("Not enough diamonds.", popup.msg_center.text);
        ProfileScene.Answer(UIPopupResult.OK);
        Assert.False(paid);
    }

    // J6: the result screen grants the experience once its bar is filled; passing the threshold
    // raises the level, shows the level-up popup and gives a diamond.
    [Fact]
    public void ExperiencePastTheThresholdRaisesTheLevelWithADiamondAndAPopup()
    {
        World.Start();
        UIPopup popup = ProfileScene.Popup();
        ProfileScene.NewProfile(false);
        GameObject bar = new GameObject("ExpBar");
        bar.AddComponent<ResultExpBar>();
        // The bar's tween lasts 1 s, and the FSM starts in "LevelUp" with a grant of 300
        // experience.
        bar.AddComponent<TweenScale>().duration = 1f;
        PlayMakerFSM result = new GameObject("GameOverShow").AddComponent<PlayMakerFSM>();
        result.Fsm.AddState("LevelUp", new GOSLevelUp { exp = 300 }).AddTransition("FINISHED", "Next");
        result.Fsm.AddState("Next");

        // Half a second in, the popup already shows level 2 and a one-diamond reward, while the
        // stored level is still 1 and no diamond has been given.
        FrameLoop.Run(0.5f);
        Assert.Equal(1u, GameManager.PlayerLevel);
        Assert.Equal("LevelUp", ProfileScene.Shown());
        Assert.Equal("2", popup.label_LevelUp_Level.text);
        Assert.Equal("1", popup.msg_LevelUp.text);
        Assert.Equal(0u, GameManager.PlayerDiamond);
        // Answering lets "LevelUp" finish to "Next". Only then is the diamond given and HP set to
        // 210. The relaunch reads level 2 with 300 experience.
        ProfileScene.Answer(UIPopupResult.OK);
        FrameLoop.Step();

        Assert.Equal("Next", result.ActiveStateName);
        Assert.Equal(1u, GameManager.PlayerDiamond);
        Assert.Equal(210u, GameManager.PlayerHP);
        ProfileScene.Relaunch();
        Assert.Equal(2u, GameManager.PlayerLevel);
        Assert.Equal(300u, GameManager.PlayerExp);
    }

    [Fact]
    public void InTheGuideALevelUpGivesOneDiamondWithoutAPopup()
    {
        World.Start();
        ProfileScene.Popup();
        ProfileScene.NewProfile(true);
        bool called = false;
        // 600 experience takes a level-1 guide profile to level 4 in one call. The callback runs
        // within a frame, the popup FSM stays Idle, and only one diamond is given for the three
        // levels.
        GameManager.PlusPlayerExp(600, () => called = true);
        FrameLoop.Step();

        Assert.True(called);
        Assert.Equal("Idle", UIPopup.FSM.ActiveStateName);
        Assert.Equal(4u, GameManager.PlayerLevel);
        Assert.Equal(1u, GameManager.PlayerDiamond);
        Assert.Equal(220u, GameManager.PlayerHP);
    }
}
