/*
 * When IsOnTrial is true, offers to buy the trial gun through a popup after the trial; OK starts a
 * diamond purchase and finishes when it reports back, while other results or no trial finish at
 * once.
 */
#pragma warning disable 108,114
using System;
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("GameOverShow")]
	public class GOSTrialSale : FsmStateAction
	{
		[UIHint(UIHint.FsmBool)]
		public FsmBool IsOnTrial;
		
		public override void OnEnter ()
		{
			if(IsOnTrial.Value)
			{
				TrialSale();
			}
			else
			{
				Finish();
			}
		}
		
		void TrialSale ()
		{
			var gun = GameManager.TrialGun;
			UIPopup.ShowCustomized(UIPopup.Type.TrialSale,
				string.Format("{0}\n{1}",Localization.Get("msg-TrialDone"),GameManager.GetDiscountString(gun.CName)),
				delegate(UIPopupResult result) {
					if(result == UIPopupResult.OK)
					{
						GameManager.BuyUseDiamond(gun,delegate(bool b) {Finish ();});
					}
					else
					{
						Finish ();
					}
				},"title-TrialDone");
		}
	}
}
