using UnityEngine;
using com.lanbenex.fps.AI.GamePlay;
using com.lanbenex.fps.AI.Projectiles;

/// <summary>
/// Owner of a fruit's hit zones in fruit mode: every hit goes to the fruit's damage handler
/// (ObjectDamageHandler, which scores the fruit when it dies). A killing hit shows the time won
/// for a fruit (time mode only) or the penalty for a bird.
/// </summary>
public class FruitDamageableComponent : Agent, IHitZoneOwner
{
    private vp_DamageHandler damageHandler;

    bool IHitZoneOwner.IsValidHit(Agent attacker)
    {
        return !IsFriend(attacker);
    }

    void IHitZoneOwner.OnHitZoneMeleeDamage(HitZone zone, DamageData data)
    {
        TakeDamage(data.Damage, Position);
    }

    void IHitZoneOwner.OnHitZoneProjectileHit(HitZone zone, Projectile proj, HitInfo hit)
    {
        if (IsFriend(proj.Agent))
        {
            proj.hitIgnored = this == proj.Agent;
            return;
        }
        TakeDamage(proj.Damage * zone.DamageModifier, hit.point);
        proj.hitProcessed = true;
    }

    void IHitZoneOwner.OnHitZoneRangeDamage(HitZone zone, Agent attacker, float damage, Vector3 impulse,
                                            string wpnID, E_DamageType wpnType)
    {
        TakeDamage(damage, Position);
    }

    protected override void Awake()
    {
        base.Awake();
        AgentType = E_AgentType.Enemy;
        damageHandler = GetComponent<vp_DamageHandler>();
    }

    private void TakeDamage(float damage, Vector3 position)
    {
        if (damageHandler == null || damageHandler.CurrentHealth <= 0)
        {
            return;
        }
        damageHandler.Damage(damage);
        if (damageHandler.CurrentHealth > 0)
        {
            return;
        }
        if (name.StartsWith("fruit0"))
        {
            ShowDamageMessage(FruitManager.Instance.BirdHitAdd, position, Color.red);
        }
        else if (name.StartsWith("fruit") && GameController.Instance.CurrentPlayingMap.LevelMode == LevelMode.FruitTime)
        {
            ShowDamageMessage(FruitManager.Instance.FruitHitAdd, position, Color.green);
        }
    }

    public virtual void ShowDamageMessage(object damage, Vector3 position, Color color, int size = 20)
    {
        HUDManager.ShowMessageAt(damage, color, size, position);
    }
}
