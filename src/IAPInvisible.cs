/*
 * Shows a purchase button only for products flagged invisible and not yet owned, and displays
 * their price. Purchase starts the store request and reports the outcome through popups, calling
 * done once the success message is closed.
 */
using UnityEngine;


public class IAPInvisible : MonoBehaviour
{
	public UILabel price;
	public System.Action done;
	
	
	bool ok, awake;
	IAP.IAPInfo _Info;

	void Awake()
	{
		awake = true;
	}
	
	public IAP.IAPInfo Info
	{
		set
		{
			_Info = value;
			// ok controls both whether the object is shown and whether Purchase does anything;
			// null info makes it false.
			ok = value != null && !value.IsOwned && value.Invisible;

			if(awake && gameObject != null)
				gameObject.SetActive(ok);	// fix value change before MonoBehaviour is awake

			if(value != null && price)
				price.text = value.Details.Price;
		}
		get
		{
			return _Info;
		}
	}

	public void Purchase()
	{
		if(!ok)
			return;

		// The activity indicator appears only if the request starts; the callback stops it before
		// showing the result.
		if(IAP.IAPInitialize.Purchase(Info.SKU, (sku,b,c,m) => {
			UIPopup.StopActivityIndicator();
			if(b) {
				UIPopup.ShowMessage("msg-purchase-succeed", (p) => {
					done();
				});
			} else {
				UIPopup.ShowMessage("msg-purchase-failed");	
			}
		}))
			UIPopup.StartActivityIndicator("msg-purchasing");
		else
			UIPopup.ShowMessage("msg-purchase-failed");
	}
}
