/*
 * Holds two unrelated types: a sale panel base whose gun and ally draws always return false, and
 * SaleItem, a list entry tied to one promotion. SaleItem shows itself only while SaleManager
 * returns a sale for that promotion. ShowSale asks for confirmation in a popup, charges through
 * GameManager.SpecialPurchase and, on success, grants the gun, currencies and stock items before
 * checking visibility again, so an entry whose sale is gone hides itself.
 */
using UnityEngine;

public abstract class AbstractUISaleNoGunAndNoAlly : AbstractUISale
{
    public override bool DrawGun(string id)
    {
        return false;
    }

    public override bool DrawAlly(string id)
    {
        return false;
    }
}

public class SaleItem : MonoBehaviour
{
    public SaleManager.Promotion promotion;
    private SaleManager.Sale sale;
    /// <summary>
    /// Keeps check from running before Awake has happened.
    /// </summary>
    private bool awake;

    void Awake()
	{
        awake = true;
        check();
    }

    void check()
    {
        if (awake && this.gameObject != null)
        {
            this.gameObject.SetActive(SaleManager.GetSale(promotion) == null ? false : true);
            // Re-lays the grid and scroll view so a hidden entry leaves no gap; both must exist in
            // the parents, looked up from the parent as a hidden entry finds no component.
            this.transform.parent.GetComponentInParent<UIGrid>().Reposition();
            this.transform.parent.GetComponentInParent<UIScrollView>().ResetPosition();
        }
    }

    public void ShowSale(System.Action action = null)
    {
        // Stored in a field because the reward callback reads it after the popup and the purchase
        // complete.
        sale = SaleManager.GetSale(promotion);
        if (sale != null)
        {
            TDAnalyticsPlugin.TrackingEventWithSingleParam("Gift_Pack", promotion.ToString(), "Detail", "Click");
            SaleManager.SPInfo inf = SaleManager.GetInfo(promotion);
            // The reward lambda runs only after the player presses OK and the purchase reports
            // success; each stock line adds the info's count, e.g. C4 = 3 adds three to the C4
            // stock.
            buySale(sale.PopupType, inf.Price, () =>
            {
                if (sale.Gun != null)
                {
                    // The gun is marked purchased before the new-weapon drop shows it.
                    sale.Gun.IsPurchased = true;
                    UIDropDown.ShowGetNewWeapon(sale.Gun);
                }
                GameManager.PlusOrMinusPlayerDiamond(inf.Diamond);
                GameManager.PlusOrMinusPlayerCash(inf.Coin);
                ItemsDataBase.Instance.GetItem("C4").ItemsStock += inf.C4;
                ItemsDataBase.Instance.GetItem("Decelerate").ItemsStock += inf.Decelerate;
                ItemsDataBase.Instance.GetItem("Epinephrine").ItemsStock += inf.Epinephrine;
                ItemsDataBase.Instance.GetItem("Health").ItemsStock += inf.Health;
                ItemsDataBase.Instance.GetItem("Invincible").ItemsStock += inf.Invincible;
                if (action != null)
                    action();
            });
        }
    }

    private void buySale(UIPopup.Type type, System.Int32 price, System.Action action)
    {
        // N0 gives grouped digits with no decimals, e.g. 12000 shows as 12,000 under an English
        // culture.
        UIPopup.ShowCustomized(type, price.ToString("N0"), delegate (UIPopupResult result)
        {
			if (result == UIPopupResult.OK)
            {
				GameManager.SpecialPurchase(price, delegate(bool bResult)
				{
					if (bResult)
					{
						UIPopup.ShowMessage("msg-purchase-succeed");
						// Rewards are granted before check, so visibility is worked out after the
						// purchase has been applied.
						action();
						check();
                        TDAnalyticsPlugin.TrackingEventWithSingleParam("Gift_Pack", promotion.ToString(), "Detail", "Purchase");
					}
					else
					{
                        // On failure only the message appears; nothing is granted and visibility
                        // is not checked again.
                        UIPopup.ShowMessage("msg-purchase-failed");
					}
                });
			}
        });
    }
}
