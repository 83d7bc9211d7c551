/*
 * Handles a monster's death. On the first pass for a monster not yet dead, it flags it dead
 * (trucks excepted), adds kill, coin and EXP statistics, rolls every item drop and disables its
 * move and attack FSMs. It then runs teardown by model, driven by the two HP variables: trucks,
 * drones and helicopters each have their own. It tells the controller if this was the last
 * monster, and it deregisters every monster except trucks. GetItems is the shared drop roll and
 * GenerateItems the shared pickup spawner.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using PathologicalGames;
using UnityEngine;
#pragma warning disable 153
#pragma warning restore 168

[ActionCategory("FPS")]
public class ProcessOnDead : FsmStateAction
{
	public FsmOwnerDefault gameObject;

	/// <summary>
	/// Carrier HP; for a truck, reaching zero destroys the whole vehicle.
	/// </summary>
	public FsmFloat currentCarrierHP;

	/// <summary>
	/// Main HP; at zero it ends a truck's attack part and destroys drones and helicopters.
	/// </summary>
	public FsmFloat currentHP;

	/// <summary>
	/// Rebound to the controller's shared dictionary on the first death pass, so increments update
	/// the global counts.
	/// </summary>
	Dictionary<string, FsmInt> statisticalInfo = new Dictionary<string, FsmInt>();

	GameObject go;
	MonsterInfo monsterInfo;
	MonsterProps monsterProp;
	/// <summary>
	/// Holds the latest drop roll and is reused for each item type.
	/// </summary>
	int count;
	List<MonsterInfo> glideMonsters;
	ItemModel item;

	public override void OnEnter()
	{
		go = Fsm.GetOwnerDefaultTarget(gameObject);
		if (go == null)
		{
			return;
		}

		// Unregistered objects are ignored and the action just finishes.
		if (!GameController.Instance.AllLiveMonsters.ContainsKey(go))
		{
			Finish();
			return;
		}

		monsterInfo = GameController.Instance.AllLiveMonsters[go];
		monsterProp = monsterInfo.MonsterProp;

		// Rewards and FSM shutdown run only while IsDead is false, and trucks are never flagged
		// dead here.
		if (!monsterInfo.IsDead)
		{
			if (!monsterInfo.MonsterProp.Model.Equals(GameController.Instance.SpecialModelName["Truck"]))
			{
				monsterInfo.IsDead = true;
			}

			statisticalInfo = GameController.Instance.StatisticalInfo;

			statisticalInfo[GameController.StatisticalInfoType.MonstersNum.ToString()].Value += 1;

			//金币掉落
			statisticalInfo[GameController.StatisticalInfoType.Coins.ToString()].Value += monsterProp.Coins;

			// In infinity mode the score is set to the running coin total, not added to.
			if (GameController.Instance.IsInfinityMode)
				ScoreController.Instance.TotalScore = statisticalInfo[GameController.StatisticalInfoType.Coins.ToString()].Value;

			//经验值掉落
			statisticalInfo[GameController.StatisticalInfoType.EXP.ToString()].Value += monsterProp.EXP;

			//钻石掉落
			count = GetItems(monsterProp.DiamondDrop, monsterProp.ItemCount);
			if (count > 0)
			{
				GenerateItems(GameController.StatisticalInfoType.Diamond.ToString());
				statisticalInfo[GameController.StatisticalInfoType.Diamond.ToString()].Value += count;
			}

			//机枪弹药包
			count = GetItems(monsterProp.GatlingDrop, monsterProp.ItemCount);
			if (count > 0)
			{
				// With no gatling item in the database, the drop is turned into health packs
				// instead.
				item = ItemsDataBase.Instance.GetItem(ItemModel.ItemName.Gatling.ToString());
				if (item != null)
				{
					GenerateItems(GameController.StatisticalInfoType.Gatling.ToString());
					statisticalInfo[GameController.StatisticalInfoType.Gatling.ToString()].Value += count;
					item.ItemsStock += count;
				}
				else
				{
					item = ItemsDataBase.Instance.GetItem(ItemModel.ItemName.Health.ToString());
					GenerateItems(GameController.StatisticalInfoType.Health.ToString());
					statisticalInfo[GameController.StatisticalInfoType.Health.ToString()].Value += count;
					item.ItemsStock += count;
				}
			}

			count = GetItems(monsterProp.DecelerateDrop, monsterProp.ItemCount);
			if (count > 0)
			{
				GenerateItems(GameController.StatisticalInfoType.Decelerate.ToString());
				statisticalInfo[GameController.StatisticalInfoType.Decelerate.ToString()].Value += count;

				ItemsDataBase.Instance.GetItem(ItemModel.ItemName.Decelerate.ToString()).ItemsStock += count;
			}

			//恢复兵力
			count = GetItems(monsterProp.EpinephrineDrop, monsterProp.ItemCount);
			if (count > 0)
			{
				GenerateItems(GameController.StatisticalInfoType.Epinephrine.ToString());
				statisticalInfo[GameController.StatisticalInfoType.Epinephrine.ToString()].Value += count;

				ItemsDataBase.Instance.GetItem(ItemModel.ItemName.Epinephrine.ToString()).ItemsStock += count;
			}

			//炸弹包
			count = GetItems(monsterProp.C4Drop, monsterProp.ItemCount);
			if (count > 0)
			{
				GenerateItems(GameController.StatisticalInfoType.C4.ToString());
				statisticalInfo[GameController.StatisticalInfoType.C4.ToString()].Value += count;

				ItemsDataBase.Instance.GetItem(ItemModel.ItemName.C4.ToString()).ItemsStock += count;
			}

			//无敌包
			count = GetItems(monsterProp.InvincibleDrop, monsterProp.ItemCount);
			if (count > 0)
			{
				GenerateItems(GameController.StatisticalInfoType.Invincible.ToString());
				statisticalInfo[GameController.StatisticalInfoType.Invincible.ToString()].Value += count;

				ItemsDataBase.Instance.GetItem(ItemModel.ItemName.Invincible.ToString()).ItemsStock += count;
			}

			// The null checks let monsters that lack either FSM pass through.
			if (monsterInfo.FSMMoveCompo != null)
			{
				monsterInfo.FSMMoveCompo.enabled = false;
			}
			if (monsterInfo.FSMAttackCompo != null)
			{
				monsterInfo.FSMAttackCompo.enabled = false;
			}
		}

		// A truck has two HP pools. Losing main HP hides its attack part and sends its move FSM on
		// with FinishAttack; losing carrier HP counts a destroyed car, spawns an explosion and
		// despawns the truck.
		if (go.name.StartsWith(GameController.Instance.SpecialModelName["Truck"]))
		{
			if (currentHP.Value <= 0f)
			{
				var attackObj = go.transform.FindChildByName(GameController.Instance.SpecialModelName["AttackComponent"]);
				attackObj.gameObject.SetActive(false);
				monsterInfo.FSMMoveCompo.enabled = true;
				monsterInfo.FSMMoveCompo.SendEvent("FinishAttack");
			}

			if (currentCarrierHP.Value <= 0f)
			{
				statisticalInfo[GameController.StatisticalInfoType.DestroyedCars.ToString()].Value += 1;

				ParticleSystem particle = Resources.Load<ParticleSystem>("Weapons/_Effects/Explosion_Ground");
				PoolManager.Pools["POOL_PROJECTILE_EFFECT"].Spawn(particle, go.transform.position + new Vector3(0f, 1.5f, 0f), Quaternion.identity);

				PoolManager.Pools["POOL_MONSTERS"].Despawn(go.transform);

				GameController.Instance.AllHelicopterAndTruck.Remove(go.transform);
			}
		}

		//无人机
		if (GameController.Instance.SpecialModelName["Drone"].Contains(monsterProp.Model) && currentHP.Value <= 0f)
		{
			// Matched by substring: the model name only has to occur inside the configured drone
			// string.
			ParticleSystem particle = Resources.Load<ParticleSystem>("Weapons/_Effects/Explosion");
			PoolManager.Pools["POOL_PROJECTILE_EFFECT"].Spawn(particle, go.transform.position + new Vector3(0f, 1.5f, 0f), Quaternion.identity);

			PoolManager.Pools["POOL_MONSTERS"].Despawn(go.transform);
		}

		//直升机
		if (monsterProp.Model.Equals(GameController.Instance.SpecialModelName["Helicopter"]) && currentHP.Value <= 0f)
		{
			// A downed helicopter deals every gliding monster damage equal to the first GroupHP
			// entry, explodes with the effect turned 90 degrees about x, and sends ShootDown to
			// its related monster's main FSM.
			glideMonsters = GameController.Instance.GlideMonsters;

			for (int i = 0; i < glideMonsters.Count; i++)
			{
				glideMonsters[i].TakeDamage(glideMonsters[i].MonsterProp.GroupHP[0]);
			}

			ParticleSystem particle = Resources.Load<ParticleSystem>("Weapons/_Effects/Explosion_Sky");
			PoolManager.Pools["POOL_PROJECTILE_EFFECT"].Spawn(particle, go.transform.position + new Vector3(0f, 1.5f, 0f), Quaternion.Euler(new Vector3(90f, 0f, 0f)));

			GameController.Instance.AllHelicopterAndTruck.Remove(go.transform);

			MonsterInfo relatedMonster = monsterInfo.RelatedMonster;
			if (relatedMonster != null && relatedMonster.FSMMainCompo != null)
			{
				relatedMonster.FSMMainCompo.SendEvent("ShootDown");
			}
		}

		if (GameController.Instance.IsLastMonster)
		{
			GameController.Instance.OnLastMonsterDead(monsterInfo.Transform);
		}

		// Trucks stay in AllLiveMonsters, so later calls still reach the truck branch and can
		// handle the remaining HP pool.
		if (!monsterInfo.MonsterProp.Model.Equals(GameController.Instance.SpecialModelName["Truck"]) && GameController.Instance.AllLiveMonsters.ContainsKey(go))
		{
			GameController.Instance.AllLiveMonsters.Remove(go);
		}

		Finish();
	}

	/// <summary>
	/// Rolls a percentage over odds {100 − probability, probability}: a roll below the first slot
	/// gives 0 items, and one past it lands in the second slot and gives itemCount. Example:
	/// probability 30 and roll 85; 85 ≥ 70, so 15 remains, which is below 30, giving amount 1. With
	/// probability 0 the item is never dropped.
	/// </summary>
	int GetItems(float probability, int itemCount)
	{
		int amount = 0;
		float[] odds = { 100 - probability, probability };
		float randomValue = Random.value * 100;

		for (int i = 0; i < odds.Length; ++i)
		{
			if (randomValue < odds[i])
			{
				amount = i;
				break;
			}
			else
			{
				randomValue -= odds[i];
			}
		}

		return amount * itemCount;
	}

	//生成物资
	void GenerateItems(string itemName)
	{
		// Scatters the pickup within 2 units of the monster on the ground plane, 1.5 units above
		// it. The prefab path is "Prefabs/" plus the statistics key, and the pickup spawns into
		// the monster pool.
		Vector2 scatter = Random.insideUnitCircle * 2;
		Vector3 itemPos = go.transform.position + new Vector3(scatter.x, 1.5f, scatter.y);

		PoolManager.Pools["POOL_MONSTERS"].Spawn(GamingResourceManager.Load<Transform>("Prefabs/" + itemName), itemPos, Quaternion.identity);
	}
}
