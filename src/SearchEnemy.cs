/*
 * Picks an ally's target. Monsters on the Enemy layer within AttackRange are added to the ally's
 * lasting enemy list. The aim point becomes the chest of the highest-threat entry, or else stays
 * at the ally's own position.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;
#pragma warning disable 153
#pragma warning restore 168

[ActionCategory("FPS")]
public class SearchEnemy : FsmStateAction
{
	public FsmOwnerDefault gameObject;

	public FsmFloat AttackRange;
	public FsmVector3 TargetPosition;

	List<MonsterInfo> enemies;
	int length;

	public override void OnEnter()
	{
		GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
		if (go == null) return;

		TargetPosition.Value = go.transform.position;

		enemies = go.GetComponent<AllyInfo>().FindEnemiesList;
		Collider[] cols = Physics.OverlapSphere(go.transform.position, AttackRange.Value, 1 << vp_Layer.Enemy);
		MonsterInfo monsterInfo = null;
		length = cols.Length;
		int index = length;

		while (index > 0)
		{
			--index;
			// Each collider counts through its root object, which must be a key in
			// AllLiveMonsters.
			if (GameController.Instance.AllLiveMonsters.ContainsKey(cols[index].transform.root.gameObject))
			{
				monsterInfo = GameController.Instance.AllLiveMonsters[cols[index].transform.root.gameObject];
				if (monsterInfo != null && !enemies.Contains(monsterInfo))
				{
					enemies.Add(monsterInfo);
				}
			}
		}

		int maxIndex = 0;

		// The list keeps entries from earlier calls, and ties keep the earliest one. A dead winner
		// leaves TargetPosition at the ally's position.
		for (int i = 0; i < enemies.Count; ++i)
		{
			if (enemies[maxIndex].GetThreat() < enemies[i].GetThreat())
			{
				maxIndex = i;
			}
		}

		if (enemies.Count > 0 && !enemies[maxIndex].IsDead)
		{
			TargetPosition.Value = enemies[maxIndex].ChestPosition;
		}

		Finish();
	}
}
