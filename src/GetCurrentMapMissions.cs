/*
 * Copies both missions of GameManager.CurrentPlayingGameMap into FSM variables and then finishes.
 * Mission1 and Mission2 are cast to int to fit FsmInt, while targets and localized descriptions
 * are copied as they are. The values are read once on entry, so later changes show up only when
 * the state is entered again.
 */
using UnityEngine;

using HutongGames.PlayMaker;
[ActionCategory("FPS")]
public class GetCurrentMapMissions : FsmStateAction
{
    public FsmInt mission1Type;
    public FsmInt mission1Target;
    public FsmInt mission2Type;
    public FsmInt mission2Target;
    public FsmString mission1Description;
    public FsmString mission2Description;

    public override void OnEnter()
    {
        mission1Type.Value = (int)GameManager.CurrentPlayingGameMap.Mission1;
        mission2Type.Value = (int)GameManager.CurrentPlayingGameMap.Mission2;
        mission1Target.Value = GameManager.CurrentPlayingGameMap.Target1;
        mission2Target.Value = GameManager.CurrentPlayingGameMap.Target2;
        mission1Description.Value = GameManager.CurrentPlayingGameMap.LocalizedMission1Description;
        mission2Description.Value = GameManager.CurrentPlayingGameMap.LocalizedMission2Description;
        Finish();
    }
}
