using UnityEngine;
using HutongGames.PlayMaker;

/// <summary>
/// 玩家死亡处理
/// </summary>
public class PlayerDamageHandler : vp_FPPlayerDamageHandler
{
    public override float CurrentHealth
    {
        get
        {
            return m_CurrentHealth;
        }
        set
        {
            // The event fires only on a real change. It fires before the field is updated, so
            // handlers receive the new value and the previous one.
            if (m_CurrentHealth != value)
            {
                if (OnPlayerHealthChange != null && OnPlayerHealthChange.GetInvocationList().Length > 0)
                {
                    OnPlayerHealthChange(value, m_CurrentHealth, MaxHealth);
                }
                m_CurrentHealth = value;
            }
        }
    }

    public delegate void PlayerHealthChange(float current, float previous, float max);
    /// <summary>
    /// Static, so listeners are shared by every player handler.
    /// </summary>
    public static event PlayerHealthChange OnPlayerHealthChange;

    protected override void Awake()
    {
        // Set before base.Awake so that the base setup runs with the configured maximum.
        MaxHealth = GameManager.PlayerHP;
        base.Awake();
    }

    /// <summary>
    /// Kills this object immediately. NOTE: The game over behavior is defined in
    /// the 'BroadcastMessage('Die')' call in vp_FPPlayerDamageHandler.Die()
    /// </summary>
    public override void Die()
    {
        base.Die();
        // After the base death handling, the game state moves to Reviving and any attack in
        // progress stops.
        FsmVariables.GlobalVariables.GetFsmInt("GAMING/GamingState").Value = FsmVariables.GlobalVariables.GetFsmInt("GAMING/GamingState/Enum/5.Reviving").Value;
        Player.Attack.Stop(0f);
    }

    protected float m_Last_RestoreHP_GamingTime;
    protected FsmFloat m_GamingTime;
    public FsmFloat GamingTime
    {
        get
        {
            if (m_GamingTime == null)
            {
                m_GamingTime = FsmVariables.GlobalVariables.GetFsmFloat("GAMING/Statistics/GamingTime");
            }
            return m_GamingTime;
        }
    }

    protected override void Update()
    {
        // This catches health at zero while still in Gaming and moves the state to Reviving.
        if (CurrentHealth <= 0 && FsmVariables.GlobalVariables.GetFsmInt("GAMING/GamingState").Value == FsmVariables.GlobalVariables.GetFsmInt("GAMING/GamingState/Enum/3.Gaming").Value)
        {
            FsmVariables.GlobalVariables.GetFsmInt("GAMING/GamingState").Value = FsmVariables.GlobalVariables.GetFsmInt("GAMING/GamingState/Enum/5.Reviving").Value;
        }

        // Regeneration adds RestoreHPBuff every RestoreHPFrequency seconds of gaming time, up to
        // MaxHealth and never to a dead player. For example, a frequency of 5 and a buff of 2 give
        // +2 every 5 seconds. The change goes through the setter, so listeners are told.
        if (CurrentHealth > 0 && m_Last_RestoreHP_GamingTime + AlliesController.Instance.RestoreHPFrequency <= GamingTime.Value)
        {

            CurrentHealth = Mathf.Min(CurrentHealth + AlliesController.Instance.RestoreHPBuff, MaxHealth);

            m_Last_RestoreHP_GamingTime = GamingTime.Value;
        }
    }

    /// <summary>
    /// handles respawning the player
    /// </summary>
    protected override void Reset()
    {
        base.Reset();
        // After a respawn, weapon 1 is selected.
        Player.SetWeapon.TryStart<int>(1);
    }

    /// <summary>
    /// Deal damage to the player object.
    /// </summary>
    /// <param name="damage">Amount of damage to deal</param>
    public override void Damage(float damage)
    {

        // This applies before all other checks, so the shield takes the reduced hit too. For
        // example, 50 becomes 40.
        if (GameController.Instance.IsEpinephrineActive)
        {
            damage *= 0.8f;
        }

        // Invincibility ignores the hit entirely, shield included.
        if (GameController.Instance.IsPlayerInvincible)
        {
            return;
        }

        int gState = FsmVariables.GlobalVariables.GetFsmInt("GAMING/GamingState").Value;
        int cutsceneGS = FsmVariables.GlobalVariables.GetFsmInt("GAMING/GamingState/Enum/5.VictoryCutScene").Value;
        int victoryGS = FsmVariables.GlobalVariables.GetFsmInt("GAMING/GamingState/Enum/6.Victory").Value;
        int gamingCutsceneGS = FsmVariables.GlobalVariables.GetFsmInt("GAMING/GamingState/Enum/4.GamingCutScene").Value;
        // No damage is taken during victory or either cutscene state.
        if (gState == victoryGS || gState == cutsceneGS || gState == gamingCutsceneGS)
        {
            return;
        }

        // An active shield absorbs the whole hit, and player health is left unchanged.
        if (FPSShield.Shield != null && FPSShield.Shield.enabled && FPSShield.Shield.isActived)
        {
            FPSShield.Shield.Damage(damage);
        }
        else
        {
            if (!enabled)
                return;

            // abort if object is or was already dead or if god mode is on
            if (!vp_Utility.IsActive(gameObject))
            {
                return;
            }

            // abort if object has no health
            if (CurrentHealth <= 0.0f)
            {
                return;
            }

            // update health (set to a new value to trigger de/activation of the SendMessage component)
            CurrentHealth = Mathf.Min(CurrentHealth - damage, MaxHealth);

            // play the damage sound (if any)
            if (m_Audio != null && DamageSound != null)
                m_Audio.PlayOneShot(DamageSound);


            // kill gameObject if health is zero or less
            if (CurrentHealth <= 0.0f)
            {
                if (MaxDeathDelay <= 0.0f)
                {
                    this.Die();
                }
                else
                {
                    // Death is delayed by a random time between MinDeathDelay and MaxDeathDelay.
                    vp_Timer.In(Random.Range(MinDeathDelay, MaxDeathDelay), this.Die);
                }
            }
            else
            {
                //抖动
                (this.Player as FPSEventHandler).Earthquake.TryStart(new Vector3(0.8f, 1, 0.3f) * Mathf.Clamp(damage / 10f, 0.1f, 2f));
            }
        }
    }
}
