/*
 * Browsing state for allies, built on AbstractModelState. It loads every ally in Awake and picks a
 * starting ally from the last recorded equip slot or the first equipped ally. For each ally it
 * spawns a UI prefab and fills labels, stat sliders, prices and purchase, equip and upgrade
 * buttons. Purchases and upgrades update the ally model, refresh the screen and offer to equip it.
 * An ally with a matching IAPSKU entry is sold for real money instead of coins and diamonds.
 */
using System;
using DG.Tweening;
using UnityEngine;
using HutongGames.PlayMaker;
using UnityEngine.Assertions;

public class AllyModelState : AbstractModelState
{
    #region FSM Variables

    /// <summary>
    /// Filled in Awake; Amount and Current both read it through index.
    /// </summary>
    private AllyModel[] allies;

    #endregion

    protected override ItemTypes type
    {
        get { return ItemTypes.Ally; }
    }

    private AllyModel ally
    {
        get { return Current as AllyModel; }
    }

    private bool IsLevelMax
    {
        get { return ally.CurrentLevel == ally.MaxLevel; }
    }

    protected override int Amount
    {
        get { return allies.Length; }
    }

    protected override BaseItemModel Current
    {
        get { return allies[index]; }
    }

    protected override void Draw()
    {
        // The ID is padded to two digits, e.g. ID "3" loads "Prefabs/ui_ally03".
        var prefab = Resources.Load<GameObject>(string.Format("Prefabs/ui_ally{0}", Current.ID.PadLeft(2, '0')));
        // The prefab is deactivated before copying so the copy starts inactive and is activated
        // only after it is parented, rotated, scaled and placed.
        if (prefab) prefab.SetActive(false);
        CurrentModel = prefab ? GameObjectUtils.Instantiate(prefab) : null;

	    if ( CurrentModel )
	    {
		    CurrentModel.transform.parent = goModel.transform;
		    CurrentModel.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
		    CurrentModel.transform.localScale = new Vector3(96f, 96f, 96f);
		    CurrentModel.transform.localPosition = new Vector3(0f, -130f, 0f);
		    CurrentModel.SetActive(true);
	    }
        // Restores the prefab asset's active state after the copy is made.
        if (prefab) prefab.SetActive(true);
    }

    protected override void OnShow()
    {
	    if ( CurrentModel )
	    {
		    vp_Layer.Set(CurrentModel, UIMapState.UIModelLayer, true);
	    }

	    // refresh runs before base.OnShow, so the level and price labels are set when the name and
	    // arrows fade in.
	    refresh();
        base.OnShow();

		// Treats LevelMode as bit flags: if either fruit flag is set, the buy buttons are hidden
		// and the lock tag shown.
		bool isFruitMode = (GameManager.CurrentPlayingGameMap.LevelMode & (LevelMode.FruitTime | LevelMode.FruitHP)) != 0;
		ui.buttons._TweenAlpha( !isFruitMode, 0f );
		ui.tagLock._TweenAlpha( isFruitMode, 0f );
        ui.CtrlButton.HideBuyUseDiamond();
    }

    protected override void OnHide()
    {
        base.OnHide();
        ui.lblLevel._TweenAlpha(false, 0.25f);
        ui.lblUnlockLevel.parent._TweenAlpha(false, 0.25f);
		ui.detailsAlly._TweenAlpha( false, 0.25f );
        ui.markEuipped._TweenAlpha(false, 0.25f);
    }

    protected override void refresh()
    {
        ui.lblLevel.text = Localization.Format("lb-Lv", ally.CurrentLevel);
        ui.lblLevel._TweenAlpha(true, 0.25f);

        ui.lblUnlockLevel.text = Localization.Format("lb-Lv", ally.UnlockLevel);
        // The unlock requirement shows only while the player is below the ally's unlock level and
        // the ally is not yet bought.
        ui.lblUnlockLevel.parent._TweenAlpha(GameManager.PlayerLevel < ally.UnlockLevel && !ally.IsPurchased, 0.25f);
        
		refreshAllyDetails();
		ui.detailsAlly._TweenAlpha( true, 0.25f );

		ui.beforeBuy._TweenAlpha( !ally.IsPurchased, 0f );

		// The ID picks a possible real-money product, e.g. ID "8" gives "UnlockAlly8". If IAPSKU
		// defines that name, the real-money widget replaces the coin and diamond prices, and it is
		// visible only once IAP is ready.
		string key = string.Format( "UnlockAlly{0}", ally.ID );
		if ( Enum.IsDefined( typeof( IAPSKU ), key ) )
		{
			ui.wgtRealCurrency._TweenAlpha( IAP.IAPInitialize.IsReady, 0f );
			ui.btnIAP.Info = IAP.IAPInitialize.GetIAPInfo( (IAPSKU)Enum.Parse( typeof( IAPSKU ), key ) );
			ui.btnIAP.done = OnPurchase;

            ui.wgtVirtualCurrency._TweenAlpha(false, 0f);
		}
		else
		{
            ui.wgtVirtualCurrency._TweenAlpha(true, 0f);
			ui.lblCashPrice.text = ally.CashPrice.ToString( "N0" );
			ui.lblDiamondPrice.text = ally.DiamondPrice.ToString( "N0" );

			ui.wgtRealCurrency._TweenAlpha( false, 0f );
		}

		ui.afterBuy._TweenAlpha( ally.IsPurchased, 0f );
		// An IdxEquiped of 0 counts as not equipped: the equip button shows then, and the unequip
		// button and equipped mark show otherwise.
		ui.btnEuip._TweenAlpha( ally.IdxEquiped == 0, 0f );
		ui.btnDiseuip._TweenAlpha( ally.IdxEquiped != 0, 0f );
		ui.equiped._TweenAlpha( false, 0f );

		ui.btnUpgrade._TweenAlpha( !IsLevelMax, 0f );
		// At max level, the upgrade button is hidden and the price label shows the localized "Max"
		// text.
		ui.lblUpgradePrice.text = IsLevelMax ? Localization.Get( "Max" ) : ally.CurrentUpgradePrice.ToString( "N0" );

        ui.markEuipped._TweenAlpha(ally.IdxEquiped != 0, 0.25f);

        UIRoot.Broadcast("OnManualTrigger");
    }

    private void refreshAllyDetails()
	{
		float dpsMax = 0f, dpsMin = 0f, hpMax = 0f, hpMin = 0f;
		// Fills the max and min bounds by ref; these set the scale for both sliders along with the
		// ally's current, next-level and max-level values.
		GameManager.MaxMinValueOfAlly( ref dpsMax, ref dpsMin, ref hpMax, ref hpMin );
		GameManager.SetLengthChangeSliderValues( ui.allyDPS, ally.CurrentParam( AllyModel.Attributes.DPS ),
		                                         ally.NextLevelParam( AllyModel.Attributes.DPS ),
		                                         ally.MaxLevelParam( AllyModel.Attributes.DPS ), dpsMax, dpsMin, 0 );
		GameManager.SetLengthChangeSliderValues( ui.allyHP, ally.CurrentParam( AllyModel.Attributes.HP ),
		                                         ally.NextLevelParam( AllyModel.Attributes.HP ),
		                                         ally.MaxLevelParam( AllyModel.Attributes.HP ), hpMax, hpMin, 0 );

		ui.lblAllySkill.text = ally.Skills.Description;
		ui.lblAllyDesc.text = ally.Description;
	}

    public override void Upgrade()
    {
        GameManager.PurchaseActionWithCash(ally.CurrentUpgradePrice, OnUpgrade);
    }

    /// <summary>
    /// Stored through xDataPrefs under "LastEquipedIdx". OnEnter treats 0 as no record and any
    /// other value as a 1-based slot in the equipped-ally array.
    /// </summary>
    private int lastEquipedIdx
	{
		get { return xDataPrefs.Get<int>( "LastEquipedIdx" ); }
		set { xDataPrefs.Set( "LastEquipedIdx", value ); }
	}

	public override void Equip ( bool isEquiped )
	{
		// Reads as (IdxEquiped == 0) == isEquiped, so it acts only when the request changes state.
		// For example, equipping an unequipped ally proceeds, while equipping one already equipped
		// does nothing.
		if (ally.IdxEquiped == 0 == isEquiped)
		{
			lastEquipedIdx = ItemsDataBase.Instance.Equip(ally, isEquiped);
            refresh();
		}
	}

    private void showUpgradeEffect()
    {
        ui.goUpgraded.SetActive(true);
        DOTween.Restart("Upgraded", true);
    }

    /// <summary>
    /// Unlike the base version, this always charges cash with no diamond route for locked allies,
    /// and it shows a message with the price when coins fall short.
    /// </summary>
    public override void PurchaseWithCoins()
    {
        if (GameManager.PlayerCash >= Current.CashPrice)
        {
            GameManager.PlusOrMinusPlayerCash(-Current.CashPrice);
            OnPurchase();
        }
        else
        {
            UIPopup.ShowMessage(Localization.Format("msg-NotEnoughCoins", Current.CashPrice), null, null);
        }
    }

    /// <summary>
    /// Raises the level, redraws, offers to equip if the ally is unequipped, then plays the upgrade
    /// effect.
    /// </summary>
    protected override void OnUpgrade()
    {
        ++ally.CurrentLevel;
        refresh();
        EquipNow();
        showUpgradeEffect();
    }

    protected override void OnPurchase()
    {
        ally.IsPurchased = true;
        refresh();
        EquipNow();
        UIDropDown.ShowGetNewAlly(ally);
    }

    public override void Awake()
    {
        if (Application.isPlaying)
        {
            base.Awake();
            // Loaded after base.Awake, and only while playing, matching the base class guard.
            allies = ItemsDataBase.Instance.GetAllAllies();
        }
    }

    /// <summary>
    /// Chooses the starting index before base.OnEnter clamps and shows it: the recorded equip slot
    /// first, then the first non-null equipped ally, then 0. If the ally is not in the list,
    /// IndexOf gives -1, which the base clamp raises to 0 when allies exist.
    /// </summary>
    public override void OnEnter()
    {
	    if ( lastEquipedIdx != 0 )
	    {
		    index = Array.IndexOf( allies, ItemsDataBase.Instance.GetEquipedAllies()[lastEquipedIdx - 1] );
	    }
	    else
	    {
		    int equipedIdx = -1;
		    AllyModel[] equipedAllys = ItemsDataBase.Instance.GetEquipedAllies();
		    for ( int i = 0; i < equipedAllys.Length; i++ )
		    {
			    if ( equipedAllys[i] != null )
			    {
				    equipedIdx = i;
				    break;
			    }
		    }

		    index = equipedIdx != -1 ? Array.IndexOf( allies, ItemsDataBase.Instance.GetEquipedAllies()[equipedIdx] ) : 0;
	    }
        base.OnEnter();
    }

    /// <summary>
    /// Prompts only for an unequipped ally; OK equips it through Equip(true).
    /// </summary>
    protected virtual void EquipNow()
    {
	    if ( ally.IdxEquiped == 0 )
	    {
		    UIPopup.ShowCustomized( UIPopup.Type.EquipNow, "msg-EquipNow",
		                            result => { if ( result == UIPopupResult.OK ) Equip( true ); }, null );
	    }
    }

	/// <summary>
	/// Offers a real-money ally deal once, tracked by the "Ally" sale flag, and never during a
	/// guide. The ally ID is the SKU minus its first ten characters, and the offer appears only if
	/// that ally is not yet bought.
	/// </summary>
	private void AllySaleShow() {
        if (GameManager.IsGuiding) { return; }

		if (!UIModelState.SaleFlags.Contains("Ally"))
        {
            UIModelState.SaleFlags.Add("Ally");

            if (IAP.IAPInitialize.IsReady)
            {
	            var info = IAP.IAPInitialize.GetIAPInfo(IAPSKU.UnlockAlly8);
	            var id = info.Sku.Substring(10);
	            var target = ItemsDataBase.Instance.GetAlly(id);

	            if (!target.IsPurchased)
	            {
		            GameManager.View3DMsg = new GameManager.View3DMessage
		            {
			            HasCancel = true,
			            AllyID = id
		            };
		            UIPopup.ShowCustomized(UIPopup.Type.Vertical,
		                                   Localization.Format("msg-sale-ally", info.Details.Price, Localization.Get(id)),
		                                   (result) =>
		                                   {
			                                   if (result == UIPopupResult.OK)
			                                   {
				                                   var iapInvisible = new IAPInvisible()
				                                                      {
					                                                      Info = info,
					                                                      done = () =>
					                                                      {
						                                                      // If the bought ally is the one on screen, the full
						                                                      // purchase path runs. Otherwise the target is marked
						                                                      // bought, announced, and the slider moves to it.
						                                                      if (ally.ID == target.ID)
						                                                      {
							                                                      OnPurchase();
						                                                      }
						                                                      else
						                                                      {
							                                                      target.IsPurchased = true;
							                                                      UIDropDown
								                                                      .ShowGetNewAlly( target );

							                                                      ui.modelsSlider.Show(
								                                                      Array.IndexOf( allies, target ),
								                                                      ItemTypes.Ally );
						                                                      }
					                                                      }
				                                                      };
				                                   iapInvisible.Purchase();
			                                   }
		                                   }, null);
	            }
            }
        }
    }
}
