/*
 * Fades a pooled effect's material from opaque to transparent and then returns it to the
 * projectile-effect pool. Each spawn resets alpha to 1, waits one second, fades to 0 over one
 * second, then despawns.
 */
using UnityEngine;
using DG.Tweening;
using PathologicalGames;

public class ShieldProjectileEffect : MonoBehaviour
{
    public Transform Transform { get; private set; }

    protected Material material;
    protected Tween tween;

    void Awake()
    {
        material = renderer.material;
        Transform = transform;
    }
    
    void OnSpawned()
    {
        Color matColor = material.color;
        matColor.a = 1;
        material.color = matColor;

        tween = DOTween.ToAlpha(() => material.color, x => material.color = x, 0, 1).SetDelay(1);
        tween.OnComplete(OnTweenComplete);
        tween.OnKill(() => tween = null);
    }
    
    void OnDisable()
    {
        // Finishing the fade and killing it keeps a live tween from driving the material of a
        // disabled object.
        if (tween != null)
        {
            tween.Complete();
            tween.Kill(false);
        }
    }

    void OnTweenComplete()
    {
        PoolManager.Pools["POOL_PROJECTILE_EFFECT"].Despawn(Transform);
    }
}
