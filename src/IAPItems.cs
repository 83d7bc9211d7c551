/*
 * Runs the store list. The IAP base class reports inventory, purchase and restore results through
 * these overrides. They grant the product through GameManager, hide one-time items once owned, and
 * lay out the remaining visible items again. Restored transactions are applied quietly, and the
 * refresh happens once the whole restore finishes. Both completion handlers stop the activity
 * indicator started by IAPItem.Purchase or IAPRestore.Restore.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using IAP;
public class IAPItems : IAPItemsBase
{
	public UIGrid grid;
	public UIScrollView view;
	public bool offset = true;
	public static IAPItems Instance;
	protected override void Awake()
	{
		base.Awake();
		// The static field keeps the first instance that wakes; later ones leave it unchanged.
		if (!Instance) Instance = this;
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
	protected override void OnEnable()
	{
		base.OnEnable();
	}
	protected override void QueryInventoryFinished (bool success, string error)
	{
		if (success)
		{
			Refresh();
		}
	}
	protected override void PurchaseFinished (bool success, int code, string error, IAPItemBase item)
	{
		UIPopup.StopActivityIndicator();
		if (success) 
			OnPurchased(item, false, true);
		else 
			UIPopup.ShowMessage("msg-purchase-failed", null, null);
	}
	protected override void RestoreFinished (bool success, string error)
	{
		UIPopup.StopActivityIndicator();
		UIPopup.ShowMessage(success ? "msg-restore-succeed" : "msg-restore-failed", null, null);
		Refresh();
	}
	protected override void TransactionRestored (IAPInfo info)
	{
		// Each restored transaction is applied quietly without a refresh, because RestoreFinished
		// refreshes once at the end.
		OnRestore(info.SKU, false);
	}
	public void OnRestore(IAPSKU SKU, bool refresh = true)
	{

		switch (SKU) 
		{
		case IAPSKU.RemoveAds:
		case IAPSKU.VIP:
		case IAPSKU.GoldPack:
			OnPurchased(iapItems.Find(item => item.SKU == SKU ), true, refresh);
			break;
		case IAPSKU.UnlockAllySolt:
			GameManager.AllySolt2 = true;
			break;
		case IAPSKU.UnlockAlly8:
			// The SKU name minus its first ten characters is the ally key, so UnlockAlly8 looks up
			// "8".
			AllyModel ally = ItemsDataBase.Instance.GetAlly(SKU.ToString().Substring(10));
			ally.IsPurchased = true;
			UIDropDown.ShowGetNewAlly(ally);
			break;
		}
	}
	void OnPurchased (IAPItemBase item, bool quiet, bool refresh)
	{
		if(item.SKU == IAPSKU.RemoveAds)
		{
			GameManager.RemoveAds = true;
			item.gameObject.SetActive(false);
		}
		else if(item.SKU == IAPSKU.VIP) 
		{
			GameManager.OnVIP();
			item.gameObject.SetActive(false);
		}
		else if(item.SKU == IAPSKU.GoldPack) 
		{
			GameManager.OnGoldPack();
			item.gameObject.SetActive(false);
		}
		else 
		{
			// Any other product is treated as a diamond pack and credits the number parsed from
			// its store title.
			GameManager.PlusOrMinusPlayerDiamond(item.Info.Details.Title.ToNumericString().Numeric);
		}
		if (!quiet) UIPopup.ShowMessage("msg-purchase-succeed", null, null);

		if (refresh) Refresh();
	}
	void Refresh ()
	{
		List<IAPItemBase> items = iapItems.FindAll(item => item.gameObject.activeSelf);
		for(int i = 0; i < items.Count; i++)
		{
			// The transform is reset first so repeated refreshes don't stack offsets. With offset
			// on, the pattern repeats every three items: tilt +4 degrees, raise by 10 units, tilt
			// -4 degrees.
			items[i].transform.localRotation = Quaternion.identity;
			items[i].transform.localPosition = Vector3.one;
			if(offset)
			{
				switch (i % 3)
				{
				case 0: items[i].transform.Rotate(0f, 0f, 4f); break;
				case 1: items[i].transform.localPosition += new Vector3(0f, 10f, 0f); break;
				case 2: items[i].transform.Rotate(0f, 0f, -4f); break;
				}
			}
			// Item i gets its widget depths raised by i*10. For example, the third item (i = 2) is
			// raised by 20, but only while its next free depth is at most 30.
			int depth = i * 10;
			GameObject itemObject = items[i].gameObject;
			if(NGUITools.CalculateNextDepth(itemObject) <= depth + 10)
			{
				UIWidget[] widgets = itemObject.GetComponentsInChildren<UIWidget>();
				foreach(UIWidget widget in widgets) widget.depth += depth;
			}
		}
		grid.Reposition();
		view.ResetPosition();
	}
}
