using UnityEngine;


namespace IAP
{
    /// <summary>
    /// One product shown in the shop (made by IAPItemsBase from its template).
    /// </summary>
    public class IAPItemBase : MonoBehaviour
    {
        public IAPSKU SKU;

        public string Sku
        {
            get { return SKU.ToString(); }
        }

        public virtual IAPInfo Info { get; set; }

        protected virtual void Awake()
        {
        }

        /// <summary>
        /// Asks the store for this visible product; the answer reaches the IAPItemsBase listeners.
        /// </summary>
        /// <returns>false when the purchase could not start</returns>
        public virtual bool Purchase()
        {
            return IAPInitialize.Purchase(SKU);
        }
    }
}
