/*
 * Checks the level-select map, mission start, stamina, level result and daily reward flows against
 * the game's own components and PlayMaker actions. Each test first calls MapScene.Start, then sets
 * the state it needs on GameManager, FSM variables, xDataPrefs or the MapScene helpers. It drives
 * frames and time with FrameLoop, or runs a single action in an FSM built by MapScene.Act. After
 * that it asserts on shared static state such as GameManager fields, FSM global variables and
 * Application.loadRequests. The LevelFsm, Unlocked, ClockForward, Result and LastClaim helpers
 * each cover one repeated lookup or setup step.
 */
using System;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test reads or writes static state on GameManager, FSMs, SaleManager and the PlayMaker
/// globals, and all of them start with MapScene.Start.
/// </summary>
public class MapTests
{
    /// <summary>
    /// Finds a level under the map grid by two child names: the chapter number as text, then the
    /// level name such as "1.0". Transform.Find returns null for a missing child, so a wrong
    /// chapter or level name fails with a null reference here rather than in an assertion.
    /// </summary>
    static PlayMakerFSM LevelFsm(Transform grid, int chapter, string level)
    {
        return grid.Find(chapter.ToString()).Find(level).GetComponent<PlayMakerFSM>();
    }

    /// <summary>
    /// Reports a level's lock state by reading the "unlock" bool variable of its FSM, not the
    /// "Locked" child object.
    /// </summary>
    static bool Unlocked(Transform grid, int chapter, string level)
    {
        return LevelFsm(grid, chapter, level).FsmVariables.GetFsmBool("unlock").Value;
    }

    // ---- J11 level-select map

    [Fact]
    public void StoryMapsAreListedWithLockAndStars()
    {
        // The assertions below read Won(1, 3, 1) as chapter 1 with its first two levels won for 3
        // and 1 stars. That opens level 3 and leaves level 4 locked.
        MapScene.Start();
        MapScene.Won(1, 3, 1);
        Transform grid = MapScene.Maps(1);
        // The level FSMs need a few frames to enter their states before the star state, the lock
        // flag and the positions can be read.
        FrameLoop.Run(0.2f);

        PlayMakerFSM won = LevelFsm(grid, 1, "1.0");
        Assert.True(Unlocked(grid, 1, "1.0"));
        Assert.Equal("3", won.transform.Find("Stars").GetComponent<PlayMakerFSM>().ActiveStateName);
        Assert.Equal("Map1-1", won.transform.Find("Name").GetComponent<UILocalize>().key);
        Assert.True(Unlocked(grid, 1, "3.0"));
        // Level "3.0" is expected at x = 300 in its chapter's local space.
        Assert.Equal(new Vector3(300, 0, 0), LevelFsm(grid, 1, "3.0").transform.localPosition);
        Assert.False(Unlocked(grid, 1, "4.0"));
        Assert.True(LevelFsm(grid, 1, "4.0").transform.Find("Locked").gameObject.activeSelf);
        Assert.False(Unlocked(grid, 2, "1.0"));
        // The chapter "BG" object is off for the open chapter 1 and on for chapter 2, which has no
        // won level.
        Assert.False(grid.Find("1").Find("BG").gameObject.activeSelf);
        Assert.True(grid.Find("2").Find("BG").gameObject.activeSelf);
    }

    [Fact]
    public void AChapterIsBoughtForDiamondsOnceTheOneBeforeIsFinished()
    {
        MapScene.Start();
        Transform grid = MapScene.Maps(1);
        UIMapState state = MapScene.MapState();
        FrameLoop.Run(0.2f);
        // The final go-on button alpha check is made with Map4-1 as the current map.
        GameManager.CurrentPlayingGameMap = MapScene.Map("Map4-1");
        UIMapChapter chapter4 = grid.Find("4").GetComponent<UIMapChapter>();
        MapScene.Diamonds(15);

        // With 15 diamonds but chapter 3 not finished, the unlock is refused and ChapterUnlocked
        // stays at 1.
        chapter4.Unlock();
        Assert.Equal(1, GameManager.ChapterUnlocked);

        MapScene.Finished(3);
        MapScene.Finished(4);
        // Chapters 3 and 4 now count as finished, and ChapterUnlocked is set so that chapter 4 is
        // the next one to buy.
        GameManager.ChapterUnlocked = 3;
        // Chapter 5 is two beyond ChapterUnlocked = 3, so this unlock must change nothing.
        grid.Find("5").GetComponent<UIMapChapter>().Unlock();
        Assert.Equal(3, GameManager.ChapterUnlocked);
        // Setting the alpha to 0 first lets the alpha assertion after the unlock show that the
        // unlock itself set it back to 1.
        state.btnGoOn.GetComponent<UISprite>().alpha = 0;
        chapter4.Unlock();
        FrameLoop.Run(0.3f);
        Assert.Equal(4, GameManager.ChapterUnlocked);
        // The unlock costs 10 diamonds: 15 - 10 = 5.
        Assert.Equal(5u, GameManager.PlayerDiamond);
        Assert.False(chapter4.BG.activeSelf);
        Assert.Equal("lb-Unlocked", chapter4.lzCondition.key);
        Assert.Equal(1f, state.btnGoOn.GetComponent<UISprite>().alpha);
        // The chapter's star label shows the player's total stars over a fixed 68.
        Assert.Equal(GameMapDataBase.Instance.Stars + "/68", chapter4.lbStars.text);
    }

    [Theory]
    [InlineData(1, 2)]
    [InlineData(2, 3)]
    public void LevelEightOfChaptersOneAndTwoOpensTheFruitAndInfinityMaps(int chapter, int mode)
    {
        MapScene.Start();
        // Only setting the unlock index is expected to change the mode flags. Chapter 1 at level 8
        // opens the fruit map (mode 2) and chapter 2 opens the infinity map (mode 3), each alone.
        GameManager.ChapterUnlockIndex[chapter.ToChapterString()].CurrentUnlockIndex = 8;
        Assert.Equal(mode == 2, GameManager.FruitModeUnlocked);
        Assert.Equal(mode == 3, GameManager.InfinityModeUnlocked);

        Transform grid = MapScene.Maps(mode);
        // 5 - mode picks the other special map: 2 gives 3 and 3 gives 2.
        Transform other = MapScene.Maps(5 - mode);
        FrameLoop.Run(0.2f);
        Assert.True(Unlocked(grid, 1, "1.0"));
        Assert.False(Unlocked(other, 1, "1.0"));
        // A level's "Selected" sprite name is its "Icon" sprite name with "-1" appended.
        Assert.Equal(LevelFsm(grid, 1, "1.0").transform.Find("Icon").GetComponent<UISprite>().spriteName + "-1",
            LevelFsm(grid, 1, "1.0").transform.Find("Selected").GetComponent<UISprite>().spriteName);
        // For both rows this expression picks the mode 3 grid, whose chapter 1 has no level
        // "10.0".
        Assert.Null((mode == 3 ? grid : other).Find("1").Find("10.0"));
    }

    [Fact]
    public void SelectingALevelShowsItsMissionsRewardAndRecommendedGun()
    {
        MapScene.Start();
        UIMapState state = MapScene.MapState();
        FrameLoop.Step();

        // Selects mode 1, chapter 1, level 3, branch 0, which the next lines expect to make Map1-3
        // the current map.
        state.Selected(1, 1, 3, 0, true);
        FrameLoop.Run(0.1f);
        GameMapModel map = MapScene.Map("Map1-3");
        Assert.Same(map, GameManager.CurrentPlayingGameMap);
        Assert.Equal(map.LocalizedMission1Description, state.lbMission1.text);
        Assert.Equal(map.LocalizedMission2Description, state.lbMission2.text);
        Assert.Equal(Localization.Get("MainMission"), state.lbMissionMain.text);
        // The reward label is the number 140 formatted with the "N0" group separators of the
        // current culture.
        Assert.Equal(140.ToString("N0"), state.lbReward.text);
        Assert.Equal(MapScene.Gun("fuqiang01").LocalizedName, state.lbRecommendGun.text);
        // Exactly one gun model is shown under goModel.
        Assert.Equal(1, state.goModel.transform.childCount);
        Assert.Equal(1f, state.btnGoOn.GetComponent<UISprite>().alpha);

        // Selecting fruit level 1-1 hides the reward, fades the go-on button to alpha 0 and shows
        // the special mission title. goModel still holds one child, so the model is not added a
        // second time.
        state.Selected(2, 1, 1, 0, true);
        FrameLoop.Run(0.1f);
        Assert.Equal("Fruit1-1", GameManager.CurrentPlayingGameMap.ID);
        Assert.Equal(Localization.Get("SpecialMission"), state.lbMissionMain.text);
        Assert.False(state.goReward.activeSelf);
        Assert.Equal(0f, state.btnGoOn.GetComponent<UISprite>().alpha);
        Assert.Equal(1, state.goModel.transform.childCount);
    }

    [Fact]
    public void TheChapterSliderPointsAtAnUnlockedModeBeyondTheOpenChapters()
    {
        MapScene.Start();
        GameManager.FruitModeUnlocked = true;
        GameObject go = new GameObject("Chapters");
        // Unity delays Awake on an inactive object until it is activated, so the slider and finger
        // fields are set before UIChapterShow first runs.
        go.SetActive(false);
        UIChapterShow show = go.AddComponent<UIChapterShow>();
        show.chapterSlider = MapScene.Slider(go.transform);
        show.gfFruit = MapScene.Child<GuideFinger>(go.transform, "Fruit");
        show.gfInfinity = MapScene.Child<GuideFinger>(go.transform, "Infinity");
        // Both fingers share one prefab, and the tests below check the first child each finger
        // creates from it.
        show.gfFruit.prefeb = show.gfInfinity.prefeb = GameObject.CreatePrefab("Finger");
        go.SetActive(true);
        show.chapterSlider.Show(0, 3);

        // Slider index 1 lies beyond the open chapters. With fruit unlocked, its finger shows
        // there.
        show.chapterSlider.index = 1;
        Assert.True(show.gfFruit.transform.GetChild(0).gameObject.activeSelf);
        // At index 2 neither finger shows, and infinity was never unlocked in this test.
        show.chapterSlider.index = 2;
        Assert.False(show.gfFruit.transform.GetChild(0).gameObject.activeSelf);
        Assert.False(show.gfInfinity.transform.GetChild(0).gameObject.activeSelf);
    }

    // ---- J12 start a mission

    [Fact]
    public void StartingAMissionSpendsStaminaAndLoadsItsScene()
    {
        MapScene.Start();
        StaminaManager stamina = MapScene.Stamina(10);
        MapScene.Gun("zhuqiang11").IsPurchased = true;
        ItemsDataBase.Instance.Equip(MapScene.Gun("zhuqiang11"));
        GameManager.CurrentPlayingGameMap = MapScene.Map("Map1-2");
        FSMs.GameScene.Value = "Level1-2";
        FsmString loadScene = FsmVariables.GlobalVariables.GetFsmString("Loading/Scene");
        FsmInt mission1 = new FsmInt(), target1 = new FsmInt();
        FsmString description2 = new FsmString();
        // Application.sceneBuilders maps a scene name to the setup run when that scene loads. The
        // Loading scene reads its target from the same "Loading/Scene" global that LoadGame
        // writes.
        Application.sceneBuilders["Loading"] = () => MapScene.Act(new Loading { loadSceneName = loadScene, progress = new GameObject("Spinner"), RealTime = true });
        // Loading Level1-2 runs GetCurrentMapMissions into the FsmInt and FsmString objects
        // created above, so they can be read after the load.
        Application.sceneBuilders["Level1-2"] = () => MapScene.Act(new GetCurrentMapMissions { mission1Type = mission1, mission1Target = target1, mission2Description = description2 });
        // The builders are removed in finally, so a failed run leaves no scene setup registered
        // for later tests.
        try
        {
            PlayMakerFSM map = MapScene.Act(new StartGame(), "DONE");
            // LoadGame is appended to the last state of the StartGame FSM, so it runs after the
            // start has passed its checks.
            map.Fsm.States.Last().Actions.Add(new LoadGame { storeLoadSceneName = loadScene });
            // RunUntil must return true, meaning Level1-2 was loaded before its limit of 10.
            Assert.True(FrameLoop.RunUntil(() => Application.loadedLevelName == "Level1-2", 10));
            // One more frame lets GetCurrentMapMissions run in the newly loaded level.
            FrameLoop.Step();
        }
        finally
        {
            Application.sceneBuilders.Remove("Loading");
            Application.sceneBuilders.Remove("Level1-2");
        }
        // Starting the mission costs one stamina point: 10 - 1 = 9.
        Assert.Equal(9, stamina.Stamina);
        // The popup scene is requested between the loading scene and the level.
        Assert.Equal(new[] { "Loading", "Popup", "Level1-2" }, Application.loadRequests);
        Assert.Equal((int)GameMissionType.CommonDead, mission1.Value);
        Assert.Equal(4, target1.Value);
        Assert.Equal(GameManager.CurrentPlayingGameMap.LocalizedMission2Description, description2.Value);
    }

    [Fact]
    public void TheMenuIsLoadedThroughLoadingWithoutASecondPopupScene()
    {
        MapScene.Start();
        // With a Popup object already in the "UI_FSM/Popup" global, loading the menu must request
        // only "Loading".
        FsmVariables.GlobalVariables.GetFsmGameObject("UI_FSM/Popup").Value = new GameObject("Popup");
        FsmString loadScene = new FsmString();
        MapScene.Act(new LoadUI { storeLoadSceneName = loadScene });
        FrameLoop.Step();
        Assert.Equal("UI", loadScene.Value);
        Assert.Equal(new[] { "Loading" }, Application.loadRequests);
    }

    [Fact]
    public void AWeakGunIsWarnedAndTheStoreOpensOnTheRecommendedGun()
    {
        MapScene.Start();
        StaminaManager stamina = MapScene.Stamina(10);
        // The returned FSM stands for the global "UI_FSM/Major" FSM. Its ActiveStateName is
        // compared below with the state name passed here.
        PlayMakerFSM major = MapScene.Global("UI_FSM/Major", "UI_Major", "更换装备");
        GameManager.CurrentPlayingGameMap = MapScene.Map("Map2-1");
        // Map2-1 is started with the default gun equipped, as the warning path expects.
        PlayMakerFSM map = MapScene.Act(new StartGame(), "DONE");
        FrameLoop.Step();

        Assert.Equal("更换装备", major.ActiveStateName);
        Assert.Same(MapScene.Gun("zhuqiang11"), GameManager.SpecialGun);
        Assert.True(FsmVariables.GlobalVariables.GetFsmBool("StoreToggles/Primary").Value);
        // The warning stops the start before any stamina is spent, so stamina stays at 10 and the
        // FSM never reaches DONE.
        Assert.Equal(10, stamina.Stamina);
        Assert.NotEqual("DONE", map.ActiveStateName);
    }

    [Theory]
    [InlineData(true, "DONE", 0)]
    [InlineData(false, "Finished", 10)]
    public void WithoutStaminaOnlyTheGuideStartsAndTheRefillIsOffered(bool guiding, string state, int staminaAfter)
    {
        MapScene.Start();
        // The guide flag is the only difference between the two rows.
        xDataPrefs.Set("Guide", "IsGuiding", guiding);
        StaminaManager stamina = MapScene.Stamina(0);
        MapScene.Diamonds(20);
        GameManager.CurrentPlayingGameMap = MapScene.Map("Map1-1");
        MapScene.Gun("zhuqiang02").IsPurchased = true;
        ItemsDataBase.Instance.Equip(MapScene.Gun("zhuqiang02"));
        PlayMakerFSM map = MapScene.Act(new StartGame(), "DONE");
        FrameLoop.Step();

        Assert.Equal(state, map.ActiveStateName);
        Assert.Equal(staminaAfter, stamina.Stamina);
        // Each row ties the refill to the diamonds. In the first row stamina stays 0 and all 20
        // diamonds remain. In the second, refilling to 10 costs 20 - 2 × 10 = 0, the same
        // 20-diamond price ChargePower uses.
        Assert.Equal(20 - 2 * staminaAfter, (int)GameManager.PlayerDiamond);
    }

    [Theory]
    [InlineData(false, 0, "GO_ON", true, false)]
    [InlineData(true, 0, "Finished", false, false)]
    [InlineData(true, 30, "GO_ON", false, true)]
    public void TrialMapsLendTheRecommendedGunOnceThenSellIt(bool trialOnce, int diamonds, string state, bool onTrial, bool bought)
    {
        MapScene.Start();
        GameMapModel map = GameManager.CurrentPlayingGameMap = MapScene.Map("Map1-6");
        map.TrialOnce = trialOnce;
        MapScene.Diamonds(diamonds);
        PlayMakerFSM fsm = MapScene.Act(new BtnGoOn { GoOnEvent = new FsmEvent("GO_ON") }, "GO_ON");
        FrameLoop.Step();

        GunModel frostwolf = MapScene.Gun("zhuqiang11");
        Assert.Equal(state, fsm.ActiveStateName);
        Assert.Equal(onTrial, GameManager.IsOnTrial);
        Assert.Equal(bought, frostwolf.IsPurchased);
        // The gun is equipped exactly when the FSM goes on, whether it was lent or bought.
        Assert.Equal(state == "GO_ON", frostwolf.IsEquiped);
        // The player ends with 0 diamonds in every row. Only the third row started with any, so
        // its gun cost exactly 30.
        Assert.Equal(0u, GameManager.PlayerDiamond);
    }

    [Fact]
    public void TheRecommendedGunOpensTheStoreOnItOrSellsItOnTrialMaps()
    {
        MapScene.Start();
        PlayMakerFSM major = MapScene.Global("UI_FSM/Major", "UI_Major", "更换装备");
        GameObject gun = new GameObject("RecommendGun");
        gun.AddComponent<UIMapClickRecommendGun>();
        FrameLoop.Step();

        GameManager.CurrentPlayingGameMap = MapScene.Map("Map1-3");
        // Map1-3 has not been won yet, so clicking the recommended gun must leave the major FSM in
        // "Enter".
        UICamera.Click(gun);
        Assert.Equal("Enter", major.ActiveStateName);

        // Once Map1-3 is won, the click sends the major FSM to the store state for the recommended
        // gun and fills in the level's scene, mode, chapter, level and branch globals.
        MapScene.Won(1, 3, 3);
        UICamera.Click(gun);
        Assert.Equal("更换装备", major.ActiveStateName);
        Assert.Same(MapScene.Gun("fuqiang01"), GameManager.SpecialGun);
        Assert.Equal(new[] { "Level1-3", "1", "1", "3", "0" }, new[] { FSMs.GameScene.Value, FSMs.GameMode.Value.ToString(),
            FSMs.GameChapter.Value.ToString(), FSMs.GameLevel.Value.ToString(), FSMs.GameBranch.Value.ToString() });

        // On trial map Map1-6, after the chapter's earlier levels are won, the click buys the gun
        // outright with the 30 diamonds held and records it as the normal sale gun.
        MapScene.Won(1, 3, 3, 3, 3, 3);
        MapScene.Diamonds(30);
        GameManager.CurrentPlayingGameMap = MapScene.Map("Map1-6");
        UICamera.Click(gun);
        Assert.Equal("zhuqiang11", GameManager.NormalSaleGun);
        Assert.True(MapScene.Gun("zhuqiang11").IsPurchased);
        Assert.Equal(0u, GameManager.PlayerDiamond);
    }

    // ---- J13 stamina. The manager reads the device clock (DateTime.UtcNow) and keeps the moment
    // its recovery began; five minutes on the clock are played by moving that moment back.

    static void ClockForward(StaminaManager stamina, int seconds)
    {
        // Moving the recovery start back by some seconds looks to the manager as if that many
        // seconds had passed on the clock.
        stamina.StaminaStartingRecoveryTime = stamina.StaminaStartingRecoveryTime.AddSeconds(-seconds);
    }

    [Fact]
    public void StaminaIsSpentAndComesBackAPointEveryFiveMinutes()
    {
        MapScene.Start();
        StaminaManager stamina = MapScene.Stamina(10);
        Assert.True(stamina.UseStamina(3));
        // Only 7 points are left, so spending 8 fails and leaves stamina at 7.
        Assert.False(stamina.UseStamina(8));
        FrameLoop.Step();
        Assert.Equal(7, stamina.Stamina);

        // 295 seconds is short of one 300-second point, so stamina stays 7. Five more seconds
        // complete it, and the next point's countdown restarts near 300. The range allows for time
        // spent running frames.
        ClockForward(stamina, 295);
        FrameLoop.Step();
        Assert.Equal(7, stamina.Stamina);
        ClockForward(stamina, 5);
        FrameLoop.Step();
        Assert.Equal(8, stamina.Stamina);
        Assert.InRange(stamina.SecondsLeft, 295, 300);
    }

    [Fact]
    public void APauseSchedulesTheFullStaminaNoticeAndTheResumeCountsTheTimeAway()
    {
        MapScene.Start();
        StaminaManager stamina = MapScene.Stamina(10);
        stamina.UseStamina(8);
        // The pause schedules the notification. showNotification receives the message as argument
        // 1 and the due time as argument 2.
        FrameLoop.Pause(true);
        AndroidJavaCall notice = AndroidJavaObject.calls.Last(c => c.method == "showNotification");
        // Refilling 8 points from 2 takes 8 × 300 = 2400 seconds. The due time is in milliseconds
        // since the Unix epoch, and the range allows ±2 seconds of drift.
        long full = (long)(DateTime.UtcNow.AddSeconds(8 * 300) - new DateTime(1970, 1, 1)).TotalMilliseconds;
        Assert.InRange((long)notice.args[2], full - 2000, full + 2000);
        Assert.Equal(Localization.Get("msg-push-engery-full"), notice.args[1]);

        // 1000 seconds away gives 3 full points (900 seconds), so stamina goes 2 → 5. The 100
        // seconds left over make the next point due in 300 - 100 = 200 seconds.
        ClockForward(stamina, 1000);
        FrameLoop.Pause(false);
        Assert.Equal(5, stamina.Stamina);
        Assert.InRange(stamina.SecondsLeft, 195, 200);
    }

    [Theory]
    [InlineData(4, 25, 10, 5)]
    [InlineData(4, 5, 4, 5)]
    [InlineData(10, 25, 10, 25)]
    public void ChargingRefillsStaminaForTwentyDiamonds(int before, int diamonds, int after, int diamondsAfter)
    {
        MapScene.Start();
        StaminaManager stamina = MapScene.Stamina(before);
        MapScene.Diamonds(diamonds);
        MapScene.Act(new ChargePower());
        FrameLoop.Step();
        Assert.Equal(after, stamina.Stamina);
        Assert.Equal((uint)diamondsAfter, GameManager.PlayerDiamond);
    }

    [Fact]
    public void TheTopBarGridFollowsTheStamina()
    {
        MapScene.Start();
        StaminaManager stamina = MapScene.Stamina(7);
        ProgressGrid grid = MapScene.TopBar();
        FrameLoop.Step();
        // Counts the ticks whose fill sprite is enabled, which should equal the current stamina.
        Func<int> filled = () => grid.GetComponentsInChildren<ProgressGridTick>().Count(t => t.fillSprite.enabled);
        Assert.Equal(7, filled());

        stamina.UseStamina(2);
        FrameLoop.Run(0.1f);
        Assert.Equal(5, filled());
        // The "Stamina" label beside the grid shows the same number as text.
        Assert.Equal("5", grid.transform.parent.Find("Stamina").GetComponent<UILabel>().text);

        Func<int> shown = () => grid.GetComponentsInChildren<ProgressGridTick>().Length;
        // Initialising to 3 and then to 10 must leave exactly 10 ticks.
        grid.Initialize(3);
        grid.Initialize(10);
        Assert.Equal(10, shown());
    }

    // ---- J14 level result

    static PlayMakerFSM Result(bool victory, int coins, int gems, bool mission1, bool mission2)
    {
        // Wraps the plain values in FSM variables and runs AddResultToPlayerData in its own FSM.
        return MapScene.Act(new AddResultToPlayerData
        {
            isVictory = victory, coins = new FsmInt { Value = coins }, gems = new FsmInt { Value = gems },
            mission1 = new FsmBool(mission1), mission2 = new FsmBool(mission2),
        });
    }

    [Fact]
    public void AWinAddsStarsCoinsAndUnlocksTheNextLevelWhichIsPlayedNext()
    {
        MapScene.Start();
        // Level 1 of chapter 1 is won beforehand, so the win on Map1-2 below takes the chapter's
        // unlock index to 2.
        MapScene.Won(1, 3);
        GameManager.CurrentPlayingGameMap = MapScene.Map("Map1-2");
        uint cash = GameManager.PlayerCash, diamonds = GameManager.PlayerDiamond;
        FSMs.GameMode.Value = 1;
        FSMs.GameChapter.Value = 1;
        FSMs.GameLevel.Value = 2;
        // A win with only mission 1 done is expected to store 2 stars, and 10 coins and 1 gem in
        // the result.
        PlayMakerFSM result = Result(true, 10, 1, true, false);
        // NextLevel is appended after the result, so the same step moves on to Map1-3 and writes
        // its scene and level globals.
        result.Fsm.States.Last().Actions.Add(new NextLevel
        {
            gameMode = FSMs.GameMode, gameChapter = FSMs.GameChapter, gameLevel = FSMs.GameLevel,
            gameBranch = FSMs.GameBranch, gameScene = FSMs.GameScene,
        });
        FrameLoop.Step();

        Assert.Equal(2, MapScene.Map("Map1-2").PlayerMap.MapValue);
        // The expected cash rise is 30 + 2 × 120 = 270 for 10 coins and a 2-star win.
        Assert.Equal(cash + 30 + 2 * 120, GameManager.PlayerCash);
        Assert.Equal(diamonds + 1, GameManager.PlayerDiamond);
        Assert.Equal(2, GameManager.ChapterUnlockIndex["Chapter1"].CurrentUnlockIndex);
        // An analytics record is expected for level "1-2" with "2Star" as its end.
        Assert.Contains(TalkingDataPlugin.records, r => r.EventId == "Levels" && r.Label == "1-2" && (string)r.Parameters["End"] == "2Star");
        Assert.Equal("Map1-3", GameManager.CurrentPlayingGameMap.ID);
        Assert.Equal("Level1-3", FSMs.GameScene.Value);
        Assert.Equal(3, FSMs.GameLevel.Value);
    }

    [Fact]
    public void StarTargetsOpenTheNextChapterAndGiveTheGoldGatling()
    {
        MapScene.Start();
        GunModel gatling = MapScene.Gun("Gatling");
        MapScene.Finished(1);
        MapScene.Finished(2);
        // Chapter 3's seven levels are won for 3 stars each, and Map3-7 is then won with both
        // missions.
        MapScene.Won(3, 3, 3, 3, 3, 3, 3);
        GameManager.CurrentPlayingGameMap = MapScene.Map("Map3-7");
        Result(true, 0, 0, true, true);
        FrameLoop.Step();
        // 69 total stars, with the 68 shown on the chapter labels, open chapter 4. The gold
        // gatling is still not given.
        Assert.Equal(69, GameMapDataBase.Instance.Stars);
        Assert.Equal(4, GameManager.ChapterUnlocked);
        Assert.False(gatling.IsPurchased);

        for (int chapter = 4; chapter <= 7; chapter++) MapScene.Finished(chapter);
        MapScene.Won(8, 3, 3);
        GameManager.CurrentPlayingGameMap = MapScene.Map("Map8-3");
        PlayMakerFSM last = Result(true, 0, 0, true, true);
        FrameLoop.Step();
        // At 174 total stars the gold gatling is bought for the player and queued for the 3D view.
        Assert.Equal(174, GameMapDataBase.Instance.Stars);
        Assert.True(gatling.IsPurchased);
        Assert.Equal("Gatling", GameManager.View3DMsg.GunID);
        Assert.Equal("Finished", last.ActiveStateName);
    }

    [Theory]
    [InlineData("Fruit1-1", 35, 2)]
    [InlineData("Infinity1-1", 70, 3)]
    public void ALostFruitOrInfinityRunPaysItsOwnWayAndOpensTheNextStoryChapter(string map, int paid, int chapterUnlocked)
    {
        MapScene.Start();
        MapScene.Level(map);
        // The kill count of 35 drives the payout. Fruit pays 35 and Infinity pays 70, twice as
        // much, while the result's 7 coins are not what the row expects.
        FsmVariables.GlobalVariables.GetFsmInt("GAMING/Statistics/Gold_EnemiesKilled").Value = 35;
        uint cash = GameManager.PlayerCash;
        // The result FSM is started directly instead of waiting for a frame.
        Result(false, 7, 0, false, false).Fsm.Start();
        Assert.Equal(cash + (uint)paid, GameManager.PlayerCash);
        Assert.Equal(chapterUnlocked, GameManager.ChapterUnlocked);
        // A lost run stores no stars on the special map.
        Assert.Equal(0, MapScene.Map(map).PlayerMap.MapValue);
    }

    [Theory]
    [InlineData(1, 3, 1, "Finished", "Map1-4")]
    [InlineData(1, 8, 2, "Finished", "Map2-1")]
    [InlineData(1, 8, 1, "OTHER", "Map2-1")]
    [InlineData(8, 8, 8, "OTHER", "Map8-8")]
    [InlineData(1, 5, 1, "TRIAL", "Map1-6")]
    public void NextLevelGoesOnInTheChapterThenToTheNextOpenChapter(int chapter, int level, int chapterUnlocked, string state, string next)
    {
        MapScene.Start();
        GameManager.ChapterUnlocked = chapterUnlocked;
        GameManager.CurrentPlayingGameMap = MapScene.Map(string.Format("Map{0}-{1}", chapter, level));
        FSMs.GameMode.Value = 1;
        FSMs.GameChapter.Value = chapter;
        FSMs.GameLevel.Value = level;
        FsmBool trialTag = new FsmBool();
        PlayMakerFSM fsm = MapScene.Act(new NextLevel
        {
            gameMode = FSMs.GameMode, gameChapter = FSMs.GameChapter, gameLevel = FSMs.GameLevel,
            gameBranch = FSMs.GameBranch, gameScene = FSMs.GameScene, otherEvent = new FsmEvent("OTHER"),
            trialEvent = new FsmEvent("TRIAL"), trialTag = trialTag,
        }, "OTHER", "TRIAL");
        FrameLoop.Step();

        Assert.Equal(state, fsm.ActiveStateName);
        Assert.Equal(next, GameManager.CurrentPlayingGameMap.ID);
        // The trial tag is set only when the TRIAL event is raised.
        Assert.Equal(state == "TRIAL", trialTag.Value);
    }

    [Fact]
    public void PlayingATrialMapAgainEndsTheTrialAndOffersItAgain()
    {
        MapScene.Start();
        GameManager.CurrentPlayingGameMap = MapScene.Map("Map1-6");
        // The recommended gun is lent first, so replaying the trial map has a trial to end.
        GameManager.SetTrial(MapScene.Gun("zhuqiang11"));
        FsmBool trialTag = new FsmBool();
        PlayMakerFSM fsm = MapScene.Act(new PlayAgain { trialEvent = new FsmEvent("TRIAL"), trialTag = trialTag }, "TRIAL");
        FrameLoop.Step();

        Assert.Equal("TRIAL", fsm.ActiveStateName);
        Assert.True(trialTag.Value);
        Assert.False(GameManager.IsOnTrial);
        // Ending the trial leaves "zhuqiang03" equipped.
        Assert.True(MapScene.Gun("zhuqiang03").IsEquiped);
    }

    [Fact]
    public void TheGameOverShowsTheGatlingThenHoldsOnTheAd()
    {
        MapScene.Start();
        PlayMakerFSM fsm = MapScene.Act(new GOSGatling());
        // GOSAD is appended to the last state. After the gatling step, the FSM sits in "Finished"
        // with the ad action still running.
        fsm.Fsm.States.Last().Actions.Add(new GOSAD());
        FrameLoop.Run(0.2f);
        Assert.Equal("Gatling", GameManager.View3DMsg.GunID);
        Assert.False(MapScene.Gun("Gatling").IsPurchased);
        Assert.Equal("Finished", fsm.ActiveStateName);
        Assert.False(fsm.Fsm.ActiveState.Actions[0].Finished);

        // With the gatling now owned, a new GOSGatling must leave View3DMsg null.
        GameManager.View3DMsg = null;
        MapScene.Gun("Gatling").IsPurchased = true;
        MapScene.Act(new GOSGatling());
        FrameLoop.Step();
        Assert.Null(GameManager.View3DMsg);
    }

    [Theory]
    [InlineData("trial")]
    [InlineData("normal")]
    [InlineData("special")]
    public void TheGameOverOffersSellTheirGunForDiamonds(string offer)
    {
        MapScene.Start();
        MapScene.Diamonds(1000);
        MapScene.Gun("fuqiang05").IsPurchased = true;
        // Setting the promotion tick to _MAX lets the special sale run; afterwards the tick is
        // expected to read Thor.
        SaleManager.tick = SaleManager.Promotion._MAX;
        // A trial gun is lent so that the trial offer has a gun to sell.
        GameManager.SetTrial(MapScene.Gun("zhuqiang13"));
        FsmStateAction action = offer == "trial" ? new GOSTrialSale { IsOnTrial = FsmVariables.GlobalVariables.GetFsmBool("GOS/IsOnTrial") }
            : offer == "normal" ? new GOSNormalSale() : (FsmStateAction)new GOSSpecialSale();
        PlayMakerFSM fsm = MapScene.Act(action);
        FrameLoop.Step();

        // The sold gun is the trial gun, the gun the normal sale stored in
        // GameManager.NormalSaleGun, or the one SaleManager.GunID names for the special sale.
        GunModel gun = MapScene.Gun(offer == "trial" ? "zhuqiang13" : offer == "normal" ? GameManager.NormalSaleGun : SaleManager.GunID);
        Assert.True(gun.IsPurchased);
        Assert.Equal("Finished", fsm.ActiveStateName);
        // The special offer costs a flat 300 diamonds. The trial and normal offers cost the gun's
        // discount price.
        Assert.Equal((uint)(1000 - (offer == "special" ? 300 : gun.DiscountDiamondPrice)), GameManager.PlayerDiamond);
        if (offer == "special") Assert.Equal(SaleManager.Promotion.Thor, SaleManager.tick);
    }

    [Fact]
    public void AnOwnedSaleGunIsNotOffered()
    {
        MapScene.Start();
        // With every saleable gun owned, the normal sale picks none and still finishes.
        foreach (GunModel gun in ItemsDataBase.Instance.GetAllSaleAbleGuns()) gun.IsPurchased = true;
        PlayMakerFSM fsm = MapScene.Act(new GOSNormalSale());
        FrameLoop.Step();
        Assert.Equal("", GameManager.NormalSaleGun);
        Assert.Equal("Finished", fsm.ActiveStateName);
    }

    [Fact]
    public void TheUpgradeReminderEndsTheGameForTheStoreOnTheEquippedGun()
    {
        MapScene.Start();
        // The returned FSM stands for the global "FSM_AppLifeCycle" FSM, which the reminder is
        // expected to move into the state named here.
        PlayMakerFSM life = MapScene.Global("FSM_AppLifeCycle", "AppLifeCycle", "游戏结束");
        GameManager.CurrentPlayingGameMap = MapScene.Map("Map1-3");
        PlayMakerFSM fsm = MapScene.Act(new GOSRemindUpgrade());
        FrameLoop.Step();

        Assert.Same(MapScene.Gun("fuqiang01"), GameManager.SpecialGun);
        // ReturnFromGaming records RemindUpgrade, and SpecialGun is the Map1-3 recommended gun,
        // "fuqiang01".
        Assert.Equal(FSM_Enum.UI.RemindUpgrade, FsmVariables.GlobalVariables.GetFsmInt("ReturnFromGaming").Value);
        Assert.Equal("游戏结束", life.ActiveStateName);
        Assert.Equal("Finished", fsm.ActiveStateName);
    }

    // ---- J15 daily reward. NetworkTime runs with UseLocalTime, on this machine's clock; a day
    // on the clock is played by moving the saved claim days back.

    static void LastClaim(int hoursAgo, int days)
    {
        // All four saved values share one time and one count, so "received" and "today" look like
        // the same claim made hoursAgo hours earlier.
        DateTime then = DateTime.UtcNow.AddHours(-hoursAgo);
        xDataPrefs.Set("DailyRewards", "ReceiveTime", then);
        xDataPrefs.Set("DailyRewards", "TodayTime", then);
        xDataPrefs.Set("DailyRewards", "ReceiveDays", days);
        xDataPrefs.Set("DailyRewards", "TodayCount", days);
    }

    [Fact]
    public void TheDailyRewardIsClaimedOnceADayTimesTheVipFactor()
    {
        MapScene.Start();
        // The assertions below use VIP = 1.
        GameManager.VIP = 1;
        MapScene.NetworkTime(true);
        DailyRewards daily = MapScene.Daily();
        DailyRewardsButton button = MapScene.DailyButton();
        FrameLoop.Step();
        Assert.Equal(Localization.Get("lb-DailyRewards"), button.lbRemainTime.text);
        Assert.True(button.tfCaution.gameObject.activeSelf);
        // AutoShow is true while a reward is waiting and false after the claim.
        Assert.True(button.AutoShow());
        uint cash = GameManager.PlayerCash;
        int health = ItemsDataBase.Instance.GetItem("Health").ItemsStock;

        // OnReceive runs twice, yet the totals are 2 × 100 cash and 2 health items in all, with
        // the receive button hidden afterwards.
        daily.OnReceive();
        daily.OnReceive();
        FrameLoop.Step();
        Assert.Equal(cash + 2 * 100, GameManager.PlayerCash);
        Assert.Equal(health + 2, ItemsDataBase.Instance.GetItem("Health").ItemsStock);
        Assert.False(daily.btnReceive.activeSelf);
        Assert.Equal(1f, daily.days.Find("1/SpriteReceived").GetComponent<UISprite>().alpha);
        Assert.Equal(DailyRewards.RemainTime, button.lbRemainTime.text);
        Assert.Equal(Localization.Format("lb-daily-remain-time", DailyRewards.RemainTime), daily.labRemainTime.text);
        Assert.False(button.tfCaution.gameObject.activeSelf);
        Assert.False(button.AutoShow());
        // RemainTime parses as a TimeSpan equal to the time left until the next UTC midnight,
        // within 2 seconds.
        TimeSpan left = TimeSpan.Parse(DailyRewards.RemainTime);
        Assert.InRange((DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow - left).TotalSeconds, -2, 2);
    }

    [Theory]
    [InlineData(25, 3, 4)]
    [InlineData(73, 3, 1)]
    [InlineData(25, 8, 8)]
    public void ClaimsOnFollowingDaysRunUpTheStreakAndAMissedDayStartsItAgain(int hoursAgo, int days, int day)
    {
        MapScene.Start();
        LastClaim(hoursAgo, days);
        MapScene.NetworkTime(true);
        DailyRewards daily = MapScene.Daily();
        FrameLoop.Step();
        Assert.True(daily.btnReceive.activeSelf);
        uint cash = GameManager.PlayerCash;

        daily.OnReceive();
        Assert.Equal(cash + 100 * (uint)day, GameManager.PlayerCash);
        Assert.Equal(day, xDataPrefs.Get<int>("DailyRewards", "ReceiveDays"));
    }

    [Fact]
    public void WithoutTheInternetTimeNothingIsClaimedAndTheLabelsSaySo()
    {
        MapScene.Start();
        MapScene.NetworkTime(false);
        DailyRewards daily = MapScene.Daily();
        DailyRewardsButton button = MapScene.DailyButton();
        // A pause and resume are run before the first step, with the network time turned off.
        FrameLoop.Pause(true);
        FrameLoop.Pause(false);
        FrameLoop.Step();
        uint cash = GameManager.PlayerCash;

        daily.OnReceive();
        FrameLoop.Step();
        // Without network time the claim pays nothing. Both labels show the no-internet message,
        // and the caution and receive button are hidden.
        Assert.Equal(cash, GameManager.PlayerCash);
        Assert.Equal(Localization.Get("msg-no-internet-time"), button.lbRemainTime.text);
        Assert.Equal(Localization.Get("msg-no-internet-time"), daily.labRemainTime.text);
        Assert.False(button.tfCaution.gameObject.activeSelf);
        Assert.False(daily.btnReceive.activeSelf);
    }
}
