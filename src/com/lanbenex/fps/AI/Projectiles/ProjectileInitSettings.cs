using com.lanbenex.fps.AI.Projectiles;
using com.lanbenex.ufps;
using System;
using UnityEngine;

namespace com.lanbenex.fps.AI.Projectiles
{
[Serializable]
public class ProjectileInitSettings
{
    public Agent Agent;

    public float Damage;

    public Vector3 Destination;

    public float EffectiveRange;

    public Transform IgnoreTransform;

    public float MaxRange;

    public float MaxRangeDamage;

    public float ShotPosOffset;

    public float Speed;

    public string WeaponID;

    public E_DamageType WeaponType;

    public float Impuls = 1500f;

    public string ProjectileBulletName;

    public float CriticalRating;

    /// <summary>
    /// Subscribes to static buff events until Release.
    /// </summary>
    public ProjectileInitSettings()
    {
        Speed = 10f;
        Destination = new Vector3(0f, 0f, 0f);
        AlliesController.OnAlliesEffectChange += OnAlliesEffectChange;
        NGUIEpinephrineButton.OnEpinephrineChange += OnEpinephrineChange;
    }

    private float appliedAttackBuff = 1f, appliedCriticalBuff = 1f;

    /// <summary>
    /// The buffs are totals, so each change swaps the total applied before for the new one.
    /// Example: Damage 40 with a total of 1.1, then of 1.25, becomes 50.
    /// </summary>
    private void OnAlliesEffectChange()
    {
        Damage *= AlliesController.Instance.AttackBuff / appliedAttackBuff;
        CriticalRating *= AlliesController.Instance.CriticalBuff / appliedCriticalBuff;
        appliedAttackBuff = AlliesController.Instance.AttackBuff;
        appliedCriticalBuff = AlliesController.Instance.CriticalBuff;
    }

    private void OnEpinephrineChange(float rate)
    {
        Damage *= rate;
    }

    /// <summary>
    /// Detaches from the static events subscribed in the constructor. They hold the object, so its
    /// owner calls this when it goes.
    /// </summary>
    public void Release()
    {
        AlliesController.OnAlliesEffectChange -= OnAlliesEffectChange;
        NGUIEpinephrineButton.OnEpinephrineChange -= OnEpinephrineChange;
    }
}
}
