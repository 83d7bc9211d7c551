/*
 * Chooses where a monster shoots. A weighted roll picks ally 0, ally 1 or the Target point, where
 * each live ally gets 20 percent and the rest goes to Target. A second roll against the hit rate,
 * which falls with distance in attack mode 0, picks a chest-height hit offset or one of four miss
 * offsets.
 */
using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;
#pragma warning disable 153
#pragma warning restore 168

[ActionCategory("FPS")]
public class SelectTarget : FsmStateAction
{
	public FsmOwnerDefault gameObject;

	public FsmVector3 targetPosition;

	private float ally01Probs = 20f;
	/// <summary>
	/// 1 means alive and 0 dead; it multiplies the odds.
	/// </summary>
	private int ally01Alive = 1;

	private float ally02Probs = 20f;
	private int ally02Alive = 1;

	private MonsterInfo monsterInfo;
	private Transform transform;

	private Vector3 targetPoint;
	private Vector3 offset;
	private float hitRate;

	public override void OnEnter()
	{
		GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);

		if (GameController.Instance.AllLiveMonsters.ContainsKey(go))
		{
			monsterInfo = GameController.Instance.AllLiveMonsters[go];
		}
		else
		{
			monsterInfo = GameController.Instance.AllLiveMonsters[go.transform.parent.gameObject];
		}

		transform = monsterInfo.Transform;

		var allies = new List<AllyInfo>(AlliesController.Instance.AllAllies);
		allies.RemoveAll(x => x == null);
		// Alive flags are recomputed from the non-null allies each time the state is entered.
		if (allies.Count == 0)
		{
			ally01Alive = 0;
			ally02Alive = 0;
		}
		else if (allies.Count == 1)
		{
			ally01Alive = allies[0].IsDead ? 0 : 1;
			ally02Alive = 0;
		}
		else if (allies.Count == 2)
		{
			ally01Alive = allies[0].IsDead ? 0 : 1;
			ally02Alive = allies[1].IsDead ? 0 : 1;
		}

		// Attack mode 1 ignores allies and always aims at the Target point.
		if (monsterInfo.MonsterProp.AttackMode == 1)
		{
			ally01Alive = 0;
			ally02Alive = 0;
		}

		// Example: with both allies alive the odds are {20, 20, 60}. A roll of 50 passes 20 and
		// then 20, leaving 10, which is below 60, so id 2 (the Target point) is picked.
		float[] targetOdds = { ally01Probs * ally01Alive, ally02Probs * ally02Alive, 100 - ally01Probs * ally01Alive - ally02Probs * ally02Alive };

		//随机值
		int targetID = 0;
		float randomValue = UnityEngine.Random.value * 100;

		for (int i = 0; i < targetOdds.Length; ++i)
		{
			if (randomValue < targetOdds[i])
			{
				targetID = i;
				break;
			}
			else
			{
				randomValue -= targetOdds[i];
			}
		}

		offset = Vector3.zero;
		if (monsterInfo.MonsterProp.AttackMode == 0)
		{
			// Hit rate scales by 16 / (distance + 1): HitRate 50 at distance 7 gives 50 × 16 / 8 =
			// 100, and the check below caps it at 100.
			hitRate = monsterInfo.MonsterProp.HitRate * 16 / (Vector3.Distance(transform.position, GetTargetPosition(targetID)) + 1);
		}
		else
		{
			hitRate = monsterInfo.MonsterProp.HitRate;
		}

		if ((UnityEngine.Random.value * 100) > (hitRate > 100f ? 100f : hitRate))
		{
			// Integer Range excludes its maximum, so the case is 1 to 4 and a miss always gets one
			// of the four offsets.
			switch (UnityEngine.Random.Range(1, 5))
			{
				case 1:
					offset = new Vector3(0f, 3.5f, 0f);
					break;
				case 2:
					offset = new Vector3(0f, -0.5f, 0f);
					break;
				case 3:
					offset = new Vector3(-1.5f, 1.5f, 0f);
					break;
				case 4:
					offset = new Vector3(1.5f, 1.5f, 0f);
					break;
			}
		}
		else
		{
			offset = new Vector3(0f, 1.8f, 0f);
		}

		targetPosition.Value = GetTargetPosition(targetID) + offset;

		Finish();
	}

	public override void OnExit()
	{
		base.OnExit ();
	}

	Vector3 GetTargetPosition(int id)
	{
		if (id == 0)
		{
			targetPoint = AlliesController.Instance.AllAllies[0].Transform.position;
		}
		else if (id == 1)
		{
			targetPoint = AlliesController.Instance.AllAllies[1].Transform.position;
		}
		else
		{
			targetPoint = GameController.Instance.AllPositions["Target"].position;
		}
		return targetPoint;
	}
}
