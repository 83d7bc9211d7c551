// Stand-in for PlayMaker's Fsm, FsmState and FsmTransition (HutongGames.PlayMaker): a small working state machine.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public class FsmTransition
    {
        public string EventName { get; private set; }
        public string ToState { get; private set; }
        public FsmTransition(string eventName, string toState) { EventName = eventName; ToState = toState; }
    }

    public class FsmState
    {
        public string Name { get; private set; }
        public Fsm Fsm { get; private set; }
        public List<FsmStateAction> Actions { get; private set; }
        public List<FsmTransition> Transitions { get; private set; }
        // The action being run, or the last one run.
        public FsmStateAction ActiveAction { get; internal set; }
        internal bool finishSent;

        public FsmState(Fsm fsm, string name)
        {
            Fsm = fsm; Name = name;
            Actions = new List<FsmStateAction>();
            Transitions = new List<FsmTransition>();
        }

        // Stand-in: on eventName go to the state named toState.
        public FsmState AddTransition(string eventName, string toState)
        {
            Transitions.Add(new FsmTransition(eventName, toState));
            return this;
        }
    }

    public class Fsm
    {
        const int MaxNesting = 200;

        public string Name { get; set; }
        public string StartState { get; set; }
        public bool RestartOnEnable { get; set; }
        public List<FsmState> States { get; private set; }
        public List<FsmTransition> GlobalTransitions { get; private set; }
        public FsmVariables Variables { get; internal set; }
        public PlayMakerFSM Owner { get; internal set; }
        public GameObject GameObject { get { return Owner == null ? null : Owner.gameObject; } }
        public FsmState ActiveState { get; private set; }
        public string ActiveStateName { get { return ActiveState == null ? "" : ActiveState.Name; } }
        public FsmTransition LastTransition { get; private set; }
        public bool Started { get; private set; }
        public bool Finished { get; private set; }
        public bool Active { get { return Started && !Finished && ActiveState != null && OwnerLive; } }

        int switches;   // bumped on every state change, so a running action loop sees that its state was left
        int nesting;
        bool exiting;

        public Fsm()
        {
            Name = "FSM";
            RestartOnEnable = true;
            States = new List<FsmState>();
            GlobalTransitions = new List<FsmTransition>();
            Variables = new FsmVariables();
        }

        bool OwnerLive { get { return Owner == null || (Owner.enabled && Owner.gameObject.activeInHierarchy); } }

        // Stand-in: adds a state holding these actions; the first state added is the start state unless StartState is set.
        public FsmState AddState(string name, params FsmStateAction[] actions)
        {
            FsmState state = new FsmState(this, name);
            foreach (FsmStateAction a in actions)
            {
                a.Fsm = this; a.State = state;
                state.Actions.Add(a);
            }
            States.Add(state);
            if (StartState == null) StartState = name;
            return state;
        }

        // Stand-in: on eventName, from any state, go to toState.
        public Fsm AddGlobalTransition(string eventName, string toState)
        {
            GlobalTransitions.Add(new FsmTransition(eventName, toState));
            return this;
        }

        FsmState FindState(string name) { return States.Find(s => s.Name == name); }

        public void Start()
        {
            if (Started) return;
            Started = true; Finished = false;
            foreach (FsmState s in States)
                foreach (FsmStateAction a in s.Actions) Prepare(a, s);
            FsmState first = FindState(StartState) ?? (States.Count > 0 ? States[0] : null);
            if (first != null) SwitchState(first);
        }

        // Leaves the active state (OnExit) and stops; Start() begins again at the start state.
        public void Stop()
        {
            if (ActiveState != null) ExitState(ActiveState);
            ActiveState = null;
            switches++;
            Started = false; Finished = true;
        }

        public void Update() { Tick(0); }
        /// <summary>
        /// Here every enabled, unfinished action gets OnLateUpdate and OnFixedUpdate on each call
        /// with no opt-in, whereas PlayMaker calls them only when an action of the FSM has asked
        /// for them.
        /// </summary>
        public void LateUpdate() { Tick(1); }
        public void FixedUpdate() { Tick(2); }

        void Tick(int kind)
        {
            if (!Active) return;
            FsmState state = ActiveState;
            int id = switches;
            foreach (FsmStateAction a in state.Actions.ToArray())
            {
                if (!a.Enabled || a.Finished) continue;
                state.ActiveAction = a;
                if (kind == 0) a.OnUpdate(); else if (kind == 1) a.OnLateUpdate(); else a.OnFixedUpdate();
                if (id != switches) return;
            }
            CheckFinished(state, id);
        }

        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent != null) Event(fsmEvent.Name);
        }

        public void Event(string eventName)
        {
            if (string.IsNullOrEmpty(eventName) || exiting || !OwnerLive) return;
            if (!Started && !Finished && Owner != null) Start();   // an event before the first frame starts the FSM
            FsmState state = ActiveState;
            if (state == null) return;
            FsmTransition t = GlobalTransitions.Find(x => x.EventName == eventName)
                ?? state.Transitions.Find(x => x.EventName == eventName);
            if (t == null) return;
            FsmState to = FindState(t.ToState);
            if (to == null)
            {
                Debug.LogError(string.Format("Fsm {0}: no state '{1}' for event {2}", Name, t.ToState, eventName));
                return;
            }
            LastTransition = t;
            SwitchState(to);
        }

        public void Event(FsmEventTarget eventTarget, string eventName)
        {
            if (eventTarget == null || eventTarget.target == FsmEventTarget.EventTarget.Self)
            {
                Event(eventName);
                return;
            }
            GameObject go = GetOwnerDefaultTarget(eventTarget.gameObject);
            if (go == null) return;
            bool children = eventTarget.sendToChildren != null && eventTarget.sendToChildren.Value;
            PlayMakerFSM[] targets = children ? go.GetComponentsInChildren<PlayMakerFSM>() : go.GetComponents<PlayMakerFSM>();
            foreach (PlayMakerFSM f in targets) f.Fsm.Event(eventName);
        }

        public void SendEventToFsmOnGameObject(GameObject gameObject, string fsmName, string eventName)
        {
            if (gameObject == null) return;
            foreach (PlayMakerFSM f in gameObject.GetComponents<PlayMakerFSM>())
                if (f.FsmName == fsmName) f.Fsm.Event(eventName);
        }

        public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
        {
            if (ownerDefault == null) return null;
            return ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner ? GameObject : ownerDefault.GameObject.Value;
        }

        public FsmFloat GetFsmFloat(string name) { return Variables.GetFsmFloat(name); }

        void SwitchState(FsmState to)
        {
            if (nesting >= MaxNesting)
            {
                Debug.LogError(string.Format("Fsm {0}: too many transitions in one go (loop?) at state {1}", Name, to.Name));
                return;
            }
            nesting++;
            try
            {
                if (ActiveState != null) ExitState(ActiveState);
                ActiveState = to;
                switches++;
                EnterState(to);
            }
            finally { nesting--; }
        }

        void EnterState(FsmState state)
        {
            int id = switches;
            state.finishSent = false;
            foreach (FsmStateAction a in state.Actions)
            {
                Prepare(a, state);
                a.Finished = !a.Enabled;
            }
            foreach (FsmStateAction a in state.Actions.ToArray())
            {
                if (!a.Enabled) continue;
                state.ActiveAction = a;
                a.OnEnter();
                if (id != switches) return;
            }
            CheckFinished(state, id);
        }

        void ExitState(FsmState state)
        {
            exiting = true;
            try
            {
                foreach (FsmStateAction a in state.Actions.ToArray())
                {
                    if (!a.Enabled) continue;
                    state.ActiveAction = a;
                    a.OnExit();
                }
            }
            finally { exiting = false; }
        }

        // When every action of the state has finished, FINISHED is sent once.
        void CheckFinished(FsmState state, int id)
        {
            if (state.finishSent || id != switches) return;
            foreach (FsmStateAction a in state.Actions)
                if (!a.Finished) return;
            state.finishSent = true;
            Event(FsmEvent.Finished);
        }

        // First use of an action: bind it, give its blank Fsm* fields an empty value (as Unity's
        // serializer does for the real scenes), then Awake.
        void Prepare(FsmStateAction a, FsmState state)
        {
            a.Fsm = this; a.State = state;
            if (a.awoken) return;
            a.awoken = true;
            foreach (FieldInfo f in a.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.IsInitOnly || f.GetValue(a) != null) continue;
                Type t = f.FieldType;
                if (t.IsArray && Blankable(t.GetElementType())) f.SetValue(a, Array.CreateInstance(t.GetElementType(), 0));
                else if (Blankable(t)) f.SetValue(a, Activator.CreateInstance(t));
            }
            a.Awake();
        }

        static bool Blankable(Type t)
        {
            return !t.IsAbstract && (typeof(NamedVariable).IsAssignableFrom(t) || t == typeof(FsmOwnerDefault)
                || t == typeof(FsmEventTarget) || t == typeof(FsmVar));
        }
    }
}
