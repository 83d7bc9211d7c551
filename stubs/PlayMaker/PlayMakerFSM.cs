// Stand-in for PlayMaker's PlayMakerFSM component: runs its Fsm from the Unity lifecycle (Start, Update, LateUpdate, FixedUpdate, enable/disable).
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    Fsm fsm;
    bool restartPending;

    public Fsm Fsm
    {
        get
        {
            if (fsm == null) fsm = new Fsm { Owner = this };
            // Object.Instantiate copied the original's reference: this clone gets its own copy.
            else if (!ReferenceEquals(fsm.Owner, this)) fsm = FsmCopier.CopyFsm(fsm, this);
            return fsm;
        }
    }

    public string FsmName { get { return Fsm.Name; } set { Fsm.Name = value; } }
    public FsmVariables FsmVariables { get { return Fsm.Variables; } }
    public string ActiveStateName { get { return Fsm.ActiveStateName; } }

    public void SendEvent(string eventName) { Fsm.Event(eventName); }

    void Start() { if (!Fsm.Started) Fsm.Start(); }
    void Update() { Fsm.Update(); }
    void LateUpdate() { Fsm.LateUpdate(); }
    void FixedUpdate() { Fsm.FixedUpdate(); }

    // Disabling leaves the active state; enabling again starts over at the start state
    // (unless Fsm.RestartOnEnable is false: then the FSM just pauses).
    void OnDisable()
    {
        if (Fsm.Started && Fsm.RestartOnEnable)
        {
            Fsm.Stop();
            restartPending = true;
        }
    }

    void OnEnable()
    {
        if (!restartPending) return;
        restartPending = false;
        Fsm.Start();
    }
}
