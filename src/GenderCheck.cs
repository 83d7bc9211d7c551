/*
 * Stores 0 in storeResult when the owning monster's model is exactly "monster18" or "monster19",
 * and 1 for any other model, then finishes. The comparison is exact and case-sensitive.
 */
using UnityEngine;
using HutongGames.PlayMaker;

using System;

[ActionCategory("FPS")]
public class GenderCheck : FsmStateAction
{
    MonsterInfo monsterInfo;
    public FsmInt storeResult;

    public override void OnEnter()
    {
        monsterInfo = GameController.Instance.AllLiveMonsters[Owner];
        if (monsterInfo.MonsterProp.Model.Equals("monster18") || monsterInfo.MonsterProp.Model.Equals("monster19"))
        {
            storeResult.Value = 0;
        }
        else
        {
            storeResult.Value = 1;
        }
        Finish();
    }
}
