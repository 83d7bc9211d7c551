/*
 * Polls each frame until the result experience bar is done, then grants exp to the player; the
 * show flag stops repeat calls, and the callback finishes the action.
 */
#pragma warning disable 108,114
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("GameOverShow")]
	public class GOSLevelUp : FsmStateAction
	{
		[UIHint(UIHint.FsmInt)]
		public FsmInt exp;
		
		bool show;
		
		public override void OnUpdate()
		{
			if(ResultExpBar.IsDone && !show)
			{
				show = true;
				GameManager.PlusPlayerExp(exp.Value,Finish);
			}
		}
	}
}
