using UnityEngine;

#region Using Statements

using HutongGames.PlayMaker;


#endregion


[ActionCategory("AD")]
public class MoreGames : FsmStateAction
{

	// Code that runs on entering the state.
	public override void OnEnter()
	{
		// Only logs the request, then finishes in the same frame.
		DEBUG.Log ("[AD] Show More Games!", null);
		// Always call finish at the end!
		Finish();
	}

}
