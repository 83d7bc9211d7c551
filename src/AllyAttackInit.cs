/*
 * Copies the owner's ally attack settings (mode, bullet timing and count, prepare and attack
 * intervals, hide time and range) into FSM variables, then finishes.
 */
using DG.Tweening;
using HutongGames.PlayMaker;

[ActionCategory("FPS")]
public class AllyAttackInit : FsmStateAction
{
    public FsmInt AttackMode;
    public FsmFloat BulletInterval;
    public FsmInt Bullets;
    public FsmFloat AttackPrepare;
    public FsmFloat AttackInterval;
    public FsmFloat HideTime;
    public FsmFloat AttackRange;

    AllyProps allyProps;

    public override void OnEnter()
    {
        allyProps = Owner.GetComponent<AllyInfo>().AllyProps;

        initAllyAttack();
        Finish();
    }

    public void initAllyAttack()
    {
        // With no props the variables keep their current values, and OnEnter still finishes.
        if (allyProps == null) return;

        AttackMode.Value = allyProps.AttackMode;
        BulletInterval.Value = allyProps.BulletInterval;
        Bullets.Value = allyProps.Bullets;
        AttackPrepare.Value = allyProps.AttackPrepare;
        AttackInterval.Value = allyProps.AttackInterval;
        HideTime.Value = allyProps.HideTime;
        AttackRange.Value = allyProps.AttackRange;
    }
    
}
