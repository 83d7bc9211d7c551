/*
 * Plays ps together with its child particle systems on entering; it never calls Finish.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("ParticleSystem")]
	public class PlayParticleSystem : FsmStateAction
	{
		public ParticleSystem ps;

		public override void OnEnter()
		{
			ps.Play(true);
		}
	}
}
