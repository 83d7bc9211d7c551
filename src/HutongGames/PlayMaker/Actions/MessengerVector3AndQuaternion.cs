/*
 * Broadcasts position and rotation on the named Messenger event, once or every frame as the base
 * class decides.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Messenger")]
	public class MessengerVector3AndQuaternion : MessengerPlayMakerBase
	{
		[RequiredField]
		public FsmVector3 position;
		[RequiredField]
		public FsmQuaternion rotation;
		
		public override void DoMessenger() 
		{
			Messenger.Broadcast(messengerEvent.Value,
				position.Value,
				rotation.Value);
		}
	}
}
