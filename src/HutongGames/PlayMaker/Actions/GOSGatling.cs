/*
 * If the Gatling gun exists and is not purchased, stores its ID for the 3D view and shows a popup,
 * finishing on any popup result; otherwise finishes at once.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("GameOverShow")]
	public class GOSGatling : FsmStateAction
	{
		public override void OnEnter ()
		{
			var gun = ItemsDataBase.Instance.GetGunByID("Gatling");
			if(gun != null && !gun.IsPurchased)
			{
				GameManager.View3DMsg = new GameManager.View3DMessage{
					GunID=gun.ID,
				};
				UIPopup.ShowCustomized(UIPopup.Type.Horizontal,"msg-full-star-gatling",delegate(UIPopupResult result){
					Finish ();
				});
			}
			else
			{
				Finish ();
			}
		}
	}
}
