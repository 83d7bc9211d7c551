/*
 * Switches the owner's hierarchy between physics and animation: enable true makes every child
 * Rigidbody non-kinematic and disables every Animator, false does the reverse, then the action
 * finishes.
 */
#pragma warning disable 108,114
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Physics)]
	public class EnableRigdoll : FsmStateAction
	{
		public FsmOwnerDefault Owner;
		
		public FsmBool enable;
		
		public override void OnEnter()
		{
			var go = Fsm.GetOwnerDefaultTarget(Owner);
			if(go != null)
			{
				Rigidbody[] rig = go.GetComponentsInChildren<Rigidbody>();
				// Both loops count down from the array length; the order does not change the
				// result.
				for(int i=rig.Length;i>0;)
				{
					--i;
					rig[i].isKinematic = !enable.Value;
					
				}
				Animator[] ani = go.GetComponentsInChildren<Animator>();
				for(int j=ani.Length;j>0;)
				{
					--j;
					ani[j].enabled = !enable.Value;
					
				}
			}
			Finish();
		}
	}
}
