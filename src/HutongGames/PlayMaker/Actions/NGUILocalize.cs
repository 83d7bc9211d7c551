/*
 * Sets the UILocalize value to the localized text for key, then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("NGUI")]
	public class NGUILocalize : FsmStateAction
	{
		public UILocalize localize;
		public string key;
		
		public override void OnEnter()
		{
			localize.value = Localization.Get(key);
			Finish();
		}
	}
}
