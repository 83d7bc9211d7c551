/*
 * Moves a pooled bullet one step per update along its launch direction, with a downward term that
 * grows with flight time, and sphere-casts each step for hits. ProjectileInit resets the per-shot
 * state and starts the trail. ProjectileUpdate advances the bullet, resolves hits, feeds the
 * trail, and marks the shot processed on a final hit or once it passes the autodestroy distance.
 * After that, IsFinished first hides the renderer and later reports completion, timed from the
 * restarted Timer. With penetration enabled, struck hit zones are remembered so that later steps
 * pass through them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.lanbenex.fps.AI.Projectiles;

[AddComponentMenu("Weapons/ProjectileBulletTrail")]
public class ProjectileBulletTrail : com.lanbenex.fps.AI.Projectiles.Projectile
{
    [SerializeField]
    private BaseTrail m_ProjectileTrail;

    [SerializeField]
    private bool m_PentrateMultipleTargets;

    [SerializeField]
    public float m_BulletRadius = 0.02f;

    public float m_AutodestroyDistance = 60f;

    public float m_Gravity = 9.81f;

    public float m_HideProjectilAfterHitTime = 0.2f;

    public float m_HideTrailAfterHitTime = 0.7f;

    public Explosion m_Explosion;

    public Vector3 m_TrailOffset;

    protected bool FinalHit;

    /// <summary>
    /// Hit zones already passed through in this shot. ProjectileInit clears the list, so a reused
    /// bullet starts with none.
    /// </summary>
    private List<HitZone> m_HitHitZones = new List<HitZone>();

    /// <summary>
    /// Set by any non-trigger hit in the current step. It is cleared at the end of the step unless
    /// that hit was final.
    /// </summary>
    protected bool Hit;

    protected float LastTrailNewPosTimer;

    protected Vector3 OrigForward;

    protected bool Processed;

    private Renderer Render;

    protected Vector3 StartPos;

    /// <summary>
    /// Counts flight time until the final hit, then restarts at zero, so IsFinished measures the
    /// time since the hit.
    /// </summary>
    protected float Timer;

    public override float Damage
    {

        get
        {
            Vector3 offset = base.Transform.position - StartPos;
            float travelled = offset.magnitude;
            float distance = travelled - base.Settings.ShotPosOffset;
            if (distance <= base.Settings.EffectiveRange)
            {
                return base.Settings.Damage;
            }
            if (distance < base.Settings.MaxRange)
            {
                // Linear blend between the two damages. Example: EffectiveRange 20, MaxRange 60,
                // Damage 30, MaxRangeDamage 10 and distance 40 give falloff 0.5 and damage 0.5*10
                // + 0.5*30 = 20.
                float falloff = (distance - base.Settings.EffectiveRange) / (base.Settings.MaxRange - base.Settings.EffectiveRange);
                return falloff * base.Settings.MaxRangeDamage + (1f - falloff) * base.Settings.Damage;
            }
            return base.Settings.MaxRangeDamage;
        }
    }

    protected virtual Vector3 GetForward(float deltaTime)
    {
        // Example: Speed 100, deltaTime 0.02, Timer 0.5 and gravity 9.81 give 2 units forward and
        // a drop of 9.81*0.25*0.02, about 0.049 units.
        return OrigForward * base.Speed * deltaTime - Vector3.up * m_Gravity * Timer * Timer * deltaTime;
    }

    protected virtual Vector3 GetTrailPos()
    {
        // The offset is read in the bullet's own axes: x along right, y along up, z along forward.
        return base.Transform.position + (m_TrailOffset.z * base.transform.forward + m_TrailOffset.y * base.transform.up + m_TrailOffset.x * base.transform.right);
    }

    protected virtual HitList HitTest(Vector3 forward)
    {
        Vector3 direction = base.Transform.forward;
        // The cast starts one unit behind the bullet and reaches the step length plus 1.5, so it
        // ends about half a unit past the step's end point.
        return HitDetection.SphereCast(base.Transform.position - direction, direction, m_BulletRadius, forward.magnitude + 1.5f, true, vp_Layer.Mask.BulletBlockers);
    }

    public override bool IsFinished()
    {
        // With the defaults, the bullet mesh disappears 0.2 s after processing, while the trail
        // keeps the projectile alive until 0.7 s.
        if (Processed && Timer >= m_HideProjectilAfterHitTime && Render != null)
        {
            Render.enabled = false;
        }
        return Processed && Timer >= m_HideTrailAfterHitTime;
    }

    public override void ProjectileDeinit()
    {
    }

    public override void ProjectileInit(Vector3 pos, Vector3 dir, ProjectileInitSettings inSettings)
    {
        base.ProjectileInit(pos, dir, inSettings);
        StartPos = pos;
        // Captured once, so GetForward keeps using the launch direction even though
        // Transform.forward later follows the curved path.
        OrigForward = base.Transform.forward;
        Timer = 0f;
        LastTrailNewPosTimer = 0f;
        Processed = false;
        Hit = false;
        FinalHit = false;
        m_HitHitZones.Clear();
        if (m_ProjectileTrail != null)
        {
            m_ProjectileTrail.InitTrail(GetTrailPos(), this.Agent != null && this.Agent.IsPlayer);
        }
        if (m_ProjectileTrail != null)
        {
            m_ProjectileTrail.gameObject.SetActive(true);
        }
        Render = GetComponentInChildren<Renderer>();
        if (Render != null)
        {
            Render.enabled = true;
        }
    }

    public override void ProjectileUpdate(float deltaTime)
    {
        // Advanced before the Processed check so that it keeps running after the final hit for
        // IsFinished.
        Timer += deltaTime;
        if (Processed)
        {
            return;
        }
        Vector3 forward = GetForward(deltaTime);
        Vector3 newPos = base.Transform.position + forward;
        HitList hitList = HitTest(forward);
        for (int i = 0; i < hitList.Count; i++)
        {
            HitInfo hitInfo = hitList[i];
            // Skips the ignored transform and zones already penetrated. Hits without a zone are
            // never filtered by the list.
            if (hitInfo.transform != base.Settings.IgnoreTransform && (hitInfo.hitZone == null || !m_HitHitZones.Contains(hitInfo.hitZone)))
            {
                // Moved to the hit point before the callbacks, so any Damage read inside them is
                // measured at the impact.
                base.Transform.position = hitInfo.point;
                HitZone hitZone = hitInfo.hitZone;
                if (hitZone != null)
                {
                    hitZone.OnProjectileHit(this, hitInfo);
                }
                OnComboZoneHit(hitZone != null && hitZone.ComboZone);
                Rigidbody rigidbody = hitInfo.rigidbody;
                if (rigidbody != null && !rigidbody.isKinematic)
                {
                    rigidbody.AddForceAtPosition(base.Transform.forward * Impuls * TimeManager.TimeScale, hitInfo.point);
                }
                // An ignored hit has already had its callbacks and impulse, but it gets no effect
                // and neither stops nor marks the bullet.
                if (hitIgnored)
                {
                    hitIgnored = false;
                    continue;
                }
                if (!hitInfo.inTrigger)
                {
                    ProjectileEffectManager.Instance.SpawnProjectileEffect(this, hitInfo);
                }
                if (!hitInfo.inTrigger)
                {
                    // Without penetration, or on a surface with no hit zone, the bullet stops at
                    // the point. Otherwise the zone is recorded and flight continues to newPos.
                    if (!m_PentrateMultipleTargets || hitInfo.hitZone == null)
                    {
                        newPos = hitInfo.point;
                        FinalHit = true;
                    }
                    else
                    {
                        m_HitHitZones.Add(hitInfo.hitZone);
                    }
                    Hit = true;
                }
            }
            if (FinalHit)
            {
                break;
            }
        }
        // The base version ignores wasHit and turns the bullet to face along the step vector.
        UpdateTransform(newPos, forward, Hit);
        if (m_ProjectileTrail != null)
        {
            m_ProjectileTrail.UpdateAddTrailPos(GetTrailPos());
        }
        Vector3 offset = base.Transform.position - StartPos;
        float travelled = offset.magnitude;
        // Passing the distance counts as a final hit even when nothing was struck.
        if (travelled > m_AutodestroyDistance)
        {
            FinalHit = true;
        }
        // Steps with no hit that are still within range end here.
        if (!Hit && !(travelled > m_AutodestroyDistance))
        {
            return;
        }
        if (FinalHit)
        {
            if (m_ProjectileTrail != null)
            {
                m_ProjectileTrail.FadeOut();
            }
            Processed = true;
            Timer = 0f;
        }
        // Runs on every step that hit, including penetrating hits, not only on the final one. It
        // takes Damage at the current position.
        if (m_Explosion != null)
        {
            Explosion explosion = ProjectileEffectManager.Instance.GetExplosion(m_Explosion, base.Transform.position, Quaternion.identity);
            if (explosion != null)
            {
                explosion.causer = this.Agent;
                explosion.damage = Damage;
                explosion.fromWeapon = base.Settings.WeaponID;
                explosion.impulse = base.Settings.Impuls;
            }
        }
        // Clears the flag after a penetrating hit, so the next step starts without a hit.
        if (!FinalHit)
        {
            Hit = false;
        }
    }

    protected virtual void UpdateTransform(Vector3 pos, Vector3 forward, bool wasHit)
    {
        base.Transform.position = pos;
        base.Transform.forward = forward;
    }
}
