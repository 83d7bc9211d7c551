/*
 * Shows an upgrade reminder; on OK it makes the first equipped gun sharing the type of the current
 * map's recommended gun the special gun, sets ReturnFromGaming and ends the game.
 */
#pragma warning disable 108,114
using System;
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("GameOverShow")]
	public class GOSRemindUpgrade : FsmStateAction
	{
		
		public override void OnEnter ()
		{
			UIPopup.ShowAlert("msg-RemindUpgrade",(UIPopupResult result)=> {
				if(result == UIPopupResult.OK)
				{
					var gun = ItemsDataBase.Instance.GetGunByID(GameManager.CurrentPlayingGameMap.RecommendGun);
					var guns = ItemsDataBase.Instance.GetEquipedGuns();
					foreach(var g in guns)
					{
						if(g != null && g.Type == gun.Type)
						{
							GameManager.SetSpecialGun(g);
							break;
						}
					}
					FsmVariables.GlobalVariables.GetFsmInt("ReturnFromGaming").Value = FSM_Enum.UI.RemindUpgrade;
					FSMs.FinishGame();
				}
				// Finish runs for every popup result, after FinishGame on the OK path.
				Finish();
			},"title-RemindUpgrade");
		}
	}
}
