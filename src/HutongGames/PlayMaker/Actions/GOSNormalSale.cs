/*
 * Offers a random sale-able gun after a game. If none is picked or it is already owned,
 * NormalSaleGun is cleared and the action finishes; otherwise the gun's ID is recorded and a
 * discount popup is shown.
 */
#pragma warning disable 108,114
using System;
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("GameOverShow")]
	public class GOSNormalSale : FsmStateAction
	{
		public override void OnEnter ()
		{
			NormalSale();
		}
		
		void NormalSale()
		{
			var gun = ContainersUtils.GetRandomItem(ItemsDataBase.Instance.GetAllSaleAbleGuns());
			if(gun == null || gun.IsPurchased) 
			{
				GameManager.NormalSaleGun = string.Empty;
				Finish();
			}
			else
			{
				GameManager.NormalSaleGun = gun.ID;
				UIPopup.ShowCustomized(UIPopup.Type.NormalSale,
					string.Format("{0}\n{1}",Localization.Get("msg-NormalSale"),GameManager.GetDiscountString(gun.CName)),
					delegate(UIPopupResult result) {
						if(result == UIPopupResult.OK)
						{
							// The purchase callback finishes the action whether the purchase
							// succeeded or not.
							GameManager.BuyUseDiamond(gun,delegate(bool b) {
								Finish ();});
						}
						else
						{
							Finish ();
						}
					},"title-NormalSale");
			}
		}
	}
}
