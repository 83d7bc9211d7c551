/*
 * Adds a step of a float Animator parameter to each BaseWeapon attack, cycling it through values
 * from 1 up to a maximum.
 */
using UnityEngine;

public class AnimationWeapon : BaseWeapon
{
    public Animator AttackAnimator;
    public string AttackAnimatorParameterName;
    public float AttackAnimatorParameterMaxValue = 1;
    private float attackAnimatorParameter;

    protected override void DoAttack()
    {
        base.DoAttack();
        PlayAttackAnimatrion();
    }

    private void PlayAttackAnimatrion()
    {
        if (AttackAnimator == null)
        {
            return;
        }
        // Wraps once the maximum is reached: with max 3 the values sent go 1, 2, 3, 1, and with
        // the default max 1 it is always 1.
        if (attackAnimatorParameter >= AttackAnimatorParameterMaxValue) {
            attackAnimatorParameter = 0;
        }
        attackAnimatorParameter++;
        AttackAnimator.SetFloat(AttackAnimatorParameterName, attackAnimatorParameter);
    }
}
