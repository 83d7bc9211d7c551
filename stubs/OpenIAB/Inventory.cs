// Stand-in for OpenIAB's Inventory, SkuDetails and Purchase: the store's answer to a query, read from and written to JSON.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace OnePF
{
    /// <summary>
    /// Parses a store's JSON answer into two maps keyed by SKU, one of product details and one of
    /// purchases, where each map may be an array or an object and each entry an object or a [sku,
    /// object] pair; other entries are skipped, and a later entry with the same SKU replaces an
    /// earlier one. Purchase.CreateFromSku numbers its order ids from a static counter, and
    /// Serialize writes the same five fields the JObject constructor reads.
    /// </summary>
    public class Inventory
    {
        private readonly Dictionary<string, SkuDetails> skuMap = new Dictionary<string, SkuDetails>();
        private readonly Dictionary<string, Purchase> purchaseMap = new Dictionary<string, Purchase>();

        // {"purchaseMap":[...],"skuMap":[...]}: each entry is an object or a [sku, object] pair.
        public Inventory(string json)
        {
            JObject o = JObject.Parse(string.IsNullOrEmpty(json) ? "{}" : json);
            foreach (JObject entry in Entries(o["skuMap"]))
                AddSkuDetails(new SkuDetails(entry));
            foreach (JObject entry in Entries(o["purchaseMap"]))
                AddPurchase(new Purchase(entry));
        }

        private static IEnumerable<JObject> Entries(JToken map)
        {
            if (map == null)
                yield break;
            foreach (JToken e in map is JObject ? ((JObject)map).PropertyValues() : map.Children())
            {
                JToken v = e is JArray && ((JArray)e).Count == 2 ? e[1] : e;
                if (v is JObject)
                    yield return (JObject)v;
            }
        }

        public void AddSkuDetails(SkuDetails d) { skuMap[d.Sku] = d; }
        internal void AddPurchase(Purchase p) { purchaseMap[p.Sku] = p; }
        public List<SkuDetails> GetAllAvailableSkus() { return new List<SkuDetails>(skuMap.Values); }
        public bool HasPurchase(string sku) { return sku != null && purchaseMap.ContainsKey(sku); }
        public Purchase GetPurchase(string sku) { Purchase p; return sku != null && purchaseMap.TryGetValue(sku, out p) ? p : null; }

        public override string ToString()
        {
            return "{skus: [" + string.Join(", ", skuMap.Keys) + "], purchases: [" + string.Join(", ", purchaseMap.Keys) + "]}";
        }
    }

    public class SkuDetails
    {
        public string Sku { get; private set; }
        public string Title { get; private set; }
        public string Description { get; private set; }
        public string Price { get; private set; }
        public string CurrencyCode { get; private set; }

        // {"sku":..,"title":..,"description":..,"price":..,"currencyCode":..}
        public SkuDetails(string json) : this(JObject.Parse(json)) { }

        internal SkuDetails(JObject o)
            : this((string)o["sku"], (string)o["title"], (string)o["description"], (string)o["price"], (string)o["currencyCode"]) { }

        internal SkuDetails(string sku, string title, string description, string price, string currencyCode)
        {
            Sku = sku ?? string.Empty;
            Title = title ?? string.Empty;
            Description = description ?? string.Empty;
            Price = price ?? string.Empty;
            CurrencyCode = currencyCode ?? string.Empty;
        }

        public override string ToString()
        {
            return string.Format("SkuDetails({0}, {1}, {2})", Sku, Title, Price);
        }
    }

    public class Purchase
    {
        private static int orders;

        public string Sku { get; private set; }
        public string OrderId { get; private set; }
        public string Token { get; private set; }
        public string DeveloperPayload { get; private set; }
        public long PurchaseTime { get; private set; }

        internal Purchase(string json) : this(JObject.Parse(json)) { }

        internal Purchase(JObject o)
        {
            Sku = (string)o["sku"];
            OrderId = (string)o["orderId"];
            Token = (string)o["token"];
            DeveloperPayload = (string)o["developerPayload"];
            PurchaseTime = (long?)o["purchaseTime"] ?? 0;
        }

        private Purchase() { }

        public static Purchase CreateFromSku(string sku, string developerPayload = "")
        {
            int n = ++orders;
            return new Purchase
            {
                Sku = sku,
                OrderId = "standin-order-" + n,
                Token = "standin-token-" + n + "-" + Guid.NewGuid().ToString("N"),
                DeveloperPayload = developerPayload ?? string.Empty,
                PurchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
            };
        }

        public string Serialize()
        {
            return new JObject
            {
                ["sku"] = Sku, ["orderId"] = OrderId, ["token"] = Token,
                ["developerPayload"] = DeveloperPayload, ["purchaseTime"] = PurchaseTime,
            }.ToString(Newtonsoft.Json.Formatting.None);
        }

        public override string ToString()
        {
            return "Purchase(" + Sku + ", " + OrderId + ")";
        }
    }
}
