/*
 * Turns a billing result string of the form "storeSku|status" into OpenIAB purchase events,
 * mapping the store SKU back through OpenIAB_ChinaMobile.GetSku on success.
 */
using OnePF;
using UnityEngine;


public class CmBillingPlugin : MonoBehaviour
{
    private void OnBillingResult(string result)
    {
        string[] strs = result.Split('|');

        // Needs at least two '|' fields; "1" succeeds, "0" and "2" fail, "3" cancels, and any
        // other status sends no event.
        switch (strs[1])
        {
            case "1":
                OpenIAB.EventManager.SendMessage("OnPurchaseSucceeded", Purchase.CreateFromSku(OpenIAB_ChinaMobile.GetSku(strs[0])).Serialize());
                break;
            case "0":
            case "2":
                OpenIAB.EventManager.SendMessage("OnPurchaseFailed", string.Format("{0}|{1}", 10086, "道具支付失败"));
                break;
            case "3":
                OpenIAB.EventManager.SendMessage("OnPurchaseFailed", string.Format("{0}|{1}", -10086, "道具支付已取消"));
                break;
        }
    }
}
