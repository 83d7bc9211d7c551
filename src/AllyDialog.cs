/*
 * Sets the ally's index from its object name and picks a help or thanks message, removing the
 * ally's skill benefits when it is dead.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("FPS")]
public class AllyDialog : FsmStateAction
{
    public FsmInt allyIndex;
    public FsmString message;
    public FsmBool isDead;
    AllyInfo allyInfo;

    public override void OnEnter()
    {
        allyInfo = Owner.GetComponent<AllyInfo>();
        // Characters 4 and 5 of the name hold the index, so "ally07" gives "07" and then 7. The
        // name needs at least six characters.
        string digits = Owner.name.Substring(4, 2);
        if (digits.StartsWith("0"))
        {
            allyIndex.Value = int.Parse(digits.Substring(1));
        }
        else
        {
            allyIndex.Value = int.Parse(digits);
        }
        if (isDead.Value)
        {
            message.Value = Localization.Get("msg-ally-help");
            AlliesController.Instance.DecreaseAllySkillBenifits(allyInfo.AllySkills);
        }
        else
        {
            message.Value = Localization.Get("msg-ally-thanks");
        }
        Finish();
    }
}
