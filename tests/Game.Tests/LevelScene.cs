using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// The level tests' part of a level scene (the rest is host/LevelRun, which the host plays too):
/// start a map of the game data, find its live monsters, and a truck, which the data has none of.
/// </summary>
public static class LevelScene
{
    /// <summary>A fresh world with the map started as after LoadGame (a story chapter "1", ... or a fruit chapter "fruit1", ...).</summary>
    public static GameController Play(string chapter, int level)
    {
        World.Start();
        LevelRun.Start(LevelRun.Maps(chapter).GetMap(int.Parse(chapter.Replace("fruit", "")), level, 0));
        return GameController.Instance;
    }

    public static List<MonsterInfo> Live(string model)
    {
        return GameController.Instance.AllLiveMonsters.Values.Where(m => m.name == model).ToList();
    }

    public static int Stat(GameController.StatisticalInfoType type)
    {
        return GameController.Instance.StatisticalInfo[type.ToString()].Value;
    }

    /// <summary>A fruit (fruit0 is a bird) or star box from the monster pool, as a thrower throws it, ready to be shot.</summary>
    public static ObjectDamageHandler Throw(string prefab)
    {
        Transform fruit = PathologicalGames.PoolManager.Pools[GlobalKeys.POOL_MONSTERS].Spawn(Resources.Load<GameObject>("Prefabs/" + prefab).transform, LevelRun.Points["Cross"], Quaternion.identity);
        return fruit.GetComponent<ObjectDamageHandler>();
    }

    /// <summary>One frame that runs long (a hitch, as on a slow device), the frames after it as before.</summary>
    public static void LongFrame(float seconds)
    {
        float step = FrameLoop.step;
        FrameLoop.step = seconds;
        try { FrameLoop.Step(); }
        finally { FrameLoop.step = step; }
    }

    public static PlayerDamageHandler PlayerHealth { get { return FPSEventHandler.PlayerEventHandler.GetComponent<PlayerDamageHandler>(); } }

    /// <summary>
    /// A truck (the carrier model "monster98") with its gun part "AttackComponent", spawned and
    /// registered as a wave's monster is: its Main FSM runs ProcessOnDead on every GetHurt once a
    /// part is down, as its death state does.
    /// </summary>
    public static MonsterInfo Truck()
    {
        GameObject prefab = LevelRun.Prefab("monster98", typeof(MonsterInfo));
        new GameObject("AttackComponent").transform.parent = prefab.transform;
        PlayMakerFSM main = prefab.AddComponent<PlayMakerFSM>();
        main.FsmName = "Truck Main";
        FsmFloat hp = main.Fsm.Variables.GetFsmFloat("CurrentHP"), carrier = main.Fsm.Variables.GetFsmFloat("CurrentCarrierHP");
        main.Fsm.AddState("Init", new MonsterMainInit { CurrentHP = hp, CurrentCarrierHP = carrier }).AddTransition("FINISHED", "Driving");
        main.Fsm.AddState("Driving").AddTransition("GetHurt", "Hurt");
        main.Fsm.AddState("Hurt", new HutongGames.PlayMaker.Actions.FloatAtMost { value = hp, limit = 0f, yes = "DOWN" }).AddTransition("DOWN", "Down").AddTransition("FINISHED", "Driving");
        main.Fsm.AddState("Down", new ProcessOnDead { currentHP = hp, currentCarrierHP = carrier }).AddTransition("GetHurt", "Down");
        main.Fsm.AddState("Gone");
        prefab.AddComponent<PlayMakerFSM>().FsmName = "Truck Move";
        Resources.Register("Prefabs/monster98", prefab);
        GameController.Instance.CreateMonsterPrefabPool("monster98");
        Transform truck = PathologicalGames.PoolManager.Pools[GlobalKeys.POOL_MONSTERS].Spawn("monster98", LevelRun.Points["Spawn03"], Quaternion.identity);
        truck.name = "monster98";
        MonsterInfo info = truck.GetComponent<MonsterInfo>();
        GameController.Instance.AllLiveMonsters.Add(truck.gameObject, info);
        info.MonsterProp = new MonsterProps { Model = "monster98", HP = "100,50", Coins = 40, EXP = 20 };
        info.MonsterWave = new MonsterWaves { SpawnPosition = "Spawn03", AttackPosition = "Attack03" };
        FrameLoop.Step();
        return info;
    }
}
