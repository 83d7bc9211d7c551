// Stand-in for PlayMaker's FsmStateAction (HutongGames.PlayMaker): the base of every action the FSM runs.
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class FsmStateAction
    {
        internal bool awoken;

        public Fsm Fsm { get; internal set; }
        public FsmState State { get; internal set; }
        public GameObject Owner { get { return Fsm == null ? null : Fsm.GameObject; } }
        public bool Enabled { get; set; }
        public bool Finished { get; internal set; }

        protected FsmStateAction() { Enabled = true; }

        // Editor default values; the runtime does not call it (a test may, before setting fields).
        public virtual void Reset() { }
        public virtual void Awake() { }
        public virtual void OnEnter() { }
        public virtual void OnUpdate() { }
        public virtual void OnLateUpdate() { }
        public virtual void OnFixedUpdate() { }
        public virtual void OnExit() { }
        public virtual string ErrorCheck() { return string.Empty; }

        public void Finish() { Finished = true; }

        public void LogWarning(string text) { Debug.LogWarning(Prefix() + text); }
        public void LogError(string text) { Debug.LogError(Prefix() + text); }

        string Prefix()
        {
            return string.Format("{0} : {1} : {2} : ", Fsm == null ? "" : Fsm.Name, State == null ? "" : State.Name, GetType().Name);
        }
    }
}
