/*
 * Stores integer1 % integer2 in storeResult and finishes. The C# remainder keeps the dividend's
 * sign, e.g. -7 % 3 gives -1; a zero integer2 throws DivideByZeroException.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Math)]
	public class IntRemainder : FsmStateAction
	{
		[RequiredField]
		public FsmInt integer1;
		
		[RequiredField]
		public FsmInt integer2;
		
		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmInt storeResult;


		public override void Reset()
		{
			integer1 = null;
			integer2 = null;
			storeResult = null;
		}

		public override void OnEnter()
		{
			storeResult.Value = integer1.Value % integer2.Value;
			Finish();
		}

	}
}
