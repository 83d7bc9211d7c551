/*
 * Regular gun sale: once the base has drawn the gun, clears the title and shows the gun's
 * discounted diamond price next to the enabled price sprite.
 */
using UnityEngine;

/// <summary>
/// 常规特惠
/// </summary>
public class UINormalSale : AbstractUISaleGunAndAlly
{
    public UISprite spPrice;
    public UILabel lbGunPrice;

    public override bool DrawGun(string id)
    {
        if (base.DrawGun(id))
        {
            this.saleTitle.text = string.Empty;
            this.lbGunPrice.text = this.gun.DiscountDiamondPrice.ToString();
            this.spPrice.enabled = true;
            return true;
        }
        return false;
    }
}
