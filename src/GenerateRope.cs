/*
 * Creates a companion rope monster for the target monster unless isRopeExist is already true. It
 * takes the object from the monster's GenerateRope, registers the rope's MonsterInfo in
 * AllLiveMonsters, and links both MonsterInfos through RelatedMonster. It then copies over the
 * spawn point, the attack prepare time and the wave data.
 */
using UnityEngine;

using HutongGames.PlayMaker;
[ActionCategory("FPS")]
public class GenerateRope : FsmStateAction
{
    public FsmOwnerDefault gameObject;
    public FsmGameObject ropeGO;
    public FsmBool isRopeExist;

    MonsterInfo monsterInfo;
    MonsterInfo ropeMonsterInfo;
    public override void OnEnter()
    {
        var go = gameObject.OwnerOption == OwnerDefaultOption.UseOwner ? Owner : gameObject.GameObject.Value;
        if (go == null) 
        {
            Finish();
            return;
        }
        if (isRopeExist.Value) 
        {
            Finish();
            return;
        }
        monsterInfo = GameController.Instance.AllLiveMonsters[go];
        var ropeGO = monsterInfo.GenerateRope;
        // The rope's FSM stays disabled while its MonsterInfo is filled in and is enabled again at
        // the end, so its states start with these values in place.
        ropeGO.GetComponent<PlayMakerFSM>().enabled = false;
        ropeMonsterInfo = ropeGO.GetComponent<MonsterInfo>();
        ropeMonsterInfo.MonsterProp = new MonsterProps();
        ropeMonsterInfo.MonsterWave = new MonsterWaves();
        GameController.Instance.AllLiveMonsters.Add(ropeGO, ropeMonsterInfo);
        monsterInfo.RelatedMonster = ropeMonsterInfo;
        this.ropeGO.Value = ropeGO;
        ropeMonsterInfo.MonsterWave.SpawnPosition = monsterInfo.MonsterWave.AttackPositionNames[0];
        ropeMonsterInfo.MonsterProp.AttackPrepare = monsterInfo.MonsterProp.AttackPrepare;
        ropeMonsterInfo.CurrentWaveData = monsterInfo.CurrentWaveData;
        ropeMonsterInfo.RelatedMonster = monsterInfo;
        
        ropeGO.GetComponent<PlayMakerFSM>().enabled = true;
        // Setting the flag makes later entries finish early instead of creating a second rope.
        isRopeExist.Value = true;
        Finish();
    }
}
