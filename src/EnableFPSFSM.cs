/*
 * Turns a move or attack FSM on or off for a monster or ally, choosing it by the suffix of
 * fsmName, and starts a move FSM when it is enabled. OnEnter resolves the owner's info,
 * DoEnableFSM picks the component, and OnExit can set it back.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using HutongGames.PlayMaker.Actions;

[ActionCategory("FPS")]
public class EnableFPSFSM : FsmStateAction
{
    [RequiredField]
    public FsmOwnerDefault gameObject;
    [UIHint(HutongGames.PlayMaker.UIHint.FsmName)]
    public FsmString fsmName;
    public FsmBool enable;
    public FsmBool resetOnExit;
		
	PlayMakerFSM fsmComponent;
    MonsterInfo monsterInfo;
    AllyInfo allyInfo;

    public override void Reset()
    {
        gameObject = null;
        fsmName = string.Empty;
        enable = true;
        resetOnExit = true;

        fsmComponent = null;
        monsterInfo = null;
        allyInfo = null;
    }

    public override void OnEnter()
    {
        // Owners named with an "ally" prefix are allies. Other owners count as monsters only when
        // listed among the live monsters; otherwise neither info is set.
        if (Owner.name.StartsWith("ally"))
        {
            allyInfo = Owner.GetComponent<AllyInfo>();
        }
        else if (GameController.Instance.AllLiveMonsters.ContainsKey(Owner))
        {
            monsterInfo = GameController.Instance.AllLiveMonsters[Owner];
        }

        DoEnableFSM();
        Finish();
    }

    void DoEnableFSM()
    {
        GameObject go = gameObject.OwnerOption == OwnerDefaultOption.UseOwner ? Owner : gameObject.GameObject.Value;
        if (go == null) return;

        // Only monsters supply a move FSM, through their cached component.
        if (fsmName.Value.EndsWith("Move"))
        {
            if (monsterInfo != null)
            {
                fsmComponent = monsterInfo.FSMMoveCompo;
            }
        }
        else if (fsmName.Value.EndsWith("Attack"))
        {
            if (monsterInfo != null)
            {
                fsmComponent = monsterInfo.FSMAttackCompo;
            }
            else if (allyInfo != null)
            {
                // Allies have no cached attack FSM, so it is searched by name on the target object
                // and stored in their info.
                fsmComponent = SearchFSM(go, fsmName.Value);
                allyInfo.FSMAttackCompo = fsmComponent;
            }
        }

        if (fsmComponent == null)
        {
            LogError("Missing FsmComponent!");
            return;
        }

        fsmComponent.enabled = enable.Value;

        //When enable, start fsm immediately.
        if (enable.Value && fsmName.Value.EndsWith("Move"))
        {
            // Trucks get StartMove only while their FSM is in its "Nothing" state; other owners
            // always get it.
            if (Owner.name.StartsWith(GameController.Instance.SpecialModelName["Truck"]))
            {
                if ("Nothing".Equals(fsmComponent.Fsm.ActiveStateName))
                {
                    fsmComponent.SendEvent("StartMove");
                }
            }
            else
            {
                fsmComponent.SendEvent("StartMove");
            }
        }
    }

    /// <summary>
    /// Returns the first FSM component on go whose FsmName equals name, or null when name is empty
    /// or nothing matches.
    /// </summary>
    PlayMakerFSM SearchFSM(GameObject go, string name)
    {
        PlayMakerFSM found = null;

        if (!string.IsNullOrEmpty(name))
        {
            PlayMakerFSM[] fsmComponents = go.GetComponents<PlayMakerFSM>();
            for (int i = 0; i < fsmComponents.Length; i++)
            {
                if (name.Equals(fsmComponents[i].FsmName))
                {
                    found = fsmComponents[i];
                    break;
                }
            }
        }

        return found;
    }

    public override void OnExit()
    {
        if (fsmComponent == null)
        {
            return;
        }

        if (resetOnExit.Value)
        {
            // Sets the opposite of enable, so an FSM enabled by this state is disabled again when
            // the state is left.
            fsmComponent.enabled = !enable.Value;
        }
    }
}
