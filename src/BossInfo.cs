/*
 * Boss damage lowers the main machine's CurrentHP and sends GetHurt, but only when monsterProp is
 * set, and it sets no dead flag.
 */
using UnityEngine;

using HutongGames.PlayMaker;

public class BossInfo : MonsterInfo {

	public override void TakeDamage (float damage)
	{
		if (monsterProp != null) {
			FsmFloat fsmHP = FSMMainCompo.Fsm.Variables.FindFsmFloat ("CurrentHP");
			fsmHP.Value -= damage;
			FSMMainCompo.SendEvent ("GetHurt");
		}
	}
}
