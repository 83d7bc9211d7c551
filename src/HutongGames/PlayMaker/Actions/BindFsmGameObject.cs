/*
 * Writes the GameObject that owns the running state machine into the chosen GameObject variable on
 * entering the state, then finishes at once.
 */
#pragma warning disable 108,114
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.StateMachine)]
	public class BindFsmGameObject : FsmStateAction
	{
		[UIHint(UIHint.Variable)]
		[RequiredField]
		public FsmGameObject storeFSMGameObject;
		
		public override void Reset()
		{
			storeFSMGameObject = null;
		}
		
		public override void OnEnter()
		{
			storeFSMGameObject.Value = Owner.gameObject;
			Finish();
		}
	}
}
