/*
 * Turns a monster's stopped FSMs back on. A patrol or glide monster still in the glide list gets
 * KeepGlide on its main FSM. Otherwise the move FSM is enabled, and StartMove is sent if it sits
 * in the Nothing state. The attack FSM is enabled when the wave spawns at its attack position, or
 * for a truck whose move FSM is not in Walk.
 */
using HutongGames.PlayMaker;
using UnityEngine;
#pragma warning disable 153
#pragma warning restore 168

[ActionCategory("FPS")]
public class RestartFSMCompo : FsmStateAction
{
	[RequiredField]
	public FsmOwnerDefault gameObject;

	private MonsterInfo monsterInfo;
	private PlayMakerFSM fsmMainCompo;
	private PlayMakerFSM fsmMoveCompo;
	private PlayMakerFSM fsmAttackCompo;

	public override void OnEnter()
	{
		monsterInfo = GameController.Instance.AllLiveMonsters[Owner];
		fsmMainCompo = monsterInfo.FSMMainCompo;
		fsmMoveCompo = monsterInfo.FSMMoveCompo;
		fsmAttackCompo = monsterInfo.FSMAttackCompo;

		if (monsterInfo.InitMode == MonsterInfo.InitType.Patrol || monsterInfo.InitMode == MonsterInfo.InitType.Glide)
		{
			if (!fsmMoveCompo.enabled)
			{
				if (GameController.Instance.GlideMonsters.Contains(monsterInfo))
				{
					fsmMainCompo.SendEvent("KeepGlide");
				}
				else
				{
					fsmMoveCompo.enabled = true;
					if ("Nothing".Equals(fsmMoveCompo.Fsm.ActiveStateName))
					{
						fsmMoveCompo.SendEvent("StartMove");
					}
				}
			}
		}
		else
		{
			if (!fsmMoveCompo.enabled)
			{
				fsmMoveCompo.enabled = true;
			}
		}

		if (monsterInfo.MonsterWave.SpawnPosition.Equals(monsterInfo.MonsterWave.AttackPosition))
		{
			if (!fsmAttackCompo.enabled)
			{
				fsmAttackCompo.enabled = true;
			}
		}

		if (monsterInfo.MonsterProp.Model.Equals(GameController.Instance.SpecialModelName["Truck"]) && !"Walk".Equals(monsterInfo.FSMMoveCompo.ActiveStateName) && !fsmAttackCompo.enabled)
		{
			fsmAttackCompo.enabled = true;
		}

		Finish();
	}
}
