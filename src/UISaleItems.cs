/*
 * Timed item pack shown without a gun: Draw fills the package details directly and adds the
 * invincibility count from SaleManager's current info.
 */
using UnityEngine;

/// <summary>
/// 时效道具特惠
/// </summary>
public class UISaleItems : UISalePackage
{
    public UILabel lbInvincible;

    public override bool Draw()
    {
        // No gun is drawn, so no model or glow is created for this pack.
        this.refreshDetails();
        return true;
    }

    protected override void refreshDetails()
    {
        base.refreshDetails();
        SaleManager.SPInfo inf = SaleManager.GetCurrentInfo();

        this.DrawItem(this.lbInvincible, inf.Invincible);
    }
}
