using System.Collections.Generic;
using System.Linq;
using Info = GameController.StatisticalInfoType;
using com.lanbenex.ufps;
using UnityEngine;
using Xunit;

public class LevelTests
{
    // J20: Map1-1 sends two monster01 within 5 s; its last wave (one monster02) waits for a clear
    // field, whatever the clock says; killing that last monster wins the level.
    [Fact]
    public void ALevelSpawnsItsWavesOnTimeAndIsWonWhenTheLastMonsterDies()
    {
        GameController game = LevelScene.Play("1", 1);
        game.IsPlayerInvincible = true;
        Assert.NotNull(game.GetComponent<NormalMode>());
        Assert.True(FrameLoop.RunUntil(() => game.AllLiveMonsterCount == 2, 5.5f));
        Assert.Equal(LevelRun.Target, FPSEventHandler.PlayerEventHandler.transform.position);
        Assert.Equal(new Vector2(-60f, 60f), FPSEventHandler.PlayerEventHandler.GetComponentInChildren<FPSCamera>().RotationYawLimit);
        FrameLoop.Run(25f);
        Assert.Equal(2, LevelScene.Live("monster01").Count);
        LevelScene.Live("monster01").ForEach(m => m.TakeDamage(1000f));
        Assert.True(FrameLoop.RunUntil(() => LevelScene.Live("monster02").Count == 1, 6f));
        Assert.True(game.IsLastMonster);
        LevelScene.Live("monster02")[0].TakeDamage(1000f);
        Assert.Equal("5.VictoryCutScene", LevelRun.StepUntilEnd(10f));
    }

    // A frame that runs long (here 6 s, past both entries of Map1-1's first wave) holds no wave
    // back: the entries whose time passed come in on the next frames.
    [Fact]
    public void WaveEntriesWhoseTimePassedInALongFrameStillComeIn()
    {
        GameController game = LevelScene.Play("1", 1);
        FrameLoop.Step();
        LevelScene.LongFrame(6f);
        Assert.True(FrameLoop.RunUntil(() => game.AllLiveMonsterCount == 2, 0.2f));
    }

    // J21: a monster walks the waypoint graph (Spawn01, Patrol01, Cross) to its post Attack01,
    // and from there shoots at the player until he is down.
    [Fact]
    public void MonstersWalkTheWaypointsToTheirPostAndShootThePlayerDown()
    {
        GameController game = LevelScene.Play("1", 1);
        Assert.True(FrameLoop.RunUntil(() => game.AllLiveMonsterCount == 2, 5.5f));
        MonsterInfo monster = game.AllLiveMonsters.Values.First(m => m.MonsterWave.AttackPosition == "Attack01");
        float nearCross = float.MaxValue;
        Assert.True(FrameLoop.RunUntil(() =>
        {
            nearCross = Mathf.Min(nearCross, Vector3.Distance(monster.Transform.position, LevelRun.Points["Cross"]));
            return Vector3.Distance(monster.Transform.position, LevelRun.Points["Attack01"]) < 0.01f;
        }, 15f));
        Assert.True(nearCross < 0.5f);
        LevelScene.PlayerHealth.CurrentHealth = 12f;
        Assert.True(FrameLoop.RunUntil(() => GameObject.Find("HeartBeat").GetComponent<TweenAlpha>().enabled, 0.5f));
        Assert.Equal("5.Reviving", LevelRun.StepUntilEnd(30f));
    }

    // J27: a kill counts, pays its coins and exp, and its drops (odds set to sure) go into stock,
    // shown by a pickup that spins, rises and goes back to the pool.
    [Fact]
    public void AKillIsCountedAndPaysCoinsExpAndDropsIntoStock()
    {
        GameController game = LevelScene.Play("1", 1);
        Assert.True(FrameLoop.RunUntil(() => game.AllLiveMonsterCount == 2, 5.5f));
        MonsterInfo monster = LevelScene.Live("monster01")[0];
        monster.MonsterProp.C4Drop = 100f;
        int c4 = ItemsDataBase.Instance.GetItem("C4").ItemsStock;
        monster.TakeDamage(1000f);
        Assert.Equal(new[] { 1, 10, 10, 1 }, new[] { LevelScene.Stat(Info.MonstersNum), LevelScene.Stat(Info.Coins),
            LevelScene.Stat(Info.EXP), LevelScene.Stat(Info.C4) });
        Assert.Equal(c4 + 1, ItemsDataBase.Instance.GetItem("C4").ItemsStock);
        DisplayItem pickup = Object.FindObjectsOfType<DisplayItem>().Single(d => d.name.StartsWith("C4") && d.gameObject.activeInHierarchy);
        Assert.True(FrameLoop.RunUntil(() => !pickup.gameObject.activeInHierarchy, 7f));
        Assert.False(monster.gameObject.activeSelf);
        Assert.False(game.AllLiveMonsters.ContainsKey(monster.gameObject));
    }

    // J27: a prefab loaded once as its GameObject still loads as its Transform, as a drop spawns it.
    [Fact]
    public void APrefabLoadedAsAGameObjectStillLoadsAsItsTransform()
    {
        World.Start();
        GameObject prefab = GameObject.CreatePrefab("C4");
        Resources.Register("Prefabs/C4", prefab);
        Assert.Same(prefab, GamingResourceManager.Load<GameObject>("Prefabs/C4"));
        Assert.Same(prefab.transform, GamingResourceManager.Load<Transform>("Prefabs/C4"));
    }

    // J28: the throwers throw on the FruitWave schedule; a fruit shot scores its points and coins;
    // the time-mode round ends when its time is up, the clocks showing none left.
    [Fact]
    public void FruitIsThrownOnScheduleScoredWhenHitAndTheRoundEndsByTime()
    {
        GameController game = LevelScene.Play("fruit1", 1);
        FrameLoop.Step();
        Assert.Equal(4, game.AllFruitMonsters.Count);
        FruitInfo fruit = null;
        Assert.True(FrameLoop.RunUntil(() => (fruit = Object.FindObjectsOfType<FruitInfo>().FirstOrDefault(f => f.gameObject.activeInHierarchy)) != null, 1.5f));
        Assert.InRange(LevelRun.GamingTime, 1f, 1.1f);
        fruit.GetComponent<ObjectDamageHandler>().Damage(1f);
        Assert.Equal(new[] { 1, 1, 10 }, new[] { LevelScene.Stat(Info.MonstersNum), LevelScene.Stat(Info.Coins), LevelScene.Stat(Info.Points) });
        Assert.Equal("10", ScoreController.Instance.GetComponentInChildren<UILabel>().text);
        Assert.Equal("6.FruitFinish", LevelRun.StepUntilEnd(70f));
        FrameLoop.Run(0.2f);
        Assert.Equal("0:00", FruitUIManager.Instance.TimeLabel.text);
        Assert.Equal("0.0", Object.FindObjectOfType<GamingTimeUI>().GetComponent<UILabel>().text);
    }

    // The fruit waves draw from every segment of their grade: those FruitWave builds (54 s here)
    // and those drawn after them from the last grade. Played in HP mode, which no miss ends.
    [Fact]
    public void FruitWavesDrawFromEverySegmentOfTheirGrade()
    {
        World.Start();
        GameController game = LevelRun.Start(new GameMapModel { ID = "FruitHP1-1", Chapter = "Chapter1", Infinity = MapMode.Fruit, LevelMode = LevelMode.FruitHP, Scene = "Fruit1", UnLockIndex = 1 });
        Dictionary<MonsterInfo, FruitData> given = new Dictionary<MonsterInfo, FruitData>();
        HashSet<int> built = new HashSet<int>(), drawn = new HashSet<int>();
        LevelRun.StepUntilEnd(150f, () =>
        {
            foreach (MonsterInfo thrower in game.AllFruitMonsters.Values.Where(t => t.CurrentFruitData != null && (!given.ContainsKey(t) || given[t] != t.CurrentFruitData)))
            {
                given[thrower] = thrower.CurrentFruitData;
                (LevelRun.GamingTime < 54f ? built : drawn).Add(thrower.CurrentFruitData.SegmentID);
            }
        });
        Assert.Contains(3, built);
        Assert.Contains(3, drawn);
    }

    // A truck dies twice: its gun (the truck drives off, still a live target for the C4, the
    // allies and the camera) and then its carrier (a destroyed car, back to the pool); being not
    // dead, it is paid at each.
    [Fact]
    public void ATruckWhoseGunDiesDrivesOnAsATargetUntilItsCarrierDies()
    {
        LevelScene.Play("1", 1);
        MonsterInfo truck = LevelScene.Truck();
        truck.TakeDamageWithCarrier(60f, E_BodyPart.Body);
        Assert.False(truck.Transform.FindChildByName("AttackComponent").gameObject.activeSelf);
        Assert.False(truck.IsDead);
        Assert.Contains(truck, MonsterInfo.Monsters);
        truck.TakeDamageWithCarrier(150f, E_BodyPart.Truck);
        Assert.Equal(new[] { 2, 80, 40, 1 }, new[] { LevelScene.Stat(Info.MonstersNum), LevelScene.Stat(Info.Coins),
            LevelScene.Stat(Info.EXP), LevelScene.Stat(Info.DestroyedCars) });
        Assert.False(truck.gameObject.activeSelf);
    }

    // ProcessOnDead run from a monster's part (an FSM on a child, pointed at the monster) takes
    // the monster, not the part, off the live list.
    [Fact]
    public void ADeathProcessedFromAPartTakesTheMonsterOffTheLiveList()
    {
        GameController game = LevelScene.Play("1", 1);
        Assert.True(FrameLoop.RunUntil(() => game.AllLiveMonsterCount == 2, 5.5f));
        MonsterInfo monster = LevelScene.Live("monster01")[0];
        PlayMakerFSM part = monster.Transform.FindChildByName("Grenade").gameObject.AddComponent<PlayMakerFSM>();
        part.Fsm.AddState("Dead", new ProcessOnDead { gameObject = new HutongGames.PlayMaker.FsmOwnerDefault { OwnerOption = HutongGames.PlayMaker.OwnerDefaultOption.SpecifyGameObject, GameObject = monster.gameObject } });
        FrameLoop.Step();
        Assert.Equal(1, LevelScene.Stat(Info.MonstersNum));
        Assert.False(game.AllLiveMonsters.ContainsKey(monster.gameObject));
    }

    // A level whose guard patrols (Map1-2) holds its waves back until the first shot: the guard
    // walks between its two posts; hurt, it wakes everyone, the waves start, time slows and it
    // goes to its attack post.
    [Fact]
    public void APatrollingGuardHoldsTheWavesBackUntilTheFirstShot()
    {
        GameController game = LevelScene.Play("1", 2);
        FrameLoop.Step();
        MonsterInfo guard = LevelScene.Live("monster01").Single();
        Assert.True(FrameLoop.RunUntil(() => Vector3.Distance(guard.Transform.position, LevelRun.Points["Patrol02"]) < 0.01f, 15f));
        Assert.True(FrameLoop.RunUntil(() => Vector3.Distance(guard.Transform.position, LevelRun.Points["Patrol01"]) < 0.01f, 15f));
        Assert.Equal(1, game.AllLiveMonsterCount);
        guard.TakeDamage(10f);
        Assert.True(game.OpenFire);
        Assert.Equal(0.2f, TimeManager.TimeScale);
        Assert.True(FrameLoop.RunUntil(() => game.AllLiveMonsterCount == 3, 10f));
        Assert.True(FrameLoop.RunUntil(() => Vector3.Distance(guard.Transform.position, LevelRun.Points["Attack01"]) < 0.01f, 20f));
    }

    // The path goes node to node the shortest way; with no way there the monster goes straight.
    [Fact]
    public void PathsTakeTheShortestWayOverTheWaypointsOrGoStraight()
    {
        GameController game = LevelScene.Play("1", 1);
        Assert.Equal(new[] { "Spawn01", "Patrol01", "Cross", "Attack02" }.Select(n => LevelRun.Points[n]),
            game.FindMoveNodes<string, string>("Spawn01", "Attack02"));
        WaypointNode island = new GameObject("Island").AddComponent<WaypointNode>();
        island.position = new Vector3(40f, 0f, 40f);
        island.neighbors = new System.Collections.Generic.List<WaypointNode>();
        WaypointPathfinder.Instance.nodes.Add(island);
        Assert.Equal(new[] { island.position }, game.FindMoveNodes<string, Vector3>("Spawn01", island.position));
    }

    // A grenade thrower's grenade flies an arc to where it aimed and hurts the player there.
    [Fact]
    public void AGrenadeFliesAnArcToThePlayerAndHurtsHim()
    {
        GameController game = LevelScene.Play("1", 1);
        Assert.True(FrameLoop.RunUntil(() => game.AllLiveMonsterCount == 2, 5.5f));
        LevelScene.Live("monster01").ForEach(m => m.TakeDamage(1000f));
        Assert.True(FrameLoop.RunUntil(() => LevelScene.Live("monster02").Count == 1, 6f));
        LevelScene.Live("monster02")[0].MonsterProp.HitRate = 100f;
        float health = LevelScene.PlayerHealth.CurrentHealth, peak = 0f;
        GrenadeInfo grenade = null;
        Assert.True(FrameLoop.RunUntil(() => (grenade = Object.FindObjectsOfType<GrenadeInfo>().FirstOrDefault(g => g.gameObject.activeInHierarchy)) != null, 20f));
        Assert.True(FrameLoop.RunUntil(() => { peak = Mathf.Max(peak, grenade.transform.position.y); return !grenade.gameObject.activeSelf; }, 10f));
        Assert.True(peak > 3.5f);
        Assert.Equal(health - 12f, LevelScene.PlayerHealth.CurrentHealth);
        Assert.Equal(1, LevelScene.Stat(Info.Grenade));
    }

    // The camera follows the live monster nearest its view, and the next one once that one dies.
    [Fact]
    public void TheCameraTracksTheMonsterNearestItsView()
    {
        GameController game = LevelScene.Play("1", 1);
        Assert.True(FrameLoop.RunUntil(() => game.AllLiveMonsterCount == 2, 5.5f));
        FPSCamera camera = FPSEventHandler.PlayerEventHandler.GetComponentInChildren<FPSCamera>();
        camera.Angle = new Vector3(0f, 20f, 0f);
        MonsterInfo right = game.AllLiveMonsters.Values.OrderByDescending(m => m.Transform.position.x).First();
        PlayMakerFSM aim = new GameObject("Aim").AddComponent<PlayMakerFSM>();
        aim.Fsm.AddState("Track", new HutongGames.PlayMaker.Actions.TrackingAliveMonster { Player = FPSEventHandler.PlayerEventHandler.gameObject });
        FrameLoop.Run(1f);
        Assert.True(Vector3.Angle(camera.transform.forward, right.ChestPosition - camera.transform.position) < 2f);
        right.TakeDamage(1000f);
        MonsterInfo left = LevelScene.Live("monster01").Single();
        FrameLoop.Run(1f);
        Assert.True(Vector3.Angle(camera.transform.forward, left.ChestPosition - camera.transform.position) < 2f);
    }

    // The elevator stacks the endless maps from the tenth level on and plays them floor by floor:
    // the first floor's scene loads playing the elevator's map, and the elevator carries the
    // player to that level's target.
    [Fact]
    public void TheElevatorStacksItsMapsAndPlaysThemFloorByFloor()
    {
        World.Start();
        GameManager.CurrentPlayingGameMap = GameMapDataBase.Instance.infinityChapterMaps.GetMap(1, 1, 0);
        GameObject elevator = new GameObject("Elevator"), stand = new GameObject("PlayerPoint");
        stand.transform.parent = elevator.transform;
        stand.transform.localPosition = new Vector3(0f, 0.5f, 0f);
        GameObject allies = new GameObject("AlliesController", typeof(AlliesController));
        FPSEventHandler player = LevelRun.SpawnPlayer(p =>
        {
            Object.DestroyImmediate(p.GetComponent<SetPlayerPositionRotaion>());
            SetPlayerPositionRotaionWithElevator ride = p.AddComponent<SetPlayerPositionRotaionWithElevator>();
            ride.elevator = elevator.transform;
            ride.playerPoint = stand.transform;
            ride.alliesPoints = new[] { stand.transform, stand.transform };
        });
        GameObject manager = LevelRun.Inactive("ElevatorManager", null, typeof(ElevatorLevelManager));
        manager.GetComponent<ElevatorLevelManager>().levelLength = new[] { 1 };
        manager.GetComponent<ElevatorLevelManager>().MainElevatorSceneGameObjects = new[] { elevator, allies, player.gameObject };
        Application.sceneBuilders["Infinity10"] = () => LevelRun.BuildScene();
        manager.SetActive(true);
        FrameLoop.Run(0.2f);
        Assert.Equal("Infinity1-10", GameController.Instance.CurrentPlayingMap.ID);
        Assert.True(GameController.Instance.IsInfinityMode);
        Assert.Equal(1, ElevatorLevelManager.Instance.CurrentFloor);
        Assert.Equal(LevelRun.Target, elevator.transform.position);
        Assert.Equal(stand.transform.position, player.transform.position);
    }

    // In time mode a fruit that flies past costs 3 s and a shot bird 9 s; a shot star box drops
    // its item (the box's odds, here sure health) into stock.
    [Fact]
    public void InTimeModeMissesAndBirdsCostTimeAndStarBoxesDropIntoStock()
    {
        LevelScene.Play("fruit1", 1);
        System.Func<float> bonus = () => FruitManager.Instance.DurationLeft - 60f + LevelRun.GamingTime;
        FruitInfo fruit = null;
        Assert.True(FrameLoop.RunUntil(() => (fruit = Object.FindObjectsOfType<FruitInfo>().FirstOrDefault(f => f.gameObject.activeInHierarchy)) != null, 1.5f));
        Assert.True(FrameLoop.RunUntil(() => !fruit.gameObject.activeSelf, 8f));
        Assert.Equal(-3f, bonus(), 3);
        LevelScene.Throw("fruit0").Damage(1f);
        Assert.Equal(-12f, bonus(), 3);
        int health = ItemsDataBase.Instance.GetItem("Health").ItemsStock;
        ObjectDamageHandler box = LevelScene.Throw("starbox");
        box.GetComponent<FruitInfo>().CurrentFruitData = new FruitData { HealthDrop = 100f };
        box.Damage(1f);
        Assert.Equal(1, LevelScene.Stat(Info.Health));
        Assert.Equal(health + 1, ItemsDataBase.Instance.GetItem("Health").ItemsStock);
    }

    // In HP mode a shot bird hurts the player by 50, and the round ends with his health.
    [Fact]
    public void InHealthModeABirdHurtsThePlayerAndTheRoundEndsWithHisHealth()
    {
        World.Start();
        LevelRun.Start(new GameMapModel { ID = "FruitHP1-1", Chapter = "Chapter1", Infinity = MapMode.Fruit, LevelMode = LevelMode.FruitHP, Scene = "Fruit1", UnLockIndex = 1 });
        FrameLoop.Step();
        LevelScene.PlayerHealth.CurrentHealth = 60f;
        LevelScene.Throw("fruit0").Damage(1f);
        Assert.Equal(10f, LevelScene.PlayerHealth.CurrentHealth);
        Assert.Equal("3.Gaming", LevelRun.State);
        LevelScene.Throw("fruit0").Damage(1f);
        Assert.True(FrameLoop.RunUntil(() => LevelRun.State == "6.FruitFinish", 1f));
    }

    // FruitLock hides its objects (items the fruit modes have no use for) on fruit maps only.
    [Theory]
    [InlineData("fruit1", false)]
    [InlineData("1", true)]
    public void FruitLockHidesItsObjectsOnFruitMapsOnly(string chapter, bool shown)
    {
        World.Start();
        GameManager.CurrentPlayingGameMap = LevelRun.Maps(chapter).GetMap(1, 1, 0);
        GameObject button = new GameObject("C4Button");
        new GameObject("UI").AddComponent<PlayMakerFSM>().Fsm.AddState("Lock", new HutongGames.PlayMaker.Actions.FruitLock { gos = new[] { button } });
        FrameLoop.Step();
        Assert.Equal(shown, button.activeSelf);
    }

    // Map2-7's last wave is a helicopter: it flies to its post and drops the wave's paratroopers
    // one by one; shot down, it takes the one still gliding with it, the landed one fights on,
    // and the level is won once the field is clear.
    [Fact]
    public void AHelicopterDropsGlidersAndTakesTheGlidingOnesDownWithIt()
    {
        GameController game = LevelScene.Play("2", 7);
        game.IsPlayerInvincible = true;
        foreach (int wave in new[] { 2, 1 })
        {
            Assert.True(FrameLoop.RunUntil(() => game.AllLiveMonsterCount == wave, 6f));
            game.AllLiveMonsters.Values.ToList().ForEach(m => m.TakeDamage(1000f));
        }
        MonsterInfo helicopter = null;
        Assert.True(FrameLoop.RunUntil(() => (helicopter = LevelScene.Live("monster99").FirstOrDefault()) != null, 6f));
        Assert.True(FrameLoop.RunUntil(() => LevelScene.Live("monster04").Count == 2 && game.GlideMonsters.Count == 1, 15f));
        MonsterInfo landed = LevelScene.Live("monster04").Single(m => !game.GlideMonsters.Contains(m));
        Assert.True(Vector3.Distance(landed.Transform.position, LevelRun.Points["Attack01"]) < 0.01f);
        helicopter.TakeDamage(1000f);
        Assert.Equal(new[] { landed }, LevelScene.Live("monster04"));
        landed.TakeDamage(1000f);
        Assert.Equal("5.VictoryCutScene", LevelRun.StepUntilEnd(5f));
    }
}
