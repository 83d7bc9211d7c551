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
}
