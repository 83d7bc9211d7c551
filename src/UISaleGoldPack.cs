/*
 * Gold pack with fixed contents: title and discount sprite come from localization, then DrawItem
 * shows 80 diamonds, 70 bonus diamonds and 100000 coins. Its base refuses gun and ally draws.
 */
using UnityEngine;

/// <summary>
/// 金砖大礼包
/// </summary>
public class UISaleGoldPack : AbstractUISaleNoGunAndNoAlly
{
    public UILabel lbDiamond;
    public UILabel lbAddDiamond;
    public UILabel lbAddCoin;

    public override bool Draw()
    {
        this.saleTitle.text = Localization.Get("title-Sale-GoldPack");
        // The sprite name itself is a localized string, so the discount art can differ by
        // language.
        this.spDiscount.spriteName = Localization.Get("discount1");
        this.spDiscount.MakePixelPerfect();
        this.DrawItem(this.lbDiamond, 80);
        this.DrawItem(lbAddDiamond,70);
        this.DrawItem(lbAddCoin, 100000);
        return true;
    }
}
