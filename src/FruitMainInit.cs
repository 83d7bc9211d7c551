/*
 * On entry, copies the world position of the "Target" entry in
 * GameController.Instance.AllPositions into TargetPosition.
 */
using UnityEngine;

using HutongGames.PlayMaker;
[ActionCategory("FPS")]
public class FruitMainInit : FsmStateAction
{
    public FsmVector3 TargetPosition;

    public override void OnEnter()
    {
        TargetPosition.Value = GameController.Instance.AllPositions["Target"].position;
    }
}
