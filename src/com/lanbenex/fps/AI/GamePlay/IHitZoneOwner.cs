using UnityEngine;
using com.lanbenex.fps.AI.Projectiles;

namespace com.lanbenex.fps.AI.GamePlay
{
/// <summary>
/// The agent a HitZone belongs to: the zone passes every hit on its collider to it.
/// </summary>
public interface IHitZoneOwner
{
    bool IsValidHit(Agent attacker);

    void OnHitZoneMeleeDamage(HitZone zone, DamageData data);

    void OnHitZoneProjectileHit(HitZone zone, Projectile proj, HitInfo hit);

    void OnHitZoneRangeDamage(HitZone zone, Agent attacker, float damage, Vector3 impulse, string wpnID, E_DamageType wpnType);
}
}
