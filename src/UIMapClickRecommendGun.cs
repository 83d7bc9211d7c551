/*
 * Handles a click on the map's recommended gun and does nothing unless both the current map and
 * its chapter are unlocked. For an unowned gun on a Trial level it shows a discount popup. OK buys
 * the gun with diamonds; any other result opens a promotion sale, but only when the gun's CName
 * matches a SaleManager.Promotion value. In every other case it copies the map's scene, mode,
 * chapter, level and branch into the FSM variables, sets the gun as the special gun and opens the
 * store.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System;

public class UIMapClickRecommendGun : MonoBehaviour
{
	void OnClick()
	{
		if (!GameManager.CurrentPlayingGameMap.Unlock || !GameManager.CurrentPlayingGameMap.ChapterIsUnlock)
		{
			return;
		}
		GunModel gun = ItemsDataBase.Instance.GetGunByID(GameManager.CurrentPlayingGameMap.RecommendGun);
		if (!gun.IsPurchased && GameManager.CurrentPlayingGameMap.LevelMode == LevelMode.Trial)
		{
			GameManager.NormalSaleGun = gun.ID;
			UIPopup.ShowCustomized(UIPopup.Type.NormalSale,
				string.Format("{0}\n{1}", Localization.Get("msg-NormalSale"), GameManager.GetDiscountString(gun.CName)),
				result =>
				{
					if (result == UIPopupResult.OK)
					{
						GameManager.BuyUseDiamond(gun, b => { });
					}
					else if (Enum.IsDefined(typeof(SaleManager.Promotion), gun.CName))
					{
						var item = new SaleItem();
						item.promotion = (SaleManager.Promotion)Enum.Parse(typeof(SaleManager.Promotion), gun.CName);
						item.ShowSale();
					}
				},
				"title-NormalSale");
		}
		else
		{
			FSMs.GameScene.Value = GameManager.CurrentPlayingGameMap.Scene;
			// The FSM mode value is the map's Infinity enum value plus one.
			FSMs.GameMode.Value = (int)GameManager.CurrentPlayingGameMap.Infinity + 1;
			FSMs.GameChapter.Value = GameManager.CurrentPlayingGameMap.ChapterValue;
			FSMs.GameLevel.Value = GameManager.CurrentPlayingGameMap.UnLockIndex;
			FSMs.GameBranch.Value = GameManager.CurrentPlayingGameMap.Branch;
			GameManager.SetSpecialGun(gun);
			FSMs.GoToStore();
		}
	}
}
