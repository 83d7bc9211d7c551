/*
 * Maps hit-zone callbacks on the player to health loss in a vp_FPPlayerDamageHandler. Each
 * interface entry point checks IsAlive, classifies the zone as Head or Body by name, and calls the
 * melee, projectile or range handler, each of which calls TakeDamage. The handler is fetched in
 * Awake, so hits before Awake, or on an object without one, are dropped.
 */
using System;

using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

using com.lanbenex.fps.AI.GamePlay;
using com.lanbenex.fps.AI.Projectiles;

/// <summary>
/// Player side: all damage is gated by IsAlive and ends in the FP damage handler.
/// </summary>
public class AgentPlayer : Agent, IHitZoneOwner
{
	protected vp_FPPlayerDamageHandler damageHandler = null;

	#region IHitZoneOwner Implementaion

	bool IHitZoneOwner.IsValidHit(Agent attacker)
	{
		// IsFriend treats any two non-Enemy types as friends, so only Enemy-type attackers make a
		// valid hit here.
		return !IsFriend(attacker);
	}

	void IHitZoneOwner.OnHitZoneMeleeDamage(HitZone zone, DamageData data)
	{
		if (IsAlive)  {
			OnMeleeHit(zone, data);
		}
	}

	void IHitZoneOwner.OnHitZoneProjectileHit(HitZone zone, Projectile proj, HitInfo info)
	{
		if (IsAlive) {
			E_BodyPart bodyPart = GetBodyPart(zone);
			// The hit info is dropped; the player shows no hit-point damage numbers.
			OnProjectileHit(proj, zone, bodyPart);
		}
	}

	void IHitZoneOwner.OnHitZoneRangeDamage(HitZone zone, Agent attacker, 
	                                        float damage, Vector3 impulse, string wpnID, E_DamageType wpnType)
	{
		if(IsAlive) {
			E_BodyPart bodyPart = GetBodyPart(zone);
			// Range damage on a head zone is ignored; only body zones take it.
			if(bodyPart == E_BodyPart.Body) {
				OnReceiveRangeDamage(attacker, damage, impulse, wpnID, wpnType);
			}
		}
	}

	#endregion

	protected bool IsAlive {
		// A missing damage handler counts as dead, so no damage is taken.
		get { return damageHandler != null && damageHandler.CurrentHealth > 0; }
	}

	protected override void Awake() {
		base.Awake();
		damageHandler = GetComponent<vp_FPPlayerDamageHandler>();
	}
	
	#region Melee
	virtual public void OnMeleeHit(HitZone zone, DamageData Data, E_BodyPart bodyPart = E_BodyPart.Body, bool bodyPartDestroyed = false)
	{
		if(IsAlive && !IsFriend(Data.Attacker))
		{
			float damage = Data.Damage;
			// The null transform is harmless because the player's TakeDamage never reads it.
			TakeDamage(Data.Attacker, damage, null as Transform, Data.Impulse,
			           Data.WeaponID, Data.WeaponType, bodyPart, bodyPartDestroyed);
		}
	}
	#endregion
	
	#region Projectile
	virtual public void OnProjectileHit(Projectile projectile, HitZone hitZone = null, 
	                                    E_BodyPart bodyPart = E_BodyPart.Body, bool bodyPartDestroyed = false)
	{
		if(IsAlive)
		{
			if(IsFriend(projectile.Agent)) {
				// A friendly projectile leaves hitProcessed unset; hitIgnored is true only when
				// this player fired it.
				projectile.hitIgnored = this == projectile.Agent;
				return;
			}
			
			float damage = projectile.Damage;
			// Non-melee projectiles get the zone modifier, and melee gets flat damage.
			bool notMelee = "Melee".Equals(projectile.ProjectileBulletName) == false;
			if(notMelee) {
				// For example, 10 damage on a zone with modifier 1.5 gives 15, while a Melee
				// projectile stays at 10.
				damage *= hitZone.DamageModifier;
			}
			
			TakeDamage(projectile.Agent, damage, projectile.Transform, projectile.Transform.forward * projectile.Impuls, 
			           projectile.WeaponID, projectile.WeaponType, bodyPart, bodyPartDestroyed);
			// Set only after damage is applied, so hits on a dead player leave it false.
			projectile.hitProcessed = true;
		}
	}
	#endregion
	
	#region Direct Damage
	virtual public void OnReceiveRangeDamage(Agent attacker, float damage, Vector3 impuls, string weaponID, E_DamageType damageType)
	{
		if(IsAlive) {
			TakeDamage(attacker, damage, null as Transform, impuls,
			           weaponID, damageType, E_BodyPart.Body);
		}
	}
	#endregion
	
	virtual protected void TakeDamage(Agent inAttacker,
	                          float inDamage,
	                          Transform inHitTransform,
	                          Vector3 inImpulse,
	                          string inWeaponID,
	                          E_DamageType damageType,
	                          E_BodyPart bodyPart = E_BodyPart.Body,
	                          bool bodyPartDestroyed = false)
	{
		// Body part, impulse and attacker do not affect player damage.
		damageHandler.Damage(inDamage);
	}
	
	private E_BodyPart GetBodyPart(HitZone zone)
	{
		// Only HEAD is recognised; truck or shield zone names fall through to Body, unlike the
		// enemy mapping.
		if(zone.name.ToUpper().Contains("HEAD")) 
		{
			return E_BodyPart.Head;
		}
		return E_BodyPart.Body;
	}

	/// <summary>
	/// Intentionally empty: the player shows no floating damage.
	/// </summary>
	public virtual void ShowDamageMessage(object damage, Color color, int size) {
	}
}
