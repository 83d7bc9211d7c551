/*
 * Reports on AlliesController's ally slots. It fires DeadEvent as soon as any non-null ally is
 * dead, and also when no ally exists; otherwise it fires AliveEvent.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("Game")]
public class AllAlliesIsAlive : FsmStateAction
{
	public FsmEvent AliveEvent;
	public FsmEvent DeadEvent;

	public override void OnEnter()
	{
		var hasAlly = false;
		for (var i = AlliesController.Instance.AllAllies.Length - 1; i >= 0; i--)
		{
			var allAllies = AlliesController.Instance.AllAllies;
			if (allAllies[i] == null)
			{
				continue;
			}

			hasAlly = true;
			if (allAllies[i].IsDead)
			{
				Fsm.Event(DeadEvent);
				Finish();
				return;
			}
		}
		
		Fsm.Event(hasAlly ? AliveEvent : DeadEvent);
	}
}
