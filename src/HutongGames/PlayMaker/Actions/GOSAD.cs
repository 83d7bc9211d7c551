/*
 * A game-over-show step with an empty OnEnter; it never calls Finish itself.
 */
#pragma warning disable 108,114
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("GameOverShow")]
	public class GOSAD : FsmStateAction
	{
		public override void OnEnter()
		{
		}
	}
}
