/*
 * Maps a store SKU to the app's SKU, handing back the store SKU unchanged when no mapping is
 * recorded.
 */
using System.Collections.Generic;


public class OpenIAB_ChinaMobile
{
    public static readonly string STORE = "Store_ChinaMobile";
    private static Dictionary<string, string> _storeSku2skuMappings = new Dictionary<string, string>();

    public static string GetSku(string storeSku)
    {
        return _storeSku2skuMappings.ContainsKey(storeSku) ? _storeSku2skuMappings[storeSku] : storeSku;
    }
}
