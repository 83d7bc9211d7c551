/*
 * Picks a monster's next waypoint. It builds the node list, writes the node at moveLoopCount into
 * destination and advances the counter, wrapping to zero after the last node.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using System.Collections.Generic;

[ActionCategory("FPS")]
public class DestinationReset : FsmStateAction
{
    public FsmVector3 destination;
    public FsmInt moveLoopCount;
    public FsmBool isOrientToPath;
    
    MonsterInfo monsterInfo;
    List<Vector3> moveNodes = new List<Vector3>();

    public override void OnEnter()
    {
        moveNodes.Clear();
        monsterInfo = GameController.Instance.AllLiveMonsters[Owner];

        if (monsterInfo.MonsterProp.Model.Equals(GameController.Instance.SpecialModelName["Helicopter"]))
        {
            moveNodes.AddRange(monsterInfo.MonsterWave.AttackPositions);
            // The helicopter route drops the last attack position. With a single attack position
            // the list becomes empty, and the fallback below refills it.
            moveNodes.RemoveAt(moveNodes.Count - 1);
        }
        else
        {
            if (monsterInfo.MoveNodes != null && monsterInfo.MoveNodes.Length > 0)
            {
                moveNodes.AddRange(monsterInfo.MoveNodes);
            }
            else
            {
                moveNodes.AddRange(GameController.Instance.FindMoveNodes(Owner.transform.position, monsterInfo.MonsterWave.AttackPositions[0]));
            }
        }

        if (moveNodes == null || moveNodes.Count <= 0)
        {
            moveNodes.AddRange(monsterInfo.MonsterWave.AttackPositions);
        }

        if (moveLoopCount.Value < moveNodes.Count)
        {
            destination.Value = moveNodes[moveLoopCount.Value];
            moveLoopCount.Value++;
        }
        // With 3 nodes and a count of 2, destination becomes node 2, and the count goes to 3 and
        // then back to 0. A count already past the list is only reset.
        if (moveLoopCount.Value > moveNodes.Count - 1)
        {
            moveLoopCount.Value = 0;
        }

        if (GameController.Instance.GlideMonsters.Contains(monsterInfo))
        {
            isOrientToPath.Value = false;
        }
        
        Finish();
    }

}
