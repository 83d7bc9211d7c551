/*
 * Start-level action. If an equipped gun of the recommended gun's type beats its level-0 DPS, the
 * level starts directly. Otherwise a popup offers the store with that gun marked special,
 * cancelling, or starting anyway.
 */
using HutongGames.PlayMaker;

[ActionCategory("UI/Operation")]
public class StartGame : FsmStateAction
{
	private GunModel rGun;

	public override void OnEnter()
	{
		// The special gun is cleared on every entry and set again only when the player chooses the
		// store.
		GameManager.SetSpecialGun( null );
        rGun = ItemsDataBase.Instance.GetGunByID( GameManager.CurrentPlayingGameMap.RecommendGun );
        foreach ( var eGun in ItemsDataBase.Instance.GetEquipedGuns() )
        {
	        if ( eGun != null && eGun.Type == rGun.Type && eGun.DPS > rGun.DPSLv0 )
	        {
		        Done();
		        return;
	        }
        }

        UIPopup.ShowCustomized( UIPopup.Type.MissionIsHard, rGun.ID,
		                        result =>
		                        {
			                        switch ( result )
			                        {
				                        case UIPopupResult.OK:
				                        GameManager.SetSpecialGun( rGun );
					                        FSMs.GoToStore();
					                        break;

				                        case UIPopupResult.Cancel:
					                        Finish();
					                        break;

				                        case UIPopupResult.Done:
					                        Done();
					                        break;
			                        }
		                        }, null );
	}

	private void Done()
	{
		// Starting costs one stamina unless a guide is running, in which case DONE is sent without
		// spending any.
		if ( GameManager.IsGuiding || StaminaManager.Instance.UseStamina( 1 ) )
		{
			Fsm.Event( "DONE" );
		}
		else
		{
			// Without enough stamina, the purchase screen opens with a message and the state
			// finishes without sending DONE.
			StaminaManager.Instance.ShowPurchaseStamina( Localization.Get( "msg-stamina-not-enouth" ) );
			Finish();
		}
	}
}
