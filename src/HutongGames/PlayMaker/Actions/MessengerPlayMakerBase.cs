using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Base action for Send Messenger 
	/// </summary>
	public abstract class MessengerPlayMakerBase : FsmStateAction
	{
		[RequiredField]
		public FsmString messengerEvent;
		public bool everyFrame = false;
		
		
		/// <summary>
		/// Runs DoMessenger once when an event name is set, otherwise logs an error.
		/// </summary>
		public override void OnEnter()
		{
			//Check if a Messenger Event has been passed
			if(!messengerEvent.IsNone)
			{
				DoMessenger();
			}
			else
			{
				NGUIDebug.Log("Messenger error!");
			}

			// With everyFrame, OnUpdate keeps broadcasting each frame, and it does so without the
			// None check.
			if (!everyFrame)
				Finish();
		}
		
		public override void OnUpdate()
		{
			DoMessenger();
		}
		
		public abstract void DoMessenger();
	}
}
