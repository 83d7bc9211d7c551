using System.Collections.Generic;


namespace IAP
{
    /// <summary>
    /// Answer to one IAPInitialize.Purchase(sku, callback): ok is false when the purchase failed or
    /// was cancelled, with the store's code and message.
    /// </summary>
    public delegate void PurchaseCallback(IAPSKU sku, bool ok, int code, string msg);

    /// <summary>
    /// Listener of the store's answers, kept in IAPInitialize.IEvents; only visible products reach it.
    /// </summary>
    public interface IIAPEvent
    {
        void OnQueryInventorySucceeded(List<IAPInfo> infos);
        void OnQueryInventoryFailed(string error);
        void OnPurchaseSucceeded(IAPInfo info);
        void OnPurchaseFailed(IAPInfo info, int code, string error);
        void OnRestoreSucceeded();
        void OnRestoreFailed(string error);
        void OnTransactionRestored(IAPInfo info);
    }
}
