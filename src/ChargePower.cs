/*
 * Opens the stamina purchase screen with no message, then finishes immediately.
 */
using DG.Tweening;
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("UI/Operation")]
public class ChargePower : FsmStateAction
{
    public override void OnEnter ()
	{
        StaminaManager.Instance.ShowPurchaseStamina(null);
        Finish();
    }
}
