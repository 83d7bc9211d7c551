/*
 * Base for sale actions. ShowSale logs a click, records the current offer in info and runs
 * buySale. buySale shows a price popup; on OK it calls GameManager.SpecialPurchase, then shows a
 * success or failure message. When that message closes, buySale reports the result and finishes.
 * On success, ShowSale's callback grants the offer's gun, diamonds, cash and item stock, and the
 * caller's follow-up runs whatever the result.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Sale")]
    public abstract class SaleWorker:FsmStateAction
    {
        /// <summary>
        /// Price and rewards of the current offer. ShowSale must set this before buySale reads it;
        /// the grant reads it again when the purchase completes.
        /// </summary>
        private SaleManager.SPInfo info;

        protected bool ShowSale(SaleManager.Sale sale, System.Action action = null)
        {
            // A null sale returns false at once, so the caller can fall back (StartupSale calls
            // VIP).
            if (sale != null)
            {
                /// 记录购买点击事件
                TDAnalyticsPlugin.TrackingEventWithSingleParam("Gift_Pack", SaleManager.tick.ToString(), @"Detail", "Click");
                info = SaleManager.GetCurrentInfo();
                buySale(sale.PopupType, (bool result) =>
                {
                    // Rewards are granted only on a confirmed purchase, after the success message
                    // closes: the info amounts are added to diamonds, cash and five item stocks.
                    if (result)
                    {
                        if (sale.Gun != null)
                        {
                            sale.Gun.IsPurchased = true;
                            UIDropDown.ShowGetNewWeapon(sale.Gun);
                        }
                        GameManager.PlusOrMinusPlayerDiamond(info.Diamond);
                        GameManager.PlusOrMinusPlayerCash(info.Coin);
                        ItemsDataBase.Instance.GetItem("C4").ItemsStock += info.C4;
                        ItemsDataBase.Instance.GetItem("Decelerate").ItemsStock += info.Decelerate;
                        ItemsDataBase.Instance.GetItem("Epinephrine").ItemsStock += info.Epinephrine;
                        ItemsDataBase.Instance.GetItem("Health").ItemsStock += info.Health;
                        ItemsDataBase.Instance.GetItem("Invincible").ItemsStock += info.Invincible;
                        
                    }
                    // The caller's follow-up runs whether or not the purchase succeeded.
                    if (action != null)
                    {
                        action();
                    }
                });
                return true;
            }
            return false;
        }

        void buySale(UIPopup.Type type, System.Action<bool> action)
        {
            // "N0" formats the price with group separators and no decimals, e.g. 1500 as "1,500"
            // in an English culture.
            UIPopup.ShowCustomized(type, info.Price.ToString("N0"), (result) =>
            {
                if (result == UIPopupResult.OK)
                {
                    GameManager.SpecialPurchase(info.Price, (bResult) =>
                    {
                        if (bResult)
                        {
                            UIPopup.ShowMessage("msg-purchase-succeed", (popupResult) =>
                                {
                                    // The reward callback runs before Finish, so the grants land
                                    // while the state is still active.
                                    action(true);
                                    Finish();
                                });

                            //统计礼包购买成功数
                            TDAnalyticsPlugin.TrackingEventWithSingleParam("Gift_Pack", SaleManager.tick.ToString(), @"Detail", "Purchase");
                        }
                        else
                        {
                            UIPopup.ShowMessage("msg-purchase-failed", (popupResult) =>
                                {
                                    action(false);
                                    Finish();
                                });
                        }
                    }, true);
                }
                else
                {
                    // Any popup result other than OK reports false and ends the action without a
                    // purchase.
                    action(false);
                    Finish();
                }
            });
        }


        void BACKUP(UIPopup.Type Type, IAPSKU SKU, System.Action action)
        {
            UIPopup.ShowCustomized(Type, IAP.IAPInitialize.GetIAPInfo(SKU).Details.Price, (result) =>
            {
                if (result == UIPopupResult.OK)
                {
                    if (IAP.IAPInitialize.Purchase(SKU, (sku, b, code, msg) =>
                    {
                        UIPopup.StopActivityIndicator();
                        if (b)
                        {
                            action();
                            UIPopup.ShowMessage("msg-purchase-succeed", (popupResult) =>
                            {
                                Finish();
                            });
                        }
                        else
                        {
                            UIPopup.ShowMessage("msg-purchase-succeed", (popupResult) =>
                            {
                                Finish();
                            });
                        }
                    }))
                    {
                        UIPopup.StartActivityIndicator("msg-purchasing");
                    }
                    else
                    {
                        Finish();
                    }
                }
                else
                {
                    Finish();
                }
            });
        }
    }
}
