/*
 * Store page for consumable items, browsed from the full item list that Awake loads in play mode.
 * OnEnter turns the 1-based global store link index into the 0-based page index. Draw clones the
 * item prefab as a preview, and refresh always shows it as not yet bought, with coin and diamond
 * prices. Each purchase adds one to the stock count and redraws the page.
 */
using DG.Tweening;
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Store page for consumable items; they can only be bought, never equipped or upgraded.
/// </summary>
public class ItemModelState : AbstractModelState
{

    /// <summary>
    /// Stays null outside play mode, because Awake fills it only while the application is playing.
    /// </summary>
    private ItemModel[] items;

    private int Index
    {
        // The store link index is 1-based, which is why OnEnter subtracts one.
        get { return FsmVariables.GlobalVariables.GetFsmInt("LinkToStore/Index").Value; }
    }

    protected override ItemTypes type
    {
        get { return ItemTypes.Item; }
    }

    private ItemModel item
    {
        get { return Current as ItemModel; }
    }

    /// <summary>
    /// With six items, Amount is 5, so only the first five can be paged to.
    /// </summary>
    protected override int Amount
    {
        // Excludes the last entry of the item list from browsing.
        get { return items.Length - 1; }
    }

    protected override BaseItemModel Current
    {
        get { return items[index]; }
    }

    protected override void Draw()
    {
        // The prefab name is the item ID with no padding, unlike the ally pages.
        var prefab = Resources.Load<GameObject>(string.Format("Prefabs/{0}", Current.ID));
        CurrentModel = prefab ? GameObjectUtils.Instantiate(prefab) : null;

        if (CurrentModel)
        {
            var displayItem = CurrentModel.GetComponent<DisplayItem>();
            // The display component is removed so the preview copy does not run item behaviour.
            Object.DestroyImmediate(displayItem);
            CurrentModel.transform.parent = goModel.transform;
            // Rotate adds 180 degrees on Y to the rotation the clone already has, rather than
            // setting an absolute rotation.
            CurrentModel.transform.Rotate(0f, 180f, 0f);
            // Scale is uniform, so a Scale of 2 gives (2, 2, 2).
            CurrentModel.transform.localScale = Vector3.one * (float)Current.Scale;
            CurrentModel.transform.localPosition = Vector3.zero;
            CurrentModel.SetActive(true);
        }
    }

    protected override void OnShow()
    {
	    if ( CurrentModel )
	    {
		    vp_Layer.Set(CurrentModel, UIMapState.UIModelLayer, true);
	    }
        refresh();
        base.OnShow();
        ui.buttons._TweenAlpha(true, 0f);
        // Passes refresh as the callback, so the prices can be redrawn from the sale handling.
        SaleShow(SaleManager.Promotion.Items, refresh);
        ui.CtrlButton.HideBuyUseCoin();
    }

    protected override void OnHide()
    {
        base.OnHide();
        ui.detailsItem._TweenAlpha(false, 0.25f);
    }

    protected override void refresh()
    {
        refreshItemDetails();
        ui.detailsItem._TweenAlpha(true, 0.25f);
        // Items are never marked as owned, so the before-buy group is always shown and the
        // after-buy group is always hidden.
        ui.beforeBuy._TweenAlpha(true, 0f);

        ui.wgtVirtualCurrency._TweenAlpha(true, 0f);
        ui.lblCashPrice.text = item.CashPrice.ToString("N0");
        ui.lblDiamondPrice.text = item.DiamondPrice.ToString("N0");
        ui.wgtRealCurrency._TweenAlpha(false, 0f);

        ui.afterBuy._TweenAlpha(false, 0.25f);
    }

    private void refreshItemDetails()
    {
        ui.lblItemOwn.text = item.ItemsStock.ToString("N0");
        ui.lblItemDesc.text = item.Description;
    }

    /// <summary>
    /// Equip, Upgrade and OnUpgrade do nothing, because items can only be bought.
    /// </summary>
    public override void Equip(bool isEquiped)
    {
    }

    public override void Upgrade()
    {
    }

    protected override void OnUpgrade()
    {
    }

    protected override void OnPurchase()
    {
        // Each purchase adds one to the stock, and refresh then shows the new count in lblItemOwn.
        ++item.ItemsStock;
        refresh();
    }


    public override void Awake()
    {
        if (Application.isPlaying)
        {
            base.Awake();
            items = ItemsDataBase.Instance.GetAllItems();
        }
    }

    public override void OnEnter()
    {
        // Store link index 1 selects page index 0.
        index = Index - 1;
        base.OnEnter();
    }
}
