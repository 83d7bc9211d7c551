using System.Collections.Generic;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;

/// <summary>
/// The UI objects the scenes hold, built in code: screens with their UI host FSM, and objects
/// whose FSM runs a few actions.
/// </summary>
public static class UIScene
{
    public static GameObject Inactive(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        if (parent != null) go.transform.parent = parent;
        return go;
    }

    public static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go.AddComponent<T>();
    }

    public static PlayMakerFSM Fsm(GameObject go, string fsmName)
    {
        PlayMakerFSM fsm = go.AddComponent<PlayMakerFSM>();
        fsm.FsmName = fsmName;
        return fsm;
    }

    /// <summary>An active object whose FSM enters one state holding these actions on the next frame.</summary>
    public static PlayMakerFSM Run(string state, params FsmStateAction[] actions)
    {
        GameObject go = Inactive(state);
        PlayMakerFSM fsm = Fsm(go, state);
        fsm.Fsm.AddState(state, actions);
        go.SetActive(true);
        return fsm;
    }

    /// <summary>
    /// A screen: a panel with the UI host FSM (start, show, run, pause, hide, stop) that the
    /// UI_HOST events drive; its state changes are listed in states.
    /// </summary>
    public static GameObject Screen(string name, List<UIState> states)
    {
        GameObject go = Inactive(name);
        go.AddComponent<UIPanel>();
        go.AddComponent<UIStateChange>().OnStateChange += states.Add;
        Fsm f = Fsm(go, "UI_FSM_Host").Fsm;
        f.AddState("Idle", new UIInitialize()).AddTransition(FSMs.UiHostStart, "Start");
        f.AddState("Start", new UIStart()).AddTransition("FINISHED", "Show");
        f.AddState("Show", new UIShow()).AddTransition("FINISHED", "Running");
        f.AddState("Running", new UIRunning()).AddTransition(FSMs.UiHostPause, "Pause").AddTransition(FSMs.UiHostStop, "Hide");
        f.AddState("Pause", new UIPause()).AddTransition(FSMs.UiHostResume, "Running").AddTransition(FSMs.UiHostStop, "Hide");
        f.AddState("Hide", new UIHide()).AddTransition("FINISHED", "Stop");
        f.AddState("Stop", new UIStop()).AddTransition("FINISHED", "Idle");
        return go;
    }

    public static PlayMakerFSM Host(GameObject screen)
    {
        return ActionHelpers.GetGameObjectFsm(screen, "UI_FSM_Host");
    }

    /// <summary>
    /// A UI controller FSM (UI_Major, UI_Minor, ...): InitializeUI makes the screen ready as this
    /// type, then ActivateUI starts it with this tween until "返回" goes back.
    /// </summary>
    public static PlayMakerFSM Controller(UIType type, TweenType tween, GameObject screen)
    {
        GameObject go = Inactive("UI_" + type);
        PlayMakerFSM fsm = Fsm(go, "UI_" + type);
        FsmGameObject stored = fsm.FsmVariables.GetFsmGameObject("Screen");
        fsm.Fsm.AddState("Init", new InitializeUI { uiType = type, UIs = new[] { screen }, storeUIs = new[] { stored } }).AddTransition("FINISHED", "Show");
        fsm.Fsm.AddState("Show", new ActivateUI { uiGameObject = stored, tweenType = tween }).AddTransition("返回", "Back");
        fsm.Fsm.AddState("Back");
        go.SetActive(true);
        return fsm;
    }

    /// <summary>The top bar template: coin, diamond and stamina labels, the stamina grid, the exp bar and level.</summary>
    public static GameObject TopBar()
    {
        GameObject bar = Inactive("TopBar");
        UITopBar action = new UITopBar
        {
            Cash = Child<UILabel>(bar, "Cash").gameObject, Diamond = Child<UILabel>(bar, "Diamond").gameObject,
            Stamina = Child<UILabel>(bar, "Stamina").gameObject, StaminaProgress = Child<ProgressGrid>(bar, "Grid"),
            Exp = Child<UISlider>(bar, "Exp").gameObject, ExpLabel = new GameObject("ExpLabel"), LevelLabel = Child<UILabel>(bar, "Level"),
        };
        action.ExpLabel.transform.parent = bar.transform;
        ProgressGridTick tick = Child<ProgressGridTick>(action.StaminaProgress.gameObject, "Tick");
        tick.fillSprite = tick.gameObject.AddComponent<UISprite>();
        action.StaminaProgress.tickTemplate = tick;
        Fsm(bar, "TopBar").Fsm.AddState("Bar", action);
        return bar;
    }

    /// <summary>
    /// Drops the popups a test left queued (with no popup FSM the game still queues those
    /// without a callback), closing a shown one on a bare popup FSM.
    /// </summary>
    public static void ClearPopups()
    {
        FsmGameObject holder = FsmVariables.GlobalVariables.GetFsmGameObject("UI_FSM/Popup");
        GameObject before = holder.Value;
        holder.Value = new GameObject("UI_Popup");
        Fsm(holder.Value, "UI_Popup");
        UIPopup.KillAll();
        Object.Destroy(holder.Value);
        holder.Value = before;
    }
}
