/*
 * Sets a new key on a UILocalize, taken from the localize field or else from the chosen object,
 * then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("NGUI")]
	public class UILocalizeSetKey : FsmStateAction
	{
		public FsmOwnerDefault localizeObject;
		public UILocalize localize;
		public FsmString key;
		
		public override void OnEnter()
		{
			UILocalize local = null;
			if(localize == null)
			{
				local = Fsm.GetOwnerDefaultTarget(localizeObject).GetComponent<UILocalize>();
			}
			else
			{
				local = localize;
			}
			if(local != null)
			{
				local.key = key.Value;
				// Turning the component off and on runs its OnEnable again, so it re-applies the
				// new key.
				local.enabled = false;
				local.enabled = true;
			}
			Finish();
		}
	}
}
