/*
 * Compares two material values by reference, stores the outcome in a bool variable and sends an
 * equal or not-equal event. OnEnter runs one comparison and finishes unless everyFrame is set.
 * With everyFrame set, OnUpdate repeats the comparison each frame while the state stays active.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Material)]
	public class CompareMaterial : FsmStateAction
	{
		[TitleAttribute("Material")]
		[Tooltip("A Material variable to compare.")]
		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmMaterial materialVariable;
		
		[RequiredField]
		[Tooltip("Compare the variable with this Material")]
		public FsmMaterial compareTo;
		
		[Tooltip("Send this event if Material are equal")]
		public FsmEvent equalEvent;
		
		[Tooltip("Send this event if Material are not equal")]
		public FsmEvent notEqualEvent;
		
		[Tooltip("Store the result of the check in a Bool Variable. (True if equal, false if not equal).")]
		[UIHint(UIHint.Variable)]
		public FsmBool storeResult;
		
		[Tooltip("Repeat every frame. Useful if you're waiting for a true or false result.")]
		public bool everyFrame;
		
		
		public override void Reset()
		{
			materialVariable = null;
			compareTo = null;
			equalEvent = null;
			notEqualEvent = null;
			storeResult = null;
			everyFrame = false;
		}

		public override void OnEnter()
		{
			DoMaterialCompare();
			
			// Leaving the action unfinished keeps OnUpdate running, so a later change to either
			// material is picked up.
			if (!everyFrame)
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			DoMaterialCompare();
		}		
		
		
		/// <summary>
		/// Compares the Material references. Two unset values count as equal.
		/// </summary>
		void DoMaterialCompare()
		{

			var result = materialVariable.Value == compareTo.Value;

			storeResult.Value = result;
			
			// At most one event fires per comparison; a null event for the outcome means only
			// storeResult changes.
			if (result && equalEvent != null)
			{
				Fsm.Event(equalEvent);
			}
			else if (!result && notEqualEvent != null)
			{
				Fsm.Event(notEqualEvent);
			}

		}
		
	}
}
