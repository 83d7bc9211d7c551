/*
 * On entering, calls GameManager.SetTrial(null) and, when the current map is a trial level, sets
 * trialTag and sends trialEvent, then finishes; NextLevel reuses CheckTrial.
 */
#pragma warning disable 108,114
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Game")]
	public class PlayAgain : FsmStateAction
	{
		[ActionSection("Trial Check")]
		[UIHint(UIHint.Variable)]
		public FsmEvent trialEvent;
		[UIHint(UIHint.Variable)]
		public FsmBool trialTag;
		
		public override void OnEnter()
		{
			CheckTrial();
			Finish();
		}
		
		protected void CheckTrial()
		{
			GameManager.SetTrial(null);
			if(GameManager.CurrentPlayingGameMap.LevelMode == LevelMode.Trial)
			{
				trialTag.Value = true;
				Fsm.Event(trialEvent);
			}
		}
	}
}
