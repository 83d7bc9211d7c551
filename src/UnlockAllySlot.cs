/*
 * Runs the unlock-ally-slot purchase as a chain of popups: confirm the diamond price, buy, report
 * success, then offer to open the store. The state stays active until a callback either sends
 * OpenStore or finishes the action.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

[ActionCategory("UI/PrepareState")]
public class UnlockAllySlot : FsmStateAction
{
    ///  20 diamonds for Slot 2
    public const int UNLOCK_ALLY_SOLT_DIAMOND_PRICE = 20;


    public UnlockAllySlot()
    {
    }


    public override void OnEnter()
    {
        // Cancel, or any result other than OK, finishes the action without buying.
        UIPopup.ShowAlert(Localization.Format("msg-unlock-ally-solt", UNLOCK_ALLY_SOLT_DIAMOND_PRICE), result =>
        {
            if (result == UIPopupResult.OK)
            {
                // A false result finishes the action; true continues to the success message.
                GameManager.SpecialPurchase(UNLOCK_ALLY_SOLT_DIAMOND_PRICE, ret =>
                {
                    if (ret)
                    {
                        UIPopup.ShowMessage("msg-purchase-succeed", popupResult =>
                        {
                            // The slot flag is set only after the success message is dismissed,
                            // whichever button closed it.
                            GameManager.AllySolt2 = true;

                            UIPopup.ShowAlert("msg-equip-ally", b2 =>
                            {
                                if (b2 == UIPopupResult.OK)
                                {
                                    // Leaves the state through the OpenStore event rather than
                                    // through Finish.
                                    this.Fsm.Event("OpenStore");
                                }
                                else
                                {
                                    this.Finish();
                                }
                            }, null);
                        }, null);
                    }
                    else
                    {
                        this.Finish();
                    }
                }, true);
            }
            else
            {
                this.Finish();
            }
        }, null);
    }

    /// <summary>
    /// BACKUP: will go to IAP
    /// </summary>
    private void BACKUP()
    {
        // Same chain, but priced and paid through the in-app purchase SKU instead of diamonds.
        UIPopup.ShowAlert(Localization.Format("msg-unlock-ally-solt", IAP.IAPInitialize.GetIAPInfo(IAPSKU.UnlockAllySolt).Details.Price), result =>
        {
            if (result == UIPopupResult.OK)
            {
                // Purchase returns whether the request started; only then is the activity
                // indicator shown, and the purchase callback stops it before showing the outcome.
                if (IAP.IAPInitialize.Purchase(IAPSKU.UnlockAllySolt, (sku, b, code, msg) =>
                {
                    UIPopup.StopActivityIndicator();

                    if (b)
                    {
                        UIPopup.ShowMessage("msg-purchase-succeed", popupResult =>
                        {
                            GameManager.AllySolt2 = true;

                            UIPopup.ShowAlert("msg-equip-ally", b2 =>
                            {
                                if (b2 == UIPopupResult.OK)
                                {
                                    this.Fsm.Event("OpenStore");
                                }
                                else
                                {
                                    this.Finish();
                                }
                            }, null);
                        }, null);
                    }
                    else
                    {
                        // This message has no callback, so it is queued and the action finishes
                        // right away.
                        UIPopup.ShowMessage("msg-purchase-failed");

                        this.Finish();
                    }
                }))
                {
                    UIPopup.StartActivityIndicator("msg-purchasing");
                }
                else
                {
                    this.Finish();
                }
            }
            else
            {
                this.Finish();
            }
        }, null);
    }
}
