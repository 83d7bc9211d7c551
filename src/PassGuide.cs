using UnityEngine;

#region Using Statements

using HutongGames.PlayMaker;


#endregion


[ActionCategory("Analytics")]
public class PassGuide : FsmStateAction
{

	// Code that runs on entering the state.
	public override void OnEnter()
	{
		// Sends one Pass_Guide event on each entry, then finishes.
		TDAnalyticsPlugin.TrackingEvent("Pass_Guide");
		// Always call finish at the end!
		Finish();
	}

}
