using System;


namespace IAP
{
    /// <summary>
    /// One product of IAPInitialize.iapList: the store's own sku and the stores that sell it.
    /// </summary>
    [Serializable]
    public class IAPObject : IAPBase
    {
        [Serializable]
        public class TestDetails
        {
            public string Title;
            public string Description;
            public string Price;
        }

        public string RealStoreSku;
        public IAPStore[] Stores;
        /// <summary>
        /// Details for a test inventory; empty values fall back to RealStoreSku and "$0.00".
        /// </summary>
        public TestDetails Test = new TestDetails();

        /// <summary>
        /// Sold by the current store (IAPInitialize.Store).
        /// </summary>
        public bool Available
        {
            get { return Stores != null && Array.IndexOf(Stores, IAPInitialize.Store) >= 0; }
        }
    }
}
