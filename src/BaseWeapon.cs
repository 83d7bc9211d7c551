/*
 * Implements a weapon with a cooldown. While attacking is switched on, each Update tries an
 * attack, and the attack is refused until AttackRate seconds have passed since the last one. An
 * attack picks a random entry from AttackSounds, then plays it and spawns a projectile through
 * ProjectileManager from the operator transform's position and forward direction. Each of these
 * happens at once, or later through vp_Timer when its delay is nonzero. IWeapon exposes the
 * transform, the seconds left on the cooldown and a setter for the projectile destination.
 */
using UnityEngine;

public interface IWeapon 
{
    Transform Transform{get;}

    float RemainDuration { get; }
    void SetDestination(Vector3 position);
}

public class BaseWeapon : vp_Component, IWeapon
{
    /// <summary>
    /// One sound option for an attack; its pitch is drawn between the x and y of SoundAttackPitch.
    /// </summary>
    [System.Serializable]
    public class AttackSound 
    {
        public AudioClip SoundAttack;
        public float SoundAttackDelay;
        /// <summary>
        /// 声音的 音调 <see cref="Vector2(音调起始,音调终止)"/>
        /// </summary>
        public Vector2 SoundAttackPitch = new Vector2(1, 1);
    }

    /// <summary>
    /// Used as the number of seconds between attacks: DoAttack sets the next allowed time to now
    /// plus this value, so 2 means one attack every 2 seconds.
    /// </summary>
    public float AttackRate = 1; //攻击速度
    protected Transform m_OperatorTransform;

    //投掷物的初始信息
    public com.lanbenex.fps.AI.Projectiles.ProjectileInitSettings ProjectileSettings;
    public float AttackDelay; //攻击发生延迟，用于动画等表现的同步

    protected float m_NextAllowedAttackTime; //下次运行攻击的时间点
    private bool m_StartAttacking;

    public AttackSound[] AttackSounds;
    public AttackSound CurrentAttackSound { get; private set; }

    float IWeapon.RemainDuration 
    {
        // Goes negative once the cooldown is over; for example, a next allowed time of 10.5 read
        // at time 11 gives -0.5.
        get { return m_NextAllowedAttackTime - Time.time; }
    }

    void IWeapon.SetDestination(Vector3 position) 
    {
        this.ProjectileSettings.Destination = position;
    }

    protected override void Awake()
    {
        base.Awake();

        // Projectiles start from this component's own transform.
        m_OperatorTransform = Transform;
        m_NextAllowedAttackTime = Time.time;
    }

    protected override void Start()
    {
        base.Start();

        Audio.playOnAwake = false;
        Audio.dopplerLevel = 0f;
        RefreshDefaultState();
    }

    protected override void Update()
    {
        base.Update();
        if (m_StartAttacking)
        {
            Attack();
        }
    }

    public virtual void TryStartAttacking()
    {
        m_StartAttacking = true;
    }

    public virtual void TryStopAttacking()
    {        
        m_StartAttacking = false;
    }

    public virtual void Attack()
    {
        if (!CanAttack)
        {
            return;
        }
        // With no sounds configured, the previous pick is cleared so DoAttack plays nothing.
        if (AttackSounds != null && AttackSounds.Length > 0)
        {
            CurrentAttackSound = AttackSounds[Random.Range(0, AttackSounds.Length)];
        }
        else
        {
            CurrentAttackSound = null;
        }
        DoAttack();
    }

    public virtual bool CanAttack
    {
        get
        {
            return Time.time >= m_NextAllowedAttackTime;
        }
    }

    protected virtual void DoAttack()
    {
        // The cooldown starts when the attack is triggered, before any delayed sound or spawn, so
        // delays never let extra attacks through.
        m_NextAllowedAttackTime = Time.time + AttackRate;

        if (CurrentAttackSound != null)
        {
            if (CurrentAttackSound.SoundAttackDelay == 0)
            {
                PlayAttackSound();
            }
            else
            {
                // The delayed call reads CurrentAttackSound when it fires, so another attack in
                // between can change which clip plays.
                vp_Timer.In(CurrentAttackSound.SoundAttackDelay, PlayAttackSound);
            }
        }

        if (AttackDelay == 0)
        {
            SpawnAttackPrefab();
        }
        else
        {
            vp_Timer.In(AttackDelay, SpawnAttackPrefab);
        }
    }

    private void SpawnAttackPrefab()
    {
        if (ProjectileSettings != null)
        {
            ProjectileManager.Instance.SpawnProjectile(m_OperatorTransform.position, m_OperatorTransform.forward, ProjectileSettings);
        }
    }

    private void PlayAttackSound()
    {
        if (Audio == null || CurrentAttackSound == null)
        {
            return;
        }

        // Multiplying by Time.timeScale lowers the pitch in slow motion: a range of (0.9, 1.1) at
        // timeScale 0.5 gives 0.45 to 0.55.
        Audio.pitch = Random.Range(CurrentAttackSound.SoundAttackPitch.x, CurrentAttackSound.SoundAttackPitch.y) * Time.timeScale;
        Audio.clip = CurrentAttackSound.SoundAttack;
        Audio.Play();
    }

    Transform IWeapon.Transform
    {
        get { return this.Transform; }
    }
}
