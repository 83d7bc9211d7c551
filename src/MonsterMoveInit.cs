/*
 * Copies the owning monster's movement settings into FSM variables on entry, then finishes.
 */
using UnityEngine;

using HutongGames.PlayMaker;
[ActionCategory("FPS")]
public class MonsterMoveInit : FsmStateAction
{
    public FsmVector3 AttackPosition;
    public FsmInt AttackPositionCount;
    public FsmFloat WalkSpeed;
    public FsmFloat RunSpeed;
    public FsmFloat AttackWait;
    public FsmVector3 LeavePosition;

    private MonsterInfo monsterInfo;
    private MonsterProps monsterProp;
    public override void OnEnter()
    {
        monsterInfo = GameController.Instance.AllLiveMonsters[Owner];
        monsterProp = monsterInfo.MonsterProp;
        initMonsterMove();
        Finish();
    }
    public void initMonsterMove()
    {
        WalkSpeed.Value = monsterProp.WalkSpeed;
        RunSpeed.Value = monsterProp.RunSpeed;

        // A positive run speed replaces the walk speed, so WalkSpeed always holds the speed to
        // move at.
        if (RunSpeed.Value > 0)
        {
            WalkSpeed.Value = RunSpeed.Value;
        }

        // This is the time to wait at an attack position. For example, BulletInterval 0.2, Bullets
        // 5, AttackInterval 1 and HideTime 2 give 1 + 1 + 2 + 0.5 = 4.5 seconds.
        AttackWait.Value = monsterProp.BulletInterval * monsterProp.Bullets + monsterProp.AttackInterval + monsterProp.HideTime + 0.5f;

        AttackPosition.Value = monsterInfo.MonsterWave.AttackPositions[0];
        AttackPositionCount.Value = monsterInfo.MonsterWave.AttackPositions.Length;

        // Only the helicopter model gets a leave point, its last attack position. Other models
        // keep LeavePosition unchanged.
        if (monsterProp.Model.Equals(GameController.Instance.SpecialModelName["Helicopter"]))
        {
            LeavePosition.Value = monsterInfo.MonsterWave.AttackPositions[AttackPositionCount.Value - 1];
        }
    }
}
