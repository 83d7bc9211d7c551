using UnityEngine;
using com.lanbenex.fps.AI.GamePlay;
using com.lanbenex.fps.AI.Projectiles;

/// <summary>
/// A collider of an agent (body, head, shield, truck: the owner tells them apart by name). Hits on
/// it are passed to the nearest IHitZoneOwner at or above it.
/// </summary>
public class HitZone : MonoBehaviour
{
    /// <summary>
    /// Scales projectile damage on this zone, e.g. 2 doubles it.
    /// </summary>
    public float DamageModifier = 1f;

    /// <summary>
    /// Hits on this zone count toward the player's combo.
    /// </summary>
    public bool ComboZone;

    private IHitZoneOwner m_Owner;

    protected IHitZoneOwner Owner
    {
        get
        {
            if (m_Owner == null)
            {
                m_Owner = GetComponentInParent<IHitZoneOwner>();
            }
            return m_Owner;
        }
    }

    public virtual void OnProjectileHit(Projectile proj, HitInfo hit)
    {
        // The owner decides about friends itself, so it can mark the projectile's hit as ignored.
        if (Owner != null)
        {
            Owner.OnHitZoneProjectileHit(this, proj, hit);
        }
    }

    /// <summary>
    /// Blast damage; an attacker the owner counts as a friend does none.
    /// </summary>
    public virtual void OnRangeDamage(Agent attacker, float damage, Vector3 impulse, string wpnID, E_DamageType wpnType)
    {
        if (Owner != null && (attacker == null || Owner.IsValidHit(attacker)))
        {
            Owner.OnHitZoneRangeDamage(this, attacker, damage, impulse, wpnID, wpnType);
        }
    }
}
