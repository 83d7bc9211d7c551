/*
 * Decides whether a monster ends its attack phase. When its wave has more than one attack
 * position, the move FSM gets FinishAttack, unless the monster attacks while moving (MoveAttack 1)
 * and is already moving.
 */
using HutongGames.PlayMaker;
using UnityEngine;
#pragma warning disable 153
#pragma warning restore 168

[ActionCategory("FPS")]
public class PerformMove : FsmStateAction
{
	public FsmOwnerDefault gameObject;

	private MonsterInfo monsterInfo;

	public override void OnEnter()
	{
		GameObject go = gameObject.OwnerOption == OwnerDefaultOption.UseOwner ? Owner : gameObject.GameObject.Value;
		if (go == null)
		{
			return;
		}

		// Falls back to the parent object when the owner is a child of the registered monster.
		if (GameController.Instance.AllLiveMonsters.ContainsKey(go))
		{
			monsterInfo = GameController.Instance.AllLiveMonsters[go];
		}
		else
		{
			monsterInfo = GameController.Instance.AllLiveMonsters[go.transform.parent.gameObject];
		}


		if (monsterInfo.MonsterWave.AttackPositions.Length > 1)
		{
			if (monsterInfo.MonsterProp.MoveAttack == 1)
			{
				if (!monsterInfo.IsMoving)
				{
					monsterInfo.FSMMoveCompo.SendEvent("FinishAttack");
				}
			}
			else
			{
				monsterInfo.FSMMoveCompo.SendEvent("FinishAttack");
			}
		}

		Finish();
	}
}
