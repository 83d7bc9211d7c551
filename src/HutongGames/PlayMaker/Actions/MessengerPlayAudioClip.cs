/*
 * Broadcasts the audio clip on the named Messenger event, adding position and rotation only when
 * both are set; with no clip nothing is sent.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Messenger")]
	public class MessengerPlayAudioClip : MessengerPlayMakerBase
	{
		[RequiredField]
		
		[ObjectType(typeof(AudioClip))]
		public FsmObject audioClip;
		
		public FsmVector3 position;
		public FsmQuaternion rotation;
		
		public override void DoMessenger() 
		{
			if(!audioClip.IsNone)
			{
				if(position.IsNone || rotation.IsNone)
				{
					// The as cast broadcasts null when the object is not an AudioClip.
					Messenger.Broadcast(messengerEvent.Value,
						audioClip.Value as AudioClip);
					
				}
				else
				{
					Messenger.Broadcast(messengerEvent.Value,
						audioClip.Value as AudioClip,
						position.Value,
						rotation.Value);
				}
			}
		}
	}
}
