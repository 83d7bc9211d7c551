// Stand-in for PlayMaker's stock actions (HutongGames.PlayMaker.Actions) that compare a float or int, switch on a string and send an event to an FSM.

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>Scene-graph glue (PlayMaker's stock compare): sends yes when value &lt;= limit, else no.</summary>
    public class FloatAtMost : FsmStateAction
    {
        public FsmFloat value;
        public float limit;
        public string yes, no;
        public override void OnEnter() { Fsm.Event(value.Value <= limit ? yes : no); Finish(); }
    }

    public class IntAtMost : FsmStateAction
    {
        public FsmInt value;
        public int limit;
        public string yes, no;
        public override void OnEnter() { Fsm.Event(value.Value <= limit ? yes : no); Finish(); }
    }

    /// <summary>Scene-graph glue (PlayMaker's stock string switch): sends the value as the event.</summary>
    public class SendValue : FsmStateAction
    {
        public FsmString value;
        public override void OnEnter() { Fsm.Event(value.Value); Finish(); }
    }

    /// <summary>Scene-graph glue (PlayMaker's stock send-event): sends an event to another FSM of the owner.</summary>
    public class SendToFsm : FsmStateAction
    {
        public string fsmName, eventName;
        public override void OnEnter() { Fsm.SendEventToFsmOnGameObject(Owner, fsmName, eventName); Finish(); }
    }
}
