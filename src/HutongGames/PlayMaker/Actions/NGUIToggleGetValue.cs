/*
 * Reads the UIToggle value from the chosen object into storeValue once on entering, then finishes.
 */
using Object = UnityEngine.Object;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("NGUI")]
	[Tooltip("Saves the value of a toggle to a variable")]
	public class NGUIToggleGetValue : FsmStateAction
	{
		[CheckForComponent(typeof(UIToggle))] [RequiredField]
		[Tooltip("NGUI toggle")]
		public FsmOwnerDefault NguiToggle;
		
		[RequiredField] [UIHint(UIHint.Variable)]
		[Tooltip("Variable to store the toggle's value")]
		public FsmBool storeValue;
		
		public override void Reset()
		{
			NguiToggle = null;
			storeValue = null;
		}
		
		public override void OnEnter()
		{
			DoGetToggle();
			Finish();
		}
		
		private void DoGetToggle()
		{
			// Null fields or an object without a UIToggle end the read early and leave storeValue
			// unchanged.
			if(NguiToggle == null || storeValue == null) return;
			// GetOwnerDefaultTarget gives the FSM's owner or the object picked in the field.
			var go = Fsm.GetOwnerDefaultTarget(NguiToggle);
			var toggle = go.GetComponent<UIToggle>();
			if(toggle == null) return;
			storeValue.Value = toggle.value;
		}
	}
}
