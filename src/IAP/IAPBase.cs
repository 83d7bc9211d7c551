using System;


namespace IAP
{
    /// <summary>
    /// What a product is, whatever the store: set in the inspector (IAPObject) and copied into IAPInfo.
    /// </summary>
    [Serializable]
    public class IAPBase
    {
        public IAPSKU SKU;
        public bool NonConsumable;
        public bool Subscription;
        /// <summary>
        /// Not listed in the shop; bought only through Purchase(sku, callback).
        /// </summary>
        public bool Invisible;
        public string SpriteName;

        /// <summary>
        /// The sku given to OpenIAB: the IAPSKU name.
        /// </summary>
        public string Sku
        {
            get { return SKU.ToString(); }
        }
    }
}
