using UnityEngine;

namespace com.lanbenex.ufps {
    /// <summary>
    /// Battle item button. A click uses one of Item (ItemModel.Use spends the stock, or diamonds
    /// when none is left); only when that succeeds does done() run the item's effect.
    /// </summary>
    public class BaseItemButton : NGUIControl {
        public ItemModel.ItemName Item;

        private ItemModel m_ItemModel;

        protected ItemModel Model {
            get {
                if (m_ItemModel == null) {
                    m_ItemModel = ItemsDataBase.Instance.GetItem(Item.ToString());
                }
                return m_ItemModel;
            }
        }

        protected virtual void Update() {
        }

        protected virtual void OnClick() {
            Model.Use(result => {
                if (result) {
                    done();
                }
            });
        }

        /// <summary>
        /// The item's effect; subclasses do their part and then call this.
        /// </summary>
        protected virtual void done() {
        }
    }
}
