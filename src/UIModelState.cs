/*
 * Holds the store's model-view widgets and forwards button commands to whichever IModelState is
 * the active action of the active state in this object's FSM named FSM. Each command looks that
 * action up again and does nothing if it is not an IModelState. So what next, previous, equip,
 * upgrade and the two purchase paths do depends entirely on the FSM's current state.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

public class UIModelState : MonoBehaviour
{
    /// <summary>
    /// Static list shared by all instances; within this class, only ClearSaleFlags touches it, by
    /// emptying it.
    /// </summary>
    public static List<string> SaleFlags = new List<string>();
    public ModelsSlider modelsSlider;

    public UISprite arrowLeft;
    public UISprite arrowRight;
    public UILabel lblName;
    public UILabel lblLevel;
    public UILabel lblUnlockLevel;
    public GameObject markEuipped;
    public GameObject detailsWeapon;
    public Transform tfDPSAdd;
    public FPSGunSlider gunDPS;
    public FPSGunSlider gunMaxAmmo;
    public FPSGunSlider gunReloadDuration;
    public FPSGunSlider gunRange;
    public GameObject detailsAlly;
    public FPSGunSlider allyDPS;
    public FPSGunSlider allyHP;
    public UILabel lblAllySkill;
    public UILabel lblAllyDesc;
    public GameObject detailsItem;
    public UILabel lblItemOwn;
    public UILabel lblItemDesc;

    public GameObject tagLock;

    public GameObject buttons;

    public GameObject beforeBuy;
    public UIWidget wgtVirtualCurrency;
    public UILabel lblCashPrice;
    public UILabel lblDiamondPrice;
    public UIWidget wgtRealCurrency;
    public IAPInvisible btnIAP;

    public GameObject afterBuy;
    public UILabel lblUpgradePrice;
    public GameObject btnUpgrade;
    public GameObject btnEuip;
    public GameObject btnDiseuip;
    public GameObject equiped;

    public GameObject goUpgraded;

    /// <summary>
    /// Looks up the component on each access instead of caching it.
    /// </summary>
    public UIStoreCtrlButton CtrlButton { get { return beforeBuy.GetComponent<UIStoreCtrlButton>(); } }

    IModelState CurrentModelState
    {
        get
        {
            // Evaluated on every access, so each command below looks up the FSM twice, once for
            // the null check and once for the call.
            return ActionHelpers.GetGameObjectFsm(gameObject, "FSM").Fsm.ActiveState.ActiveAction as IModelState;
        }
    }

    public void Next()
    {
        if (CurrentModelState != null)
        {
            CurrentModelState.Next();
        }
    }

    public void Previous()
    {
        if (CurrentModelState != null)
        {
            CurrentModelState.Previous();
        }
    }

    public void Equip(bool isEquiped)
    {
        if (CurrentModelState != null)
        {
            CurrentModelState.Equip(isEquiped);
        }
    }

    public void Upgrade()
    {
        if (CurrentModelState != null)
        {
            CurrentModelState.Upgrade();
        }
    }

    public void PurchaseWithCoins()
    {
        if (CurrentModelState != null)
        {
            CurrentModelState.PurchaseWithCoins();
        }
    }

    public void PurchaseWithDiamonds()
    {
        if (CurrentModelState != null)
        {
            CurrentModelState.PurchaseWithDiamonds();
        }
    }

    public void ClearSaleFlags()
    {
        SaleFlags.Clear();
    }
}
