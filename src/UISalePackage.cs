/*
 * Package panel that, once the base has drawn the gun, fills the title, discount sprite and four
 * item counts from SaleManager.GetCurrentInfo. refreshDetails is virtual so a subclass can call it
 * and add labels of its own.
 */
using UnityEngine;

/// <summary>
/// 露口，士兵，士兵二代，白金，至尊大礼
/// </summary>
public class UISalePackage : AbstractUISaleGunAndAlly
{
    /// <summary>
    /// 4种道具数字
    /// </summary>
    public UILabel lbC4;
    public UILabel lbDecelerate;
    public UILabel lbEpinephrine;
    public UILabel lbHealth;

    public override bool DrawGun(string id)
    {
        if (base.DrawGun(id))
        {
            this.refreshDetails();
            return true;
        }
        return false;
    }

    protected virtual void refreshDetails()
    {
        SaleManager.SPInfo inf = SaleManager.GetCurrentInfo();
        // An empty Title leaves the label blank instead of looking up an empty key.
        this.saleTitle.text = string.IsNullOrEmpty(inf.Title) ? string.Empty : Localization.Get(inf.Title);
        // Example: Discount 5 builds the key "discount5", and its localized value becomes the
        // sprite name.
        this.spDiscount.spriteName = Localization.Get(string.Format("discount{0}", inf.Discount));
        this.spDiscount.MakePixelPerfect();

        this.DrawItem(this.lbC4, inf.C4);
        this.DrawItem(this.lbDecelerate, inf.Decelerate);
        this.DrawItem(this.lbEpinephrine, inf.Epinephrine);
        this.DrawItem(this.lbHealth, inf.Health);
    }
}
