namespace IAP
{
    /// <summary>
    /// The billing store, chosen by the SIM card's carrier (IAPInitialize.Store).
    /// </summary>
    public enum IAPStore
    {
        ChinaMobile,
        ChinaUnicom,
        QuaroLix,
        Undefined
    }
}
