/*
 * Picks the next patrol destination for the owning monster and disables its attack FSM. On the
 * first entry it caches waypoint names and positions from the wave (spawn points in mode 1, attack
 * points in mode 2) and joins FindMoveNodes results between consecutive names into one node path.
 * Mode 1 goes back and forth between the ends of that path. Mode 2 steps from waypoint to
 * waypoint, looping back to the first, or flagging trucks to leave the scene. Both lists persist
 * across entries of the same action.
 */
using UnityEngine;

using HutongGames.PlayMaker;
using System;
using System.Collections.Generic;
using DG.Tweening;
[ActionCategory("FPS")]
public class PatrolReset : FsmStateAction
{
    public FsmInt patrolMode;
    public FsmVector3 destination;
    public FsmBool isLeaveScene;


    List<Vector3> namesVector = new List<Vector3>();
    List<Vector3> positions = new List<Vector3>();
    String[] names;

    int arrayCount;
    MonsterInfo monsterInfo;
    PlayMakerFSM fsmAttackCompo;
    bool isTruck;
    Vector3 currentPosition;
    int index;

    public override void OnEnter()
    {
        monsterInfo = GameController.Instance.AllLiveMonsters[Owner];
        fsmAttackCompo = monsterInfo.FSMAttackCompo;
        isTruck = Owner.name.StartsWith(GameController.Instance.SpecialModelName["Truck"]);
        currentPosition = Owner.transform.position;
        
        // The lists are filled only once, so a later change of patrolMode has no effect on them.
        if (namesVector.Count <= 0)
        {
            if (patrolMode.Value == 1)
            {
                names = monsterInfo.MonsterWave.SpawnPositionNames;
                namesVector.AddRange(monsterInfo.MonsterWave.SpawnPositionVector);
            }
            else if (patrolMode.Value == 2)
            {
                names = monsterInfo.MonsterWave.AttackPositionNames;
                namesVector.AddRange(monsterInfo.MonsterWave.AttackPositions);
            }            
        }
        if (positions.Count <= 0) 
        {
            arrayCount = names.Length;
            // The end waypoint of each segment is removed so the next segment's start isn't
            // doubled, and the last waypoint is added back after the loop. For example, names
            // A,B,C with segments [A,x,B] and [B,y,C] give the path A,x,B,y,C.
            for (int i = 0; i < arrayCount - 1; i++)
            {
                positions.AddRange(GameController.Instance.FindMoveNodes<string, string>(names[i], names[i + 1]));
                positions.Remove(namesVector[i + 1]);
            }
            positions.Add(namesVector[arrayCount - 1]);
            // From here on, arrayCount counts the nodes in the path, not the names.
            arrayCount = positions.Count;
        }
        
        if (fsmAttackCompo != null)
        {
            fsmAttackCompo.enabled = false;
        }

        if (positions != null)
        {
            if (patrolMode.Value == 1)
            {
                // If the monster stands within 0.1 units of its previous destination, the path is
                // reversed so the far end becomes the new destination. For example, standing at P4
                // of P0..P4 sends it to P0.
                if (Vector3.Distance(currentPosition, destination.Value) < 0.1f)
                {
                    positions.Reverse(0, arrayCount);
                }
                destination.Value = positions[arrayCount - 1];
            }
            else if (patrolMode.Value == 2)
            {
                // Finds the waypoint the monster stands on. A truck that is on no waypoint is
                // treated as being at the first one, so it heads for the second.
                index = namesVector.FindIndex(v => Vector3.Distance(currentPosition, v) < 0.1f);
                if (index < 0 && Owner.name.StartsWith(GameController.Instance.SpecialModelName["Truck"]))
                {
                    index = 0;
                }
                if (index >= 0)
                {
                    if (index < namesVector.Count - 1)
                    {
                        destination.Value = namesVector[index + 1];
                    }
                    else
                    {
                        // At the last waypoint, trucks set isLeaveScene and keep their
                        // destination, while other monsters loop back to the first waypoint.
                        if (isTruck)
                        {
                            isLeaveScene.Value = true;
                        }
                        else
                        {
                            index = 0;
                            isLeaveScene.Value = false;
                            destination.Value = namesVector[index];
                        }
                    }
                } 
            }
        }
        Finish();
    }
}
