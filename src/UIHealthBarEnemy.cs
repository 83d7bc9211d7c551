using UnityEngine;
using HutongGames.PlayMaker;

/// <summary>
/// Health bar of an enemy, spawned from the HUD pool by MonsterInfo. It follows the monster's
/// chest; Show, called on every hit, fills it with CurrentHP / MaxHP and makes it visible, Hide
/// makes it invisible.
/// </summary>
public class UIHealthBarEnemy : MonoBehaviour
{
    public UIProgressBar bar;

    private MonsterInfo target;

    public MonsterInfo Target
    {
        set
        {
            target = value;
            UIFollowTarget follow = GetComponent<UIFollowTarget>();
            if (follow != null && target != null)
            {
                follow.target = target.ChestTransform;
            }
            Hide();
        }
    }

    public void Show()
    {
        if (bar == null)
        {
            bar = GetComponentInChildren<UIProgressBar>();
        }
        if (bar != null && target != null && target.FSMMainCompo != null)
        {
            FsmFloat hp = target.FSMMainCompo.Fsm.Variables.FindFsmFloat("CurrentHP");
            if (hp != null)
            {
                bar.value = hp.Value / target.MaxHP;
            }
        }
        SetAlpha(1f);
    }

    public void Hide()
    {
        SetAlpha(0f);
    }

    private void SetAlpha(float alpha)
    {
        UIRect rect = GetComponent<UIRect>();
        if (rect != null)
        {
            rect.alpha = alpha;
        }
    }
}
