/*
 * Writes newValue into the UIToggle on the chosen object once on entering, then finishes.
 */
using Object = UnityEngine.Object;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[Tooltip("Sets the value of the toggle")]
	[ActionCategory("NGUI")]
	public class NGUIToggleSetValue : FsmStateAction
	{
		[CheckForComponent(typeof(UIToggle))] [RequiredField]
		[Tooltip("NGUI toggle")]
		public FsmOwnerDefault NguiToggle;
		
		[Tooltip("New toggle value")]
		[RequiredField]
		public FsmBool newValue;
		
		public override void Reset()
		{
			NguiToggle = null;
			newValue = null;
		}
		
		public override void OnEnter()
		{
			DoSetToggle();
			Finish();
		}
		
		private void DoSetToggle()
		{
			// Null fields or an object without a UIToggle end the call early with the toggle
			// unchanged.
			if(NguiToggle == null || newValue == null) return;
			// GetOwnerDefaultTarget gives the FSM's owner or the object picked in the field.
			var go = Fsm.GetOwnerDefaultTarget(NguiToggle);
			var toggle = go.GetComponent<UIToggle>();
			if(toggle == null) return;
			toggle.value = newValue.Value;
		}
	}
}
