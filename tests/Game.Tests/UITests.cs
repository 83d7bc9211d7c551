/*
 * Tests that build UI screens, controllers, actions and widgets in code, advance time with
 * FrameLoop, and then assert on FSM state names, widget values, global variables and recorded
 * callbacks. Each test first calls World.Start, which prepares the shared data folder and resets
 * the frame loop, so every test begins from an empty scene. Most tests use UIScene: Screen builds
 * a panel whose host FSM the controllers drive, Controller opens that screen, and sending "返回" to
 * the controller takes it down. The assembly attribute in World.cs turns off parallel test runs,
 * so tests that change shared game state never overlap.
 */
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

public class UITests
{
    /// <summary>
    /// Opens one screen with a Major controller and an alpha fade, checks the fade, the global
    /// ActiveUI/Major slot and the localized title, then goes back and checks that everything
    /// reverses.
    /// </summary>
    [Fact]
    public void AScreenStartsFadesInRunsAndHidesWithItsLabelsLocalized()
    {
        World.Start();
        List<UIState> states = new List<UIState>();
        GameObject screen = UIScene.Screen("DailyRewards", states);
        UILocalize title = UIScene.Child<UILocalize>(screen, "Title");
        title.gameObject.AddComponent<UILabel>();
        PlayMakerFSM major = UIScene.Controller(UIType.Major, TweenType.Alpha, screen);
        // Controller adds Init, Show and Back in that order, so States[1] is Show, and the
        // appended action runs there together with ActivateUI.
        major.Fsm.States[1].Actions.Add(new UILocalizeSetKey { localize = title, key = "lb-DailyRewards" });

        FrameLoop.Run(0.1f);
        UIPanel panel = screen.GetComponent<UIPanel>();
        // After 0.1 seconds the fade is only part done, so the alpha must be strictly between the
        // two ends.
        Assert.InRange(panel.alpha, 0.1f, 0.9f);
        FrameLoop.Run(0.3f);
        // At 0.4 seconds in total the fade has ended and the host has gone through Start and Show
        // into Running.
        Assert.Equal(1f, panel.alpha);
        Assert.Equal("Running", UIScene.Host(screen).ActiveStateName);
        Assert.Same(screen, FsmVariables.GlobalVariables.GetFsmGameObject("ActiveUI/Major").Value);
        Assert.Equal("Daily rewards", title.GetComponent<UILabel>().text);

        major.SendEvent("返回");
        FrameLoop.Run(0.4f);
        Assert.Equal(0f, panel.alpha);
        Assert.Equal("Idle", UIScene.Host(screen).ActiveStateName);
        Assert.Null(FsmVariables.GlobalVariables.GetFsmGameObject("ActiveUI/Major").Value);
        // This is the order of UIStateChange notifications: START, SHOW and AWAKE on the way up,
        // then SLEEP, HIDE and STOP on the way down.
        Assert.Equal(new[] { UIState.START, UIState.SHOW, UIState.AWAKE, UIState.SLEEP, UIState.HIDE, UIState.STOP }, states);
    }

    /// <summary>
    /// Stacks a Major, a Minor and a Popup screen to check that each new layer pauses the one
    /// directly below it and that closing a layer resumes only that one.
    /// </summary>
    [Fact]
    public void AMinorScreenPausesTheMajorOneAndAPopupTheMinorUntilTheyHide()
    {
        World.Start();
        List<UIState> majorStates = new List<UIState>();
        GameObject majorScreen = UIScene.Screen("Map", majorStates), minorScreen = UIScene.Screen("Shop", new List<UIState>());
        GameObject popupScreen = UIScene.Screen("Popup", new List<UIState>());
        UIScene.Controller(UIType.Major, TweenType.Alpha, majorScreen);
        // The major screen needs half a second to reach Running before the minor opens, so the
        // minor has a running screen to pause.
        FrameLoop.Run(0.5f);
        PlayMakerFSM minor = UIScene.Controller(UIType.Minor, TweenType.Scale, minorScreen);
        FrameLoop.Step();
        // One frame into the Scale tween the minor is still small while its alpha is already 1, so
        // this tween animates localScale and not panel alpha.
        Assert.InRange(minorScreen.transform.localScale.x, 0f, 0.5f);
        Assert.Equal(1f, minorScreen.GetComponent<UIPanel>().alpha);
        FrameLoop.Run(0.5f);
        Assert.Equal(Vector3.one, minorScreen.transform.localScale);
        Assert.Equal("Pause", UIScene.Host(majorScreen).ActiveStateName);

        PlayMakerFSM popup = UIScene.Controller(UIType.Popup, TweenType.Alpha, popupScreen);
        FrameLoop.Run(0.5f);
        Assert.Equal("Pause", UIScene.Host(minorScreen).ActiveStateName);
        popup.SendEvent("返回");
        FrameLoop.Run(0.5f);
        Assert.Equal("Running", UIScene.Host(minorScreen).ActiveStateName);
        Assert.Equal("Pause", UIScene.Host(majorScreen).ActiveStateName);

        minor.SendEvent("返回");
        FrameLoop.Run(0.5f);
        Assert.Equal(Vector3.zero, minorScreen.transform.localScale);
        Assert.Equal("Running", UIScene.Host(majorScreen).ActiveStateName);
        // Pause and resume show up in the major's list as one SLEEP followed by one AWAKE.
        Assert.Equal(new[] { UIState.START, UIState.SHOW, UIState.AWAKE, UIState.SLEEP, UIState.AWAKE }, majorStates);
    }

    /// <summary>
    /// With the Special tween, Show waits for the group-0 tween that ends last and runs the tweens
    /// backward on hide, and a tween in another group is left alone.
    /// </summary>
    [Fact]
    public void TheSpecialTweenShowsAScreenWhenItsLongestGroupZeroTweenEndsAndPlaysItBackToHide()
    {
        World.Start();
        GameObject screen = UIScene.Screen("Store", new List<UIState>());
        UIDOTweenPosition slide = UIScene.Child<UIDOTweenPosition>(screen, "Frame");
        // The slide ends at 0.1 + 0.3 = 0.4 seconds, which is later than the Icon's 0.35, so the
        // slide sets how long Show lasts.
        slide.from = new Vector3(0, -100, 0); slide.xyz = UIDOTweenPosition.XYZ.Y; slide.delay = 0.1f; slide.duration = 0.3f;
        UIDOTweenScale grow = UIScene.Child<UIDOTweenScale>(screen, "Icon");
        grow.duration = 0.35f;
        UIDOTweenScale other = UIScene.Child<UIDOTweenScale>(screen, "Other");
        other.group = 1; other.transform.localScale = new Vector3(2, 2, 2);
        PlayMakerFSM major = UIScene.Controller(UIType.Major, TweenType.Special, screen);

        FrameLoop.Run(0.35f);
        Assert.Equal(1f, screen.GetComponent<UIPanel>().alpha);
        // At 0.35 seconds the alpha is already 1, but the slide has not ended, so the host is
        // still in Show.
        Assert.Equal("Show", UIScene.Host(screen).ActiveStateName);
        FrameLoop.Run(0.1f);
        Assert.Equal("Running", UIScene.Host(screen).ActiveStateName);
        Assert.Equal(Vector3.zero, slide.transform.localPosition);
        Assert.Equal(Vector3.one, grow.transform.localScale);

        major.SendEvent("返回");
        // TweenTime is 0.4, the slide's delay plus duration, compared to 3 decimal places.
        Assert.Equal(0.4f, major.Fsm.GetFsmFloat("TweenTime").Value, 3);
        FrameLoop.Run(0.5f);
        Assert.Equal("Idle", UIScene.Host(screen).ActiveStateName);
        Assert.Equal(0f, screen.GetComponent<UIPanel>().alpha);
        Assert.Equal(new Vector3(0, -100, 0), slide.transform.localPosition);
        Assert.Equal(Vector3.zero, grow.transform.localScale);
        Assert.Equal(new Vector3(2, 2, 2), other.transform.localScale);
    }

    /// <summary>
    /// UIPlayDOTween plays every tween of its group on the object forward or backward and finishes
    /// its state only when the longest one ends.
    /// </summary>
    [Fact]
    public void UIPlayDOTweenPlaysItsGroupForwardOrBackAndFinishesWhenTheLastEnds()
    {
        World.Start();
        GameObject go = UIScene.Inactive("Banner");
        UIWidget widget = go.AddComponent<UIWidget>();
        UIDOTweenAlpha fade = go.AddComponent<UIDOTweenAlpha>();
        fade.group = 2; fade.duration = 0.2f;
        UIDOTweenScale grow = go.AddComponent<UIDOTweenScale>();
        grow.group = 2; grow.duration = 0.4f;
        Fsm fsm = UIScene.Fsm(go, "Banner").Fsm;
        // The object has no tween in group 5, and the state still finishes and moves on to
        // Forward.
        fsm.AddState("None", new UIPlayDOTween { group = 5 }).AddTransition("FINISHED", "Forward");
        fsm.AddState("Forward", new UIPlayDOTween { group = 2 }).AddTransition("FINISHED", "Shown");
        fsm.AddState("Shown").AddTransition("hide", "Backward");
        fsm.AddState("Backward", new UIPlayDOTween { group = 2, backward = true }).AddTransition("FINISHED", "Hidden");
        fsm.AddState("Hidden");
        go.SetActive(true);

        FrameLoop.Run(0.3f);
        Assert.Equal(1f, widget.alpha);
        // At 0.3 seconds the 0.2-second fade is done, but the 0.4-second scale is still running,
        // so the state has not left Forward yet.
        Assert.Equal("Forward", fsm.ActiveStateName);
        FrameLoop.Run(0.2f);
        Assert.Equal("Shown", fsm.ActiveStateName);
        Assert.Equal(Vector3.one, go.transform.localScale);
        fsm.Event("hide");
        FrameLoop.Run(0.5f);
        Assert.Equal("Hidden", fsm.ActiveStateName);
        // Playing backward returns both tweens to their start: alpha 0 and scale zero.
        Assert.Equal(0f, widget.alpha);
        Assert.Equal(Vector3.zero, go.transform.localScale);
    }

    /// <summary>
    /// NGUIAlpha is given no duration and sets its alpha at once. NGUIRectAlpha tweens over 0.5
    /// seconds and has no exit alpha, so closing leaves its alpha where it is.
    /// </summary>
    [Fact]
    public void TheAlphaActionsSetOrTweenTheAlphaOnEnterAndExitAndLeaveANoneAlphaAlone()
    {
        World.Start();
        UIWidget now = new GameObject("Now").AddComponent<UIWidget>(), tweened = new GameObject("Tweened").AddComponent<UIWidget>();
        now.alpha = tweened.alpha = 0f;
        // A float with UseVariable set and no variable attached counts as unset for these actions,
        // as the exit asserts show.
        FsmFloat none = new FsmFloat { UseVariable = true };
        PlayMakerFSM fsm = UIScene.Run("Open",
            new NGUIAlpha { target = now.gameObject, duration = none, AlphaOnEnter = 1f, AlphaOnExit = 0f },
            new NGUIRectAlpha { Rect = tweened, duration = 0.5f, AlphaOnEnter = 1f, AlphaOnExit = none });
        // Run only adds the one state. The FSM enters it on the next frame, so adding the
        // transition before the first Step still takes effect.
        fsm.Fsm.States[0].AddTransition("close", "Closed");
        fsm.Fsm.AddState("Closed");

        FrameLoop.Step();
        Assert.Equal(1f, now.alpha);
        // After one frame the 0.5-second tween has only begun, while the untweened widget is
        // already at 1.
        Assert.InRange(tweened.alpha, 0f, 0.5f);
        FrameLoop.Run(0.6f);
        Assert.Equal(1f, tweened.alpha);
        fsm.SendEvent("close");
        FrameLoop.Run(0.6f);
        Assert.Equal(0f, now.alpha);
        // AlphaOnExit is unset for the tweened rect, so it stays at 1 after the state is left.
        Assert.Equal(1f, tweened.alpha);
    }

    [Fact]
    public void TheToggleActionsSetAToggleAndStoreItsValue()
    {
        World.Start();
        UIToggle toggle = new GameObject("Sound").AddComponent<UIToggle>();
        int changes = 0;
        EventDelegate.Add(toggle.onChange, () => changes++);
        FsmBool stored = new FsmBool();
        FsmOwnerDefault target = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = toggle.gameObject };
        // The set comes before the get in the same state, so the stored value is read after it has
        // changed.
        UIScene.Run("Set", new NGUIToggleSetValue { NguiToggle = target, newValue = true }, new NGUIToggleGetValue { NguiToggle = target, storeValue = stored });
        FrameLoop.Step();
        Assert.True(toggle.value);
        Assert.True(stored.Value);
        // The onChange listener fires exactly once for the single set.
        Assert.Equal(1, changes);
    }

    [Fact]
    public void TheLocalizationActionsFillLabelsAndVariablesFromTheTableAndReanchor()
    {
        World.Start();
        UILabel label = new GameObject("Label").AddComponent<UILabel>();
        UILocalize localize = label.gameObject.AddComponent<UILocalize>();
        FsmString result = new FsmString();
        GameObject root = new GameObject("UIRoot");
        root.AddComponent<UIRoot>();
        UIWidget anchored = UIScene.Child<UIWidget>(root, "Anchored");
        anchored.gameObject.AddComponent<UIManualAnchor>();
        // LocalizationSelection comes before the two lookups in the state, so both of them read
        // the language it chooses.
        PlayMakerFSM fsm = UIScene.Run("English", new LocalizationSelection(), new LocalizationString { key = "CommonDead", result = result },
            new NGUILocalize { localize = localize, key = "lb-Unlocked" });
        FrameLoop.Step();
        Assert.Equal("English", Localization.language);
        // Choosing the language updates the anchor of the widget under the UIRoot; the test
        // expects two updates in total.
        Assert.Equal(2, anchored.anchorUpdates);
        Assert.Equal("Kill {0} enemies", result.Value);
        Assert.Equal("Unlocked", label.text);
        Assert.Equal("Lv.7", Localization.Format("lb-Lv", 7));
    }

    /// <summary>
    /// ItemsSlider builds one grid cell for each item and calls ShowItems only when dragging the
    /// slider lands on a new index, not when Show is called.
    /// </summary>
    [Fact]
    public void TheItemsSliderLaysOutOneCellAnItemAndReportsEachNewIndexOnce()
    {
        World.Start();
        GameObject go = UIScene.Inactive("MapSlider");
        ItemsSlider items = go.AddComponent<ItemsSlider>();
        items.grid = UIScene.Child<UIGrid>(go, "Grid");
        items.grid.cellWidth = 100;
        items.bgSprite = UIScene.Child<UISprite>(items.grid.gameObject, "00");
        items.bgWidget = UIScene.Child<UIWidget>(go, "Bg");
        items.bgWidget.gameObject.AddComponent<BoxCollider>();
        items.slider = UIScene.Child<UISlider>(go, "Slider");
        items.slider.foregroundWidget = UIScene.Child<UIWidget>(items.slider.gameObject, "Fg");
        List<int> shown = new List<int>();
        items.ShowItems = shown.Add;
        go.SetActive(true);

        items.Show(2, 5);
        // For 5 items with 100-wide cells, the asserts expect a background width of 400 and a
        // collider of 500 by 400.
        Assert.Equal(400, items.bgWidget.width);
        Assert.Equal(new Vector3(500, 400, 0), items.bgWidget.GetComponent<BoxCollider>().size);
        Assert.Equal(2, items.index);
        Assert.Equal(5, items.grid.transform.childCount);
        // Show sets the index to 2 without calling ShowItems.
        Assert.Empty(shown);
        items.slider.value = 0.76f;
        // 0.76 reports index 3, and 0.74 lands on that same index, so it reports nothing; the next
        // value, 0, reports 0.
        items.slider.value = 0.74f;
        items.slider.value = 0f;
        Assert.Equal(new[] { 3, 0 }, shown);
        // Calling Show again resets the index to 2, so moving back to 0 counts as a change and
        // reports 0 again.
        items.Show(2, 5);
        items.slider.value = 0f;
        Assert.Equal(new[] { 3, 0, 0 }, shown);

        items.Show(0, 3);
        // Showing 3 items after 5 hides the fifth cell (index 4) instead of removing it.
        Assert.False(items.grid.transform.GetChild(4).gameObject.activeSelf);
        items.Show(0, 1);
        // With a single item the slider is hidden.
        Assert.False(items.slider.gameObject.activeSelf);
    }

    [Fact]
    public void TheGunStoreSlidersCentreTheChosenModelAndSizeTheBarsPastTheirFixedEnds()
    {
        World.Start();
        GameObject go = UIScene.Inactive("Models");
        go.AddComponent<UISprite>();
        ModelsSlider models = go.AddComponent<ModelsSlider>();
        models.slider = UIScene.Child<UIScrollView>(go, "View");
        UIScene.Child<UICenterOnChild>(models.slider.gameObject, "Center");
        models.grid = UIScene.Child<UIGrid>(models.slider.gameObject, "Grid");
        models.modelSprite = UIScene.Child<UISprite>(go, "Model");
        models.scaleOnCenter = 1.5f;
        List<int> shown = new List<int>();
        models.ShowModels = shown.Add;
        GameObject bar = UIScene.Inactive("DPS");
        UISlider slider = bar.AddComponent<UISlider>();
        slider.backgroundWidget = UIScene.Child<UIWidget>(bar, "Bg");
        slider.backgroundWidget.width = 432;
        FPSGunSlider dps = bar.AddComponent<FPSGunSlider>();
        go.SetActive(true);
        bar.SetActive(true);

        // Cells are named from the weapon data, the centred cell is scaled by scaleOnCenter, and
        // ShowModels reports the chosen index once.
        models.Show(1, ItemTypes.SecondaryWeapon);
        FrameLoop.Run(0.3f);
        Transform centred = models.grid.transform.GetChild(1);
        Assert.Equal("01-fuqiang02|SVD", centred.name);
        Assert.Equal("fuqiang02", centred.GetComponent<UISprite>().spriteName);
        Assert.Equal(new[] { 1 }, shown);
        Assert.Equal(Vector3.one * 1.5f, centred.localScale);
        // Cells that are not centred keep a scale of 1.
        Assert.Equal(Vector3.one, models.grid.transform.GetChild(0).localScale);
        dps.SetSliderLength(0.5f);
        // A length of 0.5 gives a background width of 232. A length of 2 gives 432, the starting
        // width, so the bar does not grow past it.
        Assert.Equal(232, slider.backgroundWidget.width);
        dps.SetSliderLength(2f);
        Assert.Equal(432, slider.backgroundWidget.width);
    }

    [Theory]
    [InlineData(-30f, "Left")]
    [InlineData(30f, "Right")]
    [InlineData(20f, "None")]
    public void ASwipePastTheThresholdInUIUnitsSendsItsSide(float pixels, string side)
    {
        World.Start();
        GameObject root = new GameObject("UIRoot");
        // pixelSizeAdjustment 2 turns a 30-pixel drag into 60 UI units, which passes the 50
        // threshold. A 20-pixel drag is only 40 units, so it fires neither side and the state ends
        // through FINISHED into None.
        root.AddComponent<UIRoot>().pixelSizeAdjustment = 2f;
        GameObject go = UIScene.Inactive("Chapters", root.transform);
        Fsm fsm = UIScene.Fsm(go, "Swipe").Fsm;
        fsm.AddState("Wait").AddTransition("swipe", "Swipe");
        fsm.AddState("Swipe", new UISwipe { SwipeThreadHold = 50, OnSwipeLeft = new FsmEvent("left"), OnSwipeRight = new FsmEvent("right") })
            .AddTransition("left", "Left").AddTransition("right", "Right").AddTransition("FINISHED", "None");
        fsm.AddState("Left"); fsm.AddState("Right"); fsm.AddState("None");
        go.SetActive(true);
        // This frame puts the FSM into Wait, so the later "swipe" event has a transition to take.
        FrameLoop.Step();

        UICamera.Press(go, true);
        UICamera.Drag(go, new Vector2(pixels, 5f));
        // The press and drag are already recorded when Swipe is entered, so UISwipe reads the drag
        // on entry.
        fsm.Event("swipe");
        Assert.Equal(side, fsm.ActiveStateName);
    }

    [Fact]
    public void TheCutSceneTypesEachLineOfTheMapsChatATapCompletesItAndThenMovesOn()
    {
        World.Start();
        // The talk lines come from the chat of map 1-1-0, which is set as the current map.
        GameManager.CurrentPlayingGameMap = GameMapDataBase.Instance.chapterMaps.GetMap(1, 1, 0);
        GameObject go = UIScene.Inactive("Talk");
        UISprite player = UIScene.Child<UISprite>(go, "Player"), npc = UIScene.Child<UISprite>(go, "NPC");
        UILabel playerSay = UIScene.Child<UILabel>(go, "PlayerSay"), npcSay = UIScene.Child<UILabel>(go, "NPCSay");
        playerSay.gameObject.AddComponent<TypewriterEffect>();
        npcSay.gameObject.AddComponent<TypewriterEffect>();
        Fsm fsm = UIScene.Fsm(go, "Talk").Fsm;
        fsm.AddState("Wait").AddTransition("tap", "Line");
        fsm.AddState("Line", new CutScene { idx = fsm.Variables.GetFsmInt("idx"), Player = player, PlayerSay = playerSay, NPC = npc, NPCSay = npcSay })
            .AddTransition("Next", "Wait").AddTransition("FINISHED", "End");
        fsm.AddState("End");
        go.SetActive(true);
        FrameLoop.Step();

        fsm.Event("tap");
        FrameLoop.Run(0.5f);
        Assert.Equal("Talking_Default", npc.spriteName);
        Assert.Equal(1f, npc.alpha);
        Assert.Equal(0f, player.alpha);
        // Half a second in, the NPC's line has started but is not fully typed.
        Assert.StartsWith("Soldier", npcSay.text);
        Assert.NotEqual(Localization.Get("chat-1-1-1"), npcSay.text);
        // A tap during typing completes the current line at once.
        fsm.Event("tap");
        Assert.Equal(Localization.Get("chat-1-1-1"), npcSay.text);
        Assert.Equal("", playerSay.text);

        fsm.Event("tap");
        // The next tap moves to the player's line, which is fully typed after 2 seconds.
        FrameLoop.Run(2f);
        Assert.Equal("Talking_Player", player.spriteName);
        Assert.Equal("Got it. Moving in.", playerSay.text);
        // After the last line, a tap finishes the state into End.
        fsm.Event("tap");
        Assert.Equal("End", fsm.ActiveStateName);
    }

    [Fact]
    public void EachScreensTopBarShowsTheBalancesStaminaAndLevelAndFollowsAChange()
    {
        World.Start();
        GameObject template = UIScene.TopBar();
        Transform map = new GameObject("Map").transform, shop = new GameObject("Shop").transform;
        // InitTopBar puts a copy of the template under each parent and applies each parent's
        // TopBarControl; Map gets NoSale.
        UIScene.Run("Init", new InitTopBar { TopBar = template.transform, Parents = new[] { map, shop },
            Cotrols = new[] { new TopBarControl { NoSale = true }, new TopBarControl() } });
        int sounds = 0;
        System.Action<AudioClip> sound = clip => sounds++;
        Messenger.AddListener("PlayAudioEffect", sound);
        FrameLoop.Run(0.1f);

        // Assert.False on a UnityEngine.Object uses its bool conversion, so this checks that the
        // template was destroyed.
        Assert.False(template);
        GameObject bar = map.GetChild(0).gameObject;
        Assert.False(bar.GetComponent<PlayMakerFSM>().FsmVariables.GetFsmBool("CanSale").Value);
        Assert.True(bar.GetComponent<PlayMakerFSM>().FsmVariables.GetFsmBool("CanBack").Value);
        Assert.True(shop.GetChild(0).GetComponent<PlayMakerFSM>().FsmVariables.GetFsmBool("CanSale").Value);
        Assert.Equal(GameManager.PlayerCash.ToString("N0"), bar.transform.Find("Cash").GetComponent<UILabel>().text);
        Assert.Equal(StaminaManager.Instance.Stamina, bar.GetComponentInChildren<ProgressGrid>().value);
        Assert.Equal("Lv." + GameManager.PlayerLevel, bar.transform.Find("Level").GetComponent<UILabel>().text);
        uint level = GameManager.PlayerLevel, min = GameManager.LevelExp(level);
        // The exp bar shows progress inside the current level: (exp − this level's threshold) /
        // (next threshold − this level's threshold).
        Assert.Equal((float)(GameManager.PlayerExp - min) / (GameManager.LevelExp(level + 1) - min), bar.transform.Find("Exp").GetComponent<UISlider>().value, 3);
        // Building the bars plays no sound.
        Assert.Equal(0, sounds);

        GameManager.PlusOrMinusPlayerCash(500);
        FrameLoop.Run(2.1f);
        Messenger.RemoveListener("PlayAudioEffect", sound);
        Assert.Equal(GameManager.PlayerCash.ToString("N0"), bar.transform.Find("Cash").GetComponent<UILabel>().text);
        // The 500 cash change plays the audio effect twice within 2.1 seconds.
        Assert.Equal(2, sounds);
        // Cash lives in the one data folder shared by every test in the run, so the change is
        // undone here.
        GameManager.PlusOrMinusPlayerCash(-500);
    }

    [Fact]
    public void TheRemindTargetPulsesItsRoundsAfterItsDelay()
    {
        World.Start();
        GameObject parent = new GameObject("Button");
        GameObject go = UIScene.Inactive("Remind", parent.transform);
        UISprite sprite = go.AddComponent<UISprite>();
        UIRemindTarget remind = go.AddComponent<UIRemindTarget>();
        remind.parentScaleFrom = Vector3.one; remind.parentScaleTo = Vector3.one * 1.2f;
        remind.targetScaleFrom = Vector3.one; remind.targetScaleTo = Vector3.one * 2f;
        go.SetActive(true);

        // For the first 0.9 seconds the sprite stays invisible and the parent stays at scale 1,
        // which is the delay.
        FrameLoop.Run(0.9f);
        Assert.Equal(0f, sprite.alpha);
        Assert.Equal(Vector3.one, parent.transform.localScale);
        List<float> alphas = new List<float>();
        for (int i = 0; i < 120; i++) { FrameLoop.Step(); alphas.Add(sprite.alpha); }
        // Each frame where alpha jumps by more than 0.5 marks the start of a pulse, and six of
        // them appear in 120 frames.
        Assert.Equal(6, alphas.Where((a, i) => i > 0 && a - alphas[i - 1] > 0.5f).Count());
        Assert.Equal(0f, alphas[alphas.Count - 1]);
    }
}
