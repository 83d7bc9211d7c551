using System.Collections.Generic;
using System.Reflection;
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// The objects the map, loading and reward screens hold, built in code, and a player as on a
/// first launch.
/// </summary>
public static class MapScene
{
    /// <summary>
    /// Empty scene, the PlayMaker game-mode numbers, guide passed, no map progress, chapter 1
    /// only, no VIP, the table's guns owned and equipped, no trial, no daily reward claimed. The
    /// game caches map progress, the unlocked chapter and VIP in statics from launch to quit, so
    /// a fresh launch drops them.
    /// </summary>
    public static void Start()
    {
        World.Start();
        FsmVariables globals = FsmVariables.GlobalVariables;
        globals.GetFsmInt("Enum/GameMode/Story").Value = 1;
        globals.GetFsmInt("Enum/GameMode/Fruit").Value = 2;
        globals.GetFsmInt("Enum/GameMode/Infinity").Value = 3;
        globals.GetFsmInt("Enum/UI/RemindUpgrade").Value = 4;
        xDataPrefs.Set("Guide", "IsGuiding", false);
        GameMapDataBase maps = GameMapDataBase.Instance;
        foreach (var mode in new[] { maps.chapterMaps, maps.fruitChapterMaps, maps.infinityChapterMaps })
        {
            foreach (List<GameMapModel> chapter in mode.Values)
            {
                foreach (GameMapModel map in chapter)
                {
                    xDataPrefs.Remove("UserDocument", "PlayerMap:" + map.ID);
                    xDataPrefs.Remove("UserDocument", "TrialOnce_" + map.ID);
                    xDataPrefs.Remove("UserDocument", "ChapterUnlockIndex:" + map.Chapter);
                }
            }
        }
        typeof(GameMapDataBase).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(GameManager).GetField("chapterUnlocked", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 1);
        typeof(GameManager).GetField("vip", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        xDataPrefs.Set("UserDocument", "ChapterUnlocked", 1);
        xDataPrefs.Set("UserDocument", "VIP", 0);
        GameManager.FruitModeUnlocked = false;
        GameManager.InfinityModeUnlocked = false;
        GameManager.CurrentPlayingGameMap = null;
        GameManager.View3DMsg = null;
        GameManager.SetTrial(null);
        foreach (GunModel row in DatabaseManager.QuerySelectMany<GunModel>("select * from Guns"))
        {
            GunModel gun = ItemsDataBase.Instance.GetGunByID(row.ID);
            gun.IsPurchased = row.IsPurchased;
            gun.IsEquiped = row.IsEquiped;
        }
        foreach (string key in new[] { "ReceiveTime", "ReceiveDays", "TodayTime", "TodayCount" })
        {
            xDataPrefs.Remove("DailyRewards", key);
        }
    }

    public static void Diamonds(int count)
    {
        GameManager.PlusOrMinusPlayerDiamond(count - (int)GameManager.PlayerDiamond);
    }

    public static GameMapModel Map(string id)
    {
        GameMapDataBase maps = GameMapDataBase.Instance;
        foreach (var mode in new[] { maps.chapterMaps, maps.fruitChapterMaps, maps.infinityChapterMaps })
            foreach (List<GameMapModel> chapter in mode.Values)
                foreach (GameMapModel map in chapter)
                    if (map.ID == id) return map;
        return null;
    }

    public static GunModel Gun(string id)
    {
        return ItemsDataBase.Instance.GetGunByID(id);
    }

    /// <summary>
    /// Stars won on the first maps of a story chapter, level 1 first; the unlock index follows.
    /// </summary>
    public static void Won(int chapter, params int[] stars)
    {
        List<GameMapModel> maps = GameMapDataBase.Instance.chapterMaps[chapter.ToChapterString()];
        for (int i = 0; i < stars.Length; i++)
        {
            maps[i].PlayerMap.MapValue = stars[i];
        }
        GameManager.ChapterUnlockIndex[chapter.ToChapterString()].CurrentUnlockIndex = stars.Length;
    }

    public static void Finished(int chapter)
    {
        Won(chapter, 3, 3, 3, 3, 3, 3, 3, 3);
    }

    /// <summary>
    /// The stamina as saved at the last quit, recovery counted from now; the manager reads it
    /// when it wakes.
    /// </summary>
    public static StaminaManager Stamina(int stamina)
    {
        xDataPrefs.Set("UserDocument", "Stamina", stamina);
        xDataPrefs.Set("UserDocument", "StaminaStartRecoveryTime", System.DateTime.UtcNow.Ticks);
        return StaminaManager.Instance;
    }

    public static T Child<T>(Transform parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    public static GameObject Child(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        return go;
    }

    static GameObject Inactive(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// An FSM of the given name whose first state holds the actions.
    /// </summary>
    public static PlayMakerFSM Fsm(GameObject go, string name, params FsmStateAction[] actions)
    {
        PlayMakerFSM fsm = go.AddComponent<PlayMakerFSM>();
        fsm.FsmName = name;
        fsm.Fsm.AddState("Enter", actions);
        return fsm;
    }

    /// <summary>
    /// An FSM running the action in state "Action": FINISHED leads to "Finished", each named event
    /// to a state of its name. It starts on the next frame.
    /// </summary>
    public static PlayMakerFSM Act(FsmStateAction action, params string[] events)
    {
        PlayMakerFSM fsm = Fsm(new GameObject(action.GetType().Name), "Act", action);
        fsm.Fsm.States[0].AddTransition("FINISHED", "Finished");
        fsm.Fsm.AddState("Finished");
        foreach (string e in events)
        {
            fsm.Fsm.States[0].AddTransition(e, e);
            fsm.Fsm.AddState(e);
        }
        return fsm;
    }

    /// <summary>
    /// A scene FSM registered under a PlayMaker global, sitting in "Idle" until its event comes.
    /// </summary>
    public static PlayMakerFSM Global(string global, string name, string evt)
    {
        GameObject go = new GameObject(name);
        PlayMakerFSM fsm = Fsm(go, name);
        fsm.Fsm.States[0].AddTransition(evt, evt);
        fsm.Fsm.AddState(evt);
        FsmVariables.GlobalVariables.GetFsmGameObject(global).Value = go;
        return fsm;
    }

    public static ItemsSlider Slider(Transform parent)
    {
        ItemsSlider slider = Child<ItemsSlider>(parent, "Slider");
        slider.grid = Child<UIGrid>(slider.transform, "Grid");
        slider.bgSprite = Child<UISprite>(slider.grid.transform, "00");
        slider.bgWidget = Child<UIWidget>(slider.transform, "Bg");
        slider.bgWidget.gameObject.AddComponent<BoxCollider>();
        slider.slider = Child<UISlider>(slider.transform, "Bar");
        slider.slider.foregroundWidget = Child<UIWidget>(slider.slider.transform, "Fg");
        return slider;
    }

    /// <summary>
    /// A map screen of the mode (1 story, 2 fruit, 3 infinity): the chapter template
    /// (UIMapChapter) in the grid, the level template with its FSM_Level (the mode's MapState)
    /// and the stars' FSM_Stars, the anchors a1..a8 and the FSM whose Init*Maps builds them.
    /// Returns the grid; the maps are built on the first frame.
    /// </summary>
    public static Transform Maps(int mode)
    {
        GameObject root = Inactive("Map");
        UIGrid grid = Child<UIGrid>(root.transform, "Grid");

        UIMapChapter chapter = Child<UIMapChapter>(grid.transform, "Chapter");
        chapter.BG = Child(chapter.transform, "BG");
        chapter.goCondition = Child(chapter.transform, "Condition");
        chapter.lzCondition = Child<UILabel>(chapter.transform, "lzCondition").gameObject.AddComponent<UILocalize>();
        chapter.lbPrice = Child<UILabel>(chapter.transform, "lbPrice");
        chapter.lbStars = Child<UILabel>(chapter.transform, "lbStars");

        UISprite level = Child<UISprite>(root.transform, "Level");
        GameObject stars = Child(level.transform, "Stars");
        PlayMakerFSM starsFsm = stars.AddComponent<PlayMakerFSM>();
        starsFsm.FsmName = "FSM_Stars";
        for (int i = 0; i <= 3; i++)
        {
            starsFsm.Fsm.AddState(i.ToString());
            starsFsm.Fsm.AddGlobalTransition("Stars/" + i, i.ToString());
        }
        AbstractMapState state = mode == 1 ? new StoryMapState()
            : mode == 2 ? new FruitMapState { spSelected = Child<UISprite>(level.transform, "Selected") }
            : (AbstractMapState)new InfinityMapState { spSelected = Child<UISprite>(level.transform, "Selected") };
        state.goStars = stars;
        state.goLocked = Child(level.transform, "Locked");
        state.spLevel = Child<UISprite>(level.transform, "Icon");
        state.lclName = Child<UILabel>(level.transform, "Name").gameObject.AddComponent<UILocalize>();
        state.colorLocked = Color.gray;
        state.colorUnlock = Color.white;
        Fsm(level.gameObject, "FSM_Level", state);
        level.gameObject.SetActive(false);

        Transform anchors = Child(root.transform, "Anchors").transform;
        for (int i = 1; i <= 8; i++)
        {
            Child(anchors, "a" + i).transform.localPosition = new Vector3(100 * i, 0, 0);
        }

        InitMaps init = mode == 1 ? new InitStoryMaps { anchors = anchors }
            : mode == 2 ? new InitFruitMaps { anchors = new[] { anchors } }
            : (InitMaps)new InitInfinityMaps { anchors = new[] { anchors } };
        init.gameMode = FSMs.GameMode;
        init.gameChapter = FSMs.GameChapter;
        init.gameLevel = FSMs.GameLevel;
        init.gameBranch = FSMs.GameBranch;
        init.mapSlider = Slider(root.transform);
        init.mapGrid = grid;
        init.templateChapter = chapter.transform;
        init.templateLevel = level.transform;
        Fsm(root, "Maps", init);
        root.SetActive(true);
        return grid.transform;
    }

    /// <summary>
    /// The panel beside the maps: missions, reward, recommended gun and the go-on button.
    /// </summary>
    public static UIMapState MapState()
    {
        GameObject go = Inactive("MapState");
        UIMapState state = go.AddComponent<UIMapState>();
        state.lbMissionMain = Child<UILabel>(go.transform, "lbMissionMain");
        state.lbMission1 = Child<UILabel>(go.transform, "lbMission1");
        state.lbMission2 = Child<UILabel>(go.transform, "lbMission2");
        state.goReward = Child(go.transform, "Reward");
        state.lbReward = Child<UILabel>(state.goReward.transform, "lbReward");
        state.lbRecommendGun = Child<UILabel>(go.transform, "lbRecommendGun");
        state.goModel = Child(go.transform, "Model");
        state.btnGoOn = Child<UISprite>(go.transform, "btnGoOn").gameObject;
        go.SetActive(true);
        return state;
    }

    /// <summary>
    /// The top bar's counters with the stamina grid of 10 ticks, run by UITopBar.
    /// </summary>
    public static ProgressGrid TopBar()
    {
        GameObject go = Inactive("TopBar");
        ProgressGrid grid = Child<UIGrid>(go.transform, "StaminaGrid").gameObject.AddComponent<ProgressGrid>();
        grid.tickTemplate = Child<ProgressGridTick>(grid.transform, "Tick");
        grid.tickTemplate.fillSprite = grid.tickTemplate.gameObject.AddComponent<UISprite>();
        GameObject exp = Child(go.transform, "Exp");
        exp.SetActive(false);
        Fsm(go, "TopBar", new UITopBar
        {
            Cash = Child<UILabel>(go.transform, "Cash").gameObject,
            Diamond = Child<UILabel>(go.transform, "Diamond").gameObject,
            Stamina = Child<UILabel>(go.transform, "Stamina").gameObject,
            StaminaProgress = grid,
            Exp = exp,
            ExpLabel = Child<UILabel>(go.transform, "ExpLabel").gameObject,
            LevelLabel = Child<UILabel>(go.transform, "Level"),
        });
        go.SetActive(true);
        grid.Initialize(10);
        return grid;
    }

    public static NetworkTime NetworkTime(bool useLocalTime)
    {
        GameObject go = Inactive("NetworkTime");
        go.AddComponent<NetworkTime>().UseLocalTime = useLocalTime;
        go.SetActive(true);
        return go.GetComponent<NetworkTime>();
    }

    /// <summary>
    /// The daily reward panel: days "1".."7" and "7+", each with its labels and marks. Day d
    /// gives 100 * d coins and one of each item on its own day: Health on day 1, Decelerate on 2,
    /// Epinephrine on 3, C4 on 4, Invincible on 5, d diamonds on 6 to 8.
    /// </summary>
    public static DailyRewards Daily()
    {
        GameObject go = Inactive("DailyRewards");
        DailyRewards daily = go.AddComponent<DailyRewards>();
        daily.days = Child(go.transform, "Days").transform;
        daily.btnReceive = Child(go.transform, "btnReceive");
        daily.btnVIP = Child(go.transform, "btnVIP");
        daily.labRemainTime = Child<UILabel>(go.transform, "labRemainTime");
        daily.rewards = new List<DailyRewards.DailyReward>();
        for (int d = 1; d <= 8; d++)
        {
            daily.rewards.Add(new DailyRewards.DailyReward
            {
                Coin = 100 * d, Health = d == 1 ? 1 : 0, Decelerate = d == 2 ? 1 : 0, Epinephrine = d == 3 ? 1 : 0,
                C4 = d == 4 ? 1 : 0, Invincible = d == 5 ? 1 : 0, Diamond = d >= 6 ? d : 0,
            });
            Transform day = Child(daily.days, d < 8 ? d.ToString() : "7+").transform;
            foreach (string label in new[] { "lbDay", "lbCoin", "lbDiamond", "lbItem" }) Child<UILabel>(day, label);
            foreach (string sprite in new[] { "spReward", "SpriteToday", "SpriteReceived" }) Child<UISprite>(day, sprite);
            Child<UISprite>(day.Find("SpriteReceived"), "Sprite");
        }
        go.SetActive(true);
        return daily;
    }

    public static DailyRewardsButton DailyButton()
    {
        GameObject go = Inactive("DailyRewardsButton");
        DailyRewardsButton button = go.AddComponent<DailyRewardsButton>();
        button.lbRemainTime = Child<UILabel>(go.transform, "lbRemainTime");
        button.tfCaution = Child(go.transform, "Caution").transform;
        go.SetActive(true);
        return button;
    }

    /// <summary>
    /// A level of the map as far as its result needs: the player and the GameController with the
    /// player's target point, the waves' points and no fruit thrower.
    /// </summary>
    public static GameController Level(string map)
    {
        GameManager.CurrentPlayingGameMap = Map(map);
        GameObject player = Inactive("Player");
        player.AddComponent<FPSEventHandler>();
        player.AddComponent<vp_FPPlayerDamageHandler>();
        player.AddComponent<vp_FPWeaponHandler>();
        player.SetActive(true);
        GameObject level = Inactive("Level");
        Child(level.transform, "Target1-1-0");
        Child(level.transform, "FruitMonsters");
        Transform points = Child(level.transform, "PathFinder").transform;
        for (int i = 1; i <= 3; i++)
        {
            Child(points, "Spawn0" + i);
            Child(points, "Attack0" + i);
        }
        GameController controller = level.AddComponent<GameController>();
        level.SetActive(true);
        return controller;
    }
}
