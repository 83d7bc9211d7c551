/// <summary>
/// The products sold for real money. The name is the OpenIAB sku (IAPBase.Sku); the diamond packs
/// and the coin packs are contiguous runs (compared with &gt;= and &lt;=); UnlockAlly8 ends in the
/// ally's ID; the guns are their CNames (Name without spaces and hyphens).
/// </summary>
public enum IAPSKU
{
    Undefined = 0,
    VIP,
    GoldPack,
    Diamond_1,
    Diamond_2,
    Diamond_3,
    Diamond_4,
    Diamond_5,
    Diamond_6,
    Money16,
    Money21,
    RemoveAds,
    UnlockAllySolt,
    UnlockAlly8,
    RecoverStamina,
    Frostwolf,
    Thor,
    GoldAK47,
    Halo,
    GoldM82A1,
    AT4CS
}
