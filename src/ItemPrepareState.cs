/*
 * Shows the preview model, name and owned count of one item in a preparation slot. The slot number
 * index is 1-based and read from the full item list. The prefab clone loses its DisplayItem
 * component, is parented under the owner and is set on the UI model layer. refresh adds the owned
 * count to the base refresh output.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class ItemPrepareState : AbstractNotGunPrepareState
{
    /// <summary>
    /// Label for the owned count; it is assigned outside this code.
    /// </summary>
    public UILabel lblOwn;
    /// <summary>
    /// Kept so that refresh can read the stock count after OnEnter.
    /// </summary>
    private ItemModel item;
    protected override ItemTypes type
    {
        get { return ItemTypes.Item; }
    }

    public override void OnEnter()
    {
        base.OnEnter();
        var itemAry = ItemsDataBase.Instance.GetAllItems();
        // Selects by position in the full item list, not in any equipped list.
        item = itemAry[(index - 1)];
        if (item != null)
        {
            var prefab = Resources.Load<GameObject>(string.Format("Prefabs/{0}", item.ID));
            // The prefab is not switched off before cloning, and the clone is never explicitly
            // activated here.
            Model = prefab ? GameObjectUtils.Instantiate(prefab) : null;

            if (Model)
            {
                var displayItem = Model.GetComponent<DisplayItem>();
                UnityEngine.Object.DestroyImmediate(displayItem);
                Model.transform.parent = Owner.transform;
                Model.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
                Model.transform.localScale = Vector3.one * (float)item.Scale;
                Model.transform.localPosition = Vector3.zero;
                vp_Layer.Set(Model, UIMapState.UIModelLayer, true);
            }

            lblName.text = item.LocalizedName;
            // Runs only when an item was found, since refresh reads item.
            refresh();
        }
    }

    protected override void refresh()
    {
        // The base refresh runs first, and then the owned-count label is set.
        base.refresh();
        // Counts above 999 are shown as "999+", so 1500 displays as "999+".
        lblOwn.text = string.Format("{0}{1}", Localization.Get("lb-ItemOwn"), item.ItemsStock > 999 ? "999+" : item.ItemsStock.ToString());
    }
}
