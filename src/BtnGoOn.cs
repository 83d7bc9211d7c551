/*
 * FSM action run before a level starts. On trial-mode maps it sets up a trial of the map's
 * recommended gun; on other maps it sends GoOnEvent at once. An owned recommended gun goes
 * straight to trial. Otherwise a popup offers the trial, or, on trial-once maps outside a guide, a
 * discounted diamond purchase of the gun.
 */
using HutongGames.PlayMaker;

[ActionCategory("UI")]
public class BtnGoOn : FsmStateAction
{
    public FsmEvent GoOnEvent;

    private enum Flag
    {
        Finish,
        Trial,
        GoOn,
    }

    private  GunModel gun;

    private void goon(Flag flag)
    {
        // Clearing first means the Finish and GoOn paths leave no trial gun set; only the Trial
        // path sets one again.
        GameManager.SetTrial( null );
        
        switch (flag)
        {
            case Flag.Finish:
                Finish();
                break;

            case Flag.Trial:
                GameManager.SetTrial( gun );
                Fsm.Event(GoOnEvent);
                break;
            
            case Flag.GoOn:
                Fsm.Event(GoOnEvent);
                break;
        }
    }

    public override void OnEnter()
    {
	    gun = ItemsDataBase.Instance.GetGunByID( GameManager.CurrentPlayingGameMap.RecommendGun );

		if ( GameManager.CurrentPlayingGameMap.LevelMode == LevelMode.Trial )
		{
			if ( gun.IsPurchased )
			{
				goon( Flag.Trial );
			}
			else
			{
				Trial();
			}
		}
		else
		{
			goon( Flag.GoOn );
		}
    }

	private void Trial()
	{
		// The free trial popup appears when the map allows repeated trials or a guide is running;
		// otherwise the one-time sale offer appears.
		if ( !GameManager.CurrentPlayingGameMap.TrialOnce || GameManager.IsGuiding )
		{
			CanTrial();
		}
		else
		{
			TrialOnce();
		}
	}

	private void CanTrial()
	{
        UIPopup.ShowCustomized( UIPopup.Type.Trial, "msg-Trial",
		                        result => { goon( result == UIPopupResult.OK ? Flag.Trial : Flag.Finish ); }, "title-Trial" );
	}

	private void TrialOnce()
	{
        UIPopup.ShowCustomized( UIPopup.Type.TrialSale, string.Format( "{0}\n{1}", Localization.Get( "msg-TrialOnce" ), GameManager.GetDiscountString( gun.CName ) ),
		                        result =>
		                        {
			                        if ( result == UIPopupResult.OK )
			                        {
				                        // BuyUseDiamond reports success as a bool: success starts
				                        // the trial, and failure finishes the state without
				                        // GoOnEvent.
				                        GameManager.BuyUseDiamond( gun, b => { goon( b ? Flag.Trial : Flag.Finish ); } );
			                        }
			                        else
			                        {
				                        goon( Flag.Finish );
			                        }
		                        }, "title-TrialOnce" );
	}
}
