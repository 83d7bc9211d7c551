/*
 * During the tutorial, puts the game back into a fixed state for the stored guide step before the
 * action finishes. It refunds cash for each purchase and upgrade it undoes. Outside guiding, or
 * for steps other than 2 to 4, it only finishes.
 */
using DG.Tweening;
using HutongGames.PlayMaker;

[ActionCategory("UI")]
public class InitializeGuide : FsmStateAction
{
    public InitializeGuide()
    {
    }

    /// <summary>
    /// The guide step comes from saved preferences, with 1 when none is stored.
    /// </summary>
    private int GuideIdx => xDataPrefs.Get("Guide", "GuideIdx", 1);

    public override void OnEnter()
    {
        if (GameManager.IsGuiding)
        {
            switch (this.GuideIdx)
            {
                case 2:
                    GunModel gun = ItemsDataBase.Instance.GetGunByID("fuqiang01");
                    // Each pass lowers the level first and then refunds the upgrade price read at
                    // the lower level. For example, level 3 refunds the prices at level 2 and then
                    // level 1.
                    while (gun.CurrentLevel>1)
                    {
                        gun.CurrentLevel -= 1;
                        GameManager.PlusOrMinusPlayerCash(gun.CurrentUpgradePrice);
                    }
                    ItemsDataBase.Instance.Equip(gun);
                    break;
                case 3:
                    gun = ItemsDataBase.Instance.GetGunByID("zhuqiang02");
                    // zhuqiang02 is sold back only if owned, refunding its price and upgrades;
                    // zhuqiang03 is equipped either way.
                    if (gun.IsPurchased)
                    {
                        gun.IsPurchased = false;
                        GameManager.PlusOrMinusPlayerCash(gun.CashPrice);
                        while (gun.CurrentLevel > 1)
                        {
                            gun.CurrentLevel -= 1;
                            GameManager.PlusOrMinusPlayerCash(gun.CurrentUpgradePrice);
                        }
                    }
                    ItemsDataBase.Instance.Equip(ItemsDataBase.Instance.GetGunByID("zhuqiang03"));
                    AllyModel[] allAllies = ItemsDataBase.Instance.GetAllAllies();
                    foreach (AllyModel model in allAllies)
                    {
                        // Every ally is unequipped. Ally 2 is also marked unbought, with its price
                        // and upgrades refunded.
                        ItemsDataBase.Instance.Equip(model,false);
                        if (model.ID == "2" &&( model.IsPurchased))
                        {
                            model.IsPurchased = false;
                            GameManager.PlusOrMinusPlayerCash(model.CashPrice);
                            while (model.CurrentLevel > 1)
                            {
                                model.CurrentLevel -= 1;
                                GameManager.PlusOrMinusPlayerCash(model.CurrentUpgradePrice);
                            }
                        }
                    }
                    break;
                case 4:
                    gun = ItemsDataBase.Instance.GetGunByID("fuqiang02");
                    if (gun.IsPurchased)
                    {
                        gun.IsPurchased = false;
                        GameManager.PlusOrMinusPlayerCash(gun.CashPrice);
                        while (gun.CurrentLevel > 1)
                        {
                            gun.CurrentLevel -= 1;
                            GameManager.PlusOrMinusPlayerCash(gun.CurrentUpgradePrice);
                        }
                    }
                    // If the reset gun was equipped, fuqiang01 is equipped in its place.
                    if (gun.IsEquiped)
                    {
                        ItemsDataBase.Instance.Equip(ItemsDataBase.Instance.GetGunByID("fuqiang01"));
                    }
                    break;
                default:
                    break;
            }
        }
        base.Finish();
    }
}
