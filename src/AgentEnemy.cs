/*
 * Enemy agent that turns hits from its hit zones into damage. Melee, projectile and range hits
 * each filter out friends or body parts, then pass into TakeDamage. TakeDamage updates the
 * MonsterInfo health unless the agent is a hostage, shows a floating damage number and counts head
 * hits in a global PlayMaker statistic. Hostage status is fixed once in Awake from the MonsterInfo
 * object name.
 */
using System;

using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

using com.lanbenex.fps.AI.GamePlay;
using com.lanbenex.fps.AI.Projectiles;

public class AgentEnemy : Agent, IHitZoneOwner
{
	protected MonsterInfo monsterInfo = null;

	protected FsmInt headShots = null;

	private bool isHostage = false;

	#region IHitZoneOwner Implementaion

	bool IHitZoneOwner.IsValidHit(Agent attacker)
	{
		return !IsFriend(attacker);
	}

	void IHitZoneOwner.OnHitZoneMeleeDamage(HitZone zone, DamageData data)
	{
		OnMeleeHit(zone, data);
	}

	void IHitZoneOwner.OnHitZoneProjectileHit(HitZone zone, Projectile proj, HitInfo hit)
	{
		E_BodyPart bodyPart = GetBodyPart(zone);
		OnProjectileHit(proj, zone, hit, bodyPart);
	}

	/// <summary>
	/// Range damage applies only to zones classified as Body, so head, truck and shield zones
	/// ignore it.
	/// </summary>
	void IHitZoneOwner.OnHitZoneRangeDamage(HitZone zone, Agent attacker, float damage, Vector3 impulse, 
	                                        string wpnID, E_DamageType wpnType)
	{
		E_BodyPart bodyPart = GetBodyPart(zone);
		if(bodyPart == E_BodyPart.Body) {
			OnReceiveRangeDamage(attacker, damage, impulse, wpnID, wpnType);
		}
	}

	#endregion

	protected override void Awake() {
		base.Awake();
		monsterInfo = GetComponent<MonsterInfo>();
		// A MonsterInfo component must be on the same object. The agent is a hostage when that
		// object's name contains the configured hostage model name.
		if (monsterInfo.name.Contains (GameController.Instance.SpecialModelName ["Hostage"])) {
			isHostage = true;
		}
	}

	#region Melee
	virtual public void OnMeleeHit(HitZone zone, DamageData Data, E_BodyPart bodyPart = E_BodyPart.Body, bool bodyPartDestroyed = false)
	{
		if(!IsFriend(Data.Attacker))
		{
			float damage = Data.Damage;

			TakeDamage(Data.Attacker, damage, Transform, Data.Impulse, 
			           Data.WeaponID, Data.WeaponType, bodyPart, bodyPartDestroyed);
		}
	}
	#endregion

	#region Projectile
	virtual public void OnProjectileHit(Projectile projectile, 
	                                    HitZone hitZone = null, HitInfo hit = null, 
	                                    E_BodyPart bodyPart = E_BodyPart.Body, bool bodyPartDestroyed = false)
	{
		// Friendly fire does no damage, and the projectile is flagged as ignored only when it hit
		// its own shooter.
		if(IsFriend(projectile.Agent)) {
			projectile.hitIgnored = this == projectile.Agent;
			return;
		}
		// Damage scales by the zone modifier, then doubles on a critical roll. For example, 10
		// damage on a 1.5 zone deals 15, or 30 when the roll is at or below the CriticalRating.
		float damage = projectile.Damage * hitZone.DamageModifier;
		bool critical = UnityEngine.Random.Range(0f, 1f) <= projectile.Settings.CriticalRating;
		if(critical) {
			damage *= 2;
		}
		
		TakeDamage(projectile.Agent, damage, projectile.Transform, projectile.Transform.forward * projectile.Impuls, 
		           projectile.WeaponID, projectile.WeaponType, bodyPart, bodyPartDestroyed, critical, hit);
		projectile.hitProcessed = true;
	}
	#endregion

	#region Direct Damage
	virtual public void OnReceiveRangeDamage(Agent attacker, float damage, Vector3 impuls, string weaponID, E_DamageType damageType)
	{
		TakeDamage(attacker, damage, Transform, impuls, 
		           weaponID, damageType, E_BodyPart.Body);
	}
	#endregion
	
	virtual protected void TakeDamage(Agent inAttacker,
	                          float inDamage,
	                          Transform inHitTransform,
	                          Vector3 inImpulse,
	                          string inWeaponID,
	                          E_DamageType damageType,
	                          E_BodyPart bodyPart = E_BodyPart.Body,
	                          bool bodyPartDestroyed = false,
	                          bool critical = false,
	                          HitInfo hit = null)
	{
		// Hostages skip the health change but still show damage numbers and count head hits. For
		// other agents, a dead monster, a shield zone or a non-head zone in Zombie mode ends the
		// call with no damage, no message and no head-shot count.
		if (!isHostage) {
			if (monsterInfo.IsDead) {
				return;
			}
			if (bodyPart == E_BodyPart.Shield) {
				return;
			}
			
			if (GameManager.CurrentPlayingGameMap.LevelMode == LevelMode.Zombie && bodyPart != E_BodyPart.Head) {
				return;
			}
			
			// The truck model sends damage through the carrier path, which also receives the body
			// part.
			if (GameController.Instance.SpecialModelName ["Truck"].Equals (monsterInfo.MonsterProp.Model)) {
				monsterInfo.TakeDamageWithCarrier (inDamage, bodyPart);
			} else {
				monsterInfo.TakeDamage (inDamage);
			}
		}
		
		Color color = critical ? Color.red : Color.yellow;
		color.a = critical ? 0.8f : 0.6f;
		ShowDamageMessage(inDamage, hit == null ? inHitTransform.position : hit.point, color, critical ? 40 : 20);
		
		if(bodyPart == E_BodyPart.Head) 
		{
			// The global FSM int is looked up once and cached in the field for later head shots.
			if(headShots == null) {
				headShots = FsmVariables.GlobalVariables.GetFsmInt("GAMING/Statistics/HeadShots");
			}
			headShots.Value++;							
		}
	}

	virtual protected E_BodyPart GetBodyPart(HitZone zone)
	{
		// Zone names are matched case-insensitively in this order, so a name containing both TRUCK
		// and HEAD counts as Truck; any name that matches none of them is Body.
		if(zone.name.ToUpper().Contains("TRUCK")) {
			return E_BodyPart.Truck;
		} else if(zone.name.ToUpper().Contains("HEAD"))  {
			return E_BodyPart.Head;
		}
		else if(zone.name.ToUpper().Contains(GameController.Instance.SpecialModelName["Shield"].ToUpper()))  {
			return E_BodyPart.Shield;
		}
		return E_BodyPart.Body;
	}

	internal override Vector3 ClosestPointOnBounds(Vector3 Point)
	{
		// Clamps the point to a vertical cylinder of radius 0.5 around the agent. Example: with
		// the agent at the origin, the point (3, 5, 4) lies 5 away horizontally, the scale is 0.1
		// and the result is (0.3, 2, 0.4).
		Vector3 Dir = Point - Transform.position;
		float Radius = 0.5f;
		float SqrDistance = Dir.x * Dir.x + Dir.z * Dir.z;	
		if(SqrDistance > Radius * Radius) 
		{
			float Scale = Radius / Mathf.Sqrt(SqrDistance);
			Point.x = Position.x + Dir.x * Scale;
			Point.z = Position.z + Dir.z * Scale;
		}
		// Height is clamped between the agent's feet and 2 above them.
		Point.y = Mathf.Clamp(Point.y, Position.y, Position.y + 2.0f);
        return Point;
	}

    public virtual void ShowDamageMessage(object damage, Vector3 position, Color color, int size = 20) {
        HUDManager.ShowMessageAt(damage, color, size, position);
    }
}
