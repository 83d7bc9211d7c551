/*
 * Offers the startup sale for the chosen promotion. It returns without finishing while
 * GameManager.IsGuiding is set, or when CACHE.DoCache(StartupSale) returns false. Otherwise a
 * found sale goes through ShowSale with VIP as its follow-up, and a missing sale calls VIP
 * straight away.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Sale")]
    public class StartupSale : SaleWorker
    {
        public SaleManager.Promotion promotion;

        public override void OnEnter()
        {
            if (GameManager.IsGuiding)
            {
                return;
            }
            if (CACHE.DoCache(CACHE_ENUM.StartupSale))
            {
                SaleManager.Sale sale = SaleManager.GetSale(promotion);
                if (!ShowSale(sale, VIP))
                {
                    VIP();
                }
            }
        }

        /// <summary>
        /// Starts GameManager.BuyVIP with an empty completion callback.
        /// </summary>
        void VIP()
        {
            GameManager.BuyVIP(() =>
                {
                }, true);
        }
    }
}
