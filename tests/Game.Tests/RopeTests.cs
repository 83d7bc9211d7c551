using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;

public class RopeTests
{
    // Map2-5 ends with a rope hung at Spawn03: two soldiers slide down it, 2 s apart, to their
    // posts, leaving the glide list as they land; the rope then goes, and once the two are dead
    // the level is won.
    [Fact]
    public void ARopeLetsItsWaveSlideDownAndGoes()
    {
        GameController game = LevelScene.Play("2", 5);
        game.IsPlayerInvincible = true;
        ClearFirstWaves(game);
        MonsterInfo rope = null;
        Assert.True(FrameLoop.RunUntil(() => (rope = LevelScene.Live("rope").FirstOrDefault()) != null, 6f));
        Assert.True(FrameLoop.RunUntil(() => LevelScene.Live("monster04").Count == 2 && game.GlideMonsters.Count == 0, 20f));
        Assert.False(game.AllLiveMonsters.ContainsKey(rope.gameObject));
        Assert.Equal(new[] { "Attack01", "Attack02" }.Select(p => LevelRun.Points[p]), LevelScene.Live("monster04").Select(m => m.Transform.position).OrderBy(p => p.x));
        LevelScene.Live("monster04").ForEach(m => m.TakeDamage(1000f));
        Assert.Equal("5.VictoryCutScene", LevelRun.StepUntilEnd(5f));
    }

    // A helicopter may lower a rope at its post (GenerateRope): the rope hangs there, linked to
    // the helicopter both ways, and lets the helicopter's wave slide down; shot down, the
    // helicopter takes the rope and the one still sliding with it.
    [Fact]
    public void AHelicopterLowersARopeAndTakesItDownWhenShot()
    {
        MonsterInfo helicopter = RopeHelicopter();
        MonsterInfo rope = helicopter.RelatedMonster;
        Assert.Same(helicopter, rope.RelatedMonster);
        Assert.Equal(LevelRun.Points["Cross"], rope.Transform.position);
        GameController game = GameController.Instance;
        Assert.True(FrameLoop.RunUntil(() => LevelScene.Live("monster04").Count == 2 && game.GlideMonsters.Count == 1, 15f));
        helicopter.TakeDamage(1000f);
        FrameLoop.Step();
        Assert.False(rope);
        Assert.Single(LevelScene.Live("monster04"));
    }

    // Hurt but not down, the helicopter flies its round again: back at its post it lowers no
    // second rope and goes on to its drop state.
    [Fact]
    public void AHurtHelicopterLowersNoSecondRope()
    {
        MonsterInfo helicopter = RopeHelicopter();
        MonsterInfo rope = helicopter.RelatedMonster;
        helicopter.TakeDamage(10f);
        FrameLoop.Run(2f);
        Assert.Equal("Drop", helicopter.FSMMoveCompo.ActiveStateName);
        Assert.Same(rope, helicopter.RelatedMonster);
        Assert.Single(Object.FindObjectsOfType<MonsterInfo>(), m => m.name.StartsWith("rope"));
    }

    // Map2-7's helicopter drops both paratroopers though a frame runs long between them; sent
    // again by a later wave when the pool comes round to it, it drops that wave's two too.
    [Fact]
    public void AHelicopterDropsEveryGliderOfEachWaveItBrings()
    {
        GameController game = LevelScene.Play("2", 7);
        game.IsPlayerInvincible = true;
        ClearFirstWaves(game);
        MonsterInfo helicopter = null;
        Assert.True(FrameLoop.RunUntil(() => (helicopter = LevelScene.Live("monster99").FirstOrDefault()) != null, 6f));
        Assert.True(FrameLoop.RunUntil(() => LevelScene.Live("monster04").Count == 1, 15f));
        LevelScene.LongFrame(2.5f);
        Assert.True(FrameLoop.RunUntil(() => LevelScene.Live("monster04").Count == 2, 0.2f));
        Assert.True(FrameLoop.RunUntil(() => !helicopter.gameObject.activeSelf, 15f));
        PathologicalGames.SpawnPool pool = PathologicalGames.PoolManager.Pools[GlobalKeys.POOL_MONSTERS];
        Transform again;
        while ((again = pool.Spawn("monster99", LevelRun.Points["Spawn03"], Quaternion.identity)) != helicopter.transform) pool.Despawn(again);
        helicopter.FSMMainCompo.enabled = false;
        game.AllLiveMonsters.Add(helicopter.gameObject, helicopter);
        helicopter.CurrentWaveData = DatabaseManager.GetManyByTable<MonsterWaves>("2", "7", "0", "MonsterWaves").Where(w => w.WaveID == 3).ToArray();
        helicopter.FSMMainCompo.enabled = true;
        Assert.True(FrameLoop.RunUntil(() => LevelScene.Live("monster04").Count == 4, 20f));
    }

    // Map2-3 holds a hostage at Cross: no one's target, it holds no wave back, and a hit only
    // tells its Main FSM it was hurt.
    [Fact]
    public void AHostageStandsOutsideTheFightAndOnlyFeelsAHit()
    {
        GameController game = LevelScene.Play("2", 3);
        FrameLoop.Step();
        HostageInfo hostage = Object.FindObjectsOfType<HostageInfo>().Single(h => h.gameObject.activeInHierarchy);
        Assert.Equal(LevelRun.Points["Cross"], hostage.transform.position);
        Assert.True(game.OpenFire);
        Assert.Equal(0, game.AllLiveMonsterCount);
        Assert.DoesNotContain(hostage, MonsterInfo.Monsters);
        hostage.TakeDamage(50f);
        Assert.Equal("Hurt", hostage.FSMMainCompo.ActiveStateName);
        Assert.True(FrameLoop.RunUntil(() => game.AllLiveMonsterCount == 2, 5.5f));
    }

    static void ClearFirstWaves(GameController game)
    {
        foreach (int wave in new[] { 2, 1 })
        {
            Assert.True(FrameLoop.RunUntil(() => game.AllLiveMonsterCount == wave, 6f));
            game.AllLiveMonsters.Values.ToList().ForEach(m => m.TakeDamage(1000f));
        }
    }

    // Map2-7 played to its helicopter, which lowers a rope at its post (the rope has taken its place).
    static MonsterInfo RopeHelicopter()
    {
        World.Start();
        GameController game = LevelRun.Start(GameMapDataBase.Instance.chapterMaps.GetMap(2, 7, 0), fitPrefab: RopeInsteadOfGliding);
        game.IsPlayerInvincible = true;
        ClearFirstWaves(game);
        MonsterInfo helicopter = null;
        Assert.True(FrameLoop.RunUntil(() => (helicopter = LevelScene.Live("monster99").FirstOrDefault()) != null, 6f));
        Assert.True(FrameLoop.RunUntil(() => helicopter.RelatedMonster != null, 10f));
        FrameLoop.Step();
        return helicopter;
    }

    // At its post the helicopter lowers a rope in a state of its own; its drop state then drops
    // no gliders, and stays 8 s.
    static void RopeInsteadOfGliding(GameObject prefab)
    {
        if (prefab.name != "monster99") return;
        Fsm move = prefab.GetComponents<PlayMakerFSM>().Single(f => f.FsmName == LevelRun.MoveFsm).Fsm;
        move.States.Single(s => s.Name == "Fly").Transitions[0] = new FsmTransition("FINISHED", "Rope");
        move.AddState("Rope", new GenerateRope()).AddTransition("FINISHED", "Drop");
        FsmState drop = move.States.Single(s => s.Name == "Drop");
        drop.Actions[1] = new HutongGames.PlayMaker.Actions.TimeManagerWait { time = 8f, finishEvent = FsmEvent.GetFsmEvent("DROPPED") };
        drop.Actions.RemoveAt(2);
    }
}
