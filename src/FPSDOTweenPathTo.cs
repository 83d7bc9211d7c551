/*
 * Moves the target monster along a node path to a destination with DOTween, optionally turning it
 * to face its heading first. OnEnter finds the monster's MonsterInfo, asks GameController for move
 * nodes between the current position and the destination, and works out the first heading. DoTween
 * then either runs a 0.3 second turn that calls DoPath when it completes, or sets the animator's
 * RunAngle and calls DoPath at once. The path tween finishes the action when it completes. Both
 * tweens follow TimeManager.TimeScale through a callback that OnEnter subscribes and OnExit
 * removes.
 */
using UnityEngine;
using System.Collections.Generic;

using HutongGames.PlayMaker;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

[ActionCategory("FPS")]
public class FPSDOTweenPathTo : FsmStateAction
{
    public FsmOwnerDefault gameObject;
    public FsmVector3 destination;
    public FsmFloat speed;
    public FsmBool orientToPath;
    public FsmBool stopOnExit;
    private List<Vector3> moveNodes = new List<Vector3>();
    Vector3 direction = Vector3.zero;
    private GameObject go;
    private Transform trans;
    Tween lookTween;
    Tween moveTween;
    Animator animator;
    MonsterInfo monsterInfo;
    bool isBoss;
    Vector3 currentPosition;
    int index;
    public override void Reset()
    {
        base.Reset();
        stopOnExit = new FsmBool { Value = true };
    }
    public override void OnEnter()
    {
        base.OnEnter();
        // The target is resolved only on the first entry and kept in go, so later entries reuse it
        // even if the gameObject setting changes.
        if (go == null)
        { 
            go = Fsm.GetOwnerDefaultTarget(gameObject);
        }
        if (go != null)
        {
            trans = go.transform;
            animator = go.GetComponent<Animator>();
            currentPosition = trans.position;
        }
        else
        {
            return;
        }
        monsterInfo = GameController.Instance.AllLiveMonsters[go];
        // Contains is case-sensitive, so only models whose name holds lowercase "boss" get the
        // boss resume logic in OnUpdate.
        isBoss = monsterInfo.MonsterProp.Model.Contains("boss");
        // Nodes from the previous path are cleared so paths don't pile up across entries.
        moveNodes.Clear();
        moveNodes.AddRange(GameController.Instance.FindMoveNodes<Vector3, Vector3>(currentPosition, destination.Value));
        if (moveNodes.Count <= 1)
        {
            direction = destination.Value - currentPosition;
        }
        else
        {
            // A node within 0.1 units of the monster is the one it stands on; removing it makes
            // moveNodes[0] the next node to head for. For example, at (0,0,0) with nodes
            // (0,0,0.05) and (5,0,0), the first node is dropped and the heading is (5,0,0).
            index = moveNodes.FindIndex(v => Vector3.Distance(currentPosition, v) < 0.1f);
            if (index >= 0)
            {
                moveNodes.RemoveAt(index);
            }
            direction = moveNodes[0] - currentPosition;
        }
        // A zero heading means the monster is already there, so the action finishes before any
        // rotation is built from a zero vector.
        if (direction == Vector3.zero)
        {
            Finish();
            return;
        }
        DoTween();
        OnTimeScaleChange();
        TimeManager.Callback += OnTimeScaleChange;
    }
    public override void OnExit()
    {
        base.OnExit();
        // An unset or true stopOnExit kills every tween on the transform, and the OnKill callbacks
        // then null lookTween and moveTween; when it is false, the movement keeps playing after
        // the state exits.
        if (stopOnExit.IsNone)
        {
            trans.DOKill();
        }
        else if (stopOnExit.Value)
        {
            trans.DOKill();
        }
        TimeManager.Callback -= OnTimeScaleChange;
    }

    void DoTween()
    {
        Vector3 euler = Quaternion.LookRotation(direction).eulerAngles;
        if (orientToPath.Value)
        {
            // Pitch and roll are cleared so the turn only yaws the monster.
            euler.x = 0;
            euler.z = 0;
            lookTween = trans.DORotate(euler, 0.3f).OnComplete(DoPath).OnKill(() => { lookTween = null; });
            lookTween.timeScale = TimeManager.TimeScale;
        }
        else
        {
            // eulerAngles gives y in the range 0 to 360, and this wraps it to plus or minus 180
            // for RunAngle, so 270 becomes -90.
            if (euler.y > 180)
            {
                euler.y -= 360;
            }
            else if (euler.y < -180)
            {
                euler.y += 360;
            }
            if (animator != null)
            { 
                animator.SetFloat("RunAngle", euler.y);
            }

            DoPath();
        }
    }

    void DoPath()
    { 
        if (orientToPath.Value)
        {
            // SetSpeedBased makes speed.Value units per second instead of a duration. The X and Z
            // rotation locks together with SetLookAt keep the monster turning only around Y as it
            // faces along the path.
            moveTween = trans.DOPath(moveNodes.ToArray(), speed.Value, PathType.CatmullRom, PathMode.Full3D, 5).SetSpeedBased().SetEase(Ease.Linear).SetOptions(AxisConstraint.None, AxisConstraint.X | AxisConstraint.Z).SetLookAt(0)
            .OnComplete(OnFinish)
            .OnKill(() => { moveTween = null; });
        }
        else 
        {
            moveTween = trans.DOPath(moveNodes.ToArray(), speed.Value, PathType.CatmullRom, PathMode.Full3D, 5).SetSpeedBased().SetEase(Ease.Linear).SetOptions(AxisConstraint.None, AxisConstraint.X | AxisConstraint.Z)
            .OnComplete(OnFinish)
            .OnKill(() => { moveTween = null; });
        }
        moveTween.timeScale = TimeManager.TimeScale;
        // While the FSM is inactive, each tween update pauses the movement. Only bosses are
        // resumed later, in OnUpdate.
        moveTween.OnUpdate(() =>
        {
            if (!Fsm.Active && moveTween.IsPlaying())
            {
                moveTween.TogglePause();
            }
        });
    }
    void OnFinish()
    {
        Finish();
    }

    public override void OnUpdate()
    {
        // Checks only on every fifth frame (frames 5, 10, 15 and so on). A paused boss tween is
        // resumed once the FSM is active again, and its Speed parameter is set back to 1.
        if (Time.frameCount % 5 == 0)
        {
            if (moveTween != null && isBoss)
            {
                if (Fsm.Active && !moveTween.IsPlaying()) 
                {
                    moveTween.TogglePause();
                    if (animator != null)
                    { 
                        animator.SetFloat("Speed", 1);
                    }
                }
            }
       }   
    }

    /// <summary>
    /// Only tweens that are still alive are updated. Killed tweens have already been nulled by
    /// their OnKill callbacks.
    /// </summary>
    void OnTimeScaleChange()
    {
        if (lookTween != null && lookTween.IsActive())
        {
            lookTween.timeScale = TimeManager.TimeScale;
        }
        if (moveTween != null && moveTween.IsActive())
        {
            moveTween.timeScale = TimeManager.TimeScale;
        }
    }
}
