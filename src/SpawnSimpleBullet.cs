/*
 * Spawns a simple bullet at one object's position with another object's rotation. Position, when
 * set, is added to the position, and EulaAngule, when set, is added to the Euler angles.
 */
using HutongGames.PlayMaker;
using UnityEngine;
#pragma warning disable 153
#pragma warning restore 168

[ActionCategory("FPS")]
public class SpawnSimpleBullet : FsmStateAction
{
	public FsmOwnerDefault PositionOwner;
	public FsmVector3 Position;

	public FsmOwnerDefault RotationOwner;
	public FsmVector3 EulaAngule;

	public override void OnEnter()
	{
		DoSpawnSimpleBullet();
		Finish();
	}

	private void DoSpawnSimpleBullet()
	{
		Vector3 spawnPosition = Fsm.GetOwnerDefaultTarget(PositionOwner).transform.position;
		if (!Position.IsNone)
		{
			spawnPosition += Position.Value;
		}

		Vector3 spawnEulerAngle = Fsm.GetOwnerDefaultTarget(RotationOwner).transform.eulerAngles;
		if (!EulaAngule.IsNone)
		{
			spawnEulerAngle += EulaAngule.Value;
		}

		SimpleBullet.Spawn(spawnPosition, Quaternion.Euler(spawnEulerAngle));
	}
}
