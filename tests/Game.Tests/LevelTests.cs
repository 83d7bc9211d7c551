using System.Linq;
using com.lanbenex.ufps;
using UnityEngine;
using Xunit;

public class LevelTests
{
    static int Stat(GameController.StatisticalInfoType type)
    {
        return GameController.Instance.StatisticalInfo[type.ToString()].Value;
    }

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
        Assert.Equal("5.Reviving", LevelRun.StepUntilEnd(30f));
        Assert.True(Vector3.Distance(monster.Transform.position, LevelRun.Points["Attack01"]) < 0.01f);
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
        Assert.Equal(new[] { 1, 10, 10, 1 }, new[] { Stat(GameController.StatisticalInfoType.MonstersNum), Stat(GameController.StatisticalInfoType.Coins),
            Stat(GameController.StatisticalInfoType.EXP), Stat(GameController.StatisticalInfoType.C4) });
        Assert.Equal(c4 + 1, ItemsDataBase.Instance.GetItem("C4").ItemsStock);
        DisplayItem pickup = Object.FindObjectsOfType<DisplayItem>().Single(d => d.name.StartsWith("C4") && d.gameObject.activeInHierarchy);
        Assert.True(FrameLoop.RunUntil(() => !pickup.gameObject.activeInHierarchy, 7f));
        Assert.False(monster.gameObject.activeSelf);
        Assert.False(game.AllLiveMonsters.ContainsKey(monster.gameObject));
    }

    // J28: the throwers throw on the FruitWave schedule; a fruit shot scores its points and coins;
    // the time-mode round ends when its time is up.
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
        Assert.Equal(new[] { 1, 1, 10 }, new[] { Stat(GameController.StatisticalInfoType.MonstersNum), Stat(GameController.StatisticalInfoType.Coins), Stat(GameController.StatisticalInfoType.Points) });
        Assert.Equal("10", ScoreController.Instance.GetComponentInChildren<UILabel>().text);
        Assert.Equal("6.FruitFinish", LevelRun.StepUntilEnd(70f));
        Assert.Equal("0:00", FruitUIManager.Instance.TimeLabel.text);
    }
}

public class LevelRuleTests
{
    static int Stat(GameController.StatisticalInfoType type)
    {
        return GameController.Instance.StatisticalInfo[type.ToString()].Value;
    }

    // A truck dies twice: its gun (paid as a kill, the truck drives off) and then its carrier
    // (a destroyed car, back to the pool); the kill is paid once.
    [Fact]
    public void ATruckIsPaidOnceThoughItsGunAndItsCarrierDieApart()
    {
        LevelScene.Play("1", 1);
        MonsterInfo truck = LevelScene.Truck();
        truck.TakeDamageWithCarrier(60f, E_BodyPart.Body);
        Assert.False(truck.Transform.FindChildByName("AttackComponent").gameObject.activeSelf);
        truck.TakeDamageWithCarrier(150f, E_BodyPart.Truck);
        Assert.Equal(new[] { 1, 40, 20, 1 }, new[] { Stat(GameController.StatisticalInfoType.MonstersNum), Stat(GameController.StatisticalInfoType.Coins),
            Stat(GameController.StatisticalInfoType.EXP), Stat(GameController.StatisticalInfoType.DestroyedCars) });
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
        Assert.Equal(1, Stat(GameController.StatisticalInfoType.MonstersNum));
        Assert.False(game.AllLiveMonsters.ContainsKey(monster.gameObject));
    }
}
