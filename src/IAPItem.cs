/*
 * Shows one in-app product in the store list. Assigning Info fills in the sprite, the price, and
 * either a diamond count or a localized title. Purchase shows a busy indicator, which IAPItems
 * stops when the purchase finishes. ShowMessage opens the VIP or gold-pack offer dialog for those
 * two products.
 */
using UnityEngine;
using System;
using DG.Tweening;
using IAP;
public class IAPItem : IAPItemBase
{
	public UISprite main;
	public UILabel price;
	public UILabel title;
	public UILabel diamonds;
	public UILabel free;
	public override IAPInfo Info
	{
		get { return base.Info; }
		set
		{
			base.Info = value;
			if (value != null)
			{
				main.spriteName = value.SpriteName;	
                main.MakePixelPerfect();
				price.text = value.Details.Price;
				// All optional parts are hidden first, so an item given a new product drops the
				// badges of its previous one; the branch below turns the needed ones back on.
				NGUITools.SetActiveSelf(free.transform.parent.parent.gameObject, false);
				NGUITools.SetActiveSelf(diamonds.transform.parent.gameObject, false);
                NGUITools.SetActiveSelf(title.gameObject, false);
				// Any SKU whose enum value lies between Diamond_1 and Diamond_6 inclusive counts
				// as a diamond pack. The free badge shows only when the title yields a non-empty
				// free string.
				if (value.SKU >= IAPSKU.Diamond_1 && value.SKU <= IAPSKU.Diamond_6) {
					diamonds.text = value.Details.Title.ToNumericString().String;
					NGUITools.SetActiveSelf(diamonds.transform.parent.gameObject, true);
					free.text=value.Details.Title.FreeString();
					NGUITools.SetActiveSelf(free.transform.parent.parent.gameObject, !string.IsNullOrEmpty(free.text));
				} else {
					this.OnLocalize();
					NGUITools.SetActiveSelf(title.gameObject, true);
				}
			}
		}
	}
	protected override void Awake()
	{
		base.Awake();
	}
	public override bool Purchase ()
	{
		bool succeed = base.Purchase();
		// The indicator starts only when the base purchase was accepted, so a refused purchase
		// leaves no spinner waiting for a result.
		if(succeed)
		{
			UIPopup.StartActivityIndicator("msg-purchasing");
		}
		return succeed;
	}
	public void ShowMessage ()
	{
		switch(Info.SKU)
		{
			case IAPSKU.VIP:
				GameManager.BuyVIP(()=>{}, false);
				break;
			case IAPSKU.GoldPack:
				GameManager.ShowSaleGoldPack(()=>{});
				break;
		}
	}
	/// <summary>
	/// VIP and gold-pack titles are built from GameManager amounts with thousands separators. Other
	/// SKUs look up a key such as title-IAP- followed by Sku, falling back to the store title
	/// without brackets.
	/// </summary>
	void OnLocalize ()
	{
		if (Info != null)
		{
			if(Info.SKU == IAPSKU.VIP) 
			{
				title.text = Localization.Format("title-IAP-VIP", GameManager.VIPAddCoin.ToString("N0"));
			}
			else if(Info.SKU == IAPSKU.GoldPack) 
			{
				title.text = Localization.Format("title-IAP-GoldPack", GameManager.GoldPackDiamond.ToString("N0"), GameManager.GoldPackAddDiamond.ToString("N0"), GameManager.GoldPackAddCoin.ToString("N0"));
			}
			else
			{
				string key = string.Format("title-IAP-{0}", Info.Sku);
				title.text = Localization.Exists(key) ? Localization.Get(key) : Info.Details.Title.WithoutBrackets();
			}
		}
	}
}
