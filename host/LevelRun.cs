using System;
using System.Collections.Generic;
using System.Linq;
using com.lanbenex.ufps;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// One level of the game data, played as the game does after LoadGame: the map is chosen, its
/// scene is loaded and runs in the frame loop until it is won or lost. The level scenes are not in
/// the tree, so their objects are built here: the player, the level root the GameController sits on
/// (player target, ally points, the waypoint graph, the wave positions), the managers and HUD a
/// level holds, the GAMING state FSM, and the prefabs the waves load (monsters with their
/// Main/Move/Attack FSMs made of the game's actions, grenades, fruit, pickups).
/// </summary>
public static class LevelRun
{
    /// <summary>The GamingState values, as the PlayMaker globals "GAMING/GamingState/Enum/..." hold them.</summary>
    public static readonly string[] GamingStates = { "3.Gaming", "4.GamingCutScene", "5.Reviving", "5.VictoryCutScene", "6.Loose", "6.Victory", "6.FruitFinish" };

    /// <summary>The named points of every level (children of its waypoint graph), and their links.</summary>
    public static readonly Dictionary<string, Vector3> Points = new Dictionary<string, Vector3>
    {
        { "Spawn01", new Vector3(-6, 0, 30) }, { "Spawn02", new Vector3(6, 0, 30) }, { "Spawn03", new Vector3(0, 0, 34) },
        { "Patrol01", new Vector3(-8, 0, 24) }, { "Patrol02", new Vector3(8, 0, 24) }, { "Cross", new Vector3(0, 0, 22) },
        { "Attack01", new Vector3(-4, 0, 12) }, { "Attack02", new Vector3(4, 0, 12) }, { "Attack03", new Vector3(0, 0, 14) },
    };
    static readonly string[] Links = { "Spawn01-Patrol01", "Spawn02-Patrol02", "Spawn03-Cross", "Patrol01-Cross", "Patrol02-Cross", "Cross-Attack01", "Cross-Attack02", "Cross-Attack03", "Attack01-Attack03", "Attack03-Attack02" };
    /// <summary>Where the player stands, and the fruit throwers of a fruit level.</summary>
    public static readonly Vector3 Target = new Vector3(0f, 0f, 2f);
    public static readonly Vector3[] FruitThrowers = { new Vector3(-9, 0, 16), new Vector3(-3, 0, 18), new Vector3(3, 0, 18), new Vector3(9, 0, 16) };

    public const string MainFsm = "Monster Main", MoveFsm = "Monster Move", AttackFsm = "Monster Attack";

    /// <summary>The current "GAMING/GamingState" by name.</summary>
    public static string State
    {
        get { int v = Global("GAMING/GamingState").Value; return v > 0 && v <= GamingStates.Length ? GamingStates[v - 1] : v.ToString(); }
        set { Global("GAMING/GamingState").Value = Array.IndexOf(GamingStates, value) + 1; }
    }

    /// <summary>Won (victory cut scene), lost (player down or lost) or the fruit round over.</summary>
    public static bool Ended { get { return State != "3.Gaming" && State != "4.GamingCutScene" && GamingStates.Contains(State); } }

    public static FsmInt Global(string name) { return FsmVariables.GlobalVariables.GetFsmInt(name); }

    public static float GamingTime { get { return FsmVariables.GlobalVariables.GetFsmFloat("GAMING/Statistics/GamingTime").Value; } }

    /// <summary>The maps of a chapter text: "2" (story), "fruit1" or "infinity1".</summary>
    public static Dictionary<string, List<GameMapModel>> Maps(string chapter)
    {
        string c = chapter.ToLowerInvariant();
        return c.StartsWith("fruit") ? GameMapDataBase.Instance.fruitChapterMaps
            : c.StartsWith("infinity") ? GameMapDataBase.Instance.infinityChapterMaps : GameMapDataBase.Instance.chapterMaps;
    }

    /// <summary>
    /// Starts the map as the game does after LoadGame: it is the playing map, its scene is asked
    /// for, and the frame that loads it builds the scene. fitPrefab may add parts to every prefab
    /// the level loads, before they wake.
    /// </summary>
    public static GameController Start(GameMapModel map, Action<GameObject> fitPrefab = null)
    {
        GameManager.CurrentPlayingGameMap = map;
        FSMs.GameScene.Value = map.Scene;
        Application.sceneBuilders[map.Scene] = () => BuildScene(fitPrefab);
        Application.LoadLevel(map.Scene);
        FrameLoop.Step();
        return GameController.Instance;
    }

    /// <summary>Steps the frame loop until the level ends; gives the state it ended in (or the running one).</summary>
    public static string StepUntilEnd(float maxSeconds, Action everyFrame = null)
    {
        FrameLoop.RunUntil(() => { if (everyFrame != null) everyFrame(); return Ended; }, maxSeconds);
        return State;
    }

    /// <summary>A level scene: managers, HUD, player (unless one lives on), level root and GAMING FSM.</summary>
    public static void BuildScene(Action<GameObject> fitPrefab = null)
    {
        GameMapModel map = ElevatorLevelManager.Instance != null ? ElevatorLevelManager.Instance.CurrentMap : GameManager.CurrentPlayingGameMap;
        bool fruit = (map.LevelMode & (LevelMode.FruitTime | LevelMode.FruitHP)) != 0;
        for (int i = 0; i < GamingStates.Length; i++)
        {
            Global("GAMING/GamingState/Enum/" + GamingStates[i]).Value = i + 1;
        }
        FsmVariables.GlobalVariables.GetFsmFloat("GAMING/Statistics/GamingTime").Value = 0f;
        RegisterPrefabs(fitPrefab);
        foreach (string pool in new[] { GlobalKeys.POOL_WEAPON_EFFECTS, GlobalKeys.POOL_UI_HUD })
        {
            if (!PoolManager.Pools.ContainsKey(pool)) PoolManager.Pools.Create(pool);
        }
        new GameObject("TimeManager").AddComponent<TimeManager>();
        GameObject hud = Inactive("HUD", null, typeof(HUDRoot), typeof(HUDManager));
        hud.GetComponent<HUDManager>().HUDTextPrefab = Prefab("HUDText", typeof(HUDText), typeof(UIFollowTarget)).GetComponent<HUDText>();
        hud.SetActive(true);
        Inactive("HeartBeat", null, typeof(UITexture), typeof(TweenAlpha), typeof(HeartBeatController)).SetActive(true);
        new GameObject("AlliesController").AddComponent<AlliesController>();
        if (FPSEventHandler.PlayerEventHandler == null)
        {
            SpawnPlayer();
        }
        BuildLevel(map).PlayerMaxHealth = FPSEventHandler.PlayerEventHandler.GetComponent<PlayerDamageHandler>().MaxHealth;
        if (fruit)
        {
            new GameObject("FruitManager").AddComponent<FruitManager>();
            GameObject ui = Inactive("FruitUI", null, typeof(FruitUIManager));
            Inactive("LeftMiss", ui.transform).SetActive(true);
            Inactive("RightMiss", ui.transform).SetActive(true);
            FruitUIManager fruitUI = ui.GetComponent<FruitUIManager>();
            fruitUI.HealthUI = new GameObject("HealthUI");
            fruitUI.TimeLeftProgressBar = new GameObject("TimeLeft").AddComponent<UIProgressBar>();
            fruitUI.TimeLabel = new GameObject("TimeLabel").AddComponent<UILabel>();
            ui.SetActive(true);
        }
        GameObject score = Inactive("Score", null, typeof(UISprite));
        Inactive("ScoreLabel", score.transform, typeof(UILabel)).SetActive(true);
        score.AddComponent<ScoreController>();
        score.SetActive(true);
        new GameObject("GamingTime").AddComponent<UILabel>().gameObject.AddComponent<GamingTimeUI>();
        PlayMakerFSM gaming = new GameObject("GAMING").AddComponent<PlayMakerFSM>();
        gaming.FsmName = "GAMING";
        gaming.Fsm.AddState("Gaming", new GamingClock());
    }

    /// <summary>The player: event handler, controller, damage handler, position/rotation setter, camera.</summary>
    public static FPSEventHandler SpawnPlayer(Action<GameObject> fit = null)
    {
        GameObject player = Inactive("Player", null, typeof(FPSEventHandler), typeof(MobileFPSController), typeof(PlayerDamageHandler), typeof(SetPlayerPositionRotaion));
        GameObject camera = Inactive("FPSCamera", player.transform, typeof(Camera), typeof(FPSCamera), typeof(FPSCameraLockTarget));
        camera.tag = "MainCamera";
        camera.transform.localPosition = new Vector3(0f, 1.8f, 0f);
        camera.SetActive(true);
        if (fit != null) fit(player);
        if (player.GetComponent<vp_FPWeaponHandler>() == null) player.AddComponent<vp_FPWeaponHandler>();
        player.SetActive(true);
        return player.GetComponent<FPSEventHandler>();
    }

    /// <summary>
    /// The level root: the player target (with its camera limits), two ally points, the waypoint
    /// graph holding the named points, the fruit throwers' places; then the GameController wakes.
    /// </summary>
    public static GameController BuildLevel(GameMapModel map)
    {
        GameObject root = Inactive("Level");
        string tag = map.ChapterValue + "-" + map.UnLockIndex + "-" + map.Branch;
        GameObject target = Inactive("Target" + tag, root.transform, typeof(LevelCameraLimitation));
        target.GetComponent<LevelCameraLimitation>().RotationXLimit = new Vector2(-60f, 60f);
        target.transform.position = Target;
        target.SetActive(true);
        for (int i = 1; i <= 2; i++)
        {
            GameObject ally = Inactive("Ally" + tag + "-" + i, root.transform);
            ally.transform.position = Target + new Vector3(i == 1 ? -2f : 2f, 0f, -1f);
            ally.SetActive(true);
        }
        GameObject graph = Inactive("LevelPathFinder", root.transform);
        Dictionary<string, WaypointNode> nodes = new Dictionary<string, WaypointNode>();
        foreach (KeyValuePair<string, Vector3> point in Points)
        {
            GameObject node = Inactive(point.Key, graph.transform);
            node.transform.position = point.Value;
            nodes[point.Key] = node.AddComponent<WaypointNode>();
            nodes[point.Key].position = point.Value;
            nodes[point.Key].neighbors = new List<WaypointNode>();
        }
        foreach (string link in Links)
        {
            string[] ends = link.Split('-');
            nodes[ends[0]].neighbors.Add(nodes[ends[1]]);
            nodes[ends[1]].neighbors.Add(nodes[ends[0]]);
        }
        foreach (WaypointNode node in nodes.Values) node.gameObject.SetActive(true);
        graph.AddComponent<WaypointPathfinder>();
        graph.SetActive(true);
        GameObject throwers = Inactive("FruitMonsters", root.transform);
        foreach (Vector3 place in FruitThrowers)
        {
            GameObject thrower = Inactive("Thrower", throwers.transform);
            thrower.transform.position = place;
            thrower.SetActive(true);
        }
        throwers.SetActive(true);
        root.AddComponent<GameController>();
        root.SetActive(true);
        return root.GetComponent<GameController>();
    }

    /// <summary>
    /// The prefabs a level loads from Resources: a monster for every MonsterProps model (the fruit
    /// thrower for FruitEjector, the rope and the hostage for theirs), the grenade, fruit0..7
    /// (fruit0 is the bird) and the star box, and the pickups the dead drop.
    /// </summary>
    public static void RegisterPrefabs(Action<GameObject> fit = null)
    {
        Action<GameObject> register = prefab =>
        {
            if (fit != null) fit(prefab);
            Resources.Register("Prefabs/" + prefab.name, prefab);
        };
        foreach (MonsterProps prop in DatabaseManager.GetAllByTable<MonsterProps>("MonsterProps"))
        {
            register(prop.Model == "FruitEjector" ? FruitThrowerPrefab() : prop.Model == "rope" ? RopePrefab()
                : prop.Model == "hostage" ? HostagePrefab() : MonsterPrefab(prop.Model));
        }
        register(Prefab("grenade", typeof(GrenadeInfo)));
        for (int i = 0; i <= 8; i++)
        {
            GameObject fruit = Prefab(i < 8 ? "fruit" + i : "starbox", typeof(FruitInfo), typeof(ObjectDamageHandler), typeof(FruitDamageableComponent));
            fruit.GetComponent<ObjectDamageHandler>().MaxHealth = 1f;
            register(fruit);
        }
        foreach (string drop in new[] { "Diamond", "Gatling", "Health", "Decelerate", "Epinephrine", "C4", "Invincible" })
        {
            register(Prefab(drop, typeof(DisplayItem)));
        }
    }

    /// <summary>
    /// A monster: MonsterInfo, a "Grenade" throw point, and three FSMs of the game's actions.
    /// Main: init, then by its InitMode patrol (a fixed monster with a route), glide down (dropped
    /// by a helicopter) or move; on GetHurt it dies (ProcessOnDead, then back to the pool a second
    /// later) or moves on. Move: walks the waypoint path to its attack position and starts the
    /// attack there; FinishAttack walks to the next one. The helicopter's Move flies to its post,
    /// drops its wave's gliders, and flies off by its last attack position. Attack (off until
    /// PointAttack starts it): select a target, turn, fire the bullets, hide, move on.
    /// </summary>
    public static GameObject MonsterPrefab(string model)
    {
        GameObject monster = Prefab(model, typeof(MonsterInfo));
        GameObject throwPoint = new GameObject("Grenade");
        throwPoint.transform.parent = monster.transform;
        throwPoint.transform.localPosition = new Vector3(0f, 1.8f, 0f);

        PlayMakerFSM main = monster.AddComponent<PlayMakerFSM>();
        main.FsmName = MainFsm;
        FsmFloat hp = main.Fsm.Variables.GetFsmFloat("CurrentHP");
        FsmFloat carrierHP = main.Fsm.Variables.GetFsmFloat("CurrentCarrierHP");
        FsmString mode = main.Fsm.Variables.GetFsmString("InitMode");
        FsmVector3 glideEnd = new FsmVector3();
        FsmFloat walk = new FsmFloat();
        Fsm m = main.Fsm;
        m.AddState("Init", new MonsterMainInit { CurrentHP = hp, CurrentCarrierHP = carrierHP, InitMode = mode, GlideEnd = glideEnd, WalkSpeed = walk }).AddTransition("FINISHED", "Mode");
        m.AddState("Mode", new SendValue { value = mode }).AddTransition("Patrol", "Patrol").AddTransition("Normal", "Move").AddTransition("Glide", "Glide");
        m.AddState("Patrol", new SendToFsm { fsmName = MoveFsm, eventName = "StartPatrol" }).AddTransition("GetHurt", "Hurt");
        m.AddState("Glide", new FPSDOTweenMoveTo { vectorPosition = glideEnd, speed = walk, stopOnExit = true }).AddTransition("FINISHED", "Landed").AddTransition("GetHurt", "Hurt");
        m.AddState("Landed", new ReachGround()).AddTransition("FINISHED", "Move");
        m.AddState("Move", new EnableFPSFSM { fsmName = MoveFsm, enable = true }).AddTransition("FINISHED", "Alive");
        m.AddState("Alive").AddTransition("GetHurt", "Hurt");
        m.AddState("Hurt", new FloatAtMost { value = hp, limit = 0f, yes = "DEAD", no = "ALIVE" }).AddTransition("DEAD", "Dead").AddTransition("ALIVE", "Move");
        m.AddState("Dead", new ProcessOnDead { currentHP = hp, currentCarrierHP = carrierHP }, new TimeManagerWait { time = 1f }).AddTransition("FINISHED", "Gone");
        m.AddState("Gone", new Despawn { poolName = GlobalKeys.POOL_MONSTERS });

        PlayMakerFSM move = monster.AddComponent<PlayMakerFSM>();
        move.FsmName = MoveFsm;
        FsmVector3 destination = new FsmVector3();
        FsmFloat speed = new FsmFloat();
        FsmBool orient = new FsmBool();
        m = move.Fsm;
        m.AddGlobalTransition("StartMove", "Init");
        m.AddState("Nothing").AddTransition("StartPatrol", "PatrolInit");
        if (model == "monster99")
        {
            FsmVector3 leave = new FsmVector3();
            FsmFloat dropping = new FsmFloat();
            m.AddState("Init", new MonsterMoveInit { WalkSpeed = speed, LeavePosition = leave }).AddTransition("FINISHED", "Post");
            m.AddState("Post", new DestinationReset { destination = destination }).AddTransition("FINISHED", "Fly");
            m.AddState("Fly", new FPSDOTweenMoveTo { vectorPosition = destination, speed = speed, orientToPath = true, stopOnExit = true }).AddTransition("FINISHED", "Drop");
            m.AddState("Drop", new PointAttack { isMoving = false, isOrientToPath = orient }, new GlideMonster { waitTime = dropping },
                new TimeManagerWait { time = dropping, finishEvent = FsmEvent.GetFsmEvent("DROPPED") }).AddTransition("DROPPED", "Leave");
            m.AddState("Leave", new FPSDOTweenMoveTo { vectorPosition = leave, speed = speed, orientToPath = true, stopOnExit = true }).AddTransition("FINISHED", "Gone");
            m.AddState("Gone", new Despawn { poolName = GlobalKeys.POOL_MONSTERS });
            return AttackFsmOf(monster);
        }
        m.AddState("Init", new MonsterMoveInit { AttackPosition = destination, WalkSpeed = speed }).AddTransition("FINISHED", "Walk");
        m.AddState("Walk", new PointAttack { isMoving = true, isOrientToPath = orient },
            new FPSDOTweenPathTo { destination = destination, speed = speed, orientToPath = orient, stopOnExit = true }).AddTransition("FINISHED", "Arrive");
        m.AddState("Arrive", new PointAttack { isMoving = false, isOrientToPath = orient }).AddTransition("FinishAttack", "Next");
        m.AddState("Next", new PatrolReset { patrolMode = 2, destination = destination }).AddTransition("FINISHED", "Walk");
        m.AddState("PatrolInit", new MonsterMoveInit { WalkSpeed = speed }).AddTransition("FINISHED", "PatrolNext");
        m.AddState("PatrolNext", new PatrolReset { patrolMode = 1, destination = destination }).AddTransition("FINISHED", "PatrolWalk");
        m.AddState("PatrolWalk", new FPSDOTweenPathTo { destination = destination, speed = speed, orientToPath = true, stopOnExit = true }).AddTransition("FINISHED", "PatrolNext");
        return AttackFsmOf(monster);
    }

    static GameObject AttackFsmOf(GameObject monster)
    {
        PlayMakerFSM attack = monster.AddComponent<PlayMakerFSM>();
        attack.FsmName = AttackFsm;
        attack.enabled = false;
        FsmVector3 spawn = new FsmVector3(), aim = new FsmVector3();
        FsmInt bullets = new FsmInt();
        FsmFloat prepare = new FsmFloat(), interval = new FsmFloat(), bulletInterval = new FsmFloat(), hide = new FsmFloat();
        FsmBool moveAttack = new FsmBool();
        Fsm m = attack.Fsm;
        m.AddState("Init", new MonsterAttackInit { SpawnPosition = spawn, Bullets = bullets, AttackPrepare = prepare, AttackInterval = interval, BulletInterval = bulletInterval, HideTime = hide, MoveAttack = moveAttack }).AddTransition("FINISHED", "Select");
        m.AddState("Select", new SelectTarget { targetPosition = aim }).AddTransition("FINISHED", "Turn");
        m.AddState("Turn", new TurnToTarget { spawnPosition = spawn, targetPosition = aim, moveAttack = moveAttack }).AddTransition("FINISHED", "Prepare");
        m.AddState("Prepare", new TimeManagerWait { time = prepare }).AddTransition("FINISHED", "Fire");
        m.AddState("Fire", new PerformAttack { targetPosition = aim, bullets = bullets }, new TimeManagerWait { time = bulletInterval }).AddTransition("FINISHED", "Count");
        m.AddState("Count", new IntAtMost { value = bullets, limit = 0, yes = "EMPTY", no = "MORE" }).AddTransition("EMPTY", "Hide").AddTransition("MORE", "Fire");
        m.AddState("Hide", new PerformHide { bullets = bullets }, new TimeManagerWait { time = hide }).AddTransition("FINISHED", "MoveOn");
        m.AddState("MoveOn", new PerformMove(), new TimeManagerWait { time = interval }).AddTransition("FINISHED", "Select");
        return monster;
    }

    /// <summary>
    /// A rope, hung at its spawn point by a wave or lowered by a helicopter (GenerateRope): it
    /// takes its place, waits its attack preparation, lets its wave's gliders slide down it one by
    /// one and goes; it goes at once when its helicopter is shot down.
    /// </summary>
    public static GameObject RopePrefab()
    {
        GameObject rope = Prefab("rope", typeof(MonsterInfo));
        PlayMakerFSM main = rope.AddComponent<PlayMakerFSM>();
        main.FsmName = "Rope Main";
        FsmGameObject carrier = new FsmGameObject();
        FsmVector3 scale = new FsmVector3();
        FsmFloat prepare = new FsmFloat(), sliding = new FsmFloat();
        Fsm m = main.Fsm;
        m.AddGlobalTransition("ShootDown", "Gone");
        m.AddState("Init", new RopeMonsterInit { CarrierGO = carrier, ScaleVector = scale, AttackPrepare = prepare }).AddTransition("FINISHED", "Prepare");
        m.AddState("Prepare", new TimeManagerWait { time = prepare }).AddTransition("FINISHED", "Slide");
        m.AddState("Slide", new GlideMonster { scale = scale, waitTime = sliding },
            new TimeManagerWait { time = sliding, finishEvent = FsmEvent.GetFsmEvent("SLID") }).AddTransition("SLID", "Gone");
        m.AddState("Gone", new RemoveRope { carrier = carrier });
        return rope;
    }

    /// <summary>A hostage: HostageInfo, and a Main FSM that stands until it is hurt.</summary>
    public static GameObject HostagePrefab()
    {
        GameObject hostage = Prefab("hostage", typeof(HostageInfo));
        PlayMakerFSM main = hostage.AddComponent<PlayMakerFSM>();
        main.FsmName = "Hostage Main";
        main.Fsm.AddState("Held").AddTransition("GetHurt", "Hurt");
        main.Fsm.AddState("Hurt");
        return hostage;
    }

    /// <summary>A fruit thrower: on StartAttack it throws the fruit FruitMode gave it at the player.</summary>
    public static GameObject FruitThrowerPrefab()
    {
        GameObject thrower = Prefab("FruitEjector", typeof(MonsterInfo));
        GameObject throwPoint = new GameObject("Grenade");
        throwPoint.transform.parent = thrower.transform;
        throwPoint.transform.localPosition = new Vector3(0f, 1.5f, 0f);
        PlayMakerFSM main = thrower.AddComponent<PlayMakerFSM>();
        main.FsmName = "Fruit Main";
        FsmVector3 target = new FsmVector3();
        main.Fsm.AddState("Init", new FruitMainInit { TargetPosition = target }).AddTransition("StartAttack", "Attack");
        main.Fsm.AddState("Attack", new FruitAttack { targetPosition = target }).AddTransition("FINISHED", "Idle");
        main.Fsm.AddState("Idle").AddTransition("StartAttack", "Attack");
        return thrower;
    }

    /// <summary>A prefab (asset) with these components.</summary>
    public static GameObject Prefab(string name, params Type[] components)
    {
        GameObject prefab = GameObject.CreatePrefab(name);
        foreach (Type type in components) prefab.AddComponent(type);
        return prefab;
    }

    /// <summary>A scene object made inactive (so its parts wake once it is set up), under parent.</summary>
    public static GameObject Inactive(string name, Transform parent = null, params Type[] components)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        if (parent != null) go.transform.parent = parent;
        foreach (Type type in components) go.AddComponent(type);
        return go;
    }

    /// <summary>
    /// Plays one level from the command line: <c>&lt;chapter&gt; &lt;level&gt; [branch]</c> (chapter
    /// "2", "fruit1" or "infinity1"), in ./host-data. The player stands at its target and, every
    /// two seconds, hits the nearest monster in reach for its primary gun's DPS (or a flying fruit).
    /// What happens is printed; the exit code is 0 when the level ended.
    /// </summary>
    public static int Run(string[] args)
    {
        List<string> rest = args.Where(a => a != "--level").ToList();
        int level, branch = 0;
        if (rest.Count < 2 || !int.TryParse(rest[1], out level) || (rest.Count > 2 && !int.TryParse(rest[2], out branch)))
        {
            Console.WriteLine("usage: --level <chapter> <level> [branch]   (chapter: 2, fruit1, infinity1)");
            return 2;
        }
        GameFiles.Prepare(System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "host-data"));
        FrameLoop.Reset();
        Dictionary<string, List<GameMapModel>> maps = Maps(rest[0]);
        int number;
        GameMapModel map = int.TryParse(new string(rest[0].Where(char.IsDigit).ToArray()), out number) && maps.ContainsKey(number.ToChapterString())
            ? maps.GetMap(number, level, branch) : null;
        if (map == null)
        {
            Console.WriteLine("No map " + rest[0] + " " + level + " " + branch + " in the game data.");
            return 2;
        }
        Console.WriteLine("Level " + map.ID + " (" + map.LevelMode + "), scene " + map.Scene);
        Start(map);
        GunModel gun = ItemsDataBase.Instance.GetEquipedGuns()[(int)ItemTypes.PrimaryWeapon];
        float damage = gun != null ? Mathf.Max(gun.DPS, 1f) : 30f, nextShot = 1f;
        HashSet<GameObject> seen = new HashSet<GameObject>();
        Dictionary<string, int> stats = new Dictionary<string, int>();
        float health = FPSEventHandler.PlayerEventHandler.Health.Get();
        string state = State;
        StepUntilEnd(600f, () =>
        {
            GameController game = GameController.Instance;
            foreach (KeyValuePair<GameObject, MonsterInfo> live in game.AllLiveMonsters)
            {
                if (seen.Add(live.Key)) Say(live.Key.name + " comes in at " + live.Key.transform.position);
            }
            seen.RemoveWhere(go => !game.AllLiveMonsters.ContainsKey(go));
            foreach (KeyValuePair<string, FsmInt> stat in game.StatisticalInfo)
            {
                int before;
                stats.TryGetValue(stat.Key, out before);
                if (stat.Value.Value != before) Say(stat.Key + " " + before + " -> " + stat.Value.Value);
                stats[stat.Key] = stat.Value.Value;
            }
            float now = FPSEventHandler.PlayerEventHandler.Health.Get();
            if (now != health) Say("player health " + health + " -> " + now);
            health = now;
            if (State != state) Say("GamingState " + state + " -> " + State);
            state = State;
            if (GamingTime >= nextShot && State == "3.Gaming")
            {
                nextShot += 2f;
                Shoot(game, damage);
            }
        });
        Say("ended: " + State + (State == "5.VictoryCutScene" ? " (victory)" : State == "5.Reviving" ? " (the player is down: lost)" : ""));
        return Ended ? 0 : 1;
    }

    static void Say(string what)
    {
        Console.WriteLine(string.Format("[{0,6:0.0}s] {1}", GamingTime, what));
    }

    // The stand-in player's shot, through the entries a hit reaches: the nearest monster within 16
    // units takes the damage (or a flying fruit, not a bird, its damage handler does).
    static void Shoot(GameController game, float damage)
    {
        if (game.IsFruitMode)
        {
            foreach (FruitInfo fruit in UnityEngine.Object.FindObjectsOfType<FruitInfo>())
            {
                if (fruit.gameObject.activeInHierarchy && !fruit.name.StartsWith("fruit0"))
                {
                    fruit.GetComponent<ObjectDamageHandler>().Damage(damage);
                    return;
                }
            }
            return;
        }
        MonsterInfo nearest = game.AllLiveMonsters.Values.Where(x => x != null && !x.IsDead && x.MonsterProp != null)
            .OrderBy(x => Vector3.Distance(x.Transform.position, Target)).FirstOrDefault();
        if (nearest != null && Vector3.Distance(nearest.Transform.position, Target) < 16f)
        {
            Say("player shoots " + nearest.name + " for " + damage);
            nearest.TakeDamage(damage);
        }
    }

    /// <summary>The GAMING FSM's clock: the game is on, and GamingTime runs while it stays so.</summary>
    public class GamingClock : FsmStateAction
    {
        public override void OnEnter() { LevelRun.State = "3.Gaming"; }

        public override void OnUpdate()
        {
            if (LevelRun.State == "3.Gaming") FsmVariables.GlobalVariables.GetFsmFloat("GAMING/Statistics/GamingTime").Value += TimeManager.DeltaTime(true);
        }
    }

    /// <summary>Scene-graph glue (PlayMaker's destroy-self, PoolManager's despawn): a rope a helicopter lowered is destroyed, a wave's goes back to the pool.</summary>
    public class RemoveRope : FsmStateAction
    {
        public FsmGameObject carrier;
        public override void OnEnter()
        {
            if (carrier.Value != null) UnityEngine.Object.Destroy(Owner);
            else PoolManager.Pools[GlobalKeys.POOL_MONSTERS].Despawn(Owner.transform);
            Finish();
        }
    }
}
