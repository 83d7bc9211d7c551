/*
 * Prepares an ally on spawn: finds its spawn point, flags whether to move it there, applies its
 * skill benefits and fills HP from its props.
 */
using UnityEngine;

using HutongGames.PlayMaker;

using DG.Tweening;

[ActionCategory("FPS")]
public class AllyMainInit : FsmStateAction
{
    public FsmFloat CurrentHP;
    public FsmVector3 SpawnPosition;
    public FsmBool SetPosition;

    AllyInfo allyInfo;
    AllyProps allyProps;

    public override void OnEnter()
    {
        allyInfo = Owner.GetComponent<AllyInfo>();
        allyProps = allyInfo.AllyProps;

        // Spawn points are keyed "Ally0" plus the ally number, so ally 3 looks up "Ally03".
        if (GameController.Instance != null && GameController.Instance.AllPositions.ContainsKey("Ally0" + allyInfo.No))
        {
            SpawnPosition.Value = GameController.Instance.AllPositions["Ally0" + allyInfo.No].position;
        }

        // A zero vector counts as no spawn point, so the FSM is told not to move the ally.
        if (Vector3.zero.Equals(SpawnPosition.Value))
        {
            SetPosition.Value = false;
        }
        else
        {
            SetPosition.Value = true;
        }

        AlliesController.Instance.IncreaseAllySkillBenifits(allyInfo.AllySkills);
        CurrentHP.Value = allyProps.HP;
        Finish();
    }
}
