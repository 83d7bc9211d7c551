using System;


namespace IAP
{
    /// <summary>
    /// A product's store details, as the store answers them or as IAPCache keeps them.
    /// </summary>
    [Serializable]
    public class SkuDetails
    {
        public string Sku;
        public string Title;
        public string Description;
        public string Price;

        public static explicit operator SkuDetails(OnePF.SkuDetails details)
        {
            return new SkuDetails() { Sku = details.Sku, Title = details.Title, Description = details.Description, Price = details.Price };
        }
    }
}
