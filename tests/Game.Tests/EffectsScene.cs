using System;
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// The few objects the effects, timers and FSM-action tests need, built as a scene would hold them.
/// </summary>
public static class EffectsScene
{
    // A scene object made inactive, filled in, then activated, so Awake sees the values.
    public static T Make<T>(string name, Action<T> setup = null, params Type[] with) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        foreach (Type t in with) go.AddComponent(t);
        T c = go.AddComponent<T>();
        if (setup != null) setup(c);
        go.SetActive(true);
        return c;
    }

    // An FSM on go whose first state runs these actions, then goes to "Done" on FINISHED.
    public static PlayMakerFSM Fsm(GameObject go, string fsmName, params FsmStateAction[] actions)
    {
        PlayMakerFSM fsm = go.AddComponent<PlayMakerFSM>();
        fsm.FsmName = fsmName;
        fsm.Fsm.AddState("Run", actions).AddTransition("FINISHED", "Done");
        fsm.Fsm.AddState("Done");
        return fsm;
    }

    // Runs the actions in a new FSM for one frame.
    public static PlayMakerFSM Run(params FsmStateAction[] actions)
    {
        PlayMakerFSM fsm = Fsm(new GameObject("FSM"), "FSM", actions);
        FrameLoop.Step();
        return fsm;
    }

    // A variable picked as "None" in the editor.
    public static T None<T>() where T : NamedVariable, new() { return new T { UseVariable = true }; }

    // The player as a level (Map1-2) holds it: its event handler, damage handler, weapon handler
    // and two guns, beside the level's allies controller.
    public static FPSEventHandler Player()
    {
        GameManager.CurrentPlayingGameMap = GameMapDataBase.Instance.chapterMaps.GetMap(1, 2, 0);
        new GameObject("Allies", typeof(AlliesController));
        GameObject go = new GameObject("Player");
        go.SetActive(false);
        FPSEventHandler player = go.AddComponent<FPSEventHandler>();
        go.AddComponent<PlayerDamageHandler>();
        go.AddComponent<FPSWeaponHandler>();
        for (int i = 1; i <= 2; i++) new GameObject(i + "Gun", typeof(vp_FPWeapon)).transform.parent = go.transform;
        go.SetActive(true);
        return player;
    }

    // Map1-2 as its scene holds it: the player, the GameController with the player's target and
    // the path points, and the monster01 prefab with its Main, Move and Attack FSMs. Its wave 0
    // monster stands at Patrol01 after the first frame.
    public static GameController Level()
    {
        Player();
        GameObject monster = GameObject.CreatePrefab("monster01");
        monster.AddComponent<MonsterInfo>();
        foreach (string fsm in new[] { "MonsterMain", "MonsterMove", "MonsterAttack" })
        {
            PlayMakerFSM f = monster.AddComponent<PlayMakerFSM>();
            f.FsmName = fsm;
            f.Fsm.AddState("Nothing").AddTransition("StartMove", "Walk");
            f.Fsm.AddState("Walk");
        }
        Resources.Register("Prefabs/monster01", monster);
        GameObject level = new GameObject("GameController");
        level.SetActive(false);
        new GameObject("Target1-2-0").transform.parent = level.transform;
        Transform points = new GameObject("PathFinder").transform;
        points.parent = level.transform;
        foreach (string p in new[] { "Patrol01", "Patrol02", "Spawn01", "Spawn02", "Spawn03", "Attack01", "Attack02", "Attack03" })
            new GameObject(p).transform.parent = points;
        GameController controller = level.AddComponent<GameController>();
        level.SetActive(true);
        FrameLoop.Step();
        return controller;
    }
}
