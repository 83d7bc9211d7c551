/*
 * Copies a monster's attack settings from its MonsterInfo into FSM variables on entry, then
 * finishes. If the owner itself is not registered in AllLiveMonsters, it is taken as a child of a
 * registered carrier. That carrier's GameObject goes into CarrierGO and its MonsterInfo is used
 * instead.
 */
using UnityEngine;

using HutongGames.PlayMaker;
[ActionCategory("FPS")]
public class MonsterAttackInit : FsmStateAction
{
    public FsmVector3 SpawnPosition;
    public FsmVector3 TargetPosition;
    public FsmFloat HideTime;
    public FsmInt AttackMode;
    public FsmInt Bullets;
    public FsmFloat BulletInterval;
    public FsmFloat AttackPrepare;
    public FsmFloat AttackInterval;
    public FsmBool MoveAttack;
    public FsmBool IsMoving;
    public FsmGameObject CarrierGO;

    MonsterInfo monsterInfo;

    public override void OnEnter()
    {
        if (GameController.Instance.AllLiveMonsters.ContainsKey(Owner))
        {
            monsterInfo = GameController.Instance.AllLiveMonsters[Owner];
        }
        else
        {
            CarrierGO.Value = Owner.transform.parent.gameObject;
            monsterInfo = GameController.Instance.AllLiveMonsters[Owner.transform.parent.gameObject];
        }
        initMonsterAttack();
        Finish();
    }

    /// <summary>
    /// Props and wave are handled separately: a null MonsterProp or MonsterWave leaves its
    /// variables at their previous values.
    /// </summary>
    public void initMonsterAttack()
    {
        if (monsterInfo.MonsterProp != null)
        {
            HideTime.Value = monsterInfo.MonsterProp.HideTime;
            AttackMode.Value = monsterInfo.MonsterProp.AttackMode;
            Bullets.Value = monsterInfo.MonsterProp.Bullets;
            BulletInterval.Value = monsterInfo.MonsterProp.BulletInterval;
            AttackPrepare.Value = monsterInfo.MonsterProp.AttackPrepare;
            AttackInterval.Value = monsterInfo.MonsterProp.AttackInterval;
            // MoveAttack is stored as an int, and only the value 1 counts as true.
            MoveAttack.Value = monsterInfo.MonsterProp.MoveAttack == 1 ? true : false;
            IsMoving.Value = monsterInfo.IsMoving;
        }
        if (monsterInfo.MonsterWave != null)
        {
            // The spawn uses the first spawn position, and the target comes from the shared
            // "Target" entry rather than from the wave.
            SpawnPosition.Value = monsterInfo.MonsterWave.SpawnPositionVector[0];
            TargetPosition.Value = GameController.Instance.AllPositions["Target"].position;
        }
    }
}
