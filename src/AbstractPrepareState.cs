/*
 * Base FSM action for prepare-screen states. While the state is active, it listens to the parent
 * UIStateChange and calls the overridable refresh whenever the UI reports AWAKE. Model reads and
 * writes the FSM's local "Model" variable.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("UI/PrepareState")]
public abstract class AbstractPrepareState:FsmStateAction
{
    public UILabel lblName;

    /// <summary>
    /// Looked up again on every access instead of being cached.
    /// </summary>
    protected UIStateChange uisc
    {
        get { return Fsm.GameObject.GetComponentInParent<UIStateChange>(); }
    }

    protected GameObject Model
    {
        get { return Fsm.Variables.GetFsmGameObject("Model").Value; }
        set { Fsm.Variables.GetFsmGameObject("Model").Value = value; }
    }

    protected abstract ItemTypes type { get; }

    public override void OnEnter()
    {
        if (uisc)
        {
            uisc.OnStateChange += OnStateChange;
        }
    }

    public override void OnExit()
    {
        if (uisc)
        {
            uisc.OnStateChange -= OnStateChange;
        }
    }

    private void OnStateChange(UIState state)
    {
        if (state == UIState.AWAKE)
        {
            refresh();
        }
    }

    protected virtual void refresh()
    {
        
    }
}
