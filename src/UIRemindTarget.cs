/*
 * Pulses a hint on a timer. After delay seconds it scales the parent and this object between their
 * from and to values while fading the sprite from 1 to 0, each tween running singleLoops loops of
 * duration. When the parent tween completes, tick counts the pulse and, until totalLoops is
 * reached, the same action is scheduled again after interval seconds. Enabling resets the count
 * and starts over.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class UIRemindTarget : MonoBehaviour
{
    public Vector3 targetScaleFrom;
    public Vector3 targetScaleTo;

    public Vector3 parentScaleFrom;
    public Vector3 parentScaleTo;

    public float delay = 1f;
    public int totalLoops = 3;
    public float interval = 0.5f;

    public int singleLoops = 2;

    public float duration = 0.25f;

    private Transform parent;
    private Transform target;
    private UISprite sprite;

    private int tick;
    private Action action;
    private PCT pct;

    void Awake()
    {
        parent = transform.parent;
        target = transform;
        sprite = GetComponent<UISprite>();

        // Starts at rest with the sprite hidden until the first pulse.
        parent.localScale = Vector3.one;
        target.localScale = Vector3.one;
        sprite.alpha = 0f;

        action = () =>
        {
            parent.localScale = parentScaleFrom;
            DOTween.To(
                () => parent.localScale,
                s => parent.localScale = s,
                parentScaleTo, duration)
            .SetLoops(singleLoops)
            .SetId(this)
            .Play()
            .OnComplete(() =>
            {
                // With totalLoops at 3 the action runs three times: tick reaches 1 and 2 and
                // schedules again, then 3 stops it.
                if (++tick < totalLoops)
                {
                    pct = PersistentCoroutine.Timer(interval, action);
                    pct.Start();
                }
            });

            target.localScale = targetScaleFrom;
            DOTween.To(
                () => target.localScale,
                s => target.localScale = s,
                targetScaleTo, duration)
            .SetLoops(singleLoops)
            .SetId(this)
            .Play();

            sprite.alpha = 1f;
            DOTween.To(
                () => sprite.alpha,
                a => sprite.alpha = a,
                0f, duration)
            .SetLoops(singleLoops)
            .SetId(this)
            .Play();
        };
    }

    void OnEnable()
    {
        tick = 0;

        pct = PersistentCoroutine.Timer(delay, action);
        pct.Start();
    }

    void OnDisable()
    {
        // All three tweens use this component as their id, so one Kill stops every running pulse;
        // the pending timer is closed as well.
        DOTween.Kill(this);

        pct.Close();
    }
}
