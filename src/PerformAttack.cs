/*
 * Makes the chosen object fire one attack from 1.5 units above its position toward the FSM target,
 * then takes one from the shared bullet counter. The attacker is found as an AllyInfo component,
 * then as a live monster keyed by the object, and last as the monster keyed by the object's
 * parent.
 */
using HutongGames.PlayMaker;
using UnityEngine;
#pragma warning disable 153
#pragma warning restore 168

[ActionCategory("FPS")]
public class PerformAttack : FsmStateAction
{
	public FsmOwnerDefault gameObject;
	public FsmVector3 targetPosition;
	public FsmInt bullets;

	AllyInfo allyInfo;
	MonsterInfo monsterInfo;
	MonsterInfo parentMonsterInfo;
	Vector3 attackOrigin;

	public override void OnEnter()
	{
		GameObject go = gameObject.OwnerOption == OwnerDefaultOption.UseOwner ? Owner : gameObject.GameObject.Value;
		if (go == null)
		{
			return;
		}

		attackOrigin = go.transform.position + new Vector3(0, 1.5f, 0);
		allyInfo = go.GetComponent<AllyInfo>();

		if (allyInfo != null)
		{
			allyInfo.Attack(attackOrigin, targetPosition.Value);
		}
		else if (GameController.Instance.AllLiveMonsters.ContainsKey(go))
		{
			monsterInfo = GameController.Instance.AllLiveMonsters[go];
			monsterInfo.Attack(attackOrigin, targetPosition.Value);
		}
		else
		{
			// Here the object itself is not registered, so its parent must be a key in
			// AllLiveMonsters or the lookup throws.
			parentMonsterInfo = GameController.Instance.AllLiveMonsters[go.transform.parent.gameObject];
			parentMonsterInfo.Attack(attackOrigin, targetPosition.Value);
		}

		bullets.Value -= 1;
		Finish();
	}
}
