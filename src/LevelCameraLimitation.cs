/*
 * Holds per-level camera rotation limits and registers each instance in a static dictionary keyed
 * by its transform; Dictionary.Add throws if the same transform registers twice. SetLimitations
 * copies RotationYLimit to the player camera's pitch limit and RotationXLimit to its yaw limit.
 */
using UnityEngine;
using com.lanbenex.ufps;

public class LevelCameraLimitation : MonoBehaviour {
	
	public Vector2 RotationYLimit = new Vector2(90f, -90f);
	public Vector2 RotationXLimit = new Vector2(-360.0f, 360.0f);
	public static System.Collections.Generic.Dictionary<Transform, LevelCameraLimitation> LevelLimitations = new System.Collections.Generic.Dictionary<Transform, LevelCameraLimitation>();

	void Awake () {
		LevelLimitations.Add(transform, this);
	}
	
	public void SetLimitations()
	{
        FPSCamera cameraComponent   = FPSEventHandler.PlayerEventHandler.GetComponentInChildren<FPSCamera>();
		cameraComponent.RotationPitchLimit  = RotationYLimit;
		cameraComponent.RotationYawLimit    = RotationXLimit;
	}
}
