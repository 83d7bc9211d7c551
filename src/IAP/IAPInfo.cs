namespace IAP
{
    /// <summary>
    /// A product as the store listed it: its IAPBase settings, its details and whether it is owned.
    /// </summary>
    public class IAPInfo : IAPBase
    {
        public class IapDetails
        {
            public string Sku;
            public string Title = string.Empty;
            public string Description = string.Empty;
            public string Price = string.Empty;

            public IapDetails(string sku)
            {
                Sku = sku;
            }

            public static explicit operator IapDetails(SkuDetails details)
            {
                return new IapDetails(details.Sku) { Title = details.Title, Description = details.Description, Price = details.Price };
            }
        }

        public string RealStoreSku;
        /// <summary>
        /// The store's inventory held a purchase of it.
        /// </summary>
        public bool IsPurchased;
        /// <summary>
        /// Bought or restored in this session.
        /// </summary>
        public bool IsOwned;
        public IapDetails Details;

        public IAPInfo(IAPBase iap)
        {
            SKU = iap.SKU;
            NonConsumable = iap.NonConsumable;
            Subscription = iap.Subscription;
            Invisible = iap.Invisible;
            SpriteName = iap.SpriteName;
        }
    }
}
