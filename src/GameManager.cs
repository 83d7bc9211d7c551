/*
 * Static game-wide player state: settings, VIP and ad flags, coins, diamonds, experience and
 * level, unlocked modes and chapters, and weapon trials. Each setter that accepts a change saves
 * the value under the UserDocument section of xDataPrefs, and the static constructor loads the
 * stored values on first use. Purchases run from the PurchaseAction and Buy methods through
 * PurchaseWithDiamond or the IAP layer, and UIPopup dialogs decide asynchronously whether the
 * success callback runs. Coin, diamond and experience totals are held shifted left by eight bits
 * with the low byte set to 1, and the public properties shift them back.
 */
using UnityEngine;
using System;
using HutongGames.PlayMaker;

public class GameManager
{
    /// <summary>
    /// Coins granted once, when OnVIP first raises VIP.
    /// </summary>
    public const int VIPAddCoin = 10000;
    /// <summary>
    /// OnGoldPack grants GoldPackDiamond plus GoldPackAddDiamond diamonds (150 in total) and
    /// GoldPackAddCoin coins, once.
    /// </summary>
    public const int GoldPackDiamond = 80;
    public const int GoldPackAddDiamond = 70;
    public const int GoldPackAddCoin = 100000;
    public const int LEVELUP_DIAMOND_MULTIPY = 1;
    public const int GoldGatlingStars = 174;

    /// <summary>
    /// IDs of guns left out of the stat ranges in MaxMinValueOfWeapon: the first two for primary
    /// weapons, the last for secondary weapons.
    /// </summary>
    public const string GoldGatling = "Gatling";
    public const string GoldAK47 = "zhuqiang14";
    public const string GoldM82A1 = "fuqiang06";

    public static string NormalSaleGun;

    static GameManager()
    {
        playerName = xDataPrefs.Get<string>("UserDocument", "PlayerName", "Player");
        vip = xDataPrefs.Get<int>("UserDocument", "VIP", 0);
        removeAds = xDataPrefs.Get<bool>("UserDocument", "RemoveAds", false);
        allySolt2 = xDataPrefs.Get<bool>("UserDocument", "AllySolt2", false);
        showToturial = xDataPrefs.Get<bool>("UserDocument", "ShowToturial", true);
        // Defaults are in the shifted form: 1152001 >> 8 gives a starting balance of 4500 coins,
        // and the defaults of 1 below decode to 0 diamonds and 0 experience.
        playerCash = xDataPrefs.Get<ulong>("UserDocument", "PlayerCash", 1152001ul);
        playerDiamond = xDataPrefs.Get<ulong>("UserDocument", "PlayerDiamond", 1ul);
        playerExp = xDataPrefs.Get<ulong>("UserDocument", "PlayerExp", 1ul);
        // Assigned through the property, not the field, so the setter runs, applies the loaded
        // level to the device and writes it back.
        Quality = xDataPrefs.Get<int>("UserDocument", "Quality", 1);
        // Field initializers run before this constructor body, so the fallbacks taken from fields
        // here are their declared values: false, false, false and 1.
        enableEveryplay = xDataPrefs.Get<bool>("UserDocument", "EnableEveryplay", enableEveryplay);
        aimSensitivity = xDataPrefs.Get<float>("UserDocument", "AimSensitivity", 0.5f);
        fruitModeUnlocked = xDataPrefs.Get<bool>("UserDocument", "FruitModeUnlocked", fruitModeUnlocked);
        infinityModeUnlocked = xDataPrefs.Get<bool>("UserDocument", "InfinityModeUnlocked", infinityModeUnlocked);
        assistedTargeting = xDataPrefs.Get<bool>("UserDocument", "AssistedTargeting", true);
        chapterUnlocked = xDataPrefs.Get<int>("UserDocument", "ChapterUnlocked", chapterUnlocked);
    }

    #region Quality
    /// <summary>
    /// Starting at -1 lets the first assignment from the static constructor count as a change.
    /// </summary>
    private static int quality = -1;
    public static int Quality
    {
        get
        {
            return GameManager.quality;
        }
        set
        {
            if (GameManager.quality != value)
            {
                DEBUG.Log(String.Format("Quality is changed {0}->{1}.", GameManager.quality, value));
                GameManager.quality = value;
                // Values above 2 wrap to 0, so stepping up by one cycles 0, 1, 2, 0; the wrapped
                // level is what gets saved and applied.
                if (GameManager.quality > 2)
                {
                    GameManager.quality = 0;
                }
                xDataPrefs.Set("UserDocument", "Quality", GameManager.quality);

                DeviceQualityManage.SetQualityLevel(GameManager.quality);
            }
        }
    }
	#endregion

	#region show tips
	private static bool showToturial = true;
	public static bool ShowToturial {
		get {
			return GameManager.showToturial;
		} set {
			if (GameManager.showToturial != value) {
				GameManager.showToturial = value;
				xDataPrefs.Set ("UserDocument", "ShowToturial", GameManager.showToturial);
			}
		}
	}
	#endregion

	#region Everyplay

	private static bool enableEveryplay = false;
	public static bool EnableEveryplay
	{
		get
		{
			return GameManager.enableEveryplay;
		}
		set
		{
			if (GameManager.enableEveryplay != value)
			{
				GameManager.enableEveryplay = value;
				xDataPrefs.Set("UserDocument", "EnableEveryplay", GameManager.enableEveryplay);
			}
		}
	}
	#endregion

	#region Aiming


	private static float aimSensitivity = -1f;
	public static float AimSensitivity { get { return GameManager.aimSensitivity; } set {
			// Equals boxes both floats and compares them exactly; the saved value is clamped to
			// 0.1–1, so setting 5 stores 1.
			if (!Equals(GameManager.aimSensitivity, value)) {
				GameManager.aimSensitivity = Mathf.Clamp(value, 0.1f, 1f);
				xDataPrefs.Set("UserDocument", "AimSensitivity", GameManager.aimSensitivity);
			}
		}
	}

	private static bool assistedTargeting = true;
	public static bool AssistedTargeting {
		get {
			return assistedTargeting;
		}
		set {
			if (GameManager.assistedTargeting != value) {
				assistedTargeting = value;
				xDataPrefs.Set("UserDocument", "AssistedTargeting", GameManager.assistedTargeting);
			}
		}
	}

	private static bool removeAds;
	public static bool RemoveAds
	{
		get { return removeAds; }
		// One-way: only a change from false to true is accepted and saved, and setting false never
		// clears it.
		set { if (!removeAds && value) { removeAds = value; xDataPrefs.Set("UserDocument", "RemoveAds", removeAds); } }
	}

    private static bool allySolt2;
    public static bool AllySolt2
    {
        get { return allySolt2; }
        set
        {
            // As with RemoveAds, only true is ever written; assigning false is ignored.
            if (value)
            {
                allySolt2 = value;
                xDataPrefs.Set("UserDocument", "AllySolt2", allySolt2);
            }
        }
    }

    /// <summary>
    /// Read from storage on every access, defaulting to true when no Guide entry exists;
    /// PlusPlayerExp uses it to skip the level-up popup.
    /// </summary>
    public static bool IsGuiding { get { return xDataPrefs.Get<bool>("Guide", "IsGuiding", true); } }

    #endregion

    #region VIP

    private static int vip;
    public static int VIP
    {
        get { return vip; }
        set
        {
            if (value > vip)  //只能买VIP，不能退
            {
                vip = value;
                xDataPrefs.Set("UserDocument", "VIP", vip);
            }
        }
    }

    /// <summary>
    /// One more than the VIP level: 1 without VIP, 2 at VIP 1.
    /// </summary>
    public static int VIPFactor { get { return (vip + 1); } }

    /// <summary>
    /// With isStartup, done runs at once and nothing is bought. Otherwise done runs only after a
    /// successful VIP purchase; if the store is not ready, the SKU info is missing or already
    /// owned, or the player declines or the purchase fails, nothing calls it.
    /// </summary>
    public static void BuyVIP(System.Action done, bool isStartup = false)
    {
        if (isStartup)
        {
            done();
            return;
        }

        if (IAP.IAPInitialize.IsReady)
        {
            IAP.IAPInfo info = IAP.IAPInitialize.GetIAPInfo(IAPSKU.VIP);
            if (info != null && !info.IsOwned)
            {
                UIPopup.ShowCustomized(UIPopup.Type.SaleVIP, info.Details.Price, (result) =>
                {
                    if (result == UIPopupResult.OK)
                    {
                        // Purchase returns whether the request started; the spinner is shown only
                        // then, and the result callback stops it.
                        if (IAP.IAPInitialize.Purchase(IAPSKU.VIP, (sku, b, code, msg) =>
                        {
                            UIPopup.StopActivityIndicator();
                            if (b)
                            {
                                UIPopup.ShowMessage("msg-purchase-succeed", popupResult =>
                                    {
                                        // Runs only after the success message is dismissed,
                                        // passing the SKU to IAPItems.OnRestore before reporting
                                        // completion.
                                        IAPItems.Instance.OnRestore(IAPSKU.VIP, true);
                                        done();
                                    });
                            }
                            else
                            {
                                UIPopup.ShowMessage("msg-purchase-failed");
                            }
                        }))
                        {
                            UIPopup.StartActivityIndicator("msg-purchasing");
                        }
                        else
                        {
                            UIPopup.ShowMessage("msg-purchase-failed");
                        }
                    }
                });
            }
        }
    }

    public static void OnVIP()  //刚购买VIP时触发，而且每天登陆游戏时触发
    {
        // Grants only while VIP is 0 or below; once VIP becomes 1, later calls add nothing.
        if (VIP <= 0)
        {
            VIP = 1;
            PlusOrMinusPlayerCash(VIPAddCoin);
        }
    }
    #endregion

    #region CashAndDiamond
    private static ulong playerCash;
    public static uint PlayerCash
    {
        get
        {
            // Drops the low marker byte, so a stored 1152001 reads as 4500.
            return (uint)(playerCash >> 8);
        }
        private set
        {
            // The shifted value plus 1 is what gets saved; the getter ignores the low byte.
            playerCash = (value << 8) + 1;
            xDataPrefs.Set("UserDocument", "PlayerCash", playerCash);
        }
    }

    private static ulong playerDiamond;
    public static uint PlayerDiamond
    {
        get
        {
            return (uint)(playerDiamond >> 8);
        }
        private set
        {
            playerDiamond = (value << 8) + 1;
            xDataPrefs.Set("UserDocument", "PlayerDiamond", playerDiamond);
        }
    }

    public static void PurchaseActionWithCash(int price, System.Action OnPurchaseSuccess)
    {
        int cash = (int)PlayerCash - price;
        if (cash >= 0)
        {
            PlayerCash = (uint)cash;
            OnPurchaseSuccess();
        }
        else if (cash < 0)
        {
            // A coin shortfall is covered with diamonds at 500 coins each, rounded up, and the
            // surplus is returned as coins. Price 3200 with 1000 coins: a shortfall of 2200 needs
            // 5 diamonds worth 2500, leaving 300 coins.
            int actualPriceDiamond = ConvertCashToDiamond(-cash);
            cash = cash + ConvertDiamondToCash(actualPriceDiamond);
            int diamond = (int)PlayerDiamond - actualPriceDiamond;
            if (diamond >= 0)
            {
                PlayerCash = (uint)cash;
                PlayerDiamond = (uint)diamond;
                OnPurchaseSuccess();
            }
            else
            {
                // Diamonds fall short too. On OK the diamond part goes through SpecialPurchase
                // with ask false, which charges it if the diamonds now suffice and otherwise opens
                // the shop without calling back; the coin balance is set only on success.
                UIPopup.ShowCustomized(UIPopup.Type.NotEnoughCoinsNotEnoughDiamonds, string.Format("{0}\n{1}", Localization.Format("msg-NotEnoughCoins", price), Localization.Format("msg-NotEnoughDiamonds", -diamond)), (result) =>
                {
                    if (result == UIPopupResult.OK)
                    {
                        SpecialPurchase(actualPriceDiamond, (ret) =>
                        {
                            if (ret)
                            {
                                PlayerCash = (uint)cash;
                                OnPurchaseSuccess();
                            }
                        }, false);
                    }
                });
            }
        }
    }

    public static void PurchaseActionWithDiamond(int price, System.Action OnPurchaseSuccess, int unlockLevel = 0)
    {
        int diamond = (int)PlayerDiamond - price;
        // An unlockLevel of 0 passes at every player level. Below the required level the item can
        // still be bought, but only after an explicit confirmation.
        if (unlockLevel <= PlayerLevel)
        {
            if (diamond >= 0)
            {
                PlayerDiamond = (uint)diamond;
                OnPurchaseSuccess();
            }
            else
            {
                // Full price goes through SpecialPurchase without asking again, so
                // OnPurchaseSuccess runs only if the balance covers it by then.
                UIPopup.ShowCustomized(UIPopup.Type.NotEnoughDiamonds, Localization.Format("msg-NotEnoughDiamonds", -diamond), (result) =>
                {
                    if (result == UIPopupResult.OK)
                    {
                        SpecialPurchase(price, (ret) =>
                        {
                            if (ret)
                            {
                                OnPurchaseSuccess();
                            }
                        }, false);
                    }
                });
            }
        }
        else
        {
            if (diamond >= 0)
            {
                // Diamonds are enough but the level is not, so diamonds are spent only after the
                // player confirms with OK.
                UIPopup.ShowCustomized(UIPopup.Type.NotEnoughLevelEnoughDiamonds, string.Format("{0}\n{1}", Localization.Get("msg-NotEnoughLevel"), Localization.Format("msg-NotEnoughLevelEnoughDiamonds", price)), (result) =>
                {
                    if (result == UIPopupResult.OK)
                    {
                        PlayerDiamond = (uint)diamond;
                        OnPurchaseSuccess();
                    }
                });
            }
            else
            {
                UIPopup.ShowCustomized(UIPopup.Type.NotEnoughLevelNotEnoughDiamonds, string.Format("{0}\n{1}", Localization.Get("msg-NotEnoughLevel"), Localization.Format("msg-NotEnoughDiamonds", -diamond)), (result) =>
                {
                    if (result == UIPopupResult.OK)
                    {
                        SpecialPurchase(price, (ret) =>
                        {
                            if (ret)
                            {
                                OnPurchaseSuccess();
                            }
                        }, false);
                    }
                });
            }
        }
    }

    /// <summary>
    /// Picks the cheapest coin-pack SKU (enum values Money16 to Money21) whose number, parsed from
    /// its store title, reaches value. Falls back to the largest pack when none does, and returns
    /// null while the store is not ready.
    /// </summary>
    private static IAP.IAPInfo match(int value)
    {
        if (IAP.IAPInitialize.IsReady)
        {
            var list = IAP.IAPInitialize.all.FindAll(iap => iap.SKU >= IAPSKU.Money16 && iap.SKU <= IAPSKU.Money21);
            // Sorting ascending by title number makes the first match in the loop the smallest
            // pack that covers value.
            list.Sort((x, y) => IAP.IAPUtils.ToNumericString(x.Details.Title).Numeric.CompareTo(IAP.IAPUtils.ToNumericString(y.Details.Title).Numeric));
            for (int i = 0; i < list.Count; i++)
            {
                if (IAP.IAPUtils.ToNumericString(list[i].Details.Title).Numeric >= value)
                {
                    return list[i];
                }
            }
            return list[list.Count - 1];
        }
        return null;
    }

    /// <summary>
    /// Charges at once and reports true when the balance covers price. On a shortfall with ask, the
    /// dialog's OK opens the shop without calling back and any other result reports false; without
    /// the minor state machine, a message is shown and then false is reported. Without ask, the
    /// shop opens and callback is never invoked.
    /// </summary>
    public static void PurchaseWithDiamond(int price, System.Action<bool> callback, bool ask = true)
    {
        int diamond = (int)PlayerDiamond - price;
        if (diamond >= 0)
        {
            PlayerDiamond = (uint)diamond;
            callback(true);
        }
        else
        {
            System.Action buy = () =>
            {
                // The shop opens only when FSMs.FSM_Minor tests true; otherwise buy does nothing.
                if (FSMs.FSM_Minor)
                {
                    FSMs.OpenShop();
                }
            };
            if (ask)
            {
                if (FSMs.FSM_Minor)
                {
                    UIPopup.ShowCustomized(UIPopup.Type.NotEnoughDiamonds, Localization.Format("msg-NotEnoughDiamonds", -diamond), (result) =>
                    {
                        if (result == UIPopupResult.OK)
                        {
                            buy();
                        }
                        else
                        {
                            callback(false);
                        }
                    });
                }
                else
                {
                    UIPopup.ShowMessage("msg-NotEnoughDiamond", (result) =>
                    {
                        callback(false);
                    });
                }
            }
            else
            {
                buy();
            }
        }
    }

    public static void SpecialPurchase(int price, System.Action<bool> callback, bool ask = true)
    {
        // Passes its arguments straight to PurchaseWithDiamond.
        PurchaseWithDiamond(price, callback, ask);
    }

    public static void ShowSaleGoldPack(System.Action action)
    {
        // Every branch ends by calling action: a declined dialog, a purchase that cannot start, or
        // a purchase that finishes either way.
        UIPopup.ShowCustomized(UIPopup.Type.SaleGoldPack, IAP.IAPInitialize.GetIAPInfo(IAPSKU.GoldPack).Details.Price, (result) =>
        {
            if (result == UIPopupResult.OK)
            {
                if (IAP.IAPInitialize.Purchase(IAPSKU.GoldPack, (sku, b, code, msg) =>
                {
                    UIPopup.StopActivityIndicator();
                    if (b)
                    {
                        // A successful purchase goes through IAPItems.OnRestore before action
                        // runs.
                        IAPItems.Instance.OnRestore(IAPSKU.GoldPack, true);
                    }
                    action();
                }))
                {
                    UIPopup.StartActivityIndicator("msg-purchasing");
                }
                else
                {
                    action();
                }
            }
            else
            {
                action();
            }
        });
    }

    private const string IsGoldPackOwnedKeyName = "IsGoldPackOwned";
    public static bool IsGoldPackOwned
    {
        get
        {
            return xDataPrefs.Get<bool>("UserDocument", IsGoldPackOwnedKeyName);
        }
        set
        {
            xDataPrefs.Set("UserDocument", IsGoldPackOwnedKeyName, value);
        }
    }

    public static void OnGoldPack()  //购买金币包触发
    {
        // The flag kept in storage makes the grant happen once while it stays set: 80 + 70 = 150
        // diamonds and 100000 coins.
        if (!IsGoldPackOwned)
        {
            IsGoldPackOwned = true;
            PlusOrMinusPlayerDiamond(GoldPackDiamond);
            PlusOrMinusPlayerDiamond(GoldPackAddDiamond);
            PlusOrMinusPlayerCash(GoldPackAddCoin);
        }
    }

    public static bool PlusOrMinusPlayerCash(int arg)
    {
        // PlayerCash + arg is computed as a long, so an overdraft is caught: 300 coins with arg
        // -500 gives -200 and returns false with no change.
        if (arg < 0 && PlayerCash + arg < 0)
        {
            return false;
        }
        // A negative arg cast to uint wraps, and the unchecked uint addition wraps back, so 300 +
        // (uint)(-200) stores 100.
        PlayerCash += (uint)arg;
        return true;
    }

    public static bool PlusOrMinusPlayerDiamond(int arg)
    {
        // Same sign handling as PlusOrMinusPlayerCash.
        if (arg < 0 && PlayerDiamond + arg < 0)
        {
            return false;
        }
        PlayerDiamond += (uint)arg;
        return true;
    }

    public static int ConvertDiamondToCash(int diamond)
    {
        // Fixed rate of 500 coins per diamond, the inverse of ConvertCashToDiamond.
        return diamond * 500;
    }

    public static int ConvertCashToDiamond(int cash)
    {
        // Rounds up so the diamonds cover the coins: 1 coin costs 1 diamond, 501 coins cost 2.
        return Mathf.CeilToInt(cash / 500.0f);
    }
    #endregion

    #region Level

    private static ulong playerExp;
    public static uint PlayerExp
    {
        get
        {
            return (uint)(playerExp >> 8);
        }
        private set
        {
            // Moves the cached level in either direction to match the new total before saving.
            // Setting 350 exp from level 1 climbs past LevelExp(2) = 200 and LevelExp(3) = 350 to
            // level 3, and stops below LevelExp(4) = 600.
            while (value >= LevelExp(playerLevel + 1))
            {
                playerLevel++;
            }

            while (value < LevelExp(playerLevel))
            {
                playerLevel--;
            }

            playerExp = (value << 8) + 1;
            xDataPrefs.Set("UserDocument", "PlayerExp", playerExp);
        }
    }

    public static void PlusPlayerExp(int arg, System.Action callback)
    {
        // Reading PlayerLevel first fills the cached level, so the comparison after the setter
        // sees a real change and not an uncomputed 0.
        uint preLevel = PlayerLevel;
        PlayerExp += (uint)arg;
        if (preLevel < PlayerLevel)
        {
            // One diamond per level-up event, however many levels the gain crossed.
            int giftDiamond = 1;

            System.Action done = () =>
            {
                PlusOrMinusPlayerDiamond(giftDiamond);

                callback();
            };

            // While guiding, the popup is skipped, but the diamond and callback still go through
            // done. The callback runs on every path, after the popup when one is shown.
            if (!IsGuiding)
            {
                UIPopup.ShowCustomized(UIPopup.Type.LevelUp, giftDiamond.ToString(), (result) =>
                {
                    done();
                }, "title-LevelUp");
            }
            else
            {
                done();
            }
        }
        else
        {
            callback();
        }
    }

    private static uint playerLevel = 0;
    public static uint PlayerLevel
    {
        get
        {
            // Zero means the level has not been computed yet. It is derived once from PlayerExp
            // and then kept current by the PlayerExp setter; exp 0 gives level 1, since
            // LevelExp(1) is 0, and exp 200 gives level 2.
            if (playerLevel == 0)
            {
                while (PlayerExp >= LevelExp(playerLevel + 1))
                {
                    playerLevel++;
                }
            }
            return playerLevel;
        }
    }

    /// <summary>
    /// 这是后退法公式,已知level求exp,而前进法公式是已知exp求level
    /// </summary>
    public static uint LevelExp(uint level)
    {
        // Total experience needed to reach a level, with n = level - 1: 0 for level 1, otherwise n
        // * n * 50 + 150, so level 2 needs 200, level 3 needs 350 and level 4 needs 600.
        uint levelInner = level;
        levelInner = levelInner - 1;
        if (levelInner > 0)
        {
            return (levelInner) * (levelInner) * 50 + 1 * 150;
        }
        else
        {
            return 0;
        }
    }

    private static string playerName;
    public static string PlayerName
    {
        get
        {
            return playerName;
        }
        set
        {
            // Null or empty names are ignored and the previous name is kept.
            if (!string.IsNullOrEmpty(value))
            {
                playerName = value;
                xDataPrefs.Set("UserDocument", "PlayerName", PlayerName);
            }
        }
    }

    private static uint playerHP;
    public static uint PlayerHP
    {
        get
        {
            // Depends only on level: 200 plus 5 per level, so level 3 gives 215.
            return 200 + PlayerLevel * 5;
        }
    }
	#endregion

	#region item

	//正在显示3D,并等待用户确认并操作的类型.
	public static GameManager.View3DMessage View3DMsg;

	public static GunModel SpecialGun { get; private set; }

	public static void SetSpecialGun(GunModel gun)
	{
		if (gun == null)
		{
			SpecialGun = null;
		}
		else
		{
			// Selects the store tab for the gun's type by setting one of the five StoreToggles
			// globals true, or none if the type is another one. A null gun only clears SpecialGun
			// and leaves the toggles as they were.
			FsmVariables.GlobalVariables.GetFsmBool("StoreToggles/Primary").Value = (gun.Type == ItemTypes.PrimaryWeapon);
			FsmVariables.GlobalVariables.GetFsmBool("StoreToggles/Secondary").Value = (gun.Type == ItemTypes.SecondaryWeapon);
			FsmVariables.GlobalVariables.GetFsmBool("StoreToggles/RPG").Value = (gun.Type == ItemTypes.RPG);
			FsmVariables.GlobalVariables.GetFsmBool("StoreToggles/Ally").Value = (gun.Type == ItemTypes.Ally);
			FsmVariables.GlobalVariables.GetFsmBool("StoreToggles/Item").Value = (gun.Type == ItemTypes.Item);

			SpecialGun = gun;
		}
	}

	#endregion

	#region N

    private static GameMapModel currentPlayingGameMap = null;
    public static GameMapModel CurrentPlayingGameMap { get { return currentPlayingGameMap; } set { currentPlayingGameMap = value; } }

    private static bool fruitModeUnlocked = false;
    public static bool FruitModeUnlocked { get { return fruitModeUnlocked; } set { if (fruitModeUnlocked != value) { fruitModeUnlocked = value; xDataPrefs.Set("UserDocument", "FruitModeUnlocked", fruitModeUnlocked); } } }

    private static bool infinityModeUnlocked = false;
    public static bool InfinityModeUnlocked { get { return infinityModeUnlocked; } set { if (infinityModeUnlocked != value) { infinityModeUnlocked = value; xDataPrefs.Set("UserDocument", "InfinityModeUnlocked", infinityModeUnlocked); } } }

    private static int chapterUnlocked = 1;
    /// <summary>
    /// Only rises; lower or equal values are ignored.
    /// </summary>
    public static int ChapterUnlocked { get { return chapterUnlocked; } set { if (value > chapterUnlocked) { chapterUnlocked = value; xDataPrefs.Set("UserDocument", "ChapterUnlocked", chapterUnlocked); } } }

    public static System.Collections.Generic.Dictionary<string, ChapterUnlockIndexModel> ChapterUnlockIndex
    {
        get
        {
            return GameMapDataBase.Instance.ChapterUnlockIndex;
        }
    }

    public static bool IsChapterFinished(int chapter)
    {
        string chapterString = chapter.ToChapterString();
        // False when either table lacks the chapter. Otherwise the chapter counts as finished once
        // its unlock index reaches its map count, e.g. index 5 with 5 maps.
        if (ChapterUnlockIndex.ContainsKey(chapterString) && GameMapDataBase.Instance.chapterMaps.ContainsKey(chapterString))
        {
            return ChapterUnlockIndex[chapterString].CurrentUnlockIndex >= GameMapDataBase.Instance.chapterMaps[chapterString].Count;
        }
        return false;
    }
    #endregion

    #region Trial

    /// <summary>
    /// These two keys sit outside the UserDocument section and record what SetTrial must restore
    /// when the trial ends.
    /// </summary>
    public static string OriginalGunID { get { return xDataPrefs.Get("OriginalGunID", string.Empty); } set { xDataPrefs.Set("OriginalGunID", value); } }
    public static ItemTypes TrialType { get { return xDataPrefs.Get("TrialType", ItemTypes.Undefine); } set { xDataPrefs.Set("TrialType", value); } }
    public static GunModel TrialGun { get; private set; }

    public static bool IsTrial { get { return FsmVariables.GlobalVariables.GetFsmBool("GOS/IsTrial").Value; } set { FsmVariables.GlobalVariables.GetFsmBool("GOS/IsTrial").Value = value;} }
    public static bool IsOnTrial { get { return FsmVariables.GlobalVariables.GetFsmBool("GOS/IsOnTrial").Value; } set { FsmVariables.GlobalVariables.GetFsmBool("GOS/IsOnTrial").Value = value; } }
    public static void SetTrial(GunModel trial)
    {
        if (trial == null)
        {
            // Ending a trial re-equips the gun that was swapped out or, if that slot was empty,
            // disequips the trial type. Both stored values are read here, before the lines below
            // clear them.
            if (string.IsNullOrEmpty(OriginalGunID))
            {
                if (TrialType != ItemTypes.Undefine)
                {
                    ItemsDataBase.Instance.Disequip(TrialType);
                }
            }
            else
            {
                ItemsDataBase.Instance.Equip(ItemsDataBase.Instance.GetGunByID(OriginalGunID));
            }

            OriginalGunID = string.Empty;
            TrialType = ItemTypes.Undefine;
            TrialGun = null;
        }
        else
        {
            GunModel gunOriginal = null;
            GunModel[] gunsEquiped = ItemsDataBase.Instance.GetEquipedGuns();
            // Remembers the first equipped gun of the trial's type so it can be restored; if there
            // is none, OriginalGunID stays empty.
            foreach (var gun in gunsEquiped)
            {
                if (gun != null && gun.Type == trial.Type)
                {
                    gunOriginal = gun;
                    break;
                }
            }

            OriginalGunID = gunOriginal == null ? string.Empty : gunOriginal.ID;
            TrialType = trial.Type;
            TrialGun = trial;

            ItemsDataBase.Instance.Equip(trial);
        }
        // Both FSM flags are true only for a trial gun that has not been bought; ending a trial or
        // trying an owned gun sets both false.
        IsOnTrial = IsTrial = (trial != null && !trial.IsPurchased);
    }
    #endregion

    #region Discount
    public static string GetDiscountString(string cName)
    {
        int discount = Discount.Get(cName);
        // For English the stored value d is shown as (10 - d) * 10, so 8 becomes 20; other
        // languages get d as it is.
        if (Localization.language == "English")
        {
            discount = (10 - discount) * 10;
        }
        return Localization.Format("msg-Sale", discount);
    }
    public static void BuyUseIAP(GunModel gun, Action<bool> done)
    {
        // The gun's CName must name an IAPSKU member, since Enum.Parse throws otherwise.
        // done(false) runs at once if the purchase cannot start; otherwise the store callback
        // marks the gun purchased on success and calls done after the message is dismissed.
        if (IAP.IAPInitialize.Purchase((IAPSKU)Enum.Parse(typeof(IAPSKU), gun.CName), (sku, b, code, msg) =>
        {
            UIPopup.StopActivityIndicator();
            if (b)
            {
                gun.IsPurchased = true;

                UIDropDown.ShowGetNewWeapon(gun);
                UIPopup.ShowMessage("msg-purchase-succeed", (popupResult) =>
                {
                    done(true);
                });

            }
            else
            {
                UIPopup.ShowMessage("msg-purchase-failed", (popupResult) =>
                    {
                        done(false);
                    });
            }
        }))
        {
            UIPopup.StartActivityIndicator("msg-purchasing");
        }
        else
        {
            done(false);
        }
    }

    public static void BuyUseDiamond(GunModel gun, Action<bool> done)
    {
        // Uses the discounted diamond price with ask left true. On a shortfall, the dialog's OK
        // opens the shop without calling back, so done does not run on that path.
        SpecialPurchase(gun.DiscountDiamondPrice, (pResult) =>
        {
            if (pResult)
            {
                gun.IsPurchased = true;
                UIDropDown.ShowGetNewWeapon(gun);
                done(true);
            }
            else
            {
                done(false);
            }
        });
    }

    #endregion

    #region wGUI
    /// <summary>
    /// Widens the caller's bounds, so they must be seeded first, for example max with a low value
    /// and min with a high one; with no allies they stay unchanged.
    /// </summary>
    public static void MaxMinValueOfAlly( ref float maxDPS, ref float minDPS, ref float maxHP, ref float minHP)
    {
        AllyModel[] allAllies = ItemsDataBase.Instance.GetAllAllies();
        foreach (var ally in allAllies)
        {
            maxDPS = Mathf.Max(maxDPS, ally.MaxLevelParam(AllyModel.Attributes.DPS));
            minDPS = Mathf.Min(minDPS, ally.MinLevelParam(AllyModel.Attributes.DPS));
            maxHP = Mathf.Max(maxHP, ally.MaxLevelParam(AllyModel.Attributes.HP));
            minHP = Mathf.Min(minHP, ally.MinLevelParam(AllyModel.Attributes.HP));
        }
    }


    public static void MaxMinValueOfWeapon(ItemTypes type, ref float maxDPS, ref float minDPS, ref float maxMaxAmmo, ref float minMaxAmmo, ref float maxRange, ref float minRange, ref float maxReloadDuration, ref float minReloadDuration)
    {
        // Gold guns are left out of the ranges by feeding float.MinValue to each Max and
        // float.MaxValue to each Min, which can never win.
        var specialGunIds = new System.Collections.Generic.List<string>();
        switch (type)
        {
            case ItemTypes.PrimaryWeapon:
                specialGunIds.Add(GoldGatling);
                specialGunIds.Add(GoldAK47);
                break;
            case ItemTypes.SecondaryWeapon:
                specialGunIds.Add(GoldM82A1);
                break;
            case ItemTypes.RPG:
                break;
        }
		
		GunModel[] allGuns = ItemsDataBase.Instance.GetAllGunsByType(type);
		foreach (var gun in allGuns)
		{
            bool IsSpecial = specialGunIds.Contains(gun.ID);
            maxDPS = Mathf.Max(maxDPS, IsSpecial ? float.MinValue : gun.MaxLevelDPS);
            // Minimums use level-0 values and maximums use max-level values, except reload, whose
            // minimum is the max-level duration and whose maximum is the base duration.
            minDPS = Mathf.Min(minDPS, IsSpecial ? float.MaxValue : gun.DPSLv0);
            maxMaxAmmo = Mathf.Max(maxMaxAmmo, IsSpecial ? float.MinValue : gun.MaxLevelMaxAmmo);
            minMaxAmmo = Mathf.Min(minMaxAmmo, IsSpecial ? float.MaxValue : gun.MaxAmmo);
            maxRange = Mathf.Max(maxRange, IsSpecial ? float.MinValue : gun.Range);
            minRange = Mathf.Min(minRange, IsSpecial ? float.MaxValue : gun.Range);
            maxReloadDuration = Mathf.Max(maxReloadDuration, IsSpecial ? float.MinValue : gun.ReloadDuration);
            minReloadDuration = Mathf.Min(minReloadDuration, IsSpecial ? float.MaxValue : gun.MaxLevelReloadDuration);
		}
	}

    public static void SetLengthChangeSliderValues(FPSGunSlider slider, float currentValue, float nextLevelValue, float maxLevelValue, float maxSliderValue, float minSliderValue = 0, int precision = 0)
    {
        // Bar length is the max-level value's share of the slider range; the filled and preview
        // parts are the current and next-level values as shares of the max-level value. Range
        // 0–100, max level 80, current 40, next 60 give length 0.8, value 0.5 and sub-value 0.75.
        // Each is clamped to 0.01–1, and a 0/0 NaN becomes 1.
        float maxLevelLength = Mathf.Abs((maxLevelValue - minSliderValue) / (maxSliderValue - minSliderValue));
        slider.SetSliderLength(float.IsNaN(maxLevelLength) ? 1 : Mathf.Clamp(maxLevelLength, 0.01f, 1));
        float currentLength = Mathf.Abs((currentValue - minSliderValue) / (maxLevelValue - minSliderValue));
        slider.SetSliderValue(float.IsNaN(currentLength) ? 1 : Mathf.Clamp(currentLength, 0.01f, 1));
        float nextLevelLength = Mathf.Abs((nextLevelValue - minSliderValue) / (maxLevelValue - minSliderValue));
        slider.SetSubSliderValue(float.IsNaN(nextLevelLength) ? 1 : Mathf.Clamp(nextLevelLength, 0.01f, 1));

        // Builds the number format at run time from precision, so precision 1 yields {0:N1} >>
        // [84EA1C]{1:N1}[-]. A next value within 0.01 of zero means there is no further level, so
        // only the current value and Max are shown.
        string label = Math.Abs(nextLevelValue) < 0.01f ? string.Format(string.Format("{0} [84EA1C]Max[-]", string.Format("{{0:N{0}}}", precision)), currentValue)
                                                        : string.Format(string.Format("{0} >> [84EA1C]{1}[-]", string.Format("{{0:N{0}}}", precision), string.Format("{{1:N{0}}}", precision)), currentValue, nextLevelValue);
        slider.SetLabelText(label);
    }

    #endregion

    /// <summary>
    /// Holds the cancel flag and the gun or ally ID that View3DMsg carries.
    /// </summary>
    public class View3DMessage
    {
        public bool HasCancel = false;
        public string GunID = null;
        public string AllyID = null;
    }
}
