/*
 * Describes promotional sales. GetSale builds a Sale for a promotion and records the last valid
 * one in static state, which GetCurrentInfo and GunID then read. GetInfo supplies the fixed title,
 * price, discount, gun ID and item counts for each promotion.
 */
using System;

public class SaleManager
{
	[Serializable]
	public enum Promotion {
		Halo,
		Thor,
		AdColony,
		GoldAK47,
		Frostwolf,
		Items,
		GoldM82A1,
		AT4CS,
		_MAX
	}

	public class Sale
	{
		public GunModel Gun;
		public UIPopup.Type PopupType;
	}

	public static string GunID {
		get; private set; 
	}

	private static Promotion key;
	/// <summary>
	/// The promotion that GetCurrentSale looks up; _MAX matches no case, so by default it yields no
	/// sale.
	/// </summary>
	public static Promotion tick = Promotion._MAX;

	public static Sale GetCurrentSale()
	{
		return GetSale(tick);
	}

	public static Sale GetSale(Promotion promotion)
	{
		Sale sale = null;
		// Gun promotions yield a sale only if the gun exists and is not purchased yet. Items
		// always yields one, and AdColony or _MAX yield null.
		switch (promotion)
		{
		// Gun Sale
		case Promotion.Halo:
		case Promotion.Thor:
		case Promotion.GoldAK47:
		case Promotion.Frostwolf:
		case Promotion.GoldM82A1:
		case Promotion.AT4CS:
			var items = ItemsDataBase.Instance;
			var info = GetInfo(promotion);
			GunModel gun = items.GetGunByID(info.Gun);
			if (gun != null && !gun.IsPurchased)
			{
				sale = new Sale() {
					Gun = gun,
					PopupType = UIPopup.Type.SalePackage,
				};
			}
			break;

		case Promotion.Items:
			sale = new Sale() {
				PopupType = UIPopup.Type.SaleItems,
			};
			break;
		}

		// Every call overwrites key and GunID, so a failed lookup also clears the previous current
		// sale.
		if (sale != null)
		{
			key = promotion;
			GunID = sale.Gun != null ? sale.Gun.ID : string.Empty;
		}
		else
		{
			key = Promotion._MAX;
			GunID = string.Empty;
		}

		return sale;
	}

	public struct SPInfo
	{
		public string Title;
		public int Discount;
		public int Price;
		public string Gun;
		public int Diamond;
		public int Coin;
		public int C4;
		public int Decelerate;
		public int Epinephrine;
		public int Health;
		public int Invincible;
	}

	public static SPInfo GetCurrentInfo()
	{
		return GetInfo(key);
	}

	public static SPInfo GetInfo(Promotion promotion)
	{
		SPInfo info = new SPInfo();
		switch (promotion)
		{
		case Promotion.Items:
			info.Title = "title-Sale-Items";
			info.Discount = 2;
			info.Price = 20;
			info.Gun = string.Empty;
			info.Invincible = 5;
			break;
		case Promotion.Halo:
			info.Title = "title-Sale-Halo";
			info.Discount = 3;
			info.Price = 300;
			info.Gun = "fuqiang05";
			break;
		case Promotion.Thor:
			info.Title = "title-Sale-Thor";
			info.Discount = 2;
			info.Price = 300;
			info.Gun = "zhuqiang13";
			break;
		case Promotion.Frostwolf:
			info.Title = "title-Sale-Frostwolf";
			info.Discount = 1;
			info.Price = 300;
			info.Gun = "zhuqiang11";
			break;
		case Promotion.AT4CS:
			info.Title = "title-Sale-AT4CS";
			info.Discount = 1;
			info.Price = 300;
			info.Gun = "hjt03";
			break;
		case Promotion.GoldAK47:
			info.Title = "title-Sale-GoldAK47";
			info.Discount = 1;
			info.Price = 350;
			info.Gun = "zhuqiang14";
			break;
		case Promotion.GoldM82A1:
			info.Title = "title-Sale-GoldM82A1";
			info.Discount = 1;
			info.Price = 350;
			info.Gun = "fuqiang06";
			break;
		}
		// These four item counts are set for every promotion, including those with no case above,
		// while Invincible is set only for Items.
		info.C4 = 5;
		info.Decelerate = 5;
		info.Epinephrine = 5;
		info.Health = 5;
		return info;
	}
}
