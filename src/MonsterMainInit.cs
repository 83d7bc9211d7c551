/*
 * Fills a monster's main FSM variables from its registered MonsterInfo: init mode, HP, speeds,
 * hide time, attack mode, spawn and first attack positions, and the preset animation name. For
 * gliding monsters it also sets the glide start and end points. The action finishes only when the
 * owner is found in AllLiveMonsters; otherwise the state stays in this action.
 */
using UnityEngine;

using HutongGames.PlayMaker;
[ActionCategory("FPS")]
public class MonsterMainInit : FsmStateAction
{
    public FsmVector3 SpawnPosition;
    public FsmVector3 AttackPosition;
    public FsmFloat CurrentHP;
    public FsmFloat CurrentCarrierHP;
    public FsmFloat PatrolSpeed;
    public FsmFloat WalkSpeed;
    public FsmFloat HideTime;
    public FsmString InitMode;
    public FsmInt AttackMode;
    public FsmVector3 GlideStart;
    public FsmVector3 GlideEnd;
    public FsmString PresetAnimation;

    private MonsterInfo monsterInfo;
    private MonsterProps monsterProp;
    private MonsterWaves monsterWave;
    private FsmVector3[] attackMoveNodesList;
    public override void OnEnter()
    {
        if (GameController.Instance.AllLiveMonsters.ContainsKey(Owner))
        {
            monsterInfo = GameController.Instance.AllLiveMonsters[Owner];
            monsterProp = monsterInfo.MonsterProp;
            monsterWave = monsterInfo.MonsterWave;
            InitMode.Value = monsterInfo.InitMode.ToString();
            // Init modes are compared by their enum names as strings. For a glide, the first two
            // nodes between the glide start name and the first attack position name become the
            // glide's endpoints.
            if (MonsterInfo.InitType.Glide.ToString().Equals(InitMode.Value)) 
            {
                var nodes = GameController.Instance.FindMoveNodes<string, string>(monsterInfo.GlideStartPosition, monsterWave.AttackPositionNames[0]);
                GlideStart.Value = nodes[0];
                GlideEnd.Value = nodes[1];
            }
            generateMonster();
            Finish();
        }
    }

    void generateMonster() 
    {
        if (monsterProp != null)
        {
            var groupHP = monsterProp.GroupHP;
            // A second entry above 0 separates carrier HP from the monster's own. For example,
            // {300, 100} gives carrier 300 and HP 100, while {200} or {200, 0} gives 200 for both.
            if (groupHP.Length > 1 && groupHP[1] > 0)
            {
                CurrentCarrierHP.Value = groupHP[0];
                CurrentHP.Value = groupHP[1];
            }
            else
            {
                CurrentCarrierHP.Value = groupHP[0];
                CurrentHP.Value = groupHP[0];
            }
            PatrolSpeed.Value = monsterProp.PatrolSpeed;
            WalkSpeed.Value = monsterProp.WalkSpeed;
            HideTime.Value = monsterProp.HideTime;
            AttackMode.Value = monsterProp.AttackMode;
        }
        if (monsterWave != null)
        {
            SpawnPosition.Value = monsterWave.SpawnPositionVector[0];
            AttackPosition.Value = monsterWave.AttackPositions[0];
            // The int is cast to the PresetAnimation enum and stored by name. A value with no
            // named member turns into its digits.
            PresetAnimation.Value = ((MonsterInfo.PresetAnimation)monsterWave.PresetAnimation).ToString();
        }
    }
}
