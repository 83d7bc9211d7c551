/*
 * Runs at a monster's path point. It stores whether the monster is moving, then either re-runs the
 * attack FSM or sends FinishAttack back to the move FSM, and sets whether the mover orients to its
 * path.
 */
using HutongGames.PlayMaker;
using UnityEngine;
#pragma warning disable 153
#pragma warning restore 168

[ActionCategory("FPS")]
public class PointAttack : FsmStateAction
{
	public FsmOwnerDefault gameObject;
	public FsmBool isOrientToPath;
	public FsmBool isMoving;

	private FsmFloat currentCarrierHP;
	private FsmFloat currentHP;
	private PlayMakerFSM fsmAttackCompo;

	private MonsterInfo monsterInfo;

	public override void OnEnter()
	{
		monsterInfo = GameController.Instance.AllLiveMonsters[Owner];

		monsterInfo.IsMoving = isMoving.Value;

		fsmAttackCompo = monsterInfo.FSMAttackCompo;

		if (isMoving.Value)
		{
			if (monsterInfo.MonsterProp.MoveAttack == 1)
			{
				// Switching the component off and on re-runs the attack FSM.
				fsmAttackCompo.enabled = false;
				fsmAttackCompo.enabled = true;
			}
		}
		else
		{
			currentCarrierHP = monsterInfo.FSMMainCompo.Fsm.Variables.FindFsmFloat("CurrentCarrierHP");
			currentHP = monsterInfo.FSMMainCompo.Fsm.Variables.FindFsmFloat("CurrentHP");

			// A stopped monster whose own HP is gone while its carrier still has HP skips
			// attacking and goes back to moving.
			if (currentHP.Value <= 0f && currentCarrierHP.Value > 0f)
			{
				monsterInfo.FSMMoveCompo.SendEvent("FinishAttack");
			}
			else
			{
				fsmAttackCompo.enabled = false;
				fsmAttackCompo.enabled = true;
			}
		}

		// Path orientation is switched off only for move-attack monsters whose name does not start
		// with the truck model name.
		if ((monsterInfo.MonsterProp.MoveAttack == 1) && !Owner.name.StartsWith(GameController.Instance.SpecialModelName["Truck"]))
		{
			isOrientToPath.Value = false;
		}
		else
		{
			isOrientToPath.Value = true;
		}

		Finish();
	}
}
