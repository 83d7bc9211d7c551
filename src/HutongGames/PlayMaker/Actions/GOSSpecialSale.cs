/*
 * Moves the shared SaleManager.tick counter through the promotions in turn until one of them shows
 * a sale popup, so each game over continues from where the last one stopped.
 */
#pragma warning disable 108,114
using System;
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("GameOverShow")]
	public class GOSSpecialSale : SaleWorker
	{
		public override void OnEnter ()
		{
			// Each pass moves tick one step, wrapping from _MAX back to Halo; values not defined
			// in the enum are skipped, and _MAX itself matches no case.
			while(true)
			{
				if(SaleManager.tick == SaleManager.Promotion._MAX)
				{
					SaleManager.tick = SaleManager.Promotion.Halo;
				}
				else
				{
					SaleManager.tick = SaleManager.tick + 1;
				}
				
				if(!Enum.IsDefined(typeof(SaleManager.Promotion),SaleManager.tick)) continue;
				
				DEBUG.Log(string.Format("SaleWorker: {0}",SaleManager.tick));
				
				bool haveSalePopup = false;
				switch(SaleManager.tick)
				{
				case SaleManager.Promotion.Halo:
				case SaleManager.Promotion.Thor:
				case SaleManager.Promotion.GoldAK47:
				case SaleManager.Promotion.Frostwolf:
				case SaleManager.Promotion.Items:
				case SaleManager.Promotion.GoldM82A1:
				case SaleManager.Promotion.AT4CS:
					haveSalePopup = SpecialSale();
					break;
				case SaleManager.Promotion.AdColony:
					haveSalePopup = AdColony();
					break;
				}
				// The loop exits only after a popup was shown; AdColony returns false, so its turn
				// is passed over.
				if(!haveSalePopup) continue;
				break;
			}
		}

		bool SpecialSale()
		{
			return ShowSale(SaleManager.GetCurrentSale());
		}
		
		bool AdColony()
		{
			return false;
		}
	}
}
