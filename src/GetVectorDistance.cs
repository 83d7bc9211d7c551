/*
 * Stores the distance from the chosen GameObject to the target point in storeResult. It runs once,
 * or every frame when everyFrame is true.
 */
using UnityEngine;

using HutongGames.PlayMaker;
[ActionCategory("FPS")]
public class GetVectorDistance : FsmStateAction
{
    [RequiredField]
    public FsmOwnerDefault gameObject;
    [RequiredField]
    public FsmVector3 target;
    [RequiredField]
    [UIHint(UIHint.Variable)]
    public FsmFloat storeResult;

    public bool everyFrame;

    public override void Reset()
    {
        gameObject = null;
        target = null;
        storeResult = null;
        // everyFrame defaults to true, so after a reset the action keeps updating and never
        // finishes by itself.
        everyFrame = true;
    }

    public override void OnEnter()
    {
        DoGetDistance();

        if (!everyFrame)
            Finish();
    }

    public override void OnUpdate()
    {
        DoGetDistance();
    }
    
    void DoGetDistance()
    {
        var go = gameObject.OwnerOption == OwnerDefaultOption.UseOwner ? Owner : gameObject.GameObject.Value;
        // A missing object or unset field leaves storeResult unchanged rather than writing a
        // value.
        if (go == null || target == null || storeResult == null)
        {
            return;
        }
        storeResult.Value = Vector3.Distance(go.transform.position, target.Value);
    }
}
