/*
 * Looks up key in the localization table into result, skipping the lookup when key is none, then
 * finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("NGUI")]
	public class LocalizationString : FsmStateAction
	{	
		public FsmString key;
		public FsmString result;
		
		public override void OnEnter()
		{
			if(!key.IsNone)
			{
				result.Value = Localization.Get(key.Value);
			}
			Finish();
		}
	}
}
