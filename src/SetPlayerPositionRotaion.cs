/*
 * Passes position and rotation messages on to the player's event handler, which Awake takes from
 * the inherited EventHandler, so both handlers rely on Awake running first.
 */
using UnityEngine;

public class SetPlayerPositionRotaion : vp_Component {

	public FPSEventHandler Player {
		get;
		protected set;
	}

	protected override void Awake() {
		base.Awake();
		Player = EventHandler as FPSEventHandler;
	}

	protected virtual void OnMessage_SetPlayerPosition(Vector3 position) {
		Player.Position.Set.Invoke(position);
	}


	protected virtual void OnMessage_SetPlayerRotation(Quaternion rotation) {
		// The cast to Vector2 keeps only the x and y Euler angles and drops z.
		Player.Rotation.Set.Invoke((Vector2)rotation.eulerAngles);
	}
}
