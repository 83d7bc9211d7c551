/*
 * Runs a shop page for one weapon type, showing the gun at the current index. Awake loads the guns
 * of that type, and OnEnter picks the starting index. Draw builds the 3D model, and OnShow and
 * refresh fill the labels, prices and stat sliders. The gun property reads through Current, so
 * each method sees the remapped slot. Purchases and upgrades finish in OnPurchase and OnUpgrade,
 * which refresh the UI and then offer to equip the gun.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using HutongGames.Extensions;
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// 枪械状态
/// </summary>
public abstract class AbstractGunModelState : AbstractModelState
{
	/// <summary>
	/// Guns of this state's type, loaded in Awake; index points into this array.
	/// </summary>
	private GunModel[] guns;

	/// <summary>
	/// 枪械
	/// </summary>
	private GunModel gun
	{
		get { return Current as GunModel; }
	}

	/// <summary>
	/// 枪械等级是否已满级
	/// </summary>
	private bool IsLevelMax
	{
		get { return gun.CurrentLevel == gun.MaxLevel; }
	}



	/// <summary>
	/// The number of slots the player can page through drops by one for each listed gun not yet
	/// bought. For example, a primary list of 10 with neither Gatling nor zhuqiang14 bought gives
	/// 8.
	/// </summary>
	protected override int Amount
	{
		get
		{
			int amount = guns.Length;
			switch (type)
			{
				case ItemTypes.PrimaryWeapon:
					if (!ItemsDataBase.Instance.GetGunByID("Gatling").IsPurchased)
						amount--;
					if (!ItemsDataBase.Instance.GetGunByID("zhuqiang14").IsPurchased)
						amount--;
					break;
				case ItemTypes.SecondaryWeapon:
					if (!ItemsDataBase.Instance.GetGunByID("fuqiang06").IsPurchased)
						amount--;
					break;
			}


			return amount;
		}
	}

	protected override BaseItemModel Current
	{
		get
		{
			// For primary weapons, when "zhuqiang14" has not been bought, the second-to-last slot shows
			// the last gun instead. This relies on "zhuqiang14" sitting at guns.Length - 2.
			if (type==ItemTypes.PrimaryWeapon
				&& index == guns.Length - 2 && !ItemsDataBase.Instance.GetGunByID("zhuqiang14").IsPurchased)
				return guns[index + 1];

			return guns[index];
		}
	}


	protected override void Draw()
	{
		// The prefab path comes from the gun ID. With no prefab, CurrentModel becomes null and the
		// transform setup is skipped.
		var weapon = Resources.Load<GameObject>(string.Format("Weapons/_Models/{0}", gun.ID));
		CurrentModel = weapon ? GameObjectUtils.Instantiate(weapon) : null;
		if (CurrentModel)
		{
			CurrentModel.transform.parent = goModel.transform;
			// Turns the model 90 degrees about Y, scales it by the gun's own Scale and centres it
			// on the holder.
			CurrentModel.transform.Rotate(0, -90, 0);
			CurrentModel.transform.localScale = Vector3.one * gun.Scale;
			CurrentModel.transform.localPosition = Vector3.zero;
		}
	}

	protected override void OnShow()
	{
		// Moves the model onto the UI model layer before the labels are filled.
		if (CurrentModel) vp_Layer.Set(CurrentModel, UIMapState.UIModelLayer, true);
		refresh();

		base.OnShow();
		// While this weapon type is on trial, the buttons fade out and the lock tag fades in.
		bool tag = GameManager.TrialType == type;
		ui.buttons._TweenAlpha(!tag);
		ui.tagLock._TweenAlpha(tag);

		// A gun whose CName matches a promotion name hides the coin purchase. If the gun is
		// unbought, the sale offer opens, and its callback refreshes and offers to equip.
		if (Enum.IsDefined(typeof(SaleManager.Promotion), gun.CName))
		{
			ui.CtrlButton.HideBuyUseCoin();
			if (!gun.IsPurchased)
			{
				var promotion = (SaleManager.Promotion)Enum.Parse(typeof(SaleManager.Promotion), gun.CName);
				SaleShow(promotion, () => { refresh(); EquipNow(); });
			}
		}
	}

	protected override void OnHide()
	{
		base.OnHide();
		ui.lblLevel._TweenAlpha(false, 0.25f);
		ui.lblUnlockLevel.parent._TweenAlpha(false, 0.25f);
		ui.detailsWeapon._TweenAlpha(false, 0.25f);
		ui.markEuipped._TweenAlpha(false, 0.25f);
	}

	protected override void refresh()
	{
		ui.lblLevel.text = Localization.Format("lb-Lv", gun.CurrentLevel);
		ui.lblLevel._TweenAlpha(true, 0.25f);
		ui.lblUnlockLevel.text = Localization.Format("lb-Lv", gun.UnlockLevel);
		// The unlock-level badge shows only while the player is below the unlock level and has not
		// bought the gun.
		ui.lblUnlockLevel.parent._TweenAlpha((GameManager.PlayerLevel < gun.UnlockLevel) && !gun.IsPurchased, 0.25f);

		refreshWeaponDetails();
		refreshAllyAdd();
		ui.detailsWeapon._TweenAlpha(true, 0.25f);
		ui.beforeBuy._TweenAlpha(!gun.IsPurchased, 0);
		ui.wgtVirtualCurrency._TweenAlpha(true, 0);
		ui.lblCashPrice.text = gun.CashPrice.ToString("N0");
		ui.lblDiamondPrice.text = gun.DiamondPrice.ToString("N0");
		ui.wgtRealCurrency._TweenAlpha(false, 0);
		ui.afterBuy._TweenAlpha(gun.IsPurchased, 0);
		ui.btnEuip._TweenAlpha(!gun.IsEquiped, 0);
		ui.btnDiseuip._TweenAlpha(false, 0);
		ui.equiped._TweenAlpha(gun.IsEquiped, 0);
		ui.btnUpgrade._TweenAlpha(!IsLevelMax, 0);
		// At max level the upgrade price label shows the localized Max text instead of a number.
		ui.lblUpgradePrice.text = IsLevelMax ? Localization.Get("Max") : gun.CurrentUpgradePrice.ToString("N0");

		ui.markEuipped._TweenAlpha(gun.IsEquiped, 0.25f);

		UIRoot.Broadcast("OnManualTrigger");
	}


	private void refreshWeaponDetails()
	{
		float minDPS = 0f, maxDPS = 0f, minAmmo = 0f, maxAmmo = 0f, minRange = 0f, maxRange = 0f, minReloadDuration = 0f, maxReloadDuration = 0f;
		// Fills min/max bounds across guns of this gun's type, so the sliders are scaled against
		// that type.
		GameManager.MaxMinValueOfWeapon(gun.Type, ref minDPS, ref maxDPS, ref minAmmo, ref maxAmmo, ref minRange, ref maxRange, ref minReloadDuration, ref maxReloadDuration);

		GameManager.SetLengthChangeSliderValues(ui.gunDPS, gun.DPS, gun.NextLevelDPS, gun.MaxLevelDPS, minDPS, maxDPS, 0);
		GameManager.SetLengthChangeSliderValues(ui.gunMaxAmmo, gun.CurrentMaxAmmo, gun.NextLevelMaxAmmo, gun.MaxLevelMaxAmmo, minAmmo, maxAmmo, 0);
		// Range passes the same value for current, next and max level, so its bar shows no upgrade
		// gain.
		GameManager.SetLengthChangeSliderValues(ui.gunRange, gun.Range, gun.Range, gun.Range, minRange, maxRange, 0);
		// Reload passes the largest duration as the lower bound and 1.1 times the smallest as the
		// upper bound. It also passes 1 as the last argument, where the other sliders pass 0.
		GameManager.SetLengthChangeSliderValues(ui.gunReloadDuration, gun.CurrentReloadDuration, gun.NextLevelReloadDuration, gun.MaxLevelReloadDuration, maxReloadDuration, minReloadDuration * 1.1f, 1);
	}


	private void refreshAllyAdd()
	{
		// The bonus label and both ally icons are cleared first, so stale values do not remain
		// when fewer allies are equipped.
		UILabel lblDPSAdd = ui.tfDPSAdd.GetComponent<UILabel>();
		UISprite spAlly1 = ui.tfDPSAdd.transform.FindChild("Ally1").GetComponent<UISprite>();
		UISprite spAlly2 = ui.tfDPSAdd.transform.FindChild("Ally2").GetComponent<UISprite>();
		lblDPSAdd.text = string.Empty;
		spAlly1.spriteName = " ";
		spAlly2.spriteName = " ";

		var dpsAdds = new List<float>();
		var dpsNames = new List<string>();

		AllyModel[] equipedAllies = ItemsDataBase.Instance.GetEquipedAllies();
		foreach (AllyModel item in equipedAllies)
		{
			if (item != null)
			{
				dpsAdds.Add(gun.CalculateDPSAdd(item));
				dpsNames.Add(item.ID);
			}
		}
		// Only the first two allies get an icon; any further allies still add to the total.
		for (int i = 0; i < dpsNames.Count; i++)
		{
			if (i == 0)
			{
				spAlly1.spriteName = dpsNames[i];
			}
			if (i == 1)
			{
				spAlly2.spriteName = dpsNames[i];
			}
		}
		// Squashing X to zero hides the second icon when fewer than two allies are equipped.
		spAlly2.transform.localScale = dpsNames.Count > 1 ? Vector3.one : new Vector3(0f, 1f, 1f);

		float totalAdd = 0;
		foreach (float dpsAdd in dpsAdds)
		{
			totalAdd += dpsAdd;
		}
		if (totalAdd > 0f)
		{
			// Any positive total shows at least +1; for example, 0.4 becomes (+1).
			lblDPSAdd.text = string.Format("(+{0:N0})", Mathf.Clamp(totalAdd, 1f, float.MaxValue));
		}
		ui.tfDPSAdd._TweenAlpha(totalAdd > 0, 0.25f);
	}


	public override void Upgrade()
	{
		int successRate = gun.CurrentUpgradeSuccessRate;
		int price = gun.CurrentUpgradePrice;
		// A success rate of 10 upgrades for cash with no roll.
		if (successRate == 10)
		{
			GameManager.PurchaseActionWithCash(price, OnUpgrade);
			return;
		}
		else
		{
			// Otherwise a popup offers a sure upgrade for twice the diamond value of the cash
			// price, with the rate shown times ten (7 becomes 70). OK calls UpgradeDone directly;
			// any other answer pays cash and rolls in OnUpgrade, or reports too few coins.
			int y = GameManager.ConvertCashToDiamond(price) * 2;
			UIPopup.ShowAlert(Localization.Format("msg-SpecialUpgrade", price, successRate * 10, y), result =>
			{
				if (result == UIPopupResult.OK)
				{
					GameManager.SpecialPurchase(y, delegate (bool b)
					{
						if (b) UpgradeDone(true);
					}, true);
				}
				else if (GameManager.PlayerCash >= price)
				{
					GameManager.PlusOrMinusPlayerCash(-price);
					OnUpgrade();
				}
				else
				{
					UIPopup.ShowMessage(Localization.Format("msg-NotEnoughCoins", price), null);
				}
			}, null);
			return;
		}

	}


	public override void Equip(bool isEquiped)
	{
		// Calls the database only when the requested state differs from the current one, then
		// refreshes.
		if (gun.IsEquiped != isEquiped)
		{
			ItemsDataBase.Instance.Equip(gun);
			this.refresh();
		}
	}

	private void UpgradeDone(bool result)
	{
		if (result)
		{
			Action action = () =>
			{
				// The level is raised before refresh, so the labels and sliders show the new
				// level.
				gun.CurrentLevel++;
				refresh();
				EquipNow();

			};
			action.Invoke();
			// Reactivates the upgrade effect object and restarts the tweens with id Upgraded.
			showUpgradeEffect();
		}
		else
		{
			UIPopup.ShowMessage("msg-upgrade-failed");
		};
	}

	private void showUpgradeEffect()
	{
		ui.goUpgraded.SetActive(true);
		DOTween.Restart("Upgraded");
	}
	protected override void OnUpgrade()
	{
		if (gun.CurrentUpgradeSuccessRate == 10) { UpgradeDone(true); return; }

		// Integer Random.Range excludes the upper bound, so the roll is 1 to 10. A rate of 7
		// succeeds on rolls 1 to 7.
		int roll = UnityEngine.Random.Range(1, 11);
		DEBUG.Log(string.Format("{0} - {1}", roll, gun.CurrentUpgradeSuccessRate));
		UpgradeDone(roll <= gun.CurrentUpgradeSuccessRate);
	}

	protected override void OnPurchase()
	{
		gun.IsPurchased = true;

		refresh();
		EquipNow();
		UIDropDown.ShowGetNewWeapon(gun);
	}

	public override void Awake()
	{
		// Outside play mode the gun list is not loaded.
		if (Application.isPlaying)
		{
			base.Awake();
			guns = ItemsDataBase.Instance.GetAllGunsByType(this.type);
		}
	}

	public override void OnEnter()
	{
		// A pending special gun of this type opens first and is then cleared. Later entries fall
		// back to the equipped gun, found by indexing the equipped guns with the type value;
		// IndexOf gives -1 when it is absent.
		if (GameManager.SpecialGun != null && GameManager.SpecialGun.Type == this.type)
		{
			index = Array.IndexOf(guns, GameManager.SpecialGun);
			GameManager.SetSpecialGun(null);
		}
		else
		{
			index = Array.IndexOf(guns, ItemsDataBase.Instance.GetEquipedGuns()[(int)this.type]);
		}
		base.OnEnter();
	}

	public override void OnExit()
	{
		base.OnExit();
	}
	protected virtual void EquipNow()
	{
		// The prompt appears only if the gun is not yet equipped; OK calls Equip(true).
		if (!gun.IsEquiped)
		{
			UIPopup.ShowCustomized(UIPopup.Type.EquipNow, "msg-EquipNow", delegate (UIPopupResult result)
			{
				if (result == UIPopupResult.OK)
				{
					Equip(true);
				}
			}, null);
			return;
		}
	}

}
