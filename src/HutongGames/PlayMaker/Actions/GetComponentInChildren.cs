/*
 * PlayMaker action that searches the owner target and its children for a component of the
 * storeComponent variable's Object Type and stores it, once on entry or every frame.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.ScriptControl)]
	public class GetComponentInChildren : FsmStateAction
	{
		public FsmOwnerDefault gameObject;

		[UIHint(UIHint.Variable)]
		[Tooltip("Store the component in an Object variable.\n" +
				 "NOTE: Set theObject variable's Object Type to get a component of that type. E.g., set Object Type to UnityEngine.AudioListener to get the AudioListener component on the camera.")]
		public FsmObject storeComponent;

		[Tooltip("Repeat every frame.")]
		public bool everyFrame;

		public override void Reset()
		{
			gameObject = null;
			storeComponent = null;
			everyFrame = false;
		}

		public override void OnEnter()
		{
			DoGetComponent();

			if (!everyFrame)
				Finish();
		}

		public override void OnUpdate()
		{
			DoGetComponent();
		}

		void DoGetComponent()
		{
			if (storeComponent == null)
			{
				return;
			}

			var go = Fsm.GetOwnerDefaultTarget(gameObject);
			if (go == null)
			{
				return;
			}

			// Unity checks the target itself before its children and returns null when nothing
			// matches, overwriting any earlier value.
			storeComponent.Value = go.GetComponentInChildren(storeComponent.ObjectType);
		}
	}
}
